/*
 * Turns 8- or 16-bit binary masks into 8-bit display images by scaling the value range 0 to 1
 * across the full 8-bit output, so mask values of 0 and 1 become the two ends of the display
 * range.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using System;

namespace BelleRo.Utilities.Core.DisplayOperations
{
  [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
  [CLSCompliant(true)]
  public class MaskScaleImageProcessor : ImageScaleProcessor
  {
    public MaskScaleImageProcessor()
      : base("MaskScaleImageProcessor")
    {
    }

    public override Pixels Render(Pixels pixels, Dictionary<string, object> metadata)
    {
      if (pixels == null)
      {
        throw new ArgumentNullException("pixels");
      }
      if (pixels.BitDepth != 8 && pixels.BitDepth != 16)
      {
        throw new NotSupportedException("Only 8, 16 bit pixels can be scaled as binary masks");
      }
      // The finally block releases the hold even when the scaling throws.
      pixels.Hold();
      try
      {
        var result = new Pixels8(pixels.Width, pixels.Height);
        PixelOperations.ScaleTo8BitsUsingRange(pixels, 0, 1, result);
        return result;
      }
      finally
      {
        pixels.Release();
      }
    }
  }
}
