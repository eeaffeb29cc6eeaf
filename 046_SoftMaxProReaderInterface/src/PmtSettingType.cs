namespace SoftMaxPro.ReaderInterface
{
    /// <summary>
    /// PMT gain of a fluorescence or luminescence read. High, Medium, Low and Manual follow each
    /// other: the settings pane lists the fixed gains by counting from High to Manual.
    /// </summary>
    public enum PmtSettingType
    {
        None,
        Auto,
        High,
        Medium,
        Low,
        Manual,
        LR,
        HR,
        Dynamic,
        Dual,
        BestGain,
        NotUsed,
        Invalid,
        AutoPMT,
        DefaultPMT,
        AutoPmtSetting,
        NormalPmtSetting,
        VoltagePmtSetting,
        Attenuation,
        Normal,
        AutoSensitivity,
        SystemGain,
        CustomSetting,
        Optimize
    }
}
