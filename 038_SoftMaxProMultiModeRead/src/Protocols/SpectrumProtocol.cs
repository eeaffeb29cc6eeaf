/*
 * Plain spectrum protocol that does not need a tunable-wavelength detect method. It writes the
 * spectrum range, step and speed mode into the detect method's named parameters when the base
 * Setup calls ProcessSpectrumParams.
 */
namespace SoftMaxPro.MultiModeRead.Protocols
{
  using Apex.Extensibility.Interfaces;
  using SoftMaxPro.MultiModeSettings;
  using SoftMaxPro.MultiModeSettings.ReadTypeBasedSettings;


  internal class SpectrumProtocol : SpectrumProtocolBase
  {
    internal static IProtocol Generate(IDetectMethod detectMethod, IReadTypeBasedInternalSettings settings, int wavelengthIndex)
    {
      return new SpectrumProtocol(detectMethod, settings, wavelengthIndex);
    }

    private SpectrumProtocol(IDetectMethod detectMethod, IReadTypeBasedInternalSettings settings, int wavelengthIndex)
      : base(detectMethod, settings, wavelengthIndex)
    {
    }

    /// <summary>
    /// Left empty, so this protocol never casts to ITunableWL and sets no excitation or emission
    /// start and end values.
    /// </summary>
    protected override void ApplyTuneSettings(IDetectMethod detectMethod)
    {
    }

    /// <summary>
    /// Parameters are matched by name. Each start, end and step value is range-checked before it is
    /// assigned, so an out-of-range value throws and stops the loop with earlier parameters already
    /// written.
    /// </summary>
    protected override void ProcessSpectrumParams(ISpectrumWavelengthSettings wavelengthSettings)
    {
      foreach (var para in DetectMethod.Parameters)
      {
        // Read-only parameters are skipped in this first switch; WLRanges is set to one range.
        if (!para.ReadOnly)
        {
          switch (para.Name)
          {
            case "WLRanges":
              para.Value = 1;
              break;

            case "WLStep":
              // The step comes from the same spectrum settings as the start and end, e.g. step 10
              // between start 400 and end 700.
              ProtocolUtility.CheckMinMax(wavelengthSettings.GetSpectrumStepWavelength(), para);
              para.Value = wavelengthSettings.GetSpectrumStepWavelength();
              break;

            case "StartWL":
              ProtocolUtility.CheckMinMax(wavelengthSettings.GetSpectrumStartWavelength(), para);
              para.Value = wavelengthSettings.GetSpectrumStartWavelength();
              break;

            case "EndWL":
              ProtocolUtility.CheckMinMax(wavelengthSettings.GetSpectrumEndWavelength(), para);
              para.Value = wavelengthSettings.GetSpectrumEndWavelength();
              break;
          }
        }

        // This switch also runs for read-only parameters. With speed read enabled, FlyMode becomes
        // true and Speed becomes "Speed"; otherwise they become false and "Performance".
        switch (para.Name)
        {
          case "FlyMode":
            para.Value = Settings.IsSpeedReadEnabled();
            break;

          case "Speed":
            para.Value = Settings.IsSpeedReadEnabled() ? "Speed" : "Performance";
            break;
        }
      }
    }
  }
}
