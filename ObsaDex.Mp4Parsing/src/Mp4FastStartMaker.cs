/*
 * Copies an MP4 by reading all of its top-level atoms into memory and writing them back with the
 * moov atom moved forward. MakeFastStartingCopy parses first and then writes. ParseTopLevelAtoms
 * walks the atom headers, gets each whole atom's bytes from GetAtomRawData, and passes them to
 * GenerateAtom, which picks a creator by type. MakeFastStartMp4 then writes ftyp, then moov, then
 * the remaining atoms in their original order.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ObsaDex.Mp4Parsing
{
	public class Mp4FastStartMaker
	{
		private Mp4FastStartMaker()
		{
			
		}

		#region Public methods and instance variables
		public static void MakeFastStartingCopy(Uri originalMp4Path, Uri fastStartMp4Path)
		{
			// Parse top-level atoms
			List<Atom> atomsInOriginalFile = ParseTopLevelAtoms(originalMp4Path);
			
			// Make FastStart Atom Set
			// Write FastStart Atom Set to file
			MakeFastStartMp4(fastStartMp4Path, atomsInOriginalFile);
		}
		#endregion

		#region Private methods for converting to FastStart
		/// <summary>
		/// Returns the atoms in file order, and each atom's raw bytes include its own header.
		/// </summary>
		private static List<Atom> ParseTopLevelAtoms(Uri mp4ToParse)
		{
			FileStream fileStream = null;
			List<Atom> atoms = new List<Atom>();
			
			try
			{
				fileStream = File.OpenRead(mp4ToParse.LocalPath);

				byte[] buffer8Bytes = new byte[Atom.PREAMBLE_SIZE];
				int bytesRead;
				// Each pass starts on an atom boundary, where an 8-byte preamble holds a 32-bit
				// size followed by the 32-bit type.
				while ((bytesRead = fileStream.Read(buffer8Bytes, 0, buffer8Bytes.Length)) > 0)
				{
					if (bytesRead != buffer8Bytes.Length)
						throw new InvalidDataException("Truncated atom header.");

					byte[] buffer4Bytes = {buffer8Bytes[0], buffer8Bytes[1], buffer8Bytes[2], buffer8Bytes[3]};
					ulong sizeInBytesOfAtom = ByteUtil.ToUInt32(buffer4Bytes);

					byte[] buffer4BytesToGetType = { buffer8Bytes[4], buffer8Bytes[5], buffer8Bytes[6], buffer8Bytes[7] };
					AtomType typeOfAtom = (AtomType) ByteUtil.ToUInt32(buffer4BytesToGetType);
					   /*
						    size32 is an integer that specifies the number of bytes in this atom, 
							including the header (which includes both size and type). If size32 is 
							0, then this atom shall be the last one in the file, and its size is the remainder
							of the file. If size32 is 1, the actual size is given by next field,
							otherwise it is 0.
					   */
					bool hasExtendedSize = ( 1 == sizeInBytesOfAtom);
					ulong bytesToSkip;
					ulong headerSize;
					// A size of 1 means a 64-bit size follows the type, so the header grows to 16
					// bytes.
					if( hasExtendedSize )
					{
						if (fileStream.Read(buffer8Bytes, 0, (int) Atom.PREAMBLE_SIZE) != (int) Atom.PREAMBLE_SIZE)
							throw new InvalidDataException("Truncated atom header.");
						byte[] buffer8BytesForReadingSize = {buffer8Bytes[0], buffer8Bytes[1], buffer8Bytes[2], buffer8Bytes[3], buffer8Bytes[4], buffer8Bytes[5], buffer8Bytes[6], buffer8Bytes[7]};
						sizeInBytesOfAtom = ByteUtil.ToUInt64(buffer8BytesForReadingSize);
						headerSize = Atom.PREAMBLE_SIZE*2;
					}
					else
					{
						headerSize = Atom.PREAMBLE_SIZE; // 8 for (size + type)
					}

					ulong bytesRemainingInFile = (ulong) (fileStream.Length - fileStream.Position);
					// A size of 0 stretches the atom to the end of the file: an 8-byte header with
					// 500 bytes left gives 508.
					if (0 == sizeInBytesOfAtom)
						sizeInBytesOfAtom = headerSize + bytesRemainingInFile;

					// Rejects sizes smaller than the header, or sizes that run past the end of the
					// file, before any seek happens.
					if (sizeInBytesOfAtom < headerSize || sizeInBytesOfAtom - headerSize > bytesRemainingInFile)
						throw new InvalidDataException("Invalid atom size.");

					bytesToSkip = sizeInBytesOfAtom - headerSize;
					
					// Moves to the atom's end, because GetAtomRawData seeks back from there by the
					// full size. For size 100 at offset p, reading the header leaves the stream at
					// p+8, skipping 92 reaches p+100, and the read covers p to p+99.
					fileStream.Seek((long)bytesToSkip, SeekOrigin.Current);

					byte[] atomRawData = GetAtomRawData(sizeInBytesOfAtom, fileStream, fileStream.Position);
					atoms.Add(GenerateAtom(typeOfAtom, atomRawData));
				}
			}
			finally
			{
				if (fileStream != null)
					fileStream.Close();
			}

			return atoms;
		}

		private static void MakeFastStartMp4(Uri mp4ToMake, List<Atom> atomsToWrite)
		{
			// The last parsed atom must be moov, because the write order below relies on moov
			// sitting at Count - 1.
			int lastTopLevelAtomIndex = atomsToWrite.Count - 1;
			if (atomsToWrite[lastTopLevelAtomIndex].Type != AtomType.MOOV)
				throw new Exception("Only works when the MOOV atom is the last top-level atom in the file");

			FileStream fileStream = null;
			BinaryWriter binaryWriter = null;

			try
			{

				fileStream = File.Create(mp4ToMake.LocalPath);
				binaryWriter = new BinaryWriter(fileStream);

				atomsToWrite.Find(new Predicate<Atom>(IsFTypAtom));
				// With no ftyp the index is -1, so nothing is written here and the copy loop
				// starts at 0.
				int indexOfFTypAtom = atomsToWrite.FindIndex(new Predicate<Atom>(IsFTypAtom));
				if (indexOfFTypAtom != -1)
				{
					atomsToWrite[indexOfFTypAtom].Write(binaryWriter);
				}

				int moovIndexEnd = atomsToWrite.Count - 1;
				atomsToWrite[moovIndexEnd].Write(binaryWriter);

				// Writes the atoms between ftyp and moov in their original order, so [ftyp, free,
				// mdat, moov] becomes ftyp, moov, free, mdat.
				int i = indexOfFTypAtom + 1;
				while (i != moovIndexEnd)
				{
					atomsToWrite[i].Write(binaryWriter);
					++i;
				}
				binaryWriter.Flush();
			}
			finally
			{
				if (binaryWriter != null)
					binaryWriter.Close();

				if (fileStream != null)
					fileStream.Close();
			}
		}
		
		private static bool IsMoovAtomLast (List<Atom> atoms)
		{
			bool isLastAtomAMoovAtom = true;
			int lastElementIndex = atoms.Count - 1;
			Atom lastAtom = atoms[lastElementIndex];
			if( lastAtom.Type != AtomType.MOOV)
				isLastAtomAMoovAtom = false;

			return isLastAtomAMoovAtom;
		}
		
		private static byte[] GetAtomRawData(ulong atomSize, FileStream inputFile, long fileEndPosition)
		{
			if (atomSize > Math.Pow(2, 32) - 1)
				throw new ArgumentException("Cannot handle atoms greater than 4 GB in size!");

			// Reads the atomSize bytes that end at fileEndPosition, header included, then puts the
			// stream back at fileEndPosition so parsing continues with the next atom.
			inputFile.Position = fileEndPosition;
			inputFile.Seek(-(long) atomSize, SeekOrigin.Current);

			byte[] atomRawData = new byte[(int) atomSize];

			ulong numBytesToRead = atomSize;
			int byteIndex = 0;

			if( 0 < atomSize )
			{
				do
				{
					ulong byteToReadCountLong;
					// Reads at most 1024 bytes per call, so 2500 bytes take slices of 1024, 1024
					// and 452.
					if (numBytesToRead > 1024)
						byteToReadCountLong = 1024;
					else
						byteToReadCountLong = numBytesToRead;
					int numBytesToReadInt = (int) byteToReadCountLong;
					inputFile.Read(atomRawData, byteIndex, numBytesToReadInt);
					byteIndex = numBytesToReadInt + byteIndex;
					numBytesToRead = numBytesToRead - byteToReadCountLong;
				} while (numBytesToRead > 0);
			}
				
			inputFile.Position = fileEndPosition;
			return atomRawData;
		}

		private static Atom GenerateAtom(AtomType atomType, byte[] atomRawData)
		{
			// A null creator means this type has no handler, and the exception stops the whole
			// parse.
			IAtomCreator atomCreator = AtomCreatorFactory.GetAtomCreator(atomType);

			if (atomCreator == null)
			{
				throw new Exception("Invalid atom. Is this a Mpeg-4 file?");
			}
			
			return atomCreator.Create(atomRawData);
		}

		private static bool IsFTypAtom(Atom atom) { return (atom.Type == AtomType.FTYP) ? true : false ; }
		#endregion
	}
}
