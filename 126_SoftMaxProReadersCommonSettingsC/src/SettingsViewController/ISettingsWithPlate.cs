/*
 * Reader settings that include a plate. They expose read area settings, custom plate support,
 * supported well counts, a read area change notification, PMT selection availability, and
 * accessors for the automix, sensitivity, more, PMT selection and injection setting groups.
 */
using SoftMaxPro.ReadersSpecLSettings.Interface;
using System.Collections.Generic;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    public interface ISettingsWithPlate: ISMPReaderSettings
    {
        ReadAreaSettings ReadAreaSettings { get; }
        bool IsCustomPlatesSupported { get; set; }
        IEnumerable<int> GetSupportedWellNumbers();
        void OnReadAreaModified(object sender);
        bool IsPmtSelectionAvailable { get; }                
        IAutomixSettings GetAutomixSettings();
        ISensitivitySettings GetSensitivitySettings();
        IMoreSettings GetMoreSettings();
        IPmtSelectionSettings GetPmtSelectionSettings();
        IInjectionSettings GetInjectionSettings();       
    }
}
