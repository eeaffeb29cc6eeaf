/*
 * Timing settings for a dual read, with an optional separate pre-integration time alongside the
 * integration time.
 */
namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    public interface IDualReadSettings: ITimeBasedSettings
    {
        bool UseDifferentPreIntegrationTime { get; set; }
        double PreIntegrateTimeInSeconds { get; set; }
        double IntegrateTimeInSeconds { get; set; }
    }
}
