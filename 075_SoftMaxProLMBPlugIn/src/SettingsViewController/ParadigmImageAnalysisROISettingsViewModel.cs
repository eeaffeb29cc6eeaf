/*
 * Drives the settings page where a user picks one well, captures its images for every channel and
 * draws or edits the analysis region of interest on them. The plate is built with that well
 * selected. An acquisition first buffers each captured image. When the operation finishes and
 * every image is in, the images are sorted by site and channel, stored in the image analysis
 * settings, and loaded into the region-selection view model. Region edits are written back as a
 * configuration string. Subclasses supply the default well, the imaging controller, the title and
 * the acquire button visibility.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Media;
using Pellalin.Analysis.Logic;
using Pellalin.NX.ViewModels;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateControl;
using GALRARIX.PlateControl.ViewModel;
using GALRARIX.PlateControl.WellControls.ViewModel;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.LMBPlugIn.Properties;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.LMBPlugIn.SettingsUI;
using SoftMaxPro.Readers.SettingsModel;
using WellSites = SoftMaxPro.LMBPlugIn.Settings.WellSites;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    internal abstract class ParadigmImageAnalysisROISettingsViewModel : ParadigmImageSettingViewModelBase
    {
        /// <summary>
        /// Runs once, before the type is first used, so the imaging runtime is initialised before
        /// any instance builds its controllers.
        /// </summary>
        static ParadigmImageAnalysisROISettingsViewModel()
        {
            ImagingAPIRuntimeController.Instance.Init();
        }

        /// <summary>
        /// Nine-site and twelve-site layouts give 0.25, and every other layout gives 1.0. The same
        /// value goes to the region view model and to the stored multi-site images, so both use one
        /// scale.
        /// </summary>
        private double _ImageSubsampleRatio
        {
            get
            {
                return (MiniMaxSettings.ImagingWellAreaSettings.Sites == WellSites.Sites.NineSites ||
                        MiniMaxSettings.ImagingWellAreaSettings.Sites == WellSites.Sites.TwelveSites)
                           ? 0.25
                           : 1.0;
            }
        }

        /// <summary>
        /// Taken only in OnOperationDone, so the acquired well and the stored dataset are swapped
        /// together.
        /// </summary>
        private readonly object _lockObject = new object();

        /// <summary>
        /// Buffers images as they arrive from the running acquisition. They are released and
        /// cleared before a new acquisition, after they are stored, and when a region view model is
        /// rebuilt.
        /// </summary>
        private readonly List<CapturedImageInfo> _multiSiteImages =
            new List<CapturedImageInfo>();

        private AnalysisRegionSelectionViewModel mAnalysisRegionSettingsViewModel;

        private IWellPlate mWellPlate;

        protected ParadigmImageAnalysisROISettingsViewModel(IMiniMaxSettings settings)
            : base(settings)
        {
        }

        protected override void InitializeClass()
        {
            base.InitializeClass();

            InitializeRegionSelectionViewModel();
        }

        /// <summary>
        /// Builds one toggle per overlay wavelength, using the loop index as the channel index.
        /// Only the entry whose index equals the stored ROI channel index starts selected.
        /// </summary>
        protected override void InitializeChannelViewModels()
        {
            mMaxImageChannelSelectionViewModels.Clear();

            var wavelengths = mImageSetupSettings.GetOverlayChannelWavelengthsList();

            for (int ci = 0; ci < wavelengths.Length; ci++)
            {
                var cr = new ChannelImageOverlaySelectionViewModel(wavelengths[ci], ci, OnMaxImageChannelSelectionChanged);
                
                cr.IsSelected = ci == MiniMaxSettings.ImageAnalysisSettings.RoiImageSelectedChannelIndex;

                mMaxImageChannelSelectionViewModels.Add(cr);
            }

            // The overlay entry is appended only when at least one wavelength exists. It uses the
            // fixed overlay index, so a stored selection of that index marks it instead of a
            // wavelength entry.
            if (wavelengths.Any())
            {
                //Get overlay data
                var overlayData = new ChannelImageOverlaySelectionViewModel(ChannelImageOverlaySelectionViewModel.EmissionWavelengthValueForOverlaySelection,
                    ParadigmImageAnalysisSettings.OverlaySelectionIndex, OnMaxImageChannelSelectionChanged);

                overlayData.IsSelected =
                    MiniMaxSettings.ImageAnalysisSettings.RoiImageSelectedChannelIndex ==
                    ParadigmImageAnalysisSettings.OverlaySelectionIndex;

                mMaxImageChannelSelectionViewModels.Add(overlayData);
            }
        }

        /// <summary>
        /// Drops any buffered images and replaces the region view model; the property setter closes
        /// the old one. When the settings have no analysis suite, the view model is left as it was
        /// and only the change notifications are raised.
        /// </summary>
        private void InitializeRegionSelectionViewModel()
        {
            CleanUpImages();

            if (MiniMaxSettings != null && MiniMaxSettings.ImageAnalysisSettings != null && MiniMaxSettings.ImageAnalysisSettings.AnalysisSuiteSettings != null)
            {
                AnalysisConfigurationSuiteWrapper wrapper = new AnalysisConfigurationSuiteWrapper(MiniMaxSettings.ImageAnalysisSettings.AnalysisSuiteSettings);
                // Assigns the field rather than IsRoiEnabled, so loading the settings does not
                // create a default region or write the configuration back as the setter would.
                _isRoiEnabled = wrapper.IsROISpecified();

                //clean up the instance
                AnalysisRegionSettingsViewModel =
                    new AnalysisRegionSelectionViewModel(MiniMaxSettings.ImageAnalysisSettings.AnalysisSuiteSettings,
                                                         new AnalysisInputParameters(MiniMaxSettings), _ImageSubsampleRatio);

                if (MiniMaxSettings.ImageAnalysisSettings.ROIImageDataSet != null)
                {
                    // Shows the stored ROI images at once when a dataset already exists; otherwise
                    // the region view starts empty.
                    AnalysisRegionSettingsViewModel.SetWell(MiniMaxSettings.ImageAnalysisSettings.ROIImageDataSet);
                }
            }

            OnPropertyChanged(() => IsImageAcquired);
            OnPropertyChanged(() => IsEditControlVisible);
        }

        protected override void InitializePlateControlViewModel()
        {
            var plateSize = new PlateSize(MiniMaxSettings.PlateNumberOfRows, MiniMaxSettings.PlateNumberOfColumns);
            mPlateViewModel = new PlateControlViewModel(plateSize, WellTypes.Manual, true);

            // In image analysis mode, only the wells chosen in the read area are displayed.
            if (MiniMaxSettings.IsImageAnalysisMode())
            {
                mPlateViewModel.DisplayedWells = MiniMaxSettings.ReadAreaSettings.SelectedRowColumns;
            }
            mPlateViewModel.SelectDeselectAllWells(false);

            // When either the ROI well or its dataset is missing, the subclass default well
            // becomes the ROI well. This guarantees ROIWellRowColumn is non-null for the selection
            // below.
            if (MiniMaxSettings.ImageAnalysisSettings.ROIWellRowColumn == null || MiniMaxSettings.ImageAnalysisSettings.ROIImageDataSet == null)
            {
                RowColumnBase wellToSelect = DefaultROIWell();
                MiniMaxSettings.ImageAnalysisSettings.SetROIWell(wellToSelect);
            }

            // The stored ROI well counts as acquired from the start, so SelectedWellName shows it
            // before any new capture.
            _acquiredWell = MiniMaxSettings.ImageAnalysisSettings.ROIWellRowColumn;
            mPlateViewModel.SetSelectedWell(MiniMaxSettings.ImageAnalysisSettings.ROIWellRowColumn.RowIndex, MiniMaxSettings.ImageAnalysisSettings.ROIWellRowColumn.ColumnIndex, true);

            //Intialize well plate
            GALRARIX.CommonComponents.PlateUtility.WellHelper.Add0Perefix = false;
            // The prefix flag is set on the helper class itself just before the plate is created.
            // It therefore also holds for any later caller of that helper.
            mWellPlate = GALRARIX.CommonComponents.PlateUtility.WellHelper.GetWellPlate(MiniMaxSettings.PlateNumberOfColumns, MiniMaxSettings.PlateNumberOfRows);

            var preScreenData = MiniMaxSettings.ImageSetupSettings.PreScreenData;
            if (preScreenData != null && preScreenData.PlateControlData != null)
            {
                // Copies density and a fresh list of points into each matching well of the new
                // plate. Wells that are not point wells on either side are skipped.
                foreach (WellControlViewModel prescreenItem in preScreenData.PlateControlData)
                {
                    var wellGetter = mPlateViewModel.GetWellVM(prescreenItem.RowNumber, prescreenItem.ColumnNumber) as WellPointsVM;
                    var wellSource = prescreenItem as WellPointsVM;

                    if (wellGetter != null && wellSource != null)
                    {
                        wellGetter.UpdateWellPointsArray(wellSource.Density, new List<WellPoint>(wellSource.WellPoints));
                    }
                }
            }

            UpdateGroup();

            mPlateViewModel.mSelectionCompletedEvent += OnPlateWellSelectionCompletedEvent;

            OnPropertyChanged(() => PlateControlViewModel);
            OnPropertyChanged(() => MaxWellName);
        }

        /// <summary>
        /// Clears all groups, then colours the read-area wells light sky blue as the "Selected"
        /// group. When the read area has no selection, no group is assigned.
        /// </summary>
        private void UpdateGroup()
        {
            mPlateViewModel.ResetAllGroups();

            if (MiniMaxSettings != null && MiniMaxSettings.ReadAreaSettings != null && MiniMaxSettings.ReadAreaSettings.SelectedRowColumns != null)
            {
                PlateControlGroup plateControlGroup = PlateControlGroup.GetGroup("Selected", Colors.LightSkyBlue);

                RowColumnCollection selected = new RowColumnCollection();
                foreach (GALRARIX.CommonComponents.PlateUtility.RowColumnBase rowColVal in MiniMaxSettings.ReadAreaSettings.SelectedRowColumns)
                {
                    selected.Add(rowColVal as RowColumn);
                }

                SelectionPlate.AssignGroup(plateControlGroup, selected);
            }
        }

        /// <summary>
        /// Always reports an empty message; the setter ignores the value and only raises the change
        /// notification.
        /// </summary>
        public override string NotificationMessage
        {
            get
            {
                return string.Empty;
            }
            protected set
            {
                OnPropertyChanged(() => NotificationMessage);
            }
        }

        /// <summary>
        /// Returns Hidden rather than Collapsed, so the hidden ROI controls still reserve their
        /// layout space.
        /// </summary>
        public Visibility IsRoiAvailable
        {
            get
            {
                if (!IsRoiModeAvailable())
                {
                    return Visibility.Hidden;
                }

                return Visibility.Visible;
            }
        }

        public static string RoiEnabledToolTip
        {
            get { return Resources.ROIEnableToolTip; }
        }

        private void OnPlateWellSelectionCompletedEvent(object sender, System.EventArgs eventArgs)
        {
        }

        public AnalysisRegionSelectionViewModel AnalysisRegionSettingsViewModel
        {
            get { return mAnalysisRegionSettingsViewModel; }
            // Closes the previous view model before replacing it. It also notifies
            // MaxWellViewModel, because that property reads its display from this one.
            private set
            {
                if (mAnalysisRegionSettingsViewModel != null)
                {
                    mAnalysisRegionSettingsViewModel.Close();
                }
                mAnalysisRegionSettingsViewModel = value;
                OnPropertyChanged(() => AnalysisRegionSettingsViewModel);
                OnPropertyChanged(() => MaxWellViewModel);
            }
        }

        public PlateControlViewModel SelectionPlate
        {
            get { return mPlateViewModel; }
        }

        /// <summary>
        /// Null until a well has been acquired, and null when the stored row and column fall
        /// outside the plate.
        /// </summary>
        public string SelectedWellName
        {
            get
            {
                if (_acquiredWell == null)
                    return null;
                var wellMatchingRowColumn = mWellPlate.GetWell(_acquiredWell.RowIndex, _acquiredWell.ColumnIndex);
                return wellMatchingRowColumn != null ? wellMatchingRowColumn.WellName() : null;
            }
        }

        /// <summary>
        /// Checks in order: the disabled tooltip when ROI mode is unavailable, then the acquire
        /// prompt when no ROI images exist but the suite specifies an ROI. Otherwise it returns an
        /// empty string.
        /// </summary>
        public string ROIMessage
        {
            get
            {
                if (!IsRoiModeAvailable())
                {
                    return Resources.ROIDisabledToolTip;
                }

                if (MiniMaxSettings.ImageAnalysisSettings.ROIImageDataSet == null)
                {
                    AnalysisConfigurationSuiteWrapper wrapper = new AnalysisConfigurationSuiteWrapper(MiniMaxSettings.ImageAnalysisSettings.AnalysisSuiteSettings);
                    if (wrapper.IsROISpecified())
                    {
                        return Resources.AcquireImageMessageForROIView;
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the min selected well .
        /// </summary>
        public override RowColumnBase MinSelectedWellRowColumn
        {
            // Always null, and assigned values are discarded.
            [SuppressMessage("Microsoft.Security", "CA2123:OverrideLinkDemandsShouldBeIdenticalToBase", Justification = "Copied it for dummy override")]
            get { return null; }

            [SuppressMessage("Microsoft.Security", "CA2123:OverrideLinkDemandsShouldBeIdenticalToBase", Justification = "Copied it for dummy override")]
            set { }
        }

        /// <summary>
        /// Gets or sets the max selected well row column.
        /// </summary>       
        public override RowColumnBase MaxSelectedWellRowColumn
        {
            [SuppressMessage("Microsoft.Security", "CA2123:OverrideLinkDemandsShouldBeIdenticalToBase", Justification = "Copied it for dummy override")]
            get { return MiniMaxSettings.ImageAnalysisSettings.ROIWellRowColumn; }

            // Null assignments are ignored, so the stored ROI well is kept.
            set
            {
                if (value != null)
                {
                    MiniMaxSettings.ImageAnalysisSettings.SetROIWell(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the max image data set.
        /// </summary>
        public override IDataset MaxImageDataSet
        {
            get
            {
                return MiniMaxSettings.ImageAnalysisSettings.ROIImageDataSet;
            }
        }

        public override string MaxWellName
        {
            get { return ROIWellName; }
        }

        protected override ISingleWellImagingController CreateImagingController()
        {
            return GetImagingController();
        }

        /// <summary>
        /// The first well in the plate's selection, or null when nothing is selected.
        /// </summary>
        private WellControlViewModel SelectedWell
        {
            get
            {
                if (!mPlateViewModel.SelectedWells.Any())
                {
                    return null;
                }

                return mPlateViewModel.SelectedWells.ElementAt(0);
            }
        }

        /// <summary>
        /// Acquired well
        /// </summary>
        private RowColumnBase _acquiredWell;

        /// <summary>
        /// Acquiring well
        /// </summary>
        private RowColumnBase _acquiringWell;

        /// <summary>
        /// Acquires the image.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
        public override void AcquireMaxImageForAllChannels()
        {
            // Uses the first selected plate well. The stored ROI images are invalidated and the
            // buffer emptied, so the new capture starts from nothing.
            _acquiringWell = new RowColumn(SelectedWell.RowNumber, SelectedWell.ColumnNumber);
            MiniMaxSettings.ImageAnalysisSettings.InvalidateROIImages();
            CleanUpImages();
            OnPropertyChanged("DisplayedImageLabel");

            // Wraps the fixed well in an IGetWell so the capture request targets exactly this row
            // and column.
            AcquireWellImageForAllChannels(new WellSelected(_acquiringWell));
        }

        private void CleanUpImages()
        {
            foreach (CapturedImageInfo image in _multiSiteImages)
            {
                image.ReleaseImage();
            }
            _multiSiteImages.Clear();
        }

        protected override void _currentOperation_DataResults(object sender, DataResultsArgs e)
        {

        }

        /// <summary>
        /// Called for each finished capture operation. Nothing happens, including the base
        /// handling, until every expected image has been captured.
        /// </summary>
        protected override void _currentOperation_OperationDone(IOperationState state)
        {
            if (!AreAllAcquired())
            {
                return;
            }

            OnOperationDone();

            base._currentOperation_OperationDone(state);
        }

        private void OnOperationDone()
        {
            // Promotes the acquiring well and stores its images as one locked step.
            lock (_lockObject)
            {
                _acquiredWell = _acquiringWell;
                RefreshRoiImagesDataSet();
            }

            OnPropertyChanged("ROIMessage");
            OnPropertyChanged("IsImageAcquired");
            OnPropertyChanged("DisplayedImageLabel");
            OnPropertyChanged("IsEditControlVisible");
        }

        /// <summary>
        /// Orders the buffered images and stores them with the current site layout and channel
        /// pairs in an "ROI" subfolder of the temp folder. It then records the acquired well as the
        /// ROI well and empties the buffer.
        /// </summary>
        private void RefreshRoiImagesDataSet()
        {
            string destFolder = Path.Combine(MiniMaxSettings.GetTempFolder().Path, "ROI");
            var orderedImages = OrganizeImages(this.MiniMaxSettings.ImagingWellAreaSettings.Sites,
                                               this.MiniMaxSettings.ImageSetupSettings.ChannelAcquisitionSettings.GetWavelengthPairs(),
                                               _multiSiteImages);

            MiniMaxSettings.ImageAnalysisSettings.SetMultiSiteImages(MiniMaxSettings.ImagingWellAreaSettings.Sites, 
                                                                     orderedImages,
                                          MiniMaxSettings.ImageSetupSettings.ChannelAcquisitionSettings.GetWavelengthPairs(), 
                                          _ImageSubsampleRatio, destFolder);

            MiniMaxSettings.ImageAnalysisSettings.SetROIWell(_acquiredWell.RowIndex, _acquiredWell.ColumnIndex);
            CleanUpImages();
        }

        /// <summary>
        /// Walks the site map row by row, then column by column, then through the channel pairs.
        /// For example, 2 rows, 2 columns and 3 channels give 12 entries in the order
        /// (0,0,c1),(0,0,c2),(0,0,c3),(0,1,c1) and so on. Null channel pairs are skipped.
        /// </summary>
        private static IEnumerable<CapturedImageInfo> OrganizeImages(WellSites.Sites siteConfiguration, IEnumerable<ExcitationEmissionWavelengthPair> channelInfo, List<CapturedImageInfo> imagesToOrder)
        {
            var orderedImages = new List<CapturedImageInfo>();

            WellSites.ISiteMap siteMap = WellSites.SiteMap.CreateSiteMap(siteConfiguration);

            for (int row = 0; row < siteMap.GetRowCount(); row++)
            {
                for (int col = 0; col < siteMap.GetColumnCount(); col++)
                {
                    foreach (ExcitationEmissionWavelengthPair setting in channelInfo)
                    {
                        if (setting != null)
                        {
                            int rowLocal = row;
                            int columnLocal = col;
                            var settingLocal = setting;
                            // A captured image matches on site row and column, and then either
                            // both are transmitted light or both wavelengths are equivalent. When
                            // nothing matches, Find returns null and that null is still added, so
                            // each site and channel keeps its position.
                            CapturedImageInfo image = imagesToOrder.Find(
                                it => it.SiteInfo.RowIndex == rowLocal && it.SiteInfo.ColumnIndex == columnLocal &&
                                      ((it.IsTransmittedLight && ExcitationEmissionWavelengthPair.IsWavelengthPairForTL(settingLocal)) ||
                                        WavelengthCalculator.AreWavelengthsEquivalent(it.ExcitationWavelength, settingLocal.ExcitationWavelength) &&
                                       WavelengthCalculator.AreWavelengthsEquivalent(it.EmissionWavelength, settingLocal.EmissionWavelength)));

                            orderedImages.Add(image);
                        }
                    }
                }
            }

            return orderedImages;
        }

        protected override IImagingOperation GetAcquireAllChannelImagesOperation(IGetWell wellGetter)
        {
            return AllChannelImageCaptureOperation.GetOperation(
                ImageCaptureRequestParamsFromSettings.CreateAllChannelImageCaptureRequestParams(MiniMaxSettings).GetAllChannelImageRequestParams(wellGetter), ImagingAcquisitionOp);
        }

        /// <summary>
        /// Rebuilds the stored dataset when it was invalidated. It then either loads the images
        /// with the current channel selection or, when there is no dataset, rebuilds the region
        /// view model.
        /// </summary>
        public override void RefreshMaxImageDisplay()
        {
            if (MiniMaxSettings.ImageAnalysisSettings.IsRoiImageDataSetInvalid)
            {
                RefreshRoiImagesDataSet();
            }

            if (MiniMaxSettings.ImageAnalysisSettings.ROIImageDataSet != null)
            {
                AnalysisRegionSettingsViewModel.SetWell(MiniMaxSettings.ImageAnalysisSettings.ROIImageDataSet);

                SetSelectedChannelsOnWellViewModel(MaxImageChannels, AnalysisRegionSettingsViewModel.WellImageDisplay);
            }
            else
            {
                InitializeRegionSelectionViewModel();
            }

            OnPropertyChanged(() => MaxImageLabel);
            OnPropertyChanged(() => MaxImageChannelOverlaysVisibility);
        }

        public override void RefreshMinImageDisplay()
        {

        }

        /// <summary>
        /// Buffers each capture until the whole operation is done.
        /// </summary>
        protected override void OnImageCaptured(CapturedImageInfo capturedImageInfo)
        {
            _multiSiteImages.Add(capturedImageInfo);

            OnPropertyChanged("MaxImageChannelOverlaysVisibility");
        }

        /// <summary>
        /// Saves the chosen channel index in the settings first, then applies the channel toggles
        /// to the displayed well.
        /// </summary>
        public override void OnMaxImageChannelSelectionChanged(int channelIndex)
        {
            MiniMaxSettings.ImageAnalysisSettings.SetRoiImageChannelSelection(channelIndex);

            SetSelectedChannelsOnWellViewModel(MaxImageChannels, MaxWellViewModel);
        }

        public override WellImageDisplayViewModel MaxWellViewModel
        {
            get
            {
                if (AnalysisRegionSettingsViewModel == null)
                {
                    return null;
                }

                return AnalysisRegionSettingsViewModel.WellImageDisplay;
            }
        }

        /// <summary>
        /// Writes the region view model's configuration string into the analysis settings and
        /// raises the settings-modified event. Nothing happens when no region view model exists.
        /// </summary>
        public void UpdateAnalysisSettingsForROI()
        {
            if (AnalysisRegionSettingsViewModel == null)
            {
                return;
            }

            MiniMaxSettings.ImageAnalysisSettings.SetAnalysisSettings(AnalysisRegionSettingsViewModel.GetConfigurationString());
            OnSettingsModifiedEvent(null);
        }

        /// <summary>
        /// Accepts every capture and always returns an empty message.
        /// </summary>
        protected override bool IsCapturedImagesValid(out string invalidMessage)
        {
            invalidMessage = string.Empty;

            return true;
        }

        /// <summary>
        /// The site layout's underlying integer value times the number of channel acquisition
        /// entries.
        /// </summary>
        protected override int ImagesToCaptureCount
        {
            get
            {
                return (int)MiniMaxSettings.ImagingWellAreaSettings.Sites 
                    * MiniMaxSettings.ImageSetupSettings.ChannelAcquisitionSettings.Count();
            }
        }

        /// <summary>
        /// Close is called directly and then again through the setter when null is assigned; the
        /// second call finds the display already closed. Settings without an analysis suite never
        /// create the view model, so there is nothing to close then.
        /// </summary>
        protected override void DoDispose()
        {
            AnalysisRegionSettingsViewModel?.Close();
            AnalysisRegionSettingsViewModel = null;
            CleanUpImages();
        }

        /// <summary>
        /// Returns false when the wavelength settings are null. Otherwise the analysis suite
        /// decides whether ROI mode is available.
        /// </summary>
        protected bool IsRoiModeAvailable()
        {
            if (MiniMaxSettings.WavelengthSettings != null)
            {
                AnalysisConfigurationSuiteWrapper wrapper = new AnalysisConfigurationSuiteWrapper(MiniMaxSettings.ImageAnalysisSettings.AnalysisSuiteSettings);

                return wrapper.IsROIModeAvailable;
            }
            return false;
        }

        public bool IsImageAcquired
        {
            get
            {
                return IsRoiModeAvailable() && MiniMaxSettings.ImageAnalysisSettings.IsRoiAcquired;
            }
        }

        /// <summary>
        /// Visible only when images are acquired, ROI is enabled, and ROI mode is available.
        /// </summary>
        public Visibility IsEditControlVisible
        {
            get
            {
                if (IsImageAcquired && IsRoiEnabled && IsRoiAvailable == Visibility.Visible)
                {
                    return Visibility.Visible;
                }
                return Visibility.Hidden;
            }
        }

        bool _isRoiEnabled = false;
        public bool IsRoiEnabled
        {
            get
            {
                return _isRoiEnabled;
            }
            // Acts only on a real change. OnIsRoiEnabledChanged then adds or clears regions and
            // writes the configuration back to the settings.
            set
            {
                if (_isRoiEnabled != value)
                {
                    _isRoiEnabled = value; 
                    OnIsRoiEnabledChanged();

                    OnPropertyChanged("IsRoiEnabled");
                    OnPropertyChanged("IsEditControlVisible");
                }
            }
        }

        private bool _editModeChecked = false;
        public bool IsEditModeChecked
        {
            get
            {
                return _editModeChecked;
            }
            // The backing field is always reset to false, so the getter always reports false.
            // Setting true only switches the region view into editing mode.
            set
            {
                _editModeChecked = false; //This can't be done uncheck
                if (value) // check can ignored
                {
                    OnCheckRoiEditingMode();
                }
                OnPropertyChanged("IsDrawModeChecked");
                OnPropertyChanged("IsEditModeChecked");
            }
            
        }

        private bool _drawModeChecked = false;
        public bool IsDrawModeChecked
        {
            // Reports true only when ROI is enabled as well.
            get
            {
                return _drawModeChecked && IsRoiEnabled;
            }
            // The field is reset to false, as in the edit-mode toggle. Setting true clears
            // existing regions and enters drawing mode, so a new region replaces the old ones.
            set
            {
                _drawModeChecked = false;
                if (value) // check can ignored
                {
                    OnCheckRoiDrawingMode();
                }
                UpdateEditModeState();
            }
        }

        private void UpdateEditModeState()
        {
            OnPropertyChanged("IsDrawModeChecked");
            OnPropertyChanged("IsEditModeChecked");
        }

        /// <summary>
        /// Activate editing mode
        /// </summary>
        internal void OnCheckRoiEditingMode()
        {
            if (AnalysisRegionSettingsViewModel != null)
            {
                AnalysisRegionSettingsViewModel.SetEditingMode();
            }
        }

        public override void AssignCurrentSelection()
        {
            base.AssignCurrentSelection();

            SetROIWell();
        }

        /// <summary>
        /// Writes the current ROI row and column back through the settings. This happens only when
        /// both are present; MaxSelectedWellRowColumn returns that same well.
        /// </summary>
        private void SetROIWell()
        {
            if (MiniMaxSettings.ImageAnalysisSettings.ROIWellRowColumn != null && MaxSelectedWellRowColumn != null)
            {
                MiniMaxSettings.ImageAnalysisSettings.SetROIWell(MaxSelectedWellRowColumn.RowIndex, MaxSelectedWellRowColumn.ColumnIndex);
            }
        }

        /// <summary>
        /// Activate newRoi draw mode
        /// </summary>
        internal void OnCheckRoiDrawingMode()
        {
            if (AnalysisRegionSettingsViewModel != null)
            {
                AnalysisRegionSettingsViewModel.ResetRegions();
                AnalysisRegionSettingsViewModel.SetDrawingMode();
            }
        }

        /// <summary>
        /// Activate cursor selection mode
        /// </summary>
        internal void OnCheckRoiSelectionMode()
        {
            if (AnalysisRegionSettingsViewModel != null)
            {
                AnalysisRegionSettingsViewModel.SetSelectionMode();
            }
        }

        /// <summary>
        /// Enabling ROI adds a default region and selects editing mode. Disabling it removes all
        /// regions and falls back to selection mode. Either way, the configuration is saved and the
        /// mode toggles are refreshed.
        /// </summary>
        internal void OnIsRoiEnabledChanged()
        {
            if (IsRoiEnabled)
            {
                if (AnalysisRegionSettingsViewModel != null)
                {
                    AnalysisRegionSettingsViewModel.CreateDefaultRoi();
                    AnalysisRegionSettingsViewModel.SetEditingMode(); //To make roi selectable
                }
            }
            else
            {
                if (AnalysisRegionSettingsViewModel != null)
                {
                    AnalysisRegionSettingsViewModel.ResetRegions();
                    AnalysisRegionSettingsViewModel.SetSelectionMode(); //Rois are not selecatble
                }
            }

            UpdateAnalysisSettingsForROI();
            UpdateEditModeState();
        }

        /// <summary>
        /// Marks the ROI images invalid, so the next RefreshMaxImageDisplay rebuilds them for the
        /// new wavelengths.
        /// </summary>
        public override void HandleWavelengthSelectionChanged()
        {
            this.MiniMaxSettings.ImageAnalysisSettings.InvalidateROIImages();

        }
        /// <summary>
        /// Hands a fixed, already chosen well to the capture request builder.
        /// </summary>
        private class WellSelected : IGetWell
        {
            private readonly RowColumnBase _rowColumnBase;

            internal WellSelected(RowColumnBase rowColumnBase)
            {
                this._rowColumnBase = rowColumnBase;
            }

            public RowColumnBase GetWell()
            {
                return this._rowColumnBase;
            }
        }

        /// <summary>
        /// Gives the well used when the settings hold no ROI well or no ROI images.
        /// </summary>
        protected abstract RowColumnBase DefaultROIWell();

        public abstract string TitleText
        {
            get;
        }

        /// <summary>
        /// CreateImagingController returns this directly, so each subclass decides which controller
        /// captures the images.
        /// </summary>
        protected abstract ISingleWellImagingController GetImagingController();

        public abstract Visibility AcquireButtonVisibility { get; }
    }
}
