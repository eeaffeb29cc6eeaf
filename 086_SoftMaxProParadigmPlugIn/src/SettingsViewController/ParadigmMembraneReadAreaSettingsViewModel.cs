/*
 * Exposes the read area choices of ParadigmMembraneReadAreaSettings, taken from the pane's
 * time-based settings, to the membrane settings view. The selected read area number is written
 * straight into those settings, after which the pane summary and the resolution text are
 * refreshed. The other properties are read-only views computed from the settings on every access.
 */
namespace SoftMaxPro.ParadigmPlugIn.SettingsViewController
{
    using System.Collections.ObjectModel;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

    using SoftMaxPro.ParadigmPlugIn.Properties;
    using SoftMaxPro.ParadigmPlugIn.Settings;
    using SoftMaxPro.Readers.SettingsViewController;

    /// <summary>
    /// Paradigm Membrane read area settings view model
    /// </summary>
    public class ParadigmMembraneReadAreaSettingsViewModel : NotifyPropertyChanged
    {
        private readonly MaxlineSettingsPaneViewModel mViewModel;
        private readonly ParadigmMembraneReadAreaSettings mSettings;
        public ParadigmMembraneReadAreaSettingsViewModel(MaxlineSettingsPaneViewModel model)
        {
            mViewModel = model;
            mSettings = model.Settings.TimeBasedSettings as ParadigmMembraneReadAreaSettings;
        }

        public Collection<MembraneImageSize> AvailableReadAreas
        {
            get
            {
                // Queries the settings on every read; nothing is cached here.
                return mSettings.GetAvailableMembraneSizes();
            }
        }

        /// <summary>
        /// Gets the selected membrane.
        /// </summary>
        public MembraneImageSize SelectedMembrane
        {
            get
            {
                return mSettings.GetSelectedMembrane;
            }
        }

        /// <summary>
        /// Gets the membrane size for the UI.
        /// </summary>
        public string GetMembraneSizeForUI
        {
            get
            {
                // Puts the localized resolution label in front of the resolution text of the
                // selected read area, so this text changes whenever NumberOfSelectedReadArea does.
                return $"{Resources.MembranScanResolution} {mSettings.GetSelectedResolutionString()}";
            }
        }

        public int NumberOfSelectedReadArea
        {
            get
            {
                return mSettings.UsedReadAreaNumber;
            }
            set
            {
                mSettings.UsedReadAreaNumber = value;
                mViewModel.RefreshSettingsSummary();
                // The size text depends on the selected area, so its change notification is raised
                // together with the one for the number itself.
                OnPropertyChanged(nameof(GetMembraneSizeForUI));
                OnPropertyChanged(nameof(NumberOfSelectedReadArea));
            }
        }

        /// <summary>
        /// Gets the background image.
        /// </summary>
        public ImageSource GetBackgroundImage
        {
            get
            {
                // Builds a new BitmapImage from a pack URI into the SoftMaxPro.PlateLibrary
                // assembly each time it is read.
                return new BitmapImage(
                    new System.Uri(
                        "/SoftMaxPro.PlateLibrary;component/Resources/MembraneScanBackgroundImage.png",
                        System.UriKind.RelativeOrAbsolute));
            }
        }
    }
}
