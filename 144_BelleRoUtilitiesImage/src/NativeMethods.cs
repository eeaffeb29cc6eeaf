using System;

namespace BelleRo.Utilities.Image
{
    /// <summary>
    /// The memory routine the pixel buffers copy with (the Win32 CopyMemory), done in managed code
    /// so it runs on every runtime.
    /// </summary>
    internal static class NativeMethods
    {
        internal static unsafe void CopyMemory(IntPtr destination, IntPtr source, uint length)
        {
            Buffer.MemoryCopy(source.ToPointer(), destination.ToPointer(), length, length);
        }
    }
}
