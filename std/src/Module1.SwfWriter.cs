/*
 * Low-level helpers behind an SWF writer and its encoder: they copy a settings block field by
 * field, open the output file, emit fixed action and tag codes to a stream, reorder bitmap pixel
 * bytes, and track drawn regions so that earlier objects now fully covered are removed. All state
 * lives at fixed byte offsets inside the structures passed in, so every helper depends on those
 * layouts staying as they are. OpenOutputFile creates the object collection at writer offset 156,
 * and AddRemoveRegion appends its remove tags to that collection, so the file must be opened
 * before any region can be removed. The remaining helpers manage a vector of 4-byte element
 * pointers whose first, last and end pointers sit at offsets 12, 16 and 20, with iterators checked
 * against that range.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

internal partial class Module1
{
	/// <summary>
	/// Copies settings from source into target and returns target so calls can be chained. The
	/// seven fields at offsets 12, 52, 60, 64, 104, 116 and 120 go through mlo. Every other listed
	/// offset is a plain 4-byte copy, except the float at 148. Offsets 48, 76, 88, 92, 96 and 156
	/// are not written and keep target's old values, so a new field has to be added here
	/// explicitly.
	/// </summary>
	internal unsafe static CSWFConfig* CopyConfig(CSWFConfig* target, CSWFConfig* source)
	{
		// When target and source are the same block, nothing is copied and target is returned as
		// it is.
		if (target != source)
		{
			*(int*)target = *(int*)source;
			*(int*)((byte*)target + 4) = *(int*)((byte*)source + 4);
			*(int*)((byte*)target + 8) = *(int*)((byte*)source + 8);
			Module1.mlo((ATL.StringBuffer*)((byte*)target + 12), (ATL.StringBuffer*)((byte*)source + 12));
			*(int*)((byte*)target + 16) = *(int*)((byte*)source + 16);
			*(int*)((byte*)target + 20) = *(int*)((byte*)source + 20);
			*(int*)((byte*)target + 24) = *(int*)((byte*)source + 24);
			*(int*)((byte*)target + 28) = *(int*)((byte*)source + 28);
			*(int*)((byte*)target + 68) = *(int*)((byte*)source + 68);
			*(int*)((byte*)target + 72) = *(int*)((byte*)source + 72);
			*(int*)((byte*)target + 80) = *(int*)((byte*)source + 80);
			*(int*)((byte*)target + 32) = *(int*)((byte*)source + 32);
			*(int*)((byte*)target + 36) = *(int*)((byte*)source + 36);
			*(int*)((byte*)target + 56) = *(int*)((byte*)source + 56);
			*(int*)((byte*)target + 40) = *(int*)((byte*)source + 40);
			Module1.mlo((ATL.StringBuffer*)((byte*)target + 52), (ATL.StringBuffer*)((byte*)source + 52));
			Module1.mlo((ATL.StringBuffer*)((byte*)target + 60), (ATL.StringBuffer*)((byte*)source + 60));
			Module1.mlo((ATL.StringBuffer*)((byte*)target + 64), (ATL.StringBuffer*)((byte*)source + 64));
			*(int*)((byte*)target + 84) = *(int*)((byte*)source + 84);
			*(int*)((byte*)target + 100) = *(int*)((byte*)source + 100);
			Module1.mlo((ATL.StringBuffer*)((byte*)target + 104), (ATL.StringBuffer*)((byte*)source + 104));
			*(int*)((byte*)target + 108) = *(int*)((byte*)source + 108);
			*(int*)((byte*)target + 112) = *(int*)((byte*)source + 112);
			Module1.mlo((ATL.StringBuffer*)((byte*)target + 116), (ATL.StringBuffer*)((byte*)source + 116));
			Module1.mlo((ATL.StringBuffer*)((byte*)target + 120), (ATL.StringBuffer*)((byte*)source + 120));
			*(int*)((byte*)target + 124) = *(int*)((byte*)source + 124);
			*(int*)((byte*)target + 128) = *(int*)((byte*)source + 128);
			*(int*)((byte*)target + 132) = *(int*)((byte*)source + 132);
			*(int*)((byte*)target + 136) = *(int*)((byte*)source + 136);
			*(int*)((byte*)target + 160) = *(int*)((byte*)source + 160);
			*(int*)((byte*)target + 140) = *(int*)((byte*)source + 140);
			*(int*)((byte*)target + 144) = *(int*)((byte*)source + 144);
			*(float*)((byte*)target + 148) = *(float*)((byte*)source + 148);
			*(int*)((byte*)target + 152) = *(int*)((byte*)source + 152);
			*(int*)((byte*)target + 44) = *(int*)((byte*)source + 44);
			*(int*)((byte*)target + 164) = *(int*)((byte*)source + 164);
		}
		return target;
	}

	internal unsafe static void ResetEncoderA(ObsaDex.Encoder.SWF.SWFEncoder* encoder)
	{
	}

	/// <summary>
	/// Releases what the encoder owns: the buffer at offset 32 is passed to mld, and the writer at
	/// offset 24 is run through gxh and then freed. Each step is skipped when its pointer is null.
	/// </summary>
	internal unsafe static void FreeEncoderBuffers(ObsaDex.Encoder.SWF.SWFEncoder* encoder)
	{
		void* buffer = *(void**)((byte*)encoder + 32);
		if (buffer != null)
		{
			Module1.mld(buffer);
		}
		CSWFWriter* writer = *(CSWFWriter**)((byte*)encoder + 24);
		if (writer != null)
		{
			Module1.gxh(writer);
			Module1.delete((void*)writer);
		}
	}

	/// <summary>
	/// Runs gxh on the writer every time. Bit 0 of flags decides whether the memory is also freed;
	/// for example, flags 0 cleans up in place and flags 1 also deletes. The same pointer is
	/// returned in both cases.
	/// </summary>
	internal unsafe static void* ReleaseWriter(CSWFWriter* writer, uint flags)
	{
		Module1.gxh(writer);
		if ((flags & 1U) != 0U)
		{
			Module1.delete((void*)writer);
		}
		return (void*)writer;
	}

	internal unsafe static void ResetEncoderB(ObsaDex.Encoder.SWF.SWFEncoder* encoder)
	{
	}

	internal unsafe static void ResetEncoderC(ObsaDex.Encoder.SWF.SWFEncoder* encoder)
	{
	}

	internal unsafe static void ResetEncoderD(ObsaDex.Encoder.SWF.SWFEncoder* encoder)
	{
	}

	/// <summary>
	/// Forwards the data to the writer stored at encoder offset 24. Unlike FreeEncoderBuffers, this
	/// does not check that writer for null, so it must already exist.
	/// </summary>
	internal unsafe static void WriteEncoderData(ObsaDex.Encoder.SWF.SWFEncoder* encoder, byte* data, int dataLength)
	{
		Module1.gyh(*(CSWFWriter**)((byte*)encoder + 24), data, dataLength);
	}

	internal unsafe static std._Container_base_aux* GetContainerBase(std._Aux_cont* container)
	{
		return *(std._Container_base_aux**)container;
	}

	/// <summary>
	/// Only the fixed code is emitted. The action object is never read, so no per-instance data
	/// reaches the stream; the other Write* helpers below behave the same way.
	/// </summary>
	internal unsafe static void WriteGetVariable(FActionGetVariable* action, FSWFStream* stream)
	{
		Module1.mox(stream, 28U);
	}

	internal unsafe static void WriteNot(FActionNot* action, FSWFStream* stream)
	{
		Module1.mox(stream, 18U);
	}

	internal unsafe static void WritePlay(FActionPlay* action, FSWFStream* stream)
	{
		Module1.mox(stream, 6U);
	}

	internal unsafe static void WritePop(FActionPop* action, FSWFStream* stream)
	{
		Module1.mox(stream, 23U);
	}

	internal unsafe static void WriteSetVariable(FActionSetVariable* action, FSWFStream* stream)
	{
		Module1.mox(stream, 29U);
	}

	internal unsafe static void WriteSetMember(FActionSetMember* action, FSWFStream* stream)
	{
		Module1.mox(stream, 79U);
	}

	internal unsafe static void WriteStop(FActionStop* action, FSWFStream* stream)
	{
		Module1.mox(stream, 7U);
	}

	/// <summary>
	/// Only the low 16 bits of depth are kept; for example, 65540 is stored as 4.
	/// </summary>
	internal unsafe static void SetPlaceDepth(FCTPlaceObject2* placeObject, int depth)
	{
		*(short*)((byte*)placeObject + 12) = (short)depth;
	}

	internal unsafe static void WriteDefinition(DefinitionTag* definition, FSWFStream* stream)
	{
	}

	/// <summary>
	/// Returns 0 every time, whatever the definition holds.
	/// </summary>
	internal unsafe static ushort GetDefinitionId(DefinitionTag* definition)
	{
		Module1.nothing(0);
		return 0;
	}

	internal unsafe static uint GetLosslessBitmapId(FDTDefineBitsLosslessBase* bitmap)
	{
		return *(uint*)((byte*)bitmap + 20);
	}

	/// <summary>
	/// Zeroes the seven 4-byte fields, including the pixel pointer at offset 24 that
	/// SwapBitmapBytes reads, without freeing anything. The caller stays responsible for any pixel
	/// memory that was attached.
	/// </summary>
	internal unsafe static ObsaDex.Encoder.SWF.SwfBitmap* ResetBitmap(ObsaDex.Encoder.SWF.SwfBitmap* bitmap)
	{
		*(int*)bitmap = 0;
		*(int*)((byte*)bitmap + 4) = 0;
		*(int*)((byte*)bitmap + 8) = 0;
		*(int*)((byte*)bitmap + 12) = 0;
		*(int*)((byte*)bitmap + 16) = 0;
		*(int*)((byte*)bitmap + 20) = 0;
		*(int*)((byte*)bitmap + 24) = 0;
		return bitmap;
	}

	/// <summary>
	/// Returns 0 at once if the handle at offset 32 is already open, so calling this twice is
	/// harmless. Otherwise it creates the file named at offset 436 and then the object collection.
	/// Failures come back as negative HRESULT-style codes, or 123 when mmj rejects the name.
	/// </summary>
	internal unsafe static int OpenOutputFile(CSWFWriter* writer)
	{
		if (*(int*)((byte*)writer + 32) != -1)
		{
			return 0;
		}
		ATL.FilePath* fileName = (ATL.FilePath*)((byte*)writer + 436);
		if (Module1.mmj(fileName))
		{
			return 123;
		}
		// Requests write access and lets others read, and CREATE_ALWAYS replaces any existing
		// file. The handle is stored before the check below, so after a failure the field still
		// holds -1 and a later call tries again.
		void* file = Module1.CreateFileW(Module1.mlp(fileName), 1073741824U, 1U, null, 2U, 0U, null);
		*(void**)((byte*)writer + 32) = file;
		if ((int)file == -1)
		{
			uint error = Module1.GetLastError();
			uint result;
			// Positive Win32 codes are folded into an HRESULT; for example, error 5 becomes
			// 0x80070005. Values that are already zero or negative pass through unchanged.
			if ((int)error <= 0)
			{
				result = error;
			}
			else
			{
				result = ((error & 65535U) | 2147942400U);
			}
			return (int)result;
		}
		// If mon throws while building the collection in the new 32-byte block, the block is freed
		// before the exception is rethrown. A null allocation stores a null collection.
		FObjCollection* allocated = (FObjCollection*)Module1.@new(32U);
		FObjCollection* collection;
		try
		{
			if (allocated != null)
			{
				collection = Module1.mon(allocated);
			}
			else
			{
				collection = null;
			}
		}
		catch
		{
			Module1.delete((void*)allocated);
			throw;
		}
		*(FObjCollection**)((byte*)writer + 156) = collection;
		// The loop body is empty. Control stays here, calling mom() again, until mom() returns
		// 1500 or more.
		while (Module1.mom() < 1500U)
		{
		}
		return 0;
	}

	/// <summary>
	/// Follows the same pattern as ReleaseWriter: mof always runs, and the memory is freed only
	/// when bit 0 of flags is set.
	/// </summary>
	internal unsafe static void* ReleaseObjectCollection(FObjCollection* collection, uint flags)
	{
		Module1.mof(collection);
		if ((flags & 1U) != 0U)
		{
			Module1.delete((void*)collection);
		}
		return (void*)collection;
	}

	/// <summary>
	/// The three JPEG setters store their value without any range check and always report success.
	/// </summary>
	internal unsafe static int SetUseJpeg(CSWFWriter* writer, int useJpeg)
	{
		*(int*)((byte*)writer + 200) = useJpeg;
		return 0;
	}

	internal unsafe static int SetJpegQuality(CSWFWriter* writer, int quality)
	{
		*(int*)((byte*)writer + 196) = quality;
		return 0;
	}

	internal unsafe static int SetJpegThreshold(CSWFWriter* writer, float threshold)
	{
		*(float*)((byte*)writer + 204) = threshold;
		return 0;
	}

	/// <summary>
	/// In mode 1, the value at offset 236 sets offset 680 to (value mod 4) + 2 for values 0 to 23;
	/// for example, 13 gives 13 mod 4 = 1, so 3. Values outside 0 to 23 leave offset 680 as it was.
	/// </summary>
	internal unsafe static void UpdateCompressionMode(CSWFWriter* writer)
	{
		int mode = *(int*)((byte*)writer + 228);
		if (mode == 1)
		{
			switch (*(int*)((byte*)writer + 236))
			{
			case 0:
			case 4:
			case 8:
			case 12:
			case 16:
			case 20:
				*(int*)((byte*)writer + 680) = 2;
				break;
			case 1:
			case 5:
			case 9:
			case 13:
			case 17:
			case 21:
				*(int*)((byte*)writer + 680) = 3;
				break;
			case 2:
			case 6:
			case 10:
			case 14:
			case 18:
			case 22:
				*(int*)((byte*)writer + 680) = 4;
				break;
			case 3:
			case 7:
			case 11:
			case 15:
			case 19:
			case 23:
				*(int*)((byte*)writer + 680) = 5;
				break;
			}
		}
		// In modes 0 and 1, the old buffer is released and a new one is obtained from mmf, sized
		// by offset 716. Other modes keep the current buffer.
		if (mode == 0 || mode == 1)
		{
			void* buffer = *(void**)((byte*)writer + 696);
			if (buffer != null)
			{
				Module1.mld(buffer);
			}
			*(void**)((byte*)writer + 696) = Module1.mmf(*(uint*)((byte*)writer + 716));
		}
	}

	/// <summary>
	/// Builds a region record whose id comes from the counter at offset 192 and whose region is the
	/// union of the non-empty rectangles in the frame list. It then compares that region against
	/// every region already in the list at offset 408.
	/// </summary>
	internal unsafe static void AddRemoveRegion(CSWFWriter* writer)
	{
		Module1.gxz(writer);
		CSWFWriter.RemoveBitmapInfo* info = (CSWFWriter.RemoveBitmapInfo*)Module1.@new(8U);
		*(int*)info = *(int*)((byte*)writer + 192);
		*(HRGN__**)((byte*)info + 4) = null;
		int index = 0;
		// The count at offset 676 gives the number of 16-byte rectangles, which start at offset
		// 612. The cursor points at each rectangle's right field, so rect - 8 and rect - 4 are
		// left and top, and rect + 4 is bottom.
		if (0 < *(int*)((byte*)writer + 676))
		{
			byte* rect = (byte*)writer + 620;
			do
			{
				if (Module1.IsRectEmpty((tagRECT*)(rect - 8)) == 0)
				{
					if (*(HRGN__**)((byte*)info + 4) == null)
					{
						*(HRGN__**)((byte*)info + 4) = Module1.CreateRectRgn(*(int*)(rect - 8), *(int*)(rect - 4), *(int*)rect, *(int*)(rect + 4));
					}
					else
					{
						// The union is built in a fresh region, because CombineRgn needs a
						// destination that already exists. The two source regions are deleted
						// afterwards so no GDI handle is leaked.
						HRGN__* combined = Module1.CreateRectRgn(0, 0, 0, 0);
						HRGN__* rectRegion = Module1.CreateRectRgn(*(int*)(rect - 8), *(int*)(rect - 4), *(int*)rect, *(int*)(rect + 4));
						Module1.CombineRgn(combined, *(HRGN__**)((byte*)info + 4), rectRegion, 2);
						Module1.DeleteObject((void*)(*(HRGN__**)((byte*)info + 4)));
						Module1.DeleteObject((void*)rectRegion);
						*(HRGN__**)((byte*)info + 4) = combined;
					}
				}
				index++;
				rect += 16;
			}
			while (index < *(int*)((byte*)writer + 676));
		}
		__POSITION* position = *(__POSITION**)((byte*)writer + 412);
		if (position != null)
		{
			// The next link is read before the current node can be removed, so the walk does not
			// touch a freed node.
			do
			{
				__POSITION* current = position;
				CPtrList.CNode* node = (CPtrList.CNode*)position;
				position = *(__POSITION**)position;
				CSWFWriter.RemoveBitmapInfo* existing = *(CSWFWriter.RemoveBitmapInfo**)((byte*)node + 8);
				HRGN__* remaining = Module1.CreateRectRgn(0, 0, 0, 0);
				// Each earlier region is reduced by the new one using RGN_DIFF. A NULLREGION
				// result means the new drawing fully covers that object, so a remove tag is
				// written for it.
				int combineResult = Module1.CombineRgn(remaining, *(HRGN__**)((byte*)existing + 4), *(HRGN__**)((byte*)info + 4), 4);
				if (combineResult == 1)
				{
					FCTRemoveObject2* allocated = (FCTRemoveObject2*)Module1.@new(8U);
					FCTRemoveObject2* removeObject;
					try
					{
						if (allocated != null)
						{
							// The stored id is cut to 16 bits; for example, 65537 becomes 1.
							removeObject = Module1.mno(allocated, (ushort)(*(int*)existing));
						}
						else
						{
							removeObject = null;
						}
					}
					catch
					{
						Module1.delete((void*)allocated);
						throw;
					}
					Module1.moe(*(FObjCollection**)((byte*)writer + 156), (FObj*)removeObject);
					// Only a fully covered record leaves the list, together with its region and
					// its memory. The empty difference region is deleted as well.
					Module1.mnn((CPtrList*)((byte*)writer + 408), current);
					HRGN__* oldRegion = *(HRGN__**)((byte*)existing + 4);
					if (oldRegion != null)
					{
						Module1.DeleteObject((void*)oldRegion);
					}
					Module1.delete((void*)existing);
					Module1.DeleteObject((void*)remaining);
				}
				else if (combineResult != 0)
				{
					// A partly covered record keeps only its still-visible part, so later frames
					// compare against the shrunken area.
					Module1.DeleteObject((void*)(*(HRGN__**)((byte*)existing + 4)));
					*(HRGN__**)((byte*)existing + 4) = remaining;
				}
				else
				{
					Module1.DeleteObject((void*)remaining);
				}
			}
			while (position != null);
		}
		// The new record joins the list only after the comparison, so it is never tested against
		// itself. The counter then moves on, giving the next call a new id.
		Module1.mnm((CPtrList*)((byte*)writer + 408), (void*)info);
		*(int*)((byte*)writer + 192) = *(int*)((byte*)writer + 192) + 1;
	}

	/// <summary>
	/// When offset 208 is 0 and offset 292 equals 6, one is added to every coordinate. This moves
	/// the rectangle one unit right and down without resizing it; for example, (0,0,10,10) becomes
	/// (1,1,11,11).
	/// </summary>
	internal unsafe static void ExpandFrameRect(CSWFWriter* writer, tagRECT* rect)
	{
		if (*(int*)((byte*)writer + 208) == 0 && *(int*)((byte*)writer + 292) == 6)
		{
			*(int*)rect = *(int*)rect + 1;
			*(int*)((byte*)rect + 4) = *(int*)((byte*)rect + 4) + 1;
			*(int*)((byte*)rect + 8) = *(int*)((byte*)rect + 8) + 1;
			*(int*)((byte*)rect + 12) = *(int*)((byte*)rect + 12) + 1;
		}
	}

	/// <summary>
	/// Both getters copy stored values out and always return 0.
	/// </summary>
	internal unsafe static int GetMovieDuration(CSWFWriter* writer, int* duration)
	{
		*duration = *(int*)((byte*)writer + 448);
		return 0;
	}

	internal unsafe static int GetMovieSize(CSWFWriter* writer, uint* width, uint* height)
	{
		*width = *(uint*)((byte*)writer + 452);
		*height = *(uint*)((byte*)writer + 456);
		return 0;
	}

	/// <summary>
	/// The name is copied from offset 460, while OpenOutputFile reads its name from offset 436.
	/// </summary>
	internal unsafe static int GetOutputFileName(CSWFWriter* writer, ATL.StringBuffer* fileName)
	{
		Module1.mlo(fileName, (ATL.StringBuffer*)((byte*)writer + 460));
		return 0;
	}

	/// <summary>
	/// Reorders each pixel in place, one row at a time, skipping the padding that fills each row to
	/// a multiple of 4 bytes. A 32-bit pixel B,G,R,X ends up as 255,R,G,B, and a 16-bit pixel has
	/// its two bytes exchanged.
	/// </summary>
	internal unsafe static void SwapBitmapBytes(ObsaDex.Encoder.SWF.SwfBitmap* bitmap)
	{
		int bytesPerPixel = *(int*)((byte*)bitmap + 8) / 8;
		byte* pixel = *(byte**)((byte*)bitmap + 24);
		int height = *(int*)((byte*)bitmap + 4);
		int width = *(int*)bitmap;
		int rowBytes = width * bytesPerPixel;
		// Works out the row padding; for example, a 3-pixel-wide, 24-bit row is 9 bytes, so the
		// padding is 4 - 1 = 3. A 12-byte row would give 4 here, which the next step turns into 0.
		int padding = 4 - (rowBytes & 3);
		if (padding == 4)
		{
			padding = 0;
		}
		if (pixel != null && 0 < height)
		{
			int rows = height;
			do
			{
				if (0 < width)
				{
					int columns = width;
					do
					{
						if (bytesPerPixel > 1)
						{
							// XOR swap of bytes 0 and 1: B,G,R,X becomes G,B,R,X.
							byte first = (byte)(pixel[1] ^ pixel[0]);
							pixel[0] = first;
							byte second = (byte)(pixel[1] ^ first);
							pixel[1] = second;
							pixel[0] = (byte)(second ^ pixel[0]);
							if (bytesPerPixel > 3)
							{
								// Alpha is forced to 255, then bytes 2 and 3 are swapped, giving
								// G,B,255,R. Swapping the two 16-bit halves after that gives
								// 255,R,G,B.
								pixel[3] = byte.MaxValue;
								byte alpha = pixel[3];
								byte third = (byte)(alpha ^ pixel[2]);
								pixel[2] = third;
								byte fourth = (byte)(third ^ alpha);
								pixel[3] = fourth;
								pixel[2] = (byte)(fourth ^ pixel[2]);
								ushort low = (ushort)(*(ushort*)pixel ^ *(ushort*)(pixel + 2));
								*(ushort*)pixel = low;
								ushort high = (ushort)(low ^ *(ushort*)(pixel + 2));
								*(ushort*)(pixel + 2) = high;
								*(ushort*)pixel = (ushort)(high ^ *(ushort*)pixel);
							}
						}
						pixel += bytesPerPixel;
						columns--;
					}
					while (columns > 0);
				}
				pixel += padding;
				rows--;
			}
			while (rows > 0);
		}
	}

	/// <summary>
	/// The element count is (last - first) / 4; for example, first 0x1000 and last 0x1010 give 4.
	/// </summary>
	internal unsafe static uint GetVectorSize(std.PointerVector* vector)
	{
		return (uint)(*(int*)((byte*)vector + 16) - *(int*)((byte*)vector + 12) >> 2);
	}

	internal unsafe static FCTPlaceObject2** GetVectorItemAt(std.PointerVector* vector, uint position)
	{
		// An index equal to or past the size goes to _invalid_parameter_noinfo. Otherwise the
		// address first + position * 4 is returned.
		if (position >= (uint)(*(int*)((byte*)vector + 16) - *(int*)((byte*)vector + 12) >> 2))
		{
			Module1._invalid_parameter_noinfo();
		}
		return (FCTPlaceObject2**)((int)(position * 4U) + *(int*)((byte*)vector + 12));
	}

	internal unsafe static void WriteDoAbc(SwfTag2* tag, FSWFStream* stream)
	{
		Module1.mox(stream, 82U);
	}

	internal unsafe static ATL.HandleSlot* ResetHandle(ATL.HandleSlot* handle)
	{
		*(int*)handle = 0;
		return handle;
	}

	internal unsafe static IStream* GetStreamValue(ATL.StreamHolder* holder)
	{
		return *(IStream**)holder;
	}

	internal unsafe static IStream** GetStreamAddress(ATL.StreamHolder* holder)
	{
		return (IStream**)holder;
	}

	internal unsafe static ATL.StreamRef* GetStreamRef(ATL.StreamHolder* holder)
	{
		return *(ATL.StreamRef**)holder;
	}

	internal unsafe static ATL.BufferHolder* AssignBuffer(ATL.BufferHolder* holder, byte* buffer)
	{
		*(byte**)holder = buffer;
		return holder;
	}

	internal unsafe static void ReleaseBuffer(ATL.BufferHolder* holder)
	{
		Module1.mld(*(void**)holder);
		*(int*)holder = 0;
	}

	internal unsafe static byte* GetBufferPointer(ATL.BufferHolder* holder)
	{
		return *(byte**)holder;
	}

	internal unsafe static byte* DetachBuffer(ATL.BufferHolder* holder)
	{
		byte* buffer = *(byte**)holder;
		*(int*)holder = 0;
		return buffer;
	}

	internal unsafe static void ReleasePointer(std.PointerHolder* holder)
	{
		Module1.delete(*(void**)holder);
	}

	/// <summary>
	/// The result is (end - first) / 4, and an unallocated vector reports 0 instead of subtracting
	/// from null.
	/// </summary>
	internal unsafe static uint GetVectorCapacity(std.PointerVector* vector)
	{
		uint first = *(uint*)((byte*)vector + 12);
		int capacity;
		if (first == 0U)
		{
			capacity = 0;
		}
		else
		{
			capacity = (*(int*)((byte*)vector + 20) - (int)first >> 2);
		}
		return (uint)capacity;
	}

	/// <summary>
	/// The iterator's owner is the vector's first word, and its position is the pointer taken from
	/// offset 12. The call first checks that offset 12 is not above offset 16.
	/// </summary>
	internal unsafe static std.VectorIterator* GetVectorBegin(std.PointerVector* vector, std.VectorIterator* iterator)
	{
		FCTPlaceObject2** last = *(FCTPlaceObject2***)((byte*)vector + 16);
		*(int*)iterator = 0;
		if (!(*(uint*)((byte*)vector + 12) <= (uint)last))
		{
			Module1._invalid_parameter_noinfo();
		}
		*(int*)iterator = *(int*)vector;
		*(FCTPlaceObject2***)((byte*)iterator + 4) = *(FCTPlaceObject2***)((byte*)vector + 12);
		return iterator;
	}

	/// <summary>
	/// Resets the vector to empty before allocating. Zero capacity returns false with no storage at
	/// all.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ReserveVector(std.PointerVector* vector, uint capacity)
	{
		*(int*)((byte*)vector + 12) = 0;
		*(int*)((byte*)vector + 16) = 0;
		*(int*)((byte*)vector + 20) = 0;
		if (capacity == 0U)
		{
			return false;
		}
		// 1073741823 is the largest count whose 4-byte total, 0xFFFFFFFC, still fits in 32 bits.
		if (1073741823U < capacity)
		{
			Module1.hai();
		}
		// Storage starts empty: last equals first, and end is first + capacity * 4. For example,
		// 10 slots at 0x2000 put end at 0x2028.
		FCTPlaceObject2** storage = Module1.hal((std.Allocator*)((byte*)vector + 8), capacity);
		*(FCTPlaceObject2***)((byte*)vector + 12) = storage;
		*(FCTPlaceObject2***)((byte*)vector + 16) = storage;
		*(int*)((byte*)vector + 20) = (int)capacity * 4 + (int)storage;
		return true;
	}

	/// <summary>
	/// Clearing all three pointers after the delete makes a second call skip the delete.
	/// </summary>
	internal unsafe static void FreeVector(std.PointerVector* vector)
	{
		void* first = *(void**)((byte*)vector + 12);
		if (first != null)
		{
			Module1.delete(first);
		}
		*(int*)((byte*)vector + 12) = 0;
		*(int*)((byte*)vector + 16) = 0;
		*(int*)((byte*)vector + 20) = 0;
	}

	/// <summary>
	/// Copies the pointer that value points to into count slots and returns the slot just past the
	/// last one; for example, count 3 returns destination + 12. A count of 0 writes nothing and
	/// returns destination.
	/// </summary>
	internal unsafe static FCTPlaceObject2** FillPointers(std.PointerVector* vector, FCTPlaceObject2** destination, uint count, FCTPlaceObject2** value)
	{
		uint remaining = count;
		FCTPlaceObject2** current = destination;
		if (0U < count)
		{
			do
			{
				*(int*)current = *(int*)value;
				remaining--;
				current = (FCTPlaceObject2**)((byte*)current + 4);
			}
			while (remaining > 0U);
		}
		return (FCTPlaceObject2**)((byte*)destination + count * 4U);
	}

	/// <summary>
	/// Creates a 4-byte proxy that points back at holder and stores the proxy in holder's first
	/// word. If allocation returns null, the word is set to null; if an exception is thrown, the
	/// block is released and the exception rethrown.
	/// </summary>
	internal unsafe static std.PointerHolder* AllocatePointerHolder(std.PointerHolder* holder, std.Allocator* allocator)
	{
		void* memory = Module1.@new(4U);
		std._Aux_cont* container;
		try
		{
			if (memory != null)
			{
				*(std.PointerHolder**)memory = holder;
				container = (std._Aux_cont*)memory;
			}
			else
			{
				container = null;
			}
		}
		catch
		{
			Module1.delete(memory, memory);
			throw;
		}
		*(std._Aux_cont**)holder = container;
		return holder;
	}

	internal unsafe static void ReleaseAllocatorPointer(std.AllocatorPointer* pointer)
	{
		Module1.delete(*(void**)pointer);
	}

	internal unsafe static std.Allocator* GetAllocator(std.Allocator* allocator)
	{
		return allocator;
	}

	[SpecialName]
	internal unsafe static std.Allocator* AssignAllocator(std.Allocator* allocator, std.Allocator* source)
	{
		return allocator;
	}

	internal unsafe static ATL.StreamHolder* ResetStreamHolder(ATL.StreamHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	internal unsafe static void FreeBuffer(ATL.BufferHolder* holder)
	{
		Module1.mld(*(void**)holder);
		*(int*)holder = 0;
	}

	/// <summary>
	/// Mirror of GetVectorBegin: here the position comes from offset 16, after checking that offset
	/// 12 is not above it.
	/// </summary>
	internal unsafe static std.VectorIterator* GetVectorEnd(std.PointerVector* vector, std.VectorIterator* iterator)
	{
		FCTPlaceObject2** first = *(FCTPlaceObject2***)((byte*)vector + 12);
		*(int*)iterator = 0;
		if (!((uint)first <= *(uint*)((byte*)vector + 16)))
		{
			Module1._invalid_parameter_noinfo();
		}
		*(int*)iterator = *(int*)vector;
		*(FCTPlaceObject2***)((byte*)iterator + 4) = *(FCTPlaceObject2***)((byte*)vector + 16);
		return iterator;
	}

	internal unsafe static uint GetVectorMaxSize(std.PointerVector* vector)
	{
		return 1073741823U;
	}

	/// <summary>
	/// The elements are raw pointers, so there is nothing to destroy in the range.
	/// </summary>
	internal unsafe static void ClearRange(std.PointerVector* vector, FCTPlaceObject2** first, FCTPlaceObject2** last)
	{
	}

	internal unsafe static std.AllocatorPointer* AllocatePointer(std.AllocatorPointer* pointer, std.Allocator* allocator)
	{
		void* memory = Module1.@new(4U);
		std._Aux_cont* container;
		try
		{
			if (memory != null)
			{
				*(std.AllocatorPointer**)memory = pointer;
				container = (std._Aux_cont*)memory;
			}
			else
			{
				container = null;
			}
		}
		catch
		{
			Module1.delete(memory, memory);
			throw;
		}
		*(std._Aux_cont**)pointer = container;
		return pointer;
	}

	internal unsafe static void DeallocatePointers(std.Allocator* allocator, FCTPlaceObject2** pointers, uint count)
	{
		Module1.delete((void*)pointers);
	}

	/// <summary>
	/// Rejects a null container and any position outside [first, last]; position equal to last is
	/// allowed, so an end iterator can be made. The owner word is copied from the container's first
	/// word.
	/// </summary>
	internal unsafe static std.VectorIterator* SetIteratorPosition(std.VectorIterator* iterator, FCTPlaceObject2** position, std._Container_base_aux* container)
	{
		*(int*)iterator = 0;
		if (container == null || *(uint*)((byte*)container + 12) > (uint)position || !((uint)position <= *(uint*)((byte*)container + 16)))
		{
			Module1._invalid_parameter_noinfo();
		}
		*(int*)iterator = *(int*)container;
		*(FCTPlaceObject2***)((byte*)iterator + 4) = position;
		return iterator;
	}

	/// <summary>
	/// Both iterators must have the same non-null owner. The distance is then (left - right) / 4
	/// with sign kept, so positions 0x1000 and 0x1010 give -4.
	/// </summary>
	internal unsafe static int GetIteratorDistance(std.VectorConstIterator* left, std.VectorConstIterator* right)
	{
		uint owner = *(uint*)left;
		int hasOwner;
		if (owner == 0U)
		{
			hasOwner = 0;
		}
		else
		{
			hasOwner = 1;
		}
		if ((byte)hasOwner == 0 || (byte)((*(int*)right == (int)owner) ? 1 : 0) == 0)
		{
			Module1._invalid_parameter_noinfo();
		}
		return *(int*)((byte*)left + 4) - *(int*)((byte*)right + 4) >> 2;
	}

	internal unsafe static uint GetAllocatorMaxSize(std.Allocator* allocator)
	{
		return 1073741823U;
	}

	/// <summary>
	/// Moves the iterator through hau and returns the same iterator so calls can be chained.
	/// </summary>
	internal unsafe static std.VectorIterator* AdvanceIterator(std.VectorIterator* iterator, int offset)
	{
		Module1.hau((std.VectorConstIterator*)iterator, offset);
		return iterator;
	}

	internal unsafe static std.VectorConstIterator* SetConstIterator(std.VectorConstIterator* iterator, FCTPlaceObject2** position, std._Container_base_aux* container)
	{
		*(int*)iterator = 0;
		if (container == null || *(uint*)((byte*)container + 12) > (uint)position || !((uint)position <= *(uint*)((byte*)container + 16)))
		{
			Module1._invalid_parameter_noinfo();
		}
		*(int*)iterator = *(int*)container;
		*(FCTPlaceObject2***)((byte*)iterator + 4) = position;
		return iterator;
	}

	internal unsafe static std.ProxyBase* ResetProxy(std.ProxyBase* proxy)
	{
		*(int*)proxy = 0;
		return proxy;
	}

	internal unsafe static std.ProxyHolder* ResetProxyHolder(std.ProxyHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	internal unsafe static void FillRange(FCTPlaceObject2** first, uint count, FCTPlaceObject2** value, std.Allocator* allocator)
	{
		uint remaining = count;
		FCTPlaceObject2** current = first;
		if (0U < count)
		{
			do
			{
				*(int*)current = *(int*)value;
				remaining--;
				current = (FCTPlaceObject2**)((byte*)current + 4);
			}
			while (remaining > 0U);
		}
	}

	internal unsafe static void DestroyRange(FCTPlaceObject2** first, FCTPlaceObject2** last, std.Allocator* allocator)
	{
	}

	/// <summary>
	/// memmove_s copies count * 4 bytes, so overlapping source and destination stay correct. The
	/// returned pointer is the end of the copied range; an empty range returns destination and
	/// copies nothing.
	/// </summary>
	internal unsafe static FCTPlaceObject2** MoveRangeForward(std.PointerVector* vector, FCTPlaceObject2** first, FCTPlaceObject2** last, FCTPlaceObject2** destination)
	{
		uint count = (uint)(int)(((byte*)last - (byte*)first) >> 2);
		int byteCount = (int)count * 4;
		byte* end = (byte*)destination + byteCount;
		if (count > 0U)
		{
			Module1.memmove_s((void*)destination, (uint)byteCount, (void*)first, (uint)byteCount);
		}
		return (FCTPlaceObject2**)end;
	}

	internal unsafe static void FillRangeWithValue(FCTPlaceObject2** first, FCTPlaceObject2** last, FCTPlaceObject2** value)
	{
		FCTPlaceObject2** current = first;
		if (first != last)
		{
			do
			{
				*(int*)current = *(int*)value;
				current = (FCTPlaceObject2**)((byte*)current + 4);
			}
			while (current != last);
		}
	}

	/// <summary>
	/// Here destination marks the end of the target range: three elements with destination 0x2020
	/// start at 0x2014, and that start is what is returned.
	/// </summary>
	internal unsafe static FCTPlaceObject2** MoveRangeBackward(FCTPlaceObject2** first, FCTPlaceObject2** last, FCTPlaceObject2** destination)
	{
		int count = (int)(((byte*)last - (byte*)first) >> 2);
		int byteCount = count * 4;
		FCTPlaceObject2** start = (FCTPlaceObject2**)((byte*)destination - byteCount);
		if (count > 0)
		{
			Module1.memmove_s((void*)start, (uint)byteCount, (void*)first, (uint)byteCount);
		}
		return start;
	}

	internal unsafe static std.PointerAllocator* CreatePointerAllocator(std.PointerAllocator* allocator, std.Allocator* source)
	{
		return allocator;
	}

	/// <summary>
	/// The tag carries no data, so the local is returned without ever being given a value.
	/// </summary>
	internal unsafe static std._Scalar_ptr_iterator_tag GetIteratorTag(FCTPlaceObject2*** first, FCTPlaceObject2*** last)
	{
		std._Scalar_ptr_iterator_tag scalarPtrIteratorTag;
		return scalarPtrIteratorTag;
	}

	internal unsafe static void FillRangeScalar(FCTPlaceObject2** first, uint count, FCTPlaceObject2** value, std.Allocator* allocator, std._Scalar_ptr_iterator_tag iteratorTag, std._Range_checked_iterator_tag rangeTag)
	{
		uint remaining = count;
		FCTPlaceObject2** current = first;
		if (0U < count)
		{
			do
			{
				*(int*)current = *(int*)value;
				remaining--;
				current = (FCTPlaceObject2**)((byte*)current + 4);
			}
			while (remaining > 0U);
		}
	}

	internal unsafe static void DestroyRangeTagged(FCTPlaceObject2** first, FCTPlaceObject2** last, std.Allocator* allocator, std._Scalar_ptr_iterator_tag iteratorTag)
	{
	}

	internal unsafe static FCTPlaceObject2** CopyRangeForward(FCTPlaceObject2** first, FCTPlaceObject2** last, FCTPlaceObject2** destination, std.Allocator* allocator)
	{
		uint count = (uint)(int)(((byte*)last - (byte*)first) >> 2);
		int byteCount = (int)count * 4;
		byte* end = (byte*)destination + byteCount;
		if (count > 0U)
		{
			Module1.memmove_s((void*)destination, (uint)byteCount, (void*)first, (uint)byteCount);
		}
		return (FCTPlaceObject2**)end;
	}

	internal unsafe static FCTPlaceObject2** GetIteratorBase(FCTPlaceObject2*** iterator)
	{
		return *iterator;
	}

	/// <summary>
	/// Unlike the count-based fills, this one stops when the cursor reaches last, so first must be
	/// reachable from last in 4-byte steps.
	/// </summary>
	internal unsafe static void FillRangeUnchecked(FCTPlaceObject2** first, FCTPlaceObject2** last, FCTPlaceObject2** value)
	{
		if (first != last)
		{
			do
			{
				*(int*)first = *(int*)value;
				first = (FCTPlaceObject2**)((byte*)first + 4);
			}
			while (first != last);
		}
	}

	internal unsafe static std.random_access_iterator_tag* GetRandomAccessTag(std.random_access_iterator_tag* tag, FCTPlaceObject2*** first, FCTPlaceObject2*** last)
	{
		return tag;
	}

	internal unsafe static std._Undefined_move_tag GetUndefinedMoveTag(FCTPlaceObject2*** iterator)
	{
		std._Undefined_move_tag undefinedMoveTag;
		return undefinedMoveTag;
	}

	/// <summary>
	/// Same backward placement as MoveRangeBackward; the tag arguments are not used.
	/// </summary>
	internal unsafe static FCTPlaceObject2** MoveRangeBackwardTagged(FCTPlaceObject2** first, FCTPlaceObject2** last, FCTPlaceObject2** destination, std.random_access_iterator_tag destinationTag, std._Undefined_move_tag moveTag, std._Range_checked_iterator_tag rangeTag)
	{
		int count = (int)(((byte*)last - (byte*)first) >> 2);
		int byteCount = count * 4;
		FCTPlaceObject2** start = (FCTPlaceObject2**)((byte*)destination - byteCount);
		if (count > 0)
		{
			Module1.memmove_s((void*)start, (uint)byteCount, (void*)first, (uint)byteCount);
		}
		return start;
	}

	internal unsafe static void FillCountValue(FCTPlaceObject2** first, uint count, FCTPlaceObject2** value)
	{
		uint remaining = count;
		FCTPlaceObject2** current = first;
		if (0U < count)
		{
			do
			{
				*(int*)current = *(int*)value;
				remaining--;
				current = (FCTPlaceObject2**)((byte*)current + 4);
			}
			while (remaining > 0U);
		}
	}

	/// <summary>
	/// Same forward copy as CopyRangeForward; the allocator and tags are ignored.
	/// </summary>
	internal unsafe static FCTPlaceObject2** CopyRangeTagged(FCTPlaceObject2** first, FCTPlaceObject2** last, FCTPlaceObject2** destination, std.Allocator* allocator, std._Undefined_move_tag moveTag, std._Range_checked_iterator_tag rangeTag)
	{
		uint count = (uint)(int)(((byte*)last - (byte*)first) >> 2);
		int byteCount = (int)count * 4;
		byte* end = (byte*)destination + byteCount;
		if (count > 0U)
		{
			Module1.memmove_s((void*)destination, (uint)byteCount, (void*)first, (uint)byteCount);
		}
		return (FCTPlaceObject2**)end;
	}

	internal unsafe static FCTPlaceObject2** GetIteratorBaseChecked(FCTPlaceObject2*** iterator, std._Unchanged_checked_iterator_base_type_tag baseTag)
	{
		return *iterator;
	}

	internal unsafe static FCTPlaceObject2** MoveRangeBackwardRandom(FCTPlaceObject2** first, FCTPlaceObject2** last, FCTPlaceObject2** destination, std.random_access_iterator_tag destinationTag, std._Scalar_ptr_iterator_tag iteratorTag, std._Range_checked_iterator_tag rangeTag)
	{
		int count = (int)(((byte*)last - (byte*)first) >> 2);
		int byteCount = count * 4;
		FCTPlaceObject2** start = (FCTPlaceObject2**)((byte*)destination - byteCount);
		if (count > 0)
		{
			Module1.memmove_s((void*)start, (uint)byteCount, (void*)first, (uint)byteCount);
		}
		return start;
	}

	internal unsafe static std.random_access_iterator_tag* GetRandomAccessTagCopy(std.random_access_iterator_tag* tag, FCTPlaceObject2*** iterator)
	{
		return tag;
	}

	/// <summary>
	/// Same count-based fill as FillCountValue; the tags are not read.
	/// </summary>
	internal unsafe static void FillCountTagged(FCTPlaceObject2** first, uint count, FCTPlaceObject2** value, std.random_access_iterator_tag iteratorTag, std._Range_checked_iterator_tag rangeTag)
	{
		uint remaining = count;
		FCTPlaceObject2** current = first;
		if (0U < count)
		{
			do
			{
				*(int*)current = *(int*)value;
				remaining--;
				current = (FCTPlaceObject2**)((byte*)current + 4);
			}
			while (remaining > 0U);
		}
	}
}
