/*
 * Base limits shared by every time-based settings type: integration time bounds and a minimum
 * interval.
 */
namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    public interface ITimeBasedSettings
    {
        double MinimumIntegrationTime { get; }
        double MaximumIntegrationTime { get; }
        double GetMinimumInterval();
    }
}
