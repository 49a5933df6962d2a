/*
 * Turns big-endian byte arrays into unsigned integers, first byte most significant, so the size
 * and type fields read from MP4 atoms can be compared as numbers.
 */
using System;

namespace ObsaDex.Mp4Parsing
{
	public class ByteUtil
	{
		#region Public Static Methods

		/// <summary>
		/// Shifts each byte in from the left; for example 00 00 01 0A gives 0x0000010A, which is
		/// 266. Any length other than 4 throws.
		/// </summary>
		public static UInt32 ToUInt32(byte[] word)
		{
			if (word.Length != 4)
			{
				throw new ArgumentException("word is not 4 bytes in length");
			}
			return (((((((UInt32)(word[0])) << 8) | word[1]) << 8) | word[2]) << 8) | word[3];
		}

		/// <summary>
		/// Builds the 64-bit value the same way, with byte 0 landing in bits 56 to 63; an array not
		/// exactly 8 long throws.
		/// </summary>
		public static UInt64 ToUInt64(byte[] doubleWord)
		{
			if (doubleWord.Length != 8)
			{
				throw new ArgumentException("doubleWord is not 4 bytes in length");
			}

			UInt64 upper56Bits;
			upper56Bits = Convert.ToUInt64(doubleWord[0]) << 56; 
			upper56Bits |= Convert.ToUInt64(doubleWord[1]) << 48; 
			upper56Bits |= Convert.ToUInt64(doubleWord[2]) << 40; 
			upper56Bits |= Convert.ToUInt64(doubleWord[3]) << 32; 
			upper56Bits |= Convert.ToUInt64(doubleWord[4]) << 24;
			upper56Bits |= Convert.ToUInt64(doubleWord[5]) << 16; 
			upper56Bits |= Convert.ToUInt64(doubleWord[6]) << 8; 
			return Convert.ToUInt64(doubleWord[7]) | upper56Bits; 
		}

		#endregion

		#region Private Constructor

		private ByteUtil()
		{
		}

		#endregion
	}
}
