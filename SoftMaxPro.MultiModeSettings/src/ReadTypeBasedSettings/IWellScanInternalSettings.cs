namespace SoftMaxPro.MultiModeSettings.ReadTypeBasedSettings
{
    /// <summary>
    /// Points read inside a well by a well scan.
    /// </summary>
    public interface IWellScanInternalSettings
    {
        double PointSpacing { get; }
        string GetWellScanPattern();
        int WellScanDensity();
    }
}
