using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Media;

namespace BelleRo.Utilities.Image
{
  /// <summary>
  /// Lookup table of colors stored in unmanaged memory. 
  /// </summary>
	[CLSCompliantAttribute(true)]
    public class ColorMap : IDisposable
  {
    /// <summary>
    /// Lookup table.
    /// </summary>
    public IntPtr LookupTable { get; private set; }
    /// <summary>
    /// Length of lookup table.
    /// </summary>
    public int Length { get; private set; }

    bool _alreadyDisposed;

    /// <summary>
    /// Splits each packed entry with BitConverter, which yields the low byte first on little-endian
    /// hosts: byte 0 is blue and byte 3 is alpha.
    /// </summary>
    public IList<Color> ConvertToListOfColor()
    {
      List<Color> colorsDotNet = new List<Color>();
      for (int i = 0; i < Length; i++)
      {
        byte[] colorBytes = BitConverter.GetBytes(this[i]);
        Color color = new Color() { A = colorBytes[3], R = colorBytes[2], G = colorBytes[1], B = colorBytes[0] };
        colorsDotNet.Add(color);
      }
      return colorsDotNet;
    }

    [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
    public unsafe ColorMap(int[] lookupTable)
    {
      Length = lookupTable.Length;
      LookupTable = Marshal.AllocHGlobal(4 * Length);
      int *iptr = (int*)LookupTable.ToPointer();
      for(int i = 0; i < Length; i++)
      {
        iptr[i] = lookupTable[i];
      }
    }

    public unsafe ColorMap(IList<Color> colors)
    {
      if (colors == null) throw new ArgumentNullException("colors");

      Length = colors.Count;
      // Memory from AllocHGlobal is freed only by Dispose; with no finalizer, an undisposed map
      // keeps its block.
      LookupTable = Marshal.AllocHGlobal(4 * Length);
      int* iptr = (int*)LookupTable.ToPointer();
      for (int i = 0; i < Length; i++)
      {
        iptr[i] = Argb2Int32(colors[i].A, colors[i].R, colors[i].G, colors[i].B);
      }      
    }



    /// <summary>
    /// Gets the specified color from the lookup table.
    /// <param name="key">Index of the color map cell.</param>
    /// <returns>32-bit ARGB color.</returns>
    /// </summary>
    public unsafe int this[int key]
    {
      get
      {
        int *iptr = (int*)LookupTable.ToPointer();
        return iptr[key];
      }

    }

    /// <summary>
    /// Creates a color map with a mapping between intensity and color based on monochromatic wavelength.
    /// <param name="wavelength">Wavelength value in nanometers. For example 550nm is green.</param>
    /// <returns>Color map.</returns>
    /// </summary>
    public static ColorMap CreateFromWavelength(double wavelength)
    {
      // Get red, green, blue channels for the given wavelength
      int[] lookupTable = new int[256];
      double red, green, blue;
      WavelengthToRgb(wavelength, out red, out green, out blue);
      // The lookup table holds one int per entry (4 bytes per pixel). 
      for (int c = 0; c < 256; c++)
      {
        // WavelengthToRgb returns channels in 0..1, so multiplying by c gives 0..255 at c = 255;
        // e.g. red 1.0 at c = 128 gives 128.
        lookupTable[c] = ColorMap.Rgb2Int32(red*c, green*c, blue*c); 
      }
      return new ColorMap(lookupTable);
    }
    public static ColorMap CreateFromRgb(byte red, byte green, byte blue)
    {
      int[] lookupTable = new int[256];
      // The lookup table holds one int per entry (4 bytes per pixel). 
      for (int c = 0; c < 256; c++)
      {
        // Linear ramp from black at index 0 to the full given color at index 255; e.g. c = 51
        // gives factor 0.2, so red 200 becomes 40.
        double factor = c / 255.0;
        lookupTable[c] = ColorMap.Rgb2Int32(factor * red, factor * green, factor * blue);
      }
      return new ColorMap(lookupTable);
    }
    public static ColorMap CreateFromArgb(int alpha, int red, int green, int blue)
    {
      int[] lookupTable = new int[256];
      // The lookup table holds one int per entry (4 bytes per pixel). 
      for (int c = 0; c < 256; c++)
      {
        double factor = c / 255.0;
        // Alpha is scaled with the color, so index 0 is fully transparent and index 255 has the
        // given alpha.
        lookupTable[c] = ColorMap.Argb2Int32(factor * alpha, factor * red, factor * green, factor * blue);
      }
      return new ColorMap(lookupTable);
    }

    public static ColorMap Standard()
    {
      // Get int color values for visible spectrum from 380nm (violet) to 645nm (red)
      int[] lookupTable = new int[256];
      for (int c = 0; c < 256; c++)
      {
        // Spreads 256 entries evenly over 380..645 nm: index 0 is 380 nm, 255 is 645 nm, 128 is
        // about 513 nm.
        double wavelength = 380 + 265 * c / 255.0;
        double red, green, blue;
        WavelengthToRgb(wavelength, out red, out green, out blue);
        lookupTable[c] = ColorMap.Rgb2Int32(red * 255, green * 255, blue * 255);
      }
      return new ColorMap(lookupTable);
    }

    /// <summary>
    /// Converts wavelengh value to intensity values of the following color channels : red, green, blue.
    /// </summary>    
    [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
    public static void WavelengthToRgb(double wavelength, out double red, out double green, out double blue)
    {
      double factor = 1.0;
      // Piecewise linear spectrum mapping; below 380 nm and above 780 nm the result is white. The
      // factor dims the two ends, from 0.3 at 380 nm up to 1.0 at 420 nm, and from 1.0 at 700 nm
      // down to 0.3 at 780 nm.
      if (wavelength >= 380)
      {
        if (wavelength < 440)
        {
          if (wavelength < 420)
          {
            factor = 0.3 + 0.7 * (wavelength - 380) / 40.0;
          }
          red = (440 - wavelength) / 60.0;
          green = 0.0;
          blue = 1.0;
        }
        else if (wavelength < 490)
        {
          red = 0.0;
          green = (wavelength - 440) / 50.0;
          blue = 1.0;
        }
        else if (wavelength < 510)
        {
          red = 0.0;
          green = 1.0;
          blue = (510 - wavelength) / 20.0;
        }
        else if (wavelength < 580)
        {
          red = (wavelength - 510) / 70.0;
          green = 1.0;
          blue = 0.0;
        }
        else if (wavelength < 645)
        {
          red = 1.0;
          green = (645 - wavelength) / 65.0;
          blue = 0.0;
        }
        else if (wavelength <= 780)
        {
          red = 1.0;
          green = 0.0;
          blue = 0.0;
          if (wavelength > 700)
          {
            factor = 0.3 + 0.7 * (780 - wavelength) / 80.0;
          }
        }
        else
        {
          red = 1.0;
          green = 1.0;
          blue = 1.0;
        }
      }
      else
      {
        red = 1.0;
        green = 1.0;
        blue = 1.0;
      }
      red = red * factor;
      green = green * factor;
      blue = blue * factor;
    }

    /// <summary>
    /// Transforms red, green, blue numeric values to 32 bit int.
    /// </summary>
    /// <returns>Far from ideal Int32 transformation.</returns>
    public static Int32 Rgb2Int32(double red, double green, double blue)
    {
      // Clamps to 0..255 before rounding so the shifts cannot spill into neighbouring channels.
      if (red > 255) red = 255; else if (red < 0) red = 0;
      if (green > 255) green = 255; else if (green < 0) green = 0;
      if (blue > 255) blue = 255; else if (blue < 0) blue = 0;

      // Alpha is always 0xFF; unchecked is needed because that constant is over int.MaxValue, so
      // the result is negative.
      return unchecked(unchecked((int)(0xFF000000)) + ((Int32)Math.Round(red) << 16) + ((Int32)Math.Round(green) << 8) + ((Int32)Math.Round(blue)));
    }
    /// <summary>
    /// Transforms alpha, red, green, blue numeric values to 32 bit int.
    /// </summary>
    /// <returns>Far from ideal Int32 transformation.</returns>
      public static Int32 Argb2Int32(double alpha, double red, double green, double blue)
    {
      if (alpha > 255) alpha = 255; else if (alpha < 0) alpha = 0;
      if (red > 255) red = 255; else if (red < 0) red = 0;
      if (green > 255) green = 255; else if (green < 0) green = 0;
      if (blue > 255) blue = 255; else if (blue < 0) blue = 0;

      // Alpha of 128 or more sets the sign bit; the result can be negative.
      return ((Int32)Math.Round(alpha) << 24) + ((Int32)Math.Round(red) << 16) + ((Int32)Math.Round(green) << 8) + ((Int32)Math.Round(blue));
    }

    /// <summary>
    /// Calls the lower level dispose function.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }


    /// <summary>
    /// Frees the (unmanaged) memory used by this object. Public implementation uses
    /// the virtual void Dispose(bool) so derived classes can override the dispose function.
    /// </summary>
    /// <param name="isDisposing">True when called explicitly through Dispose.</param>
    [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
    protected virtual void Dispose(bool isDisposing)
    {
      // The lock and flag make repeated or concurrent Dispose calls free the block only once.
      lock (this)
      {
        if (_alreadyDisposed == true)
        {  // Ignore if already disposed
          return;
        }

        Marshal.FreeHGlobal(this.LookupTable);
        _alreadyDisposed = true;
      }
    }
  }
}
