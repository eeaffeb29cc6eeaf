/*
 * Timing settings for a kinetic read. KineticSettingsUI casts the time-based settings to this
 * interface and reads GetMinimumInterval, MinimumKineticRunTimeInSeconds and RunTimeInSeconds to
 * check the interval and run time entered by the user.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    public interface IKineticSettings: ITimeBasedSettings
    {
        double IntegrateTimeInSeconds { get; set; }
        bool AllowMilliSecondsInterval { get; set; }
        double MinimumKineticRunTimeInSeconds { get; }
        double TimeIntervalInSeconds { get; set; }
        double RunTimeInSeconds { get; set; }
        int NumberOfTimeSamples { get; }
        double GetMinimumInterval();
    }
}
