/*
 * Extension that copies well scan settings onto a detect method's detection area. The point
 * spacing goes to both resolutions, and the scan pattern decides the X by Y grid of points.
 */
namespace SoftMaxPro.MultiModeRead.Protocols
{
  using Apex.Extensibility.Interfaces;
  using SoftMaxPro.MultiModeSettings;
  using SoftMaxPro.MultiModeSettings.ReadTypeBasedSettings;

  internal static class ProtocolParameterHelper
  {
    #region Internal Members

    /// <summary>
    /// Requires the settings to contain well scan settings; otherwise it throws
    /// InvalidParameterException before touching the detection area. For example, with density 4 a
    /// horizontal pattern gives a 4 by 1 grid, a vertical one gives 1 by 4, and any other pattern
    /// gives 4 by 4.
    /// </summary>
    internal static void ApplyWellScanParameters(
      this IDetectMethod detectMethod, IReadTypeBasedInternalSettings readTypeBasedInternalSettings)
    {
      // check null before cast
      var settings = InternalReadTypeSettingsConverter.ExtractSettings<IWellScanInternalSettings>(readTypeBasedInternalSettings);
      if (settings == null)
      {
        throw new InvalidParameterException();
      }

      // resolution
      detectMethod.DetectionArea.XRes.Value = settings.PointSpacing;
      // X and Y resolution always share one spacing value, so the scan points are spaced evenly in
      // both directions.
      detectMethod.DetectionArea.YRes.Value = settings.PointSpacing;

      // pattern
      var pattern = settings.GetWellScanPattern().ToLower();
      // Lower-casing makes the match case-insensitive. Horizontal is tested first, so a pattern
      // containing both words is treated as horizontal.
      if (pattern.Contains("horizontal"))
      {
        // [ - ]
        detectMethod.DetectionArea.X.Value = settings.WellScanDensity();
        detectMethod.DetectionArea.Y.Value = 1;
      }
      else if (pattern.Contains("vertical"))
      {
        // [ | ]
        detectMethod.DetectionArea.X.Value = 1;
        detectMethod.DetectionArea.Y.Value = settings.WellScanDensity();
      }
      else
      {
        // A pattern that names neither direction fills a square grid of density by density points.
        detectMethod.DetectionArea.X.Value = settings.WellScanDensity();
        detectMethod.DetectionArea.Y.Value = settings.WellScanDensity();
      }
    }

    #endregion
  }
}
