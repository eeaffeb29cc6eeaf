/*
 * Timing settings for an endpoint read, adding only an integration time in seconds to the shared
 * time-based limits.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    public interface IEndpointSettings: ITimeBasedSettings
    {
        double IntegrateTimeInSeconds { get; set; }
    }
}
