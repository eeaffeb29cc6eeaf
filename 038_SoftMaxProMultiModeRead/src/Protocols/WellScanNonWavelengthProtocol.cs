/*
 * Well scan protocol with no wavelength parameters. Its read-type hook applies the well scan grid
 * and point spacing through ApplyWellScanParameters, and its tune hook does nothing.
 */
using Apex.Extensibility.Interfaces;
using SoftMaxPro.MultiModeSettings.ReadTypeBasedSettings;

namespace SoftMaxPro.MultiModeRead.Protocols
{
  internal class WellScanNonWavelengthProtocol : NonWavelengthProtocolBase
  {
    #region Internal Members

    internal static IProtocol Generate(IDetectMethod detectMethod, IReadTypeBasedInternalSettings settings, int wavelengthIndex)
    {
      return new WellScanNonWavelengthProtocol(detectMethod, settings, wavelengthIndex);
    }


    #endregion

    private WellScanNonWavelengthProtocol(IDetectMethod detectMethod, IReadTypeBasedInternalSettings settings, int wavelengthIndex)
      : base(detectMethod, settings, wavelengthIndex)
    {
    }

    protected override void SetupReadTypeParameters()
    {
      // Throws InvalidParameterException when the settings hold no well scan settings.
      DetectMethod.ApplyWellScanParameters(Settings);
    }

    protected override void SetupTuneParameters()
    {
    }
  }
}
