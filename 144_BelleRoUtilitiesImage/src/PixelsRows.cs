using System;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Utilities.Image
{
    // Row access of the pixel buffers: this[row] points at the first pixel of the row, Stride
    // bytes after the one before.

    public partial class Pixels8
    {
        public unsafe byte* this[int row]
        {
            get { return (byte*)PixelData + row * Stride; }
        }
    }

    public partial class Pixels16
    {
        public unsafe ushort* this[int row]
        {
            get { return (ushort*)((byte*)PixelData + row * Stride); }
        }
    }

    public partial class Pixels24
    {
        public unsafe RgbTriple24* this[int row]
        {
            get { return (RgbTriple24*)((byte*)PixelData + row * Stride); }
        }
    }

    public partial class Pixels32
    {
        public unsafe uint* this[int row]
        {
            get { return (uint*)((byte*)PixelData + row * Stride); }
        }
    }

    public partial class Pixels48
    {
        public unsafe RgbTriple48* this[int row]
        {
            get { return (RgbTriple48*)((byte*)PixelData + row * Stride); }
        }
    }
}
