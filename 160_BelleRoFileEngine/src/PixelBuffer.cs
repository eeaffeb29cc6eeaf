using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace BelleRo.FileEngine
{
   /// <summary>
   /// PixelBuffer is a class that holds raw pixels in unmanaged memory.
   /// It is designed to hold 8, 16, 24 or 32 bit uncompressed pixel data.
   /// It is typically used to hold uncompressed data from raster images, such as
   /// brightfield microscopy images, GIS aerial photographs, or satellite images.
   /// It has support for data structures optimized for various types of imaging,
   /// including packed and strided data (such as for Windows raw DIB formatted image
   /// pixels), as well as planar image data.
   /// </summary>
   [CLSCompliant(true)]
   // ReSharper disable once UnusedMember.Global
   public class PixelBuffer : IDisposable
   {
      private readonly int _bufferSize;
      private bool _noDispose;
      private bool _alreadyDisposed;
      private static readonly object s_allocatedMemoryLock = new object();

      /// <summary>
      /// Gets the total number of data bytes currently allocated.
      /// </summary>
      internal static long AllocatedMemory { get; private set; }

      /// <summary>
      /// Gets the total number of PixelBuffer instances currently allocated.
      /// </summary>
      internal static int TotalAllocatedBlocks { get; private set; }

      /// <summary>
      ///  Gets the pointer to the unmanaged PixelBuffer data.
      /// </summary>
      public IntPtr PixelData { [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)] get; private set; }

      /// <summary>
      /// Gets the width of the image within the PixelBuffer.
      /// </summary>
      public int Width { get; private set; }

      /// <summary>
      /// Gets the height of the image within the PixelBuffer.
      /// </summary>
      public int Height { get; private set; }

      /// <summary>
      /// Gets the bit depth of the image within the PixelBuffer.
      /// </summary>
      public int BitDepth { get; private set; }

      /// <summary>
      /// Gets the stride of the image within the PixelBuffer.  Stride is the width in bytes of
      /// bitmap data, rounded up to an even four-byte multiple (padding is added on the high end).
      /// </summary>
      public int Stride { get; private set; }

      #region Constructors

      /// <summary>
      /// Create a PixelBuffer that will contain pixel data with given width, height and bit depth.
      /// </summary>
      /// <param name="width">The width for the new PixelBuffer (in pixels).</param>
      /// <param name="height">The height for the new PixelBuffer (in pixels).</param>
      /// <param name="bitDepth">Number of bits per pixel (8, 16, 24, 32 or 48).</param>
      /// <param name="pixelData">Existing unmanaged pixel memory to use, or IntPtr.Zero to allocate new memory.</param>
      /// <exception cref="ArgumentOutOfRangeException">The method must be passed a valid width, height and bit depth.
      /// </exception>
      public PixelBuffer(int width, int height, int bitDepth, IntPtr pixelData)
      {
         // Width and height must each be at least one pixel; zero or negative sizes are rejected
         // before any memory is touched.
         if (width < 1)
            throw new ArgumentOutOfRangeException("width");
         if (height < 1)
            throw new ArgumentOutOfRangeException("height");

         // Only 8, 16, 24, 32 and 48 bits per pixel are accepted; 1-bit input and every other
         // depth throw, so no field is set for them.
         switch (bitDepth)
         {
            case 1:
               throw new ArgumentOutOfRangeException("bitDepth", "Binary images not yet implemented");
            case 8:
            case 16:
            case 24:
            case 32:
            case 48:
               Width = width;
               Height = height;
               BitDepth = bitDepth;
               // Stride is bytes per row rounded up to a multiple of four, so the buffer size is
               // that padded row length times the height.
               Stride = _StrideFromWidthAndDepth(width, bitDepth);
               _bufferSize = Height * Stride;
               // A caller-supplied pointer is used as it stands and is not checked against the
               // computed size; only IntPtr.Zero causes a fresh allocation.
               PixelData = _AllocateUnmanagedMemory(_bufferSize, pixelData);
               break;
            default:
               throw new ArgumentOutOfRangeException("bitDepth");
         }
      }
      #endregion

      /// <summary>
      /// Called by derived types that do not own the memory, so that disposal updates the counters
      /// but does not free the block.
      /// </summary>
      protected void SetNoDispose()
      {
         _noDispose = true;
      }

      /// <summary>
      /// Hands the raw block to the caller, who then owns it; the instance forgets the pointer so a
      /// later Dispose will not free it.
      /// </summary>
      [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
      public IntPtr DetachPixelData()
      {
         var savedPointer = PixelData;
         PixelData = IntPtr.Zero;
         // The block leaves the diagnostic totals here, since Dispose will no longer see it once
         // PixelData is zero.
         _AdjustMemoryCount(-_bufferSize);
         // Stride is left unchanged, so it can still be read after the pixel data is detached.
         Width = 0;
         Height = 0;
         BitDepth = 0;
         return savedPointer;
      }

      private int _StrideFromWidthAndDepth(int width, int bitDepth)
      {
         // Worked example: a 24-bit image 5 pixels wide has 3 * 5 = 15 bytes per row, and (15 + 3)
         // / 4 * 4 = 16. The depth is divided by 8 before multiplying, so each depth here counts
         // whole bytes.
         return (((bitDepth / 8) * width) + 3) / 4 * 4;
      }

      [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
      [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
      private IntPtr _AllocateUnmanagedMemory(int bufferSize, IntPtr memoryBlock)
      {
         IntPtr memoryBlockPointer;
         // Memory pressure is added only for blocks allocated here; a supplied block is still
         // counted in the diagnostic totals.
         if (memoryBlock == IntPtr.Zero)
         {
            memoryBlockPointer = Marshal.AllocHGlobal(bufferSize);
            GC.AddMemoryPressure(bufferSize);
         }
         else
            memoryBlockPointer = memoryBlock;

         // Every buffer counts as one block and its size, whether allocated here or supplied by
         // the caller.
         _AdjustMemoryCount(bufferSize);

         return memoryBlockPointer;
      }

      /// <summary>
      /// Track memory allocation across all PixelBuffer instances.  This is
      /// diagnostic code and is of no interest to most clients.
      /// </summary>
      /// <param name="size">The memory allocation change.</param>
      private void _AdjustMemoryCount(int size)
      {
         // The counters are static and shared by every instance, and finalizers run on their own
         // thread, so updates are made under a single lock.
         lock (s_allocatedMemoryLock)
         {
            AllocatedMemory += size;
            // Only the sign of the change matters for the block count: positive adds one block,
            // zero or negative removes one.
            if (size > 0)
               TotalAllocatedBlocks++;
            else
               TotalAllocatedBlocks--;
         }
      }

      [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
      [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
      private void _FreeUnmanagedMemory(IntPtr ptr, int bufferSize)
      {
         // The free and the pressure removal are skipped for non-owning buffers, but the counters
         // are always reduced so the totals stay balanced.
         if (!_noDispose)
         {
            Marshal.FreeHGlobal(ptr);
            GC.RemoveMemoryPressure(bufferSize);
         }

         _AdjustMemoryCount(-bufferSize);
      }

      #region IDisposable Members

      /// <summary>
      /// Dispose of the unmanaged memory objects held by this instance.
      /// </summary>
      /// <remarks>
      /// This method calls Dispose(true), which uses the standard resource management programming pattern.
      /// </remarks>
      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
      [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
      protected virtual void Dispose(bool isDisposing)
      {
         // The lock and flag together stop a second Dispose, or the finalizer racing an explicit
         // Dispose, from freeing the same block twice.
         lock (this)
         {
            if (_alreadyDisposed)
               return;

            // A detached or already released buffer has a zero pointer, so there is nothing to
            // free and the counters are left alone.
            if (PixelData != IntPtr.Zero)
            {
               _FreeUnmanagedMemory(PixelData, _bufferSize);
               PixelData = IntPtr.Zero;
            }

            _alreadyDisposed = true;
         }
      }

      /// <summary>
      /// Releases unmanaged memory that was never disposed explicitly; Dispose() suppresses this so
      /// the block is not released twice.
      /// </summary>
      ~PixelBuffer()
      {
         Dispose(false);
      }

      #endregion
   }
}
