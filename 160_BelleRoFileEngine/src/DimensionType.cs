using System;

namespace BelleRo.FileEngine
{
   /// <summary>
   /// Identifies the dimensions of a multi-dimensional image.
   /// </summary>
   [CLSCompliant(true)]
   public enum DimensionType
   {
      /// <summary>
      /// Explicit values fix each dimension's number; renumbering would change any value already
      /// stored or passed as an int.
      /// </summary>
      Wavelength = 0,
      Z = 1,
      Time = 2,
      Well = 3,
      Site = 4,
      Thumbnail = 5,
      /// <summary>
      /// Acts as a count of the dimensions above it rather than a real dimension.
      /// </summary>
      MaxDimension = 6,
   }
}
