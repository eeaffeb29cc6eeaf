namespace SoftMaxPro.ReadersSpecLSettings.Interface
{
    /// <summary>
    /// PMT mode and RLU calibration choices of a read.
    /// </summary>
    public interface ISensitivitySettings
    {
        PmtModes PmtMode { get; set; }
        int RluCalWaveIndex { get; set; }
        bool UseCustomCorrection { get; set; }
        int CustomCalibrationToUse { get; set; }
        string GetTargetWaveDescription(int rluCalWaveIndex);
    }
}
