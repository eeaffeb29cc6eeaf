/*
 * Timing settings for a fast kinetic read. It adds an integration time and a settable
 * reads-per-well count, alongside read-only minimum and maximum read counts.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using SoftMaxPro.Readers.SettingsModel;


namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    public interface IFastKineticSettings: ITimeBasedSettings
    {
        int MinimumNumberOfReadsPerWell { get; } 
        int MaximumNumberOfReadsPerWell { get;}
        double IntegrateTimeInSeconds { get; set; }
        int NumberOfReadsPerWell { get; set; }        
    }
}
