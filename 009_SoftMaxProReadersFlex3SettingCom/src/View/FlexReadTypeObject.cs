/*
 * Two read-type entries for Flex3 settings. One matches settings marked as flex reads. The other
 * matches settings not marked that way, and only when the base check also passes. Selecting either
 * sets the pane's IsFlexReadTypeSelected flag before the base SetReadType runs, but only when the
 * pane is a Flex3SettingsPaneViewModel.
 */
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel;

namespace SoftMaxPro.ReadersFlex3SettingComponents.View
{
    public class FlexReadTypeObject : ReadTypeObject
    {
        public override bool IsSettingsSetForThisReadType(IMaxlineSettings readerSettingsBase)
        {
            var flex3MaxlineSettings = readerSettingsBase as IFlex3MaxlineSettings;
            // A null or non-Flex3 settings object never matches.
            return flex3MaxlineSettings != null && flex3MaxlineSettings.IsForFlexRead;
        }

        public override void SetReadType(IMaxlineSettingsEditorViewModel maxlineSettingsPaneViewModel)
        {
            var flexSettingsPaneViewModel = maxlineSettingsPaneViewModel as Flex3SettingsPaneViewModel;
            if (flexSettingsPaneViewModel != null)
            {
                flexSettingsPaneViewModel.IsFlexReadTypeSelected = true;
            }
            base.SetReadType(maxlineSettingsPaneViewModel);
        }
    }

    public class ReadTypeObjectForFlexInstrument : ReadTypeObject
    {
        public override bool IsSettingsSetForThisReadType(IMaxlineSettings readerSettingsBase)
        {
            var flex3MaxlineSettings = readerSettingsBase as IFlex3MaxlineSettings;
            // Besides not being a flex read, the settings must also pass the base read-type check.
            return flex3MaxlineSettings != null && !flex3MaxlineSettings.IsForFlexRead &&
                base.IsSettingsSetForThisReadType(readerSettingsBase);
        }

        public override void SetReadType(IMaxlineSettingsEditorViewModel maxlineSettingsPaneViewModel)
        {
            var flexSettingsPaneViewModel = maxlineSettingsPaneViewModel as Flex3SettingsPaneViewModel;
            if (flexSettingsPaneViewModel != null)
            {
                // Cleared so the pane leaves flex-read mode, even when it was set before.
                flexSettingsPaneViewModel.IsFlexReadTypeSelected = false;
            }
            base.SetReadType(maxlineSettingsPaneViewModel);
        }
    }
}
