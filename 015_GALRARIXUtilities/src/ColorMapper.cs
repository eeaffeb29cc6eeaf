/*
 * Maps a number in a min–max range to a colour on a gradient of evenly spaced stops. The
 * constructor builds one bucket for each adjacent pair of colours on a 0–100 scale. GetColor
 * clamps the value, scales it onto that scale, picks the bucket that covers it and blends the
 * bucket's two colours linearly.
 */
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using GALRARIX.Utilities.Properties;

namespace GALRARIX.Utilities
{
  public class ColorMapper
  {
    private class Bucket
    {
      public Color StartColor { get; set; }
      public Color StopColor { get; set; }
      public double MinPositionRange { get; set; }
      public double MaxPositionRange { get; set; }
    }

    private List<Bucket> mBuckets = new List<Bucket>();
    private double mMinimumValue;
    private double mMaximumValue;

    private const double constActualScale = 100;
    private const double constMinimumMaximumDelta = 0.10;

    public ColorMapper(Collection<Color> colors, double minimumValue, double maximumValue)
    {
      mMinimumValue = minimumValue;
      mMaximumValue = maximumValue;

      // Equal bounds would make Scale divide by zero, so the range is widened by 0.10.
      if (mMinimumValue == mMaximumValue)
      {
        mMaximumValue = mMinimumValue + constMinimumMaximumDelta;
      }

      BuildBuckets(VerifyColorsListAndModify(colors));
    }

    private static Collection<Color> VerifyColorsListAndModify(Collection<Color> colors)
    {
      if (colors == null || colors.Count == 0)
      {
        throw new ArgumentNullException(Resources.AtLeastOneColor);
      }

      // A single colour becomes a gradient from white to that colour.
      if (colors.Count == 1)
      {
        return new Collection<Color> { Colors.White, colors[0] };
      }

      return colors;
    }

    private void BuildBuckets(Collection<Color> colors)
    {
      // N colours give N-1 buckets of equal width: three colours give [0,50] and [50,100].
      double positionDelta = constActualScale / (colors.Count - 1);

      double startPosition = 0;
      double stopPosition = positionDelta;

      for (int idx = 0; idx < (colors.Count - 1); idx++)
      {
        var bucket = new Bucket
        {
          StartColor = colors[idx],
          StopColor = colors[idx + 1],
          MinPositionRange = startPosition,
          MaxPositionRange = stopPosition,
        };

        mBuckets.Add(bucket);

        startPosition = stopPosition;
        stopPosition = stopPosition + positionDelta;
      }
    }

    private double Scale(double scaleFromValue)
    {
      double maximumValue = mMaximumValue;
      double minimumValue = mMinimumValue;
      double valueToScale = scaleFromValue;

      // With a range of 10–20, a value of 15 scales to 50.
      var scaledValue = constActualScale * ((valueToScale - minimumValue) / (maximumValue - minimumValue));

      return scaledValue;
    }

    private Bucket GetBucket(double position)
    {
      foreach (var bucket in mBuckets)
      {
        // Adjacent buckets share an edge, so a value on it, such as 50, goes to the earlier
        // bucket.
        if (position >= bucket.MinPositionRange && position <= bucket.MaxPositionRange)
        {
          return bucket;
        }
      }

      return null;
    }

    private static Color GetColorFromBucket(Bucket bucket, double value)
    {
      if (bucket == null) return Colors.Black;

      // These swapped locals pair with the weight below. The weight is 1 at MinPositionRange and 0
      // at MaxPositionRange, so the blend gives StartColor at the low edge and StopColor at the
      // high edge. A value of 25 in [0,50] gives the midpoint.
      Color startColor = bucket.StopColor;
      Color stopColor = bucket.StartColor;

      double weight = (bucket.MaxPositionRange - value) / (bucket.MaxPositionRange - bucket.MinPositionRange);
      double scA = ((stopColor.ScA - startColor.ScA) * weight) + startColor.ScA;
      double scR = ((stopColor.ScR - startColor.ScR) * weight) + startColor.ScR;
      double scG = ((stopColor.ScG - startColor.ScG) * weight) + startColor.ScG;
      double scB = ((stopColor.ScB - startColor.ScB) * weight) + startColor.ScB;
      // The blend uses the float ScRGB channels, not the byte channels.
      Color color = Color.FromScRgb((float)scA, (float)scR, (float)scG, (float)scB);

      return color;
    }

    public Color GetColor(double value)
    {
      // NaN must be caught here because every comparison with NaN is false, so the clamping below
      // would let it through.
      if (double.IsNaN(value))
      {
        return Colors.White;
      }

      if (value < mMinimumValue)
      {
        value = mMinimumValue;
      }

      if (value > mMaximumValue)
      {
        value = mMaximumValue;
      }

      double scaledValue = Scale(value);
      Bucket bucket = GetBucket(scaledValue);
      return GetColorFromBucket(bucket, scaledValue);
    }
  }
}
