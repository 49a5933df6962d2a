/*
 * Checks a movie header atom and, on construction, shifts every chunk offset in its stco and co64
 * tables by the atom's own length. The shift matches writing this atom ahead of the media data,
 * which moves that data later in the file by exactly that many bytes. PatchChunkOffsets runs once
 * inside the constructor and edits the copy held in _bytes, so Write emits the patched header.
 */
using System;

namespace ObsaDex.Mp4Parsing
{
	public class MoovAtom : Atom
	{
		public MoovAtom( byte[] bytes )
			: base( AtomType.MOOV, bytes )
		{
			// Patch up the chunk offsets so the file is playable
			PatchChunkOffsets();
		}

		/// <summary>
		/// Scans byte by byte rather than walking the box tree: i always points at a candidate
		/// four-byte type, and the four bytes before it are read as that box's size.
		/// </summary>
		private void PatchChunkOffsets()
		{
			ulong i = 4;
			// Stopping 4 before the end keeps i+3 inside the array, and starting i at 4 keeps i-4
			// from going below zero.
			while ( i < ( ulong )( _bytes.Length - 4 ) )
			{
				byte[] typeBytes = new byte[ 4 ];
				typeBytes[ 0 ] = _bytes[ i + 0 ];
				typeBytes[ 1 ] = _bytes[ i + 1 ];
				typeBytes[ 2 ] = _bytes[ i + 2 ];
				typeBytes[ 3 ] = _bytes[ i + 3 ];
				uint type = ByteUtil.ToUInt32( typeBytes );

				byte[] sizeBytes = new byte[ 4 ];
				sizeBytes[ 0 ] = _bytes[ i - 4 + 0 ];
				sizeBytes[ 1 ] = _bytes[ i - 4 + 1 ];
				sizeBytes[ 2 ] = _bytes[ i - 4 + 2 ];
				sizeBytes[ 3 ] = _bytes[ i - 4 + 3 ];
				uint size = ByteUtil.ToUInt32( sizeBytes );

				if ( type == (uint)AtomType.STCO )
				{
					System.Console.WriteLine("Patching STCO offsets");

					// Validate box size based on bounds checking
					// Should be 
					//	size == (entry_count * sizeof(uint)) + (sizeof(boxsize) + sizeof(type) +  + sizeof(version + flags) + sizeof(entry_count)
					//	size == entry_count * 4 + 4 + 4 + 4 + 4
					//	size == entry_count * 4 + 16
					//  bounds_check == i + size <= array_size
					
					if(i-4+size > (ulong) _bytes.Length)
					{
						throw new System.Exception("Bad STCO atom size");
					}

					byte[] entryCountBytes = new byte[ 4 ];
					entryCountBytes[ 0 ] = _bytes[ i + 8 + 0 ];
					entryCountBytes[ 1 ] = _bytes[ i + 8 + 1 ];
					entryCountBytes[ 2 ] = _bytes[ i + 8 + 2 ];
					entryCountBytes[ 3 ] = _bytes[ i + 8 + 3 ];
					uint numChunks = ByteUtil.ToUInt32( entryCountBytes );

					// A size of at least 16 covers size, type, version and flags, and count; the
					// ulong casts stop numChunks*4 from overflowing. Extra bytes after the table
					// are allowed.
					if ( size < 16 || ( ulong )numChunks * 4 > ( ulong )( size - 16 ) )
					{
						throw new System.Exception("Bad STCO atom size");
					}

					// Entries start at i+12, past the type, 4 bytes of version and flags, and the
					// count at i+8. With a moov length of 1000, a stored offset of 48 becomes 1048
					// and is written back big-endian in place.
					for ( ulong j = 0; j < numChunks; ++j )
					{
						byte[] offsetBytes = new byte[ 4 ];
						ulong iOffset = j;
						offsetBytes[ 0 ] = _bytes[ ( iOffset * 4 ) + i + 12 + 0 ];
						offsetBytes[ 1 ] = _bytes[ ( iOffset * 4 ) + i + 12 + 1 ];
						offsetBytes[ 2 ] = _bytes[ ( iOffset * 4 ) + i + 12 + 2 ];
						offsetBytes[ 3 ] = _bytes[ ( iOffset * 4 ) + i + 12 + 3 ];
						ulong offset = ByteUtil.ToUInt32( offsetBytes );
						offset += (uint) _bytes.Length;
						_bytes[ ( iOffset * 4 ) + i + 12 + 0 ] = ( byte )( offset >> 24 );
						_bytes[ ( iOffset * 4 ) + i + 12 + 1 ] = ( byte )( offset >> 16 );
						_bytes[ ( iOffset * 4 ) + i + 12 + 2 ] = ( byte )( offset >> 8 );
						_bytes[ ( iOffset * 4 ) + i + 12 + 3 ] = ( byte )( offset );
					}
					// Skips most of the box: for an stco box starting at 100 with size 24, i goes
					// from 104 to 124, then to 125 after ++i, and the byte scan resumes until it
					// reaches the next type field at 128.
					i += (ulong) ( size - 4 );
				}
				else if ( type == (uint)AtomType.CO64 )
				{
					System.Console.WriteLine("Patching CO64 offsets");

					// Validate box size based on bounds checking
					// Should be 
					//	size == (entry_count * sizeof(uint64_t)) + (sizeof(boxsize) + sizeof(type) +  + sizeof(version + flags) + sizeof(entry_count)
					//	size == entry_count * 8 + 4 + 4 + 4 + 4
					//	size == entry_count * 8 + 16
					//  bounds_check == i + size <= array_size
					if(i-4+size > (ulong) _bytes.Length)
					{
						throw new System.Exception("Bad STCO atom size");
					}

					byte[] entryCountBytes = new byte[ 4 ];
					entryCountBytes[ 0 ] = _bytes[ i + 8 + 0 ];
					entryCountBytes[ 1 ] = _bytes[ i + 8 + 1 ];
					entryCountBytes[ 2 ] = _bytes[ i + 8 + 2 ];
					entryCountBytes[ 3 ] = _bytes[ i + 8 + 3 ];
					uint numChunks = ByteUtil.ToUInt32( entryCountBytes );

					// Same checks as for stco, but each co64 entry is 8 bytes wide.
					if ( size < 16 || ( ulong )numChunks * 8 > ( ulong )( size - 16 ) )
					{
						throw new System.Exception("Bad STCO atom size");
					}

					for ( ulong j = 0; j < numChunks; ++j )
					{
						byte[] offsetBytes = new byte[ 8 ];
						ulong iOffset = j;
						offsetBytes[ 0 ] = _bytes[ ( iOffset * 8 ) + i + 12 + 0 ];
						offsetBytes[ 1 ] = _bytes[ ( iOffset * 8 ) + i + 12 + 1 ];
						offsetBytes[ 2 ] = _bytes[ ( iOffset * 8 ) + i + 12 + 2 ];
						offsetBytes[ 3 ] = _bytes[ ( iOffset * 8 ) + i + 12 + 3 ];
						offsetBytes[ 4 ] = _bytes[ ( iOffset * 8 ) + i + 12 + 4 ];
						offsetBytes[ 5 ] = _bytes[ ( iOffset * 8 ) + i + 12 + 5 ];
						offsetBytes[ 6 ] = _bytes[ ( iOffset * 8 ) + i + 12 + 6 ];
						offsetBytes[ 7 ] = _bytes[ ( iOffset * 8 ) + i + 12 + 7 ];
						// Adds the same moov length to the 64-bit offset and stores all eight
						// bytes back.
						ulong offset = ByteUtil.ToUInt64( offsetBytes );
						offset += (uint) _bytes.Length;
						_bytes[ ( iOffset * 8 ) + i + 12 + 0 ] = ( byte )( offset >> 56 );
						_bytes[ ( iOffset * 8 ) + i + 12 + 1 ] = ( byte )( offset >> 48 );
						_bytes[ ( iOffset * 8 ) + i + 12 + 2 ] = ( byte )( offset >> 40 );
						_bytes[ ( iOffset * 8 ) + i + 12 + 3 ] = ( byte )( offset >> 32 );
						_bytes[ ( iOffset * 8 ) + i + 12 + 4 ] = ( byte )( offset >> 24 );
						_bytes[ ( iOffset * 8 ) + i + 12 + 5 ] = ( byte )( offset >> 16 );
						_bytes[ ( iOffset * 8 ) + i + 12 + 6 ] = ( byte )( offset >> 8 );
						_bytes[ ( iOffset * 8 ) + i + 12 + 7 ] = ( byte )( offset );
					}
					i += (ulong) ( size - 4 );
				}
				++i;
			}
		}
	}
}
