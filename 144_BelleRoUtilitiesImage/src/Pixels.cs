/*
 * Base class for images held in unmanaged memory. Factory or a subclass constructor picks the bit
 * depth; _Initialize then computes the row stride and buffer size and allocates or adopts the
 * buffer, and Dispose or the finalizer frees it. A process-wide count of bytes and blocks, guarded
 * by a lock, changes on every allocation, free and detach. Equality and ordering come from a
 * generated Id, not from pixel content. The class also provides bilinear-sampling geometry, buffer
 * copying, a cached histogram and value formatting for its subclasses.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using BelleRo.StatusOutput;
using BelleRo.Utilities.BaseTypes;
using System.Runtime.InteropServices;

namespace BelleRo.Utilities.Image
{
    [CLSCompliant(true)]
    public class Pixels : AutoDisposable, IPixels, IComparable, IMemoryConsumer
    {
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(Pixels));
        /// <summary>
        /// Bytes counted across all instances; changed only inside _AdjustMemoryCount under
        /// s_allocatedMemoryLock.
        /// </summary>
        private static long s_allocatedMemory;
        /// <summary>
        /// Number of counted blocks: incremented on each positive adjustment and decremented
        /// otherwise.
        /// </summary>
        private static int s_totalBlocks;
        private static readonly object s_allocatedMemoryLock = new object();

        /// <summary>
        /// Finds the four pixel centers around a point for bilinear sampling, taking pixel i's
        /// center as i + 0.5. For x = 3.2, left = floor(2.7) = 2, right = floor(3.7) = 3, and the X
        /// distance from the left center is 3.2 - 2 - 0.5 = 0.7. Points from 0 up to Width or
        /// Height inclusive are accepted; others throw PixelsUtilitiesFailureException.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#"), SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "6#"), SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "3#"), SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "4#"), SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "5#")]
        protected void GetSurroundingPixelCoordination(double pointX, double pointY, out int topCoordination, out int leftCoordination,
            out int rightCoordination, out int bottomCoordination, out Point distanceToUpperLeftPixelCenter)
        {
            if (pointX >= 0 && pointX <= Width && pointY >= 0 && pointY <= Height)
            {
                leftCoordination = (int) Math.Floor(pointX - 0.5);
                topCoordination = (int) Math.Floor(pointY - 0.5);
                rightCoordination = (int) Math.Floor(pointX + 0.5);
                bottomCoordination = (int) Math.Floor(pointY + 0.5);
                // The distance is taken before clamping. At x = 0.2, left is -1 and is clamped to
                // 0 while right is 0, so both samples are the same edge pixel and the weight has
                // no effect.
                distanceToUpperLeftPixelCenter = new Point(pointX - leftCoordination - 0.5, pointY - topCoordination - 0.5);
                leftCoordination = Math.Max(leftCoordination, 0);
                topCoordination = Math.Max(topCoordination, 0);
                rightCoordination = Math.Min(rightCoordination, Width - 1);
                bottomCoordination = Math.Min(bottomCoordination, Height - 1);
            }
            else
            {
                throw new PixelsUtilitiesFailureException("pixel coordinate out of range");
            }
        }

        /// <summary>
        /// Allocates a fresh buffer.
        /// </summary>
        public static Pixels Factory(int width, int height, int bitDepth)
        {
            return Factory(width, height, bitDepth, IntPtr.Zero);
        }

        /// <summary>
        /// Picks the subclass by bit depth; any depth other than 8, 16, 24, 32 or 48 throws
        /// ArgumentException. A non-zero buffer is adopted as the pixel store rather than copied.
        /// </summary>
        public static Pixels Factory(int width, int height, int bitDepth, IntPtr buffer)
        {
            Pixels result;
            switch (bitDepth)
            {
                case 8:
                    result = new Pixels8(width, height, buffer);
                    break;
                case 16:
                    result = new Pixels16(width, height, buffer);
                    break;
                case 24:
                    result = new Pixels24(width, height, buffer);
                    break;
                case 32:
                    result = new Pixels32(width, height, buffer);
                    break;
                case 48:
                    result = new Pixels48(width, height, buffer);
                    break;
                default:
                    throw new ArgumentException("Invalid bit depth");
            }
            return result;
        }

        public IPixels Create(int width, int height, int bitDepth)
        {
            return Factory(width, height, bitDepth);
        }

        /// <summary>
        /// Validates the size and depth, assigns a new Id, derives the layout and obtains the
        /// buffer. A 1-bit depth or any unlisted depth throws ArgumentOutOfRangeException before
        /// anything is allocated.
        /// </summary>
        private void _Initialize(int width, int height, int bitDepth, IntPtr pixelData)
        {
            if (width < 1)
            {
                throw new ArgumentOutOfRangeException("width");
            }
            if (height < 1)
            {
                throw new ArgumentOutOfRangeException("height");
            }
            switch (bitDepth)
            {
                // we don't do 1 bit yet
                case 1:
                    throw new ArgumentOutOfRangeException("bitDepth", "Binary images not yet implemented");
                case 8:
                case 16:
                case 24:
                case 32:
                case 48:
                    Id = Key.GenerateKey();
                    Width = width;
                    Height = height;
                    BitDepth = bitDepth;
                    // Bytes per pixel, rounded up: 24 bits give 3 and 48 give 6.
                    ByteDepth = (BitDepth + 7)/8;
                    Stride = _StrideFromWidthAndDepth(width, bitDepth);
                    // The buffer holds Height rows of Stride bytes each, padding included.
                    BufferSize = Height*Stride;
                    PixelData = _AllocateUnmanagedMemory(BufferSize, pixelData);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("bitDepth");
            }
        }

        /// <summary>
        /// Rejects any count other than the full destination size. Stride is a multiple of four, so
        /// a matching size always passes the multiple-of-four check.
        /// </summary>
        private void _CopyFrom(IntPtr sourceData, int byteCount)
        {
            if ((byteCount%4 != 0) || (byteCount != BufferSize))
            {
                throw new ArgumentOutOfRangeException("byteCount",
                                                      "buffer size not a multiple of four or not equal to destination size");
            }

            NativeMethods.CopyMemory( PixelData, sourceData, (uint)byteCount);
        }

        /// <summary>
        /// Bytes per row rounded up to a multiple of four: width 5 at 24 bits needs 15 bytes, and
        /// (15 + 3) / 4 * 4 = 16.
        /// </summary>
        private static int _StrideFromWidthAndDepth(int width, int bitDepth)
        {
            return ((bitDepth/8*width) + 3)/4*4;
        }

        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        protected Pixels(int width, int height, int bitDepth, IntPtr pixelData)
        {
            _Initialize(width, height, bitDepth, pixelData);
        }

        /// <summary>
        /// Allocates its own buffer with the same layout and copies the source pixels into it; the
        /// copy gets a new Id.
        /// </summary>
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        protected Pixels(IPixels pixels)
        {
            if (pixels == null)
            {
                throw new ArgumentNullException("pixels");
            }
            _Initialize(pixels.Width, pixels.Height, pixels.BitDepth, IntPtr.Zero);
            CopyFrom(pixels);
        }

        public long Id { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public int BitDepth { get; private set; }

        public int ByteDepth { get; private set; }

        public int Stride { get; private set; }

        public IntPtr PixelData { get; private set; }

        /// <summary>
        /// Hands the buffer to the caller and resets every dimension to 0. Dispose then finds no
        /// buffer to free, and the caller becomes responsible for it. The shared byte count drops
        /// by the old BufferSize.
        /// </summary>
        public IntPtr DetachPixelData()
        {
            var p = PixelData;
            PixelData = IntPtr.Zero;
            _AdjustMemoryCount(-BufferSize);
            Width = 0;
            Height = 0;
            BitDepth = 0;
            BufferSize = 0;
            ByteDepth = 0;
            Stride = 0;
            return p;
        }

        /// <summary>
        /// Adds size to the shared byte total under the lock; a size of zero or less counts as one
        /// block released.
        /// </summary>
        private static void _AdjustMemoryCount(int size)
        {
            lock (s_allocatedMemoryLock)
            {
                s_allocatedMemory += size;
                if (size > 0)
                {
                    s_totalBlocks++;
                }
                else
                {
                    s_totalBlocks--;
                }
            }
        }

        public int BufferSize { get; private set; }

        /// <summary>
        /// Copies pixels only between images of identical width, height, bit depth and buffer size;
        /// any mismatch throws ArgumentOutOfRangeException.
        /// </summary>
        public void CopyFrom(IPixels pixels)
        {
            if (pixels == null)
            {
                throw new ArgumentNullException("pixels");
            }
            if ((pixels.BufferSize == BufferSize) &&
                ((Width == pixels.Width) && (Height == pixels.Height)) &&
                (BitDepth == pixels.BitDepth))
            {
                _CopyFrom(pixels.PixelData, pixels.BufferSize);
                // Keeps the source reachable until the raw copy ends, so its finalizer cannot free
                // the buffer being read.
                GC.KeepAlive(pixels);
                // The pixels changed, so the cached histogram is dropped.
                _cachedHistogramInfo = null;
            }
            else
            {
                // trying to copy pixels of differing dimensions
                throw new ArgumentOutOfRangeException("pixels", "Size mismatch");
            }
        }

        /// <summary>
        /// Formats the pixel at (x, y) for the 8-, 16-, 24- and 48-bit subclasses; any other type,
        /// Pixels32 included, yields an empty string.
        /// </summary>
        public string GetPixelValueString(int x, int y)
        {
            var pixels8 = this as Pixels8;
            if (pixels8 != null)
            {
                return pixels8.GetPixelValue(x, y).ToString(CultureInfo.CurrentCulture);
            }
            var pixels16 = this as Pixels16;
            if (pixels16 != null)
            {
                return pixels16.GetPixelValue(x, y).ToString(CultureInfo.CurrentCulture);
            }
            var pixels24 = this as Pixels24;
            if (pixels24 != null)
            {
                return pixels24.GetPixelValue(x, y).ToString();
            }
            var pixels48 = this as Pixels48;
            if (pixels48 != null)
            {
                return pixels48.GetPixelValue(x, y).ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Built on the first call and reused until CopyFrom clears it.
        /// </summary>
        private IHistogramInfo _cachedHistogramInfo;
        public IHistogramInfo GetHistogramInfo()
        {
            return _cachedHistogramInfo ?? (_cachedHistogramInfo = new HistogramInfo(this));
        }

        /// <summary>
        /// Builds a new histogram on every call; this result is never cached.
        /// </summary>
        public IHistogramInfo GetHistogramInfo(int cameraBitDepth, int binBitDepth)
        {
            return new HistogramInfo(this, cameraBitDepth, binBitDepth);
        }

        /// <summary>
        /// Whole megabytes only; integer division turns 1.5 MB into 1.
        /// </summary>
        public static long UnmanagedMemoryAllocatedMB
        {
            get
            {
                // bytes in one megabyte
                const long megabyte = 1024L*1024L;
                return (s_allocatedMemory/megabyte);
            }
        }

        /// <summary>
        /// Uses memoryBlock as the buffer when it is non-zero. Otherwise it allocates bufferSize
        /// bytes from the global heap and reports them to the GC as memory pressure. The byte count
        /// grows in both cases.
        /// </summary>
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        private static IntPtr _AllocateUnmanagedMemory(int bufferSize, IntPtr memoryBlock)
        {
            IntPtr data;
            if (memoryBlock == IntPtr.Zero)
            {
                data = Marshal.AllocHGlobal(bufferSize);
                GC.AddMemoryPressure(bufferSize);
            }
            else
            {
                data = memoryBlock;
            }
            _AdjustMemoryCount(bufferSize);
            s_log.DebugFormat("** [Malloc({0})] Total unmanaged memory allocated {1}", bufferSize,
                              s_allocatedMemory);
            return data;
        }

        /// <summary>
        /// Releases the block and lowers both the GC pressure and the shared count by bufferSize.
        /// </summary>
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        private static void _FreeUnmanagedMemory(IntPtr ptr, int bufferSize)
        {
            Marshal.FreeHGlobal(ptr);
            GC.RemoveMemoryPressure(bufferSize);
            _AdjustMemoryCount(-bufferSize);
            s_log.DebugFormat("** [Free({0})] Total unmanaged memory allocated {1}", bufferSize, s_allocatedMemory);
        }

        /// <summary>
        /// Compares only width and height, ignoring bit depth.
        /// </summary>
        public bool AreDimensionsEqual(Pixels pixels)
        {
            if (pixels == null)
            {
                throw new ArgumentNullException("pixels");
            }
            return ((pixels.Width == Width) && (pixels.Height == Height));
        }

        #region AutoDisposable
        /// <summary>
        /// Set once the buffer has been released, so later Dispose calls, from code or from the
        /// finalizer, do nothing.
        /// </summary>
        private bool _alreadyDisposed;

        /// <summary>
        /// Frees whatever buffer PixelData holds, including one adopted from a caller, with
        /// Marshal.FreeHGlobal. Such a buffer must be one that call can release, and it must not be
        /// freed elsewhere. The lock stops two threads from freeing it twice.
        /// </summary>
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        protected override void Dispose(bool isDisposing)
        {
            lock (this)
            {
                if (_alreadyDisposed)
                {
                    return;
                }
                if (PixelData != IntPtr.Zero)
                {
                    _FreeUnmanagedMemory(PixelData, BufferSize);
                    PixelData = IntPtr.Zero;
                }
                _alreadyDisposed = true;
            }
        }

        /// <summary>
        /// Releases the unmanaged buffer if Dispose was never called.
        /// </summary>
        ~Pixels()
        {
            Dispose(false);
        }
        #endregion AutoDisposable

        #region IComparable
        /// <summary>
        /// Orders images by Id. Anything that is not an IPixels, null included, sorts before this
        /// image.
        /// </summary>
        public int CompareTo(object obj)
        {
            var other = obj as IPixels;
            if (other == null)
            {
                return 1;
            }
            return Id.CompareTo(other.Id);
        }
#endregion IComparable

        #region Equals and HashCode
        /// <summary>
        /// Two images are equal when their Ids match, whatever their pixels; an argument that is
        /// not a Pixels is never equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return _Equals(obj as Pixels);
        }

        private bool _Equals(IPixels other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return other.Id == Id;
        }

        /// <summary>
        /// The casts to object keep the null checks from calling this operator recursively.
        /// </summary>
        public static bool operator==(Pixels pointer1, Pixels pointer2)
        {
            // ReSharper disable CompareNonConstrainedGenericWithNull
            // ReSharper disable ExpressionIsAlwaysNull
            if ((object)pointer1 == null)
            {
                return (object)pointer2 == null;
            }
            // ReSharper restore ExpressionIsAlwaysNull
            // ReSharper restore CompareNonConstrainedGenericWithNull
            return pointer1._Equals(pointer2);
        }

        public static bool operator!=(Pixels pointer1, Pixels pointer2)
        {
            return !(pointer1 == pointer2);
        }

        public static bool operator>(Pixels pointer1, Pixels pointer2)
        {
            return pointer1.CompareTo(pointer2) == 1;
        }

        public static bool operator<(Pixels pointer1, Pixels pointer2)
        {
            return pointer1.CompareTo(pointer2) == -1;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion Equals and HashCode

        #region IMemoryConsumer

        /// <summary>
        /// Counts only the pixel buffer, which is 0 after DetachPixelData.
        /// </summary>
        public long MemoryConsumptionInBytes { get { return (BufferSize); } }

        #endregion
    }

}
