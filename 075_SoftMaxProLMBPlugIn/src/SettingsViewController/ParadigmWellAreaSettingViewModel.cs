/*
 * A view model for the well-area settings tab that keeps the stored sites selection and a
 * well-site drawing in step. The constructor takes the plate and well-area settings from the pane,
 * sets up the drawing view model and a site config chosen by well count, then validates the stored
 * sites and assigns them back through CurrentSelection, which redraws the tiles. Changing the
 * selection writes it into the settings, tells the pane the well area changed and redraws. The
 * help parameters are pushed to the pane when the object is built. Dispose releases the drawing
 * view model.
 */
using BelleRo.Utilities.Image;
using SoftMaxPro.LMBPlugIn.PellalinControls;
using SoftMaxPro.LMBPlugIn.Properties;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.LMBPlugIn.Settings.WellSites;
using SoftMaxPro.LMBPlugIn.SettingsUI;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using System;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.Readers.SettingsModel;
using System.Windows;
using SoftMaxPro.Constants;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    public class ParadigmWellAreaSettingViewModel : GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NotifyPropertyChanged,
        IDisposable
    {
        /// <summary>
        /// The static constructor initialises the imaging runtime before the first instance is
        /// created.
        /// </summary>
        static ParadigmWellAreaSettingViewModel()
        {
            ImagingAPIRuntimeController.Instance.Init();
        }

        public ParadigmWellAreaSettingViewModel(ParadigmSettingsPaneViewModel settingsModel)
        {
            // The pane must be an LMBSettingsPaneViewModel, since the help setter and
            // CurrentSelection call into _settingsModel.
            _settingsModel = settingsModel as LMBSettingsPaneViewModel;
            mWellSiteDisplayControlViewModel = new WellSitesDisplayUIControlViewModel();
            // The settings must implement IMiniMaxSettings, because they are dereferenced on the
            // next line.
            mLmbSettings = settingsModel.Settings as IMiniMaxSettings;
            mWellAreaSettings = mLmbSettings.ImagingWellAreaSettings;
            _wellCount = mLmbSettings.Plate.NumberOfWells;
            // The shape is compared as text against the Square enum name.
            mWellSiteDisplayControlViewModel.IsSquareWell = mLmbSettings.Plate.Microplate.PlateSpecification.WellShape == Apex.Extensibility.Interfaces.eWellShape.Square.ToString();
            mWellSiteConfig = WellSiteConfigFactory.CreateWellSiteConfig(mLmbSettings.Plate.NumberOfWells);

            // This call must come after mWellSiteConfig and the drawing view model are created,
            // because SetDefaultSiteSelection and UpdateSites use both.
            SetDefaultSiteSelection();

            HelpInformationParameterSuite = GetHelpInformation();
        }

        public WellSitesDisplayUIControlViewModel WellSiteDisplayControlViewModel
        {
            get { return mWellSiteDisplayControlViewModel; }
        }

        /// <summary>
        /// A setter-only property that stores the suite and also hands it to the pane as its help
        /// content.
        /// </summary>
        private GALRARIX.Utilities.ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;
                _settingsModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        private GALRARIX.Utilities.ParameterSuite GetHelpInformation()
        {
            var helper = new ResourceHelper();
            return helper.GetHelpParameterSuiteForSettingsTab(LmbReaderSettingsTabType.WellArea, _settingsModel.Settings);
        }

        /// <summary>
        /// This is Visible only for exactly 96 wells. Any other count, for example 384, gives
        /// Hidden, which keeps the layout space.
        /// </summary>
        public System.Windows.Visibility Is96Well
        {
            get
            {
                if (_wellCount != 96)
                {
                    return System.Windows.Visibility.Hidden;
                }
                return System.Windows.Visibility.Visible;
            }
        }

        public SoftMaxPro.LMBPlugIn.Settings.WellSites.Sites CurrentSelection
        {
            get { return mWellAreaSettings.Sites; }
            set
            {
                // The pane is marked modified only on a real change. The notification and the
                // redraw below run even when the value is unchanged, so the constructor's
                // assignment of the same value still draws the tiles without marking anything
                // modified.
                if (mWellAreaSettings.Sites != value)
                {
                    mWellAreaSettings.Sites = value;
                    _settingsModel.OnWellAreaModified();
                }
                OnPropertyChanged("CurrentSelection");
                UpdateSites();
            }
        }
        
        private void UpdateSites()
        {
            // The diameter is 6.6 for 96 wells and 3.2 for 384 wells, and any other count falls
            // back to the 96-well value.
            switch (_wellCount)
            {
                case 96:
                    mWellSiteDisplayControlViewModel.WellDiameter = 6.6;
                    break;
                case 384:
                    mWellSiteDisplayControlViewModel.WellDiameter = 3.2;
                    break;
                default:
                    mWellSiteDisplayControlViewModel.WellDiameter = 6.6;
                    break;
            }

            // The tile size is the same for every plate, and only the well diameter varies.
            mWellSiteDisplayControlViewModel.SetTiledImageHeight(1.8);
            mWellSiteDisplayControlViewModel.SetTiledImageWidth(2.4);

            // The chart gives how many tiles the chosen sites span in X and in Y, and these set
            // the tiles drawn in the well.
            var sitesChart = SitesHelper.GetSitesChart(CurrentSelection);
            mWellSiteDisplayControlViewModel.UpdateTilesInWell(sitesChart.TiledInXDirection, sitesChart.TiledInYDirection);
        }

        private void SetDefaultSiteSelection()
        {
            // The stored sites are first passed through the config for this well count, so a
            // selection that does not fit the plate is replaced before it is shown.
            mWellAreaSettings.Sites = mWellSiteConfig.Validate(mWellAreaSettings.Sites);
            CurrentSelection = mWellAreaSettings.Sites;
        }

        /// <summary>
        /// Choosing a site config only refreshes the pane's summary, because the value itself
        /// arrives through CurrentSelection.
        /// </summary>
        public void SitesConfigSelected()
        {
            _settingsModel.RefreshSettingsSummary();
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With _disposed set, a second call does nothing. The drawing view model is released only
        /// on an explicit Dispose, not when disposing is false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (mWellSiteDisplayControlViewModel != null)
                {
                    mWellSiteDisplayControlViewModel.Dispose();
                    mWellSiteDisplayControlViewModel = null;
                }
            }

            _disposed = true;
        }

        #endregion

        private IMiniMaxSettings mLmbSettings; 
        private SoftMaxPro.LMBPlugIn.Settings.ParadigmImagingWellAreaSettings mWellAreaSettings;
        private int _wellCount;
        private IWellSiteConfig mWellSiteConfig;
        private LMBSettingsPaneViewModel _settingsModel;
        private GALRARIX.Utilities.ParameterSuite mHelpInformationParameterSuite;
        private WellSitesDisplayUIControlViewModel mWellSiteDisplayControlViewModel;
        private bool _disposed;
    }
}
