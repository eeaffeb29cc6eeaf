/*
 * Wavelength protocol that writes only emission-side parameters. Setup requires an ITunableWL
 * detect method and wavelength settings, sets multichromatic measurement for more than one
 * emission wavelength, and fills up to four emission filters, the wavelength count and any
 * emission bandwidth. Last, it turns on unfiltered emission when the settings ask for defaults.
 * Every value is range-checked before assignment, so a failure throws after earlier parameters
 * have already changed.
 */
namespace SoftMaxPro.MultiModeRead.Protocols
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using Apex.Extensibility.Interfaces;
  using SoftMaxPro.MultiModeSettings;
  using SoftMaxPro.MultiModeSettings.ReadTypeBasedSettings;
  using SoftMaxPro.MultiModeSettings.WavelengthSettings;


  internal class TuneLumiWavelengthParameters : IProtocol
  {
    #region Private Members

    private readonly IDetectMethod _detectMethod;
    private readonly IReadTypeBasedInternalSettings _settings;
    protected int _CurrentWavelengthIndex;

    #endregion

    #region Protected Members

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    protected IDetectMethod DetectMethod
    {
      get
      {
        return _detectMethod;
      }
    }

    protected IReadTypeBasedInternalSettings Settings
    {
      get
      {
        return _settings;
      }
    }
    #endregion

    #region Internal Members

    /// <summary>
    /// The only way to create the class, because the constructor is private.
    /// </summary>
    internal static IProtocol Generate(IDetectMethod detectMethod, IReadTypeBasedInternalSettings settings, int wavelengthIndex)
    {
      return new TuneLumiWavelengthParameters(detectMethod, settings, wavelengthIndex);
    }
    #endregion

    private TuneLumiWavelengthParameters(IDetectMethod detectMethod, IReadTypeBasedInternalSettings settings, int wavelengthIndex)
    {
      _detectMethod = detectMethod;
      _settings = settings;
      _CurrentWavelengthIndex = wavelengthIndex;
    }

    public IProtocolSettings Setup()
    {
      // cast
      var tuneLumiWLDetect = DetectMethod as ITunableWL;
      // The cast result is needed after the loop, to set UnfilteredEmission on the same detect
      // method.
      if (tuneLumiWLDetect == null)
      {
        throw new InvalidParameterException();
      }

      // check null before cast
      var wavelengthSettings = InternalReadTypeSettingsConverter.ExtractSettings<IWavelengthSettings>(Settings);
      if (wavelengthSettings == null)
      {
        throw new InvalidParameterException();
      }

      // set measure type
      if (Settings.EmissionWavelengths().Count() > 1)
      {
        // Set only when Settings lists two or more emission wavelengths; otherwise MeasType is
        // left unchanged.
        _detectMethod.MeasType = MeasureTypes.Multichromatic;
      }

      var protocolSettings = new ProtocolSettings();
      protocolSettings.ReadModeTitle = _detectMethod.FilterCarriers;

      // Counted once; the loop still re-reads GetWavelengths for each value it writes.
      var wavelengthPairsCount = wavelengthSettings.GetWavelengths().Count;
      foreach (var para in _detectMethod.Parameters)
      {
        // The first filter may be named either EmissionFilter or EmissionFilter1 and is written
        // whatever the count is. With an empty list, ElementAtOrDefault supplies the default
        // value, which is still range-checked.
        if (para.Name == "EmissionFilter" || para.Name == "EmissionFilter1")
        {
          ProtocolUtility.CheckMinMax(wavelengthSettings.GetWavelengths().ElementAtOrDefault(0), para);
          para.Value = wavelengthSettings.GetWavelengths().ElementAtOrDefault(0);
        }
        else if (para.Name == "EmissionFilter2" && wavelengthPairsCount > 1)
        {
          // Numbered filters read GetWavelengths by position only when enough wavelengths exist.
          // With 3 wavelengths, filters 2 and 3 take indexes 1 and 2, and EmissionFilter4 keeps
          // its value.
          double value = wavelengthSettings.GetWavelengths().ElementAtOrDefault(1);
          ProtocolUtility.CheckMinMax(value, para);
          para.Value = value;
        }
        else if (para.Name == "EmissionFilter3" && wavelengthPairsCount > 2)
        {
          double value = wavelengthSettings.GetWavelengths().ElementAtOrDefault(2);
          ProtocolUtility.CheckMinMax(value, para);
          para.Value = value;
        }
        else if (para.Name == "EmissionFilter4" && wavelengthPairsCount > 3)
        {
          double value = wavelengthSettings.GetWavelengths().ElementAtOrDefault(3);
          ProtocolUtility.CheckMinMax(value, para);
          para.Value = value;
        }
        else if (para.Name == "NrOfWavelengthPairs")
        {
          // Writes the count from GetWavelengths, for example 2 for two wavelengths, after
          // checking it against the parameter's range.
          ProtocolUtility.CheckMinMax(wavelengthPairsCount, para);
          para.Value = wavelengthPairsCount;
        }
        else if (para.Name == "EmBandWidth")
        {
          // Extracted each time EmBandWidth is met; when the settings are absent, the bandwidth is
          // left as is.
          var bandwidthSettings = InternalReadTypeSettingsConverter.ExtractSettings<IBandwidthSettings>(Settings);
          if (bandwidthSettings != null)
          {
            ProtocolUtility.CheckMinMax(bandwidthSettings.SelectedEmBandwidth, para);
            para.Value = bandwidthSettings.SelectedEmBandwidth;
          }
        }
      }

      // Only ever sets UnfilteredEmission to true; when IsUseDefault is false, the current value
      // is kept.
      if (wavelengthSettings.IsUseDefault)
      {
        tuneLumiWLDetect.UnfilteredEmission = true;
      }

      return protocolSettings;
    }
  }
}
