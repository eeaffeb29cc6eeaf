using System;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.Utilities.BaseTypes {
   /// <summary>
   /// Interface for pixel data.
   /// </summary>
   [CLSCompliant(true)]
   public interface IPixels : IComparable {

      /// <summary>
      /// Creates a new IPixels of the same type as this IPixels.
      /// </summary>
      ///
      /// <remarks>
      /// <para>The actual pixel data in the returned IPixels is unspecified.</para>
      /// </remarks>
      ///
      /// <exception cref="System.ArgumentException">A parameter is invalid.</exception>
      /// <exception cref="System.OutOfMemoryException">Internal memory error.</exception>
      /// <exception cref="Ninject.ActivationException"/>
      /// <exception cref="Ninject.ErrorsException"/>
      ///
      /// <param name="width">Width of the pixel data in pixels.</param>
      /// <param name="height">Height of the pixel data in pixels.</param>
      /// <param name="bitDepth">Data acquisition system's artificial depth in bits.</param>
      ///
      /// <returns>The new pixels.</returns>
      IPixels Create(int width, int height, int bitDepth);

      /// <summary>
      /// Get the unique id.
      /// </summary>
      long Id {
         // The id identifies this pixel buffer. It is not derived from its size or contents.
         get;
         }

      /// <summary>
      /// Get the width in pixels.
      /// </summary>
      int Width {
         get;
         }

      /// <summary>
      /// Get the height in pixels.
      /// </summary>
      int Height {
         get;
         }

      /// <summary>
      /// Get the sample bit depth.
      /// </summary>
      int BitDepth {
         // The bit depth can be less than the storage width. For example, 12-bit samples still
         // occupy 2 bytes each.
         get;
         }

      /// <summary>
      /// Get the number of bytes per pixel.
      /// </summary>
      int ByteDepth {
         // This is the storage size of one pixel and sets the byte width of each row.
         get;
         }

      /// <summary>
      /// Get the stride in bytes. The stride is the number of bytes from the beginning of one row of pixels to the beginning of the next row.
      /// </summary>
      int Stride {
         // The stride can exceed Width * ByteDepth because of row padding. For example, 1000
         // pixels at 2 bytes need at least 2000 bytes per row.
         get;
         }

      /// <summary>
      /// Get the pointer to the pixel data.
      /// </summary>
      IntPtr PixelData {
         // Address rows by stepping Stride bytes from this pointer, not Width * ByteDepth.
         get;
         }

      /// <summary>
      /// Get the buffer size.
      /// </summary>
      int BufferSize {
         // This is an int, so a single buffer is limited to int.MaxValue bytes.
         get;
         }

      /// <summary>
      /// Copies all the header file fields and pixel data.
      /// </summary>
      ///
      /// <remarks>
      /// <para>
      ///	The fields copied include the following: Width, BitDepth, Height, UserData, CustomHeaderData.
      /// </para>
      /// </remarks>
      ///
      /// <param name="pixels">A pixel data to copy pixel and header data from.</param>
      void CopyFrom(IPixels pixels);

      /// <summary>
      /// Get histogram information.
      /// </summary>
      ///
      /// <returns>The histogram.</returns>
      [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
      IHistogramInfo GetHistogramInfo();
      }
   }
