using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Utilities.Image
{
	/// <summary>
	/// Histogram with accompanying min,max image intensities
	/// </summary>
  public class HistogramInfo : IHistogramInfo
  {
    public HistogramInfo(IPixels pixels)
      :this(pixels, 0, 0)
    { }

		/// <summary>
		/// Constructs a histogram and max/min info from camera bit depth and other data 
		/// </summary>
		/// <param name="pixels">Image pixels.</param>
		/// <param name="cameraBitDepth">Bit depth of the camera.</param>
		/// <param name="binBitDepth">Bit depth of the histogram bins.</param>
    public HistogramInfo(IPixels pixels, int cameraBitDepth, int binBitDepth)
    {
      HistogramData = PixelOperations.CalculateHistogram(pixels, cameraBitDepth, binBitDepth, 
                                                         out _minimumPixelValue, 
                                                         out _maximumPixelValue,
                                                         out _significantImageBitDepth);
      _imageWidth = pixels.Width;
      _imageHeight = pixels.Height;
    }
    
    /// <summary>
		/// Transforms histogram indices to their corresponding intensity values.
		/// </summary>
		/// <param name="bin">Histogram index.</param>
    /// <returns>Intensity value as a number of quantified "energy units".</returns>
    public int BinToIntensity(int bin)
    {        
      // Assumes the bin count is a power of two; e.g. 256 bins give depth 8.
      int histogramBitDepth = (int)Math.Log(HistogramData.Length, 2);
      // Significant bit depth is higher than histogram bit depth. Calculate new histogram index as follows:
      if (_significantImageBitDepth > histogramBitDepth)
      {
        // Scales a bin up to intensity; e.g. a 12-bit image with 256 bins maps bin 3 to 3 << 4 =
        // 48.
        bin <<= (_significantImageBitDepth - histogramBitDepth);
      }    
      return bin;
    }

    /// <summary>
    /// Returns minimum pixel intensity in an image
    /// </summary>
    public int MinimumPixelValue
    {
      get { return _minimumPixelValue; }
    }
    /// <summary>
    /// Returns highest pixel intensity in an image
    /// </summary>
    public int MaximumPixelValue
    {
      get { return _maximumPixelValue; }
    }

    /// <summary>
    /// Returns stored histogram
    /// </summary>
    public int[] HistogramData { get; private set; }
    
    public void ComputePixelValuesFromPercentages(double lowPercent, double highPercent, out int lowPixelValue, out int highPixelValue)
    {
      // An invalid range is replaced by 50/49, which produces crossed limits; these are evened out
      // at the end.
      if(lowPercent >= highPercent)
      {        
        lowPercent = 50.0;
        highPercent = 49.0;
      }
      
      // The int product can overflow for very large images.
      int totalPixels = _imageWidth*_imageHeight;
      int i;
      
      if(lowPercent == 0)
        {
        // A 0% low limit means the first non-empty bin.
        for(i = 0; (i < HistogramData.Length) && (HistogramData[i] == 0); i++)
        {          
        }
      }
      else
      {
        double thresholdPixels = (totalPixels*lowPercent)/100.0;				
        i = 0;
        int pixelSum = 0;
        // Stops at the first bin where the running count reaches the threshold; that bin becomes
        // the low limit.
        while( (i < HistogramData.Length) && (pixelSum < thresholdPixels) )
        {
          pixelSum += HistogramData[i];
          if(pixelSum < thresholdPixels)
          {
            i++;
					}
				}
			}

      // Clamps the index when every bin was empty or the threshold was never reached.
      if (i == HistogramData.Length)
      {
        --i;
      }
      lowPixelValue = BinToIntensity(i);
      if(highPercent == 100.0)
      {
        i = HistogramData.Length - 1;
        // A 100% high limit means the last non-empty bin; on an all-zero histogram i ends at -1.
        for( ; (i >= 0) && (HistogramData[i] == 0); i--)
				{
        }
			}
      else
			{
        // Counts from the top until (100 - highPercent)% of the pixels have been passed.
        double thresholdPixels = (totalPixels*(100.0 - highPercent))/100.0;
        i = HistogramData.Length - 1;
        int pixelSum = 0;
        while( (i >= 0) && (pixelSum < thresholdPixels) )
				{
          pixelSum += HistogramData[i];
          if(pixelSum < thresholdPixels)
					{
            i--;
					}
				}
			}

      highPixelValue = BinToIntensity(i);
      // A uniform image or crossed percentages can put low above high; low then wins.
      if (lowPixelValue > highPixelValue)
      {
        // Fill the histogram with the same value if image has a uniform content
        highPixelValue = lowPixelValue;
      }
    }

    private readonly int _minimumPixelValue;
    private readonly int _maximumPixelValue;

    private readonly int _significantImageBitDepth;
    
    private readonly int _imageWidth, _imageHeight;
	}
}
