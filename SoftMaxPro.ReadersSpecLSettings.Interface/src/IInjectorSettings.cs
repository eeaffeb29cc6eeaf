/*
 * Pairs each editable injector value with a minimum and maximum typed as strings, and adds one
 * check that reports its finding through an out parameter.
 */
namespace SoftMaxPro.ReadersSpecLSettings.Interface
{
    /// <summary>
    /// Settings of one injector; the limits are display strings for the injector settings pane.
    /// </summary>
    public interface IInjectorSettings
    {
        bool DoInjection { get; set; }
        int InjectorVolume { get; set; }
        double InjectionDelay { get; set; }
        int InjectionSpeed { get; set; }
        int ShakeTime { get; set; }
        int NumberBaselineReads { get; set; }
        bool IsBaselineReadsAvailable { get; set; }
        /// <summary>
        /// The limits are strings while the values above are int or double, so any range check
        /// against them must parse them first.
        /// </summary>
        string MinimumInjectorVolume { get; }
        string MaximumInjectorVolume { get; }
        string MinimumInjectorDelay { get; }
        string MaximumInjectorDelay { get; }
        string MinimumInjectorSpeed { get; }
        string MaximumInjectorSpeed { get; }
        string MinimumShakeTime { get; }
        string MaximumShakeTime { get; }
        string MinimumNumberOfBaselineReads { get; }
        string MaximumNumberOfBaselineReads { get; }
        /// <summary>
        /// C# requires errorString to be assigned on every return, including when no error is
        /// found.
        /// </summary>
        bool IsSettingsInError(out string errorString);
    }
}
