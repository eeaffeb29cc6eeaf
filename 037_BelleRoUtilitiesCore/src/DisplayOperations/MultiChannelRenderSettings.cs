/*
 * Holds the render settings shared by all channels, which is a single toggle for saturation
 * markers. When the toggle is on and a marker processor was supplied, Render hands the original
 * and rendered pixels to that processor; otherwise it returns the rendered pixels unchanged.
 * Changing the toggle raises a property change named after the marker processor's id.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using System;

namespace BelleRo.Utilities.Core.DisplayOperations
{
  [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
  [CLSCompliant(true)]
  public class MultiChannelRenderSettings : ParameterSuite, IMultiChannelRenderSettings
  {
    private readonly ISaturationMarkerProcessor _saturationMarkerProcessor;

    /// <summary>
    /// A null processor is accepted; Render then never draws markers.
    /// </summary>
    public MultiChannelRenderSettings(ISaturationMarkerProcessor processor)
      : base(Guid.NewGuid().ToString())
    {
      this._saturationMarkerProcessor = processor;

      this.ShowSaturationMarkers = ValueParameter<bool>.Create(this, "ShowSaturationMarkers", UserStrings.OverlayShowSaturationMarkersName, UserStrings.OverlayShowSaturationMarkersDescription, Facets.DefaultFlags, false, null, _OnSetShowSaturationMarkers);
    }

    private void _OnSetShowSaturationMarkers(ValueParameter<bool> obj)
    {
      // The property name matches the id that SaturationMarkerProcessor passes to its base class.
      RaisePropertyChangedEvent("SaturationMarkerFunction");
    }
       
    public ValueParameter<bool> ShowSaturationMarkers { get; private set; }

    public Pixels Render(Pixels originalPixels, Pixels pixels, Dictionary<string, object> metadata)
    {
      if (this.ShowSaturationMarkers.GetValue() && _saturationMarkerProcessor != null)
      {
        return _saturationMarkerProcessor.Render(originalPixels, pixels, metadata);
      }
      return pixels;
    }
  }
}
