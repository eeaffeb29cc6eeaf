/*
 * Spectrum protocol that configures a tunable-wavelength detect method entirely inside
 * ApplyTuneSettings. The sweep type in the settings decides whether excitation or emission spans
 * the spectrum range while the other side stays fixed at one wavelength; ProcessSpectrumParams
 * does nothing.
 */
namespace SoftMaxPro.MultiModeRead.Protocols
{
  using Apex.Extensibility.Interfaces;
  using SoftMaxPro.MultiModeSettings;
  using SoftMaxPro.MultiModeSettings.ReadTypeBasedSettings;


  internal class TuneSpectrumProtocol : SpectrumProtocolBase
  {
    internal static IProtocol Generate(IDetectMethod detectMethod, IReadTypeBasedInternalSettings settings, int wavelengthIndex)
    {
      return new TuneSpectrumProtocol(detectMethod, settings, wavelengthIndex);
    }

    private TuneSpectrumProtocol(IDetectMethod detectMethod, IReadTypeBasedInternalSettings settings, int wavelengthIndex)
      : base(detectMethod, settings, wavelengthIndex)
    {
    }

    /// <summary>
    /// Throws InvalidParameterException unless the detect method is ITunableWL and spectrum
    /// wavelength settings exist; only then is a sweep direction chosen.
    /// </summary>
    protected override void ApplyTuneSettings(IDetectMethod detectMethod)
    {
      var method = detectMethod as ITunableWL;
      if (method == null)
      {
        throw new InvalidParameterException();
      }

      // check null before cast
      var wavelengthSettings = InternalReadTypeSettingsConverter.ExtractSettings<ISpectrumWavelengthSettings>(Settings);
      if (wavelengthSettings == null)
      {
        throw new InvalidParameterException();
      }

      // Any settings that do not report an excitation sweep fall through to the emission sweep.
      if (wavelengthSettings.IsExcitationSweepType())
      {
        ProcessExcitationSweep(method, wavelengthSettings);
      }
      else
      {
        ProcessEmissionSweep(method, wavelengthSettings);
      }
    }

    protected override void ProcessSpectrumParams(ISpectrumWavelengthSettings wavelengthSettings)
    {
    }

    /// <summary>
    /// For example, spectrum 300 to 600 with WavelengthValue 450 gives excitation 300 to 600 and
    /// emission fixed at 450 for both start and end. Each check throws before its assignment, so
    /// later values stay unset on failure.
    /// </summary>
    private void ProcessExcitationSweep(ITunableWL tunableWLMethod, ISpectrumWavelengthSettings wavelengthSettings)
    {
      ProtocolUtility.CheckMinMax(wavelengthSettings.GetSpectrumStartWavelength(), tunableWLMethod.StartExcitation);
      tunableWLMethod.StartExcitation.Value = wavelengthSettings.GetSpectrumStartWavelength();
      ProtocolUtility.CheckMinMax(wavelengthSettings.GetSpectrumEndWavelength(), tunableWLMethod.EndExcitation);
      tunableWLMethod.EndExcitation.Value = wavelengthSettings.GetSpectrumEndWavelength();

      ProtocolUtility.CheckMinMax(wavelengthSettings.WavelengthValue(), tunableWLMethod.StartEmission);
      tunableWLMethod.StartEmission.Value = wavelengthSettings.WavelengthValue();
      tunableWLMethod.EndEmission.Value = wavelengthSettings.WavelengthValue();
    }

    /// <summary>
    /// Excitation is held at WavelengthValue, with both StartExcitation and EndExcitation taking
    /// it, while emission runs from the spectrum start to the spectrum end.
    /// </summary>
    private void ProcessEmissionSweep(ITunableWL tunableWLMethod, ISpectrumWavelengthSettings wavelengthSettings)
    {
      ProtocolUtility.CheckMinMax(wavelengthSettings.WavelengthValue(), tunableWLMethod.StartExcitation);
      tunableWLMethod.EndExcitation.Value = wavelengthSettings.WavelengthValue();
      tunableWLMethod.StartExcitation.Value = wavelengthSettings.WavelengthValue();

      ProtocolUtility.CheckMinMax(wavelengthSettings.GetSpectrumStartWavelength(), tunableWLMethod.StartEmission);
      tunableWLMethod.StartEmission.Value = wavelengthSettings.GetSpectrumStartWavelength();
      ProtocolUtility.CheckMinMax(wavelengthSettings.GetSpectrumEndWavelength(), tunableWLMethod.EndEmission);
      tunableWLMethod.EndEmission.Value = wavelengthSettings.GetSpectrumEndWavelength();
    }
  }
}
