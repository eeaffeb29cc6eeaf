using System.Runtime.InteropServices;

namespace BelleRo.Utilities.Image.Arithmetic
{
    /// <summary>
    /// One 24-bit colour as the pixel routines in NativeMethods read it: three bytes in B, G, R
    /// order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct Rgb24
    {
        public byte B;
        public byte G;
        public byte R;
    }
}
