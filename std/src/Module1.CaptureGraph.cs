/*
 * Helpers that read and write fields of unmanaged structures at fixed byte offsets. The COM holder
 * routines keep one interface pointer in the first four bytes: reset routines zero it, assign
 * routines pass changes to AtlComPtrAssign, and comparison routines test it against a given
 * pointer. Points and sizes are two ints and rectangles are four ints, while the SWF routines hand
 * a rectangle, header or matrix plus an iterator to external readers. The container routines share
 * one vector layout of 12-byte CSWFBitmapShape elements, with first, last and end pointers at
 * offsets 12, 16 and 20, and report misuse through _invalid_parameter_noinfo.
 */
using System;
using System.Runtime.InteropServices;
using ObsaDex.Encoder.MP4;

internal partial class Module1 {
	/// <summary>
	/// Tests only the first four bytes of the handle as an int, so any nonzero value there counts
	/// as a live handle.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNullHandle(boost.ComHandle* handle)
	{
		return *(int*)handle == 0;
	}

	/// <summary>
	/// Returns whatever lpq returns, with the arguments passed in reverse order, rect first.
	/// ReadRectFromIterator makes the same call but returns the rect instead of the iterator.
	/// </summary>
	internal static unsafe SWFParse.ISWFIterator* ReadRect(SWFParse.ISWFIterator* iterator, SWFParse.SWFRect* rect)
	{
		return lpq(rect, iterator);
	}

	/// <summary>
	/// Same shape as ReadRect but goes through lpr, and passes lpr's iterator result through
	/// unchanged.
	/// </summary>
	internal static unsafe SWFParse.ISWFIterator* ReadRectBuffered(SWFParse.ISWFIterator* iterator, SWFParse.SWFRect* rect)
	{
		return lpr(rect, iterator);
	}

	/// <summary>
	/// Goes through lps with the header first. ReadHeaderRaw makes the same kind of call through
	/// lpt.
	/// </summary>
	internal static unsafe SWFParse.ISWFIterator* ReadHeader(SWFParse.ISWFIterator* iterator, SWFParse.SWFHeader* header)
	{
		return lps(header, iterator);
	}

	internal static unsafe SWFParse.ISWFIterator* ReadTagCallback(SWFParse.ISWFIterator* iterator, SWFParse.SWFTagCallback* callback)
	{
		return lqd(callback, iterator);
	}

	internal static unsafe SWFParse.ISWFIterator* ReadHeaderRaw(SWFParse.ISWFIterator* iterator, SWFParse.SWFHeader* header)
	{
		return lpt(header, iterator);
	}

	internal static unsafe void FreeBuffer(byte* buffer)
	{
		mld((void*)buffer);
	}

	/// <summary>
	/// Writes cx at offset 0 and cy at offset 4 and returns the same pointer so calls can be
	/// chained. InitSize(s, 640, 480) leaves the two ints 640 and 480.
	/// </summary>
	internal static unsafe CSize* InitSize(CSize* size, int initCX, int initCY)
	{
		*(int*)size = initCX;
		*(int*)((nint)size + 4) = initCY;
		return size;
	}

	internal static unsafe int MessageBox(HWND__* hWnd, char* lpText, char* lpCaption, uint uType)
	{
		return MessageBoxW(hWnd, lpText, lpCaption, uType);
	}

	internal static unsafe void HandleMp4Result(MP4Encoder* encoder, int hr)
	{
	}

	/// <summary>
	/// Zeroes the stored pointer without releasing it, so an interface held before this call is not
	/// released here. Every Reset routine below follows the same rule.
	/// </summary>
	internal static unsafe ATL.ComPointerHolder* ResetComPointer(ATL.ComPointerHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	/// <summary>
	/// Skips AtlComPtrAssign when the holder already contains lp, so assigning a pointer to itself
	/// changes no reference count. Otherwise the ATL helper takes a reference on lp, releases the
	/// old pointer, stores lp and returns it.
	/// </summary>
	internal static unsafe ICaptureGraphBuilder2* AssignCaptureBuilder(ATL.ComPointerHolder* holder, ICaptureGraphBuilder2* lp)
	{
		ICaptureGraphBuilder2* current = *(ICaptureGraphBuilder2**)holder;
		if (current != lp) {
			return (ICaptureGraphBuilder2*)AtlComPtrAssign((IUnknown**)holder, (IUnknown*)lp);
		}
		return current;
	}

	/// <summary>
	/// Reads the same first field as GetCaptureBuilderRaw, which only gives that field a different
	/// pointer type.
	/// </summary>
	internal static unsafe ICaptureGraphBuilder2* GetCaptureBuilder(ATL.CaptureBuilderHolder* holder)
	{
		return *(ICaptureGraphBuilder2**)holder;
	}

	internal static unsafe ATL.GraphPointerHolder* GetCaptureBuilderRaw(ATL.CaptureBuilderHolder* holder)
	{
		return *(ATL.GraphPointerHolder**)holder;
	}

	internal static unsafe ATL.MediaControlHolder* ResetMediaControl(ATL.MediaControlHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	internal static unsafe IMediaControl* AssignMediaControl(ATL.MediaControlHolder* holder, IMediaControl* lp)
	{
		IMediaControl* current = *(IMediaControl**)holder;
		if (current != lp) {
			return (IMediaControl*)AtlComPtrAssign((IUnknown**)holder, (IUnknown*)lp);
		}
		return current;
	}

	/// <summary>
	/// Reads the source pointer out of lp before comparing it with the current one, so copying a
	/// holder onto itself does nothing.
	/// </summary>
	internal static unsafe IMediaControl* AssignMediaControl(ATL.MediaControlHolder* holder, ATL.MediaControlHolder* lp)
	{
		IMediaControl* source = *(IMediaControl**)lp;
		IMediaControl* current = *(IMediaControl**)holder;
		if (current != source) {
			return (IMediaControl*)AtlComPtrAssign((IUnknown**)holder, (IUnknown*)source);
		}
		return current;
	}

	/// <summary>
	/// Reinterprets the holder's first field as a pointer to a ref-holder type, and reads nothing
	/// beyond that field.
	/// </summary>
	internal static unsafe ATL.MediaControlRefHolder* GetMediaControlHolder(ATL.MediaControlPointerHolder* holder)
	{
		return *(ATL.MediaControlRefHolder**)holder;
	}

	internal static unsafe ATL.BaseFilterHolder* ResetBaseFilter(ATL.BaseFilterHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	internal static unsafe IBaseFilter* AssignBaseFilter(ATL.BaseFilterHolder* holder, IBaseFilter* lp)
	{
		IBaseFilter* current = *(IBaseFilter**)holder;
		if (current != lp) {
			return (IBaseFilter*)AtlComPtrAssign((IUnknown**)holder, (IUnknown*)lp);
		}
		return current;
	}

	internal static unsafe IBaseFilter* GetBaseFilter(ATL.BaseFilterPointerHolder* holder)
	{
		return *(IBaseFilter**)holder;
	}

	/// <summary>
	/// Returns the holder's own address typed as IBaseFilter**, unlike GetBaseFilter, which returns
	/// the stored value. Writing through this address replaces the field without releasing the
	/// pointer held before.
	/// </summary>
	internal static unsafe IBaseFilter** GetBaseFilterAddress(ATL.BaseFilterPointerHolder* holder)
	{
		return (IBaseFilter**)holder;
	}

	internal static unsafe ATL.PushSourceHolder* ResetPushSource(ATL.PushSourceHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	internal static unsafe IPushSource* AssignPushSource(ATL.PushSourceHolder* holder, IPushSource* lp)
	{
		IPushSource* current = *(IPushSource**)holder;
		if (current != lp) {
			return (IPushSource*)AtlComPtrAssign((IUnknown**)holder, (IUnknown*)lp);
		}
		return current;
	}

	internal static unsafe IPushSource** GetPushSourceAddress(ATL.PushSourcePointerHolder* holder)
	{
		return (IPushSource**)holder;
	}

	internal static unsafe ATL.PushSourceRefHolder* GetPushSourceHolder(ATL.PushSourcePointerHolder* holder)
	{
		return *(ATL.PushSourceRefHolder**)holder;
	}

	internal static unsafe ATL.MediaEventHolder* ResetMediaEvent(ATL.MediaEventHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	/// <summary>
	/// Reads the source out of lp first, as the MediaControl overload does, so self-assignment
	/// leaves reference counts alone.
	/// </summary>
	internal static unsafe IMediaEventEx* AssignMediaEvent(ATL.MediaEventHolder* holder, ATL.MediaEventHolder* lp)
	{
		IMediaEventEx* source = *(IMediaEventEx**)lp;
		IMediaEventEx* current = *(IMediaEventEx**)holder;
		if (current != source) {
			return (IMediaEventEx*)AtlComPtrAssign((IUnknown**)holder, (IUnknown*)source);
		}
		return current;
	}

	internal static unsafe ATL.MediaEventRefHolder* GetMediaEventHolder(ATL.MediaEventExPointerHolder* holder)
	{
		return *(ATL.MediaEventRefHolder**)holder;
	}

	internal static unsafe ATL.GraphBuilderHolder* ResetGraphBuilder(ATL.GraphBuilderHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	internal static unsafe IGraphBuilder* GetGraphBuilder(ATL.GraphBuilderPointerHolder* holder)
	{
		return *(IGraphBuilder**)holder;
	}

	internal static unsafe IGraphBuilder** GetGraphBuilderAddress(ATL.GraphBuilderPointerHolder* holder)
	{
		return (IGraphBuilder**)holder;
	}

	internal static unsafe ATL.GraphBuilderRefHolder* GetGraphBuilderHolder(ATL.GraphBuilderPointerHolder* holder)
	{
		return *(ATL.GraphBuilderRefHolder**)holder;
	}

	internal static unsafe ATL.HolderRefHolder* GetHolderPointer(ATL.HolderPointerHolder* holder)
	{
		return *(ATL.HolderRefHolder**)holder;
	}

	internal static unsafe ATL.PinHolder* ResetPin(ATL.PinHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	internal static unsafe IPin* GetPin(ATL.PinPointerHolder* holder)
	{
		return *(IPin**)holder;
	}

	internal static unsafe IPin** GetPinAddress(ATL.PinPointerHolder* holder)
	{
		return (IPin**)holder;
	}

	internal static unsafe ATL.PinRefHolder* GetPinHolder(ATL.PinPointerHolder* holder)
	{
		return *(ATL.PinRefHolder**)holder;
	}

	internal static unsafe ATL.ClassFactoryHolder* ResetClassFactory(ATL.ClassFactoryHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	internal static unsafe IClassFactory** GetClassFactoryAddress(ATL.ClassFactoryPointerHolder* holder)
	{
		return (IClassFactory**)holder;
	}

	internal static unsafe ATL.ClassFactoryRefHolder* GetClassFactoryHolder(ATL.ClassFactoryPointerHolder* holder)
	{
		return *(ATL.ClassFactoryRefHolder**)holder;
	}

	internal static unsafe ATL.UnknownRefHolder* GetUnknownHolder(ATL.UnknownHolder* holder)
	{
		return *(ATL.UnknownRefHolder**)holder;
	}

	internal static unsafe ATL.CaptureBuilderHolder* ResetCaptureBuilder(ATL.CaptureBuilderHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	/// <summary>
	/// Compares raw pointers only, with no QueryInterface, so two different interface pointers to
	/// one object compare unequal.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotCaptureBuilder(ATL.CaptureBuilderHolder* holder, ICaptureGraphBuilder2* pT)
	{
		return *(ICaptureGraphBuilder2**)holder != pT;
	}

	internal static unsafe ATL.MediaControlPointerHolder* ResetMediaControlHolder(ATL.MediaControlPointerHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	internal static unsafe IMediaControl* GetMediaControl(ATL.MediaControlPointerHolder* holder)
	{
		return *(IMediaControl**)holder;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotMediaControl(ATL.MediaControlPointerHolder* holder, IMediaControl* pT)
	{
		return *(IMediaControl**)holder != pT;
	}

	internal static unsafe ATL.BaseFilterPointerHolder* ResetBaseFilterHolder(ATL.BaseFilterPointerHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotBaseFilter(ATL.BaseFilterPointerHolder* holder, IBaseFilter* pT)
	{
		return *(IBaseFilter**)holder != pT;
	}

	internal static unsafe ATL.PushSourcePointerHolder* ResetPushSourceHolder(ATL.PushSourcePointerHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	internal static unsafe IPushSource* GetPushSource(ATL.PushSourcePointerHolder* holder)
	{
		return *(IPushSource**)holder;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotPushSource(ATL.PushSourcePointerHolder* holder, IPushSource* pT)
	{
		return *(IPushSource**)holder != pT;
	}

	internal static unsafe ATL.MediaEventExHolder* ResetMediaEventExHolder(ATL.MediaEventExHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	internal static unsafe IMediaEventEx* GetMediaEventEx(ATL.MediaEventExPointerHolder* holder)
	{
		return *(IMediaEventEx**)holder;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotMediaEventEx(ATL.MediaEventExPointerHolder* holder, IMediaEventEx* pT)
	{
		return *(IMediaEventEx**)holder != pT;
	}

	internal static unsafe ATL.GraphBuilderPointerHolder* ResetGraphBuilderHolder(ATL.GraphBuilderPointerHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	internal static unsafe ATL.BaseHolder* ResetHolder(ATL.BaseHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	internal static unsafe ATL.PinPointerHolder* ResetPinHolder(ATL.PinPointerHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	internal static unsafe ATL.ClassFactoryPointerHolder* ResetClassFactoryHolder(ATL.ClassFactoryPointerHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	internal static unsafe ATL.CHolder* ResetCHolder(ATL.CHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	/// <summary>
	/// Treats the byte at offset 4 as a flag, so any nonzero byte counts as true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsSentryOpen(std.bg.sentry* sentry)
	{
		return *(byte*)((nint)sentry + 4) != 0;
	}

	/// <summary>
	/// Each Is routine is the exact negation of the matching IsNot routine above.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsCaptureBuilder(ATL.CaptureBuilderHolder* holder, ICaptureGraphBuilder2* pT)
	{
		return *(ICaptureGraphBuilder2**)holder == pT;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsMediaControl(ATL.MediaControlPointerHolder* holder, IMediaControl* pT)
	{
		return *(IMediaControl**)holder == pT;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsBaseFilter(ATL.BaseFilterPointerHolder* holder, IBaseFilter* pT)
	{
		return *(IBaseFilter**)holder == pT;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsPushSource(ATL.PushSourcePointerHolder* holder, IPushSource* pT)
	{
		return *(IPushSource**)holder == pT;
	}

	internal static unsafe ATL.MediaEventExPointerHolder* ResetMediaEventEx(ATL.MediaEventExPointerHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsMediaEventEx(ATL.MediaEventExPointerHolder* holder, IMediaEventEx* pT)
	{
		return *(IMediaEventEx**)holder == pT;
	}

	internal static unsafe ATL.HolderPointerHolder* ResetHolderPointer(ATL.HolderPointerHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	internal static unsafe ATL.UnknownHolder* ResetUnknownHolder(ATL.UnknownHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	/// <summary>
	/// Writes the type tag into the first two bytes and the int at offset 8 without calling
	/// VariantClear, so earlier content is overwritten as is and other bytes are left untouched.
	/// SetVariant(v, 5, vtSrc) leaves vtSrc at offset 0 and 5 at offset 8.
	/// </summary>
	internal static unsafe ATL.CComVariant* SetVariant(ATL.CComVariant* variant, int nSrc, ushort vtSrc)
	{
		*(ushort*)variant = vtSrc;
		*(int*)((nint)variant + 8) = nSrc;
		return variant;
	}

	/// <summary>
	/// VariantInit sets the type to VT_EMPTY without freeing anything, so it suits uninitialised
	/// storage. ClearVariant frees held content and returns VariantClear's HRESULT.
	/// </summary>
	internal static unsafe ATL.CComVariant* InitVariant(ATL.CComVariant* variant)
	{
		VariantInit((tagVARIANT*)variant);
		return variant;
	}

	internal static unsafe int ClearVariant(ATL.CComVariant* variant)
	{
		return VariantClear((tagVARIANT*)variant);
	}

	/// <summary>
	/// Same call as ClearVariant, but the HRESULT is dropped, so a failed clear goes unnoticed by
	/// the caller.
	/// </summary>
	internal static unsafe void ClearVariantVoid(ATL.CComVariant* variant)
	{
		VariantClear((tagVARIANT*)variant);
	}

	/// <summary>
	/// QPoint and QSize are read as two ints, with x or width at offset 0 and y or height at offset
	/// 4.
	/// </summary>
	internal static unsafe int GetPointX(QPoint* point)
	{
		return *(int*)point;
	}

	internal static unsafe int GetPointY(QPoint* point)
	{
		return *(int*)((nint)point + 4);
	}

	/// <summary>
	/// Rounds halves upward by flooring x + 0.5, so 2.5 gives 3, -2.5 gives -2 and -2.6 gives -3.
	/// </summary>
	internal static int qRound(double x)
	{
		return (int)Math.Floor(x + 0.5);
	}

	/// <summary>
	/// Compares the pointed-to values but returns one of the pointers. A tie returns _Left, because
	/// only a strictly smaller right value wins.
	/// </summary>
	internal static unsafe int* MinPointer(int* _Left, int* _Right)
	{
		int* result;
		if (*_Right < *_Left) {
			result = _Right;
		} else {
			result = _Left;
		}
		return result;
	}

	/// <summary>
	/// A tie also returns _Left here, since _Right is chosen only when it is strictly greater. With
	/// both values 4, both routines hand back _Left.
	/// </summary>
	internal static unsafe int* MaxPointer(int* _Left, int* _Right)
	{
		int* result;
		if (*_Left < *_Right) {
			result = _Right;
		} else {
			result = _Left;
		}
		return result;
	}

	/// <summary>
	/// Returns the data pointer stored in the array's first field, the same pointer the other
	/// byte-array helpers pass to their callees.
	/// </summary>
	internal static unsafe std.BufferHeader* GetByteArrayData(QByteArray* array)
	{
		return *(std.BufferHeader**)array;
	}

	/// <summary>
	/// Runs gms on the target before reading its data pointer, so mqc receives the pointer as it
	/// stands after gms. The other array's pointer is passed unchanged, and the target is returned
	/// for chaining.
	/// </summary>
	internal static unsafe QByteArray* AppendByteArray(QByteArray* target, QByteArray* other)
	{
		gms((ArrayHeader*)target);
		mqc(*(std.BufferHeader**)target, *(std.BufferHeader**)other);
		return target;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ByteArrayContains(QByteArray* array, sbyte* str)
	{
		return mpm(*(std.BufferHeader**)array, str);
	}

	/// <summary>
	/// Truncates the result of mry to int with a cast.
	/// </summary>
	internal static unsafe int GetByteArrayLength(QByteArray* array)
	{
		return (int)mry(*(std.BufferHeader**)array);
	}

	internal static unsafe int GetSizeWidth(QSize* size)
	{
		return *(int*)size;
	}

	internal static unsafe int GetSizeHeight(QSize* size)
	{
		return *(int*)((nint)size + 4);
	}

	/// <summary>
	/// Adds component-wise into result, so point (10, 20) plus size (3, 4) gives (13, 24). x and y
	/// sit at different offsets and each is read before the matching write, so result may be the
	/// same object as point or sz.
	/// </summary>
	internal static unsafe QPoint* OffsetPointBySize(QPoint* point, QPoint* result, QSize* sz)
	{
		*(int*)result = *(int*)sz + *(int*)point;
		*(int*)((nint)result + 4) = *(int*)((nint)sz + 4) + *(int*)((nint)point + 4);
		return result;
	}

	/// <summary>
	/// Subtracts p from point component-wise, so (10, 20) minus (3, 4) gives (7, 16).
	/// </summary>
	internal static unsafe QPoint* SubtractPoints(QPoint* point, QPoint* result, QPoint* p)
	{
		*(int*)result = *(int*)point - *(int*)p;
		*(int*)((nint)result + 4) = *(int*)((nint)point + 4) - *(int*)((nint)p + 4);
		return result;
	}

	/// <summary>
	/// Reads four ints at offsets 0, 4, 8 and 12, and requires the first two to be strictly below
	/// the last two. (0, 0, 10, 5) passes, while (0, 0, 0, 5) fails because 0 is not below 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsRectValid(QRect* rect)
	{
		return *(int*)rect < *(int*)((nint)rect + 8) && *(int*)((nint)rect + 4) < *(int*)((nint)rect + 12);
	}

	/// <summary>
	/// Width is the int at offset 8 minus the one at 0, and height is the int at 12 minus the one
	/// at 4, so (2, 3, 12, 8) gives 10 by 5. Nothing adds 1, and a rect that fails IsRectValid
	/// gives zero or negative values.
	/// </summary>
	internal static unsafe QSize* GetRectSize(QRect* rect, QSize* size)
	{
		*(int*)size = *(int*)((nint)rect + 8) - *(int*)rect;
		*(int*)((nint)size + 4) = *(int*)((nint)rect + 12) - *(int*)((nint)rect + 4);
		return size;
	}

	/// <summary>
	/// SWFRect uses a different layout from QRect: the width pair is at offsets 0 and 4 and the
	/// height pair at 8 and 12. The difference is divided by 20 in double precision, so 0 and 11000
	/// give 550.0, and a difference of 15 gives 0.75 with no truncation.
	/// </summary>
	internal static unsafe double GetRectWidth(SWFParse.SWFRect* rect)
	{
		return (*(int*)((nint)rect + 4) - *(int*)rect) / 20d;
	}

	internal static unsafe double GetRectHeight(SWFParse.SWFRect* rect)
	{
		return (*(int*)((nint)rect + 12) - *(int*)((nint)rect + 8)) / 20d;
	}

	/// <summary>
	/// Sets the four ints at offsets 0 to 12 to 65536 and the ints at 16 and 20 to zero,
	/// overwriting every field whatever it held before.
	/// </summary>
	internal static unsafe SWFParse.SWFMatrix* ResetIdentityMatrix(SWFParse.SWFMatrix* matrix)
	{
		*(int*)((nint)matrix + 12) = 65536;
		*(int*)((nint)matrix + 8) = 65536;
		*(int*)((nint)matrix + 4) = 65536;
		*(int*)matrix = 65536;
		*(int*)((nint)matrix + 20) = 0;
		*(int*)((nint)matrix + 16) = 0;
		return matrix;
	}

	/// <summary>
	/// Reads the single byte at offset 196 of the movie object, and any nonzero value yields true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsMovieCompressed(CParseMovieSWF* movie)
	{
		return *(byte*)((nint)movie + 196) != 0;
	}

	/// <summary>
	/// Widens _pos to a 64-bit field at offset 8, so bytes 4 to 7 are never written here. _code and
	/// _len follow at offsets 16 and 20.
	/// </summary>
	internal static unsafe CSWFBitmapCharacter* InitBitmapCharacter(CSWFBitmapCharacter* character, int _id, int _pos, int _code, int _len)
	{
		*(int*)character = _id;
		*(long*)((nint)character + 8) = _pos;
		*(int*)((nint)character + 16) = _code;
		*(int*)((nint)character + 20) = _len;
		return character;
	}

	/// <summary>
	/// Zeroes only the ints at offsets 4 and 8, so the first int keeps whatever it held.
	/// </summary>
	internal static unsafe CSWFBitmapShape* ResetBitmapShape(CSWFBitmapShape* shape)
	{
		*(int*)((nint)shape + 4) = 0;
		*(int*)((nint)shape + 8) = 0;
		return shape;
	}

	internal static unsafe std.BufferHeader* GetNcData(boost.SmartRef* reference)
	{
		return *(std.BufferHeader**)reference;
	}

	/// <summary>
	/// Returns the raw Bitmap pointer from the first field, as GetNcData does for its holder,
	/// without touching any reference count.
	/// </summary>
	internal static unsafe Gdiplus.Bitmap* GetNxBitmap(boost.nx* bitmapHolder)
	{
		return *(Gdiplus.Bitmap**)bitmapHolder;
	}

	/// <summary>
	/// Counts elements as (last - first) / 12, the bytes between the pointers at offsets 12 and 16
	/// divided by the element size. First 1000 and last 1036 give 3, and equal pointers give 0.
	/// </summary>
	internal static unsafe uint GetVectorCount(std.qd* vector)
	{
		return (uint)((*(int*)((nint)vector + 16) - *(int*)((nint)vector + 12)) / 12);
	}

	/// <summary>
	/// Uses the same count as GetVectorCount for the bounds check. A position at or past that count
	/// goes to _invalid_parameter_noinfo, and the returned address is first + _Pos * 12.
	/// </summary>
	internal static unsafe CSWFBitmapShape* GetVectorItemAt(std.qd* vector, uint _Pos)
	{
		if (_Pos >= (uint)((*(int*)((nint)vector + 16) - *(int*)((nint)vector + 12)) / 12)) {
			_invalid_parameter_noinfo();
		}
		return (CSWFBitmapShape*)(*(byte**)((nint)vector + 12) + _Pos * 12u);
	}

	/// <summary>
	/// Points 16 bytes into an om node, as GetNodeValueRef does, while the oo node helpers use
	/// offset 12.
	/// </summary>
	internal static unsafe int* GetNodeValuePtr(std.om._Node* _Pnode)
	{
		return (int*)((nint)_Pnode + 16);
	}

	/// <summary>
	/// Calls lyw to find the node first and stores it at offset 4 of the result. The owner field at
	/// offset 0 stays 0 until the null check on map has run, and then takes the map's first int.
	/// </summary>
	internal static unsafe std.mx.iterator* FindIteratorByKey(std.mx* map, std.mx.iterator* result, int* _Keyval)
	{
		std.om._Node* node = lyw(map, _Keyval);
		*(int*)result = 0;
		*(std.om._Node**)((nint)result + 4) = node;
		if (map == null) {
			_invalid_parameter_noinfo();
		}
		*(int*)result = *(int*)map;
		return result;
	}

	/// <summary>
	/// Ignores the comparer and compares only the pointed-to ints, strictly, so equal values give
	/// false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool LessThanPointers(std.na* comparer, int* _Left, int* _Right)
	{
		return *_Left < *_Right;
	}

	internal static unsafe int* GetNodeKeyPtr(std.oo._Node* _Pnode)
	{
		return (int*)((nint)_Pnode + 12);
	}

	/// <summary>
	/// Takes the same steps as FindIteratorByKey, but gets the node from lzb and fills the my
	/// iterator type.
	/// </summary>
	internal static unsafe std.my.iterator* FindIteratorByKeyMy(std.my* map, std.my.iterator* result, int* _Keyval)
	{
		std.oo._Node* node = lzb(map, _Keyval);
		*(int*)result = 0;
		*(std.oo._Node**)((nint)result + 4) = node;
		if (map == null) {
			_invalid_parameter_noinfo();
		}
		*(int*)result = *(int*)map;
		return result;
	}

	/// <summary>
	/// Exchanges only the stored Bitmap pointers, so each holder ends up with the other's pointer
	/// and no bitmap is copied or freed.
	/// </summary>
	internal static unsafe void SwapBitmaps(boost.nx* left, boost.nx* right)
	{
		Gdiplus.Bitmap* temp = *(Gdiplus.Bitmap**)right;
		*(Gdiplus.Bitmap**)right = *(Gdiplus.Bitmap**)left;
		*(Gdiplus.Bitmap**)left = temp;
	}

	/// <summary>
	/// Measures from first to the end pointer at offset 20 rather than to last, and returns 0 when
	/// first is null. After AllocateVector(v, 4), GetVectorCount gives 0 and this gives 4.
	/// </summary>
	internal static unsafe uint GetVectorSize(std.qd* vector)
	{
		uint first = *(uint*)((nint)vector + 12);
		int count;
		if (first == 0u) {
			count = 0;
		} else {
			count = (*(int*)((nint)vector + 20) - (int)first) / 12;
		}
		return (uint)count;
	}

	/// <summary>
	/// Positions the iterator at the last pointer, offset 16, which is one element past the final
	/// stored element by the count rule above. It checks first &lt;= last and copies the vector's
	/// first field in as the owner.
	/// </summary>
	internal static unsafe std.brz* GetVectorLastIterator(std.qd* vector, std.brz* iterator)
	{
		CSWFBitmapShape* last = *(CSWFBitmapShape**)((nint)vector + 16);
		*(int*)iterator = 0;
		if (!(*(CSWFBitmapShape**)((nint)vector + 12) <= last)) {
			_invalid_parameter_noinfo();
		}
		*(int*)iterator = *(int*)vector;
		*(CSWFBitmapShape**)((nint)iterator + 4) = last;
		return iterator;
	}

	/// <summary>
	/// Puts the int key at offset 0 and has lyi fill the vector part at offset 4 from _Val2.
	/// CopyPair takes the same steps from another pair.
	/// </summary>
	internal static unsafe std.qc* ConstructPairFromValues(std.qc* pair, int* _Val1, std.qd* _Val2)
	{
		*(int*)pair = *_Val1;
		lyi((std.qd*)((nint)pair + 4), _Val2);
		return pair;
	}

	internal static unsafe std.bry* GetNodeValueRef(std.om._Node* _Pnode)
	{
		return (std.bry*)((nint)_Pnode + 16);
	}

	/// <summary>
	/// Reads the uint at offset 28, as GetMapSizeMy does for the my map type.
	/// </summary>
	internal static unsafe uint GetMapSize(std.mx* map)
	{
		return *(uint*)((nint)map + 28);
	}

	internal static unsafe int* GetValuePtr(std.bry* _Val)
	{
		return (int*)_Val;
	}

	internal static unsafe std.qc* GetNodeKeyRef(std.oo._Node* _Pnode)
	{
		return (std.qc*)((nint)_Pnode + 12);
	}

	internal static unsafe uint GetMapSizeMy(std.my* map)
	{
		return *(uint*)((nint)map + 28);
	}

	internal static unsafe int* GetKeyPtr(std.qc* _Val)
	{
		return (int*)_Val;
	}

	internal static unsafe std.brz* GetVectorBeginIterator(std.qd* vector, std.brz* iterator)
	{
		CSWFBitmapShape* first = *(CSWFBitmapShape**)((nint)vector + 12);
		*(int*)iterator = 0;
		if (!(first <= *(CSWFBitmapShape**)((nint)vector + 16))) {
			_invalid_parameter_noinfo();
		}
		*(int*)iterator = *(int*)vector;
		*(CSWFBitmapShape**)((nint)iterator + 4) = first;
		return iterator;
	}

	/// <summary>
	/// Clears first, last and end before anything else, so a zero capacity returns false and leaves
	/// an empty, unallocated vector. 357913941 times 12 is 4294967292, the largest multiple of 12
	/// in 32 bits, so larger capacities go to lzu before the byte size could wrap. lzw allocates
	/// using the allocator at offset 8, first and last both point at the storage, and end lies
	/// capacity * 12 bytes further, 48 for a capacity of 4.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AllocateVector(std.qd* vector, uint _Capacity)
	{
		*(int*)((nint)vector + 12) = 0;
		*(int*)((nint)vector + 16) = 0;
		*(int*)((nint)vector + 20) = 0;
		if (_Capacity == 0u) {
			return false;
		}
		if (357913941u < _Capacity) {
			lzu();
		}
		CSWFBitmapShape* storage = lzw((std.qg*)((nint)vector + 8), _Capacity);
		*(CSWFBitmapShape**)((nint)vector + 12) = storage;
		*(CSWFBitmapShape**)((nint)vector + 16) = storage;
		*(byte**)((nint)vector + 20) = (byte*)storage + _Capacity * 12u;
		return true;
	}

	internal static unsafe std.qe* AllocateAuxContainer(std.qe* owner, std.qg* _Al)
	{
		void* memory = @new(4u);
		std._Aux_cont* auxContainer = null;
		std._Aux_cont* allocated = (std._Aux_cont*)memory;
		bool constructed = false;
		try {
			if (memory != null) {
				*(std.qe**)memory = owner;
				auxContainer = (std._Aux_cont*)memory;
			}
			constructed = true;
		} finally {
			if (!constructed) {
				delete((void*)allocated, memory);
			}
		}
		*(std._Aux_cont**)owner = auxContainer;
		return owner;
	}

	/// <summary>
	/// Returns the first argument unchanged, as CopyAllocator and ReturnPr do; the other argument
	/// is never read.
	/// </summary>
	internal static unsafe std.qg* GetAllocator(std.qg* allocator)
	{
		return allocator;
	}

	internal static unsafe std.qg* CopyAllocator(std.qg* allocator, std.qg* other)
	{
		return allocator;
	}

	/// <summary>
	/// Zeroes both the owner field and the node pointer, leaving an iterator tied to no container.
	/// </summary>
	internal static unsafe std.mx.const_iterator* ResetConstIterator(std.mx.const_iterator* iterator)
	{
		*(int*)iterator = 0;
		*(int*)((nint)iterator + 4) = 0;
		return iterator;
	}

	/// <summary>
	/// Advances through lzy and returns the same iterator. IncrementIterator routes the mutable
	/// iterator type through the same call.
	/// </summary>
	internal static unsafe std.mx.const_iterator* IncrementConstIterator(std.mx.const_iterator* iterator)
	{
		lzy(iterator);
		return iterator;
	}

	internal static unsafe std.my.const_iterator* ResetConstIteratorMy(std.my.const_iterator* iterator)
	{
		*(int*)iterator = 0;
		*(int*)((nint)iterator + 4) = 0;
		return iterator;
	}

	/// <summary>
	/// Advances through maa, the my counterpart of lzy, which IncrementIteratorMy also uses.
	/// </summary>
	internal static unsafe std.my.const_iterator* IncrementConstIteratorMy(std.my.const_iterator* iterator)
	{
		maa(iterator);
		return iterator;
	}

	/// <summary>
	/// Accepts any _Ptr from first to last inclusive, so the past-the-end position is valid. A null
	/// _Pvector or a pointer outside that span goes to _invalid_parameter_noinfo before the fields
	/// are filled.
	/// </summary>
	internal static unsafe std.brz* InitIteratorAt(std.brz* iterator, CSWFBitmapShape* _Ptr, std._Container_base_aux* _Pvector)
	{
		*(int*)iterator = 0;
		if (_Pvector == null || *(CSWFBitmapShape**)((nint)_Pvector + 12) > _Ptr || !(_Ptr <= *(CSWFBitmapShape**)((nint)_Pvector + 16))) {
			_invalid_parameter_noinfo();
		}
		*(int*)iterator = *(int*)_Pvector;
		*(CSWFBitmapShape**)((nint)iterator + 4) = _Ptr;
		return iterator;
	}

	/// <summary>
	/// Passes the negated offset to mak, so OffsetIterator(it, 2) moves the iterator back by 2.
	/// OffsetIteratorPositive forwards _Off as given.
	/// </summary>
	internal static unsafe std.brz* OffsetIterator(std.brz* iterator, int _Off)
	{
		mak((std.brx*)iterator, -_Off);
		return iterator;
	}

	/// <summary>
	/// Requires both iterators to carry the same nonzero owner. The result is the pointer
	/// difference divided by 12, so positions 1036 and 1000 give 3, and swapping the arguments
	/// gives -3.
	/// </summary>
	internal static unsafe int IteratorDistance(std.brx* left, std.brx* _Right)
	{
		uint owner = *(uint*)left;
		if (owner == 0u || owner != *(uint*)_Right) {
			_invalid_parameter_noinfo();
		}
		return (*(int*)((nint)left + 4) - *(int*)((nint)_Right + 4)) / 12;
	}

	/// <summary>
	/// Returns a fixed constant and never reads its argument, like the other GetMaxSize routines.
	/// The vector and qg limits match the 357913941 check in AllocateVector.
	/// </summary>
	internal static unsafe uint GetMaxSizeMap(std.mx* map)
	{
		return 134217727u;
	}

	internal static unsafe uint GetMaxSizeMy(std.my* map)
	{
		return 153391689u;
	}

	/// <summary>
	/// Applies the same checks and fields as the brz overload above, for the brx iterator type.
	/// </summary>
	internal static unsafe std.brx* GetVectorBeginIterator(std.qd* vector, std.brx* iterator)
	{
		CSWFBitmapShape* first = *(CSWFBitmapShape**)((nint)vector + 12);
		*(int*)iterator = 0;
		if (!(first <= *(CSWFBitmapShape**)((nint)vector + 16))) {
			_invalid_parameter_noinfo();
		}
		*(int*)iterator = *(int*)vector;
		*(CSWFBitmapShape**)((nint)iterator + 4) = first;
		return iterator;
	}

	internal static unsafe std.brx* GetVectorLastIterator(std.qd* vector, std.brx* iterator)
	{
		CSWFBitmapShape* last = *(CSWFBitmapShape**)((nint)vector + 16);
		*(int*)iterator = 0;
		if (!(*(CSWFBitmapShape**)((nint)vector + 12) <= last)) {
			_invalid_parameter_noinfo();
		}
		*(int*)iterator = *(int*)vector;
		*(CSWFBitmapShape**)((nint)iterator + 4) = last;
		return iterator;
	}

	internal static unsafe uint GetMaxSizeVector(std.qd* vector)
	{
		return 357913941u;
	}

	/// <summary>
	/// Takes the same allocation and linking steps as AllocateAuxContainer, for the qf owner type.
	/// </summary>
	internal static unsafe std.qf* AllocateAuxContainer2(std.qf* owner, std.qg* _Al)
	{
		void* memory = @new(4u);
		std._Aux_cont* auxContainer = null;
		std._Aux_cont* allocated = (std._Aux_cont*)memory;
		bool constructed = false;
		try {
			if (memory != null) {
				*(std.qf**)memory = owner;
				auxContainer = (std._Aux_cont*)memory;
			}
			constructed = true;
		} finally {
			if (!constructed) {
				delete((void*)allocated, memory);
			}
		}
		*(std._Aux_cont**)owner = auxContainer;
		return owner;
	}

	internal static unsafe std.mx.iterator* IncrementIterator(std.mx.iterator* iterator)
	{
		lzy((std.mx.const_iterator*)iterator);
		return iterator;
	}

	internal static unsafe std.my.iterator* IncrementIteratorMy(std.my.iterator* iterator)
	{
		maa((std.my.const_iterator*)iterator);
		return iterator;
	}

	internal static unsafe std.brz* OffsetIteratorPositive(std.brz* iterator, int _Off)
	{
		mak((std.brx*)iterator, _Off);
		return iterator;
	}

	/// <summary>
	/// Applies the same inclusive range check as InitIteratorAt, for the brx iterator type.
	/// </summary>
	internal static unsafe std.brx* InitIteratorAtRef(std.brx* iterator, CSWFBitmapShape* _Ptr, std._Container_base_aux* _Pvector)
	{
		*(int*)iterator = 0;
		if (_Pvector == null || *(CSWFBitmapShape**)((nint)_Pvector + 12) > _Ptr || !(_Ptr <= *(CSWFBitmapShape**)((nint)_Pvector + 16))) {
			_invalid_parameter_noinfo();
		}
		*(int*)iterator = *(int*)_Pvector;
		*(CSWFBitmapShape**)((nint)iterator + 4) = _Ptr;
		return iterator;
	}

	internal static unsafe std.bsc* ResetBsc(std.bsc* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	internal static unsafe std.bsd* ResetBsd(std.bsd* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	internal static unsafe uint GetMaxSizeOw(std.ow* allocator)
	{
		return 134217727u;
	}

	internal static unsafe uint GetMaxSizePe(std.pe* allocator)
	{
		return 153391689u;
	}

	internal static unsafe uint GetMaxSizeQg(std.qg* allocator)
	{
		return 357913941u;
	}

	internal static unsafe std.qc* CopyPair(std.qc* pair, std.qc* other)
	{
		*(int*)pair = *(int*)other;
		lyi((std.qd*)((nint)pair + 4), (std.qd*)((nint)other + 4));
		return pair;
	}

	internal static unsafe SWFParse.SWFRect* ReadRectFromIterator(SWFParse.ISWFIterator* iterator, SWFParse.SWFRect* rect)
	{
		lpq(rect, iterator);
		return rect;
	}

	internal static unsafe SWFParse.SWFMatrix* ReadMatrixFromIterator(SWFParse.ISWFIterator* iterator, SWFParse.SWFMatrix* matrix)
	{
		lxc(matrix, iterator);
		return matrix;
	}

	internal static unsafe std.PointerAllocator* ReturnPr(std.PointerAllocator* allocator, std.qg* other)
	{
		return allocator;
	}

	internal static unsafe SWFParse.ISWFIterator* ReadMatrix(SWFParse.ISWFIterator* iterator, SWFParse.SWFMatrix* matrix)
	{
		return lxc(matrix, iterator);
	}

	internal static unsafe CSWFBitmapShape* DereferenceIterator(CSWFBitmapShape** _It)
	{
		return *_It;
	}

	/// <summary>
	/// Returns the tag argument and does not read first or last; the tag getters below likewise
	/// return defaults.
	/// </summary>
	internal static unsafe std.random_access_iterator_tag* ReturnIteratorTag(std.random_access_iterator_tag* tag, CSWFBitmapShape** first, CSWFBitmapShape** last)
	{
		return tag;
	}

	internal static unsafe std._Undefined_move_tag GetUndefinedMoveTag(CSWFBitmapShape** iterator)
	{
		return default(std._Undefined_move_tag);
	}

	/// <summary>
	/// Reads the element pointer at offset 4 of the iterator without the owner check that
	/// IteratorDistance performs.
	/// </summary>
	internal static unsafe CSWFBitmapShape* GetIteratorPointer(std.brx* _It)
	{
		return *(CSWFBitmapShape**)((nint)_It + 4);
	}

	internal static unsafe std._Nonscalar_ptr_iterator_tag GetNonscalarTag(std.brx* iterator, CSWFBitmapShape** destination)
	{
		return default(std._Nonscalar_ptr_iterator_tag);
	}

	internal static unsafe CSWFBitmapShape* DereferenceIteratorChecked(CSWFBitmapShape** _It, std._Unchanged_checked_iterator_base_type_tag tag)
	{
		return *_It;
	}

	internal static unsafe CSWFBitmapShape* GetIteratorPointerChecked(std.brx* _It, std._Different_checked_iterator_base_type_tag tag)
	{
		return *(CSWFBitmapShape**)((nint)_It + 4);
	}

	internal static unsafe CSWFBitmapShape* GetIteratorPointerPlain(std.brx* iterator)
	{
		return *(CSWFBitmapShape**)((nint)iterator + 4);
	}

	/// <summary>
	/// Records only failures: a non-Ok status is stored at offset 4 of the Graphics object and
	/// returned, while Ok leaves the stored status as it was.
	/// </summary>
	internal static unsafe Gdiplus.Status SetGraphicsStatus(Gdiplus.Graphics* graphics, Gdiplus.Status status)
	{
		if (status != Gdiplus.Status.Ok) {
			*(Gdiplus.Status*)((nint)graphics + 4) = status;
			return status;
		}
		return Gdiplus.Status.Ok;
	}

	/// <summary>
	/// Takes the native image handle from offset 4 of the Image, and a null image passes a null
	/// handle on to GdipDrawImageI. The native graphics handle comes from offset 0, and failures
	/// are recorded as in SetGraphicsStatus.
	/// </summary>
	internal static unsafe Gdiplus.Status DrawImageAt(Gdiplus.Graphics* graphics, Gdiplus.Image* image, int x, int y)
	{
		Gdiplus.GpImage* nativeImage;
		if (image != null) {
			nativeImage = *(Gdiplus.GpImage**)((nint)image + 4);
		} else {
			nativeImage = null;
		}
		Gdiplus.Status result;
		Gdiplus.Status status = GdipDrawImageI(*(Gdiplus.GpGraphics**)graphics, nativeImage, x, y);
		if (status != Gdiplus.Status.Ok) {
			*(Gdiplus.Status*)((nint)graphics + 4) = status;
			result = status;
		} else {
			result = Gdiplus.Status.Ok;
		}
		return result;
	}

	/// <summary>
	/// Frees the native graphics handle held at offset 0 but leaves the field itself unchanged.
	/// </summary>
	internal static unsafe void DeleteGraphics(Gdiplus.Graphics* graphics)
	{
		GdipDeleteGraphics(*(Gdiplus.GpGraphics**)graphics);
	}

	/// <summary>
	/// Overwrites the handle at offset 0 without deleting the one held before.
	/// </summary>
	internal static unsafe void SetGraphicsHandle(Gdiplus.Graphics* graphics, Gdiplus.GpGraphics* nativeGraphics)
	{
		*(Gdiplus.GpGraphics**)graphics = nativeGraphics;
	}

	/// <summary>
	/// Packs alpha, red, green and blue from the high byte to the low byte, so alpha 0x80 with 1, 2
	/// and 3 gives 0x80010203.
	/// </summary>
	internal static uint MakeArgbColor(byte alpha, byte r, byte g, byte b)
	{
		return (((uint)alpha << 8 | r) << 8 | g) << 8 | b;
	}

	/// <summary>
	/// OR-ing r with -256 fills the upper 24 bits with ones, and the two shifts leave 0xFF as the
	/// top byte, so the colour is always fully opaque. r 0x12, g 0x34 and b 0x56 give 0xFF123456.
	/// </summary>
	internal static unsafe Gdiplus.Color* SetColorRgb(Gdiplus.Color* color, byte r, byte g, byte b)
	{
		*(int*)color = ((r | -256) << 8 | g) << 8 | b;
		return color;
	}

	internal static unsafe uint GetColorValue(Gdiplus.Color* color)
	{
		return *(uint*)color;
	}

	/// <summary>
	/// Unlike the other SWF readers, lom takes the iterator first and the value second, and the int
	/// pointer is passed as a uint pointer without conversion.
	/// </summary>
	internal static unsafe SWFParse.ISWFIterator* ReadIntFromIterator(SWFParse.ISWFIterator* iterator, int* value)
	{
		return lom(iterator, (uint*)value);
	}
}
