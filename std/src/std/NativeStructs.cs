/*
 * Declares two native layouts whose copy and destroy operations only forward to Module1, so their
 * behaviour is entirely that of mla, mlb and ggd.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
    /// <summary>
    /// Size fixes the unmanaged size at 28 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 28)]
    internal struct BufferHeader
    {
        [SpecialName]
        public static unsafe void AssignFrom(BufferHeader* target, BufferHeader* source)
        {
            Module1.mla(target, source);
        }

        [SpecialName]
        public static unsafe void DestroyBuffer(BufferHeader* buffer)
        {
            Module1.mlb(buffer);
        }
    }

    internal struct PointerPair
    {
        [SpecialName]
        public static unsafe void AssignPair(PointerPair* target, PointerPair* source)
        {
            Module1.ggd(target, source);
        }
    }
}
