/*
 * Drives a plate-imaging settings page where the user picks a max-intensity well and a
 * min-intensity well, acquires images of every channel for the active one, and views them with
 * per-channel overlay choices. Well choices live in the image setup settings. Plate selection
 * flows in through AssignCurrentSelection, and a well-change event from the settings rebuilds the
 * plate and image views. An acquisition builds an operation supplied by a subclass, hooks its
 * events, executes it and blocks in WaitForCurrentOperation until the done handler unhooks and
 * releases the wait, the time budget runs out, or SetCancel intervenes. Captured images are
 * counted under a shared lock and offered to both slots, and each slot keeps only images from its
 * own well. Plate and channel members need InitializeClass, reached through
 * AssignSettingsModelAndInitialize, to have run first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using Pellalin.NX.ViewModels;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateControl;
using GALRARIX.PlateControl.ViewModel;
using GALRARIX.PlateControl.WellControls.ViewModel;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using BelleRo.NX.Logic;
using BelleRo.Utilities;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.LMBPlugIn.Properties;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.LMBPlugIn.SettingsUI;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    internal abstract class ParadigmImageSettingViewModelBase : NotifyPropertyChanged, IImageSettingViewModel, IDisposable, ISettingsEditorViewModel
    {
        /// <summary>
        /// Frame widths for the max and min image panels. The constructor starts max at
        /// SELECTEDBORDERSIZE and min at UNSELECTEDBORDERSIZE, matching the max-first selection.
        /// </summary>
        protected int mMaxIntensityBorder;
        protected int mMinIntensityBorder;
        protected ParadigmImageSetupSettings mImageSetupSettings;
        protected PlateControlViewModel mPlateViewModel;
        /// <summary>
        /// Created on first access through ImagingController. CleanUp disconnects, disposes and
        /// nulls it, so the next access builds a fresh controller.
        /// </summary>
        private ISingleWellImagingController mImagingController;
        /// <summary>
        /// The acquisition in progress. AcquireWellImageForAllChannels sets it, and
        /// UnhookOperationEvents disposes it and sets it back to null.
        /// </summary>
        protected IImagingOperation _currentOperation;
        protected IGetWell _selectedWell;
        protected IGetWell _minWell;
        protected IGetWell _maxWell;
        private IMiniMaxSettings _miniMaxSettings;
        protected IWellPlate _wellPlate;
        private bool _disposed;
        private bool _isMaxIntensitySelected;
        public const int SELECTEDBORDERSIZE = 5;
        public const int UNSELECTEDBORDERSIZE = 1;
        /// <summary>
        /// WaitForCurrentOperation blocks on this event. UnhookOperationEvents and CleanUp set it,
        /// so either of them ends an acquisition wait.
        /// </summary>
        protected ManualResetEventSlim _currentOperationEvent = new ManualResetEventSlim(false);
        public event EventHandler ImagesUpdatedEvent = (a, e) => { };
        /// <summary>
        /// Set when the capture counter reaches zero, and also by UnhookOperationEvents.
        /// _currentOperation_OperationDone waits on it before reporting completion.
        /// </summary>
        private ManualResetEventSlim _imagesAcquired = new ManualResetEventSlim(false);
        /// <summary>
        /// Guards the capture counter, event hookup and state changes made from operation
        /// callbacks. Monitor locks are reentrant, so the nested lock calls made from the same
        /// thread do not deadlock.
        /// </summary>
        private readonly object _lockObject = new object();
        protected string mNotificationMessage = string.Empty;
        protected ObservableCollection<ChannelImageAcquisitionSettingsViewModel> mChannelImageAcquisitionSettingsViewModels = new ObservableCollection<ChannelImageAcquisitionSettingsViewModel>();
        protected ObservableCollection<ChannelImageOverlaySelectionViewModel> mMaxImageChannelSelectionViewModels = new ObservableCollection<ChannelImageOverlaySelectionViewModel>();
        protected ObservableCollection<ChannelImageOverlaySelectionViewModel> mMinImageChannelSelectionViewModels = new ObservableCollection<ChannelImageOverlaySelectionViewModel>();
        /// <summary>
        /// Empty display models exist from the start, so bindings have an object before any image
        /// has been acquired.
        /// </summary>
        private WellImageDisplayViewModel _maxWellViewModel = new WellImageDisplayViewModel(new MeasurementQueryData());
        private WellImageDisplayViewModel _minWellViewModel = new WellImageDisplayViewModel(new MeasurementQueryData());
        public event EventHandler SettingsModifiedEvent = (a, e) => { };

        private ProcessState _operationState;
        private ImageAcquisitionOperation mImagingAcquisitionOp;
        /// <summary>
        /// Images still expected for the running acquisition. It is set to ImagesToCaptureCount
        /// before each run and decremented once per non-null capture.
        /// </summary>
        private int _imagesRemaining;

        /// <summary>
        /// Runs once per process, before the first use of the type, so the imaging runtime is
        /// initialised before any instance creates a controller.
        /// </summary>
        static ParadigmImageSettingViewModelBase()
        {
            Console.WriteLine(LogMessageResources.MessageOnInitializeParadigmImageSettingVewModel);
            ImagingAPIRuntimeController.Instance.Init();
        }

        protected IMiniMaxSettings MiniMaxSettings
        {
            get { return _miniMaxSettings; }
        }

        /// <summary>
        /// Registers error definitions, starts with the max image selected and no operation
        /// running, then binds the settings. The plate and channel models are not built here;
        /// InitializeClass builds them.
        /// </summary>
        protected ParadigmImageSettingViewModelBase(IMiniMaxSettings settings)
        {
            LMBErrorRegistration.RegisterErrors();
            mMaxIntensityBorder = SELECTEDBORDERSIZE;
            mMinIntensityBorder = UNSELECTEDBORDERSIZE;

            _operationState = ProcessState.Idle;
            AssignSettingsModel(settings);
        }

        public bool IsMaxIntensitySelected
        {
            get { return _isMaxIntensitySelected; }
            set
            {
                // The min flag has no field of its own and is the inverse of this one, so both
                // properties raise change notification.
                _isMaxIntensitySelected = value;
                OnPropertyChanged(() => IsMaxIntensitySelected);
                OnPropertyChanged(() => IsMinIntensitySelected);
            }
        }

        public bool IsMinIntensitySelected
        {
            get { return !IsMaxIntensitySelected; }
            set { IsMaxIntensitySelected = !value; }
        }

        /// <summary>
        /// Order matters: SetDefaults runs last so that it sees the rebuilt plate and channel view
        /// models.
        /// </summary>
        protected virtual void InitializeClass()
        {
            InitializePlateControlViewModel();
            InitializeChannelViewModels();
            SetDefaults();
        }

        /// <summary>
        /// Raised when the well choices in the image setup settings change. The plate model is
        /// rebuilt rather than patched, then both image panels are refreshed and listeners are
        /// notified with null event arguments.
        /// </summary>
        void ImageSetupSettingsOnWellSettingsModifiedEvent(object sender, EventArgs eventArgs)
        {
            InitializePlateControlViewModel();
            RefreshImageDisplay();
            ImagesUpdatedEvent(this, null);
        }

        protected abstract void SetDefaults();

        protected virtual void InitializeChannelViewModels()
        {
            // Handlers are detached before the list is cleared, so discarded view models stop
            // updating the notification message.
            mChannelImageAcquisitionSettingsViewModels.ToList().ForEach(
                channelviewModel => channelviewModel.PropertyChanged -= ChannelAcquisitionSettingsViewModelOnPropertyChanged
                );

            mChannelImageAcquisitionSettingsViewModels.Clear();

            // The device counts as simulated when the reader is not connected or is flagged as
            // simulated. The flag is passed to the channel view model factory.
            bool isDeviceSimulated =
                !_miniMaxSettings.GetCurrentReaderModel().IsConnected() ||
                _miniMaxSettings.GetCurrentReaderModel().IsSimulated;

            foreach (ChannelImageAcquisitionSettingsViewModel channelImageAcquisitionSettingsViewModel in
                ChannelsWithImages.CreateViewModels(mImageSetupSettings.ChannelAcquisitionSettings, isDeviceSimulated))
            {
                channelImageAcquisitionSettingsViewModel.PropertyChanged += ChannelAcquisitionSettingsViewModelOnPropertyChanged;
                mChannelImageAcquisitionSettingsViewModels.Add(channelImageAcquisitionSettingsViewModel);
            }

            mMinImageChannelSelectionViewModels.Clear();
            mMaxImageChannelSelectionViewModels.Clear();
            double[] overlayChannelWavelengths = mImageSetupSettings.GetOverlayChannelWavelengthsList();

            // Each overlay wavelength yields one max entry and one min entry carrying its position
            // i, and only the entry matching the stored index starts selected. Example: with
            // wavelengths [a, b] and MaxImageSelectedChannelIndex 1, the max list gets entry 0
            // unselected, entry 1 selected, and then the overlay entry.
            for (int i = 0; i < overlayChannelWavelengths.Length; i++)
            {
                double e = overlayChannelWavelengths[i];
                ChannelImageOverlaySelectionViewModel maxImageChannelSelectionViewModel = new ChannelImageOverlaySelectionViewModel(e, i, OnMaxImageChannelSelectionChanged);
                maxImageChannelSelectionViewModel.IsSelected = i == mImageSetupSettings.MaxImageSelectedChannelIndex;
                mMaxImageChannelSelectionViewModels.Add(maxImageChannelSelectionViewModel);

                ChannelImageOverlaySelectionViewModel minImageChannelSelectionViewModel = new ChannelImageOverlaySelectionViewModel(e, i, OnMinImageChannelSelectionChanged);
                minImageChannelSelectionViewModel.IsSelected = i == mImageSetupSettings.MinImageSelectedChannelIndex;
                mMinImageChannelSelectionViewModels.Add(minImageChannelSelectionViewModel);
            }

            // The combined-overlay entry is appended only when at least one wavelength exists.
            // With no wavelengths, both selection lists stay empty.
            if (overlayChannelWavelengths.Any())
            {
                ChannelImageOverlaySelectionViewModel maxImageOverlaySelectionViewModel =
                    new ChannelImageOverlaySelectionViewModel(ChannelImageOverlaySelectionViewModel.EmissionWavelengthValueForOverlaySelection,
                                                              ParadigmImageSetupSettings.OverlaySelectionIndex, OnMaxImageChannelSelectionChanged)
                        {
                            IsSelected = mImageSetupSettings.MaxImageSelectedChannelIndex == ParadigmImageSetupSettings.OverlaySelectionIndex
                        };
                mMaxImageChannelSelectionViewModels.Add(maxImageOverlaySelectionViewModel);

                ChannelImageOverlaySelectionViewModel minImageOverlaySelectionViewModel =
                    new ChannelImageOverlaySelectionViewModel(ChannelImageOverlaySelectionViewModel.EmissionWavelengthValueForOverlaySelection,
                                                              ParadigmImageSetupSettings.OverlaySelectionIndex, OnMinImageChannelSelectionChanged)
                        {
                            IsSelected = mImageSetupSettings.MinImageSelectedChannelIndex == ParadigmImageSetupSettings.OverlaySelectionIndex
                        };
                mMinImageChannelSelectionViewModels.Add(minImageOverlaySelectionViewModel);
            }
        }

        void ChannelAcquisitionSettingsViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            UpdateErrorNotificationMessage();
        }

        /// <summary>
        /// Moves the well-change subscription from the previous setup settings to the new ones, so
        /// only the current model triggers refreshes. If the new setup settings are null, no
        /// subscription remains.
        /// </summary>
        void AssignSettingsModel(IMiniMaxSettings miniMaxSettings)
        {
            _miniMaxSettings = miniMaxSettings;
            if (mImageSetupSettings != null)
                mImageSetupSettings.WellSettingsModifiedEvent -= ImageSetupSettingsOnWellSettingsModifiedEvent;
            mImageSetupSettings = _miniMaxSettings.ImageSetupSettings;
            if (mImageSetupSettings != null)
                mImageSetupSettings.WellSettingsModifiedEvent += ImageSetupSettingsOnWellSettingsModifiedEvent;
            // _miniMaxSettings is passed by ref, so the factory may replace the field itself, not
            // just read it.
            _imageSettings = SettingsImagesFactory.CreateSettingImages(ref _miniMaxSettings);
        }

        /// <summary>
        /// Builds a new plate model on every call. The change notification at the end tells
        /// bindings that hold the old PlateControlViewModel to pick up the new one.
        /// </summary>
        protected virtual void InitializePlateControlViewModel()
        {
            PlateSize plateSize = new PlateSize(_miniMaxSettings.PlateNumberOfRows, _miniMaxSettings.PlateNumberOfColumns);
            mPlateViewModel = new PlateControlViewModel(plateSize, WellTypes.Image, true)
                               {
                                   AreColumnLabelsVisible = true,
                                   AreRowLabelsVisible = true
                               };

            // This is set on WellHelper before the well plate is built. Note that GetWellPlate
            // takes columns first and rows second.
            WellHelper.Add0Perefix = false;
            _wellPlate = WellHelper.GetWellPlate(_miniMaxSettings.PlateNumberOfColumns, _miniMaxSettings.PlateNumberOfRows);

            // These getters keep a reference back to this instance and read the chosen well only
            // when asked, so later selection changes are seen by operations built from them.
            _selectedWell = new GetWellSelected(this);

            _minWell = new GetMinWell(this);
            _maxWell = new GetMaxWell(this);

            // Every plate rebuild resets the toggle to the max well.
            IsMaxIntensitySelected = true;

            // Each SetGroup call redraws all markers and notifies one image label, so the two
            // calls refresh both labels.
            SetGroup(true);
            SetGroup(false);


            UpdateGroups();

            // Clears the plate selection, so only the colored group markers remain visible.
            mPlateViewModel.SelectDeselectAllWells(false);

            OnPropertyChanged(() => PlateControlViewModel);
            OnPropertyChanged(() => MaxWellName);
            OnPropertyChanged(() => MinWellName);
        }

        public int MaxIntensityBorder
        {
            get { return mMaxIntensityBorder; }
            set
            {
                mMaxIntensityBorder = value;
                OnPropertyChanged(() => MaxIntensityBorder);
            }
        }

        public int MinIntensityBorder
        {
            get { return mMinIntensityBorder; }
            set
            {
                mMinIntensityBorder = value;
                OnPropertyChanged(() => MinIntensityBorder);
            }
        }

        public virtual string MaxWellName
        {
            get { return _imageSettings.MaxWellName; }
        }

        public string MinWellName
        {
            get { return _imageSettings.MinWellName; }
        }

        public string ROIWellName
        {
            get { return _imageSettings.ROIWellName; }
        }

        public string MaxImageLabel
        {
            get { return _imageSettings.MaxImageName; }
        }

        public string MinImageLabel
        {
            get { return _imageSettings.MinImageName; }
        }

        public IEnumerable<WellControlViewModel> PlateControlData
        {
            get { return mPlateViewModel.PlateControlData; }
        }

        private RowColumnBase WellToAcquire
        {
            // Returns the max or min well according to the toggle. CurrentSelectedWell and
            // GetWellSelected both read it.
            get { return IsMaxIntensitySelected ? MaxSelectedWellRowColumn : MinSelectedWellRowColumn; }
        }

        public bool IsTransmittedLightChannelSelected
        {
            get
            {
                // Both channel flags are false when the wavelength settings are not of the
                // Paradigm imaging type.
                ParadigmImagingWavelengthSettings wavelengthSettings = _miniMaxSettings.WavelengthSettings as ParadigmImagingWavelengthSettings;
                return wavelengthSettings != null && wavelengthSettings.IsTransmittedLightSelected;
            }
        }

        public bool IsFluorescenceChannelSelected
        {
            get
            {
                ParadigmImagingWavelengthSettings wavelengthSettings = _miniMaxSettings.WavelengthSettings as ParadigmImagingWavelengthSettings;
                return wavelengthSettings != null && wavelengthSettings.IsFlouroChannelSelected;
            }
        }

        public virtual string NotificationMessage
        {
            get { return mNotificationMessage; }
            protected set
            {
                mNotificationMessage = value;
                OnPropertyChanged(() => NotificationMessage);
            }
        }

        public virtual RowColumnBase MaxSelectedWellRowColumn
        {
            get { return mImageSetupSettings.MaxSelectedWellRowColumn; }
            set
            {
                // Only the row and column indexes are forwarded; the setup settings own the stored
                // well. The same holds for the min setter.
                mImageSetupSettings.SetMaxSelectedWell(value.RowIndex, value.ColumnIndex);
            }
        }

        public virtual RowColumnBase MinSelectedWellRowColumn
        {
            get { return mImageSetupSettings.MinSelectedWellRowColumn; }
            set
            {
                mImageSetupSettings.SetMinSelectedWell(value.RowIndex, value.ColumnIndex);
            }
        }

        public virtual event CommandWithStateHandler OperationCompleted;

        /// <summary>
        /// Works in two directions. With nothing selected on the plate, the stored max well is
        /// shown as selected there. Otherwise the first selected plate well becomes the stored max
        /// well. Either way the markers are redrawn.
        /// </summary>
        private void SetCurrentToMaxSelection()
        {
            if (!mPlateViewModel.SelectedWells.Any())
            {
                mPlateViewModel.SetSelectedWell(MaxSelectedWellRowColumn.RowIndex, MaxSelectedWellRowColumn.ColumnIndex, true);
            }
            else
            {
                if (mPlateViewModel.SelectedWells == null) return;

                WellControlViewModel wellControlViewModel = mPlateViewModel.SelectedWells.FirstOrDefault();
                MaxSelectedWellRowColumn = new RowColumn(wellControlViewModel.RowNumber, wellControlViewModel.ColumnNumber);
            }

            SetGroup(true);
        }

        /// <summary>
        /// Sends the plate selection to whichever slot the toggle points at, then re-evaluates the
        /// notification message and notifies both well names.
        /// </summary>
        public virtual void AssignCurrentSelection()
        {
            if (IsMaxIntensitySelected)
                SetCurrentToMaxSelection();
            else
                SetCurrentToMinSelection();

            UpdateErrorNotificationMessage();
            OnPropertyChanged(() => MaxWellName);
            OnPropertyChanged(() => MinWellName);
        }

        public int SelectedLeftImageChannel
        {
            // Any index of -1 or lower falls back to channel 0. For example, -1 gives 0 and 2
            // gives 2. The right-image property applies the same rule to the min index.
            get { return mImageSetupSettings.MaxImageSelectedChannelIndex > -1 ? mImageSetupSettings.MaxImageSelectedChannelIndex : 0; }
        }

        public int SelectedRightImageChannel
        {
            get { return mImageSetupSettings.MinImageSelectedChannelIndex > -1 ? mImageSetupSettings.MinImageSelectedChannelIndex : 0; }
        }

        protected ISingleWellImagingController ImagingController
        {
            get
            {
                return mImagingController ??
                       (mImagingController = CreateImagingController());
            }
        }

        protected internal event TimeOutCommand TimeOutEvent;

        /// <summary>
        /// Blocks until the operation event is set, with a budget of timeoutIn times
        /// ImagesToCaptureCount milliseconds. Example: timeoutIn 10000 and 3 images give 30000. The
        /// 4000 ms waits expire at about 4000, 8000 and on to 28000 and loop, and at about 32000
        /// the budget is spent. TimeOutEvent then decides: true extends the deadline, while false
        /// or no handler stops the operation.
        /// </summary>
        protected void WaitForCurrentOperation(int timeoutIn)
        {
            Stopwatch sw = Stopwatch.StartNew();
            var totalImageCount = timeoutIn * this.ImagesToCaptureCount;
            var swstart = sw.ElapsedMilliseconds;
            var totaltime = swstart + totalImageCount;
            for (; ; )
            {
                // A set event ends the loop at once. When a wait expires inside the budget, the
                // loop continues unless the state is Canceled; then it logs and falls through to
                // stop the operation.
                if (!_currentOperationEvent.Wait(4000))
                {
                    if (sw.ElapsedMilliseconds < totaltime)
                    {
                        if (_operationState != ProcessState.Canceled)
                            continue;
                        LoggerHelper.Debug(string.Format(CultureInfo.InvariantCulture, "WaitForCurrentOperation exiting (_operationState == {0})",
                            _operationState), false);
                    }
                    else if (TimeOutEvent != null && TimeOutEvent(Resources.AcquireTimoutNotification))
                    {
                        var swnow = sw.ElapsedMilliseconds;
                        // swstart is read right after the stopwatch starts, so it is close to
                        // zero, and the new deadline is about now plus timeoutIn. Example: at
                        // 32000 ms with timeoutIn 10000, the deadline becomes about 42000 ms.
                        totaltime = swstart + (int)swnow + timeoutIn;
                        continue;
                    }
                    // Reached on cancel or on a timeout that was not extended. If no operation
                    // exists, there is nothing to stop and the loop just ends.
                    if (_currentOperation == null) { break; }

                    _operationState = ProcessState.Stopping;
                    _currentOperation.Stop();
                }
                break;
            }

            sw.Stop();
        }

        protected abstract ISingleWellImagingController CreateImagingController();

        protected abstract IImagingOperation GetAcquireAllChannelImagesOperation(IGetWell wellGetter);

        protected bool AreAllAcquired()
        {
            // Only an exact zero counts as complete.
            lock (_lockObject)
                return _imagesRemaining == 0;
        }

        public virtual void AcquireMaxImageForAllChannels()
        {
            AcquireWellImageForAllChannels(_maxWell);
        }

        public virtual void AcquireMinImageForAllChannels()
        {
            AcquireWellImageForAllChannels(_minWell);
        }

        private ISettingsImages _imageSettings;

        public virtual WellImageDisplayViewModel MaxWellViewModel
        {
            get { return _maxWellViewModel; }
        }

        public WellImageDisplayViewModel MinWellViewModel
        {
            get { return _minWellViewModel; }
        }

        protected IImageAcquisitionOperation ImagingAcquisitionOp
        {
            get
            {
                // Creating the acquisition operation also creates the imaging controller if none
                // exists yet.
                return mImagingAcquisitionOp ??
                       (mImagingAcquisitionOp = new ImageAcquisitionOperation(ImagingController));
            }
        }

        public PlateControlViewModel PlateControlViewModel
        {
            get { return mPlateViewModel; }
        }

        public RowColumnBase CurrentSelectedWell
        {
            get { return WellToAcquire; }
        }

        protected abstract int ImagesToCaptureCount { get; }

        #region State management
        public bool IsCancelled { get { return _operationState == ProcessState.Canceled; } }

        public bool IsError { get { return _operationState == ProcessState.Error; } }
        public bool IsStopping { get { return _operationState == ProcessState.Stopping; } }

        #endregion

        /// <summary>
        /// Besides the toggle, this sets the frame widths to 5 for the chosen panel and 1 for the
        /// other.
        /// </summary>
        public void SelectMaxIntensity(bool selected)
        {
            IsMaxIntensitySelected = selected;
            MaxIntensityBorder = IsMaxIntensitySelected ? SELECTEDBORDERSIZE : UNSELECTEDBORDERSIZE;
            MinIntensityBorder = IsMaxIntensitySelected ? UNSELECTEDBORDERSIZE : SELECTEDBORDERSIZE;
            OnPropertyChanged(() => IsMaxIntensitySelected);
            OnPropertyChanged(() => IsMinIntensitySelected);
        }

        /// <summary>
        /// Mirrors SetCurrentToMaxSelection, except that a null stored min well leaves the plate
        /// unchanged when nothing is selected.
        /// </summary>
        void SetCurrentToMinSelection()
        {
            if (!mPlateViewModel.SelectedWells.Any())
            {
                if (MinSelectedWellRowColumn != null)
                {
                    mPlateViewModel.SetSelectedWell(MinSelectedWellRowColumn.RowIndex, MinSelectedWellRowColumn.ColumnIndex, true);
                }
            }
            else
            {
                if (mPlateViewModel.SelectedWells == null) return;

                WellControlViewModel wellControlViewModel = mPlateViewModel.SelectedWells.FirstOrDefault();
                MinSelectedWellRowColumn = new RowColumn(wellControlViewModel.RowNumber, wellControlViewModel.ColumnNumber);
            }

            SetGroup(false);
        }

        /// <summary>
        /// Shows the wells of the read area as a light sky blue "Selected" group. It is skipped
        /// when the settings, the read area or its well list is null, and each well is converted
        /// with an as-cast before it is added.
        /// </summary>
        protected void AddSelectionGroup()
        {
            if (_miniMaxSettings != null && _miniMaxSettings.ReadAreaSettings != null && _miniMaxSettings.ReadAreaSettings.SelectedRowColumns != null)
            {
                PlateControlGroup plateControlGroup = PlateControlGroup.GetGroup("Selected", Colors.LightSkyBlue);
                RowColumnCollection rowColumsCol = new RowColumnCollection();
                foreach (RowColumnBase rowColumnBase in _miniMaxSettings.ReadAreaSettings.SelectedRowColumns)
                {
                    rowColumsCol.Add(rowColumnBase as RowColumn);
                }
                PlateControlViewModel.AssignGroup(plateControlGroup, rowColumsCol);
            }
        }

        /// <summary>
        /// Wipes every group and then reapplies the read-area selection, the min marker in blue and
        /// the max marker in red. A missing min or max well is skipped, and redrawing from scratch
        /// removes markers left over from earlier choices.
        /// </summary>
        protected void UpdateGroups()
        {
            mPlateViewModel.ResetAllGroups();
            AddSelectionGroup();
            if (MinSelectedWellRowColumn != null)
            {
                AddGroup("Min", Colors.Blue, MinSelectedWellRowColumn.RowIndex, MinSelectedWellRowColumn.ColumnIndex);
            }

            if (MaxSelectedWellRowColumn != null)
            {
                AddGroup("Max", Colors.Red, MaxSelectedWellRowColumn.RowIndex, MaxSelectedWellRowColumn.ColumnIndex);
            }
        }

        /// <summary>
        /// Both markers are redrawn regardless of the argument; it only chooses which image label
        /// is notified.
        /// </summary>
        protected void SetGroup(bool maxGroup)
        {
            UpdateGroups();
            if (maxGroup)
            {
                OnPropertyChanged(() => MaxImageLabel);
            }
            else
            {
                OnPropertyChanged(() => MinImageLabel);
            }
        }

        private void AddGroup(string label, Color color, int row, int column)
        {
            PlateControlGroup plateControlGroup = PlateControlGroup.GetGroup(label, color);
            RowColumnCollection rowColumsCol = new RowColumnCollection { new RowColumn(row, column) };
            mPlateViewModel.AssignGroup(plateControlGroup, rowColumsCol);
        }

        void AssignMaxImage(CapturedImageInfo capturedImageInfo)
        {
            if (capturedImageInfo == null || capturedImageInfo.Well == null) return;
            if (MaxSelectedWellRowColumn == null) return;

            // An image from any other well than the max selection is dropped, so a min-well
            // acquisition cannot overwrite max images.
            if (MaxSelectedWellRowColumn.ColumnIndex != capturedImageInfo.Well.ColumnIndex ||
                MaxSelectedWellRowColumn.RowIndex != capturedImageInfo.Well.RowIndex)
                return;

            mImageSetupSettings.SetMaxImage(capturedImageInfo);
        }

        /// <summary>
        /// Refreshes the Image data and contents of the maxwell view model reading the image files currently stored in the image settings.
        /// </summary>
        public virtual void RefreshMaxImageDisplay()
        {
            // The panel is rebuilt only when every channel has a max image. Otherwise it is reset
            // to an empty model, so a partial set is never shown.
            if (mImageSetupSettings.ChannelAcquisitionSettings.AreAllMaxImagesAssigned())
            {
                mImageSetupSettings.RefreshMaxImageDataSet();
                if (mImageSetupSettings.MaxImageDataSet != null)
                {
                    MaxWellViewModel.SetWell(mImageSetupSettings.MaxImageDataSet, MaxImageLabel, true);
                    // Channel visibility is applied again after loading, so the new data follows
                    // the current overlay choice.
                    SetSelectedChannelsOnWellViewModel(MaxImageChannels, MaxWellViewModel);
                }
                OnPropertyChanged(() => MaxImageLabel);
                OnPropertyChanged(() => MaxImageChannelOverlaysVisibility);
            }
            else
            {
                ResetMaxWellViewModel();
            }
        }

        /// <summary>
        /// Mirrors AssignMaxImage for the min slot. An image from a well that is both the max and
        /// the min choice is stored in both slots.
        /// </summary>
        void AssignMinImage(CapturedImageInfo capturedImageInfo)
        {
            if (capturedImageInfo == null || capturedImageInfo.Well == null) return;
            if (MinSelectedWellRowColumn == null) return;

            if (MinSelectedWellRowColumn.ColumnIndex != capturedImageInfo.Well.ColumnIndex ||
                MinSelectedWellRowColumn.RowIndex != capturedImageInfo.Well.RowIndex)
                return;

            mImageSetupSettings.SetMinImage(capturedImageInfo);
        }

        public virtual void RefreshMinImageDisplay()
        {
            if (mImageSetupSettings.ChannelAcquisitionSettings.AreAllMinImagesAssigned())
            {
                mImageSetupSettings.RefreshMinImageDataSet();
                if (mImageSetupSettings.MinImageDataSet != null)
                {
                    MinWellViewModel.SetWell(mImageSetupSettings.MinImageDataSet, MinImageLabel, true);
                    SetSelectedChannelsOnWellViewModel(MinImageChannels, MinWellViewModel);
                }
                OnPropertyChanged(() => MinImageLabel);
                OnPropertyChanged(() => MinImageChannelOverlaysVisibility);
            }
            else
            {
                ResetMinWellViewModel();
            }
        }

        protected void RefreshImageDisplay()
        {
            // Each panel is refreshed or reset on its own, so one complete image set shows even
            // while the other is incomplete.
            if (mImageSetupSettings.ChannelAcquisitionSettings.AreAllMaxImagesAssigned())
            {
                RefreshMaxImageDisplay();
            }
            else
            {
                ResetMaxWellViewModel();
            }

            if (mImageSetupSettings.ChannelAcquisitionSettings.AreAllMinImagesAssigned())
            {
                RefreshMinImageDisplay();
            }
            else
            {
                ResetMinWellViewModel();
            }
            OnPropertyChanged(() => MaxImageChannelOverlaysVisibility);
            OnPropertyChanged(() => MinImageChannelOverlaysVisibility);
        }

        /// <summary>
        /// Closes the old display model and swaps in an empty one, then notifies bindings. After
        /// Dispose the field is null, so this does nothing.
        /// </summary>
        protected void ResetMinWellViewModel()
        {
            if (_minWellViewModel != null)
            {
                _minWellViewModel.Close();
                _minWellViewModel = new WellImageDisplayViewModel(new MeasurementQueryData());
                OnPropertyChanged(() => MinWellViewModel);
            }
        }

        protected void ResetMaxWellViewModel()
        {
            if (_maxWellViewModel != null)
            {
                _maxWellViewModel.Close();
                _maxWellViewModel = new WellImageDisplayViewModel(new MeasurementQueryData());
                OnPropertyChanged(() => MaxWellViewModel);
            }
        }

        public virtual void OnMaxImageChannelSelectionChanged(int channelIndex)
        {
            // Stores the chosen index in the settings before visibility is reapplied, so the panel
            // follows the stored choice.
            mImageSetupSettings.SetMaxImageChannelSelection(channelIndex);
            SetSelectedChannelsOnWellViewModel(MaxImageChannels, MaxWellViewModel);
        }

        /// <summary>
        /// Shows each overlay channel whose entry is selected. A selected entry with ChannelIndex
        /// -1 shows every channel. Example: with wavelengths [a, b, c] and only entry 1 selected,
        /// channel 1 is shown and channels 0 and 2 are hidden. With a selected -1 entry, all three
        /// are shown. Indexes with no matching entry are left untouched.
        /// </summary>
        protected void SetSelectedChannelsOnWellViewModel(IEnumerable<ChannelImageOverlaySelectionViewModel> imageChannelSelectionViewModels, WellImageDisplayViewModel wellViewModel)
        {
            if (wellViewModel != null)
            {
                var alloverlaySeletected = imageChannelSelectionViewModels.Any(channelSelectionVm => channelSelectionVm != null &&
                                                                                                     channelSelectionVm.ChannelIndex == -1 &&
                                                                                                     channelSelectionVm.IsSelected);
                double[] overlayChannels = this.mImageSetupSettings.GetOverlayChannelWavelengthsList();

                for (int index = 0; overlayChannels != null && index < overlayChannels.Length; index++)
                {
                    // SingleOrDefault throws if two entries share the same index.
                    ChannelImageOverlaySelectionViewModel channelImageOverlaySelectionViewModel = imageChannelSelectionViewModels.SingleOrDefault(
                        channelSelectionVm => channelSelectionVm != null && channelSelectionVm.ChannelIndex == index);
                    if (channelImageOverlaySelectionViewModel != null)
                        wellViewModel.SetChannelIsDisplayedByIndex(index,
                                                                    alloverlaySeletected || channelImageOverlaySelectionViewModel.IsSelected);
                }
            }
        }

        public void OnMinImageChannelSelectionChanged(int channelIndex)
        {
            mImageSetupSettings.SetMinImageChannelSelection(channelIndex);
            SetSelectedChannelsOnWellViewModel(MinImageChannels, MinWellViewModel);
        }


        /// <summary>
        /// The left image uses the max selection list and the right image uses the min list,
        /// matching SelectedLeftImageChannel and SelectedRightImageChannel.
        /// </summary>
        public bool IsLeftImageOverlaySelected()
        {
            if (MaxImageChannels == null) { return false; }

            var selected = MaxImageChannels.Any(channelSelectionVm => channelSelectionVm != null && channelSelectionVm.ChannelIndex == -1 && channelSelectionVm.IsSelected);
            return selected;

        }

        public bool IsRightImageOverlaySelected()
        {
            if (MinImageChannels == null) { return false; }

            var selected = MinImageChannels.Any(channelSelectionVm => channelSelectionVm != null && channelSelectionVm.ChannelIndex == -1 && channelSelectionVm.IsSelected);
            return selected;
        }

        public IEnumerable<ChannelImageAcquisitionSettingsViewModel> ChannelSettings
        {
            get { return mChannelImageAcquisitionSettingsViewModels; }
        }

        public virtual Visibility MaxImageChannelOverlaysVisibility
        {
            get
            {
                // The overlay chooser is hidden when there is no dataset, or when there are fewer
                // than two wavelengths to choose between.
                if (MaxImageDataSet == null || mImageSetupSettings.GetOverlayChannelWavelengthsList().Count() <= 1)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public Visibility MinImageChannelOverlaysVisibility
        {
            get
            {
                if ((MinImageDataSet == null || mImageSetupSettings.GetOverlayChannelWavelengthsList().Count() <= 1))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public IEnumerable<ChannelImageOverlaySelectionViewModel> MaxImageChannels
        {
            get { return mMaxImageChannelSelectionViewModels; }
        }

        public IEnumerable<ChannelImageOverlaySelectionViewModel> MinImageChannels
        {
            get { return mMinImageChannelSelectionViewModels; }
        }

        /// <summary>
        /// Null captures are ignored and not counted. Example: with 3 images expected, the counter
        /// goes 3, 2, 1, 0, and the third capture sets the completion event.
        /// </summary>
        private void mImagingController_ImageCaptured(CapturedImageInfo capturedImageInfo)
        {
            if (capturedImageInfo == null)
                return;

            lock (_lockObject)
            {
                _imagesRemaining--;
                if (AreAllAcquired())
                {
                    _imagesAcquired.Set();
                }
            }
            // The image goes to the slots only after it has been counted. The caller already holds
            // the lock, so slot assignment is serialized as well.
            OnImageCaptured(capturedImageInfo);
        }

        /// <summary>
        /// Every capture is offered to both the max and the min slot. Each slot keeps it only
        /// when the image's well matches its selected well.
        /// </summary>
        protected virtual void OnImageCaptured(CapturedImageInfo capturedImageInfo)
        {
            AssignMaxImage(capturedImageInfo);
            AssignMinImage(capturedImageInfo);
            ImagesUpdatedEvent(this, null);
        }

        public bool IsImagesCaptured(out string message)
        {
            // Both missing-image messages are appended when both slots have gaps. The message is
            // empty when the method returns true.
            bool isValid = true;
            StringBuilder sb = new StringBuilder();
            if (mImageSetupSettings.ChannelAcquisitionSettings.IsAnyMaxImagesNull())
            {
                isValid = false;
                sb.Append(Resources.MaxImageNotAcquireMessage);
            }

            if (mImageSetupSettings.ChannelAcquisitionSettings.IsAnyMinImagesNull())
            {
                isValid = false;
                sb.Append(Resources.MinImageNotAcquireMessage);
            }

            message = sb.ToString();
            return isValid;
        }

        /// <summary>
        /// Sets the operation event first so any waiter is released, then detaches the operation
        /// and discards the controller and the acquisition operation. The fields are nulled so that
        /// the lazy properties create new ones on next use.
        /// </summary>
        private void CleanUp()
        {
            _currentOperationEvent.Set();
            UnhookOperationEvents();
            if (mImagingController != null)
            {
                mImagingController.Disconnect();
                mImagingController.Dispose();
            }

            mImagingController = null;

            if (mImagingAcquisitionOp != null)
                mImagingAcquisitionOp.Dispose();
            mImagingAcquisitionOp = null;

        }

        #region IOperationManager Members

        /// <summary>
        /// The state becomes Canceled before anything else, so WaitForCurrentOperation sees it. A
        /// running operation is stopped; otherwise the done handler runs directly with a canceled
        /// state. Exceptions are logged and not rethrown, and the operation is always unhooked at
        /// the end.
        /// </summary>
        public void SetCancel()
        {
            LoggerHelper.Debug(string.Format(CultureInfo.InvariantCulture,
                "ParadigmImageSettingViewModelBase.SetCancel with _operationState = {0}", _operationState), false);
            try
            {
                _operationState = ProcessState.Canceled;
                if (_currentOperation != null)
                {
                    _currentOperation.Stop();
                }
                else
                {
                    _currentOperation_OperationDone(PellalinSystems.OperationState.s_OperationCanceled);
                }
            }
            catch (Exception ex)
            {
                LoggerHelper.Error(ex.Message, true);
                LoggerHelper.Error(ex.StackTrace, true);
            }
            finally
            {
                UnhookOperationEvents();
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases everything through Dispose(true) and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void DoDispose()
        {
        }

        /// <summary>
        /// The _disposed flag makes repeat calls do nothing. CleanUp and the subclass hook
        /// DoDispose run before the settings subscription, the events and the display models are
        /// released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            if (disposing)
            {
                CleanUp();

                DoDispose();

                if (mImageSetupSettings != null)
                    mImageSetupSettings.WellSettingsModifiedEvent -= ImageSetupSettingsOnWellSettingsModifiedEvent;

                if (_imagesAcquired != null)
                {
                    _imagesAcquired.Dispose();
                    _imagesAcquired = null;
                }

                if (_minWellViewModel != null)
                {
                    _minWellViewModel.Close();
                    _minWellViewModel = null;
                    OnPropertyChanged(() => MinWellViewModel);
                }

                if (_maxWellViewModel != null)
                {
                    _maxWellViewModel.Close();
                    _maxWellViewModel = null;
                    OnPropertyChanged(() => MaxWellViewModel);
                }

                // Disposed last, because CleanUp sets this event earlier in the same method.
                _currentOperationEvent.Dispose();
            }
            _disposed = true;
        }

        #endregion

        #region Protected methods

        protected virtual void HookupOperationEvents()
        {
            // Handlers are attached under the lock, so callbacks cannot interleave with
            // UnhookOperationEvents. With no operation, nothing is attached.
            lock (_lockObject)
            {
                if (_currentOperation != null)
                {
                    _currentOperation.DataResults += _onCurrentOperation_DataResults;
                    _currentOperation.ImageCaptured += _currentOperation_ImageCaptured;
                    _currentOperation.OperationDone += _currentOperation_OperationDone;
                    _currentOperation.OnError += _currentOperation_OnError;
                }
            }
        }

        /// <summary>
        /// Tears down the controller and the operation, marks the state as Error, and reports an
        /// error state to OperationCompleted.
        /// </summary>
        protected void SetError(IComponentError error)
        {
            lock (_lockObject)
            {
                CleanUp();
                // Assigned after CleanUp, because UnhookOperationEvents inside it resets the state
                // to Idle when an operation existed.
                _operationState = ProcessState.Error;
                if (OperationCompleted != null)
                    OperationCompleted.BeginInvoke(OperationStateError.GetOperationErrorState(error), null, null);
            }
        }

        protected void ProcessOperationComplete(IOperationState operationState)
        {

            if (OperationCompleted != null)
                OperationCompleted.BeginInvoke(operationState, null, null);
        }

        private void _currentOperation_OnError(object sender, IComponentError error)
        {
            SetError(error);
        }

        private void _onCurrentOperation_DataResults(object sender, DataResultsArgs e)
        {
            // Runs the subclass data handler under the shared lock, so it is serialized with image
            // counting and hookup changes.
            lock (_lockObject)
            {
                _currentOperation_DataResults(sender, e);
            }
        }

        /// <summary>
        /// Sets both events first, so any thread waiting on them wakes. It then detaches the
        /// handlers and disposes the operation. The state returns to Idle only when an operation
        /// existed.
        /// </summary>
        protected virtual void UnhookOperationEvents()
        {
            lock (_lockObject)
            {
                _imagesAcquired.Set();
                _currentOperationEvent.Set();
                if (_currentOperation != null)
                {
                    _currentOperation.DataResults -= _onCurrentOperation_DataResults;
                    _currentOperation.ImageCaptured -= _currentOperation_ImageCaptured;
                    _currentOperation.OperationDone -= _currentOperation_OperationDone;
                    _currentOperation.OnError -= _currentOperation_OnError;
                    _currentOperation.Dispose();
                    _currentOperation = null;
                    _operationState = ProcessState.Idle;
                }
            }
        }


        protected abstract void _currentOperation_DataResults(object sender, DataResultsArgs e);

        /// <summary>
        /// The done signal can come before the last image, so this waits up to the configured time
        /// for every expected capture. A timeout is reported as an acquisition error; otherwise the
        /// operation is unhooked and completion is reported.
        /// </summary>
        protected virtual void _currentOperation_OperationDone(IOperationState state)
        {
            if (!_imagesAcquired.Wait(LMBPlugInSettings.Default.WaitTimeToReceiveImageAfterDone))
            {
                SetError(new ComponentError(AcquisitionErrors.ImageAcquisitionTimeOutError, null));
            }
            else
            {
                lock (_lockObject)
                {
                    UnhookOperationEvents();
                    // UnhookOperationEvents has already set Idle when an operation existed.
                    // Canceled survives only when there was none, as in the no-operation path of
                    // SetCancel.
                    if (_operationState != ProcessState.Canceled)
                        _operationState = ProcessState.Idle;
                    ProcessOperationComplete(state);
                    UpdateErrorNotificationMessage();
                }
            }
        }

        #endregion

        private void _currentOperation_ImageCaptured(CapturedImageInfo capturedImageInfo)
        {
            lock (_lockObject)
            {
                mImagingController_ImageCaptured(capturedImageInfo);
            }
        }

        public virtual IDataset MaxImageDataSet
        {
            get { return _miniMaxSettings.ImageSetupSettings.MaxImageDataSet; }
        }

        public IDataset MinImageDataSet
        {
            get { return _miniMaxSettings.ImageSetupSettings.MinImageDataSet; }
        }

        private void UpdateErrorNotificationMessage()
        {
            // Only the message is used here; the validity result is ignored.
            string msg;
            IsCapturedImagesValid(out msg);
            NotificationMessage = msg;
        }

        protected abstract bool IsCapturedImagesValid(out string message);

        /// <summary>
        /// Order matters. The previous operation is unhooked, the image latch and counter are
        /// reset, and the new operation's events are hooked before Execute so that no early
        /// callback is missed. The call then blocks the calling thread until the wait ends. Any
        /// exception is logged and sent to SetError as an acquisition failure.
        /// </summary>
        protected void AcquireWellImageForAllChannels(IGetWell well)
        {
            try
            {
                UnhookOperationEvents();
                _imagesAcquired.Reset();
                _imagesRemaining = ImagesToCaptureCount;
                _currentOperationEvent.Reset();
                _currentOperation = GetAcquireAllChannelImagesOperation(well);
                HookupOperationEvents();
                _operationState = ProcessState.Working;
                _currentOperation.Execute();
                WaitForCurrentOperation(LMBPlugInSettings.Default.AcquireSettingsRequestImageTimeOut);
                UnhookOperationEvents();
            }
            catch (Exception ex)
            {

                LoggerHelper.Error(string.Format(CultureInfo.CurrentCulture, LogMessageResources.ClassObjectException,
                    MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex), true);
                _currentOperation_OnError(this, new ComponentError(AcquisitionErrors.ImageAcquisitionFailed, ex));
            }
        }

        /// <summary>
        /// Uses the channel's position in ChannelSettings as the overlay index and selects only
        /// that entry in both lists. Example: the third channel gives index 2, which needs at least
        /// three entries in each list; otherwise nothing changes.
        /// </summary>
        public void HandleChannelElementSelected(ChannelImageAcquisitionSettingsViewModel channelViewModel)
        {
            if (channelViewModel != null)
            {
                int index = ChannelSettings.ToList().IndexOf(channelViewModel);
                if (index > -1 && index < mMaxImageChannelSelectionViewModels.Count && index < mMinImageChannelSelectionViewModels.Count)
                {
                    mMaxImageChannelSelectionViewModels.ToList().ForEach(overlaySelectionVm => overlaySelectionVm.IsSelected = false);
                    mMaxImageChannelSelectionViewModels.ElementAt(index).IsSelected = true;
                    mMinImageChannelSelectionViewModels.ToList().ForEach(overlaySelectionVm => overlaySelectionVm.IsSelected = false);
                    mMinImageChannelSelectionViewModels.ElementAt(index).IsSelected = true;
                }
            }
        }


        # region Internal classes

        #region Nested type: GetMaxWell

        /// <summary>
        /// The max, min and selected-well getters read the view model's current choice each time
        /// GetWell is called, so an operation sees the well chosen at run time.
        /// </summary>
        protected class GetMaxWell : IGetWell
        {
            readonly ParadigmImageSettingViewModelBase _imageSettingViewModel;

            internal GetMaxWell(ParadigmImageSettingViewModelBase imageSettingViewModel)
            {
                _imageSettingViewModel = imageSettingViewModel;
            }

            #region IGetWell Members

            public RowColumnBase GetWell()
            {
                return _imageSettingViewModel.MaxSelectedWellRowColumn;
            }

            #endregion
        }

        #endregion

        #region Nested type: GetMinWell

        protected class GetMinWell : IGetWell
        {
            readonly ParadigmImageSettingViewModelBase _imageSettingViewModel;

            internal GetMinWell(ParadigmImageSettingViewModelBase imageSettingViewModel)
            {
                _imageSettingViewModel = imageSettingViewModel;
            }

            #region IGetWell Members

            public RowColumnBase GetWell()
            {
                return _imageSettingViewModel.MinSelectedWellRowColumn;
            }

            #endregion
        }

        #endregion

        #region Nested type: GetWellSelected

        /// <summary>
        /// Follows the max/min toggle through WellToAcquire, so the well it returns changes when
        /// the toggle changes.
        /// </summary>
        protected class GetWellSelected : IGetWell
        {
            readonly ParadigmImageSettingViewModelBase _imageSettingViewModel;

            internal GetWellSelected(ParadigmImageSettingViewModelBase imageSettingViewModel)
            {
                _imageSettingViewModel = imageSettingViewModel;
            }

            #region IGetWell Members

            public RowColumnBase GetWell()
            {
                return _imageSettingViewModel.WellToAcquire;
            }

            #endregion
        }

        #endregion

        /// <summary>
        /// Lifecycle of one acquisition. Working is set before Execute, Stopping on a wait timeout,
        /// Canceled by SetCancel, Error by SetError, and Idle when the operation is unhooked.
        /// </summary>
        private enum ProcessState
        {
            Idle,
            Working,
            Canceled,
            Stopping,
            Error
        }
        #endregion

        public void OnSettingsModifiedEvent(EventArgs e)
        {
            // The handler is copied to a local first, so it cannot become null between the check
            // and the call.
            var handler = SettingsModifiedEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public void AssignSettingsModelAndInitialize(IMaxlineSettings settings)
        {
            // A settings object that is not IMiniMaxSettings, including null, raises
            // ArgumentNullException. Otherwise the model is bound and the plate and channel models
            // are built.
            IMiniMaxSettings miniSettings = settings as IMiniMaxSettings;
            if (miniSettings == null)
                throw new ArgumentNullException("settings", @"The value of the settings passed in should be IMiniMaxSettings");
            AssignSettingsModel(miniSettings);
            InitializeClass();
        }

        public void CheckAndUpdateErrorStates()
        {

        }

        public void HandleNavigationSelectionChanged()
        {

        }

        public virtual void HandleWavelengthSelectionChanged()
        {
            // The setup settings are updated before the channel models are rebuilt, so the new
            // lists and images reflect the new wavelength choice.
            _miniMaxSettings.UpdateImageSetupSettingsBasedOnWavelengthChoice();
            InitializeChannelViewModels();
            RefreshImageDisplay();
        }
    }
}
