/*
 * Provides raw-pointer helpers over native memory layouts. The byte-range copies call memmove_s
 * and return the end of the written range. The parser accessors either reinterpret an object at a
 * fixed byte offset or read a pointer stored at that offset. The optional-value routines copy, set
 * and test values stored as a one-byte engaged flag followed by a payload. Every offset must match
 * the native layout of the type passed in, because nothing here checks sizes. Optional copies
 * always clear the destination flag first and set it only after the payload is written, so an
 * empty source leaves an empty target.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Copies the bytes in [_First, _Last) to _Ptr and returns _Ptr advanced by that count, so the
    /// next copy can start from the returned pointer; self is never read. Example: _First = p and
    /// _Last = p + 5 copy 5 bytes and return _Ptr + 5.
    /// </summary>
    internal static unsafe sbyte* CopyBytesForward(std.zp* self, sbyte* _First, sbyte* _Last, sbyte* _Ptr)
    {
        // The pointer difference, cast to uint, serves both as the count and as the destination
        // size given to memmove_s, so the destination must have room for at least that many bytes.
        uint length = (uint)(_Last - _First);
        sbyte* result = _Ptr + (int)length;

        // An empty range (_First == _Last) skips the call and returns _Ptr unchanged; memmove_s
        // handles overlapping ranges, so source and destination may share one buffer.
        if (0 < length)
            memmove_s(_Ptr, length, _First, length);

        return result;
    }

    /// <summary>
    /// Takes the same steps as CopyBytesForward: it writes _Last - _First bytes at _Ptr and returns
    /// the first byte past them.
    /// </summary>
    internal static unsafe sbyte* CopyBytesAdvance(std.zp* self, sbyte* _First, sbyte* _Last, sbyte* _Ptr)
    {
        uint length = (uint)(_Last - _First);
        sbyte* result = _Ptr + (int)length;

        if (0 < length)
            memmove_s(_Ptr, length, _First, length);

        return result;
    }

    /// <summary>
    /// Dereferences the four-byte slot at offset 4 and returns the aji pointer stored there, not
    /// the address of the slot.
    /// </summary>
    internal static unsafe boost.spirit.impl.aji* ReadAirLink(boost.spirit.air* self)
    {
        return *(boost.spirit.impl.aji**)((byte*)self + 4);
    }

    /// <summary>
    /// Writes 1014 into the first int of the id and returns the same pointer, so the call can be
    /// chained onto construction.
    /// </summary>
    internal static unsafe boost.spirit.parser_id* SetParserIdTo1014(boost.spirit.parser_id* self)
    {
        *(int*)self = 1014;
        return self;
    }

    /// <summary>
    /// Reads the pointer stored at offset 4, in the same way as ReadAirLink.
    /// </summary>
    internal static unsafe boost.spirit.impl.aji* ReadAivLink(boost.spirit.aiv* self)
    {
        return *(boost.spirit.impl.aji**)((byte*)self + 4);
    }

    /// <summary>
    /// Works like SetParserIdTo1014 but stores 1019.
    /// </summary>
    internal static unsafe boost.spirit.parser_id* SetParserIdTo1019(boost.spirit.parser_id* self)
    {
        *(int*)self = 1019;
        return self;
    }

    /// <summary>
    /// Reinterprets self at the same address without reading any bytes, so the result is only
    /// meaningful when the alpha_parser part begins the avd layout.
    /// </summary>
    internal static unsafe boost.spirit.alpha_parser* AsAlphaParser(boost.spirit.avd* self)
    {
        return (boost.spirit.alpha_parser*)self;
    }

    /// <summary>
    /// Returns the same address typed as ym*; no offset is applied.
    /// </summary>
    internal static unsafe boost.spirit.ym* AsYmFromAvd(boost.spirit.avd* self)
    {
        return (boost.spirit.ym*)self;
    }

    internal static unsafe boost.spirit.ajq* AsAjqFromAvf(boost.spirit.avf* self)
    {
        return (boost.spirit.ajq*)self;
    }

    internal static unsafe boost.spirit.yk* AsYkFromAvz(boost.spirit.avz* self)
    {
        return (boost.spirit.yk*)self;
    }

    /// <summary>
    /// Dereferences the slot at offset 8 and returns the aig pointer held there.
    /// </summary>
    internal static unsafe boost.spirit.aig* ReadAvzTag8(boost.spirit.avz* self)
    {
        return *(boost.spirit.aig**)((byte*)self + 8);
    }

    /// <summary>
    /// Reads the pointer stored in the first four bytes of bgm; compare BejAt4FromBgm, which
    /// returns an address instead of reading one.
    /// </summary>
    internal static unsafe boost.spirit.aig* ReadBgmHead(boost.spirit.bgm* self)
    {
        return *(boost.spirit.aig**)self;
    }

    /// <summary>
    /// Returns the address 4 bytes into self without dereferencing it, so writes through the result
    /// change self itself.
    /// </summary>
    internal static unsafe boost.spirit.bej* BejAt4FromBgm(boost.spirit.bgm* self)
    {
        return (boost.spirit.bej*)((byte*)self + 4);
    }

    internal static unsafe boost.spirit.aoi* AsAoiFromAwr(boost.spirit.awr* self)
    {
        return (boost.spirit.aoi*)self;
    }

    /// <summary>
    /// Returns the address of the embedded part that starts 20 bytes into self; nothing is read.
    /// </summary>
    internal static unsafe boost.spirit.aoe* AoeAt20FromAwr(boost.spirit.awr* self)
    {
        return (boost.spirit.aoe*)((byte*)self + 20);
    }

    internal static unsafe boost.spirit.aph* AsPhFromAxa(boost.spirit.axa* self)
    {
        return (boost.spirit.aph*)self;
    }

    /// <summary>
    /// Dereferences offset 12 and returns the aiq pointer stored there.
    /// </summary>
    internal static unsafe boost.spirit.aiq* ReadAxaTag12(boost.spirit.axa* self)
    {
        return *(boost.spirit.aiq**)((byte*)self + 12);
    }

    internal static unsafe boost.spirit.arz* AsArzFromAxu(boost.spirit.axu* self)
    {
        return (boost.spirit.arz*)self;
    }

    /// <summary>
    /// Returns the address 68 bytes into self, where an embedded part of the axu layout begins.
    /// </summary>
    internal static unsafe boost.spirit.yk* YkAt68FromAxu(boost.spirit.axu* self)
    {
        return (boost.spirit.yk*)((byte*)self + 68);
    }

    /// <summary>
    /// Reads the aif pointer at offset 0; ReadAyeTag4 reads the aik pointer in the next slot, at
    /// offset 4.
    /// </summary>
    internal static unsafe boost.spirit.aif* ReadAyeHead(boost.spirit.aye* self)
    {
        return *(boost.spirit.aif**)self;
    }

    internal static unsafe boost.spirit.aik* ReadAyeTag4(boost.spirit.aye* self)
    {
        return *(boost.spirit.aik**)((byte*)self + 4);
    }

    /// <summary>
    /// Applies the same zero-offset reinterpretation as AsAlphaParser, here to boost.ayk.
    /// </summary>
    internal static unsafe boost.spirit.alpha_parser* AsAlphaFromAyk(boost.ayk* self)
    {
        return (boost.spirit.alpha_parser*)self;
    }

    internal static unsafe boost.spirit.ym* AsYmFromAyk(boost.ayk* self)
    {
        return (boost.spirit.ym*)self;
    }

    internal static unsafe boost.spirit.yk* AsYkFromAyy(boost.ayy* self)
    {
        return (boost.spirit.yk*)self;
    }

    /// <summary>
    /// Reads the stored pointer at offset 8 in the same way as ReadAvzTag8, for boost.ayy.
    /// </summary>
    internal static unsafe boost.spirit.aig* ReadAyyTag8(boost.ayy* self)
    {
        return *(boost.spirit.aig**)((byte*)self + 8);
    }

    internal static unsafe boost.spirit.aig* ReadBhkHead(boost.bhk* self)
    {
        return *(boost.spirit.aig**)self;
    }

    /// <summary>
    /// Returns the embedded address at offset 4, matching BejAt4FromBgm, for boost.bhk.
    /// </summary>
    internal static unsafe boost.spirit.bej* BejAt4FromBhk(boost.bhk* self)
    {
        return (boost.spirit.bej*)((byte*)self + 4);
    }

    internal static unsafe boost.spirit.aoi* AsAoiFromAzn(boost.azn* self)
    {
        return (boost.spirit.aoi*)self;
    }

    /// <summary>
    /// Returns the address at offset 20, as AoeAt20FromAwr does, for boost.azn.
    /// </summary>
    internal static unsafe boost.spirit.aoe* AoeAt20FromAzn(boost.azn* self)
    {
        return (boost.spirit.aoe*)((byte*)self + 20);
    }

    internal static unsafe boost.spirit.aph* AsPhFromAzw(boost.azw* self)
    {
        return (boost.spirit.aph*)self;
    }

    internal static unsafe boost.spirit.aiq* ReadAzwTag12(boost.azw* self)
    {
        return *(boost.spirit.aiq**)((byte*)self + 12);
    }

    internal static unsafe boost.spirit.arz* AsArzFromBap(boost.bap* self)
    {
        return (boost.spirit.arz*)self;
    }

    internal static unsafe boost.spirit.yk* YkAt68FromBap(boost.bap* self)
    {
        // Returns the address at offset 68, as YkAt68FromAxu does, for boost.bap.
        return (boost.spirit.yk*)((byte*)self + 68);
    }

    internal static unsafe boost.spirit.aif* ReadBayHead(boost.bay* self)
    {
        return *(boost.spirit.aif**)self;
    }

    internal static unsafe boost.spirit.aik* ReadBayTag4(boost.bay* self)
    {
        return *(boost.spirit.aik**)((byte*)self + 4);
    }

    /// <summary>
    /// The boost.details accessors that follow repeat the offsets used for the avd, avz, bgm, awr,
    /// axa, axu and aye groups, so all three families share one layout.
    /// </summary>
    internal static unsafe boost.spirit.alpha_parser* AsAlphaFromBbe(boost.details.bbe* self)
    {
        return (boost.spirit.alpha_parser*)self;
    }

    internal static unsafe boost.spirit.ym* AsYmFromBbe(boost.details.bbe* self)
    {
        return (boost.spirit.ym*)self;
    }

    internal static unsafe boost.spirit.yk* AsYkFromBbs(boost.details.bbs* self)
    {
        return (boost.spirit.yk*)self;
    }

    internal static unsafe boost.spirit.aig* ReadBbsTag8(boost.details.bbs* self)
    {
        // Dereferences offset 8 and returns the stored aig pointer.
        return *(boost.spirit.aig**)((byte*)self + 8);
    }

    internal static unsafe boost.spirit.aig* ReadBhyHead(boost.details.bhy* self)
    {
        return *(boost.spirit.aig**)self;
    }

    internal static unsafe boost.spirit.bej* BejAt4FromBhy(boost.details.bhy* self)
    {
        return (boost.spirit.bej*)((byte*)self + 4);
    }

    internal static unsafe boost.spirit.aoi* AsAoiFromBch(boost.details.bch* self)
    {
        return (boost.spirit.aoi*)self;
    }

    internal static unsafe boost.spirit.aoe* AoeAt20FromBch(boost.details.bch* self)
    {
        // Returns the address at offset 20 without a read.
        return (boost.spirit.aoe*)((byte*)self + 20);
    }

    internal static unsafe boost.spirit.aph* AsPhFromBcq(boost.details.bcq* self)
    {
        return (boost.spirit.aph*)self;
    }

    internal static unsafe boost.spirit.aiq* ReadBcqTag12(boost.details.bcq* self)
    {
        return *(boost.spirit.aiq**)((byte*)self + 12);
    }

    internal static unsafe boost.spirit.arz* AsArzFromBdj(boost.details.bdj* self)
    {
        return (boost.spirit.arz*)self;
    }

    internal static unsafe boost.spirit.yk* YkAt68FromBdj(boost.details.bdj* self)
    {
        // Returns the address at offset 68 without a read.
        return (boost.spirit.yk*)((byte*)self + 68);
    }

    internal static unsafe boost.spirit.aif* ReadBdsHead(boost.details.bds* self)
    {
        return *(boost.spirit.aif**)self;
    }

    internal static unsafe boost.spirit.aik* ReadBdsTag4(boost.details.bds* self)
    {
        return *(boost.spirit.aik**)((byte*)self + 4);
    }

    /// <summary>
    /// Returns self. The iterator argument is never read; it only selects this overload by its
    /// type.
    /// </summary>
    internal static unsafe std.random_access_iterator_tag* ReturnIteratorTag(std.random_access_iterator_tag* self, std.xo* iterator)
    {
        return self;
    }

    /// <summary>
    /// Returns the int stored in the first four bytes; InitBjkWithValue and CopyAssignBjkFrom are
    /// what write that field.
    /// </summary>
    internal static unsafe int ReadBjkValue(boost.spirit.bjk* self)
    {
        return *(int*)self;
    }

    internal static unsafe int ReadBjlValue(boost.spirit.bjl* self)
    {
        return *(int*)self;
    }

    /// <summary>
    /// Returns self and never reads parser.
    /// </summary>
    internal static unsafe boost.spirit.ahn* ReturnAhnSelf(boost.spirit.ahn* self, boost.spirit.impl.bkf* parser)
    {
        return self;
    }

    /// <summary>
    /// Leaves self, parser and scan unchanged.
    /// </summary>
    internal static unsafe void ScanAhnBkf(boost.spirit.ahn* self, boost.spirit.impl.bkf* parser, boost.spirit.ahe* scan)
    {
    }

    internal static unsafe boost.spirit.impl.aji* ReadAiyLink(boost.spirit.aiy* r)
    {
        return *(boost.spirit.impl.aji**)((byte*)r + 4);
    }

    /// <summary>
    /// Returns the hit it was given, so an earlier match result passes through unchanged; self,
    /// parser and scan are not read.
    /// </summary>
    internal static unsafe boost.spirit.afr* PassHitAhnBkf(boost.spirit.ahn* self, boost.spirit.afr* hit, boost.spirit.impl.bkf* parser, boost.spirit.ahe* scan)
    {
        return hit;
    }

    internal static unsafe boost.spirit.ahf* ReturnAhfSelf(boost.spirit.ahf* self, boost.spirit.impl.bkp* p)
    {
        return self;
    }

    internal static unsafe void ScanAhfBkp(boost.spirit.ahf* self, boost.spirit.impl.bkp* p, boost.spirit.ahe* scan)
    {
    }

    /// <summary>
    /// Passes hit through unchanged, like PassHitAhnBkf.
    /// </summary>
    internal static unsafe boost.spirit.afr* PassHitAhfBkp(boost.spirit.ahf* self, boost.spirit.afr* hit, boost.spirit.impl.bkp* p, boost.spirit.ahe* scan)
    {
        return hit;
    }

    /// <summary>
    /// Returns the int at offset 0; CopyAssignBjm copies this same field first.
    /// </summary>
    internal static unsafe int ReadBjmValue(boost.spirit.bjm* self)
    {
        return *(int*)self;
    }

    internal static unsafe boost.spirit.ahf* ReturnAhfSelfBks(boost.spirit.ahf* self, boost.spirit.impl.bks* p)
    {
        return self;
    }

    internal static unsafe void ScanAhfBks(boost.spirit.ahf* self, boost.spirit.impl.bks* p, boost.spirit.ahe* scan)
    {
    }

    internal static unsafe boost.spirit.afr* PassHitAhfBks(boost.spirit.ahf* self, boost.spirit.afr* hit, boost.spirit.impl.bks* p, boost.spirit.ahe* scan)
    {
        return hit;
    }

    internal static unsafe boost.spirit.ahn* ReturnAhnSelfBkh(boost.spirit.ahn* self, boost.spirit.impl.bkh* parser)
    {
        return self;
    }

    internal static unsafe void ScanAhnBkh(boost.spirit.ahn* self, boost.spirit.impl.bkh* parser, boost.spirit.ahe* scan)
    {
    }

    /// <summary>
    /// Reads the aji pointer stored at offset 4 of r.
    /// </summary>
    internal static unsafe boost.spirit.impl.aji* ReadAitLink(boost.spirit.ait* r)
    {
        return *(boost.spirit.impl.aji**)((byte*)r + 4);
    }

    internal static unsafe boost.spirit.afr* PassHitAhnBkh(boost.spirit.ahn* self, boost.spirit.afr* hit, boost.spirit.impl.bkh* parser, boost.spirit.ahe* scan)
    {
        return hit;
    }

    /// <summary>
    /// Adds the byte distance between _First and _Last to *_Off; tag is unread and only picks the
    /// overload. Example: *_Off = 10 and a 4-byte range leave 14. The sum is unsigned, so it wraps
    /// past uint.MaxValue.
    /// </summary>
    internal static unsafe void AdvanceOffsetByRange(sbyte* _First, sbyte* _Last, uint* _Off, std.random_access_iterator_tag tag)
    {
        *_Off += (uint)(_Last - _First);
    }

    /// <summary>
    /// Performs the same copy as CopyBytesForward into _Dest and returns _Dest plus the byte count;
    /// _Al is never read.
    /// </summary>
    internal static unsafe sbyte* CopyBytesToDestA(sbyte* _First, sbyte* _Last, sbyte* _Dest, std.PointerPair* _Al)
    {
        uint length = (uint)(_Last - _First);
        sbyte* result = _Dest + (int)length;

        if (0 < length)
            memmove_s(_Dest, length, _First, length);

        return result;
    }

    /// <summary>
    /// Identical in effect to CopyBytesToDestA.
    /// </summary>
    internal static unsafe sbyte* CopyBytesToDestB(sbyte* _First, sbyte* _Last, sbyte* _Dest, std.PointerPair* _Al)
    {
        uint length = (uint)(_Last - _First);
        sbyte* result = _Dest + (int)length;

        if (0 < length)
            memmove_s(_Dest, length, _First, length);

        return result;
    }

    /// <summary>
    /// Counts 60-byte steps between two positions. The int at offset 0 must be nonzero and equal in
    /// both objects, or the CRT invalid-parameter handler is called. Then the int at offset 4 of
    /// _Right is subtracted from the one in self and the difference is divided by 60. Example: 1180
    /// and 1000 give 180 / 60 = 3.
    /// </summary>
    internal static unsafe int CountSlotsBetween(std.xp* self, std.xm* _Right)
    {
        int container = *(int*)self;
        if (container == 0 || container != *(int*)_Right)
            _invalid_parameter_noinfo();

        // Integer division truncates toward zero, so a 100-byte gap gives 1, and self before
        // _Right gives a negative count.
        return (*(int*)((byte*)self + 4) - *(int*)((byte*)_Right + 4)) / 60;
    }

    internal static unsafe boost.spirit.impl.aji* ReadAitLinkB(boost.spirit.ait* self)
    {
        return *(boost.spirit.impl.aji**)((byte*)self + 4);
    }

    /// <summary>
    /// Stores 1015 in the id's first int and returns it for chaining.
    /// </summary>
    internal static unsafe boost.spirit.parser_id* SetParserIdTo1015(boost.spirit.parser_id* self)
    {
        *(int*)self = 1015;
        return self;
    }

    internal static unsafe boost.spirit.impl.aji* ReadAiyLinkB(boost.spirit.aiy* self)
    {
        return *(boost.spirit.impl.aji**)((byte*)self + 4);
    }

    /// <summary>
    /// Stores 1020 in the id's first int and returns it for chaining.
    /// </summary>
    internal static unsafe boost.spirit.parser_id* SetParserIdTo1020(boost.spirit.parser_id* self)
    {
        *(int*)self = 1020;
        return self;
    }

    /// <summary>
    /// Reinterprets ave at the same address as an alnum_parser; no bytes are read.
    /// </summary>
    internal static unsafe boost.spirit.alnum_parser* AsAlnumFromAve(boost.spirit.ave* self)
    {
        return (boost.spirit.alnum_parser*)self;
    }

    internal static unsafe boost.spirit.ym* AsYmFromAve(boost.spirit.ave* self)
    {
        return (boost.spirit.ym*)self;
    }

    internal static unsafe boost.spirit.bei* AsBeiFromBgn(boost.spirit.bgn* self)
    {
        return (boost.spirit.bei*)self;
    }

    internal static unsafe boost.spirit.aof* AsAofFromAwq(boost.spirit.awq* self)
    {
        return (boost.spirit.aof*)self;
    }

    /// <summary>
    /// Returns the address 16 bytes into awq, where an embedded ym part begins.
    /// </summary>
    internal static unsafe boost.spirit.ym* YmAt16FromAwq(boost.spirit.awq* self)
    {
        return (boost.spirit.ym*)((byte*)self + 16);
    }

    internal static unsafe boost.spirit.ape* AsApeFromAwz(boost.spirit.awz* self)
    {
        return (boost.spirit.ape*)self;
    }

    /// <summary>
    /// Dereferences offset 8 and returns the aij pointer stored there.
    /// </summary>
    internal static unsafe boost.spirit.aij* ReadAwzTag8(boost.spirit.awz* self)
    {
        return *(boost.spirit.aij**)((byte*)self + 8);
    }

    internal static unsafe boost.spirit.arw* AsArwFromAxt(boost.spirit.axt* self)
    {
        return (boost.spirit.arw*)self;
    }

    /// <summary>
    /// Returns the address 60 bytes into axt without reading it.
    /// </summary>
    internal static unsafe boost.spirit.yk* YkAt60FromAxt(boost.spirit.axt* self)
    {
        return (boost.spirit.yk*)((byte*)self + 60);
    }

    /// <summary>
    /// Copies the int at offset 0, then the optional double at offset 8 (flag byte at 8, value at
    /// 16), and returns self so assignments can chain.
    /// </summary>
    [SpecialName]
    internal static unsafe boost.spirit.bjm* CopyAssignBjm(boost.spirit.bjm* self, boost.spirit.bjm* other)
    {
        *((int*)self) = *((int*)other);
        // The destination flag is cleared before anything else, so an empty source leaves the
        // target empty; the old double bytes stay in place but no longer count as a value.
        boost.bjy* value = (boost.bjy*)((byte*)self + 8);
        *((sbyte*)value) = 0;
        // The double is copied only when the source flag byte is nonzero, and the flag is set
        // after the write. Example: source flag 1 with value 2.5 gives target flag 1 with value
        // 2.5.
        if (*((byte*)other + 8) != 0)
        {
            double* target = (double*)((byte*)value + 8);
            if (target != null)
                *target = *(double*)((byte*)other + 8 + 8);
            *((sbyte*)value) = 1;
        }
        return self;
    }

    internal static unsafe boost.spirit.alnum_parser* AsAlnumFromAyl(boost.ayl* self)
    {
        return (boost.spirit.alnum_parser*)self;
    }

    internal static unsafe boost.spirit.ym* AsYmFromAyl(boost.ayl* self)
    {
        return (boost.spirit.ym*)self;
    }

    internal static unsafe boost.spirit.aof* AsAofFromAzm(boost.azm* self)
    {
        return (boost.spirit.aof*)self;
    }

    internal static unsafe boost.spirit.ym* YmAt16FromAzm(boost.azm* self)
    {
        return (boost.spirit.ym*)((byte*)self + 16);
    }

    internal static unsafe boost.spirit.ape* AsApeFromAzv(boost.azv* self)
    {
        return (boost.spirit.ape*)self;
    }

    internal static unsafe boost.spirit.aij* ReadAzvTag8(boost.azv* self)
    {
        return *(boost.spirit.aij**)((byte*)self + 8);
    }

    internal static unsafe boost.spirit.arw* AsArwFromBao(boost.bao* self)
    {
        return (boost.spirit.arw*)self;
    }

    internal static unsafe boost.spirit.yk* YkAt60FromBao(boost.bao* self)
    {
        return (boost.spirit.yk*)((byte*)self + 60);
    }

    /// <summary>
    /// Copies an optional double laid out as a flag byte at 0 and a value at 8, using the same
    /// clear-then-set order as CopyAssignBjm.
    /// </summary>
    [SpecialName]
    internal static unsafe boost.bjy* CopyAssignBjy(boost.bjy* self, boost.bjy* rhs)
    {
        *((sbyte*)self) = 0;
        if (*((byte*)rhs) != 0)
        {
            double* target = (double*)((byte*)self + 8);
            if (target != null)
                *target = *(double*)((byte*)rhs + 8);
            *((sbyte*)self) = 1;
        }
        return self;
    }

    internal static unsafe boost.spirit.alnum_parser* AsAlnumFromBbf(boost.details.bbf* self)
    {
        return (boost.spirit.alnum_parser*)self;
    }

    internal static unsafe boost.spirit.ym* AsYmFromBbf(boost.details.bbf* self)
    {
        return (boost.spirit.ym*)self;
    }

    internal static unsafe boost.spirit.aof* AsAofFromBcg(boost.details.bcg* self)
    {
        return (boost.spirit.aof*)self;
    }

    internal static unsafe boost.spirit.ym* YmAt16FromBcg(boost.details.bcg* self)
    {
        return (boost.spirit.ym*)((byte*)self + 16);
    }

    internal static unsafe boost.spirit.ape* AsApeFromBcp(boost.details.bcp* self)
    {
        return (boost.spirit.ape*)self;
    }

    internal static unsafe boost.spirit.aij* ReadBcpTag8(boost.details.bcp* self)
    {
        return *(boost.spirit.aij**)((byte*)self + 8);
    }

    internal static unsafe boost.spirit.arw* AsArwFromBdi(boost.details.bdi* self)
    {
        return (boost.spirit.arw*)self;
    }

    internal static unsafe boost.spirit.yk* YkAt60FromBdi(boost.details.bdi* self)
    {
        return (boost.spirit.yk*)((byte*)self + 60);
    }

    /// <summary>
    /// Copies the optional double in bkb with the same clear-copy-set steps; the flag is at offset
    /// 0 and the value at offset 8.
    /// </summary>
    [SpecialName]
    internal static unsafe boost.optional_detail.bkb* CopyAssignOptionalDouble(boost.optional_detail.bkb* self, boost.optional_detail.bkb* rhs)
    {
        *((sbyte*)self) = 0;
        if (*((byte*)rhs) != 0)
        {
            double* target = (double*)((byte*)self + 8);
            if (target != null)
                *target = *(double*)((byte*)rhs + 8);
            *((sbyte*)self) = 1;
        }
        return self;
    }

    /// <summary>
    /// Returns true for any nonzero flag byte. U1 marshalling makes the bool a single byte for
    /// native callers.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasOptionalDouble(boost.optional_detail.bkb* self)
    {
        return *((byte*)self) != 0;
    }

    /// <summary>
    /// Writes *val into the slot at offset 8 and then sets the flag to 1, overwriting any earlier
    /// value whether or not one was set.
    /// </summary>
    internal static unsafe void SetOptionalDouble(boost.optional_detail.bkb* self, double* val)
    {
        double* target = (double*)((byte*)self + 8);
        if (target != null)
            *target = *val;
        *((sbyte*)self) = 1;
    }

    /// <summary>
    /// Returns the payload address whatever the flag says; the bytes there count as a value only
    /// while HasOptionalDouble returns true.
    /// </summary>
    internal static unsafe double* OptionalDoublePtr(boost.optional_detail.bkb* self)
    {
        return (double*)((byte*)self + 8);
    }

    internal static unsafe double* OptionalDoublePtrB(boost.optional_detail.bkb* self)
    {
        return (double*)((byte*)self + 8);
    }

    /// <summary>
    /// Returns p unchanged; self is unread and tag only selects the overload.
    /// </summary>
    internal static unsafe double* ReturnDoublePtr(boost.optional_detail.bkb* self, double* p, boost.mpl.xn tag)
    {
        return p;
    }

    /// <summary>
    /// Returns the address of self as an untyped pointer.
    /// </summary>
    internal static unsafe void* VoidPtrFromBke(boost.optional_detail.bke* self)
    {
        return self;
    }

    /// <summary>
    /// Passes scan, n and count straight to lgl and returns its result; nothing is read or changed
    /// here.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryCountInts(boost.spirit.ahi* scan, int* n, uint* count)
    {
        return lgl(scan, n, count);
    }

    /// <summary>
    /// Forwards to lgm with the same arguments, in the same way as TryCountInts.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryCountIntsAlt(boost.spirit.ahi* scan, int* n, uint* count)
    {
        return lgm(scan, n, count);
    }

    /// <summary>
    /// Forwards to lgp, with n typed as uint instead of int.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryCountUints(boost.spirit.ahi* scan, uint* n, uint* count)
    {
        return lgp(scan, n, count);
    }

    internal static unsafe boost.spirit.ahf* ReturnAhfSelfBky(boost.spirit.ahf* self, boost.spirit.impl.bky* p)
    {
        return self;
    }

    internal static unsafe void ScanAhfBky(boost.spirit.ahf* self, boost.spirit.impl.bky* p, boost.spirit.ahe* scan)
    {
    }

    /// <summary>
    /// Returns hit unchanged; p and scan are unread.
    /// </summary>
    internal static unsafe boost.spirit.afr* PassHitAhfBky(boost.spirit.ahf* self, boost.spirit.afr* hit, boost.spirit.impl.bky* p, boost.spirit.ahe* scan)
    {
        return hit;
    }

    internal static unsafe boost.spirit.ahn* ReturnAhnSelfBkp(boost.spirit.ahn* self, boost.spirit.impl.bkp* parser)
    {
        return self;
    }

    internal static unsafe void ScanAhnBkp(boost.spirit.ahn* self, boost.spirit.impl.bkp* parser, boost.spirit.ahe* scan)
    {
    }

    /// <summary>
    /// Reads the aji pointer at offset 4 of r.
    /// </summary>
    internal static unsafe boost.spirit.impl.aji* ReadAizLink(boost.spirit.aiz* r)
    {
        return *(boost.spirit.impl.aji**)((byte*)r + 4);
    }

    internal static unsafe boost.spirit.afr* PassHitAhnBkp(boost.spirit.ahn* self, boost.spirit.afr* hit, boost.spirit.impl.bkp* parser, boost.spirit.ahe* scan)
    {
        return hit;
    }

    internal static unsafe boost.spirit.ahf* ReturnAhfSelfBla(boost.spirit.ahf* self, boost.spirit.impl.bla* p)
    {
        return self;
    }

    internal static unsafe void ScanAhfBla(boost.spirit.ahf* self, boost.spirit.impl.bla* p, boost.spirit.ahe* scan)
    {
    }

    internal static unsafe boost.spirit.afr* PassHitAhfBla(boost.spirit.ahf* self, boost.spirit.afr* hit, boost.spirit.impl.bla* p, boost.spirit.ahe* scan)
    {
        return hit;
    }

    internal static unsafe boost.spirit.ahn* ReturnAhnSelfBks(boost.spirit.ahn* self, boost.spirit.impl.bks* parser)
    {
        return self;
    }

    internal static unsafe void ScanAhnBks(boost.spirit.ahn* self, boost.spirit.impl.bks* parser, boost.spirit.ahe* scan)
    {
    }

    internal static unsafe boost.spirit.impl.aji* ReadAiuLink(boost.spirit.aiu* r)
    {
        return *(boost.spirit.impl.aji**)((byte*)r + 4);
    }

    internal static unsafe boost.spirit.afr* PassHitAhnBks(boost.spirit.ahn* self, boost.spirit.afr* hit, boost.spirit.impl.bks* parser, boost.spirit.ahe* scan)
    {
        return hit;
    }

    /// <summary>
    /// Builds a default tag value; the iterator is unread, and the result carries no data, only its
    /// type.
    /// </summary>
    internal static unsafe std._Undefined_move_tag MakeUndefinedMoveTag(sbyte** iterator)
    {
        std._Undefined_move_tag result = default(std._Undefined_move_tag);
        return result;
    }

    /// <summary>
    /// Performs the same copy as CopyBytesForward; both tag parameters are unread and only
    /// distinguish this overload.
    /// </summary>
    internal static unsafe sbyte* CopyBytesChecked(sbyte* _First, sbyte* _Last, sbyte* _Dest, std.PointerPair* _Al, std._Undefined_move_tag moveTag, std._Range_checked_iterator_tag checkedTag)
    {
        uint length = (uint)(_Last - _First);
        sbyte* result = _Dest + (int)length;

        if (0 < length)
            memmove_s(_Dest, length, _First, length);

        return result;
    }

    /// <summary>
    /// Dereferences the iterator slot and returns the sbyte pointer it holds.
    /// </summary>
    internal static unsafe sbyte* ReadIteratorPtr(sbyte** _It)
    {
        return *_It;
    }

    /// <summary>
    /// Returns a default tag; neither pointer argument is read.
    /// </summary>
    internal static unsafe std._Scalar_ptr_iterator_tag MakeScalarPtrTag(sbyte** first, sbyte** second)
    {
        std._Scalar_ptr_iterator_tag result = default(std._Scalar_ptr_iterator_tag);
        return result;
    }

    internal static unsafe std._Nonscalar_ptr_iterator_tag MakeNonscalarPtrTag(std.xp* self, boost.spirit.yy** pointer)
    {
        std._Nonscalar_ptr_iterator_tag result = default(std._Nonscalar_ptr_iterator_tag);
        return result;
    }

    /// <summary>
    /// Clears the flag byte at offset 4 and leaves the payload after it untouched; if the flag is
    /// already clear, nothing is written.
    /// </summary>
    internal static unsafe void ClearBlmFlag(boost.spirit.blm* self)
    {
        boost.blv* value = (boost.blv*)((byte*)self + 4);
        if (*((byte*)value) != 0)
            *((sbyte*)value) = 0;
    }

    /// <summary>
    /// Stores 1005 in the id's first int and returns it.
    /// </summary>
    internal static unsafe boost.spirit.parser_id* SetParserIdTo1005(boost.spirit.parser_id* self)
    {
        *(int*)self = 1005;
        return self;
    }

    /// <summary>
    /// Stores 1011 in the id's first int and returns it.
    /// </summary>
    internal static unsafe boost.spirit.parser_id* SetParserIdTo1011(boost.spirit.parser_id* self)
    {
        *(int*)self = 1011;
        return self;
    }

    internal static unsafe boost.spirit.impl.aji* ReadAiuLinkB(boost.spirit.aiu* self)
    {
        return *(boost.spirit.impl.aji**)((byte*)self + 4);
    }

    internal static unsafe boost.spirit.impl.aji* ReadAizLinkB(boost.spirit.aiz* self)
    {
        return *(boost.spirit.impl.aji**)((byte*)self + 4);
    }

    internal static unsafe boost.spirit.ym* AsYmFromBgo(boost.spirit.bgo* self)
    {
        return (boost.spirit.ym*)self;
    }

    /// <summary>
    /// Dereferences offset 4 and returns the aig pointer stored there.
    /// </summary>
    internal static unsafe boost.spirit.aig* ReadBgoTag4(boost.spirit.bgo* self)
    {
        return *(boost.spirit.aig**)((byte*)self + 4);
    }

    internal static unsafe boost.spirit.ang* AsAngFromAwp(boost.spirit.awp* self)
    {
        return (boost.spirit.ang*)self;
    }

    /// <summary>
    /// Returns the address 12 bytes into awp, where an embedded aoe part begins.
    /// </summary>
    internal static unsafe boost.spirit.aoe* AoeAt12FromAwp(boost.spirit.awp* self)
    {
        return (boost.spirit.aoe*)((byte*)self + 12);
    }

    /// <summary>
    /// Reads the ais pointer at offset 0; ReadAwyTag4 reads the aix pointer at offset 4.
    /// </summary>
    internal static unsafe boost.spirit.ais* ReadAwyHead(boost.spirit.awy* self)
    {
        return *(boost.spirit.ais**)self;
    }

    internal static unsafe boost.spirit.aix* ReadAwyTag4(boost.spirit.awy* self)
    {
        return *(boost.spirit.aix**)((byte*)self + 4);
    }

    internal static unsafe boost.spirit.art* AsArtFromAxs(boost.spirit.axs* self)
    {
        return (boost.spirit.art*)self;
    }

    /// <summary>
    /// Returns the address 52 bytes into axs without a read.
    /// </summary>
    internal static unsafe boost.spirit.yk* YkAt52FromAxs(boost.spirit.axs* self)
    {
        return (boost.spirit.yk*)((byte*)self + 52);
    }

    /// <summary>
    /// Clears the flag byte at offset 0 only when it is set; the end state is the same as writing 0
    /// unconditionally.
    /// </summary>
    internal static unsafe void ClearBlvFlag(boost.blv* self)
    {
        if (*((byte*)self) != 0)
            *((sbyte*)self) = 0;
    }

    /// <summary>
    /// Exchanges the int at offset 0 between self and x, then passes the parts at offsets 4 and 8
    /// to ljv and icg, in that order.
    /// </summary>
    internal static unsafe void SwapAhg(boost.spirit.ahg* self, boost.spirit.ahg* x)
    {
        // When self and x are the same object the int exchange is skipped, but ljv and icg are
        // still called.
        if (self != x)
        {
            int temp = *(int*)self;
            *(int*)self = *(int*)x;
            *(int*)x = temp;
        }
        // ljv receives the fields at offset 4, the same place where CopyAssignAhh keeps its
        // optional byte.
        ljv((boost.ahk*)((byte*)self + 4), (boost.ahk*)((byte*)x + 4));
        icg((std.yx*)((byte*)self + 8), (std.yx*)((byte*)x + 8));
    }

    /// <summary>
    /// Returns true when the first int is zero or positive. Example: -1 gives false and 0 gives
    /// true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsAhhNonNegative(boost.spirit.ahh* self)
    {
        int result;
        if (*(int*)self < 0)
            result = 0;
        else
            result = 1;
        return result != 0;
    }

    internal static unsafe boost.spirit.ym* AsYmFromBhj(boost.bhj* self)
    {
        return (boost.spirit.ym*)self;
    }

    internal static unsafe boost.spirit.aig* ReadBhjTag4(boost.bhj* self)
    {
        return *(boost.spirit.aig**)((byte*)self + 4);
    }

    internal static unsafe boost.spirit.ang* AsAngFromAzl(boost.azl* self)
    {
        return (boost.spirit.ang*)self;
    }

    internal static unsafe boost.spirit.aoe* AoeAt12FromAzl(boost.azl* self)
    {
        return (boost.spirit.aoe*)((byte*)self + 12);
    }

    internal static unsafe boost.spirit.ais* ReadAzuHead(boost.azu* self)
    {
        return *(boost.spirit.ais**)self;
    }

    internal static unsafe boost.spirit.aix* ReadAzuTag4(boost.azu* self)
    {
        return *(boost.spirit.aix**)((byte*)self + 4);
    }

    internal static unsafe boost.spirit.art* AsArtFromBan(boost.ban* self)
    {
        return (boost.spirit.art*)self;
    }

    internal static unsafe boost.spirit.yk* YkAt52FromBan(boost.ban* self)
    {
        return (boost.spirit.yk*)((byte*)self + 52);
    }

    /// <summary>
    /// Applies the same sign test to the int at offset 0 of bjm.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsBjmNonNegative(boost.spirit.bjm* self)
    {
        int result;
        if (*(int*)self < 0)
            result = 0;
        else
            result = 1;
        return result != 0;
    }

    /// <summary>
    /// Applies the same sign test to the int at offset 0 of blm.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsBlmNonNegative(boost.spirit.blm* self)
    {
        int result;
        if (*(int*)self < 0)
            result = 0;
        else
            result = 1;
        return result != 0;
    }

    /// <summary>
    /// Clears the flag byte at offset 0 when it is set; the payload byte at offset 1 keeps its old
    /// contents.
    /// </summary>
    internal static unsafe void ClearBlwFlag(boost.optional_detail.blw* self)
    {
        if (*((byte*)self) != 0)
            *((sbyte*)self) = 0;
    }

    /// <summary>
    /// Copies the int at offset 0, then the optional one-byte value at offset 4 (flag at 4, value
    /// at 5), using the clear-then-set order of CopyAssignBjm.
    /// </summary>
    [SpecialName]
    internal static unsafe boost.spirit.ahh* CopyAssignAhh(boost.spirit.ahh* self, boost.spirit.ahh* other)
    {
        *((int*)self) = *((int*)other);
        boost.ahk* value = (boost.ahk*)((byte*)self + 4);
        *((sbyte*)value) = 0;
        // Example: a source with flag 1 and value 7 gives a target with flag 1 and value 7; a
        // source with flag 0 gives flag 0 and leaves the old value byte in place.
        if (*((byte*)other + 4) != 0)
        {
            sbyte* target = (sbyte*)((byte*)value + 1);
            if (target != null)
                *target = *(sbyte*)((byte*)other + 4 + 1);
            *((sbyte*)value) = 1;
        }
        return self;
    }

    /// <summary>
    /// Copies an optional byte whose flag is at offset 0 and whose value is at offset 1; the value
    /// immediately follows the one-byte flag.
    /// </summary>
    [SpecialName]
    internal static unsafe boost.ahk* CopyAssignAhk(boost.ahk* self, boost.ahk* rhs)
    {
        *((sbyte*)self) = 0;
        if (*((byte*)rhs) != 0)
        {
            sbyte* target = (sbyte*)((byte*)self + 1);
            if (target != null)
                *target = *(sbyte*)((byte*)rhs + 1);
            *((sbyte*)self) = 1;
        }
        return self;
    }

    internal static unsafe boost.spirit.ym* AsYmFromBhx(boost.details.bhx* self)
    {
        return (boost.spirit.ym*)self;
    }

    internal static unsafe boost.spirit.aig* ReadBhxTag4(boost.details.bhx* self)
    {
        return *(boost.spirit.aig**)((byte*)self + 4);
    }

    internal static unsafe boost.spirit.ang* AsAngFromBcf(boost.details.bcf* self)
    {
        return (boost.spirit.ang*)self;
    }

    internal static unsafe boost.spirit.aoe* AoeAt12FromBcf(boost.details.bcf* self)
    {
        return (boost.spirit.aoe*)((byte*)self + 12);
    }

    internal static unsafe boost.spirit.ais* ReadBcoHead(boost.details.bco* self)
    {
        return *(boost.spirit.ais**)self;
    }

    internal static unsafe boost.spirit.aix* ReadBcoTag4(boost.details.bco* self)
    {
        return *(boost.spirit.aix**)((byte*)self + 4);
    }

    internal static unsafe boost.spirit.art* AsArtFromBdh(boost.details.bdh* self)
    {
        return (boost.spirit.art*)self;
    }

    internal static unsafe boost.spirit.yk* YkAt52FromBdh(boost.details.bdh* self)
    {
        return (boost.spirit.yk*)((byte*)self + 52);
    }

    internal static unsafe void ClearBlwFlagB(boost.optional_detail.blw* self)
    {
        if (*((byte*)self) != 0)
            *((sbyte*)self) = 0;
    }

    /// <summary>
    /// Copies the optional byte in ahl with the same flag and value offsets and the same order as
    /// CopyAssignAhk.
    /// </summary>
    [SpecialName]
    internal static unsafe boost.optional_detail.ahl* CopyAssignAhl(boost.optional_detail.ahl* self, boost.optional_detail.ahl* rhs)
    {
        *((sbyte*)self) = 0;
        if (*((byte*)rhs) != 0)
        {
            sbyte* target = (sbyte*)((byte*)self + 1);
            if (target != null)
                *target = *(sbyte*)((byte*)rhs + 1);
            *((sbyte*)self) = 1;
        }
        return self;
    }

    /// <summary>
    /// Writes 0 to the flag byte unconditionally, reaching the same state as ClearBlwFlag; tag is
    /// unread.
    /// </summary>
    internal static unsafe void ResetBlwFlag(boost.optional_detail.blw* self, boost.mpl.xn tag)
    {
        *((sbyte*)self) = 0;
    }

    /// <summary>
    /// Returns true when the flag byte at offset 0 is nonzero.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasAhlValue(boost.optional_detail.ahl* self)
    {
        return *((byte*)self) != 0;
    }

    /// <summary>
    /// Returns the payload address at offset 1 whatever the flag says; read it only when
    /// HasAhlValue is true.
    /// </summary>
    internal static unsafe sbyte* AhlValuePtr(boost.optional_detail.ahl* self)
    {
        return (sbyte*)((byte*)self + 1);
    }

    /// <summary>
    /// Returns the bool payload address at offset 1, directly after the flag byte.
    /// </summary>
    internal static unsafe bool* BlwValuePtr(boost.optional_detail.blw* self)
    {
        return (bool*)((byte*)self + 1);
    }

    internal static unsafe sbyte* AhlValuePtrB(boost.optional_detail.ahl* self)
    {
        return (sbyte*)((byte*)self + 1);
    }

    /// <summary>
    /// Returns p unchanged; self and tag are unread.
    /// </summary>
    internal static unsafe sbyte* ReturnSbytePtr(boost.optional_detail.ahl* self, sbyte* p, boost.mpl.xn tag)
    {
        return p;
    }

    internal static unsafe bool* BlwValuePtrB(boost.optional_detail.blw* self)
    {
        return (bool*)((byte*)self + 1);
    }

    /// <summary>
    /// Returns p unchanged; self and tag are unread.
    /// </summary>
    internal static unsafe bool* ReturnBoolPtr(boost.optional_detail.blw* self, bool* p, boost.mpl.xn tag)
    {
        return p;
    }

    /// <summary>
    /// Returns the address of self as void*.
    /// </summary>
    internal static unsafe void* VoidPtrFromAhm(boost.optional_detail.ahm* self)
    {
        return self;
    }

    internal static unsafe void* VoidPtrFromBlx(boost.optional_detail.blx* self)
    {
        return self;
    }

    /// <summary>
    /// Calls liv with a default forward_iterator_tag, so the liv overload taking that tag is
    /// chosen; the iterators are passed on by value.
    /// </summary>
    internal static unsafe void ForwardRangeInsert(std.zp* self, std.xo _Where, std.wb _First, std.wb _Last)
    {
        std.forward_iterator_tag tag = default(std.forward_iterator_tag);
        liv(self, _Where, _First, _Last, tag);
    }

    /// <summary>
    /// Copies only the first int from other and leaves the optional at offset 4 empty by clearing
    /// its flag.
    /// </summary>
    internal static unsafe boost.spirit.bjk* CopyAssignBjkFrom(boost.spirit.bjk* self, boost.spirit.xv* other)
    {
        *((int*)self) = *((int*)other);
        boost.bjw* value = (boost.bjw*)((byte*)self + 4);
        *((sbyte*)value) = 0;
        return self;
    }

    /// <summary>
    /// Stores length at offset 0 and an engaged optional int at offset 4 (flag at 4, value at 8).
    /// Example: length 3 and *val 42 give 3, flag 1, then 42. A length above int.MaxValue becomes
    /// negative after the int cast.
    /// </summary>
    internal static unsafe boost.spirit.bjk* InitBjkWithValue(boost.spirit.bjk* self, uint length, int* val)
    {
        *((int*)self) = (int)length;
        // Clears the flag, writes the value, then sets the flag, the same order the copy routines
        // use.
        boost.bjw* value = (boost.bjw*)((byte*)self + 4);
        *((sbyte*)value) = 0;
        int* target = (int*)((byte*)value + 4);
        if (target != null)
            *target = *val;
        *((sbyte*)value) = 1;
        return self;
    }

    /// <summary>
    /// Copies the first int from other and leaves the optional at offset 4 empty, in the same way
    /// as CopyAssignBjkFrom.
    /// </summary>
    internal static unsafe boost.spirit.bjl* CopyAssignBjlFrom(boost.spirit.bjl* self, boost.spirit.xv* other)
    {
        *((int*)self) = *((int*)other);
        boost.bjx* value = (boost.bjx*)((byte*)self + 4);
        *((sbyte*)value) = 0;
        return self;
    }
}
