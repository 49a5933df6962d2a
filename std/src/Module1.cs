/*
 * Low-level helpers that work on raw pointers into native objects, reading and writing fields at
 * fixed byte offsets. A file-mapping copy duplicates the mapping handle and maps a fresh view from
 * it, reporting failure as an HRESULT built from the thread's last Win32 error. The tree helpers
 * treat a head sentinel node as end(): its left, parent and right slots hold the leftmost node,
 * the root and the rightmost node. Checked iterators keep the owning container's proxy in their
 * first word and a node pointer in their second. Each container's proxy is allocated by
 * InitContainerBase and freed by FreeProxy, and the MD5 helpers supply the round functions, the
 * step operations, the initial state and the conversions between bytes and words.
 */
using System.Runtime.CompilerServices;

internal unsafe partial class Module1
{
    /// <summary>
    /// True when the first word, the owning container pointer, is set; a zeroed iterator base
    /// belongs to no container.
    /// </summary>
    internal static bool IteratorHasContainer(std._Iterator_base_aux* self)
    {
        return *(int*)self != 0;
    }

    /// <summary>
    /// Moves the handle from file into self: self is cleared first, then the source word is zeroed
    /// after it is read, so exactly one object holds the handle and only that object will close it.
    /// </summary>
    [SpecialName]
    internal static ATL.CAtlFile* MoveConstructFile(ATL.CAtlFile* self, ATL.CAtlFile* file)
    {
        *(int*)self = 0;
        int handle = *(int*)file;
        *(int*)file = 0;
        *(int*)self = handle;
        return self;
    }

    /// <summary>
    /// Makes self an independent copy of orig's mapping. The access, offset and size fields are
    /// copied, the mapping handle is duplicated within this process, and a new view is mapped from
    /// the duplicate. Returns 0 on success, including when self and orig are the same object, and a
    /// failure HRESULT otherwise.
    /// </summary>
    internal static int CloneFileMapping(ATL.CAtlFileMappingBase* self, ATL.CAtlFileMappingBase* orig)
    {
        // Self-assignment is reported as success and nothing is changed.
        if (self == orig)
            return 0;
        *(int*)((byte*)self + 24) = *(int*)((byte*)orig + 24);
        *(long*)((byte*)self + 16) = *(long*)((byte*)orig + 16);
        *(int*)((byte*)self + 4) = *(int*)((byte*)orig + 4);
        // The layout follows the MapViewOfFileEx call below: +0 is the view address, +4 the bytes
        // to map, +8 the mapping handle, +16 and +20 the low and high file offset, and +24 the
        // desired access. The 64-bit copy above moves both offset halves at once.
        void** mappingHandle = (void**)((byte*)self + 8);
        // The final option gives the duplicate the same access as the source, so the 0 access mask
        // is ignored; the 1 makes the new handle inheritable.
        if (DuplicateHandle(GetCurrentProcess(), *(int*)((byte*)orig + 8), GetCurrentProcess(), mappingHandle, 0u, 1, 2u) == 0)
        {
            // A failed duplicate is reported before any view is mapped.
            return HresultFromLastError();
        }
        // The view comes from the duplicated handle rather than orig's handle, so self's view does
        // not depend on orig's handle staying open.
        void* view = MapViewOfFileEx(
            *(int*)mappingHandle,
            (uint)*(int*)((byte*)self + 24),
            (uint)*(int*)((byte*)self + 20),
            (uint)*(int*)((byte*)self + 16),
            (uint)*(int*)((byte*)self + 4),
            null);
        *(int*)self = (int)view;
        if (view == null)
        {
            // The error is captured before CloseHandle runs, because that call could replace the
            // thread's last error.
            int hr = HresultFromLastError();
            // Closing and zeroing the duplicate means a failed copy holds neither a handle nor a
            // view.
            CloseHandle(*(int*)mappingHandle);
            *(int*)mappingHandle = 0;
            return hr;
        }
        return 0;
    }

    /// <summary>
    /// Copy constructor. The view and handle words are zeroed first, so self is in a defined empty
    /// state when CloneFileMapping runs and if it fails.
    /// </summary>
    [SpecialName]
    internal static ATL.CAtlFileMappingBase* CopyConstructFileMapping(ATL.CAtlFileMappingBase* self, ATL.CAtlFileMappingBase* orig)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 8) = 0;
        int hr = CloneFileMapping(self, orig);
        if (hr < 0)
        {
            // Only a negative HRESULT is handed to ggp; 0 and other success codes skip it, and
            // self is returned either way.
            ggp(hr);
        }
        return self;
    }

    /// <summary>
    /// Destruction is delegated to mlh on the object viewed as its std::exception part.
    /// </summary>
    internal static void BadWeakPtrDestructor(boost.bad_weak_ptr* self)
    {
        mlh((std.exception*)self);
    }

    /// <summary>
    /// Calls gms on the array first and then mll on its first word; ParseMovieSwfDestructor repeats
    /// this same sequence.
    /// </summary>
    internal static void ByteArrayDestructor(QByteArray* self)
    {
        gms((ArrayHeader*)self);
        mll(*(int*)self);
    }

    /// <summary>
    /// Both release helpers hand the object to glk, viewed as a boost.SmartRef.
    /// </summary>
    internal static void ArrayHeaderRelease(ArrayHeader* self)
    {
        glk((boost.SmartRef*)self);
    }

    internal static void ByteArrayRelease(QByteArray* self)
    {
        glk((boost.SmartRef*)self);
    }

    /// <summary>
    /// Stores the width at offset 0 and the height at offset 4, then returns self so the call can
    /// be chained.
    /// </summary>
    internal static QSize* InitSize(QSize* self, int _sx, int _sy)
    {
        *(int*)self = _sx;
        *(int*)((byte*)self + 4) = _sy;
        return self;
    }

    internal static QPoint* InitPoint(QPoint* self, int x, int y)
    {
        *(int*)self = x;
        *(int*)((byte*)self + 4) = y;
        return self;
    }

    /// <summary>
    /// The default error handler copies strError into the string buffer at offset 12 and returns 0.
    /// The tag, action and step handlers below all return 1 instead.
    /// </summary>
    internal static int ParseSwfOnError(CParseSWF* self, ATL.StringBuffer* strError)
    {
        mlo((ATL.StringBuffer*)((byte*)self + 12), strError);
        return 0;
    }

    /// <summary>
    /// Accepts every tag by returning 1, whatever its code or length.
    /// </summary>
    internal static int ParseSwfOnTag(CParseSWF* self, int nCode, int nLength)
    {
        return 1;
    }

    internal static int ParseSwfOnAction(CParseSWF* self, int nActionCode, int nActionLength)
    {
        return 1;
    }

    /// <summary>
    /// Each of the four steps defaults to returning 1 without doing any work.
    /// </summary>
    internal static int ParseSwfStep1(CParseSWF* self)
    {
        return 1;
    }

    internal static int ParseSwfStep2(CParseSWF* self)
    {
        return 1;
    }

    internal static int ParseSwfStep3(CParseSWF* self)
    {
        return 1;
    }

    internal static int ParseSwfStep4(CParseSWF* self)
    {
        return 1;
    }

    /// <summary>
    /// Returns the state word stored at offset 16.
    /// </summary>
    internal static int ParseSwfGetState(CParseSWF* self)
    {
        return *(int*)((byte*)self + 16);
    }

    /// <summary>
    /// Returns 0 without reading self.
    /// </summary>
    internal static int ParseSwfNoResult(CParseSWF* self)
    {
        return 0;
    }

    /// <summary>
    /// Releases the byte array embedded at offset 148 using the same gms-then-mll sequence as
    /// ByteArrayDestructor.
    /// </summary>
    internal static void ParseMovieSwfDestructor(CParseMovieSWF* self)
    {
        QByteArray* array = (QByteArray*)((byte*)self + 148);
        gms((ArrayHeader*)array);
        mll(*(int*)array);
    }

    internal static void ParseMovieSwfNoOp(CParseMovieSWF* self)
    {
    }

    /// <summary>
    /// Both accessors return the pointer stored in the first word unchanged, with no null check.
    /// </summary>
    internal static std.BufferHeader* SmartRefGet(boost.SmartRef* self)
    {
        return (std.BufferHeader*)*(int*)self;
    }

    internal static std.BufferHeader* SmartRefGetPointer(boost.SmartRef* self)
    {
        return (std.BufferHeader*)*(int*)self;
    }

    /// <summary>
    /// Stores p as the held pointer; any previous value is overwritten without being released.
    /// </summary>
    internal static boost.nx* BitmapPtrInit(boost.nx* self, Gdiplus.Bitmap* p)
    {
        *(int*)self = (int)p;
        return self;
    }

    /// <summary>
    /// Each InitNull overload clears the first word, so the holder starts out empty.
    /// </summary>
    internal static ATL.WriterRef* InitNull(ATL.WriterRef* self)
    {
        *(int*)self = 0;
        return self;
    }

    internal static ATL.ProfileRef* InitNull(ATL.ProfileRef* self)
    {
        *(int*)self = 0;
        return self;
    }

    /// <summary>
    /// Each FreeProxy deletes the block whose address sits in the first word, which is where
    /// InitContainerBase puts it. The word itself is left unchanged.
    /// </summary>
    internal static void FreeProxy(std.oi* self)
    {
        delete((void*)*(int*)self);
    }

    internal static void FreeProxy(std.oj* self)
    {
        delete((void*)*(int*)self);
    }

    internal static void FreeProxy(std.ok* self)
    {
        delete((void*)*(int*)self);
    }

    internal static void FreeProxy(std.ol* self)
    {
        delete((void*)*(int*)self);
    }

    internal static void FreeProxy(std.om* self)
    {
        delete((void*)*(int*)self);
    }

    internal static void FreeProxy(std.oo* self)
    {
        delete((void*)*(int*)self);
    }

    internal static void FreeProxy(std.oq* self)
    {
        delete((void*)*(int*)self);
    }

    internal static void FreeProxy(std.os* self)
    {
        delete((void*)*(int*)self);
    }

    internal static void FreeProxy(std.pd* self)
    {
        delete((void*)*(int*)self);
    }

    /// <summary>
    /// These allocators carry no state, so construction, assignment and conversion all just return
    /// self.
    /// </summary>
    internal static std.ow* InitAllocator(std.ow* self)
    {
        return self;
    }

    internal static void FreeProxy(std.pm* self)
    {
        delete((void*)*(int*)self);
    }

    internal static std.pe* InitAllocator(std.pe* self)
    {
        return self;
    }

    internal static ATL.WriterPtr* InitNull(ATL.WriterPtr* self)
    {
        *(int*)self = 0;
        return self;
    }

    internal static ATL.ProfilePtr* InitNull(ATL.ProfilePtr* self)
    {
        *(int*)self = 0;
        return self;
    }

    /// <summary>
    /// Tree node layout: the left child is at offset 0, the parent at 4 and the right child at 8.
    /// The colour and nil flag come later; see NodeColor and NodeIsNil.
    /// </summary>
    internal static std.om._Node** NodeLeft(std.om._Node* _Pnode)
    {
        return (std.om._Node**)_Pnode;
    }

    internal static std.om._Node** NodeParent(std.om._Node* _Pnode)
    {
        return (std.om._Node**)((byte*)_Pnode + 4);
    }

    internal static std.om._Node** NodeRight(std.om._Node* _Pnode)
    {
        return (std.om._Node**)((byte*)_Pnode + 8);
    }

    /// <summary>
    /// end() is the head sentinel. The iterator's second word gets the head node pointer from
    /// offset 24, and its first word gets the container's proxy from offset 0.
    /// </summary>
    internal static std.mx.iterator* TreeEnd(std.mx* self, std.mx.iterator* result)
    {
        *(int*)((byte*)result + 4) = *(int*)((byte*)self + 24);
        *(int*)result = *(int*)self;
        return result;
    }

    [SpecialName]
    internal static std.ow* AssignAllocator(std.ow* self, std.ow* other)
    {
        return self;
    }

    /// <summary>
    /// Frees the block with delete and ignores count.
    /// </summary>
    internal static void Deallocate(std.PointerAllocator* self, std._Aux_cont* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    internal static void Deallocate(std.ps* self, std.om._Node* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// A stored node pointer needs no destruction, so this does nothing.
    /// </summary>
    internal static void Destroy(std.pt* self, std.om._Node** _Ptr)
    {
    }

    internal static std.oo._Node** NodeLeft(std.oo._Node* _Pnode)
    {
        return (std.oo._Node**)_Pnode;
    }

    internal static std.oo._Node** NodeParent(std.oo._Node* _Pnode)
    {
        return (std.oo._Node**)((byte*)_Pnode + 4);
    }

    internal static std.oo._Node** NodeRight(std.oo._Node* _Pnode)
    {
        return (std.oo._Node**)((byte*)_Pnode + 8);
    }

    /// <summary>
    /// Same end() construction as for mx: the head node comes from offset 24 and the proxy from
    /// offset 0.
    /// </summary>
    internal static std.my.iterator* TreeEnd(std.my* self, std.my.iterator* result)
    {
        *(int*)((byte*)result + 4) = *(int*)((byte*)self + 24);
        *(int*)result = *(int*)self;
        return result;
    }

    [SpecialName]
    internal static std.pe* AssignAllocator(std.pe* self, std.pe* other)
    {
        return self;
    }

    internal static void Deallocate(std.pu* self, std.oo._Node* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    internal static void Destroy(std.pv* self, std.oo._Node** _Ptr)
    {
    }

    /// <summary>
    /// Returns the address of the nil flag at byte 49. A nonzero value marks the sentinel, which is
    /// what EraseSubtree stops on.
    /// </summary>
    internal static sbyte* NodeIsNil(std.om._Node* _Pnode)
    {
        return (sbyte*)((byte*)_Pnode + 49);
    }

    /// <summary>
    /// The head node whose pointer sits at offset 24 holds the tree's bookkeeping: its left slot is
    /// returned as the leftmost node, its right slot (+8) as the rightmost and its parent slot (+4)
    /// as the root.
    /// </summary>
    internal static std.om._Node** TreeLeftmost(std.mx* self)
    {
        return (std.om._Node**)*(int*)((byte*)self + 24);
    }

    internal static std.om._Node** TreeRightmost(std.mx* self)
    {
        return (std.om._Node**)(*(int*)((byte*)self + 24) + 8);
    }

    internal static std.om._Node** TreeRoot(std.mx* self)
    {
        return (std.om._Node**)(*(int*)((byte*)self + 24) + 4);
    }

    /// <summary>
    /// For oo nodes the nil flag is at byte 41 and the colour at 40, eight bytes earlier than in om
    /// nodes.
    /// </summary>
    internal static sbyte* NodeIsNil(std.oo._Node* _Pnode)
    {
        return (sbyte*)((byte*)_Pnode + 41);
    }

    internal static std.oo._Node** TreeLeftmost(std.my* self)
    {
        return (std.oo._Node**)*(int*)((byte*)self + 24);
    }

    internal static std.oo._Node** TreeRightmost(std.my* self)
    {
        return (std.oo._Node**)(*(int*)((byte*)self + 24) + 8);
    }

    internal static std.oo._Node** TreeRoot(std.my* self)
    {
        return (std.oo._Node**)(*(int*)((byte*)self + 24) + 4);
    }

    /// <summary>
    /// Builds an iterator for _Pnode. The owner word is cleared first, a null list goes to the
    /// invalid-parameter handler, and the owner is then taken from the list's proxy word.
    /// </summary>
    internal static std.mx.iterator* InitIterator(std.mx.iterator* self, std.om._Node* _Pnode, std.mx* _Plist)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = (int)_Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }
        *(int*)self = *(int*)_Plist;
        return self;
    }

    /// <summary>
    /// A comparison is valid only when both iterators belong to the same non-null container.
    /// Otherwise the invalid-parameter handler runs before the node pointers are compared.
    /// </summary>
    internal static bool IteratorEquals(std.mx.const_iterator* self, std.mx.const_iterator* _Right)
    {
        int container = *(int*)self;
        if (container == 0 || container != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }
        return *(int*)((byte*)self + 4) == *(int*)((byte*)_Right + 4);
    }

    internal static bool IteratorNotEquals(std.mx.const_iterator* self, std.mx.const_iterator* _Right)
    {
        int container = *(int*)self;
        if (container == 0 || container != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }
        return *(int*)((byte*)self + 4) != *(int*)((byte*)_Right + 4);
    }

    internal static std.my.iterator* InitIterator(std.my.iterator* self, std.oo._Node* _Pnode, std.my* _Plist)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = (int)_Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }
        *(int*)self = *(int*)_Plist;
        return self;
    }

    internal static bool IteratorEquals(std.my.const_iterator* self, std.my.const_iterator* _Right)
    {
        int container = *(int*)self;
        if (container == 0 || container != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }
        return *(int*)((byte*)self + 4) == *(int*)((byte*)_Right + 4);
    }

    internal static bool IteratorNotEquals(std.my.const_iterator* self, std.my.const_iterator* _Right)
    {
        int container = *(int*)self;
        if (container == 0 || container != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }
        return *(int*)((byte*)self + 4) != *(int*)((byte*)_Right + 4);
    }

    /// <summary>
    /// The colour byte sits just before the nil flag, at offset 48.
    /// </summary>
    internal static sbyte* NodeColor(std.om._Node* _Pnode)
    {
        return (sbyte*)((byte*)_Pnode + 48);
    }

    /// <summary>
    /// Frees every node under _Rootnode. Each right subtree is erased by recursion while the left
    /// spine is walked in a loop, so recursion depth grows only along right links. A node whose nil
    /// flag is set is never freed.
    /// </summary>
    internal static void EraseSubtree(std.mx* self, std.om._Node* _Rootnode)
    {
        std.om._Node* node = _Rootnode;
        // A nil root means an empty subtree, so there is nothing to erase.
        if (*((sbyte*)_Rootnode + 49) == 0)
        {
            do
            {
                EraseSubtree(self, (std.om._Node*)*(int*)((byte*)node + 8));
                // The left child is read before the node is deleted, so the walk never touches
                // freed memory.
                node = (std.om._Node*)*(int*)node;
                delete((void*)_Rootnode);
                _Rootnode = node;
            }
            while (*((sbyte*)node + 49) == 0);
        }
    }

    internal static std.om* InitContainerBase(std.om* self, std.na* _Parg, std.ow* _Al)
    {
        void* proxy = @new(4u);
        std._Aux_cont* aux = null;
        if (proxy != null)
        {
            *(int*)proxy = (int)self;
            aux = (std._Aux_cont*)proxy;
        }
        *(int*)self = (int)aux;
        return self;
    }

    internal static void Destroy(std.ps* self, std.om._Node* _Ptr)
    {
    }

    /// <summary>
    /// Copies the node pointer into the slot, skipping the copy when the target address is null.
    /// </summary>
    internal static void Construct(std.pt* self, std.om._Node** _Ptr, std.om._Node** _Val)
    {
        if (_Ptr != null)
        {
            *_Ptr = *_Val;
        }
    }

    internal static sbyte* NodeColor(std.oo._Node* _Pnode)
    {
        return (sbyte*)((byte*)_Pnode + 40);
    }

    internal static std.oo* InitContainerBase(std.oo* self, std.na* _Parg, std.pe* _Al)
    {
        void* proxy = @new(4u);
        std._Aux_cont* aux = null;
        if (proxy != null)
        {
            *(int*)proxy = (int)self;
            aux = (std._Aux_cont*)proxy;
        }
        *(int*)self = (int)aux;
        return self;
    }

    /// <summary>
    /// Runs grz on the value stored at byte 12, just past the left, parent and right links; the
    /// node memory itself is not freed here.
    /// </summary>
    internal static void Destroy(std.pu* self, std.oo._Node* _Ptr)
    {
        grz((std.qc*)((byte*)_Ptr + 12));
    }

    internal static void Construct(std.pv* self, std.oo._Node** _Ptr, std.oo._Node** _Val)
    {
        if (_Ptr != null)
        {
            *_Ptr = *_Val;
        }
    }

    /// <summary>
    /// Same steps as InitIterator, applied to a const iterator.
    /// </summary>
    internal static std.mx.const_iterator* ResetConstIterator(std.mx.const_iterator* self, std.om._Node* _Pnode, std.mx* _Plist)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = (int)_Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }
        *(int*)self = *(int*)_Plist;
        return self;
    }

    /// <summary>
    /// Advances in place through gqy and returns self for chaining.
    /// </summary>
    internal static std.mx.const_iterator* Increment(std.mx.const_iterator* self)
    {
        gqy(self);
        return self;
    }

    /// <summary>
    /// Returns the node pointer from the iterator's second word.
    /// </summary>
    internal static std.om._Node* IteratorNode(std.mx.const_iterator* self)
    {
        return (std.om._Node*)*(int*)((byte*)self + 4);
    }

    internal static std.my.const_iterator* ResetConstIteratorMy(std.my.const_iterator* self, std.oo._Node* _Pnode, std.my* _Plist)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = (int)_Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }
        *(int*)self = *(int*)_Plist;
        return self;
    }

    internal static std.my.const_iterator* Increment(std.my.const_iterator* self)
    {
        gqz(self);
        return self;
    }

    internal static std.oo._Node* IteratorNode(std.my.const_iterator* self)
    {
        return (std.oo._Node*)*(int*)((byte*)self + 4);
    }

    internal static std.py* InitNull(std.py* self)
    {
        *(int*)self = 0;
        return self;
    }

    internal static std.pz* InitNull(std.pz* self)
    {
        *(int*)self = 0;
        return self;
    }

    internal static std.qa* InitNull(std.qa* self)
    {
        *(int*)self = 0;
        return self;
    }

    internal static std.qb* InitNull(std.qb* self)
    {
        *(int*)self = 0;
        return self;
    }

    /// <summary>
    /// Same proxy set-up as the other InitContainerBase overloads; the argument passed by value is
    /// ignored.
    /// </summary>
    internal static std.oq* InitContainerBase(std.oq* self, std.na _Parg, std.ow* _Al)
    {
        void* proxy = @new(4u);
        std._Aux_cont* aux = null;
        if (proxy != null)
        {
            *(int*)proxy = (int)self;
            aux = (std._Aux_cont*)proxy;
        }
        *(int*)self = (int)aux;
        return self;
    }

    internal static std.os* InitContainerBase(std.os* self, std.na _Parg, std.pe* _Al)
    {
        void* proxy = @new(4u);
        std._Aux_cont* aux = null;
        if (proxy != null)
        {
            *(int*)proxy = (int)self;
            aux = (std._Aux_cont*)proxy;
        }
        *(int*)self = (int)aux;
        return self;
    }

    internal static std.pd* InitContainerBase(std.pd* self, std.ow* _Al)
    {
        void* proxy = @new(4u);
        std._Aux_cont* aux = null;
        if (proxy != null)
        {
            *(int*)proxy = (int)self;
            aux = (std._Aux_cont*)proxy;
        }
        *(int*)self = (int)aux;
        return self;
    }

    internal static std.pm* InitContainerBase(std.pm* self, std.pe* _Al)
    {
        void* proxy = @new(4u);
        std._Aux_cont* aux = null;
        if (proxy != null)
        {
            *(int*)proxy = (int)self;
            aux = (std._Aux_cont*)proxy;
        }
        *(int*)self = (int)aux;
        return self;
    }

    internal static void Destroy(std.om._Node** _Ptr)
    {
    }

    internal static void Destroy(std.oo._Node** _Ptr)
    {
    }

    /// <summary>
    /// Exchanges the two bytes; when both pointers are the same address, the swap is skipped.
    /// </summary>
    internal static void SwapChars(sbyte* _Left, sbyte* _Right)
    {
        if (_Left != _Right)
        {
            sbyte temp = *_Left;
            *_Left = *_Right;
            *_Right = temp;
        }
    }

    /// <summary>
    /// Converting between these stateless allocators keeps self and ignores the source.
    /// </summary>
    internal static std.pt* ConvertAllocator(std.pt* self, std.ow* other)
    {
        return self;
    }

    internal static std.pv* ConvertAllocator(std.pv* self, std.pe* other)
    {
        return self;
    }

    internal static std.ps* ConvertAllocator(std.ps* self, std.ow* other)
    {
        return self;
    }

    /// <summary>
    /// Values in om nodes need no destruction, unlike oo nodes, whose Destroy calls grz.
    /// </summary>
    internal static void Destroy(std.om._Node* _Ptr)
    {
    }

    internal static void Construct(std.om._Node** _Ptr, std.om._Node** _Val)
    {
        if (_Ptr != null)
        {
            *_Ptr = *_Val;
        }
    }

    internal static std.pu* ConvertAllocator(std.pu* self, std.pe* other)
    {
        return self;
    }

    internal static void Destroy(std.oo._Node* _Ptr)
    {
        grz((std.qc*)((byte*)_Ptr + 12));
    }

    internal static void Construct(std.oo._Node** _Ptr, std.oo._Node** _Val)
    {
        if (_Ptr != null)
        {
            *_Ptr = *_Val;
        }
    }

    internal static std.PointerAllocator* ConvertAllocator(std.PointerAllocator* self, std.ow* other)
    {
        return self;
    }

    internal static std.PointerAllocator* ConvertAllocator(std.PointerAllocator* self, std.pe* other)
    {
        return self;
    }

    /// <summary>
    /// Destroys the value at byte 12 with grz, and also frees the node when bit 0 of _Flags is set.
    /// The address is returned either way, so with the bit clear the caller still owns the memory.
    /// </summary>
    internal static void* DeleteNode(std.oo._Node* _Pnode, uint _Flags)
    {
        grz((std.qc*)((byte*)_Pnode + 12));
        if ((_Flags & 1u) != 0u)
        {
            delete((void*)_Pnode);
        }
        return (void*)_Pnode;
    }

    internal static void NodeDestructor(std.oo._Node* _Pnode)
    {
        grz((std.qc*)((byte*)_Pnode + 12));
    }

    internal static void FreeProxy(std.qe* self)
    {
        delete((void*)*(int*)self);
    }

    /// <summary>
    /// Frees the buffer at offset 12 and clears the first, last and end words at 12, 16 and 20. The
    /// vector is then empty, and a second call deletes nothing.
    /// </summary>
    internal static void TidyVector(std.qd* self)
    {
        uint buffer = (uint)*(int*)((byte*)self + 12);
        if (buffer != 0u)
        {
            delete((void*)buffer);
        }
        *(int*)((byte*)self + 12) = 0;
        *(int*)((byte*)self + 16) = 0;
        *(int*)((byte*)self + 20) = 0;
    }

    internal static void FreeProxy(std.qf* self)
    {
        delete((void*)*(int*)self);
    }

    /// <summary>
    /// Elements need no destruction here; only the buffer is freed, later, by Deallocate.
    /// </summary>
    internal static void DestroyRange(std.qd* self, CSWFBitmapShape* _First, CSWFBitmapShape* _Last)
    {
    }

    internal static void Deallocate(std.qg* self, CSWFBitmapShape* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    internal static void DestroyRange(CSWFBitmapShape* _First, CSWFBitmapShape* _Last, std.qg* _Al)
    {
    }

    /// <summary>
    /// Releases the pointee stored at offset 12 of the count block: mlb runs on it and delete then
    /// frees it. A null pointer is skipped.
    /// </summary>
    internal static void DisposeCounted(boost.detail.qj* self)
    {
        std.BufferHeader* buffer = (std.BufferHeader*)*(int*)((byte*)self + 12);
        if (buffer != null)
        {
            mlb(buffer);
            delete((void*)buffer);
        }
    }

    /// <summary>
    /// No custom deleter is stored, so every type query gets null.
    /// </summary>
    internal static void* GetDeleter(boost.detail.qj* self, type_info* type)
    {
        return null;
    }

    internal static void CheckedDelete(std.BufferHeader* x)
    {
        if (x != null)
        {
            mlb(x);
            delete((void*)x);
        }
    }

    /// <summary>
    /// Returns the tag that selects the DestroyRange overload below; for this element type, the
    /// chosen overload does nothing.
    /// </summary>
    internal static std._Nonscalar_ptr_iterator_tag PointerCategory(CSWFBitmapShape** first, CSWFBitmapShape** last)
    {
        return default(std._Nonscalar_ptr_iterator_tag);
    }

    internal static void DestroyRange(CSWFBitmapShape* _First, CSWFBitmapShape* _Last, std.qg* _Al, std._Nonscalar_ptr_iterator_tag category)
    {
    }

    /// <summary>
    /// Runs mlb on the buffer, then frees it only when bit 0 of flags is set. For example, flags 1
    /// deletes the buffer, while flags 0 leaves the memory to the caller.
    /// </summary>
    internal static void* DeleteBuffer(std.BufferHeader* self, uint flags)
    {
        mlb(self);
        if ((flags & 1u) != 0u)
        {
            delete((void*)self);
        }
        return (void*)self;
    }

    internal static void Destroy(std.qg* self, CSWFBitmapShape* _Ptr)
    {
    }

    internal static void Destroy(CSWFBitmapShape* _Ptr)
    {
    }

    /// <summary>
    /// Placement forms: delete does nothing and new returns _Where unchanged, so construction
    /// happens in memory the caller already owns.
    /// </summary>
    internal static void delete(void* memory, void* place)
    {
    }

    internal static void* @new(uint size, void* _Where)
    {
        return _Where;
    }

    internal static ATL.IAtlStringMgr* GetStringManager()
    {
        return AfxGetStringManager();
    }

    /// <summary>
    /// Maps a Win32 code to an HRESULT. A value that is positive as a signed int keeps its low 16
    /// bits and has 0x80070000 ORed in, while 0 and values with the top bit already set pass
    /// through unchanged. For example, 5 becomes 0x80070005, which is negative as an int, and 0
    /// stays 0.
    /// </summary>
    internal static int HRESULT_FROM_WIN32(uint x)
    {
        uint result = (int)x > 0 ? (x & 65535u) | 2147942400u : x;
        return (int)result;
    }

    /// <summary>
    /// Applies the same mapping to GetLastError, so call it before any API that might change the
    /// last error.
    /// </summary>
    internal static int HresultFromLastError()
    {
        uint lastError = GetLastError();
        uint result = (int)lastError > 0 ? (lastError & 65535u) | 2147942400u : lastError;
        return (int)result;
    }

    /// <summary>
    /// Closes a nonzero handle and zeros the word, so a second call does nothing; zero is the only
    /// value treated as empty.
    /// </summary>
    internal static void CloseAtlHandle(ATL.CHandle* self)
    {
        uint handle = (uint)*(int*)self;
        if (handle != 0u)
        {
            CloseHandle(handle);
            *(int*)self = 0;
        }
    }

    /// <summary>
    /// Same steps as CloseAtlHandle.
    /// </summary>
    internal static void DestroyAtlHandle(ATL.CHandle* self)
    {
        uint handle = (uint)*(int*)self;
        if (handle != 0u)
        {
            CloseHandle(handle);
            *(int*)self = 0;
        }
    }

    /// <summary>
    /// Returns the address of the first byte, at offset 12. An empty stream, where the last pointer
    /// at 16 equals the first, goes to the invalid-parameter handler.
    /// </summary>
    internal static byte* StreamData(FSWFStream* self)
    {
        if (0u >= (uint)(*(int*)((byte*)self + 16) - *(int*)((byte*)self + 12)))
        {
            _invalid_parameter_noinfo();
        }
        return (byte*)*(int*)((byte*)self + 12);
    }

    /// <summary>
    /// Delegates to mmc on the FCTDoAction part.
    /// </summary>
    internal static void MyDoActionDestructor(FCTMyDoAction* self)
    {
        mmc((FCTDoAction*)self);
    }

    /// <summary>
    /// Sets up the string buffer at offset 44 with mli; MergingDataDestroy releases it with mlj, so
    /// the two calls must be paired.
    /// </summary>
    internal static DrasazoSWFMergingData* MergingDataInit(DrasazoSWFMergingData* self)
    {
        mli((ATL.StringBuffer*)((byte*)self + 44));
        return self;
    }

    internal static void MergingDataDestroy(DrasazoSWFMergingData* self)
    {
        mlj((ATL.StringBuffer*)((byte*)self + 44));
    }

    /// <summary>
    /// Bounds-checked access: any position at or past the size (the last pointer at 16 minus the
    /// first at 12) goes to the invalid-parameter handler. For example, size 10 accepts positions 0
    /// to 9.
    /// </summary>
    internal static byte* ElementAt(std.rt* self, uint _Pos)
    {
        if (_Pos >= (uint)(*(int*)((byte*)self + 16) - *(int*)((byte*)self + 12)))
        {
            _invalid_parameter_noinfo();
        }
        return (byte*)(*(int*)((byte*)self + 12) + (int)_Pos);
    }

    internal static void FreeProxy(std.ry* self)
    {
        delete((void*)*(int*)self);
    }

    internal static void FreeProxy(std.rz* self)
    {
        delete((void*)*(int*)self);
    }

    internal static void FreeProxy(std.sg* self)
    {
        delete((void*)*(int*)self);
    }

    internal static void FreeProxy(std.si* self)
    {
        delete((void*)*(int*)self);
    }

    /// <summary>
    /// The difference is in bytes, which equals the element count because each element is a single
    /// byte.
    /// </summary>
    internal static uint VectorSize(std.rt* self)
    {
        return (uint)(*(int*)((byte*)self + 16) - *(int*)((byte*)self + 12));
    }

    internal static void TidyVector(std.rt* self)
    {
        uint buffer = (uint)*(int*)((byte*)self + 12);
        if (buffer != 0u)
        {
            delete((void*)buffer);
        }
        *(int*)((byte*)self + 12) = 0;
        *(int*)((byte*)self + 16) = 0;
        *(int*)((byte*)self + 20) = 0;
    }

    internal static void FreeProxy(std.sk* self)
    {
        delete((void*)*(int*)self);
    }

    internal static void FreeProxy(std.sl* self)
    {
        delete((void*)*(int*)self);
    }

    [SpecialName]
    internal static std.sa* AssignAllocator(std.sa* self, std.sa* other)
    {
        return self;
    }

    internal static void DestroyRange(std.rt* self, byte* _First, byte* _Last)
    {
    }

    internal static void Deallocate(std.sn* self, byte* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// List nodes keep the next link at offset 0 and the previous link at 4.
    /// </summary>
    internal static std.si._Node** ListNodeNext(std.si._Node* _Pnode)
    {
        return (std.si._Node**)_Pnode;
    }

    internal static std.si._Node** ListNodePrev(std.si._Node* _Pnode)
    {
        return (std.si._Node**)((byte*)_Pnode + 4);
    }

    internal static void Deallocate(std.sq* self, std.si._Node* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    internal static void Destroy(std.sr* self, std.si._Node** _Ptr)
    {
    }

    internal static void Destroy(std.sq* self, std.si._Node* _Ptr)
    {
    }

    internal static void DestroyRange(byte* _First, byte* _Last, std.sn* _Al)
    {
    }

    internal static void Destroy(std.si._Node** _Ptr)
    {
    }

    internal static void Destroy(std.si._Node* _Ptr)
    {
    }

    /// <summary>
    /// Byte pointers get the scalar tag; the matching DestroyRange overload does nothing.
    /// </summary>
    internal static std._Scalar_ptr_iterator_tag PointerCategory(byte** first, byte** last)
    {
        return default(std._Scalar_ptr_iterator_tag);
    }

    internal static void DestroyRange(byte* _First, byte* _Last, std.sn* _Al, std._Scalar_ptr_iterator_tag category)
    {
    }

    internal static uint Md5F(uint x, uint y, uint z)
    {
        return (~x & z) | (x & y);
    }

    internal static uint Md5G(uint x, uint y, uint z)
    {
        return (~z & y) | (x & z);
    }

    internal static uint Md5H(uint x, uint y, uint z)
    {
        return x ^ y ^ z;
    }

    internal static uint Md5I(uint x, uint y, uint z)
    {
        return (~z | x) ^ y;
    }

    /// <summary>
    /// Rotates x left by n bits; for example, 0x80000001 rotated by 1 gives 0x00000003.
    /// </summary>
    internal static uint RotateLeft(uint x, uint n)
    {
        return (x >> (32 - (int)n)) | (x << (int)n);
    }

    /// <summary>
    /// One MD5 step: adds F(b, c, d), the message word x and the constant ac to *a, rotates the sum
    /// left by s, then adds b. F is written inline rather than called, with the same result.
    /// </summary>
    internal static void Md5FF(uint* a, uint b, uint c, uint d, uint x, uint s, uint ac)
    {
        *a += ((~b & d) | (b & c)) + x + ac;
        uint value = *a;
        *a = ((value >> (32 - (int)s)) | (value << (int)s)) + b;
    }

    /// <summary>
    /// Same step using G(b, c, d) in place of F.
    /// </summary>
    internal static void Md5GG(uint* a, uint b, uint c, uint d, uint x, uint s, uint ac)
    {
        *a += ((~d & c) | (b & d)) + x + ac;
        uint value = *a;
        *a = ((value >> (32 - (int)s)) | (value << (int)s)) + b;
    }

    /// <summary>
    /// Same step using H, the parity of b, c and d.
    /// </summary>
    internal static void Md5HH(uint* a, uint b, uint c, uint d, uint x, uint s, uint ac)
    {
        *a += (b ^ c ^ d) + x + ac;
        uint value = *a;
        *a = ((value >> (32 - (int)s)) | (value << (int)s)) + b;
    }

    /// <summary>
    /// Same step using I(b, c, d).
    /// </summary>
    internal static void Md5II(uint* a, uint b, uint c, uint d, uint x, uint s, uint ac)
    {
        *a += ((~d | b) ^ c) + x + ac;
        uint value = *a;
        *a = ((value >> (32 - (int)s)) | (value << (int)s)) + b;
    }

    /// <summary>
    /// Clears the two words at offsets 16 and 20, then sets the four state words to the standard
    /// MD5 starting values, 0x67452301, 0xefcdab89, 0x98badcfe and 0x10325476, written as signed
    /// ints.
    /// </summary>
    internal static void MD5_Init(MD5_CTX* context)
    {
        *(int*)((byte*)context + 20) = 0;
        *(int*)((byte*)context + 16) = 0;
        *(int*)context = 1732584193;
        *(int*)((byte*)context + 4) = -271733879;
        *(int*)((byte*)context + 8) = -1732584194;
        *(int*)((byte*)context + 12) = 271733878;
    }

    /// <summary>
    /// Copies the words' bytes into output in memory order. The loop runs ((len - 1) &gt;&gt; 2) +
    /// 1 times at four bytes per pass, so len 16 gives 4 passes, and len 0 writes nothing.
    /// </summary>
    internal static void Md5Encode(byte* output, uint* input, uint len)
    {
        if (len > 0u)
        {
            byte* source = (byte*)input;
            byte* target = output;
            uint count = ((len - 1u) >> 2) + 1u;
            do
            {
                target[0] = source[0];
                target[1] = source[1];
                target[2] = source[2];
                target[3] = source[3];
                source += 4;
                target += 4;
                count--;
            }
            while (count > 0u);
        }
    }

    /// <summary>
    /// Builds each word little-endian from four bytes, least significant first; for example, bytes
    /// 01 02 03 04 give 0x04030201. The pass count rounds the same way as in Md5Encode, so len 64
    /// yields 16 words.
    /// </summary>
    internal static void Md5Decode(uint* output, byte* input, uint len)
    {
        if (len > 0u)
        {
            byte* source = input;
            uint* target = output;
            uint count = ((len - 1u) >> 2) + 1u;
            do
            {
                *target = (uint)(((source[3] << 8 | source[2]) << 8 | source[1]) << 8 | source[0]);
                target++;
                source += 4;
                count--;
            }
            while (count > 0u);
        }
    }
}
