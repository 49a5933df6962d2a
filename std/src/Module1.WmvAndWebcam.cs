/*
 * Works directly on raw 32-bit native layouts. These are byte-array headers whose first word is
 * read after gms runs, a vector of 8-byte elements with first, last and end words at offsets 12,
 * 16 and 20, iterators holding a container word and a position, and single-word COM holders.
 * Holder assignments call AtlComPtrAssign only when the pointer changes, while the Reset helpers
 * just zero the word. The converter helpers share flag words at offsets 268 and 272 of the parser.
 * The GDI+ helpers record a failing status at offset 8 of the bitmap, and the camera helpers
 * release interfaces in a fixed order.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1
{
    internal unsafe static QByteArray* AppendChar(QByteArray* array, sbyte value)
    {
        // gms runs on the header before its first word is read and passed to mqc. ResizeByteArray,
        // GetBufferPtr and FlushOutput keep the same order, so the word used is the one present
        // after gms returns.
        Module1.gms((ArrayHeader*)array);
        Module1.mqc(*(int*)array, value);
        return array;
    }

    /// <summary>
    /// Same order as AppendChar, with a C string instead of one character; the array pointer itself
    /// is returned so calls can chain.
    /// </summary>
    internal unsafe static QByteArray* AppendString(QByteArray* array, sbyte* text)
    {
        Module1.gms((ArrayHeader*)array);
        Module1.mqc(*(int*)array, text);
        return array;
    }

    /// <summary>
    /// A byte reference is two 32-bit words: the array address at offset 0 and the index at offset
    /// 4. The index is stored as given, so any range rule must already hold before the call.
    /// </summary>
    internal unsafe static QByteRef* InitByteRef(QByteRef* byteRef, QByteArray* array, int index)
    {
        *(int*)byteRef = (int)array;
        *(int*)((byte*)byteRef + 4L) = index;
        return byteRef;
    }

    /// <summary>
    /// Unlike InitByteRef, the array comes first and the reference to fill second; the stored
    /// layout is the same.
    /// </summary>
    internal unsafe static QByteRef* AssignByteRef(QByteArray* array, QByteRef* byteRef, int index)
    {
        *(int*)byteRef = (int)array;
        *(int*)((byte*)byteRef + 4L) = index;
        return byteRef;
    }

    /// <summary>
    /// The unsigned index is stored by bit pattern, so 4294967295 ends up as -1 in the index word.
    /// </summary>
    internal unsafe static QByteRef* AssignByteRefUnsigned(QByteArray* array, QByteRef* byteRef, uint index)
    {
        *(int*)byteRef = (int)array;
        *(int*)((byte*)byteRef + 4L) = (int)index;
        return byteRef;
    }

    /// <summary>
    /// Returns what mqe gives for position 0 of the array's first word; unlike the mutating
    /// helpers, gms is not called first.
    /// </summary>
    internal unsafe static sbyte* GetCString(QByteArray* array)
    {
        return Module1.mqe(*(int*)array, 0U);
    }

    /// <summary>
    /// size is reinterpreted as unsigned, so -1 reaches mqo as 4294967295.
    /// </summary>
    internal unsafe static void ResizeByteArray(QByteArray* array, int size)
    {
        Module1.gms((ArrayHeader*)array);
        Module1.mqo(*(int*)array, (uint)size);
    }

    /// <summary>
    /// high is tested before low. Clamp(0, 15, 10) gives 10 and Clamp(0, -3, 10) gives 0. When low
    /// exceeds high, values above high still get high: Clamp(10, 5, 0) gives 0 because 0 &lt; 5.
    /// </summary>
    internal static int Clamp(int low, int value, int high)
    {
        return high < value ? high : (value < low ? low : value);
    }

    /// <summary>
    /// Elements are 8 bytes, so the count is last (offset 16) minus first (offset 12), shifted
    /// right by 3. First 0x1000 and last 0x1018 give 24 bytes, or 3 elements; an empty vector with
    /// both words zero gives 0.
    /// </summary>
    internal unsafe static uint GetElementCount(std.bso* vector)
    {
        return (uint)(*(int*)((byte*)vector + 16L) - *(int*)((byte*)vector + 12L) >> 3);
    }

    /// <summary>
    /// Valid positions run from 0 to count - 1. A position equal to or above the count goes to
    /// _invalid_parameter_noinfo before the address is computed as first + position * 8, so
    /// position 2 with first 0x1000 gives 0x1010.
    /// </summary>
    internal unsafe static QByteArray* GetElementAt(std.bso* vector, uint position)
    {
        if (position >= (uint)(*(int*)((byte*)vector + 16L) - *(int*)((byte*)vector + 12L) >> 3))
        {
            Module1._invalid_parameter_noinfo();
        }
        return (QByteArray*)((int)(position * 8U) + *(int*)((byte*)vector + 12L));
    }

    /// <summary>
    /// Deletes the block whose address is the proxy's first word, the node CreateContainerProxy
    /// allocates; the proxy word itself is left unchanged.
    /// </summary>
    internal unsafe static void FreeBuffer(std.bss* proxy)
    {
        Module1.delete((void*)(*(int*)proxy));
    }

    /// <summary>
    /// Capacity counts slots up to the end word at offset 20, not just the used ones. A null first
    /// word means no storage and gives 0 without reading offset 20. Capacity 4 at 0x1000 has end
    /// 0x1020, giving 32 &gt;&gt; 3 = 4.
    /// </summary>
    internal unsafe static uint GetCapacity(std.bso* vector)
    {
        uint first = (uint)(*(int*)((byte*)vector + 12L));
        int result;
        if (first == 0U)
        {
            result = 0;
        }
        else
        {
            result = *(int*)((byte*)vector + 20L) - (int)first >> 3;
        }
        return (uint)result;
    }

    /// <summary>
    /// Builds the iterator from the container word at offset 0 and the word at offset 16, the
    /// one-past-last element pointer. The check demands first &lt;= that pointer, and the iterator
    /// word is cleared before the check runs.
    /// </summary>
    internal unsafe static std.bst* GetEndIterator(std.bso* vector, std.bst* iterator)
    {
        QByteArray* position = (QByteArray*)(*(int*)((byte*)vector + 16L));
        *(int*)iterator = 0;
        if (!((uint)(*(int*)((byte*)vector + 12L)) <= (uint)position))
        {
            Module1._invalid_parameter_noinfo();
        }
        *(int*)iterator = *(int*)vector;
        *(int*)((byte*)iterator + 4L) = (int)position;
        return iterator;
    }

    /// <summary>
    /// All three pointers are zeroed first, so a zero capacity returns false and leaves an empty
    /// vector with no storage.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool AllocateBuffer(std.bso* vector, uint capacity)
    {
        *(int*)((byte*)vector + 12L) = 0;
        *(int*)((byte*)vector + 16L) = 0;
        *(int*)((byte*)vector + 20L) = 0;
        bool result;
        if (capacity == 0U)
        {
            result = false;
        }
        else
        {
            // 536870911 is the largest count whose byte size, count * 8 = 4294967288, still fits
            // in 32 bits; 536870912 * 8 would wrap to 0.
            if (536870911U < capacity)
            {
                Module1.mde();
            }
            // The storage comes from mdh with the allocator at offset 8. First and last both take
            // its address, so the vector starts empty, and end marks capacity * 8 bytes later:
            // capacity 4 at 0x2000 gives end 0x2020.
            QByteArray* storage = Module1.mdh((std.bsp*)((byte*)vector + 8L), capacity);
            *(int*)((byte*)vector + 12L) = (int)storage;
            *(int*)((byte*)vector + 16L) = (int)storage;
            *(int*)((byte*)vector + 20L) = (int)capacity * 8 + (int)storage;
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Each element from first to last goes to glk in 8-byte steps before the block is deleted, and
    /// then all three words are zeroed. A second call therefore sees first == 0 and only repeats
    /// the zeroing.
    /// </summary>
    internal unsafe static void ReleaseBuffer(std.bso* vector)
    {
        uint first = (uint)(*(int*)((byte*)vector + 12L));
        if (first != 0U)
        {
            QByteArray* last = (QByteArray*)(*(int*)((byte*)vector + 16L));
            QByteArray* current = (QByteArray*)first;
            while (current != last)
            {
                Module1.glk((boost.SmartRef*)current);
                current = (QByteArray*)((byte*)current + 8L);
            }
            Module1.delete((void*)(*(int*)((byte*)vector + 12L)));
        }
        *(int*)((byte*)vector + 12L) = 0;
        *(int*)((byte*)vector + 16L) = 0;
        *(int*)((byte*)vector + 20L) = 0;
    }

    /// <summary>
    /// Allocates a 4-byte node and links it both ways: the node's word holds the proxy address and
    /// the proxy's word holds the node. If the allocation returns null, the proxy word becomes 0.
    /// The catch frees the node and rethrows, and the allocator argument is never read.
    /// </summary>
    internal unsafe static std.bss* CreateContainerProxy(std.bss* proxy, std.bsp* allocator)
    {
        void* ptr = Module1.@new(4U);
        try
        {
            if (ptr != null)
            {
                *(int*)ptr = (int)proxy;
                *(int*)proxy = (int)ptr;
            }
            else
            {
                *(int*)proxy = 0;
            }
        }
        catch
        {
            Module1.delete(ptr, ptr);
            throw;
        }
        return proxy;
    }

    /// <summary>
    /// Same as FreeBuffer for the proxy type built by CreateAuxContainer.
    /// </summary>
    internal unsafe static void FreeBufferPtr(std.bsu* proxy)
    {
        Module1.delete((void*)(*(int*)proxy));
    }

    /// <summary>
    /// The allocator carries no state, so getting and copying it just hand back the pointer given.
    /// </summary>
    internal static unsafe std.bsp* GetAllocator(std.bsp* allocator)
    {
        return allocator;
    }

    [SpecialName]
    internal static unsafe std.bsp* CopyAllocator(std.bsp* allocator, std.bsp* other)
    {
        return allocator;
    }

    /// <summary>
    /// Mirrors GetEndIterator, but takes its position from first at offset 12 and checks it
    /// against last at offset 16.
    /// </summary>
    internal unsafe static std.bst* GetBeginIterator(std.bso* vector, std.bst* iterator)
    {
        QByteArray* position = (QByteArray*)(*(int*)((byte*)vector + 12L));
        *(int*)iterator = 0;
        if (!((uint)position <= (uint)(*(int*)((byte*)vector + 16L))))
        {
            Module1._invalid_parameter_noinfo();
        }
        *(int*)iterator = *(int*)vector;
        *(int*)((byte*)iterator + 4L) = (int)position;
        return iterator;
    }

    /// <summary>
    /// Fixed at the same element limit AllocateBuffer enforces; the vector is not read.
    /// </summary>
    internal unsafe static uint GetMaxSize(std.bso* vector)
    {
        return 536870911U;
    }

    /// <summary>
    /// Runs glk on each 8-byte element in the half-open range, and an empty range does nothing. The
    /// loop stops only on equality, so last must lie a whole number of elements past first.
    /// </summary>
    internal unsafe static void DestroyRange(std.bso* vector, QByteArray* first, QByteArray* last)
    {
        QByteArray* ptr = first;
        while (ptr != last)
        {
            Module1.glk((boost.SmartRef*)ptr);
            ptr = (QByteArray*)((byte*)ptr + 8L);
        }
    }

    /// <summary>
    /// Same two-way linking and failure handling as CreateContainerProxy, for the auxiliary proxy
    /// type.
    /// </summary>
    internal unsafe static std.bsu* CreateAuxContainer(std.bsu* proxy, std.bsp* allocator)
    {
        void* ptr = Module1.@new(4U);
        try
        {
            if (ptr != null)
            {
                *(int*)ptr = (int)proxy;
                *(int*)proxy = (int)ptr;
            }
            else
            {
                *(int*)proxy = 0;
            }
        }
        catch
        {
            Module1.delete(ptr, ptr);
            throw;
        }
        return proxy;
    }

    /// <summary>
    /// count is ignored; the whole block is deleted at once.
    /// </summary>
    internal unsafe static void FreeStorage(std.bsp* allocator, QByteArray* storage, uint count)
    {
        Module1.delete((void*)storage);
    }

    /// <summary>
    /// position must lie between the container's first (offset 12) and last (offset 16) words
    /// inclusive, and a null container also goes to _invalid_parameter_noinfo. The iterator then
    /// stores the container's first word and the position.
    /// </summary>
    internal unsafe static std.bst* MakeIterator(std.bst* iterator, QByteArray* position, std._Container_base_aux* container)
    {
        *(int*)iterator = 0;
        if (container == null || (uint)(*(int*)((byte*)container + 12L)) > (uint)position
            || !((uint)position <= (uint)(*(int*)((byte*)container + 16L))))
        {
            Module1._invalid_parameter_noinfo();
        }
        *(int*)iterator = *(int*)container;
        *(int*)((byte*)iterator + 4L) = (int)position;
        return iterator;
    }

    /// <summary>
    /// Moving back is moving forward by the negated offset, so an offset of 3 reaches mds as -3.
    /// </summary>
    internal static unsafe std.bst* RetreatIterator(std.bst* iterator, int offset)
    {
        Module1.mds((std.bsn*)iterator, -offset);
        return iterator;
    }

    /// <summary>
    /// Both iterators must name the same non-null container. The result is the byte gap shifted
    /// right by 3, and the shift is arithmetic: with left at 0x1020 and right at 0x1008 the result
    /// is 3, and swapped it is -3.
    /// </summary>
    internal unsafe static int IteratorDistance(std.bsn* left, std.bsn* right)
    {
        uint container = (uint)(*(int*)left);
        int hasContainer;
        if (container == 0U)
        {
            hasContainer = 0;
        }
        else
        {
            hasContainer = 1;
        }
        if (hasContainer == 0 || (int)container != *(int*)right)
        {
            Module1._invalid_parameter_noinfo();
        }
        return *(int*)((byte*)left + 4L) - *(int*)((byte*)right + 4L) >> 3;
    }

    /// <summary>
    /// Same limit as GetMaxSize; the allocator is not read.
    /// </summary>
    internal static unsafe uint GetMaxAllocSize(std.bsp* allocator)
    {
        return 536870911U;
    }

    /// <summary>
    /// Passes the offset unchanged to mds; RetreatIterator reuses the same path with the sign
    /// flipped.
    /// </summary>
    internal static unsafe std.bst* AdvanceIterator(std.bst* iterator, int offset)
    {
        Module1.mds((std.bsn*)iterator, offset);
        return iterator;
    }

    /// <summary>
    /// Same range rule and layout as MakeIterator, for the const iterator type.
    /// </summary>
    internal unsafe static std.bsn* MakeConstIterator(std.bsn* iterator, QByteArray* position, std._Container_base_aux* container)
    {
        *(int*)iterator = 0;
        if (container == null || (uint)(*(int*)((byte*)container + 12L)) > (uint)position
            || !((uint)position <= (uint)(*(int*)((byte*)container + 16L))))
        {
            Module1._invalid_parameter_noinfo();
        }
        *(int*)iterator = *(int*)container;
        *(int*)((byte*)iterator + 4L) = (int)position;
        return iterator;
    }

    /// <summary>
    /// Clears only the first word of the iterator; ClearIteratorW does the same for its type.
    /// </summary>
    internal unsafe static std.bsv* ClearIteratorV(std.bsv* iterator)
    {
        *(int*)iterator = 0;
        return iterator;
    }

    internal unsafe static std.bsw* ClearIteratorW(std.bsw* iterator)
    {
        *(int*)iterator = 0;
        return iterator;
    }

    /// <summary>
    /// Same element loop as DestroyRange; the allocator is not read.
    /// </summary>
    internal unsafe static void DestroyRangeAlloc(QByteArray* first, QByteArray* last, std.bsp* allocator)
    {
        QByteArray* ptr = first;
        while (ptr != last)
        {
            Module1.glk((boost.SmartRef*)ptr);
            ptr = (QByteArray*)((byte*)ptr + 8L);
        }
    }

    /// <summary>
    /// The whole fill is done by mee.
    /// </summary>
    internal unsafe static void FillRange(QByteArray* first, QByteArray* last, QByteArray* value)
    {
        Module1.mee(first, last, value);
    }

    internal unsafe static std.PointerAllocator* GetAllocatorRef(std.PointerAllocator* allocator, std.bsp* source)
    {
        return allocator;
    }

    /// <summary>
    /// Returns an empty tag whatever the range; only the type of the result carries information.
    /// </summary>
    internal unsafe static std._Nonscalar_ptr_iterator_tag GetIteratorTag(QByteArray** first, QByteArray** last)
    {
        return default(std._Nonscalar_ptr_iterator_tag);
    }

    /// <summary>
    /// Same element loop as DestroyRange, advancing first itself; the tag is not used.
    /// </summary>
    internal unsafe static void DestroyRangeTagged(QByteArray* first, QByteArray* last, std.bsp* allocator, std._Nonscalar_ptr_iterator_tag tag)
    {
        while (first != last)
        {
            Module1.glk((boost.SmartRef*)first);
            first = (QByteArray*)((byte*)first + 8L);
        }
    }

    /// <summary>
    /// Reads the element address stored at the iterator, with no range check.
    /// </summary>
    internal unsafe static QByteArray* Dereference(QByteArray** iterator)
    {
        return (QByteArray*)(*(int*)iterator);
    }

    internal unsafe static std.random_access_iterator_tag* GetRandomAccessTag(std.random_access_iterator_tag* tag, QByteArray** first, QByteArray** last)
    {
        return tag;
    }

    internal unsafe static std._Undefined_move_tag GetMoveTag(QByteArray** iterator)
    {
        return default(std._Undefined_move_tag);
    }

    /// <summary>
    /// glg builds the element only when target is non-null. If it throws, target is deleted and the
    /// exception rethrown; the allocator is not read.
    /// </summary>
    internal static unsafe void ConstructAt(std.bsp* allocator, QByteArray* target, QByteArray* value)
    {
        try
        {
            if (target != null)
            {
                Module1.glg(target, value);
            }
        }
        catch
        {
            Module1.delete((void*)target, (void*)target);
            throw;
        }
    }

    /// <summary>
    /// Destroys the element in place with glk; no delete follows here.
    /// </summary>
    internal static unsafe void DestroyAt(std.bsp* allocator, QByteArray* target)
    {
        Module1.glk((boost.SmartRef*)target);
    }

    /// <summary>
    /// The tag only selects this overload; the read is the same as Dereference.
    /// </summary>
    internal unsafe static QByteArray* DereferenceChecked(QByteArray** iterator, std._Unchanged_checked_iterator_base_type_tag tag)
    {
        return Module1.Dereference(iterator);
    }

    /// <summary>
    /// Same as ConstructAt without the allocator argument.
    /// </summary>
    internal unsafe static void ConstructValueAt(QByteArray* target, QByteArray* value)
    {
        try
        {
            if (target != null)
            {
                Module1.glg(target, value);
            }
        }
        catch
        {
            Module1.delete((void*)target, (void*)target);
            throw;
        }
    }

    internal unsafe static void DestroyElement(QByteArray* target)
    {
        Module1.glk((boost.SmartRef*)target);
    }

    /// <summary>
    /// glk always runs, but the block is deleted only when bit 0 of flags is set: flags 1 or 3
    /// delete, 0 or 2 do not. The pointer is returned in both cases.
    /// </summary>
    internal unsafe static void* ReleaseAndFree(QByteArray* array, uint flags)
    {
        Module1.glk((boost.SmartRef*)array);
        if ((flags & 1U) != 0U)
        {
            Module1.delete((void*)array);
        }
        return (void*)array;
    }

    /// <summary>
    /// True when mry of the first word is zero; FlushOutput applies the same mry test to skip an
    /// empty array.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsEmptyRef(QByteArray* array)
    {
        return Module1.mry(*(int*)array) == 0U;
    }

    /// <summary>
    /// The token is the first word of the init object and goes to GdiplusShutdown unchanged.
    /// </summary>
    internal unsafe static void ShutdownGdiPlus(CGdiPlusInit* init)
    {
        Module1.GdiplusShutdown((uint)(*(int*)init));
    }

    /// <summary>
    /// The words at 264, 268 and 272 and the 8-byte value at 288 are zeroed before anything else.
    /// MarkCompleted later sets 268, and 272 decides whether FlushOutput calls mff. The profile
    /// path goes to offset 248 and the output path to offset 244 through mlo, and only then does
    /// lxl take the source path on the base part at offset 0.
    /// </summary>
    internal unsafe static void InitSwfToWmvParser(CSwf2WmvParser* parser, ATL.StringBuffer* swfFilePath, ATL.StringBuffer* wmvFilePath, ATL.StringBuffer* profileFilePath)
    {
        *(int*)((byte*)parser + 272L) = 0;
        *(int*)((byte*)parser + 268L) = 0;
        *(int*)((byte*)parser + 264L) = 0;
        *(long*)((byte*)parser + 288L) = 0L;
        Module1.mlo((ATL.StringBuffer*)((byte*)parser + 248L), profileFilePath);
        Module1.mlo((ATL.StringBuffer*)((byte*)parser + 244L), wmvFilePath);
        Module1.lxl((CParseMovieSWF*)parser, swfFilePath);
    }

    /// <summary>
    /// Sets the word at 268 to 1; among these helpers only InitSwfToWmvParser clears it again.
    /// </summary>
    internal unsafe static void MarkCompleted(CSwf2WmvParser* parser)
    {
        *(int*)((byte*)parser + 268L) = 1;
    }

    /// <summary>
    /// Returns 1 as soon as the byte at offset 176 is non-zero. lxm is called only when that byte
    /// is zero, since || short-circuits.
    /// </summary>
    internal unsafe static int IsFinished(CSwf2WmvParser* parser)
    {
        int result;
        if (*((byte*)parser + 176L) != 0 || Module1.lxm((CParseMovieSWF*)parser) != 0)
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
    /// Always returns 1; the byte at offset 176 only decides whether mfy runs.
    /// </summary>
    internal unsafe static int RunParser(CSwf2WmvParser* parser)
    {
        int result;
        if (*((byte*)parser + 176L) != 0)
        {
            result = 1;
        }
        else
        {
            Module1.mfy(parser);
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// mff runs only while the word at 272 is still 0, and mfv always runs after it. The array at
    /// offset 148 is then handed to mfx if mry reports a non-zero length. The length is taken
    /// before gms, the data pointer comes from mrz on the word read after gms, and gms runs again
    /// before mll gets the word.
    /// </summary>
    internal unsafe static void FlushOutput(CSwf2WmvParser* parser)
    {
        if (*(int*)((byte*)parser + 272L) == 0)
        {
            Module1.mff(parser);
        }
        Module1.mfv(parser);
        CSwf2WmvParser* ptr = (CSwf2WmvParser*)((byte*)parser + 148L);
        if (Module1.mry(*(int*)ptr) != 0U)
        {
            int length = (int)Module1.mry(*(int*)ptr);
            Module1.gms((ArrayHeader*)ptr);
            std.BufferHeader* ptr2 = (std.BufferHeader*)(*(int*)ptr);
            Module1.mfx(parser, (void*)Module1.mrz(ptr2), (uint)length);
            Module1.gms((ArrayHeader*)ptr);
            Module1.mll(*(int*)ptr);
        }
    }

    /// <summary>
    /// gms runs before the first word is read, the same order as in AppendChar.
    /// </summary>
    internal unsafe static std.BufferHeader* GetBufferPtr(ArrayHeader* array)
    {
        Module1.gms(array);
        return (std.BufferHeader*)(*(int*)array);
    }

    /// <summary>
    /// Returns the holder's first word as the bitmap pointer, without touching any reference count.
    /// </summary>
    internal unsafe static Gdiplus.Bitmap* GetBitmapPtr(boost.nx* holder)
    {
        return (Gdiplus.Bitmap*)(*(int*)holder);
    }

    /// <summary>
    /// AtlComPtrAssign is skipped when the new pointer equals the held one, so assigning a holder
    /// its own pointer makes no AddRef or Release call. Otherwise the ATL helper adds a reference
    /// to lp, releases the old pointer and stores lp. The same guard repeats for profiles, input
    /// props, monikers, graph builders and sample grabbers.
    /// </summary>
    internal unsafe static IWMWriter* AssignWriter(ATL.WriterRef* writerRef, IWMWriter* lp)
    {
        uint current = (uint)(*(int*)writerRef);
        if ((int)current != (int)lp)
        {
            return (IWMWriter*)Module1.AtlComPtrAssign((IUnknown**)writerRef, (IUnknown*)lp);
        }
        return (IWMWriter*)current;
    }

    /// <summary>
    /// Returns the holder itself as the address of its interface pointer, so a call that writes an
    /// out-parameter through it overwrites the held pointer directly.
    /// </summary>
    internal static unsafe IWMWriter** GetWriterAddress(ATL.WriterPtr* writerPtr)
    {
        return (IWMWriter**)writerPtr;
    }

    /// <summary>
    /// Reads the held pointer without changing its reference count.
    /// </summary>
    internal unsafe static ATL.btd* GetWriterPtr(ATL.WriterPtr* writerPtr)
    {
        return (ATL.btd*)(*(int*)writerPtr);
    }

    /// <summary>
    /// Compares raw 32-bit addresses with no QueryInterface, so two different interfaces of one
    /// object compare unequal.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool NotEqualsWriter(ATL.WriterPtr* writerPtr, IWMWriter* pT)
    {
        return *(int*)writerPtr != (int)pT;
    }

    /// <summary>
    /// Same self-assignment guard as AssignWriter.
    /// </summary>
    internal unsafe static IWMProfile* AssignProfile(ATL.ProfileRef* profileRef, IWMProfile* lp)
    {
        uint current = (uint)(*(int*)profileRef);
        if ((int)current != (int)lp)
        {
            return (IWMProfile*)Module1.AtlComPtrAssign((IUnknown**)profileRef, (IUnknown*)lp);
        }
        return (IWMProfile*)current;
    }

    internal unsafe static IWMProfile* GetProfilePtr(ATL.ProfilePtr* profilePtr)
    {
        return (IWMProfile*)(*(int*)profilePtr);
    }

    internal unsafe static ATL.bte* GetProfileRef(ATL.ProfilePtr* profilePtr)
    {
        return (ATL.bte*)(*(int*)profilePtr);
    }

    /// <summary>
    /// Only zeroes the word and makes no Release; the other Reset helpers below behave the same
    /// way.
    /// </summary>
    internal unsafe static ATL.bsx* ResetProfileRef(ATL.bsx* reference)
    {
        *(int*)reference = 0;
        return reference;
    }

    /// <summary>
    /// Same address-of form as GetWriterAddress, for the profile manager holder.
    /// </summary>
    internal static unsafe IWMProfileManager** GetProfileManagerAddress(ATL.ProfileManagerPtr* managerPtr)
    {
        return (IWMProfileManager**)managerPtr;
    }

    internal unsafe static ATL.btg* GetProfileManagerPtr(ATL.ProfileManagerPtr* managerPtr)
    {
        return (ATL.btg*)(*(int*)managerPtr);
    }

    internal unsafe static ATL.bsy* ResetProfileManagerRef(ATL.bsy* reference)
    {
        *(int*)reference = 0;
        return reference;
    }

    internal static unsafe IWMProfileManager2** GetProfileManager2Address(ATL.ProfileManager2Ptr* managerPtr)
    {
        return (IWMProfileManager2**)managerPtr;
    }

    internal unsafe static ATL.bti* GetProfileManager2Ptr(ATL.ProfileManager2Ptr* managerPtr)
    {
        return (ATL.bti*)(*(int*)managerPtr);
    }

    internal unsafe static ATL.InputPropsRef* ResetInputPropsRef(ATL.InputPropsRef* reference)
    {
        *(int*)reference = 0;
        return reference;
    }

    /// <summary>
    /// Same self-assignment guard as AssignWriter.
    /// </summary>
    internal unsafe static IWMInputMediaProps* AssignInputProps(ATL.InputPropsRef* propsRef, IWMInputMediaProps* lp)
    {
        uint current = (uint)(*(int*)propsRef);
        if ((int)current != (int)lp)
        {
            return (IWMInputMediaProps*)Module1.AtlComPtrAssign((IUnknown**)propsRef, (IUnknown*)lp);
        }
        return (IWMInputMediaProps*)current;
    }

    /// <summary>
    /// The source pointer is read from the other holder first. If it equals the held one nothing is
    /// called, so copying a holder onto itself does nothing; otherwise it goes through
    /// AtlComPtrAssign.
    /// </summary>
    internal unsafe static IWMInputMediaProps* CopyInputProps(ATL.InputPropsRef* propsRef, ATL.InputPropsRef* lp)
    {
        int source = *(int*)lp;
        uint current = (uint)(*(int*)propsRef);
        if ((int)current != source)
        {
            IWMInputMediaProps* ptr = (IWMInputMediaProps*)source;
            return (IWMInputMediaProps*)Module1.AtlComPtrAssign((IUnknown**)propsRef, (IUnknown*)ptr);
        }
        return (IWMInputMediaProps*)current;
    }

    internal unsafe static IWMInputMediaProps* GetInputPropsPtr(ATL.InputPropsPtr* propsPtr)
    {
        return (IWMInputMediaProps*)(*(int*)propsPtr);
    }

    internal static unsafe IWMInputMediaProps** GetInputPropsAddress(ATL.InputPropsPtr* propsPtr)
    {
        return (IWMInputMediaProps**)propsPtr;
    }

    internal unsafe static ATL.btk* GetInputPropsRef(ATL.InputPropsPtr* propsPtr)
    {
        return (ATL.btk*)(*(int*)propsPtr);
    }

    /// <summary>
    /// Raw address equality, as in EqualsWriter.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool EqualsInputProps(ATL.InputPropsPtr* propsPtr, IWMInputMediaProps* pT)
    {
        return *(int*)propsPtr == (int)pT;
    }

    internal unsafe static ATL.bta* ResetInputRef(ATL.bta* reference)
    {
        *(int*)reference = 0;
        return reference;
    }

    internal unsafe static IWMStreamConfig* GetStreamConfigPtr(ATL.StreamConfigPtr* configPtr)
    {
        return (IWMStreamConfig*)(*(int*)configPtr);
    }

    /// <summary>
    /// Out-parameter address, in the same form as GetWriterAddress.
    /// </summary>
    internal static unsafe IWMStreamConfig** GetStreamConfigAddress(ATL.StreamConfigPtr* configPtr)
    {
        return (IWMStreamConfig**)configPtr;
    }

    internal unsafe static ATL.btm* GetStreamConfigRef(ATL.StreamConfigPtr* configPtr)
    {
        return (ATL.btm*)(*(int*)configPtr);
    }

    internal unsafe static ATL.btb* ResetStreamConfigRef(ATL.btb* reference)
    {
        *(int*)reference = 0;
        return reference;
    }

    internal unsafe static IWMMediaProps* GetMediaPropsPtr(ATL.MediaPropsPtr* propsPtr)
    {
        return (IWMMediaProps*)(*(int*)propsPtr);
    }

    internal static unsafe IWMMediaProps** GetMediaPropsAddress(ATL.MediaPropsPtr* propsPtr)
    {
        return (IWMMediaProps**)propsPtr;
    }

    internal unsafe static ATL.bto* GetMediaPropsRef(ATL.MediaPropsPtr* propsPtr)
    {
        return (ATL.bto*)(*(int*)propsPtr);
    }

    internal unsafe static ATL.btc* ResetMediaPropsRef(ATL.btc* reference)
    {
        *(int*)reference = 0;
        return reference;
    }

    internal unsafe static INSSBuffer* GetNssBufferPtr(ATL.NssBufferPtr* bufferPtr)
    {
        return (INSSBuffer*)(*(int*)bufferPtr);
    }

    internal static unsafe INSSBuffer** GetNssBufferAddress(ATL.NssBufferPtr* bufferPtr)
    {
        return (INSSBuffer**)bufferPtr;
    }

    internal unsafe static ATL.btq* GetNssBufferRef(ATL.NssBufferPtr* bufferPtr)
    {
        return (ATL.btq*)(*(int*)bufferPtr);
    }

    internal unsafe static IWMWriter* GetWriterValue(ATL.WriterPtr* writerPtr)
    {
        return (IWMWriter*)(*(int*)writerPtr);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool EqualsWriter(ATL.WriterPtr* writerPtr, IWMWriter* pT)
    {
        return *(int*)writerPtr == (int)pT;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool NotEqualsProfile(ATL.ProfilePtr* profilePtr, IWMProfile* pT)
    {
        return *(int*)profilePtr != (int)pT;
    }

    /// <summary>
    /// Zeroes the holder without Release, like ResetProfileRef.
    /// </summary>
    internal unsafe static ATL.ProfileManagerPtr* ResetProfileManagerPtr(ATL.ProfileManagerPtr* managerPtr)
    {
        *(int*)managerPtr = 0;
        return managerPtr;
    }

    internal unsafe static ATL.ProfileManager2Ptr* ResetProfileManager2Ptr(ATL.ProfileManager2Ptr* managerPtr)
    {
        *(int*)managerPtr = 0;
        return managerPtr;
    }

    internal unsafe static ATL.InputPropsPtr* ResetInputPropsPtr(ATL.InputPropsPtr* propsPtr)
    {
        *(int*)propsPtr = 0;
        return propsPtr;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool NotEqualsInputProps(ATL.InputPropsPtr* propsPtr, IWMInputMediaProps* pT)
    {
        return *(int*)propsPtr != (int)pT;
    }

    internal unsafe static ATL.StreamConfigPtr* ResetStreamConfigPtr(ATL.StreamConfigPtr* configPtr)
    {
        *(int*)configPtr = 0;
        return configPtr;
    }

    internal unsafe static ATL.MediaPropsPtr* ResetMediaPropsPtr(ATL.MediaPropsPtr* propsPtr)
    {
        *(int*)propsPtr = 0;
        return propsPtr;
    }

    internal unsafe static ATL.NssBufferPtr* ResetNssBufferPtr(ATL.NssBufferPtr* bufferPtr)
    {
        *(int*)bufferPtr = 0;
        return bufferPtr;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool EqualsProfile(ATL.ProfilePtr* profilePtr, IWMProfile* pT)
    {
        return *(int*)profilePtr == (int)pT;
    }

    /// <summary>
    /// Forwards to IsEqualGUID and returns its zero or non-zero result as an int.
    /// </summary>
    internal unsafe static int IsEqualGuid(_GUID* guidOne, _GUID* guidOther)
    {
        return Module1.IsEqualGUID(guidOne, guidOther);
    }

    /// <summary>
    /// The native GDI+ bitmap handle sits at offset 4, and the ARGB value is the colour's first
    /// word. A failing status is stored at offset 8 of the bitmap, where UnlockBitmap also writes,
    /// and then returned; on success offset 8 is left as it was.
    /// </summary>
    internal unsafe static Gdiplus.Status CreateHBitmapFromBitmap(Gdiplus.Bitmap* bitmap, Gdiplus.Color* colorBackground, HBITMAP__** hbmReturn)
    {
        uint argb = (uint)(*(int*)colorBackground);
        Gdiplus.Status status = Module1.GdipCreateHBITMAPFromBitmap(*(int*)((byte*)bitmap + 4L), hbmReturn, argb);
        Gdiplus.Status result;
        if (status != Gdiplus.Status.Ok)
        {
            *(int*)((byte*)bitmap + 8L) = (int)status;
            result = status;
        }
        else
        {
            result = Gdiplus.Status.Ok;
        }
        return result;
    }

    /// <summary>
    /// Colours are equal exactly when their 32-bit ARGB words match, so 0xFF000000 and 0x00000000
    /// differ by alpha alone.
    /// </summary>
    internal static unsafe int ColorsEqual(Gdiplus.Color* first, Gdiplus.Color* second)
    {
        return *(int*)first == *(int*)second ? 1 : 0;
    }

    /// <summary>
    /// The word at offset 28 gates the unlock: when it is 0 the call returns 1 without touching
    /// GDI+. It is cleared before GdipBitmapUnlockBits, so a failed unlock is not attempted again.
    /// The lock data itself is passed as the BitmapData and the bitmap comes from offset 24. A
    /// failure stores the status at the bitmap's offset 8 and returns 0.
    /// </summary>
    internal static unsafe int UnlockBitmap(PelroRio.CLockBitmapData* lockData)
    {
        int result;
        if (*(int*)((byte*)lockData + 28L) == 0)
        {
            result = 1;
        }
        else
        {
            *(int*)((byte*)lockData + 28L) = 0;
            Gdiplus.Bitmap* ptr = (Gdiplus.Bitmap*)(*(int*)((byte*)lockData + 24L));
            Gdiplus.Status status = Module1.GdipBitmapUnlockBits(*(int*)((byte*)ptr + 4L), (Gdiplus.BitmapData*)lockData);
            if (status != Gdiplus.Status.Ok)
            {
                *(int*)((byte*)ptr + 8L) = (int)status;
                result = 0;
            }
            else
            {
                result = 1;
            }
        }
        return result;
    }

    /// <summary>
    /// The answer comes entirely from mii.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsWebCamAvailable(ObsaDex.Jing.WebCam.DSWebCamera* camera)
    {
        return Module1.mii(camera);
    }

    /// <summary>
    /// Each non-null holder is released by assigning null through AtlComPtrAssign, in the order
    /// offset 4, 12, 8, 16. Null holders are skipped and the released ones are left null, so a
    /// second call releases nothing.
    /// </summary>
    internal static unsafe void ReleaseWebCamInterfaces(ObsaDex.Jing.WebCam.DSWebCamera* camera)
    {
        ATL.MonikerPtr* ptr4 = (ATL.MonikerPtr*)((byte*)camera + 4L);
        if (*(int*)ptr4 != 0)
        {
            Module1.AtlComPtrAssign((IUnknown**)ptr4, null);
        }
        ATL.GraphBuilderHolder* ptr2 = (ATL.GraphBuilderHolder*)((byte*)camera + 12L);
        if (*(int*)ptr2 != 0)
        {
            Module1.AtlComPtrAssign((IUnknown**)ptr2, null);
        }
        ATL.ComPointerHolder* ptr3 = (ATL.ComPointerHolder*)((byte*)camera + 8L);
        if (*(int*)ptr3 != 0)
        {
            Module1.AtlComPtrAssign((IUnknown**)ptr3, null);
        }
        ATL.SampleGrabberPtr* ptr = (ATL.SampleGrabberPtr*)((byte*)camera + 16L);
        if (*(int*)ptr != 0)
        {
            Module1.AtlComPtrAssign((IUnknown**)ptr, null);
        }
    }

    /// <summary>
    /// Zeroes without Release, unlike the path in ReleaseWebCamInterfaces.
    /// </summary>
    internal unsafe static ATL.MonikerPtr* ResetMonikerRef(ATL.MonikerPtr* monikerPtr)
    {
        *(int*)monikerPtr = 0;
        return monikerPtr;
    }

    internal unsafe static IMoniker* AssignMoniker(ATL.MonikerPtr* monikerPtr, IMoniker* lp)
    {
        uint current = (uint)(*(int*)monikerPtr);
        if ((int)current != (int)lp)
        {
            return (IMoniker*)Module1.AtlComPtrAssign((IUnknown**)monikerPtr, (IUnknown*)lp);
        }
        return (IMoniker*)current;
    }

    /// <summary>
    /// Out-parameter address of the moniker holder.
    /// </summary>
    internal static unsafe IMoniker** GetMonikerAddress(ATL.MonikerRef* monikerRef)
    {
        return (IMoniker**)monikerRef;
    }

    internal unsafe static ATL.bud* GetMonikerPtr(ATL.MonikerRef* monikerRef)
    {
        return (ATL.bud*)(*(int*)monikerRef);
    }

    /// <summary>
    /// Same self-assignment guard as AssignWriter.
    /// </summary>
    internal unsafe static IGraphBuilder* AssignGraphBuilder(ATL.GraphBuilderHolder* holder, IGraphBuilder* lp)
    {
        uint current = (uint)(*(int*)holder);
        if ((int)current != (int)lp)
        {
            return (IGraphBuilder*)Module1.AtlComPtrAssign((IUnknown**)holder, (IUnknown*)lp);
        }
        return (IGraphBuilder*)current;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool NotEqualsGraphBuilder(ATL.GraphBuilderPointerHolder* holder, IGraphBuilder* pT)
    {
        return *(int*)holder != (int)pT;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool EqualsGraphBuilder(ATL.GraphBuilderPointerHolder* holder, IGraphBuilder* pT)
    {
        return *(int*)holder == (int)pT;
    }

    /// <summary>
    /// Zeroes a sample grabber holder, as its parameter type shows, without Release.
    /// </summary>
    internal unsafe static ATL.SampleGrabberPtr* ResetGraphBuilderRef(ATL.SampleGrabberPtr* grabberPtr)
    {
        *(int*)grabberPtr = 0;
        return grabberPtr;
    }

    /// <summary>
    /// Same self-assignment guard as AssignWriter.
    /// </summary>
    internal unsafe static ISampleGrabber* AssignSampleGrabber(ATL.SampleGrabberPtr* grabberPtr, ISampleGrabber* lp)
    {
        uint current = (uint)(*(int*)grabberPtr);
        if ((int)current != (int)lp)
        {
            return (ISampleGrabber*)Module1.AtlComPtrAssign((IUnknown**)grabberPtr, (IUnknown*)lp);
        }
        return (ISampleGrabber*)current;
    }

    internal static unsafe ISampleGrabber** GetSampleGrabberAddress(ATL.SampleGrabberRef* grabberRef)
    {
        return (ISampleGrabber**)grabberRef;
    }

    internal unsafe static ATL.bug* GetSampleGrabberPtr(ATL.SampleGrabberRef* grabberRef)
    {
        return (ATL.bug*)(*(int*)grabberRef);
    }

    internal unsafe static ATL.btx* ResetSampleGrabberRef(ATL.btx* reference)
    {
        *(int*)reference = 0;
        return reference;
    }

    internal unsafe static ATL.bui* GetGraphPtr(ATL.BufferRef* bufferRef)
    {
        return (ATL.bui*)(*(int*)bufferRef);
    }

    /// <summary>
    /// nNull is ignored; the word is always set to 0.
    /// </summary>
    internal unsafe static ATL.bty* ResetVariantRef(ATL.bty* reference, int nNull)
    {
        *(int*)reference = 0;
        return reference;
    }

    internal static unsafe IEnumMoniker** GetEnumMonikerAddress(ATL.EnumMonikerPtr* enumPtr)
    {
        return (IEnumMoniker**)enumPtr;
    }

    internal unsafe static ATL.buk* GetEnumMonikerPtr(ATL.EnumMonikerPtr* enumPtr)
    {
        return (ATL.buk*)(*(int*)enumPtr);
    }

    internal unsafe static ATL.bul* GetPinPtr(ATL.BaseFilterPointerHolder* holder)
    {
        return (ATL.bul*)(*(int*)holder);
    }

    internal unsafe static ATL.bun* GetFilterPtr(ATL.FilterRef* filterRef)
    {
        return (ATL.bun*)(*(int*)filterRef);
    }

    internal unsafe static ATL.bub* ResetRef2(ATL.bub* reference)
    {
        *(int*)reference = 0;
        return reference;
    }

    internal static unsafe IAMStreamConfig** GetAmStreamConfigAddress(ATL.AmStreamConfigPtr* configPtr)
    {
        return (IAMStreamConfig**)configPtr;
    }

    internal unsafe static ATL.bup* GetAmStreamConfigPtr(ATL.AmStreamConfigPtr* configPtr)
    {
        return (ATL.bup*)(*(int*)configPtr);
    }

    internal unsafe static ATL.MonikerRef* ResetMonikerRefAlt(ATL.MonikerRef* monikerRef)
    {
        *(int*)monikerRef = 0;
        return monikerRef;
    }

    internal unsafe static IMoniker* GetMonikerValue(ATL.MonikerRef* monikerRef)
    {
        return (IMoniker*)(*(int*)monikerRef);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool NotEqualsMoniker(ATL.MonikerRef* monikerRef, IMoniker* pT)
    {
        return *(int*)monikerRef != (int)pT;
    }

    internal unsafe static ATL.SampleGrabberRef* ResetSampleGrabberRefAlt(ATL.SampleGrabberRef* grabberRef)
    {
        *(int*)grabberRef = 0;
        return grabberRef;
    }

    internal unsafe static ISampleGrabber* GetSampleGrabberValue(ATL.SampleGrabberRef* grabberRef)
    {
        return (ISampleGrabber*)(*(int*)grabberRef);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool NotEqualsSampleGrabber(ATL.SampleGrabberRef* grabberRef, ISampleGrabber* pT)
    {
        return *(int*)grabberRef != (int)pT;
    }

    internal unsafe static ATL.BufferRef* ResetBufferRef(ATL.BufferRef* bufferRef)
    {
        *(int*)bufferRef = 0;
        return bufferRef;
    }

    /// <summary>
    /// nNull is ignored here as well.
    /// </summary>
    internal unsafe static ATL.EnumMonikerPtr* ResetEnumMonikerRef(ATL.EnumMonikerPtr* enumPtr, int nNull)
    {
        *(int*)enumPtr = 0;
        return enumPtr;
    }

    internal unsafe static ATL.bua* ResetRefA(ATL.bua* reference)
    {
        *(int*)reference = 0;
        return reference;
    }

    internal unsafe static ATL.AmStreamConfigPtr* ResetAmStreamConfigRef(ATL.AmStreamConfigPtr* configPtr)
    {
        *(int*)configPtr = 0;
        return configPtr;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool EqualsMoniker(ATL.MonikerRef* monikerRef, IMoniker* pT)
    {
        return *(int*)monikerRef == (int)pT;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool EqualsSampleGrabber(ATL.SampleGrabberRef* grabberRef, ISampleGrabber* pT)
    {
        return *(int*)grabberRef == (int)pT;
    }

    internal unsafe static ATL.FilterRef* ResetFilterRef(ATL.FilterRef* filterRef)
    {
        *(int*)filterRef = 0;
        return filterRef;
    }

    /// <summary>
    /// Width and height are plain words at offsets 20 and 24 of the camera; no other field is
    /// consulted.
    /// </summary>
    internal unsafe static int GetFrameWidth(ObsaDex.Jing.WebCam.DSWebCamera* camera)
    {
        return *(int*)((byte*)camera + 20L);
    }

    internal unsafe static int GetFrameHeight(ObsaDex.Jing.WebCam.DSWebCamera* camera)
    {
        return *(int*)((byte*)camera + 24L);
    }

    /// <summary>
    /// mkt always runs first. The memory is freed only when bit 0 of flags is set, the same pattern
    /// as ReleaseAndFree, and the address is returned either way.
    /// </summary>
    internal unsafe static void* DestroyWebCamera(ObsaDex.Jing.WebCam.DSWebCamera* camera, uint flags)
    {
        Module1.mkt(camera);
        if ((flags & 1U) != 0U)
        {
            Module1.delete((void*)camera);
        }
        return (void*)camera;
    }
}
