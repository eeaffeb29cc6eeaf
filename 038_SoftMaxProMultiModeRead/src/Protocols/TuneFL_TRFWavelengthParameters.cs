/*
 * Tunable-wavelength protocol that configures excitation and emission filter pairs. Setup requires
 * an ITunableWL detect method and wavelength settings, switches to multichromatic measurement when
 * more than one emission wavelength is set, then writes up to four pairs, the pair count and any
 * bandwidths into the method's named parameters. Every write goes through VerifyAndAssign, so an
 * out-of-range value throws partway through the loop, after earlier parameters have already been
 * written.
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

  internal class TuneFL_TRFWavelengthParameters : IProtocol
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
      return new TuneFL_TRFWavelengthParameters(detectMethod, settings, wavelengthIndex);
    }
    #endregion

    private TuneFL_TRFWavelengthParameters(IDetectMethod detectMethod, IReadTypeBasedInternalSettings settings, int wavelengthIndex)
    {
      _detectMethod = detectMethod;
      _settings = settings;
      _CurrentWavelengthIndex = wavelengthIndex;
    }

    public IProtocolSettings Setup()
    {
      // cast
      var tuneFLWLDetect = _detectMethod as ITunableWL;
      // The cast acts as a type check: a detect method without ITunableWL is rejected with
      // InvalidParameterException before anything is changed.
      if (tuneFLWLDetect == null)
      {
        throw new InvalidParameterException();
      }

      // check null before cast
      var wavelengthSettings = InternalReadTypeSettingsConverter.ExtractSettings<IWavelengthSettings>(Settings);
      // Without wavelength settings there is nothing to write, so Setup throws before touching
      // MeasType.
      if (wavelengthSettings == null)
      {
        throw new InvalidParameterException();
      }

      // set measure type
      if (Settings.EmissionWavelengths().Count() > 1)
      {
        // Reached when Settings reports two or more emission wavelengths. With one or none,
        // MeasType keeps its current value.
        DetectMethod.MeasType = MeasureTypes.Multichromatic;
      }

      var protocolSettings = new ProtocolSettings();
      protocolSettings.ReadModeTitle = _detectMethod.FilterCarriers;

      // May be null; in that case ExBandWidth and EmBandWidth are left as they are.
      var bandwidthSettings = InternalReadTypeSettingsConverter.ExtractSettings<IBandwidthSettings>(Settings);

      // The pair count gates the numbered filters. With 2 pairs, ExcitationFilter2 and
      // EmissionFilter2 are set from index 1, while filters 3 and 4 keep their values.
      var wavelengthPairsCount = wavelengthSettings.GetWavelengths().Count;
      // Names are matched exactly and exclusively in this chain, so each parameter receives at
      // most one value and unlisted parameters are left untouched.
      foreach (var para in _detectMethod.Parameters)
      {
        if (para.Name == "ExcitationFilter")
        {
          // The first pair is always written. With no wavelengths, ElementAtOrDefault yields the
          // element type's default value, which VerifyAndAssign still range-checks.
          para.VerifyAndAssign(wavelengthSettings.ExcitationWavelengths().ElementAtOrDefault(0));
        }
        else if (para.Name == "EmissionFilter")
        {
          para.VerifyAndAssign(wavelengthSettings.EmissionWavelengths().ElementAtOrDefault(0));
        }
        else if (para.Name == "ExcitationFilter2" && wavelengthPairsCount > 1)
        {
          para.VerifyAndAssign(wavelengthSettings.ExcitationWavelengths().ElementAtOrDefault(1));
        }
        else if (para.Name == "EmissionFilter2" && wavelengthPairsCount > 1)
        {
          para.VerifyAndAssign(wavelengthSettings.EmissionWavelengths().ElementAtOrDefault(1));
        }
        else if (para.Name == "ExcitationFilter3" && wavelengthPairsCount > 2)
        {
          para.VerifyAndAssign(wavelengthSettings.ExcitationWavelengths().ElementAtOrDefault(2));
        }
        else if (para.Name == "EmissionFilter3" && wavelengthPairsCount > 2)
        {
          para.VerifyAndAssign(wavelengthSettings.EmissionWavelengths().ElementAtOrDefault(2));
        }
        else if (para.Name == "ExcitationFilter4" && wavelengthPairsCount > 3)
        {
          para.VerifyAndAssign(wavelengthSettings.ExcitationWavelengths().ElementAtOrDefault(3));
        }
        else if (para.Name == "EmissionFilter4" && wavelengthPairsCount > 3)
        {
          para.VerifyAndAssign(wavelengthSettings.EmissionWavelengths().ElementAtOrDefault(3));
        }
        else if (para.Name == "NrOfWavelengthPairs")
        {
          // Writes the pair count itself, for example 3 for three pairs, subject to the
          // parameter's range.
          para.VerifyAndAssign(wavelengthPairsCount);
        }
        else if (para.Name == "ExBandWidth")
        {
          if (bandwidthSettings != null)
          {
            // Excitation and emission bandwidths come from the same optional settings object, so
            // either both can be set or neither is.
            para.VerifyAndAssign(bandwidthSettings.SelectedExBandwidth);
          }
        }
        else if (para.Name == "EmBandWidth")
        {
          if (bandwidthSettings != null)
          {
            para.VerifyAndAssign(bandwidthSettings.SelectedEmBandwidth);
          }
        }
      }

      // ShowOptimizationDialog and ReadOrder stay at their defaults here.
      return protocolSettings;
    }
  }
}
