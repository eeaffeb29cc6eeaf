using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using Apex.Device.Cartridges;
using SoftMaxPro.LMBPlugIn.AcquisitionPlan;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.SettingsUI;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.LMBPlugIn.SettingsUI
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Factory pattern, extensible")]
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Views are disposed by parent view")]
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "View is shared by multiple read modes and is disposed by the factory")]
    public class LmbSettingsViewFactory : ISettingsViewFactory
    {
        #region Public Static Methods

        /// <summary>
        /// App-setting key that records which view was used last; it is written each time a view is
        /// created and read back by IsAcquisitionViewDefault.
        /// </summary>
        const string AppSettingsKeyName = @"AcquisitionViewIsLastUsed";

        public static ISettingsViewFactory Generate(string pluginLoadNamePattern, string pluginCategory)
        {
            // Empty or null arguments fall back to the default plug-in name pattern and category
            // below.
            return new LmbSettingsViewFactory(pluginLoadNamePattern, pluginCategory);
        }

        #endregion


        #region Private Variables

        private const string WesternBlotCartridgeAlias = @"SCANLATER WB";
        private string mPluginLoadNamePattern = @"SoftMaxPro.LmbAcquisitionPlanManager";
        private string mPluginCategory = @"AcquisitionPlanEditor.LmbReaderSettings";
        #endregion
        
        #region CTOR and Dtor

        protected LmbSettingsViewFactory(string pluginLoadNamePattern, string pluginCategory)
        {
            if (!string.IsNullOrEmpty(pluginCategory))
            {
                mPluginCategory = pluginCategory;
            }

            if (!string.IsNullOrEmpty(pluginLoadNamePattern))
            {
                mPluginLoadNamePattern = pluginLoadNamePattern;
            }

            // Both views start as available; UpdateViewAvailability can later turn off the
            // acquisition view, while the standard view stays available.
            IsStandardViewAvailable = true;
            IsAcquisitionViewAvailable = true;
        }

        #endregion

        #region Interface Implementation - ISettingsViewFactory
        /// <summary>
        /// Specifies if the view supports view toggling
        /// </summary>
        public bool SupportsViewToggle
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Specifies if the standard view is available. 
        /// This member is updated by CreateViews.
        /// </summary>
        public bool IsStandardViewAvailable { get; private set; }

        /// <summary>
        /// Creates a settings view for the provided view model
        /// </summary>
        /// <param name="paneViewModel">View model to create settings view for</param>
        /// <returns>The newly created settings view</returns>
        public UserControl CreateStandardView(ParadigmSettingsPaneViewModel paneViewModel)
        {
            // The choice is recorded before the view is built, so the standard view becomes the
            // default next time.
            UpdateAppSettings(false); 
            // Fluidics settings are reset whenever the standard view is created.
            paneViewModel.CurrentSettings.Fluidics.ResetSettings();
            return StandardSettingsView.Generate(paneViewModel);
        }

        /// <summary>
        /// Specifies if the acquisition view is available
        /// </summary>
        public bool IsAcquisitionViewAvailable { get; private set; }

        /// <summary>
        /// Creates the acquisition view for the provided view model
        /// </summary>
        /// <param name="settings">The current reader settings</param>
        /// <returns>The newly created acquision view</returns>
        public UserControl CreateAcquisitionView(IParadigmSettings settings)
        {
            UpdateAppSettings(true);
            // The acquisition editor is loaded by plug-in name pattern and category, as set in the
            // constructor.
            return AcquisitionPlanSettingsWrapperFactory.GetSettingsUIControl(settings, null, mPluginLoadNamePattern, mPluginCategory);
        }

        /// <summary>
        /// Updates the current visibility of each view based on the current read mode
        /// </summary>
        /// <param name="settings">Reader settings</param>
        public void UpdateViewAvailability(IParadigmSettings settings)
        {
            // Imaging read modes have no acquisition view.
            IsAcquisitionViewAvailable = !ReadModeHelper.IsImagingKind(settings.ReadMode);
        }

        public void UpdateViewAvailability(CartridgeTypeObject selectedCartridge, ReadType readType)
        {
            // The acquisition view is turned off for ascending reads, manual pipette cartridges,
            // the western blot cartridge and any cartridge whose alias contains "1536" in any
            // letter case. The western blot alias must match exactly, case included.
            IsAcquisitionViewAvailable = readType != ReadType.Ascending && (selectedCartridge.CartridgeType != CartridgeType.Manual_Pipette) && ! selectedCartridge.Alias.Equals(WesternBlotCartridgeAlias) && ! selectedCartridge.Alias.ToUpperInvariant().Contains("1536");
            
        }
        #endregion

        /// <summary>
        /// Specifies if the acquisition view should be the default view
        /// </summary>
        public bool IsAcquisitionViewDefault
        {
            get
            {
                // When the setting is missing, "False" is the fallback, so the standard view is
                // the default.
                bool isAcquisitionViewDefault = false;
                
                if (bool.TryParse(SettingsUtility.GetAppSetting(AppSettingsKeyName, isAcquisitionViewDefault.ToString()), out isAcquisitionViewDefault))
                {
                    return isAcquisitionViewDefault;
                }

                // A stored value that does not parse as a boolean also gives the standard view.
                return false;
            }
        }

        private static void UpdateAppSettings(bool acquisitionViewLastUsed)
        {
            SettingsUtility.AddOrUpdateAppSetting(AppSettingsKeyName, acquisitionViewLastUsed.ToString());
        }
    }
}
