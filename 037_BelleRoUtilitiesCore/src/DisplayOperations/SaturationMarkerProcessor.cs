/*
 * Marks exposure problems on a rendered image by comparing each original pixel with 0 and with the
 * largest value the camera bit depth allows. Saturated pixels are marked red, near-saturated
 * yellow, underexposed blue and near-underexposed cyan, with a warning percentage of 2 passed
 * along to the marking routine. The result is always a new 24- or 32-bit image, so the input is
 * left untouched; 8-bit input is converted to 32 bits first. The camera bit depth comes from the
 * CameraBitDepth metadata entry, or otherwise from the pixels' own depth.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;

namespace BelleRo.Utilities.Core.DisplayOperations
{
  [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
  [CLSCompliant(true)]
  public class SaturationMarkerProcessor : ImageProcessor, ISaturationMarkerProcessor
  {
    /// <summary>
    /// The marker colors are pure red, yellow, blue and cyan as RGB triples.
    /// </summary>
    private readonly RgbTriple24 _saturationColor = new RgbTriple24 { R = 255, G = 0, B = 0 };
    private readonly RgbTriple24 _saturationWarningColor = new RgbTriple24 { R = 255, G = 255, B = 0 };
    private readonly RgbTriple24 _underexposureColor = new RgbTriple24 { R = 0, G = 0, B = 255 };
    private readonly RgbTriple24 _underexposureWarningColor = new RgbTriple24 { R = 0, G = 255, B = 255 };

    private const int _warningPercent = 2;

    public SaturationMarkerProcessor()
      : base("SaturationMarkerFunction")
    {
    }

    public RgbTriple24 SaturationColor
    {
      get
      {
        return _saturationColor;
      }
    }

    public RgbTriple24 SaturationWarningColor
    {
      get
      {
        return _saturationWarningColor;
      }
    }

    public RgbTriple24 UnderexposureColor
    {
      get
      {
        return _underexposureColor;
      }
    }

    public RgbTriple24 UnderexposureWarningColor
    {
      get
      {
        return _underexposureWarningColor;
      }
    }

    public virtual Pixels Render(Pixels originalPixels, Pixels pixels, Dictionary<string, object> metadata)
    {
      if (originalPixels == null)
      {
        throw new ArgumentNullException("originalPixels", "The original pixels are required to render saturation markers");
      }
      if (pixels == null)
      {
        // Without a rendered image the original itself is marked, so its depth must then be 8, 24
        // or 32.
        pixels = originalPixels;
      }
      // The markers are placed pixel for pixel, so both images must have the same dimensions.
      if (originalPixels.Width != pixels.Width || originalPixels.Height != pixels.Height)
      {
        throw new InvalidOperationException("The original pixels must be the same size as the rendered pixels");
      }

      //Bitshifting for bitDepth.
      int maxPixelValue = (1 << _GetBitDepth(originalPixels, metadata)) - 1;

      // maxPixelValue is 2 to the bit depth minus 1. For example, CameraBitDepth 12 gives 4095, a
      // 16-bit image without metadata gives 65535, and a 24-bit image counts as 8 bits and gives
      // 255.
      switch (pixels.BitDepth)
      {
        case 8:
          {
            // The conversion produces the new image that receives the markers, so the 8-bit input
            // is not modified.
            var pixels32 = PixelOperations.Convert8BitPixelsTo32BitPixels(pixels);

            PixelOperations.CombineSaturationMarkersWith32BitPixels(
              originalPixels, 0, maxPixelValue,
              _underexposureColor, _saturationColor, _warningPercent, _underexposureWarningColor,
              _saturationWarningColor, pixels32);
            return pixels32 as Pixels;
          }
        case 24:
          {
            // The rendered pixels are copied first so that the markers go onto the copy, not the
            // caller's image.
            var newPixels = new Pixels24(pixels.Width, pixels.Height);
            newPixels.CopyFrom(pixels);
            PixelOperations.CombineSaturationMarkersWith24BitPixels(
              originalPixels, 0, maxPixelValue,
              _underexposureColor, _saturationColor, _warningPercent, _underexposureWarningColor,
              _saturationWarningColor, newPixels);
            return newPixels;
          }
        case 32:
          {
            var newPixels = new Pixels32(pixels.Width, pixels.Height);
            newPixels.CopyFrom(pixels);
            PixelOperations.CombineSaturationMarkersWith32BitPixels(
              originalPixels, 0, maxPixelValue,
              _underexposureColor, _saturationColor, _warningPercent, _underexposureWarningColor,
              _saturationWarningColor, newPixels);
            return newPixels;
          }
        default:
          throw new NotSupportedException("Only 8 bit, 24 bit and 32 bit pixels can have saturation markers");
      }
    }

    /// <summary>
    /// A metadata value is parsed through ToString, so both an int and a numeric string work.
    /// Unparsable values and 0 fall back to the pixel depth, where 24 and 32 are treated as 8 bits
    /// per channel and 48 as 16; other depths are used as they are.
    /// </summary>
    private int _GetBitDepth(IPixels pixels, IDictionary<string, object> metadata)
    {
      int bitDepth = 0;
      if (metadata != null)
      {
        object bitDepthObj;
        metadata.TryGetValue("CameraBitDepth", out bitDepthObj);
        if (bitDepthObj != null)
        {
          if (!(int.TryParse(bitDepthObj.ToString(), out bitDepth)))
          {
            bitDepth = 0;
          }
        }
      }
      if (bitDepth == 0)
      {
        bitDepth = pixels.BitDepth;

        switch (bitDepth)
        {
          case 24:
          case 32:
            bitDepth = 8;
            break;

          case 48:
            bitDepth = 16;
            break;
        }
      }
      return bitDepth;
    }
  }
}
