/*
 * Per-channel colour helpers that keep alpha unchanged: invert, darken, and format as "#AARRGGBB"
 * with two upper-case hex digits per channel.
 */
using System;
using System.Windows.Media;

namespace GALRARIX.Utilities
{
  public static class ColorUtilities
  {
    public static Color Invert(Color color)
    {
      return new Color
               {
                 A = color.A,
                 R = (byte)(255 - color.R),
                 G = (byte)(255 - color.G),
                 B = (byte)(255 - color.B),
               };
    }

    public static Color Darken(Color color)
    {
      return new Color
               {
                 A = color.A,
                 R = (byte)ReduceByPercentage(color.R, 40),
                 G = (byte)ReduceByPercentage(color.G, 40),
                 B = (byte)ReduceByPercentage(color.B, 40),
               };
    }

    private static double ReduceByPercentage(double number, int percentageToDarken)
    {
      // Darken passes 40, which keeps 60% of each channel. The byte cast truncates, so 101 becomes
      // 60.
      return number * (100 - percentageToDarken) / 100;
    }

    public static string ConvertToHexString(Color color)
    {
      return String.Format("#{0}{1}{2}{3}", color.A.ToString("X2"), color.R.ToString("X2"), color.G.ToString("X2"), color.B.ToString("X2"));
    }
  }
}
