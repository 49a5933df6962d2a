/*
 * Supplies the low-level pieces for the recorder's native containers and its Boost.Spirit parser
 * state. The pointer-array helpers for FActionRecord* and FString* elements fill, copy and shift
 * ranges with memmove_s. They return the new end or start, so callers can chain steps. The small
 * value helpers read or write the single int, byte or pointer word at the start of parser and
 * boost.detail count state. The range helpers treat an owner as holding a container word at offset
 * 0 and first, last and end pointers at offsets 12, 16 and 20, and they report bad positions
 * through _invalid_parameter_noinfo. Each writer method passes one fixed code, together with the
 * target stream, to mox.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using boost.detail;
using boost.spirit;
using boost.spirit.multi_pass_policies;
using std;

internal partial class Module1
{
	/// <summary>
	/// Returns self unchanged; the allocator argument is not read.
	/// </summary>
	internal unsafe static PointerAllocator* ReturnFirstPointer(PointerAllocator* self, StringAllocator* allocator)
	{
		return self;
	}

	/// <summary>
	/// Neither pointer is read; the result is a default-valued tag.
	/// </summary>
	internal unsafe static _Scalar_ptr_iterator_tag MakeRecordScalarTag(FActionRecord*** first, FActionRecord*** last)
	{
		_Scalar_ptr_iterator_tag result = default(_Scalar_ptr_iterator_tag);
		return result;
	}

	/// <summary>
	/// Writes the pointer held at *_Val into _Count consecutive slots starting at _First. Only the
	/// pointer is copied, not the FActionRecord it points to, and the allocator and tags are not
	/// read.
	/// </summary>
	internal unsafe static void FillRecordRange(FActionRecord** _First, uint _Count, FActionRecord** _Val, ActionRecordAllocator* allocator, _Scalar_ptr_iterator_tag pointerTag, _Range_checked_iterator_tag checkedTag)
	{
		FActionRecord** cursor = _First;
		uint remaining = _Count;
		// This check keeps a zero count out of the do-while, which would otherwise run once and
		// then wrap remaining to 4294967295.
		if (0U < _Count)
		{
			do
			{
				*cursor = *_Val;
				remaining -= 1U;
				cursor++;
			}
			while (remaining > 0U);
		}
	}

	internal unsafe static _Scalar_ptr_iterator_tag MakeStringScalarTag(FString*** first, FString*** last)
	{
		_Scalar_ptr_iterator_tag result = default(_Scalar_ptr_iterator_tag);
		return result;
	}

	/// <summary>
	/// Does the same fill for FString* slots: a count of 3 fills _First[0], _First[1] and _First[2]
	/// with *_Val.
	/// </summary>
	internal unsafe static void FillStringRange(FString** _First, uint _Count, FString** _Val, StringAllocator* allocator, _Scalar_ptr_iterator_tag pointerTag, _Range_checked_iterator_tag checkedTag)
	{
		FString** cursor = _First;
		uint remaining = _Count;
		if (0U < _Count)
		{
			do
			{
				*cursor = *_Val;
				remaining -= 1U;
				cursor++;
			}
			while (remaining > 0U);
		}
	}

	/// <summary>
	/// Does nothing: the range holds raw pointers, so no element is destroyed and nothing they
	/// point to is freed.
	/// </summary>
	internal unsafe static void DestroyRecordRange(FActionRecord** _First, FActionRecord** _Last, ActionRecordAllocator* _Al, _Scalar_ptr_iterator_tag pointerTag)
	{
	}

	/// <summary>
	/// Copies the pointers in [_First, _Last) to _Dest and returns _Dest plus the element count,
	/// which is the end of what was written.
	/// </summary>
	internal unsafe static FActionRecord** CopyRecordRange(FActionRecord** _First, FActionRecord** _Last, FActionRecord** _Dest, ActionRecordAllocator* _Al)
	{
		uint count = (uint)(_Last - _First);
		// The byte size is the element count times the pointer size, so on the x86 build 3
		// pointers give 12 bytes. That same value is passed to memmove_s as both the destination
		// size and the copy length.
		int byteCount = (int)(count * (uint)sizeof(FActionRecord*));
		FActionRecord** end = _Dest + count;
		if (count > 0U)
		{
			// memmove_s copes with overlapping source and destination, so this can shift entries
			// forward inside one array.
			memmove_s(_Dest, (uint)byteCount, _First, (uint)byteCount);
		}
		// The end is computed before the copy, so an empty range returns _Dest unchanged and
		// writes nothing.
		return end;
	}

	/// <summary>
	/// Reads the raw element pointer out of the iterator slot.
	/// </summary>
	internal unsafe static FActionRecord** GetRecordIterator(FActionRecord*** _It)
	{
		return *_It;
	}

	/// <summary>
	/// Fills by comparing pointers rather than by counting, so _Last must be reachable by stepping
	/// forward from _First.
	/// </summary>
	internal unsafe static void FillRecordSpan(FActionRecord** _First, FActionRecord** _Last, FActionRecord** _Val)
	{
		if (_First != _Last)
		{
			do
			{
				*_First = *_Val;
				_First++;
			}
			while (_First != _Last);
		}
	}

	/// <summary>
	/// Returns self; the iterator arguments are not read.
	/// </summary>
	internal unsafe static random_access_iterator_tag* ReturnRandomAccessTag(random_access_iterator_tag* self, FActionRecord*** first, FActionRecord*** last)
	{
		return self;
	}

	internal unsafe static _Undefined_move_tag MakeUndefinedMoveTag(FActionRecord*** iterator)
	{
		_Undefined_move_tag result = default(_Undefined_move_tag);
		return result;
	}

	/// <summary>
	/// Moves [_First, _Last) so that the block ends at _Dest. It is written to [_Dest - count,
	/// _Dest), and that start is returned, which lets entries shift toward the back of an array to
	/// open a gap.
	/// </summary>
	internal unsafe static FActionRecord** MoveBackwardRecords(FActionRecord** _First, FActionRecord** _Last, FActionRecord** _Dest, random_access_iterator_tag _First_dest_cat, _Undefined_move_tag moveTag, _Range_checked_iterator_tag checkedTag)
	{
		int count = (int)(_Last - _First);
		int byteCount = count * sizeof(FActionRecord*);
		// Example: with 2 elements and _Dest at slot 10, the elements land in slots 8 and 9, and
		// slot 8 is returned.
		FActionRecord** start = _Dest - count;
		if (count > 0)
		{
			// memmove_s keeps the copy correct when the new block overlaps the old one, as it does
			// when shifting right by fewer than count slots.
			memmove_s(start, (uint)byteCount, _First, (uint)byteCount);
		}
		return start;
	}

	/// <summary>
	/// Does nothing for FString* elements either; the strings are not freed here.
	/// </summary>
	internal unsafe static void DestroyStringRange(FString** _First, FString** _Last, StringAllocator* _Al, _Scalar_ptr_iterator_tag pointerTag)
	{
	}

	/// <summary>
	/// Works like CopyRecordRange for strings: it moves count pointers and returns _Dest + count.
	/// </summary>
	internal unsafe static FString** CopyStringRange(FString** _First, FString** _Last, FString** _Dest, StringAllocator* _Al)
	{
		uint count = (uint)(_Last - _First);
		int byteCount = (int)(count * (uint)sizeof(FString*));
		FString** end = _Dest + count;
		if (count > 0U)
		{
			memmove_s(_Dest, (uint)byteCount, _First, (uint)byteCount);
		}
		return end;
	}

	internal unsafe static FString** GetStringIterator(FString*** _It)
	{
		return *_It;
	}

	/// <summary>
	/// Uses the same pointer-walk fill for FString* slots; an empty range writes nothing.
	/// </summary>
	internal unsafe static void FillStringSpan(FString** _First, FString** _Last, FString** _Val)
	{
		if (_First != _Last)
		{
			do
			{
				*_First = *_Val;
				_First++;
			}
			while (_First != _Last);
		}
	}

	internal unsafe static random_access_iterator_tag* ReturnStringRandomAccessTag(random_access_iterator_tag* self, FString*** first, FString*** last)
	{
		return self;
	}

	internal unsafe static _Undefined_move_tag MakeStringUndefinedMoveTag(FString*** iterator)
	{
		_Undefined_move_tag result = default(_Undefined_move_tag);
		return result;
	}

	/// <summary>
	/// Works like MoveBackwardRecords for strings: the result is _Dest - count, the first slot
	/// written.
	/// </summary>
	internal unsafe static FString** MoveBackwardStrings(FString** _First, FString** _Last, FString** _Dest, random_access_iterator_tag _First_dest_cat, _Undefined_move_tag moveTag, _Range_checked_iterator_tag checkedTag)
	{
		int count = (int)(_Last - _First);
		int byteCount = count * sizeof(FString*);
		FString** start = _Dest - count;
		if (count > 0)
		{
			memmove_s(start, (uint)byteCount, _First, (uint)byteCount);
		}
		return start;
	}

	/// <summary>
	/// A counted fill without allocator or tags; it reads *_Val again on every pass.
	/// </summary>
	internal unsafe static void FillRecordCount(FActionRecord** _First, uint _Count, FActionRecord** _Val)
	{
		FActionRecord** cursor = _First;
		uint remaining = _Count;
		if (0U < _Count)
		{
			do
			{
				*cursor = *_Val;
				remaining -= 1U;
				cursor++;
			}
			while (remaining > 0U);
		}
	}

	internal unsafe static void FillStringCount(FString** _First, uint _Count, FString** _Val)
	{
		FString** cursor = _First;
		uint remaining = _Count;
		if (0U < _Count)
		{
			do
			{
				*cursor = *_Val;
				remaining -= 1U;
				cursor++;
			}
			while (remaining > 0U);
		}
	}

	/// <summary>
	/// Uses the same memmove_s copy as CopyRecordRange; the move and checked tags are not read.
	/// </summary>
	internal unsafe static FActionRecord** CopyRecordsChecked(FActionRecord** _First, FActionRecord** _Last, FActionRecord** _Dest, ActionRecordAllocator* _Al, _Undefined_move_tag moveTag, _Range_checked_iterator_tag checkedTag)
	{
		uint count = (uint)(_Last - _First);
		int byteCount = (int)(count * (uint)sizeof(FActionRecord*));
		FActionRecord** end = _Dest + count;
		if (count > 0U)
		{
			memmove_s(_Dest, (uint)byteCount, _First, (uint)byteCount);
		}
		return end;
	}

	/// <summary>
	/// The tag is not read; this returns the stored pointer just as GetRecordIterator does.
	/// </summary>
	internal unsafe static FActionRecord** GetRecordIteratorUnchecked(FActionRecord*** _It, _Unchanged_checked_iterator_base_type_tag baseTypeTag)
	{
		return *_It;
	}

	/// <summary>
	/// Uses the same backward move as MoveBackwardRecords and returns _Dest - count.
	/// </summary>
	internal unsafe static FActionRecord** MoveBackwardRecordsChecked(FActionRecord** _First, FActionRecord** _Last, FActionRecord** _Dest, random_access_iterator_tag categoryTag, _Scalar_ptr_iterator_tag pointerTag, _Range_checked_iterator_tag checkedTag)
	{
		int count = (int)(_Last - _First);
		int byteCount = count * sizeof(FActionRecord*);
		FActionRecord** start = _Dest - count;
		if (count > 0)
		{
			memmove_s(start, (uint)byteCount, _First, (uint)byteCount);
		}
		return start;
	}

	/// <summary>
	/// Uses the same forward copy for FString* elements and returns _Dest + count.
	/// </summary>
	internal unsafe static FString** CopyStringsChecked(FString** _First, FString** _Last, FString** _Dest, StringAllocator* _Al, _Undefined_move_tag moveTag, _Range_checked_iterator_tag checkedTag)
	{
		uint count = (uint)(_Last - _First);
		int byteCount = (int)(count * (uint)sizeof(FString*));
		FString** end = _Dest + count;
		if (count > 0U)
		{
			memmove_s(_Dest, (uint)byteCount, _First, (uint)byteCount);
		}
		return end;
	}

	internal unsafe static FString** GetStringIteratorUnchecked(FString*** _It, _Unchanged_checked_iterator_base_type_tag baseTypeTag)
	{
		return *_It;
	}

	/// <summary>
	/// Uses the same backward move for FString* elements and returns the first slot written.
	/// </summary>
	internal unsafe static FString** MoveBackwardStringsChecked(FString** _First, FString** _Last, FString** _Dest, random_access_iterator_tag categoryTag, _Scalar_ptr_iterator_tag pointerTag, _Range_checked_iterator_tag checkedTag)
	{
		int count = (int)(_Last - _First);
		int byteCount = count * sizeof(FString*);
		FString** start = _Dest - count;
		if (count > 0)
		{
			memmove_s(start, (uint)byteCount, _First, (uint)byteCount);
		}
		return start;
	}

	internal unsafe static random_access_iterator_tag* ReturnRecordRandomAccessTag(random_access_iterator_tag* self, FActionRecord*** iterator)
	{
		return self;
	}

	/// <summary>
	/// A counted fill; the category and checked tags are not read.
	/// </summary>
	internal unsafe static void FillRecordRangeChecked(FActionRecord** _First, uint _Count, FActionRecord** _Val, random_access_iterator_tag categoryTag, _Range_checked_iterator_tag checkedTag)
	{
		FActionRecord** cursor = _First;
		uint remaining = _Count;
		if (0U < _Count)
		{
			do
			{
				*cursor = *_Val;
				remaining -= 1U;
				cursor++;
			}
			while (remaining > 0U);
		}
	}

	internal unsafe static random_access_iterator_tag* ReturnStringTagPointer(random_access_iterator_tag* self, FString*** iterator)
	{
		return self;
	}

	internal unsafe static void FillStringRangeChecked(FString** _First, uint _Count, FString** _Val, random_access_iterator_tag categoryTag, _Range_checked_iterator_tag checkedTag)
	{
		FString** cursor = _First;
		uint remaining = _Count;
		if (0U < _Count)
		{
			do
			{
				*cursor = *_Val;
				remaining -= 1U;
				cursor++;
			}
			while (remaining > 0U);
		}
	}

	internal unsafe static FActionRecord** CopyRecordsUnchecked(FActionRecord** _First, FActionRecord** _Last, FActionRecord** _Dest, ActionRecordAllocator* _Al)
	{
		uint count = (uint)(_Last - _First);
		int byteCount = (int)(count * (uint)sizeof(FActionRecord*));
		FActionRecord** end = _Dest + count;
		if (count > 0U)
		{
			memmove_s(_Dest, (uint)byteCount, _First, (uint)byteCount);
		}
		return end;
	}

	internal unsafe static FString** CopyStringsUnchecked(FString** _First, FString** _Last, FString** _Dest, StringAllocator* _Al)
	{
		uint count = (uint)(_Last - _First);
		int byteCount = (int)(count * (uint)sizeof(FString*));
		FString** end = _Dest + count;
		if (count > 0U)
		{
			memmove_s(_Dest, (uint)byteCount, _First, (uint)byteCount);
		}
		return end;
	}

	/// <summary>
	/// Steps _First and _Count directly instead of using copies, since both are by-value
	/// parameters.
	/// </summary>
	internal unsafe static void FillRecordCountUnchecked(FActionRecord** _First, uint _Count, FActionRecord** _Val, _Range_checked_iterator_tag checkedTag)
	{
		if (0U < _Count)
		{
			do
			{
				*_First = *_Val;
				_Count -= 1U;
				_First++;
			}
			while (_Count > 0U);
		}
	}

	internal unsafe static void FillStringCountUnchecked(FString** _First, uint _Count, FString** _Val, _Range_checked_iterator_tag checkedTag)
	{
		if (0U < _Count)
		{
			do
			{
				*_First = *_Val;
				_Count -= 1U;
				_First++;
			}
			while (_Count > 0U);
		}
	}

	internal unsafe static FActionRecord** CopyRecordsScalar(FActionRecord** _First, FActionRecord** _Last, FActionRecord** _Dest, ActionRecordAllocator* allocator, _Scalar_ptr_iterator_tag pointerTag, _Range_checked_iterator_tag checkedTag)
	{
		uint count = (uint)(_Last - _First);
		int byteCount = (int)(count * (uint)sizeof(FActionRecord*));
		FActionRecord** end = _Dest + count;
		if (count > 0U)
		{
			memmove_s(_Dest, (uint)byteCount, _First, (uint)byteCount);
		}
		return end;
	}

	internal unsafe static FString** CopyStringsScalar(FString** _First, FString** _Last, FString** _Dest, StringAllocator* allocator, _Scalar_ptr_iterator_tag pointerTag, _Range_checked_iterator_tag checkedTag)
	{
		uint count = (uint)(_Last - _First);
		int byteCount = (int)(count * (uint)sizeof(FString*));
		FString** end = _Dest + count;
		if (count > 0U)
		{
			memmove_s(_Dest, (uint)byteCount, _First, (uint)byteCount);
		}
		return end;
	}

	/// <summary>
	/// The state is one int in which any negative value means no length is held; 0 counts as set.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasValue(xv* self)
	{
		return *(int*)self >= 0;
	}

	/// <summary>
	/// -1 marks the unset state that HasValue and IsUnset test for.
	/// </summary>
	internal unsafe static xv* ClearToNone(xv* self)
	{
		*(int*)self = -1;
		return self;
	}

	/// <summary>
	/// The length is stored as an int, so a value above 2147483647 turns negative and then reads as
	/// unset.
	/// </summary>
	internal unsafe static xv* SetLength(xv* self, uint length)
	{
		*(int*)self = (int)length;
		return self;
	}

	/// <summary>
	/// Behaves the same as SetLength; the nil argument is not read.
	/// </summary>
	internal unsafe static xv* SetLengthTagged(xv* self, uint length, nil_t nil)
	{
		*(int*)self = (int)length;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsUnset(xv* self)
	{
		return *(int*)self < 0;
	}

	/// <summary>
	/// Returns false whatever value is stored.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AlwaysFalse(xv* self)
	{
		return false;
	}

	/// <summary>
	/// Can return -1 after ClearToNone, so check HasValue before using the result as a length.
	/// </summary>
	internal unsafe static int GetLength(xv* self)
	{
		return *(int*)self;
	}

	/// <summary>
	/// Returns the nil pointer passed in; self is not read.
	/// </summary>
	internal unsafe static nil_t* ReturnNilPointer(xv* self, nil_t* nil)
	{
		return nil;
	}

	/// <summary>
	/// Exchanges the two stored ints; when both pointers are the same, the value stays as it was.
	/// </summary>
	internal unsafe static void SwapValues(xv* self, xv* other)
	{
		if (self != other)
		{
			int value = *(int*)self;
			*(int*)self = *(int*)other;
			*(int*)other = value;
		}
	}

	internal unsafe static parser_id* ResetParserId(parser_id* self)
	{
		*(int*)self = 0;
		return self;
	}

	/// <summary>
	/// Stores l_ bit for bit as an int, and GetParserIdValue reads it back as the same uint, so
	/// values above 2147483647 round-trip.
	/// </summary>
	internal unsafe static parser_id* SetParserId(parser_id* self, uint l_)
	{
		*(int*)self = (int)l_;
		return self;
	}

	/// <summary>
	/// Two ids are equal when their stored ints match.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ParserIdEquals(parser_id* self, parser_id* x)
	{
		return *(int*)self == *(int*)x;
	}

	internal unsafe static uint GetParserIdValue(parser_id* self)
	{
		return (uint)(*(int*)self);
	}

	/// <summary>
	/// Each of these parser helpers returns its argument unchanged and reads nothing from it.
	/// </summary>
	internal unsafe static nothing_parser* ReturnNothingParser(nothing_parser* self)
	{
		return self;
	}

	internal unsafe static anychar_parser* ReturnAnycharParser(anychar_parser* self)
	{
		return self;
	}

	internal unsafe static alnum_parser* ReturnAlnumParser(alnum_parser* self)
	{
		return self;
	}

	internal unsafe static alpha_parser* ReturnAlphaParser(alpha_parser* self)
	{
		return self;
	}

	internal unsafe static cntrl_parser* ReturnCntrlParser(cntrl_parser* self)
	{
		return self;
	}

	internal unsafe static digit_parser* ReturnDigitParser(digit_parser* self)
	{
		return self;
	}

	internal unsafe static graph_parser* ReturnGraphParser(graph_parser* self)
	{
		return self;
	}

	internal unsafe static lower_parser* ReturnLowerParser(lower_parser* self)
	{
		return self;
	}

	internal unsafe static print_parser* ReturnPrintParser(print_parser* self)
	{
		return self;
	}

	internal unsafe static punct_parser* ReturnPunctParser(punct_parser* self)
	{
		return self;
	}

	internal unsafe static blank_parser* ReturnBlankParser(blank_parser* self)
	{
		return self;
	}

	internal unsafe static space_parser* ReturnSpaceParser(space_parser* self)
	{
		return self;
	}

	internal unsafe static upper_parser* ReturnUpperParser(upper_parser* self)
	{
		return self;
	}

	internal unsafe static xdigit_parser* ReturnXdigitParser(xdigit_parser* self)
	{
		return self;
	}

	internal unsafe static eol_parser* ReturnEolParser(eol_parser* self)
	{
		return self;
	}

	internal unsafe static end_parser* ReturnEndParser(end_parser* self)
	{
		return self;
	}

	internal unsafe static inhibit_case_parser_gen* ReturnInhibitCaseParser(inhibit_case_parser_gen* self)
	{
		return self;
	}

	internal unsafe static sign_parser* ReturnSignParser(sign_parser* self)
	{
		return self;
	}

	/// <summary>
	/// Zeroes the first word. On x86 these are the same 4 bytes that SwapSharedCount treats as a
	/// sp_counted_base pointer, so the count starts with no pointer.
	/// </summary>
	internal unsafe static shared_count* InitSharedCount(shared_count* self)
	{
		*(int*)self = 0;
		return self;
	}

	/// <summary>
	/// Exchanges the counter pointers through a temporary; no count is changed, so ownership moves
	/// along with the pointer.
	/// </summary>
	internal unsafe static void SwapSharedCount(shared_count* self, shared_count* r)
	{
		sp_counted_base* value = *(sp_counted_base**)r;
		*(sp_counted_base**)r = *(sp_counted_base**)self;
		*(sp_counted_base**)self = value;
	}

	internal unsafe static weak_count* InitWeakCount(weak_count* self)
	{
		*(int*)self = 0;
		return self;
	}

	internal unsafe static epsilon_parser* ReturnEpsilonParser(epsilon_parser* self)
	{
		return self;
	}

	/// <summary>
	/// Copies only the first int from x into self.
	/// </summary>
	[SpecialName]
	internal unsafe static ref_counted* AssignRefCounted(ref_counted* self, ref_counted* x)
	{
		*(int*)self = *(int*)x;
		return self;
	}

	/// <summary>
	/// Clears the first byte; other is not read.
	/// </summary>
	[SpecialName]
	internal unsafe static first_owner* ResetFirstOwner(first_owner* self, first_owner* other)
	{
		*(sbyte*)self = 0;
		return self;
	}

	/// <summary>
	/// Copies the two ints at offsets 0 and 4.
	/// </summary>
	[SpecialName]
	internal unsafe static buf_id_check* AssignBufIdCheck(buf_id_check* self, buf_id_check* x)
	{
		*(int*)self = *(int*)x;
		*(int*)((byte*)self + 4) = *(int*)((byte*)x + 4);
		return self;
	}

	/// <summary>
	/// Returns self; nothing is copied.
	/// </summary>
	[SpecialName]
	internal unsafe static no_check* ReturnNoCheck(no_check* self, no_check* other)
	{
		return self;
	}

	/// <summary>
	/// Passes the fixed value 51 and the stream to mox; self is not read.
	/// </summary>
	internal unsafe static void WriteActionAsciiToChar(FActionAsciiToChar* self, FSWFStream* _SWFStream)
	{
		mox(_SWFStream, 51U);
	}

	internal unsafe static void WriteActionGetTime(FActionGetTime* self, FSWFStream* _SWFStream)
	{
		mox(_SWFStream, 52U);
	}

	internal unsafe static void WriteActionToInteger(FActionToInteger* self, FSWFStream* _SWFStream)
	{
		mox(_SWFStream, 24U);
	}

	/// <summary>
	/// Steps through indices in pairs: 0 goes to 2, odd values go up by 3 and nonzero even values
	/// go down by 1. Starting at 0 gives 2, 1, 4, 3, 6, 5.
	/// </summary>
	internal static int NextIndex(int idx)
	{
		int result;
		if (idx != 0)
		{
			int next;
			// The odd test uses the low bit, which is also set for negative odd ints, so -1 gives
			// 2.
			if ((idx & 1) != 0)
			{
				next = idx + 3;
			}
			else
			{
				next = idx - 1;
			}
			result = next;
		}
		else
		{
			result = 2;
		}
		return result;
	}

	/// <summary>
	/// Runs hre on the grammar's storage, viewed as za, and returns self so the call can be
	/// chained.
	/// </summary>
	internal unsafe static SimpleASGrammar* InitGrammar(SimpleASGrammar* self)
	{
		hre((za*)self);
		return self;
	}

	/// <summary>
	/// Stores first at offset 0, then scans to the terminating zero byte and stores its address at
	/// offset 4. The pair therefore spans the text without the terminator: for "ab" the end is
	/// first + 2. first must point at a zero-terminated string.
	/// </summary>
	internal unsafe static yk* SetCString(yk* self, sbyte* first)
	{
		*(int*)self = (int)first;
		sbyte* last = first;
		while (*last != 0)
		{
			last++;
		}
		*(int*)((byte*)self + 4) = (int)last;
		return self;
	}

	/// <summary>
	/// Stores the single char in the first byte.
	/// </summary>
	internal unsafe static ym* SetChar(ym* self, sbyte ch_)
	{
		*(sbyte*)self = ch_;
		return self;
	}

	internal unsafe static yo* ReturnYoParser(yo* self)
	{
		return self;
	}

	internal unsafe static yp* ReturnYpParser(yp* self)
	{
		return self;
	}

	internal unsafe static yr* ReturnYrParser(yr* self)
	{
		return self;
	}

	internal unsafe static ys* ReturnYsParser(ys* self)
	{
		return self;
	}

	/// <summary>
	/// Returns self; nested_ is not read.
	/// </summary>
	internal unsafe static yt* ReturnYtRefactoring(yt* self, non_nested_refactoring* nested_)
	{
		return self;
	}

	internal unsafe static yu* ReturnYuRefactoring(yu* self, non_nested_refactoring* nested_)
	{
		return self;
	}

	internal unsafe static yv* ReturnYvRefactoring(yv* self, non_nested_refactoring* nested_)
	{
		return self;
	}

	/// <summary>
	/// Passes 64 and the stream to mox; self is not read. The writers below follow the same form
	/// with 61, 66, 62 and 78.
	/// </summary>
	internal unsafe static void WriteTagWriter64(to* self, FSWFStream* _SWFStream)
	{
		mox(_SWFStream, 64U);
	}

	internal unsafe static void WriteTagWriter61(tk* self, FSWFStream* _SWFStream)
	{
		mox(_SWFStream, 61U);
	}

	internal unsafe static void WriteTagWriter66(tj* self, FSWFStream* _SWFStream)
	{
		mox(_SWFStream, 66U);
	}

	internal unsafe static void WriteTagWriter62(rs* self, FSWFStream* _SWFStream)
	{
		mox(_SWFStream, 62U);
	}

	internal unsafe static void WriteTagWriter78(ti* self, FSWFStream* _SWFStream)
	{
		mox(_SWFStream, 78U);
	}

	/// <summary>
	/// Builds a position at the range's first element: the result takes the owner word from offset
	/// 0 of self and the pointer from offset 12.
	/// </summary>
	internal unsafe static xp* SubrangeFromStart(yx* self, xp* result)
	{
		yy* value = (yy*)(*(int*)((byte*)self + 12));
		*(int*)result = 0;
		// Reports through _invalid_parameter_noinfo when the first pointer lies past the last one.
		if ((uint)value > (uint)(*(int*)((byte*)self + 16)))
		{
			_invalid_parameter_noinfo();
		}
		*(int*)result = *(int*)self;
		*(int*)((byte*)result + 4) = (int)value;
		return result;
	}

	/// <summary>
	/// Works like SubrangeFromStart but at the last pointer, offset 16, giving the one-past-the-end
	/// position.
	/// </summary>
	internal unsafe static xp* SubrangeFromEnd(yx* self, xp* result)
	{
		yy* value = (yy*)(*(int*)((byte*)self + 16));
		*(int*)result = 0;
		if ((uint)(*(int*)((byte*)self + 12)) > (uint)value)
		{
			_invalid_parameter_noinfo();
		}
		*(int*)result = *(int*)self;
		*(int*)((byte*)result + 4) = (int)value;
		return result;
	}

	internal unsafe static uint GetElementCount(yx* self)
	{
		// Elements are 60 bytes apart, so the byte distance from first to last divided by 60 is
		// the count; for example, 180 bytes gives 3.
		return (uint)((*(int*)((byte*)self + 16) - *(int*)((byte*)self + 12)) / 60);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsEmptyRange(yx* self)
	{
		return (*(int*)((byte*)self + 16) - *(int*)((byte*)self + 12)) / 60 == 0;
	}

	/// <summary>
	/// Checks _Pos against the element count and returns first + _Pos * 60. With first at 4096 and
	/// 3 elements, _Pos 2 gives 4216, and _Pos 3 is reported as invalid.
	/// </summary>
	internal unsafe static yy* ElementAt(yx* self, uint _Pos)
	{
		bool outOfRange = _Pos >= (uint)((*(int*)((byte*)self + 16) - *(int*)((byte*)self + 12)) / 60);
		if (outOfRange)
		{
			_invalid_parameter_noinfo();
		}
		return (yy*)((int)(_Pos * 60U) + *(int*)((byte*)self + 12));
	}

	/// <summary>
	/// Builds the same start position for a range of chars, with offset 12 as first.
	/// </summary>
	internal unsafe static wb* SubspanFromStart(yz* self, wb* result)
	{
		sbyte* value = (sbyte*)(*(int*)((byte*)self + 12));
		*(int*)result = 0;
		if ((uint)value > (uint)(*(int*)((byte*)self + 16)))
		{
			_invalid_parameter_noinfo();
		}
		*(int*)result = *(int*)self;
		*(int*)((byte*)result + 4) = (int)value;
		return result;
	}

	/// <summary>
	/// Builds the end position from offset 16 after the same first-not-past-last check.
	/// </summary>
	internal unsafe static wb* SubspanFromEnd(yz* self, wb* result)
	{
		sbyte* value = (sbyte*)(*(int*)((byte*)self + 16));
		*(int*)result = 0;
		if ((uint)(*(int*)((byte*)self + 12)) > (uint)value)
		{
			_invalid_parameter_noinfo();
		}
		*(int*)result = *(int*)self;
		*(int*)((byte*)result + 4) = (int)value;
		return result;
	}

	/// <summary>
	/// Both sides must share the same nonzero owner word, or _invalid_parameter_noinfo is called.
	/// The result is true when the stored positions differ.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CompareRanges(xm* self, xm* _Right)
	{
		uint container = (uint)(*(int*)self);
		if (container == 0U || container != (uint)(*(int*)_Right))
		{
			_invalid_parameter_noinfo();
		}
		return *(int*)((byte*)self + 4) != *(int*)((byte*)_Right + 4);
	}

	internal unsafe static uint GetRecordCount(yh* self)
	{
		// Records are 28 bytes apart, and the count covers first to last; for example, 84 bytes
		// gives 3.
		return (uint)((*(int*)((byte*)self + 16) - *(int*)((byte*)self + 12)) / 28);
	}

	/// <summary>
	/// Returns first + _Pos * 28 after checking that _Pos is below the count.
	/// </summary>
	internal unsafe static BufferHeader* RecordAt(yh* self, uint _Pos)
	{
		bool outOfRange = _Pos >= (uint)((*(int*)((byte*)self + 16) - *(int*)((byte*)self + 12)) / 28);
		if (outOfRange)
		{
			_invalid_parameter_noinfo();
		}
		return (BufferHeader*)((int)(_Pos * 28U) + *(int*)((byte*)self + 12));
	}

	/// <summary>
	/// Frees the block whose address is stored in the first word; the word keeps its old value.
	/// </summary>
	internal unsafe static void ReleaseBlockD(zd* self)
	{
		delete((void*)(*(int*)self));
	}

	internal unsafe static void ReleaseBlockH(zh* self)
	{
		delete((void*)(*(int*)self));
	}

	/// <summary>
	/// Uses the same terminator scan as SetCString: offset 4 ends at the zero byte.
	/// </summary>
	internal unsafe static zj* SetFirstString(zj* self, sbyte* first_)
	{
		*(int*)self = (int)first_;
		sbyte* last = first_;
		while (*last != 0)
		{
			last++;
		}
		*(int*)((byte*)self + 4) = (int)last;
		return self;
	}

	/// <summary>
	/// When storage exists, huz runs over [first, last) with the slot at offset 8 before the block
	/// is deleted, so the elements are handled while their memory is still valid. First, last and
	/// end are then zeroed so the owner reads as empty.
	/// </summary>
	internal unsafe static void ResetBuffer(yx* self)
	{
		uint first = (uint)(*(int*)((byte*)self + 12));
		if (first != 0U)
		{
			_Nonscalar_ptr_iterator_tag pointerTag = default(_Nonscalar_ptr_iterator_tag);
			huz((yy*)first, (yy*)(*(int*)((byte*)self + 16)), (zw*)((byte*)self + 8), pointerTag);
			delete((void*)(*(int*)((byte*)self + 12)));
		}
		*(int*)((byte*)self + 12) = 0;
		*(int*)((byte*)self + 16) = 0;
		*(int*)((byte*)self + 20) = 0;
	}

	internal unsafe static void ReleaseBlockO(zo* self)
	{
		delete((void*)(*(int*)self));
	}

	/// <summary>
	/// Works like SubspanFromStart, reading offsets 12 and 16 of zp.
	/// </summary>
	internal unsafe static wb* SubspanFromStartZp(zp* self, wb* result)
	{
		sbyte* value = (sbyte*)(*(int*)((byte*)self + 12));
		*(int*)result = 0;
		if ((uint)value > (uint)(*(int*)((byte*)self + 16)))
		{
			_invalid_parameter_noinfo();
		}
		*(int*)result = *(int*)self;
		*(int*)((byte*)result + 4) = (int)value;
		return result;
	}

	internal unsafe static wb* SubspanFromEndZp(zp* self, wb* result)
	{
		sbyte* value = (sbyte*)(*(int*)((byte*)self + 16));
		*(int*)result = 0;
		if ((uint)(*(int*)((byte*)self + 12)) > (uint)value)
		{
			_invalid_parameter_noinfo();
		}
		*(int*)result = *(int*)self;
		*(int*)((byte*)result + 4) = (int)value;
		return result;
	}

	/// <summary>
	/// Requires _Pvector to be non-null and _Ptr to lie within [first, last] of it; last is
	/// included, so the end position is allowed. The result stores the owner word from offset 0 of
	/// _Pvector and _Ptr.
	/// </summary>
	internal unsafe static xp* CreateCheckedIterator(xp* self, yy* _Ptr, _Container_base_aux* _Pvector)
	{
		*(int*)self = 0;
		if (_Pvector == null || (uint)(*(int*)((byte*)_Pvector + 12)) > (uint)_Ptr || (uint)_Ptr > (uint)(*(int*)((byte*)_Pvector + 16)))
		{
			_invalid_parameter_noinfo();
		}
		*(int*)self = *(int*)_Pvector;
		*(int*)((byte*)self + 4) = (int)_Ptr;
		return self;
	}

	/// <summary>
	/// Passes the offset to hss on the same storage seen as xm and returns self for chaining.
	/// </summary>
	internal unsafe static xp* OffsetIterator(xp* self, int _Off)
	{
		hss((xm*)self, _Off);
		return self;
	}

	/// <summary>
	/// Applies the same owner check as CompareRanges; the result is true when the positions are
	/// equal.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CompareIterators(xm* self, xm* _Right)
	{
		uint container = (uint)(*(int*)self);
		if (container == 0U || container != (uint)(*(int*)_Right))
		{
			_invalid_parameter_noinfo();
		}
		return *(int*)((byte*)self + 4) == *(int*)((byte*)_Right + 4);
	}

	/// <summary>
	/// Measures up to the end word at offset 20, which AllocateCapacity sets to the end of the
	/// allocation, so this counts reserved slots, not filled ones. A null first gives 0.
	/// </summary>
	internal unsafe static uint GetSize(yh* self)
	{
		uint first = (uint)(*(int*)((byte*)self + 12));
		uint result;
		if (first == 0U)
		{
			result = 0U;
		}
		else
		{
			result = (uint)((*(int*)((byte*)self + 20) - (int)first) / 28);
		}
		return result;
	}

	/// <summary>
	/// Builds a start position over the 28-byte records with the same checks as SubrangeFromStart.
	/// </summary>
	internal unsafe static zq* SliceFromStart(yh* self, zq* result)
	{
		BufferHeader* value = (BufferHeader*)(*(int*)((byte*)self + 12));
		*(int*)result = 0;
		if ((uint)value > (uint)(*(int*)((byte*)self + 16)))
		{
			_invalid_parameter_noinfo();
		}
		*(int*)result = *(int*)self;
		*(int*)((byte*)result + 4) = (int)value;
		return result;
	}

	internal unsafe static zq* SliceFromEnd(yh* self, zq* result)
	{
		BufferHeader* value = (BufferHeader*)(*(int*)((byte*)self + 16));
		*(int*)result = 0;
		if ((uint)(*(int*)((byte*)self + 12)) > (uint)value)
		{
			_invalid_parameter_noinfo();
		}
		*(int*)result = *(int*)self;
		*(int*)((byte*)result + 4) = (int)value;
		return result;
	}

	/// <summary>
	/// Clears first, last and end up front, so a zero capacity leaves an empty owner and returns
	/// false. Otherwise htb supplies storage for _Capacity records using the slot at offset 8.
	/// First and last both start at the block, and end lies _Capacity * 28 bytes on: a capacity of
	/// 4 starting at 4096 gives an end of 4208.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AllocateCapacity(yh* self, uint _Capacity)
	{
		*(int*)((byte*)self + 12) = 0;
		*(int*)((byte*)self + 16) = 0;
		*(int*)((byte*)self + 20) = 0;
		bool result;
		if (_Capacity == 0U)
		{
			result = false;
		}
		else
		{
			// Capacities above this limit call hsy before the allocation.
			bool tooLarge = _Capacity > 153391689U;
			if (tooLarge)
			{
				hsy();
			}
			BufferHeader* value = htb((ze*)((byte*)self + 8), _Capacity);
			*(int*)((byte*)self + 12) = (int)value;
			*(int*)((byte*)self + 16) = (int)value;
			*(int*)((byte*)self + 20) = (int)_Capacity * 28 + (int)value;
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Runs mlb on each 28-byte record from first up to last, then deletes the block and zeroes the
	/// three pointers. Slots between last and end are not visited.
	/// </summary>
	internal unsafe static void ReleaseAll(yh* self)
	{
		uint first = (uint)(*(int*)((byte*)self + 12));
		if (first != 0U)
		{
			BufferHeader* last = (BufferHeader*)(*(int*)((byte*)self + 16));
			BufferHeader* cursor = (BufferHeader*)first;
			if (cursor != last)
			{
				do
				{
					mlb(cursor);
					cursor = (BufferHeader*)((byte*)cursor + 28);
				}
				while (cursor != last);
			}
			delete((void*)(*(int*)((byte*)self + 12)));
		}
		*(int*)((byte*)self + 12) = 0;
		*(int*)((byte*)self + 16) = 0;
		*(int*)((byte*)self + 20) = 0;
	}

	/// <summary>
	/// Allocates a 4-byte block, stores self's address in it, and stores the block's address in
	/// self's first word, linking the two both ways. A null block leaves that first word null.
	/// </summary>
	internal unsafe static zh* AttachAuxContainer(zh* self, ze* _Al)
	{
		void* block = @new(4U);
		_Aux_cont* container;
		// completed becomes true only after the block is set up; if anything before that throws,
		// the finally deletes the block so it is not lost.
		bool completed = false;
		try
		{
			if (block != null)
			{
				*(int*)block = (int)self;
				container = (_Aux_cont*)block;
			}
			else
			{
				container = null;
			}
			completed = true;
		}
		finally
		{
			if (!completed)
			{
				delete(block, block);
			}
		}
		*(int*)self = (int)container;
		return self;
	}

	/// <summary>
	/// Frees the block stored in the first word, such as the one AttachAuxContainer creates.
	/// </summary>
	internal unsafe static void ReleaseAuxContainer(zr* self)
	{
		delete((void*)(*(int*)self));
	}

	/// <summary>
	/// Returns the allocator unchanged.
	/// </summary>
	internal unsafe static ze* ReturnAllocator(ze* self)
	{
		return self;
	}
}
