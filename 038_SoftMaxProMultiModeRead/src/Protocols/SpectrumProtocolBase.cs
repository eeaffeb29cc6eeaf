/*
 * Template for spectrum protocols. Setup extracts the spectrum wavelength settings, then calls the
 * ApplyTuneSettings hook followed by the ProcessSpectrumParams hook, and each subclass fills in
 * the step it needs. The returned ProtocolSettings carries only the detect method's FilterCarriers
 * as its title.
 */
namespace SoftMaxPro.MultiModeRead.Protocols
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using Apex.Extensibility.Interfaces;
  using SoftMaxPro.MultiModeSettings;
  using SoftMaxPro.MultiModeSettings.ReadTypeBasedSettings;


  internal abstract class SpectrumProtocolBase : IProtocol
  {
    private readonly IDetectMethod _detectMethod;
    private readonly IReadTypeBasedInternalSettings _settings;
    private readonly int _CurrentWavelengthIndex;

    /// <summary>
    /// Gives subclasses the detect method passed to the constructor; the field is readonly and
    /// never reassigned.
    /// </summary>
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

    protected SpectrumProtocolBase(IDetectMethod detectMethod, IReadTypeBasedInternalSettings settings, int wavelengthIndex)
    {
      _detectMethod = detectMethod;
      _settings = settings;
      _CurrentWavelengthIndex = wavelengthIndex;
    }

    /// <summary>
    /// Missing spectrum wavelength settings throw InvalidParameterException before either hook
    /// runs.
    /// </summary>
    public IProtocolSettings Setup()
    {
      var protocolSettings = new ProtocolSettings();
      protocolSettings.ReadModeTitle = _detectMethod.FilterCarriers;

      // check null before cast
      var wavelengthSettings = InternalReadTypeSettingsConverter.ExtractSettings<ISpectrumWavelengthSettings>(_settings);
      if (wavelengthSettings == null)
      {
        throw new InvalidParameterException();
      }

      var warningInformation = string.Empty;

      try
      {
        // Tune settings are applied first; if they throw, ProcessSpectrumParams is not called.
        ApplyTuneSettings(_detectMethod);
        ProcessSpectrumParams(wavelengthSettings);
      }
      catch (Exception e)
      {
        // Whatever the hooks throw, callers receive a plain Exception carrying a message.
        throw new Exception(string.IsNullOrEmpty(warningInformation) ? e.Message : warningInformation);
      }

      return protocolSettings;
    }

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    protected abstract void ApplyTuneSettings(IDetectMethod detectMethod);

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    protected abstract void ProcessSpectrumParams(ISpectrumWavelengthSettings wavelengthSettings);
  }
}
