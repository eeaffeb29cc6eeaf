/*
 * Treats a native value as an opaque fixed-size block, with copying and release handed to Module1.
 */
using System.Runtime.InteropServices;

namespace boost
{
    /// <summary>
    /// Reserves 156 bytes with no declared fields, so the buffer is handled only through pointers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 156)]
    internal struct NativeValueBuffer
    {
        public static unsafe void CopyValue(NativeValueBuffer* destination, NativeValueBuffer* source)
        {
            Module1.dnt(destination, source);
        }

        public static unsafe void ReleaseValue(NativeValueBuffer* value)
        {
            Module1.dmf(value);
        }
    }
}
