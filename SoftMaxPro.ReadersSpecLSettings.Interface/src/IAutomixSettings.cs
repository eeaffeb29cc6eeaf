namespace SoftMaxPro.ReadersSpecLSettings.Interface
{
    /// <summary>
    /// Plate shake (automix) settings and their limits, as the automix settings pane edits them.
    /// </summary>
    public interface IAutomixSettings
    {
        int MinimumMixSpeed { get; }
        int MaximumMixSpeed { get; }
        int MinimumMixDiameter { get; }
        int MaximumMixDiameter { get; }
        double MinimumMixDuration { get; }
        double MaximumMixDuration { get; }
        bool ShakeBeforeKineticReads { get; set; }
        bool ShakeBeforeRead { get; set; }
        AutomixType MixType { get; set; }
        double MixDuration { get; set; }
        int MixSpeed { get; set; }
        int MixDiameter { get; set; }
    }
}
