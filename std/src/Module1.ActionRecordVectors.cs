/*
 * Wraps native memory layouts for a screen-capture tool that writes SWF movies, reading and
 * writing fields at fixed byte offsets of MFC, GDI+ and standard-library objects through raw
 * pointers. The GDI+ wrappers call the flat API with the native handle at offset 4 and record any
 * failing status at offset 8. The SWF rectangle helpers work as a set: SetSwfRectSize fills the
 * four coordinates, ComputeSwfRectBits sets the per-field bit width, GetSwfRectByteSize sizes the
 * packed form, and ReadBits and WriteBits move the packed fields with shared byte and bit cursors.
 * The vector helpers treat offsets 12, 16 and 20 as first, last and end pointers over 4-byte
 * slots, and the iterators pair a container word with an element pointer.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Gdiplus;

internal partial class Module1
{
    /// <summary>
    /// Moves the pointer range [_First, _Last) to _Dest with memmove_s, so overlapping ranges are
    /// handled, and returns the end of the destination; e.g. three pointers span 12 bytes and the
    /// result is _Dest plus 12.
    /// </summary>
    internal static unsafe FCTPlaceObject2** CopyPlaceObjects(FCTPlaceObject2** _First, FCTPlaceObject2** _Last, FCTPlaceObject2** _Dest, Allocator* _Al)
    {
        // The byte distance is shifted right by 2 because each slot holds a 4-byte pointer.
        uint count = (uint)(int)(((nint)_Last - (nint)_First) >> 2);
        int byteCount = (int)count * 4;
        nint end = byteCount + (nint)_Dest;
        if (count > 0u)
        {
            memmove_s(_Dest, (uint)byteCount, _First, (uint)byteCount);
        }
        return (FCTPlaceObject2**)end;
    }

    /// <summary>
    /// Writes the pointer held in *_Val into _Count consecutive slots starting at _First; a zero
    /// count writes nothing.
    /// </summary>
    internal static unsafe void FillPlaceObjects(FCTPlaceObject2** _First, uint _Count, FCTPlaceObject2** _Val, std._Range_checked_iterator_tag rangeTag)
    {
        uint remaining = _Count;
        FCTPlaceObject2** current = _First;
        if (_Count > 0u)
        {
            do
            {
                *(int*)current = *(int*)_Val;
                remaining--;
                current = (FCTPlaceObject2**)((nint)current + 4);
            }
            while (remaining > 0u);
        }
    }

    /// <summary>
    /// Does the same pointer-range move as CopyPlaceObjects and returns the destination end; the
    /// tag arguments only select this overload.
    /// </summary>
    internal static unsafe FCTPlaceObject2** CopyPlaceObjectsChecked(FCTPlaceObject2** _First, FCTPlaceObject2** _Last, FCTPlaceObject2** _Dest, Allocator* allocator, std._Scalar_ptr_iterator_tag iteratorTag, std._Range_checked_iterator_tag rangeTag)
    {
        uint count = (uint)(int)(((nint)_Last - (nint)_First) >> 2);
        int byteCount = (int)count * 4;
        nint end = byteCount + (nint)_Dest;
        if (count > 0u)
        {
            memmove_s(_Dest, (uint)byteCount, _First, (uint)byteCount);
        }
        return (FCTPlaceObject2**)end;
    }

    internal static unsafe void* AllocateNative(uint nSize)
    {
        return @new(nSize);
    }

    /// <summary>
    /// Releases a lock taken by LockBitmap with the same BitmapData; the GDI+ handle is read from
    /// offset 4 of the wrapper object.
    /// </summary>
    internal static unsafe Status UnlockBitmap(Bitmap* bitmap, BitmapData* lockedBitmapData)
    {
        Status status = GdipBitmapUnlockBits(*(int*)((nint)bitmap + 4), lockedBitmapData);
        Status result;
        // A failure is also stored in the wrapper's last-status field at offset 8, so later status
        // queries see it; success leaves that field unchanged.
        if (status != Status.Ok)
        {
            *(int*)((nint)bitmap + 8) = (int)status;
            result = status;
        }
        else
        {
            result = Status.Ok;
        }
        return result;
    }

    /// <summary>
    /// Locks the given rectangle of the bitmap for access in the requested pixel format, filling
    /// lockedBitmapData; UnlockBitmap must be called with the same data before the bitmap is used
    /// again.
    /// </summary>
    internal static unsafe Status LockBitmap(Bitmap* bitmap, Rect* rect, uint flags, int format, BitmapData* lockedBitmapData)
    {
        Status status = GdipBitmapLockBits(*(int*)((nint)bitmap + 4), rect, flags, format, lockedBitmapData);
        Status result;
        if (status != Status.Ok)
        {
            *(int*)((nint)bitmap + 8) = (int)status;
            result = status;
        }
        else
        {
            result = Status.Ok;
        }
        return result;
    }

    /// <summary>
    /// Fills a GDI+ Rect in the order x, y, width, height and returns the same pointer so the call
    /// can be chained.
    /// </summary>
    internal static unsafe Rect* SetRect(Rect* rect, int x, int y, int width, int height)
    {
        *(int*)rect = x;
        *(int*)((nint)rect + 4) = y;
        *(int*)((nint)rect + 8) = width;
        *(int*)((nint)rect + 12) = height;
        return rect;
    }

    internal static unsafe HINSTANCE__* AfxGetResourceHandle()
    {
        // Reads the resource instance handle stored at offset 12 of the current MFC module state.
        return (HINSTANCE__*)(*(int*)((nint)AfxGetModuleState() + 12));
    }

    /// <summary>
    /// Encodes the image into the stream with the encoder identified by clsidEncoder, recording a
    /// failing status in the image wrapper as the other GDI+ wrappers do.
    /// </summary>
    internal static unsafe Status SaveImageToStream(Image* image, IStream* stream, _GUID* clsidEncoder, EncoderParameters* encoderParams)
    {
        Status status = GdipSaveImageToStream(*(int*)((nint)image + 4), stream, clsidEncoder, encoderParams);
        Status result;
        if (status != Status.Ok)
        {
            *(int*)((nint)image + 8) = (int)status;
            result = status;
        }
        else
        {
            result = Status.Ok;
        }
        return result;
    }

    /// <summary>
    /// Stores a non-Ok status in the image's last-status field and returns it; Ok is returned
    /// without touching the field.
    /// </summary>
    internal static unsafe Status SetImageStatus(Image* image, Status status)
    {
        Status result;
        if (status != Status.Ok)
        {
            *(int*)((nint)image + 8) = (int)status;
            result = status;
        }
        else
        {
            result = Status.Ok;
        }
        return result;
    }

    internal static unsafe void* AllocateGdipBuffer(uint in_size)
    {
        return GdipAlloc(in_size);
    }

    internal static unsafe void ReleaseGdipBuffer(void* in_pVoid)
    {
        GdipFree(in_pVoid);
    }

    internal static unsafe void ReleaseGdipMemory(void* in_pVoid)
    {
        GdipFree(in_pVoid);
    }

    /// <summary>
    /// Replaces the native GDI+ handle at offset 4 without releasing the previous one.
    /// </summary>
    internal static unsafe void SetNativeImage(Image* image, GpImage* nativeImage)
    {
        *(int*)((nint)image + 4) = (int)nativeImage;
    }

    /// <summary>
    /// CRect stores left, top, right, bottom, so height is bottom minus top; e.g. top 10 and bottom
    /// 110 give 100.
    /// </summary>
    internal static unsafe int GetRectHeight(CRect* rect)
    {
        return *(int*)((nint)rect + 12) - *(int*)((nint)rect + 4);
    }

    /// <summary>
    /// Width is right minus left, which is negative when the rectangle is not normalized.
    /// </summary>
    internal static unsafe int GetRectWidth(CRect* rect)
    {
        return *(int*)((nint)rect + 8) - *(int*)rect;
    }

    internal static int abs(int _X)
    {
        return Math.Abs(_X);
    }

    internal static unsafe void LockSingleLock(CSingleLock* singleLock)
    {
        mok(singleLock);
    }

    /// <summary>
    /// Returns the address of the data slot of the node at rPosition and moves rPosition to the
    /// next node. CNode keeps its next pointer at offset 0 and its data at offset 8, and a null
    /// position raises an invalid-argument exception. Iteration stops once the position becomes
    /// null after the last node.
    /// </summary>
    internal static unsafe void** GetNextPtrListItem(CPtrList* list, __POSITION** rPosition)
    {
        CPtrList.CNode* node = (CPtrList.CNode*)(*(int*)rPosition);
        if (node == null)
        {
            AfxThrowInvalidArgException();
        }
        *(int*)rPosition = *(int*)node;
        return (void**)((nint)node + 8);
    }

    /// <summary>
    /// The list head node pointer sits at offset 4 and is null for an empty list, which ends a
    /// GetNextPtrListItem loop at once.
    /// </summary>
    internal static unsafe __POSITION* GetPtrListHead(CPtrList* list)
    {
        return (__POSITION*)(*(int*)((nint)list + 4));
    }

    internal static unsafe CRect* IdentityRect(CRect* rect)
    {
        return rect;
    }

    internal static unsafe void DeleteBlock(void* p)
    {
        delete(p);
    }

    internal static unsafe void SerializeObject(CObject* obj, CArchive* ar)
    {
    }

    internal static unsafe void AssertObjectValid(CObject* obj)
    {
    }

    internal static unsafe void DumpObject(CObject* obj, CDumpContext* dc)
    {
    }

    /// <summary>
    /// Enters the Win32 critical section embedded at offset 8; InitCriticalSectionSafe must have
    /// succeeded first, and each entry needs a matching LeaveCriticalSectionSafe from the same
    /// thread.
    /// </summary>
    internal unsafe static int EnterCriticalSectionSafe(CCriticalSection* criticalSection)
    {
        try
        {
            EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)criticalSection + 8));
        }
        catch when (Marshal.GetExceptionCode() == -1073741801)
        {
            AfxThrowMemoryException();
        }
        return 1;
    }

    /// <summary>
    /// Forwards to the single-argument overload, so it blocks until the section is entered and
    /// returns 1.
    /// </summary>
    internal static unsafe int EnterCriticalSectionSafe(CCriticalSection* criticalSection, uint dwTimeout)
    {
        return EnterCriticalSectionSafe(criticalSection);
    }

    internal static unsafe int WaitSyncObject(CSyncObject* syncObject, int count, int* previousCount)
    {
        return 1;
    }

    internal unsafe static int LeaveCriticalSectionSafe(CCriticalSection* criticalSection)
    {
        LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)criticalSection + 8));
        return 1;
    }

    /// <summary>
    /// Returns 0 instead of throwing when initialization raises the filtered exception code, so
    /// callers must check the result before entering.
    /// </summary>
    internal unsafe static int InitCriticalSectionSafe(CCriticalSection* criticalSection)
    {
        try
        {
            InitializeCriticalSection((_RTL_CRITICAL_SECTION*)((nint)criticalSection + 8));
        }
        catch when (Marshal.GetExceptionCode() == -1073741801)
        {
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// numEncoders and size should come from GetGdipImageEncodersSize, and encoders must point to
    /// at least size bytes.
    /// </summary>
    internal static unsafe Status GetGdipImageEncoders(uint numEncoders, uint size, ImageCodecInfo* encoders)
    {
        return GdipGetImageEncoders(numEncoders, size, encoders);
    }

    internal static unsafe Status GetGdipImageEncodersSize(uint* numEncoders, uint* size)
    {
        return GdipGetImageEncodersSize(numEncoders, size);
    }

    /// <summary>
    /// Returns 1 only when current's area is strictly less than rect's; areas are (ymax minus ymin)
    /// times (xmax minus xmin), taken from offsets 20/16 and 12/8. For example 200 by 100 (20000)
    /// against 300 by 100 (30000) gives 1, and equal areas give 0.
    /// </summary>
    internal unsafe static int IsRectSmaller(CSwfResizer.CSwfRect* current, CSwfResizer.CSwfRect* rect)
    {
        uint area = (uint)((*(int*)((nint)current + 20) - *(int*)((nint)current + 16)) * (*(int*)((nint)current + 12) - *(int*)((nint)current + 8)));
        uint otherArea = (uint)((*(int*)((nint)rect + 20) - *(int*)((nint)rect + 16)) * (*(int*)((nint)rect + 12) - *(int*)((nint)rect + 8)));
        int result;
        if (area >= otherArea)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Copies the bit-width byte at offset 4 and the four coordinates; a self-assignment returns
    /// without copying.
    /// </summary>
    internal static unsafe CSwfResizer.CSwfRect* CopySwfRect(CSwfResizer.CSwfRect* rect, CSwfResizer.CSwfRect* rhs)
    {
        if (rect != rhs)
        {
            *(sbyte*)((nint)rect + 4) = *(sbyte*)((nint)rhs + 4);
            *(int*)((nint)rect + 8) = *(int*)((nint)rhs + 8);
            *(int*)((nint)rect + 12) = *(int*)((nint)rhs + 12);
            *(int*)((nint)rect + 16) = *(int*)((nint)rhs + 16);
            *(int*)((nint)rect + 20) = *(int*)((nint)rhs + 20);
        }
        return rect;
    }

    /// <summary>
    /// Width is xmax minus xmin (offsets 12 and 8), returned unsigned.
    /// </summary>
    internal static unsafe uint GetSwfRectWidth(CSwfResizer.CSwfRect* rect)
    {
        return (uint)(*(int*)((nint)rect + 12) - *(int*)((nint)rect + 8));
    }

    internal static unsafe uint GetSwfRectHeight(CSwfResizer.CSwfRect* rect)
    {
        return (uint)(*(int*)((nint)rect + 20) - *(int*)((nint)rect + 16));
    }

    /// <summary>
    /// Reads uiBits bits most-significant-first into *uiOut, starting at bit *uiBitIdx of byte
    /// *uiByteIdx and advancing both cursors. Bit index 0 is the high bit of a byte. For example, a
    /// byte 0xA0 read for 3 bits from index 0 yields binary 101, i.e. 5, and leaves the bit index
    /// at 3.
    /// </summary>
    internal unsafe static int ReadBits(CSwfResizer* resizer, byte* lpbyBuf, uint uiBits, uint* uiOut, uint* uiByteIdx, uint* uiBitIdx)
    {
        *(int*)uiOut = 0;
        if (uiBits > 0)
        {
            uint remaining = uiBits;
            do
            {
                *(int*)uiOut = *(int*)uiOut << 1;
                uint previous = (uint)(*(int*)uiOut);
                *(int*)uiOut = ((*(lpbyBuf + *(int*)uiByteIdx) >> (byte)(7 - *(int*)uiBitIdx)) & 1) | (int)previous;
                // The bit index wraps from 7 back to 0, and only then does the byte index move
                // forward.
                uint bitIndex = (uint)((*(int*)uiBitIdx + 1) & 7);
                *(int*)uiBitIdx = (int)bitIndex;
                if (bitIndex == 0u)
                {
                    *(int*)uiByteIdx = *(int*)uiByteIdx + 1;
                }
                remaining--;
            }
            while (remaining > 0u);
        }
        return 1;
    }

    /// <summary>
    /// Writes the low uiBits bits of uiIn most-significant-first by OR-ing them into the buffer at
    /// the shared cursors. Because it ORs, the starting byte must already be zero in the bits being
    /// written; e.g. uiIn 5 with 3 bits at index 0 turns a zero byte into 0xA0.
    /// </summary>
    internal unsafe static int WriteBits(CSwfResizer* resizer, byte* lpbyBuf, uint uiBits, uint uiIn, uint* uiByteIdx, uint* uiBitIdx)
    {
        uint written = 0u;
        if (uiBits > 0)
        {
            do
            {
                byte* current = lpbyBuf + *(int*)uiByteIdx;
                *(sbyte*)current = (sbyte)((((byte)(uiIn >> ((int)(uiBits - written) - 1)) & 1) << (7 - *(int*)uiBitIdx)) | *current);
                uint bitIndex = (uint)((*(int*)uiBitIdx + 1) & 7);
                *(int*)uiBitIdx = (int)bitIndex;
                // Crossing into a new byte clears it so the following ORs start from zero; this
                // also means one byte past the last written bit is touched.
                if (bitIndex == 0u)
                {
                    *(int*)uiByteIdx = *(int*)uiByteIdx + 1;
                    *(sbyte*)(lpbyBuf + *(int*)uiByteIdx) = 0;
                }
                written++;
            }
            while (written < uiBits);
        }
        return 1;
    }

    /// <summary>
    /// Finds the highest set bit across xmin, xmax, ymin and ymax and returns a field width of that
    /// position plus one, plus one more sign bit when the value that set it is non-negative. For 0,
    /// 12800, 0, 9600 the highest bit is 13, giving 14 plus 1, i.e. 15. When bApply is non-zero the
    /// width is also stored at offset 4.
    /// </summary>
    internal unsafe static byte ComputeSwfRectBits(CSwfResizer.CSwfRect* rect, int bApply)
    {
        int highestBit = 0;
        int value = 0;
        bool isNegative = false;
        for (int i = 0; i < 4; i++)
        {
            switch (i)
            {
                case 0:
                    value = *(int*)((nint)rect + 8);
                    break;
                case 1:
                    value = *(int*)((nint)rect + 12);
                    break;
                case 2:
                    value = *(int*)((nint)rect + 16);
                    break;
                case 3:
                    value = *(int*)((nint)rect + 20);
                    break;
            }
            // Only bits above the current maximum are scanned, so later values change the result
            // only if they need more bits; isNegative follows the value that last raised the
            // maximum.
            for (int bit = 31; bit > highestBit; bit--)
            {
                if (((value >> bit) & 1) != 0)
                {
                    highestBit = bit;
                    isNegative = value < 0;
                    break;
                }
            }
        }
        highestBit++;
        int signBit;
        if (!isNegative)
        {
            signBit = 1;
        }
        else
        {
            signBit = 0;
        }
        // A negative value reaches bit 31, so it yields 32 with no extra sign bit added.
        highestBit = signBit + highestBit;
        if (bApply != 0)
        {
            *(sbyte*)((nint)rect + 4) = (sbyte)highestBit;
        }
        return (byte)highestBit;
    }

    /// <summary>
    /// The packed rectangle is a 5-bit width field followed by four fields of that width, rounded
    /// up to whole bytes; a width of 15 gives 65 bits and therefore 9 bytes.
    /// </summary>
    internal unsafe static uint GetSwfRectByteSize(CSwfResizer.CSwfRect* rect)
    {
        uint bitCount = *(byte*)((nint)rect + 4) * 4u + 5u;
        uint byteCount = bitCount >> 3;
        if ((bitCount & 7u) != 0u)
        {
            byteCount++;
        }
        return byteCount;
    }

    /// <summary>
    /// Builds the value from byte nBytes-1 down to byte 0, so the last byte ends up most
    /// significant; e.g. {0x34, 0x12} gives 0x1234. A count of zero or less returns 0.
    /// </summary>
    internal unsafe static uint ReadBytesBigEndian(CSwfResizer* resizer, byte* lpbyBuf, int nBytes)
    {
        uint value = 0u;
        int index = nBytes - 1;
        if (index >= 0)
        {
            do
            {
                value = *(lpbyBuf + index) | (value << 8);
                index--;
            }
            while (index >= 0);
        }
        return value;
    }

    /// <summary>
    /// Stores the low nBytes bytes of uiNumber, lowest first; e.g. 0x1234 in 2 bytes writes 0x34
    /// then 0x12. It returns the buffer start, not the position after the last byte.
    /// </summary>
    internal unsafe static byte* WriteBytesLittleEndian(CSwfResizer* resizer, uint uiNumber, int nBytes, byte* lpbyBuf)
    {
        int index = 0;
        if (0 < nBytes)
        {
            int shift = 0;
            do
            {
                *(sbyte*)(index + lpbyBuf) = (sbyte)(uiNumber >> shift);
                index++;
                shift += 8;
            }
            while (index < nBytes);
        }
        return lpbyBuf;
    }

    /// <summary>
    /// Sets the rectangle to start at 0,0 and to span the given width and height times 20 (640 by
    /// 480 become 12800 by 9600). It then stores the matching field width so GetSwfRectByteSize and
    /// WriteBits use the new size.
    /// </summary>
    internal unsafe static int SetSwfRectSize(CSwfResizer* resizer, CSwfResizer.CSwfRect* swfRect, int nNewWidth, int nNewHeight)
    {
        *(int*)((nint)swfRect + 8) = 0;
        *(int*)((nint)swfRect + 12) = nNewWidth * 20;
        *(int*)((nint)swfRect + 16) = 0;
        *(int*)((nint)swfRect + 20) = nNewHeight * 20;
        ComputeSwfRectBits(swfRect, 1);
        return 1;
    }

    /// <summary>
    /// Moves the top field bit into bit 31 and shifts back arithmetically to copy the sign; e.g.
    /// 0x1F with 5 bits becomes -1 and 0x0F stays 15.
    /// </summary>
    internal unsafe static int SignExtendBits(CSwfResizer* resizer, uint uiVal, byte byBits)
    {
        int shift = 32 - byBits;
        return (int)uiVal << shift >> shift;
    }

    internal static unsafe ushort GetSoundId(FDTDefineSound* sound)
    {
        return *(ushort*)((nint)sound + 4);
    }

    internal static unsafe ushort GetSpriteId(FDTSprite* sprite)
    {
        // Reads a full 32-bit word at offset 4 and keeps only its low 16 bits.
        return (ushort)(*(int*)((nint)sprite + 4));
    }

    /// <summary>
    /// Returns 1 when the vector embedded at offset 4 holds at least one element (its last pointer
    /// minus its first pointer is non-zero in whole slots) and 0 when it holds none.
    /// </summary>
    internal unsafe static int IsActionListEmpty(FMyActionList* actionList)
    {
        int result;
        if (((*(int*)((nint)actionList + 4 + 16) - *(int*)((nint)actionList + 4 + 12)) & -4) != 0)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Runs mlb on the string and frees its memory only when bit 0 of flags is set; the pointer is
    /// returned either way, so callers must not use it after a freeing call.
    /// </summary>
    internal static unsafe void* DestroyString(FString* str, uint flags)
    {
        mlb((BufferHeader*)str);
        if ((flags & 1u) != 0u)
        {
            delete(str);
        }
        return str;
    }

    internal static unsafe void ClearString(FString* str)
    {
        mlb((BufferHeader*)str);
    }

    internal static unsafe ushort GetVideoStreamId(MyFDTVideoStream* videoStream)
    {
        return *(ushort*)((nint)videoStream + 4);
    }

    internal static unsafe void ResetAdpcmSound(FDTDefineSoundADPCM* sound)
    {
        hem((FDTDefineSound*)sound);
    }

    internal static unsafe void ResetAdpcmStreamBlock(MyFDTSoundStreamBlock_ADPCM* block)
    {
        hem((FDTDefineSound*)block);
    }

    internal unsafe static void WriteSwfTag(SwfTag* tag, FSWFStream* _SWFStream)
    {
        mox(_SWFStream, 77u);
    }

    /// <summary>
    /// Element count is (last minus first) divided by 4; a vector whose pointers are all null
    /// reports 0.
    /// </summary>
    internal static unsafe uint GetActionRecordCount(ActionRecordVector* vector)
    {
        return (uint)((*(int*)((nint)vector + 16) - *(int*)((nint)vector + 12)) >> 2);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsActionRecordVectorEmpty(ActionRecordVector* vector)
    {
        // Masking with -4 drops any partial slot, so only whole pointer slots count as content.
        int byteCount = (*(int*)((nint)vector + 16) - *(int*)((nint)vector + 12)) & -4;
        bool result;
        if (byteCount == 0)
        {
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Returns the address of slot _Pos. An index at or past the count first invokes the CRT
    /// invalid-parameter handler.
    /// </summary>
    internal static unsafe FActionRecord** GetActionRecordAt(ActionRecordVector* vector, uint _Pos)
    {
        int count = (*(int*)((nint)vector + 16) - *(int*)((nint)vector + 12)) >> 2;
        if (_Pos >= (uint)count)
        {
            _invalid_parameter_noinfo();
        }
        return (FActionRecord**)((int)(_Pos * 4u) + *(int*)((nint)vector + 12));
    }

    internal static unsafe uint GetStringCount(StringVector* vector)
    {
        return (uint)((*(int*)((nint)vector + 16) - *(int*)((nint)vector + 12)) >> 2);
    }

    internal static unsafe FString** GetStringAt(StringVector* vector, uint _Pos)
    {
        int count = (*(int*)((nint)vector + 16) - *(int*)((nint)vector + 12)) >> 2;
        if (_Pos >= (uint)count)
        {
            _invalid_parameter_noinfo();
        }
        return (FString**)((int)(_Pos * 4u) + *(int*)((nint)vector + 12));
    }

    /// <summary>
    /// Frees the block whose address is stored in the holder's first word; the holder itself is not
    /// reset.
    /// </summary>
    internal unsafe static void ReleaseAllocationHolder(AuxContainerHolder* holder)
    {
        delete((void*)(*(int*)holder));
    }

    internal unsafe static void ReleaseStringAllocation(StringAllocation* allocation)
    {
        delete((void*)(*(int*)allocation));
    }

    internal unsafe static void ReleaseActionRecordAllocation(ActionRecordAllocation* allocation)
    {
        delete((void*)(*(int*)allocation));
    }

    internal static unsafe ActionRecordAllocator* AssignAllocator(ActionRecordAllocator* allocator)
    {
        return allocator;
    }

    [SpecialName]
    internal static unsafe ActionRecordAllocator* AssignAllocator(ActionRecordAllocator* allocator, ActionRecordAllocator* other)
    {
        return allocator;
    }

    /// <summary>
    /// Capacity is (end minus first) divided by 4, and 0 when no buffer has been allocated.
    /// </summary>
    internal static unsafe uint GetActionRecordCapacity(ActionRecordVector* vector)
    {
        uint first = (uint)(*(int*)((nint)vector + 12));
        int capacity;
        if (first == 0u)
        {
            capacity = 0;
        }
        else
        {
            capacity = (*(int*)((nint)vector + 20) - (int)first) >> 2;
        }
        return (uint)capacity;
    }

    /// <summary>
    /// Produces an iterator whose container word is copied from the vector's first word and whose
    /// element pointer is the vector's pointer at offset 16. The first pointer must not be above
    /// it; otherwise the invalid-parameter handler runs.
    /// </summary>
    internal static unsafe ActionRecordIterator* GetActionRecordEndIterator(ActionRecordVector* vector, ActionRecordIterator* iterator)
    {
        FActionRecord** last = (FActionRecord**)(*(int*)((nint)vector + 16));
        *(int*)iterator = 0;
        if (!((uint)(*(int*)((nint)vector + 12)) <= (nuint)last))
        {
            _invalid_parameter_noinfo();
        }
        *(int*)iterator = *(int*)vector;
        *(int*)((nint)iterator + 4) = (int)last;
        return iterator;
    }

    /// <summary>
    /// Resets all three pointers, then allocates room for _Capacity pointers with the allocator at
    /// offset 8. It returns false without allocating for zero. On success first and last both point
    /// to the new buffer and end sits capacity times 4 bytes further, so a capacity of 10 puts end
    /// 40 bytes past first.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ReserveActionRecords(ActionRecordVector* vector, uint _Capacity)
    {
        *(int*)((nint)vector + 12) = 0;
        *(int*)((nint)vector + 16) = 0;
        *(int*)((nint)vector + 20) = 0;
        if (_Capacity == 0u)
        {
            return false;
        }
        // 1073741823 is the largest count whose byte size, at 4 bytes a slot, still fits in 32
        // bits.
        if (1073741823u < _Capacity)
        {
            hjb();
        }
        FActionRecord** buffer = hiw((ActionRecordAllocator*)((nint)vector + 8), _Capacity);
        *(int*)((nint)vector + 12) = (int)buffer;
        *(int*)((nint)vector + 16) = (int)buffer;
        *(int*)((nint)vector + 20) = (int)((int)_Capacity * 4 + (nint)buffer);
        return true;
    }

    /// <summary>
    /// Frees the buffer if one exists and nulls all three pointers, leaving the vector in the same
    /// state as an empty reserve.
    /// </summary>
    internal unsafe static void ReleaseActionRecords(ActionRecordVector* vector)
    {
        uint first = (uint)(*(int*)((nint)vector + 12));
        if (first != 0u)
        {
            delete((void*)first);
        }
        *(int*)((nint)vector + 12) = 0;
        *(int*)((nint)vector + 16) = 0;
        *(int*)((nint)vector + 20) = 0;
    }

    /// <summary>
    /// Fills _Count slots from _Ptr with the same pointer and returns the slot just past the last
    /// one written.
    /// </summary>
    internal static unsafe FActionRecord** FillActionRecords(ActionRecordVector* vector, FActionRecord** _Ptr, uint _Count, FActionRecord** _Val)
    {
        uint remaining = _Count;
        FActionRecord** current = _Ptr;
        if (_Count > 0u)
        {
            do
            {
                *(int*)current = *(int*)_Val;
                remaining--;
                current = (FActionRecord**)((nint)current + 4);
            }
            while (remaining > 0u);
        }
        return (FActionRecord**)((int)(_Count * 4u) + (nint)_Ptr);
    }

    /// <summary>
    /// Allocates a 4-byte block that points back at the holder and stores the block in the holder's
    /// first word, linking the two. If allocation returns null the holder's word becomes null. The
    /// finally block frees the new block only when the link steps did not complete.
    /// </summary>
    internal static unsafe AuxContainerHolder* CreateAuxContainer(AuxContainerHolder* holder, ActionRecordAllocator* _Al)
    {
        void* block = @new(4u);
        std._Aux_cont* result;
        std._Aux_cont* auxContainer = (std._Aux_cont*)block;
        bool constructed = false;
        try
        {
            if (block != null)
            {
                *(int*)block = (int)holder;
                result = (std._Aux_cont*)block;
                constructed = true;
            }
            else
            {
                result = null;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(auxContainer, block);
            }
        }
        *(int*)holder = (int)result;
        return holder;
    }

    /// <summary>
    /// Same capacity rule as the action-record vector: 0 without a buffer, otherwise (end minus
    /// first) divided by 4.
    /// </summary>
    internal static unsafe uint GetStringCapacity(StringVector* vector)
    {
        uint first = (uint)(*(int*)((nint)vector + 12));
        int capacity;
        if (first == 0u)
        {
            capacity = 0;
        }
        else
        {
            capacity = (*(int*)((nint)vector + 20) - (int)first) >> 2;
        }
        return (uint)capacity;
    }

    /// <summary>
    /// Builds an iterator from the vector's first word and its pointer at offset 16, checking that
    /// the first pointer is not above it.
    /// </summary>
    internal static unsafe StringIterator* GetStringEndIterator(StringVector* vector, StringIterator* iterator)
    {
        FString** last = (FString**)(*(int*)((nint)vector + 16));
        *(int*)iterator = 0;
        if (!((uint)(*(int*)((nint)vector + 12)) <= (nuint)last))
        {
            _invalid_parameter_noinfo();
        }
        *(int*)iterator = *(int*)vector;
        *(int*)((nint)iterator + 4) = (int)last;
        return iterator;
    }

    /// <summary>
    /// Follows the same reset, limit and allocation steps as ReserveActionRecords, but uses the
    /// string allocator at offset 8.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ReserveStrings(StringVector* vector, uint _Capacity)
    {
        *(int*)((nint)vector + 12) = 0;
        *(int*)((nint)vector + 16) = 0;
        *(int*)((nint)vector + 20) = 0;
        if (_Capacity == 0u)
        {
            return false;
        }
        if (1073741823u < _Capacity)
        {
            hjg();
        }
        FString** buffer = hjj((StringAllocator*)((nint)vector + 8), _Capacity);
        *(int*)((nint)vector + 12) = (int)buffer;
        *(int*)((nint)vector + 16) = (int)buffer;
        *(int*)((nint)vector + 20) = (int)((int)_Capacity * 4 + (nint)buffer);
        return true;
    }

    /// <summary>
    /// Frees the string buffer and clears first, last and end; the FString objects the slots point
    /// to are not freed here.
    /// </summary>
    internal unsafe static void ReleaseStrings(StringVector* vector)
    {
        uint first = (uint)(*(int*)((nint)vector + 12));
        if (first != 0u)
        {
            delete((void*)first);
        }
        *(int*)((nint)vector + 12) = 0;
        *(int*)((nint)vector + 16) = 0;
        *(int*)((nint)vector + 20) = 0;
    }

    /// <summary>
    /// Fills _Count string slots with one pointer and returns the slot after the last.
    /// </summary>
    internal static unsafe FString** FillStrings(StringVector* vector, FString** _Ptr, uint _Count, FString** _Val)
    {
        uint remaining = _Count;
        FString** current = _Ptr;
        if (_Count > 0u)
        {
            do
            {
                *(int*)current = *(int*)_Val;
                remaining--;
                current = (FString**)((nint)current + 4);
            }
            while (remaining > 0u);
        }
        return (FString**)((int)(_Count * 4u) + (nint)_Ptr);
    }

    /// <summary>
    /// Links a new 4-byte block and the holder to each other the same way CreateAuxContainer does.
    /// </summary>
    internal static unsafe StringAllocation* CreateStringAuxContainer(StringAllocation* holder, StringAllocator* _Al)
    {
        void* block = @new(4u);
        std._Aux_cont* result;
        std._Aux_cont* auxContainer = (std._Aux_cont*)block;
        bool constructed = false;
        try
        {
            if (block != null)
            {
                *(int*)block = (int)holder;
                result = (std._Aux_cont*)block;
                constructed = true;
            }
            else
            {
                result = null;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(auxContainer, block);
            }
        }
        *(int*)holder = (int)result;
        return holder;
    }

    internal unsafe static void ReleaseAuxContainer(StringAuxHolder* holder)
    {
        delete((void*)(*(int*)holder));
    }

    internal static unsafe StringAllocator* AssignStringAllocator(StringAllocator* allocator)
    {
        return allocator;
    }

    [SpecialName]
    internal static unsafe StringAllocator* AssignStringAllocator(StringAllocator* allocator, StringAllocator* other)
    {
        return allocator;
    }

    /// <summary>
    /// Links a new 4-byte block and the action-record holder to each other, with the same null and
    /// failure handling as the other aux builders.
    /// </summary>
    internal static unsafe ActionRecordAllocation* CreateActionRecordAuxContainer(ActionRecordAllocation* holder, ActionRecordAllocator* _Al)
    {
        void* block = @new(4u);
        std._Aux_cont* result;
        std._Aux_cont* auxContainer = (std._Aux_cont*)block;
        bool constructed = false;
        try
        {
            if (block != null)
            {
                *(int*)block = (int)holder;
                result = (std._Aux_cont*)block;
                constructed = true;
            }
            else
            {
                result = null;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(auxContainer, block);
            }
        }
        *(int*)holder = (int)result;
        return holder;
    }

    /// <summary>
    /// Frees the whole block at _Ptr with delete, whatever count is passed.
    /// </summary>
    internal static unsafe void DeallocateActionRecords(ActionRecordAllocator* allocator, FActionRecord** _Ptr, uint count)
    {
        delete(_Ptr);
    }

    /// <summary>
    /// Builds an iterator holding the vector's first pointer, after checking that it does not lie
    /// past the pointer at offset 16.
    /// </summary>
    internal static unsafe ActionRecordIterator* GetActionRecordBeginIterator(ActionRecordVector* vector, ActionRecordIterator* iterator)
    {
        FActionRecord** first = (FActionRecord**)(*(int*)((nint)vector + 12));
        *(int*)iterator = 0;
        if (!((nuint)first <= (uint)(*(int*)((nint)vector + 16))))
        {
            _invalid_parameter_noinfo();
        }
        *(int*)iterator = *(int*)vector;
        *(int*)((nint)iterator + 4) = (int)first;
        return iterator;
    }

    internal static unsafe uint GetActionRecordMaxSize(ActionRecordVector* vector)
    {
        return 1073741823u;
    }

    internal static unsafe void EraseActionRecords(ActionRecordVector* vector, FActionRecord** _First, FActionRecord** _Last)
    {
    }

    /// <summary>
    /// Builds a string iterator holding the first pointer, after checking that it does not lie past
    /// the pointer at offset 16.
    /// </summary>
    internal static unsafe StringIterator* GetStringBeginIterator(StringVector* vector, StringIterator* iterator)
    {
        FString** first = (FString**)(*(int*)((nint)vector + 12));
        *(int*)iterator = 0;
        if (!((nuint)first <= (uint)(*(int*)((nint)vector + 16))))
        {
            _invalid_parameter_noinfo();
        }
        *(int*)iterator = *(int*)vector;
        *(int*)((nint)iterator + 4) = (int)first;
        return iterator;
    }

    internal static unsafe uint GetStringMaxSize(StringVector* vector)
    {
        return 1073741823u;
    }

    internal static unsafe void EraseStrings(StringVector* vector, FString** _First, FString** _Last)
    {
    }

    /// <summary>
    /// Links a new 4-byte block and the string iterator holder to each other, as the other aux
    /// builders do.
    /// </summary>
    internal static unsafe StringAuxHolder* CreateStringIteratorAux(StringAuxHolder* holder, StringAllocator* _Al)
    {
        void* block = @new(4u);
        std._Aux_cont* result;
        std._Aux_cont* auxContainer = (std._Aux_cont*)block;
        bool constructed = false;
        try
        {
            if (block != null)
            {
                *(int*)block = (int)holder;
                result = (std._Aux_cont*)block;
                constructed = true;
            }
            else
            {
                result = null;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(auxContainer, block);
            }
        }
        *(int*)holder = (int)result;
        return holder;
    }

    internal static unsafe void DeallocateStrings(StringAllocator* allocator, FString** _Ptr, uint count)
    {
        delete(_Ptr);
    }

    /// <summary>
    /// Creates an iterator for _Ptr inside the container. The container must be non-null and _Ptr
    /// must lie between its first and last pointers inclusive, so the one-past-end position is
    /// allowed. Otherwise the invalid-parameter handler runs before the fields are set.
    /// </summary>
    internal static unsafe ActionRecordIterator* MakeActionRecordIterator(ActionRecordIterator* iterator, FActionRecord** _Ptr, std._Container_base_aux* _Pvector)
    {
        *(int*)iterator = 0;
        if (_Pvector == null || (uint)(*(int*)((nint)_Pvector + 12)) > (nuint)_Ptr || !((nuint)_Ptr <= (uint)(*(int*)((nint)_Pvector + 16))))
        {
            _invalid_parameter_noinfo();
        }
        *(int*)iterator = *(int*)_Pvector;
        *(int*)((nint)iterator + 4) = (int)_Ptr;
        return iterator;
    }

    /// <summary>
    /// Returns the signed element distance between two iterators; both must carry the same non-null
    /// container word. For example, pointers 12 bytes apart give 3.
    /// </summary>
    internal static unsafe int GetIteratorDistance(ActionRecordIteratorBase* iterator, ActionRecordIteratorBase* _Right)
    {
        uint container = (uint)(*(int*)iterator);
        int hasContainer;
        if (container == 0u)
        {
            hasContainer = 0;
        }
        else
        {
            hasContainer = 1;
        }
        if (hasContainer == 0 || (int)container != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }
        return (*(int*)((nint)iterator + 4) - *(int*)((nint)_Right + 4)) >> 2;
    }

    /// <summary>
    /// Applies the same container and range checks as MakeActionRecordIterator, for string slots.
    /// </summary>
    internal static unsafe StringIterator* MakeStringIterator(StringIterator* iterator, FString** _Ptr, std._Container_base_aux* _Pvector)
    {
        *(int*)iterator = 0;
        if (_Pvector == null || (uint)(*(int*)((nint)_Pvector + 12)) > (nuint)_Ptr || !((nuint)_Ptr <= (uint)(*(int*)((nint)_Pvector + 16))))
        {
            _invalid_parameter_noinfo();
        }
        *(int*)iterator = *(int*)_Pvector;
        *(int*)((nint)iterator + 4) = (int)_Ptr;
        return iterator;
    }

    /// <summary>
    /// Returns the string-slot distance between two iterators that share a non-null container, e.g.
    /// 8 bytes apart gives 2.
    /// </summary>
    internal static unsafe int GetStringIteratorDistance(StringIteratorBase* iterator, StringIteratorBase* _Right)
    {
        uint container = (uint)(*(int*)iterator);
        int hasContainer;
        if (container == 0u)
        {
            hasContainer = 0;
        }
        else
        {
            hasContainer = 1;
        }
        if (hasContainer == 0 || (int)container != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }
        return (*(int*)((nint)iterator + 4) - *(int*)((nint)_Right + 4)) >> 2;
    }

    internal static unsafe uint GetAllocatorMaxSize(ActionRecordAllocator* allocator)
    {
        return 1073741823u;
    }

    internal static unsafe uint GetStringAllocatorMaxSize(StringAllocator* allocator)
    {
        return 1073741823u;
    }

    /// <summary>
    /// Moves the iterator by _Off through hka and returns it for chaining.
    /// </summary>
    internal static unsafe ActionRecordIterator* AdvanceActionRecordIterator(ActionRecordIterator* iterator, int _Off)
    {
        hka((ActionRecordIteratorBase*)iterator, _Off);
        return iterator;
    }

    /// <summary>
    /// Builds the base iterator with the same null-container and first-to-last range checks as the
    /// derived form.
    /// </summary>
    internal static unsafe ActionRecordIteratorBase* MakeActionRecordIteratorBase(ActionRecordIteratorBase* iterator, FActionRecord** _Ptr, std._Container_base_aux* _Pvector)
    {
        *(int*)iterator = 0;
        if (_Pvector == null || (uint)(*(int*)((nint)_Pvector + 12)) > (nuint)_Ptr || !((nuint)_Ptr <= (uint)(*(int*)((nint)_Pvector + 16))))
        {
            _invalid_parameter_noinfo();
        }
        *(int*)iterator = *(int*)_Pvector;
        *(int*)((nint)iterator + 4) = (int)_Ptr;
        return iterator;
    }

    /// <summary>
    /// Moves the string iterator by _Off through hkb and returns it.
    /// </summary>
    internal static unsafe StringIterator* AdvanceStringIterator(StringIterator* iterator, int _Off)
    {
        hkb((StringIteratorBase*)iterator, _Off);
        return iterator;
    }

    /// <summary>
    /// Builds the string base iterator with the same container and range checks.
    /// </summary>
    internal static unsafe StringIteratorBase* MakeStringIteratorBase(StringIteratorBase* iterator, FString** _Ptr, std._Container_base_aux* _Pvector)
    {
        *(int*)iterator = 0;
        if (_Pvector == null || (uint)(*(int*)((nint)_Pvector + 12)) > (nuint)_Ptr || !((nuint)_Ptr <= (uint)(*(int*)((nint)_Pvector + 16))))
        {
            _invalid_parameter_noinfo();
        }
        *(int*)iterator = *(int*)_Pvector;
        *(int*)((nint)iterator + 4) = (int)_Ptr;
        return iterator;
    }

    /// <summary>
    /// Clears only the first word, leaving the iterator bound to no container.
    /// </summary>
    internal static unsafe NullIteratorA* InitNullIteratorA(NullIteratorA* iterator)
    {
        *(int*)iterator = 0;
        return iterator;
    }

    internal static unsafe NullIteratorB* InitNullIteratorB(NullIteratorB* iterator)
    {
        *(int*)iterator = 0;
        return iterator;
    }

    internal static unsafe NullIteratorC* InitNullIteratorC(NullIteratorC* iterator)
    {
        *(int*)iterator = 0;
        return iterator;
    }

    internal static unsafe NullIteratorD* InitNullIteratorD(NullIteratorD* iterator)
    {
        *(int*)iterator = 0;
        return iterator;
    }

    /// <summary>
    /// Writes the value in *_Val into _Count action-record slots starting at _First.
    /// </summary>
    internal static unsafe void FillActionRecordRange(FActionRecord** _First, uint _Count, FActionRecord** _Val, ActionRecordAllocator* _Al)
    {
        uint remaining = _Count;
        FActionRecord** current = _First;
        if (_Count > 0u)
        {
            do
            {
                *(int*)current = *(int*)_Val;
                remaining--;
                current = (FActionRecord**)((nint)current + 4);
            }
            while (remaining > 0u);
        }
    }

    /// <summary>
    /// Writes the value in *_Val into _Count string slots starting at _First.
    /// </summary>
    internal static unsafe void FillStringRange(FString** _First, uint _Count, FString** _Val, StringAllocator* _Al)
    {
        uint remaining = _Count;
        FString** current = _First;
        if (_Count > 0u)
        {
            do
            {
                *(int*)current = *(int*)_Val;
                remaining--;
                current = (FString**)((nint)current + 4);
            }
            while (remaining > 0u);
        }
    }

    internal static unsafe PointerAllocator* InitPrContainer(PointerAllocator* container, ActionRecordAllocator* allocator)
    {
        return container;
    }

    internal static unsafe void DestroyActionRecordRange(FActionRecord** _First, FActionRecord** _Last, ActionRecordAllocator* _Al)
    {
    }

    /// <summary>
    /// Moves the action-record pointers in [_First, _Last) to _Ptr with memmove_s and returns the
    /// destination end, so shifting elements within one buffer works.
    /// </summary>
    internal static unsafe FActionRecord** CopyActionRecords(ActionRecordVector* vector, FActionRecord** _First, FActionRecord** _Last, FActionRecord** _Ptr)
    {
        uint count = (uint)(int)(((nint)_Last - (nint)_First) >> 2);
        int byteCount = (int)count * 4;
        nint end = byteCount + (nint)_Ptr;
        if (count > 0u)
        {
            memmove_s(_Ptr, (uint)byteCount, _First, (uint)byteCount);
        }
        return (FActionRecord**)end;
    }

    /// <summary>
    /// Overwrites every slot from _First up to _Last with *_Val; equal bounds write nothing.
    /// </summary>
    internal static unsafe void AssignActionRecordRange(FActionRecord** _First, FActionRecord** _Last, FActionRecord** _Val)
    {
        FActionRecord** current = _First;
        if (_First != _Last)
        {
            do
            {
                *(int*)current = *(int*)_Val;
                current = (FActionRecord**)((nint)current + 4);
            }
            while (current != _Last);
        }
    }

    /// <summary>
    /// Places the range so that it ends at _Dest and returns its new start; e.g. two pointers
    /// copied to _Dest land at _Dest minus 8. Using memmove lets it shift elements toward the end
    /// of the same buffer.
    /// </summary>
    internal static unsafe FActionRecord** CopyActionRecordsBackward(FActionRecord** _First, FActionRecord** _Last, FActionRecord** _Dest)
    {
        int count = (int)(((nint)_Last - (nint)_First) >> 2);
        int byteCount = count * 4;
        FActionRecord** start = (FActionRecord**)((nint)_Dest - byteCount);
        if (count > 0)
        {
            memmove_s(start, (uint)byteCount, _First, (uint)byteCount);
        }
        return start;
    }

    internal static unsafe void DestroyStringRange(FString** _First, FString** _Last, StringAllocator* _Al)
    {
    }

    /// <summary>
    /// Moves string pointers in [_First, _Last) to _Ptr and returns the destination end.
    /// </summary>
    internal static unsafe FString** CopyStrings(StringVector* vector, FString** _First, FString** _Last, FString** _Ptr)
    {
        uint count = (uint)(int)(((nint)_Last - (nint)_First) >> 2);
        int byteCount = (int)count * 4;
        nint end = byteCount + (nint)_Ptr;
        if (count > 0u)
        {
            memmove_s(_Ptr, (uint)byteCount, _First, (uint)byteCount);
        }
        return (FString**)end;
    }

    /// <summary>
    /// Assigns *_Val to each string slot in [_First, _Last).
    /// </summary>
    internal static unsafe void AssignStringRange(FString** _First, FString** _Last, FString** _Val)
    {
        FString** current = _First;
        if (_First != _Last)
        {
            do
            {
                *(int*)current = *(int*)_Val;
                current = (FString**)((nint)current + 4);
            }
            while (current != _Last);
        }
    }

    /// <summary>
    /// Places the string range so that it ends at _Dest and returns its start; three pointers land
    /// at _Dest minus 12.
    /// </summary>
    internal static unsafe FString** CopyStringsBackward(FString** _First, FString** _Last, FString** _Dest)
    {
        int count = (int)(((nint)_Last - (nint)_First) >> 2);
        int byteCount = count * 4;
        FString** start = (FString**)((nint)_Dest - byteCount);
        if (count > 0)
        {
            memmove_s(start, (uint)byteCount, _First, (uint)byteCount);
        }
        return start;
    }
}
