/*
 * Colors 8-bit grayscale images for display by giving them a palette chosen from a color mode, or
 * by copying them unchanged in Grayscale mode. The mode, wavelength and custom color parameters
 * are all dependencies of RepresentativeColor, so changing any of them clears the cached color map
 * and rebuilds it at once. GenerateColorMap builds the map lazily, only when the cache is empty,
 * and publishes the map's last entry as RepresentativeColor. Render calls GenerateColorMap before
 * converting, so the palette it attaches always matches the current parameters.
 */
#region o Using Directives o

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Globals;
using BelleRo.Utilities.Parameters;
using Color = System.Windows.Media.Color;

#endregion Using Directives

namespace BelleRo.Utilities.Core.DisplayOperations
{
  [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
  [CLSCompliant(true)]
  public class Gray8ToRgb : ImageProcessor
  {
    public Gray8ToRgb(string id)
      : base(id)
    {
      // These are the modes offered for selection, each with its display text and description;
      // Disabled is not among them, although GenerateColorMap still handles it.
      this.ColorModeInfoCollection = new List<ColorModeInfo>
                                       {
                                         new ColorModeInfo(this, ColorMode.Grayscale, UserStrings.ColorModeGrayscaleText, UserStrings.ColorModeGrayscaleDescription),
                                         new ColorModeInfo(this, ColorMode.ByWavelength, UserStrings.ColorModeByWavelengthText, UserStrings.ColorModeByWavelengthDescription),
                                         new ColorModeInfo(this, ColorMode.ByColor, UserStrings.ColorModeByColorText, UserStrings.ColorModeByColorDescription),
                                         new ColorModeInfo(this, ColorMode.ByColorRed, UserStrings.ColorModeRedText, UserStrings.ColorModeRedDescription),
                                         new ColorModeInfo(this, ColorMode.ByColorGreen, UserStrings.ColorModeGreenText, UserStrings.ColorModeGreenDescription),
                                         new ColorModeInfo(this, ColorMode.ByColorBlue, UserStrings.ColorModeBlueText, UserStrings.ColorModeBlueDescription),
                                         new ColorModeInfo(this, ColorMode.ByColorMap, UserStrings.ColorModeCustomText, UserStrings.ColorModeCustomDescription)
                                       };

      // The custom map starts as the standard map and is only used as the palette in ByColor mode.
      _customColorMap = ColorMap.Standard();

      this.PlaneColorMode = FixedEnumParameter<ColorMode>.Create(this, "ColorMode", UserStrings.ColorModeName, UserStrings.ColorModeDescription, 1);
      this.PlaneColorMode.SetIsPersistent(true);

      this.Wavelength = ValueParameter<double>.Create(this, "Wavelength", UserStrings.ChannelWavelengthName, UserStrings.ChannelWavelengthDescription, 0);
      this.Wavelength.SetIsPersistent(true);

      // The custom color is packed as 0xRRGGBB and unpacked in GenerateColorMap; for example, the
      // default 0xFF00FF gives R 255, G 0 and B 255.
      this.CustomColor = ValueParameter<int>.Create(this, "CustomColor", UserStrings.ColorModeCustomText, UserStrings.ColorModeCustomDescription, Facets.DefaultFlags | Facets.Persistent, 0xFF00FF, null, null);
      this.CustomColor.SetIsPersistent(true);

      // RepresentativeColor holds int.MaxValue until a map is generated. Its three dependencies
      // route every change of mode, wavelength or custom color through _ForceGenerateColorMap.
      this.RepresentativeColor = ValueParameter<int>.Create(this, "RepresentativeColor", string.Empty, string.Empty, int.MaxValue);
      this.RepresentativeColor.AddDependencyOn(this.PlaneColorMode, this._ForceGenerateColorMap);
      this.RepresentativeColor.AddDependencyOn(this.Wavelength, this._ForceGenerateColorMap);
      this.RepresentativeColor.AddDependencyOn(this.CustomColor, this._ForceGenerateColorMap);
    }

    /// <summary>
    /// A null value marks the cache as stale; GenerateColorMap only rebuilds it while it is null.
    /// </summary>
    ColorMap _cachedColorMap;
    ColorMap _customColorMap;

    /// <summary>
    /// Wavelength mode with a wavelength of 0 counts as grayscale too, and NonLiveRender skips
    /// coloring in that case.
    /// </summary>
    public bool IsGrayscale
    {
      get 
      {
        return this.PlaneColorMode.GetValueAsEnum() == ColorMode.Grayscale ||
          (this.PlaneColorMode.GetValueAsEnum() == ColorMode.ByWavelength && this.Wavelength.GetValue() == 0);
      }
    }

    public ColorMap CustomColorMap
    {
      get
      {
        return _customColorMap;
      }
      set
      {
        _customColorMap = value;
        // Any new custom map forces a rebuild, even when the current mode does not use it.
        this._ForceGenerateColorMap(Facets.None);
      }
    }

    public ICollection<ColorModeInfo> ColorModeInfoCollection { get; private set; }

    public ValueParameter<int> RepresentativeColor { get; private set; }

    public FixedEnumParameter<ColorMode> PlaneColorMode { get; private set; }

    public ValueParameter<double> Wavelength { get; private set; }

    public ValueParameter<int> CustomColor { get; private set; }

    /// <summary>
    /// The facets argument is ignored; the signature only has to fit the dependency callback.
    /// Clearing the cache first is what makes GenerateColorMap rebuild instead of returning the old
    /// map.
    /// </summary>
    private void _ForceGenerateColorMap(Facets facets)
    {
      _cachedColorMap = null;
      this.GenerateColorMap();
    }

    public Pixels Render(Pixels pixels)
    {
      if (pixels.BitDepth != 8)
      {
        throw new NotSupportedException("This processor can only color 8-bit grayscale images");
      }

      // Render rejects Disabled mode outright, so the black map built for Disabled in
      // GenerateColorMap is never used as a palette here.
      if (this.PlaneColorMode.GetValueAsEnum() == ColorMode.Disabled)
      {
        throw new NotSupportedException("This image processor is disabled");
      }

      //Set up a new context
      Pixels colorPixels;

      //Don't map colors....

      if (this.PlaneColorMode.GetValue() == (int)ColorMode.Grayscale)//If we are already grayscale and we don't want to alter the mapping...
      {
        //No colors or any additional manipulation to map.           
        pixels.Hold();
        // Returns a new buffer rather than the input, so the caller always owns the result
        // regardless of mode. Hold and Release bracket the read of the source.
        colorPixels = Pixels.Factory(pixels.Width, pixels.Height, pixels.BitDepth);//Create an identical copy of the pixels
        colorPixels.CopyFrom(pixels);
        pixels.Release();
        return colorPixels;
      }

      //We are mapping colors....
      this.GenerateColorMap();
      pixels.Hold();
      // The source is passed as Pixels8, so only 8-bit data reaches the conversion; the bit depth
      // check above has already rejected anything else.
      PixelsIndexedColor indexedColorPixels = _ConvertUsingColorTable(pixels as BelleRo.Utilities.Image.Pixels8, _cachedColorMap);
      pixels.Release();

      return indexedColorPixels;
    }

    /// <summary>
    /// Convert 8-bit gray pixels to indexed color pixels using the indicated color table.
    /// </summary>
    /// <param name="pixels">The pixels object to convert</param>
    /// <param name="colorTable">The color map to be used as the palette</param>
    /// <returns>An indexed color representation of the indicated 8 bit gray image</returns>
    private static PixelsIndexedColor _ConvertUsingColorTable(IPixels pixels, ColorMap colorTable)
    {
      if (pixels == null)
      {
        throw new ArgumentNullException("pixels", "The Pixels object is null");
      }
      if (colorTable == null)
      {
        throw new ArgumentNullException("colorTable", "color-Table is null");
      }

      int width = pixels.Width;
      int height = pixels.Height;

      PixelsIndexedColor result = new PixelsIndexedColor(width, height);

      // The gray values are copied as-is and become palette indexes, so no per-pixel color lookup
      // takes place.
      result.CopyFrom(pixels);

      //For Grayscale conversions, rather than assigning each pixel its corresponding color in the color-table, 
      //we use the color-table as the palette of the new image.  

      result.SetPalette(colorTable);
      return result;
    }

    public ColorMap GenerateColorMap()
    {
      if (_cachedColorMap == null)
      {
        Color redSampleColor = ColorConstant.Red;
        Color greenSampleColor = ColorConstant.Green;
        Color blueSampleColor = ColorConstant.Blue;
        Color whiteSampleColor = ColorConstant.White;
        Color blackSampleColor = ColorConstant.Black;

        switch (this.PlaneColorMode.GetValueAsEnum())
        {
          case ColorMode.ByColorMap:
            // Masks and shifts pull each byte out of the packed custom color, red from bits 16 to
            // 23, green from 8 to 15 and blue from 0 to 7.
            _cachedColorMap = ColorMap.CreateFromRgb(
              (byte)((this.CustomColor.GetValue() & 0xFF0000) >> 16),
              (byte)((this.CustomColor.GetValue() & 0x00FF00) >> 8),
              (byte)(this.CustomColor.GetValue() & 0x0000FF));
            break;
          case ColorMode.ByColorRed:
            _cachedColorMap = ColorMap.CreateFromRgb(redSampleColor.R, redSampleColor.G, redSampleColor.B);
            break;
          case ColorMode.ByColorGreen:
            _cachedColorMap = ColorMap.CreateFromRgb(greenSampleColor.R, greenSampleColor.G, greenSampleColor.B);
            break;
          case ColorMode.ByColorBlue:
            _cachedColorMap = ColorMap.CreateFromRgb(blueSampleColor.R, blueSampleColor.G, blueSampleColor.B);
            break;
          case ColorMode.ByColor:
            // ByColor shares the custom map object itself rather than building a new one.
            _cachedColorMap = _customColorMap;
            break;
          case ColorMode.ByWavelength:
            _cachedColorMap = ColorMap.CreateFromWavelength(this.Wavelength.GetValue());
            break;
          case ColorMode.Grayscale:
            _cachedColorMap = ColorMap.CreateFromRgb(whiteSampleColor.R, whiteSampleColor.G, whiteSampleColor.B);
            break;
          case ColorMode.Disabled:
            _cachedColorMap = ColorMap.CreateFromRgb(blackSampleColor.R, blackSampleColor.G, blackSampleColor.B);//Off means a black image.
            break;
          default:
            // Any mode value not listed here fails instead of leaving the cache null.
            throw new NotSupportedException("Color mode is not supported");
        }

        // The last palette entry is the one the highest gray index maps to, and it is published as
        // the color that represents this channel.
        this.RepresentativeColor.SetValue(_cachedColorMap[_cachedColorMap.Length - 1]);
      }

      return _cachedColorMap;
    }
  }
}
