/*
 * Builds the display image for one channel in stages: the channel's scale function runs first,
 * then its color function for 8- and 16-bit sources, then the optional saturation markers from the
 * shared settings. The markers are judged on the original pixels, not the scaled ones. LiveRender
 * copies a Wavelength value from the metadata into the color function and colors whenever the mode
 * is not Grayscale. NonLiveRender returns 32-bit input untouched, skips coloring when IsGrayscale
 * is true and converts 24-bit results to 32 bits.
 */
using System;
using System.Collections.Generic;
using BelleRo.ErrorHandling;
using BelleRo.Globals;
using BelleRo.StatusOutput;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Utilities.Core.DisplayOperations
{
  public static class PixelRenderer
  {
    public static Pixels LiveRender(IMultiChannelRenderSettings renderSettingsForAll, IChannelRenderSettings renderSettings, Pixels pixels, Dictionary<string, object> metadata)
    {
      if (renderSettings == null)
      {
        throw new ArgumentNullException("renderSettings");
      }
      if (pixels == null)
      {
        throw new ArgumentNullException("pixels");
      }

      // The depth is read from the source before scaling, because the switch below chooses the
      // path by source depth and a scaled 16-bit image is 8-bit.
      int pixelBitDepth = pixels.BitDepth;

      Pixels pixelsToDisplay = renderSettings.ScaleFunction.Render(pixels, metadata);
      Pixels displayPixels = null;

      switch (pixelBitDepth)
      {
        case 8:
        case 16:
          {
            Gray8ToRgb colorFunc = renderSettings.ColorFunction;
            if (metadata != null)
            {
              object wave;
              // Double and int values are accepted; any other type becomes 0. For example, an int
              // of 520 becomes 520.0.
              if (metadata.TryGetValue("Wavelength", out wave))
              {
                var waveVal = 0.0;
                if (wave is double)
                {
                  waveVal = (double)wave;
                }
                else if (wave is int)
                {
                  waveVal = (int)wave;
                }
                if (colorFunc.Wavelength.GetValue() != waveVal)
                {
                  // The wavelength is a dependency of the color function's RepresentativeColor, so
                  // a change here rebuilds its color map before the Render below.
                  colorFunc.Wavelength.Value = waveVal;
                }
              }
            }

            var planeColorMode = colorFunc.PlaneColorMode.GetValue();
            if (planeColorMode != (int)ColorMode.Grayscale)
            {
              pixelsToDisplay.Hold();
              displayPixels = colorFunc.Render(pixelsToDisplay);
              pixelsToDisplay.Release();
            }
            else
            {
              displayPixels = pixelsToDisplay;
            }
          }
          break;
        // 24-bit output is already color and passes through. Any other depth leaves displayPixels
        // null.
        case 24:
          displayPixels = pixelsToDisplay;
          break;
      }
      
      if (renderSettingsForAll != null && renderSettingsForAll.ShowSaturationMarkers.GetValue())
      {
        // An image still below 24 bits, for example one left gray in Grayscale mode, is run
        // through the color function before the markers are drawn.
        if (displayPixels != null && displayPixels.BitDepth < 24 && renderSettings.ColorFunction != null)
        {
          displayPixels = renderSettings.ColorFunction.Render(displayPixels);
        }
        // The unscaled input is passed as the original so saturation is judged on raw values.
        displayPixels = renderSettingsForAll.Render(pixels, displayPixels, metadata);
      }

      return displayPixels;
    }

    public static Pixels NonLiveRender(IMultiChannelRenderSettings renderSettingsForAll, IChannelRenderSettings renderSettings, Pixels pixels, Dictionary<string, object> metadata)
    {
      if (renderSettings == null)
      {
        throw new ArgumentNullException("renderSettings");
      }
      // Null and 32-bit input are returned without scaling, coloring or markers.
      if (pixels == null || pixels.BitDepth == 32)
      {
        return pixels;
      }

      Pixels dataToDisplay = renderSettings.ScaleFunction.Render(pixels, metadata);

      switch (pixels.BitDepth)
      {
        case 8:
        case 16:
          {
            if (renderSettings.ColorFunction != null && !renderSettings.ColorFunction.IsGrayscale)
            {
              dataToDisplay = renderSettings.ColorFunction.Render(dataToDisplay);
            }
          }
          break;
        case 24:
          // 24-bit results are widened to 32 bits here, unlike in LiveRender.
          dataToDisplay = PixelOperations.Convert24BitPixelsTo32BitPixels(dataToDisplay) as Pixels;
          break;
      }

      if (renderSettingsForAll != null && renderSettingsForAll.ShowSaturationMarkers.GetValue())
      {
        if (dataToDisplay != null && dataToDisplay.BitDepth < 24 && renderSettings.ColorFunction != null)
        {
          dataToDisplay = renderSettings.ColorFunction.Render(dataToDisplay);
        }
        dataToDisplay = renderSettingsForAll.Render(pixels, dataToDisplay, metadata);
      }

      return dataToDisplay;
    }
  }
}
