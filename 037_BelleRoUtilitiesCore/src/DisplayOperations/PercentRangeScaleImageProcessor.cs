/*
 * Stretches contrast automatically: it takes the pixel values at a low and a high histogram
 * percentage, by default 0.05 and 99.95, and scales that value range onto the output. 8- and
 * 16-bit inputs become 8-bit images, and 24-bit inputs stay 24-bit. MinimumPixelValue and
 * MaximumPixelValue keep the range from the last render and start at 0 and 65535 until the first
 * render.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.BaseTypes;
using System;

namespace BelleRo.Utilities.Core.DisplayOperations
{
  [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
  [CLSCompliant(true)]
  public class PercentRangeScaleImageProcessor : ImageScaleProcessor
  {
    public PercentRangeScaleImageProcessor()
      : base("PercentRangeScaleImageProcessor")
    {
      // Both percentages are limited to 0 through 100 and are persisted.
      this.LowPixelPercent = ValueParameter<double>.Create(this, "LowPixelPercent", UserStrings.ScalePercentLowDisplayName, UserStrings.ScalePercentLowDescription, Facets.DefaultFlags | Facets.Persistent, 0.05, new FixedLimitDouble(0, 100), null);
      this.HighPixelPercent = ValueParameter<double>.Create(this, "HighPixelPercent", UserStrings.ScalePercentHighDisplayName, UserStrings.ScalePercentHighDescription, Facets.DefaultFlags | Facets.Persistent, 99.95, new FixedLimitDouble(0, 100), null);

      this.MinimumPixelValue = 0;
      this.MaximumPixelValue = 65535;
    }

    public ValueParameter<double> LowPixelPercent { get; private set; }

    public ValueParameter<double> HighPixelPercent { get; private set; }

    public int MinimumPixelValue { get; private set; }

    public int MaximumPixelValue { get; private set; }

    /// <summary>
    /// The range is recomputed from the histogram on every call, so it follows each new image.
    /// </summary>
    private void _ComputePixelValuesFromPercentages(
      IPixels pixels)
    {      
      var histInfo = pixels.GetHistogramInfo();
      int min, max;
      histInfo.ComputePixelValuesFromPercentages(this.LowPixelPercent.GetValue(), this.HighPixelPercent.GetValue(), out min, out max);
      MinimumPixelValue = min;
      MaximumPixelValue = max;
    }

    public override Pixels Render(Pixels pixels, Dictionary<string, object> metadata)
    {
      // Every path below calls Release to match this Hold, including the path that throws for an
      // unsupported depth.
      pixels.Hold();

      //Adjust range
      if (pixels.BitDepth == 8 || pixels.BitDepth == 16)
      {
        _ComputePixelValuesFromPercentages(pixels);

        //Setup Context.
        var result = new Pixels8(pixels.Width, pixels.Height);
        
        PixelOperations.ScaleTo8BitsUsingRange(pixels,
                                                this.MinimumPixelValue, 
                                                this.MaximumPixelValue, 
                                                result);

        pixels.Release();
        return result;
      }
      
      // Color input keeps its 24-bit layout; only its value range is stretched.
      if (pixels.BitDepth == 24)
      {
        _ComputePixelValuesFromPercentages(pixels);

        //Setup Context.
        var result = new Pixels24(pixels.Width, pixels.Height);
        
        PixelOperations.ScaleTo24BitsUsingRange(pixels,
                                                this.MinimumPixelValue, 
                                                this.MaximumPixelValue, 
                                                result);
                                                
        pixels.Release();
        return result;
      }
      
      // Released before throwing, so an unsupported depth does not leave the input held.
      pixels.Release();
      throw new NotSupportedException("Only 8, 16 and 24 bit pixels can be scaled");
    }
  }
}
