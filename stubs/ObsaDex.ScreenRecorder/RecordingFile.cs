// Stand-in for the recorder device's file writers: a plain SWF (blank frames) or an MP4 laid out as a recorder writes it,
// ftyp, mdat, then moov with one video track whose stco points at the samples in mdat.
using System;
using System.Buffers.Binary;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;

namespace ObsaDex.ScreenRecorder
{
	internal static class RecordingFile
	{
		private const int FrameRate = 10;
		private const int SampleSize = 16;
		private const uint TimeScale = 1000;

		public static void Write(Stream output, RecorderOutputFormat format, Rectangle area, TimeSpan length)
		{
			int frames = Math.Clamp((int)Math.Round(length.TotalSeconds * FrameRate), 1, ushort.MaxValue);
			byte[] file = format == RecorderOutputFormat.Mp4 ? Mp4(area, frames) : Swf(area, frames);
			output.Write(file, 0, file.Length);
		}

		private static byte[] Swf(Rectangle area, int frames)
		{
			var body = new MemoryStream();
			var writer = new BinaryWriter(body);
			writer.Write(SwfRect(area.Width * 20, area.Height * 20));
			writer.Write((ushort)(FrameRate << 8));	// 8.8 fixed point
			writer.Write((ushort)frames);
			writer.Write((ushort)(9 << 6 | 3));		// SetBackgroundColor, 3 bytes
			writer.Write(new byte[] { 0xFF, 0xFF, 0xFF });
			for (int i = 0; i < frames; i++)
				writer.Write((ushort)(1 << 6));		// ShowFrame
			writer.Write((ushort)0);				// End
			writer.Flush();

			var file = new MemoryStream();
			var header = new BinaryWriter(file);
			header.Write(Encoding.ASCII.GetBytes("FWS"));
			header.Write((byte)8);
			header.Write((uint)(8 + body.Length));
			header.Write(body.ToArray());
			header.Flush();
			return file.ToArray();
		}

		/// <summary>Nbits (5 bits), then Xmin, Xmax, Ymin, Ymax in Nbits signed bits each, padded to a byte.</summary>
		private static byte[] SwfRect(int xMax, int yMax)
		{
			int[] values = { 0, xMax, 0, yMax };
			int nBits = values.Max(v => 33 - BitOperations.LeadingZeroCount((uint)v));
			byte[] rect = new byte[(5 + 4 * nBits + 7) / 8];
			int pos = 0;
			void Put(int value, int count)
			{
				for (int bit = count - 1; bit >= 0; bit--, pos++)
					if ((value >> bit & 1) != 0)
						rect[pos / 8] |= (byte)(0x80 >> pos % 8);
			}
			Put(nBits, 5);
			foreach (int v in values)
				Put(v, nBits);
			return rect;
		}

		private static byte[] Mp4(Rectangle area, int frames)
		{
			uint delta = TimeScale / FrameRate, duration = (uint)frames * delta;
			byte[] ftyp = Box("ftyp", Ascii("isom"), U32(0x200), Ascii("isomiso2avc1mp41"));
			// Each sample is its frame index written four times as a big-endian word, not encoded
			// video, so a reader finds a well-formed MP4 whose avc1 track holds no picture data.
			byte[] mdat = Box("mdat", Enumerable.Range(0, frames).Select(i => Repeat(U32((uint)i), SampleSize / 4)).ToArray());
			byte[][] offsets = Enumerable.Range(0, frames).Select(i => U32((uint)(ftyp.Length + 8 + i * SampleSize))).ToArray();
			byte[] matrix = Concat(U32(0x10000), new byte[12], U32(0x10000), new byte[12], U32(0x40000000));

			byte[] avc1 = Box("avc1", new byte[6], U16(1), new byte[16], U16((ushort)area.Width), U16((ushort)area.Height),
				U32(0x480000), U32(0x480000), new byte[4], U16(1), new byte[32], U16(0x18), U16(0xFFFF));
			byte[] stbl = Box("stbl",
				Box("stsd", new byte[4], U32(1), avc1),
				Box("stts", new byte[4], U32(1), U32((uint)frames), U32(delta)),
				Box("stsc", new byte[4], U32(1), U32(1), U32(1), U32(1)),
				Box("stsz", new byte[4], U32(SampleSize), U32((uint)frames)),
				Box("stco", new byte[4], U32((uint)frames), Concat(offsets)));
			byte[] minf = Box("minf",
				Box("vmhd", U32(1), new byte[8]),
				Box("dinf", Box("dref", new byte[4], U32(1), Box("url ", U32(1)))),
				stbl);
			byte[] mdia = Box("mdia",
				Box("mdhd", new byte[12], U32(TimeScale), U32(duration), U16(0x55C4), new byte[2]),
				Box("hdlr", new byte[8], Ascii("vide"), new byte[12], Ascii("VideoHandler\0")),
				minf);
			byte[] trak = Box("trak",
				Box("tkhd", U32(3), new byte[8], U32(1), new byte[4], U32(duration), new byte[16], matrix,
					U32((uint)area.Width << 16), U32((uint)area.Height << 16)),
				mdia);
			byte[] moov = Box("moov",
				Box("mvhd", new byte[12], U32(TimeScale), U32(duration), U32(0x10000), U16(0x100), new byte[10], matrix,
					new byte[24], U32(2)),
				trak);
			return Concat(ftyp, mdat, moov);
		}

		private static byte[] Box(string type, params byte[][] parts)
		{
			byte[] body = Concat(parts);
			return Concat(U32((uint)body.Length + 8), Ascii(type), body);
		}

		private static byte[] Concat(params byte[][] parts)
		{
			return parts.SelectMany(p => p).ToArray();
		}

		private static byte[] Repeat(byte[] part, int count)
		{
			return Concat(Enumerable.Repeat(part, count).ToArray());
		}

		private static byte[] Ascii(string text)
		{
			return Encoding.ASCII.GetBytes(text);
		}

		private static byte[] U32(uint value)
		{
			byte[] bytes = new byte[4];
			BinaryPrimitives.WriteUInt32BigEndian(bytes, value);
			return bytes;
		}

		private static byte[] U16(ushort value)
		{
			byte[] bytes = new byte[2];
			BinaryPrimitives.WriteUInt16BigEndian(bytes, value);
			return bytes;
		}
	}
}
