namespace BelleRo.FileEngine
{
   /// <summary>
   /// This allocates the memory as a PixelBuffer, but does not free it.
   /// </summary>
   public class PixelBufferNoDispose : PixelBuffer
   {
      /// <summary>
      /// The pixel memory belongs to someone else: the counters track it, but disposal never frees
      /// it.
      /// </summary>
      public PixelBufferNoDispose(int width, int height, int bitDepth, System.IntPtr pixelData)
         : base(width, height, bitDepth, pixelData)
      {
         SetNoDispose();
      }
   }
}
