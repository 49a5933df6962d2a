/*
 * Checks the 8-byte header of one atom and keeps a private copy of all its bytes for writing back
 * out. The constructor reads the big-endian size, rejects bad sizes, and requires the type field
 * to match the type the subclass asks for. Subclasses such as MoovAtom may then edit the copy
 * before Write emits it.
 */
using System;
using System.IO;

namespace ObsaDex.Mp4Parsing
{
	public abstract class Atom
	{
		#region Member Data and Constants

		// Ninty nine percent of all atoms have 8 bytes of size and 4 bytes of fourCC.  We don't ever have to parse beyond those first 8 bytes for anything other than Mdat
		public static uint PREAMBLE_SIZE = 0x08;

		protected AtomType _type;
		protected byte[] _bytes;

		#endregion
	
		#region Public Methods

		/// <summary>
		/// Throws on null, on fewer than 8 bytes, on a bad size, or when the type field differs
		/// from desiredType.
		/// </summary>
		public Atom( AtomType desiredType, byte[] bytes )
		{
			if ( bytes == null )
			{
				throw new ArgumentNullException( "bytes" );
			}

			if ( bytes.Length < PREAMBLE_SIZE )
			{
				throw new ArgumentException( string.Format( "Atoms must be at least {0} bytes", PREAMBLE_SIZE ) );
			}

			// Parse the first 8 bytes.  Four bytes of size and four bytes of type
			byte[] sizeBytes = new byte[ 4 ];
			sizeBytes[ 0 ] = bytes[ 0 ];
			sizeBytes[ 1 ] = bytes[ 1 ];
			sizeBytes[ 2 ] = bytes[ 2 ];
			sizeBytes[ 3 ] = bytes[ 3 ];
			UInt32 size = ByteUtil.ToUInt32( sizeBytes );
			// A size of 1 means the real size follows the type as a 64-bit value; values up to
			// 2^32-1 pass.
			if ( size == 0x01 )
			{
				// According to the specification the size is 8 bytes starting at the 9th byte
				byte[] extendedSizeBytes = new byte[ 8 ];
				extendedSizeBytes[ 0 ] = bytes[ 8 ];
				extendedSizeBytes[ 1 ] = bytes[ 9 ];
				extendedSizeBytes[ 2 ] = bytes[ 10 ];
				extendedSizeBytes[ 3 ] = bytes[ 11 ];
				extendedSizeBytes[ 4 ] = bytes[ 12 ];
				extendedSizeBytes[ 5 ] = bytes[ 13 ];
				extendedSizeBytes[ 6 ] = bytes[ 14 ];
				extendedSizeBytes[ 7 ] = bytes[ 15 ];

				// But we don't support more than 4GB in this atom
				if ( ( ByteUtil.ToUInt64( extendedSizeBytes ) > ( Math.Pow( 2, 32 ) - 1 ) ) )
				{
					throw new ArgumentOutOfRangeException( "Atoms greater than 4 GB in size are not supported" );
				}
			}
			else if ( size < PREAMBLE_SIZE && size > 0 )
			{
				// Sizes 2 to 7 are smaller than the header itself; a size of 0 is let through.
				throw new FormatException( "Size specified in bytes was not valid." );
			}

			// Now let's look at the type
			byte[] typeBytes = new byte[ 4 ];
			typeBytes[ 0 ] = bytes[ 4 ];
			typeBytes[ 1 ] = bytes[ 5 ];
			typeBytes[ 2 ] = bytes[ 6 ];
			typeBytes[ 3 ] = bytes[ 7 ];
			AtomType typeOfAtom = ( AtomType )ByteUtil.ToUInt32( typeBytes );
			if ( typeOfAtom != desiredType )
			{
				throw new ArgumentException( string.Format( "Desired type: {0}, actual: {1}", desiredType, typeOfAtom ) );
			}
			_type = desiredType;

			// Save the bytes away
			_bytes = new byte[ bytes.Length ];
			// The copy keeps later in-place edits, such as offset patching, from changing the
			// caller's array.
			bytes.CopyTo( _bytes, 0 );
		}

		public void Write( BinaryWriter writer )
		{
			// Writes every stored byte, header included, so any patched values go out as edited.
			writer.Write( _bytes );
		}

		public AtomType Type
		{
			get { return _type; }
		}

		#endregion	
	}
}
