/*
 * Builds a minimal MP4 in memory (ftyp, an mdat with two chunks, then a moov holding one stco
 * whose entries point at those chunks) and checks that Mp4FastStartMaker moves moov in front of
 * mdat and corrects the chunk offsets. The box helpers are shared with other tests that need a
 * real MP4. Every box starts with a 4-byte big-endian size that counts its own 8-byte header.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using ObsaDex.Mp4Parsing;
using Xunit;

namespace Jing.Tests
{
	public class Mp4FastStartTests
	{
		/// <summary>
		/// The size adds 8 for the size and type fields: the ftyp body is 4 + 4 + 8 = 16 bytes,
		/// giving a 24-byte box.
		/// </summary>
		internal static byte[] Box(string type, params byte[][] parts)
		{
			byte[] body = parts.SelectMany(p => p).ToArray();
			return BigEndian((uint)(body.Length + 8)).Concat(Encoding.ASCII.GetBytes(type)).Concat(body).ToArray();
		}

		internal static byte[] BigEndian(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

		internal static uint ReadBigEndian(byte[] b, int at) => (uint)(b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]);

		/// <summary>ftyp, mdat with two chunks, then a moov whose stco points at those chunks.</summary>
		internal static byte[] SlowStartMp4(out uint[] offsets, out byte[][] chunks)
		{
			// With ftyp at 24 bytes and the mdat header at 8, the first 12-byte chunk starts at 32
			// and the second at 44.
			byte[] ftyp = Box("ftyp", Encoding.ASCII.GetBytes("isom"), BigEndian(512), Encoding.ASCII.GetBytes("isomavc1"));
			chunks = new[] { Encoding.ASCII.GetBytes("first chunk!"), Encoding.ASCII.GetBytes("second one..") };
			byte[] mdat = Box("mdat", chunks[0], chunks[1]);
			offsets = new[] { (uint)ftyp.Length + 8, (uint)(ftyp.Length + 8 + chunks[0].Length) };
			// The 4 zero bytes are the version and flags, followed by the entry count of 2 and
			// then the two offsets.
			byte[] stco = Box("stco", new byte[4], BigEndian(2), BigEndian(offsets[0]), BigEndian(offsets[1]));
			// Box sizes here are stco 24, stbl 32, minf 40, mdia 48, trak 56 and moov 64.
			byte[] moov = Box("moov", Box("trak", Box("mdia", Box("minf", Box("stbl", stco)))));
			return ftyp.Concat(mdat).Concat(moov).ToArray();
		}

		internal static string[] TopLevelTypes(byte[] file)
		{
			var types = new System.Collections.Generic.List<string>();
			// Steps from box to box by each box's size, so it expects only nonzero 32-bit sizes.
			for (int at = 0; at < file.Length; at += (int)ReadBigEndian(file, at))
				types.Add(Encoding.ASCII.GetString(file, at + 4, 4));
			return types.ToArray();
		}

		/// <summary>Reads the stco entries of a fast-start file (moov right after ftyp).</summary>
		internal static uint[] ChunkOffsets(byte[] file)
		{
			// IndexOf finds the type text, which is 4 bytes into the box, so the count is at +8
			// and the entries start at +12.
			int stco = IndexOf(file, "stco");
			uint count = ReadBigEndian(file, stco + 8);
			return Enumerable.Range(0, (int)count).Select(i => ReadBigEndian(file, stco + 12 + 4 * i)).ToArray();
		}

		static int IndexOf(byte[] file, string type)
		{
			byte[] t = Encoding.ASCII.GetBytes(type);
			// Searches byte by byte for the first match and returns -1 when the type is absent.
			for (int i = 0; i + 4 <= file.Length; i++)
				if (file.Skip(i).Take(4).SequenceEqual(t)) return i;
			return -1;
		}

		[Fact]
		public void MovesMoovBeforeMdatAndShiftsChunkOffsets()
		{
			string dir = Directory.CreateTempSubdirectory().FullName;
			string source = Path.Combine(dir, "slow.mp4"), target = Path.Combine(dir, "fast.mp4");
			byte[] original = SlowStartMp4(out uint[] offsets, out byte[][] chunks);
			File.WriteAllBytes(source, original);

			Mp4FastStartMaker.MakeFastStartingCopy(new Uri(source), new Uri(target));

			byte[] copy = File.ReadAllBytes(target);
			Assert.Equal(new[] { "ftyp", "moov", "mdat" }, TopLevelTypes(copy));
			// Only the order of the boxes changes, so the length must stay the same.
			Assert.Equal(original.Length, copy.Length);
			// The first word is the ftyp size, which is also where moov now starts, so this reads
			// moov's size.
			uint moovSize = ReadBigEndian(copy, (int)ReadBigEndian(copy, 0));
			uint[] moved = ChunkOffsets(copy);
			for (int i = 0; i < offsets.Length; i++)
			{
				// Each chunk moves down by the moov size, so 32 and 44 become 96 and 108, and the
				// chunk bytes must be found there.
				Assert.Equal(offsets[i] + moovSize, moved[i]);
				Assert.Equal(chunks[i], copy.Skip((int)moved[i]).Take(chunks[i].Length).ToArray());
			}
		}

		[Fact]
		public void RefusesAFileThatIsAlreadyFastStartAndWritesNothing()
		{
			string dir = Directory.CreateTempSubdirectory().FullName;
			string source = Path.Combine(dir, "slow.mp4"), fast = Path.Combine(dir, "fast.mp4"), again = Path.Combine(dir, "again.mp4");
			File.WriteAllBytes(source, SlowStartMp4(out _, out _));
			Mp4FastStartMaker.MakeFastStartingCopy(new Uri(source), new Uri(fast));

			// A copy that is already fast start must throw and leave no output file behind.
			Assert.ThrowsAny<Exception>(() => Mp4FastStartMaker.MakeFastStartingCopy(new Uri(fast), new Uri(again)));
			Assert.False(File.Exists(again));
		}
	}
}
