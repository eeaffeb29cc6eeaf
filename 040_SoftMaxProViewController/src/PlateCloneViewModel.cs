using DocumentModelInterface;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateControl.ViewModel;
using GALRARIX.PlateControl.WellControls.ViewModel;
using GALRARIX.PlateMap.ViewModel;
using GALRARIX.PlateMapModel;
using GALRARIX.Printing;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.AuditTrail;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Services;
using SoftMaxPro.Services.Notification;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController.AuditTrail.Messages;
using SoftMaxPro.ViewController.DisplayModel;
using SoftMaxPro.ViewController.Properties;
using SoftMaxPro.ViewController.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows;

using GALRARIX.Utilities;
using NumericFormatter = SoftMaxPro.Utilities.NumericFormatter;
using static GALRARIX.PluginManager.PluginManager;


namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Contains references to the DocumentModel and PlateControl objects. Responds to reads, wells masking,
    /// statistics calculations, and other actions taken on a plate.
    /// </summary>
    public class PlateCloneViewModel : PlateOrCuvetteSetSection
    {
        /// <summary>
        /// Fluidic transfer events a plate holds ("!TransferRate1" to "!TransferRate3").
        /// </summary>
        public const int MAX_NUM_DISCONTINUOUS_FLUIDIC_EVENTS = 3;

        #region Private Members

        private PlateControlViewModel mMainPlateControlViewModel;
        private TemplatePlate mTemplatePlate;
        private PlateSection mParentPlateSectionViewModel;
        private DocumentModelWrapper.PlateSection mModelPlateSection;
        private TemplatePlateViewModel mTemplatePlateViewModel;
        private bool mIsZoomButtonEnabled;
        private bool mIsMaskButtonEnabled;
        private bool mIs3DGraphButtonEnabled;
        private bool mIsOpenTifImageButtonEnabled;
        private bool mIsOriginal;

        private static readonly IgnoreCaseStringComparer CaseInsensitiveComparer = new IgnoreCaseStringComparer();

        #endregion

        #region Methods

        private IEnumerable<IContextRelayCommand> _plateCommands;

        private bool disposed = false;
        public PlateCloneViewModel(string name, PlateSection parentPlate, DocumentModelWrapper.PlateSection modelPlateSection, IDocumentController documentController) : base((parentPlate.ParentExperiment as ExperimentSection), documentController)
        {
            mModelPlateSection = modelPlateSection;
            mParentPlateSectionViewModel = parentPlate;
            mModelPlateSection.Name = name;
            mReaderSettings = parentPlate.ReaderSettings;
            ConfigureModel();

            //Make sure plate number rows and columns are correctly set
            mTemplatePlate = new TemplatePlate(mModelPlateSection.GetNumRows(), mModelPlateSection.GetNumCols(), TemplateType.Plate, mModelPlateSection);
            // The template only knows which wells are read; this must be set before the template
            // view model is built from it.
            mTemplatePlate.SetReadWells(mReaderSettings.GetWellsToRead());
            mTemplatePlateViewModel = new TemplatePlateViewModel(mTemplatePlate, false);

            // The reduced data array and the plate control are reset before the display options
            // and reduction settings, which depend on the plate size.
            ResetReducedDataArray();
            ResetPlateControlViewModel();

            CurrentDisplayOptions = GetDisplayOptionsForPlateType();
            ResetReductionSettings(true);

            // The clone takes the baseline option from the parent's currently selected clone, if
            // there is one. This has to happen after ResetReductionSettings, which would otherwise
            // overwrite it.
            if (parentPlate != null && parentPlate.SelectedPlateClone != null && parentPlate.SelectedPlateClone.ReductionSettings != null)
                ReductionSettings.BaselineOption = parentPlate.SelectedPlateClone.ReductionSettings.BaselineOption;

            UpdateLegendData(DataAcquisitionSectionOperation.SettingsUpdated, string.Empty, string.Empty, true);
            SetExternalProperties();
            
           _pasteContextMenuCommand = ContextRelayCommand.Generate(
            Resources.PasteText,
            o => mParentPlateSectionViewModel.Paste(),
            o => !IsDisposed && mParentPlateSectionViewModel.IsPasteEnabled());
        
            _copyContextMenuCommand = ContextRelayCommand.Generate(
            Resources.CopyPlateData,
            o => mParentPlateSectionViewModel.Copy(),
            o => !IsDisposed && mParentPlateSectionViewModel.IsCopyEnabled());

            _maskContextMenuCommand = ContextRelayCommand.Generate(
            Resources.Mask,
            "Ctrl+B",
            o => MaskSelectedWells(),
            o => DocumentController.CommandController.IsMaskButtonEnabled);
        }

        public override IDocument ParentDocument
        {
            get
            {
                ExperimentSection experiment = Parent as ExperimentSection;
                return (experiment != null) ? experiment.ParentDocument : null; 
            } 
        }

        public override bool IsSelected
        {
            get { return mParentPlateSectionViewModel.IsSelected; }
        }

        public override DocumentModelWrapper.INamedObject NamedModelObject
        {
            get { return ModelPlateSection; }
        }

        public override IExternalData GetExternalData()
        {
            return mParentPlateSectionViewModel.GetExternalData();
        }

        /// <summary>
        /// The name of the PlateSection that appears in the Experiment Explorer
        /// </summary>
        public override string Name
        {
            get { return mModelPlateSection.Name; }
            set
            {
                mModelPlateSection.Name = value;
                // The read-status text follows the name only for the original clone during a read.
                if (IsReading && IsOriginal)
                {
                    DocumentController.ReadPlateString = value;
                }
                RaiseSectionModifiedEvent(this, null);
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// accessor that returns the named Plate Section model object
        /// </summary>
        public DocumentModelWrapper.PlateSection ModelPlateSection
        {
            get { return mModelPlateSection; }
        }

        /// <summary>
        /// Override for getting the model sample container
        /// </summary>
        public override DocumentModelWrapper.ISampleContainer SampleContainerModel
        {
            get { return mModelPlateSection; }
        }

        /// <summary>
        /// Gets a data existence flag for the well at the specified index.
        /// </summary>
        /// <param name="rowIndex">The zero-based row index of the well.</param>
        /// <param name="columnIndex">The zero-base column index of the well.</param>
        /// <returns>The value of HasData for the plate.</returns>
        public override bool GetHasData(int rowIndex, int columnIndex)
        {
            return HasData;
        }

        /// <summary>
        /// Gets the result of a path check based on data index and spectral index (or wavelength)
        /// </summary>
        public override bool GetIsPathCheckDataGood(ushort rowIndex, ushort colIndex, ushort timeIndex)
        {
            return mModelPlateSection.GetIsPathCheckDataGood(rowIndex, colIndex, timeIndex);
        }

        protected override DocumentModelWrapper.IReferable DocumentModelReference
        {
            get { return mModelPlateSection; }
        }

        public override IPlateOrCuvetteDataAccess ModelPlateOrCuvetteSetSection
        {
            get { return mModelPlateSection; }
        }

        /// <summary>
        /// Mutable PlateSection model accessed through DataAccess interface to read and write the underlying document data.
        /// </summary>
        public override IPlateOrCuvetteDataAccess DataAccess
        {
            get { return mModelPlateSection; }
        }

        /// <summary>
        /// Built lazily on first access and cached, so the same command objects are reused for
        /// every later access.
        /// </summary>
        public IEnumerable<IContextRelayCommand> PlateCommands => _plateCommands ?? (_plateCommands = GetContextMenuCommands());

        /// <summary>
        /// Refresh Dynamic menu text.
        /// </summary>
        public void RefreshContextMenu()
        {
            // The paste item's text depends on whether the clipboard holds internal plate data, so
            // it should be refreshed before the menu is shown.
            _pasteContextMenuCommand.Name = mParentPlateSectionViewModel.CopyPasteService.CopyHasInternalData()
                ? Resources.PastePlateMenuItemText : Resources.PasteTextMenutItemText;
        }

        public override TemplatePlate TemplatePlate
        {
            get { return mTemplatePlate; }
            set
            {
                mTemplatePlate = value;
                mTemplatePlateViewModel.SetTemplate(mTemplatePlate);
                mTemplatePlate.SetPlateSectionModel(mModelPlateSection);
                // Group names from the reduced template are copied onto the main plate, so that
                // both views show the same grouping.
                ApplyTemplateOnMainPlate();
            }
        }

        /// <summary>
        /// Applies the group names of the reduced plate in to the original plate , which is displayed in the main view.
        /// </summary>
        private void ApplyTemplateOnMainPlate()
        {
            PlateControlViewModel reducedTemplate = mTemplatePlateViewModel.PlateControlViewModel;

            if (reducedTemplate != null && reducedTemplate.PlateControlData != null)
            {
                foreach (WellControlViewModel wellViewModel in reducedTemplate.PlateControlData)
                {
                    // A well that exists in the reduced template but not on the main plate is
                    // skipped.
                    WellControlViewModel mainPlateVM = mMainPlateControlViewModel.GetWellVM(wellViewModel.RowNumber, wellViewModel.ColumnNumber);

                    if (mainPlateVM != null)
                        mainPlateVM.Group = wellViewModel.Group;
                }
            }
        }
        
        /// <summary>
        /// Gets and Sets the Data Reduction Settings for this plate.
        /// </summary>
        public override DocumentModelWrapper.DataReductionSettings ReductionSettings
        {
            get
            {
                return mModelPlateSection.GetDataReductionSettings();
            }
            set
            {
                ModelPlateSection.SetDataReductionSettings(value);
                CheckCalculationChanged();
                UpdateDisplayLegend();
            }
        }

        /// <summary>
        /// Gets and sets the flag to indicate if this is an Original plate or not
        /// </summary>
        public bool IsOriginal
        {
            get { return mIsOriginal; }
            set
            {
                mIsOriginal = value;
                OnPropertyChanged("IsOriginal");
            }
        }

        public override bool IsReading
        {
            get { return mParentPlateSectionViewModel != null && mParentPlateSectionViewModel.IsReading; }
            set { if (mParentPlateSectionViewModel != null) mParentPlateSectionViewModel.IsReading = value; }
        }

        #region 20MPM-1992

        #region PlateBlank Average original value as Collection

        /// <summary>
        /// Gets a collection of formatted description string corresponding to the plate blank average value for each spectral setting.
        /// </summary>
        public override Collection<string> PlateBlankAverageValues
        {
            get
            {
                // Per-wavelength blank averages are only formatted for endpoint reads with a plate
                // blank applied; every other case uses the base behaviour.
                if (mReaderSettings.ReadType == ReadType.Endpoint && ReductionSettings.IsPlateBlankApplied)
                {
                    //For the PremierPlus2 it has two read type endPoint and endpoint Dual cannot be changed dynamically.
                    var settings = CurrentReaderSettings as INonMaxlineReaderSetting;
                    bool isNonMaxlineDualSetting = settings != null && settings.IsDualReadType;
                    // Dual reads, meaning fluorescence polarization or a dual setting on a
                    // non-Maxline reader, append the B-channel average after a space.
                    bool isDualRead = IsReadModeFluorescencePolarization || isNonMaxlineDualSetting;

                    int spectralSamples = mReaderSettings.NumberOfSpectralSamples;
                    Collection<string> descriptions = new Collection<string>();

                    for (ushort wavelengthIndex = 0; wavelengthIndex < spectralSamples; wavelengthIndex++)
                    {
                        double averageValueA = ModelPlateSection.GetPlateBlankAverageMeasurement(0, wavelengthIndex).mValue;
                        // A NaN average is shown as an empty string so that the legend leaves the
                        // slot blank.
                        string averageValue = double.IsNaN(averageValueA) ? "" : NumericFormatter.EndpointDisplayValue(averageValueA, 4, 2, false);

                        if (isDualRead)
                        {
                            double averageValueB = ModelPlateSection.GetPlateBlankAverageMeasurement(0, wavelengthIndex).mValueB;
                            averageValue += double.IsNaN(averageValueB) ? "" : " " + NumericFormatter.EndpointDisplayValue(averageValueB, 4, 2, false);
                        }
                        descriptions.Add(averageValue);
                    }

                    return descriptions;
                }
                else
                    return base.PlateBlankAverageValues;
               
            }
        }


        #endregion

        #endregion
        public void SetNumberPointsReadInAllWells(int readPoints)
        {
            foreach (RowColumnBase well in CurrentReaderSettings.GetWellsToRead())
            {
                SetNumberPointsRead(well.RowIndex, well.ColumnIndex, readPoints);
            }
        }

        /// <summary>
        /// Gets the maximum data points read in all wells.
        /// </summary>
        /// <returns> maximum data points</returns>
        public int GetMaximumPointsReadInAllWells()
        {
            // The appended 0 keeps Max() from throwing when no wells are read, so an empty read
            // area yields 0 points.
            return CurrentReaderSettings.GetWellsToRead()
                .Select(well => GetNumberPointsRead(well.RowIndex, well.ColumnIndex))
                .Concat(new[] { 0 }).Max();
        }

        /// <summary>
        /// Gets the number of points that have been read
        /// </summary>
        public override int MaxPointsReadInAllWells
        {
            get
            {
                return GetMaximumPointsReadInAllWells();
            }
        }

        #region Overriden Interfaces

        /// <summary>
        /// The unique id of the plate.
        /// </summary>
        public override string UniqueID
        {
            get { return mParentPlateSectionViewModel.UniqueID; }
        }

        /// <summary>
        /// Gets the number of points read for a given row and column.
        /// </summary>
        public override int GetNumberPointsRead(int rowIndex, int columnIndex)
        {
            return ModelPlateSection.GetNumPointsRead((ushort)rowIndex, (ushort)columnIndex);
        }

        /// <summary>
        /// Sets the number of points read for a given row and column.
        /// </summary>
        public override void SetNumberPointsRead(int rowIndex, int columnIndex, int pointsRead)
        {
            ModelPlateSection.SetNumPointsRead((ushort)rowIndex, (ushort)columnIndex, pointsRead);
        }

        #endregion

        /// <summary>
        /// The active (i.e. visible) plate control view model.
        /// </summary>
        public PlateControlViewModel ActivePlateControlViewModel
        {
            get
            {
                return (IsGroupViewVisible) ? GroupViewPlateControlViewModel : MainPlateControlViewModel;
            }
        }

        public PlateControlViewModel MainPlateControlViewModel
        {
            get { return mMainPlateControlViewModel; }
        }

        /// <summary>
        /// Flag to specify when the GroupView PlateControl (e.g. reduced plate) should be displayed.
        /// </summary>
        public bool IsGroupViewVisible
        {
            get { return mParentPlateSectionViewModel.IsSelected && DocumentController.IsAlternateViewSelected; }
        }

        /// <summary>
        /// Gets the number of rows as stored on the model. This value may be different from the corresponding
        /// values stored on the ReaderSettingBase objects.
        /// </summary>
        public int Rows
        {
            get { return mModelPlateSection.GetNumRows(); }
        }


        /// <summary>
        /// Gets the number of columns as stored on the model. This value may be different from the corresponding
        /// values stored on the ReaderSettingBase objects.
        /// </summary>
        public int Columns
        {
            get { return mModelPlateSection.GetNumCols(); }
        }

        /// <summary>
        /// PlateControlViewModel that is backing the reduced data display for group view.
        /// </summary>
        public PlateControlViewModel GroupViewPlateControlViewModel
        {
            get
            {
                if (mTemplatePlateViewModel == null)
                {
                    mTemplatePlateViewModel = new TemplatePlateViewModel(mTemplatePlate, false);
                }
                return mTemplatePlateViewModel.PlateControlViewModel;
            }
        }

        #region Properties

        public bool IsMaskButtonEnabled
        {
            get { return mIsMaskButtonEnabled; }
            set
            {
                if (mIsMaskButtonEnabled != value)
                {
                    mIsMaskButtonEnabled = value;
                    OnPropertyChanged("IsMaskButtonEnabled");
                }
            }
        }

        public bool IsZoomButtonEnabled
        {
            get
            {
                // Users who have neither the default permission nor guest access never see zoom
                // enabled, whatever the stored flag says.
                if (!DocumentController.CommandController.IsUserHasDefaultPermission && !DocumentController.CommandController.IsGuestPermissionEnabled)
                    return false;
                return mIsZoomButtonEnabled;
            }
            set
           {
                if (mIsZoomButtonEnabled != value)
                {
                    mIsZoomButtonEnabled = value;
                    OnPropertyChanged("IsZoomButtonEnabled");
                }              
            }
        }

        public bool Is3DGraphButtonEnabled
        {
            get { return mIs3DGraphButtonEnabled; }
            set
            {
                if (mIs3DGraphButtonEnabled != value)
                {
                    mIs3DGraphButtonEnabled = value;
                    OnPropertyChanged("Is3DGraphButtonEnabled");
                }
            }
        }
        
        public bool IsOpenTifImageButtonEnabled
        {
            get { return mIsOpenTifImageButtonEnabled; }
            set
            {
                if (mIsOpenTifImageButtonEnabled != value)
                {
                    mIsOpenTifImageButtonEnabled = value;
                    OnPropertyChanged("IsOpenTifImageButtonEnabled");
                }
            }
        }

        public int PointsPerWell
        {
            get { return CurrentReaderSettings.PointsPerWell; }
        }

        /// <summary>
        /// Collection of PlateControlViewModels that are currently selected by the user.
        /// </summary>
        public override IEnumerable<WellControlViewModel> SelectedWellsOrCuvettes
        {
            get { return MainPlateControlViewModel.SelectedWells; }
        }

        #endregion

        /// <summary>
        /// Updates the plate control view models from the document model.
        /// </summary>
        public override void UpdateView()
        {
            PushAllDataToAllViews();
        }

        #region IDisposable

        /// <summary>
        /// Cleans up resources for this PlateCloneViewModel.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // The base class is disposed before this class's own resources. The disposed flag
            // makes repeated calls do nothing.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Cleans up resources for this PlateCloneViewModel.
        /// </summary>
        /// <param name="disposing"> true of Dispose() was called explicitly.</param>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    UnsubscribeEvents();
                    mTemplatePlateViewModel.Dispose();
                    mMainPlateControlViewModel.Dispose();

                    // The references to the model and parent are dropped after disposal, so
                    // members that go through them throw from then on. The copy and paste commands
                    // check IsDisposed for this reason.
                    mModelPlateSection = null;
                    mParentPlateSectionViewModel = null;
                }
            }
            disposed = true;
        }

        private void UnsubscribeEvents()
        {
            if (mMainPlateControlViewModel != null)
            {
                mMainPlateControlViewModel.mSelectionCompletedEvent -= OnWellSelectionCompleted;
                mMainPlateControlViewModel.mSelectionChangedEvent -= OnWellSelectionCompleted;
            }
        }
        #endregion

        protected internal override void ResetWellType()
        {
            mMainPlateControlViewModel.SetWellType(SMPWellControlType);
        }

        public override void SelectSection()
        {
            mParentPlateSectionViewModel.SelectSection(ClickedOn.None, KeyboardKeyPressed.None, ClickCount.None);//bug #: 17439 and #: 17446
        }

        public override void SelectSection(ClickedOn clickedOn, KeyboardKeyPressed keyPressed, ClickCount clickCount)
        {
            mParentPlateSectionViewModel.SelectSection(clickedOn, keyPressed, clickCount);
        }

        public override bool IsCopyEnabled()
        {
            return mParentPlateSectionViewModel.IsCopyEnabled();
        }

        public override bool IsPasteEnabled()
        {
            return mParentPlateSectionViewModel.IsPasteEnabled();
        }

        public override void Copy()
        {
            mParentPlateSectionViewModel.Copy();
        }

        public override bool Paste()
        {
            return mParentPlateSectionViewModel.Paste();
        }

        public override bool OverwriteData()
        {
            return mParentPlateSectionViewModel.OverwriteData();
        }

        /// <summary>
        /// No-ops for a clone.
        /// </summary>
        public override void OpenNode()
        {
            // Do nothing.
        }

        /// <summary>
        /// No-ops for a clone.
        /// </summary>
        public override void SubscribeToItemsCollectionChanged()
        {
            // Do nothing.
        }


        #region internals
        /// <summary>
        /// Confirms with the user before losing data
        /// </summary>
        internal override bool IsSettingsModificationsConfirmed()
        {
            if (HasData)
            {
                var resultOfDeletePrompt = DocumentController.User.NotifyOrConfirm(
                   new NotificationParameters(string.Format(CultureInfo.InvariantCulture,
                       Resources.PlateDataDeleteConfirm, Name), ConfirmationOption.YesNo));

                var deleteResult = resultOfDeletePrompt == ConfirmResponse.Confirmed;
                // The replacement is audited only when the user agrees to it; a refusal leaves the
                // data in place and writes no audit entry.
                if (deleteResult)
                    AuditLog.Audit(new ExistingDataReplaceConfirmedAuditMessage(AuditObjectIdentifier, mParentPlateSectionViewModel));
                return deleteResult;
            }
            // When the plate has no data, there is nothing to lose, so no confirmation is needed.
            return true;
        }
        /// <summary>
        /// Regenerate TemplatePlate and Plate Control VMs after reader settings have changed.
        /// </summary>
        /// <param name="oldSettingsBase"></param>
        internal override void OnSetCurrentReaderSettings(ReaderSettingsBase oldSettingsBase)
        {            
            // The order matters: the model's external measurements are configured first, then the
            // plate control is rebuilt for the new size and type. The template, the reduced data
            // and the masks are reset only after that, and the legend and buttons are refreshed
            // last so that they read the new state.
            ConfigureModel(); //needed at the least to initialize the external measurements
            ResetPlateControlViewModel();
            ResetTemplatePlate(oldSettingsBase);
            ResetReducedDataArray();
            // Masks are cleared in both the model and the view, since old well masks may not match
            // the new read area.
            ClearMasking();
            CurrentDisplayOptions = GetDisplayOptionsForPlateType();
            OnSetCurrentReaderSettingsResetReductionSettings(oldSettingsBase);
            // The same value is cleared again by the SettingsUpdated branch of UpdateLegendData on
            // the next line.
            mPlateLegendData.DeviceInfo = string.Empty;
            UpdateLegendData(DataAcquisitionSectionOperation.SettingsUpdated, string.Empty, string.Empty, true);            
            UpdateIsZoomEnabled();
            UpdateIsMaskEnabled();
            UpdateIs3DGraphEnabled();
            UpdateIsOpenTifImageEnabled(); 
            OnPropertyChanged("IsColorMapLegendVisible");
        }

        public override void SubscribeToReadEvents(EventHandler readStartEventHandler, EventHandler readStopEventHandler)
        {
            mParentPlateSectionViewModel.SubscribeToReadEvents(readStartEventHandler, readStopEventHandler);
        }

        public override void UnsubscribeFromReadEvents(EventHandler readStartEventHandler, EventHandler readStopEventHandler)
        {
            mParentPlateSectionViewModel.UnsubscribeFromReadEvents(readStartEventHandler, readStopEventHandler);
        }

        private DisplayOptions GetDisplayOptionsForPlateType()
        {
            DisplayOptions options = new DisplayOptions();

            // Plates with 1536 or more wells open in reduced colour map mode by default, since raw
            // data per well is not readable at that density.
            if (NumberOfColumns * NumberOfRows >= 1536)
            {
                options.IsReducedDataSelected = true;
                options.ReducedDataOptions.SelectedDisplayMode = ReducedDisplayMode.ColorMap;
            }

            options.SelectedExternalMeasurementAccessor = GetDefaultExternalMeasurementForDisplayOption();

            return options;
        }

        #endregion

        /// <summary>
        /// Defines data sets for plotting reduced values in 3D.
        /// </summary>
        /// <returns>Rows of reduced data</returns>
        public override float[] GetRowsCollection()
        {
            // Builds the row coordinate for every point of the 3D plot in column-major order, as
            // the graph takes one subset per column: with 2 rows and 3 columns the result is
            // 1,2,1,2,1,2. Row numbers are one-based so the first row plots at 1, not 0.
            var values = new float[NumberOfRows * NumberOfColumns];
            int index = 0;
            for (int cIndex = 0; cIndex < NumberOfColumns; ++cIndex)
            {
                for (int rIndex = 0; rIndex < NumberOfRows; ++rIndex)
                {
                    values[index] = rIndex + 1;
                    ++index;
                }
            }

            return values;
        }

        /// <summary>
        /// Defines data sets for plotting reduced values in 3D.
        /// </summary>
        /// <returns>Columns of reduced data</returns>
        public override float[] GetColumnsCollection()
        {
            // Builds the column coordinate for every point of the 3D plot in column-major order,
            // matching GetRowsCollection: with 2 rows and 3 columns the result is 1,1,2,2,3,3.
            var values = new float[NumberOfColumns * NumberOfRows];
            int index = 0;
            for (int cIndex = 0; cIndex < NumberOfColumns; ++cIndex)
            {
                for (int rIndex = 0; rIndex < NumberOfRows; ++rIndex)
                {
                    values[index] = cIndex + 1;
                    ++index;
                }
            }

            return values;
        }

        /// <summary>
        /// Defines data sets for plotting reduced values in 3D.
        /// </summary>
        /// <returns>reduced data values</returns>
        public override float[] GetValuesCollection()
        {
            // Values are filled with the column loop outside and the row loop inside, so for 2
            // rows and 3 columns the order is (A1,B1,A2,B2,A3,B3). This is column-major, like
            // GetRowsCollection and GetColumnsCollection, so each value lines up with the row and
            // column at the same index in those two arrays.
            var values = new float[NumberOfColumns * NumberOfRows];
            int index = 0;
            for (int cIndex = 0; cIndex < NumberOfColumns; ++cIndex)
            {
                for (int rIndex = 0; rIndex < NumberOfRows; ++rIndex)
                {
                    string valueString = GetReducedNumber(rIndex, cIndex);
                    float value;
                    // A reduced number that does not parse as a float becomes NaN, so the plot can
                    // skip it instead of drawing it at zero. The reduced number is formatted with
                    // the invariant culture, so it is parsed with it too.
                    var isValueNumber = float.TryParse(valueString, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                    if (isValueNumber)
                    {
                        values[index] = value;
                    }
                    else
                    {
                        values[index] = float.NaN;
                    }
                    ++index;
                }

            }

            return values;
        }
        
        /// <summary>
        /// Defines data sets for plotting reduced values in 3D.
        /// </summary>
        /// <returns>row labels of reduced data</returns>
        public override string[] GetRowLabels()
        {
            // The array is sized rows times columns, but only the first NumberOfRows entries are
            // filled; the remaining entries stay null.
            var labels = new string[NumberOfRows * NumberOfColumns];
            for(int i=0; i < NumberOfRows; ++i)
            {
                labels[i] = WellLabelGenerator.GetRowName(i);
            }
            return labels;
        }

        /// <summary>
        /// Defines data sets for plotting reduced values in 3D.
        /// </summary>
        /// <returns>column labels of reduced data</returns>
        public override string[] GetColumnLabels()
        {
            // The array is sized rows times columns, but only the first NumberOfColumns entries
            // are filled with one-based column numbers ("1", "2", ...); the rest stay null.
            var labels = new string[NumberOfRows * NumberOfColumns];
            for (int i = 0; i < NumberOfColumns; ++i)
            {
                labels[i] = (i + 1).ToString(CultureInfo.InvariantCulture);
            }
            return labels;
        }

        /// <summary>
        /// Starts the read data process, and displays a progress bar in the main view.
        /// </summary>
        public override bool ReadData(bool suppressPrompts, bool ignoreReaderSettingsCompatibilityCheck, bool isAppendRead)
        {
            return mParentPlateSectionViewModel.ReadData(suppressPrompts, ignoreReaderSettingsCompatibilityCheck, isAppendRead);
        }

        protected internal override void ConfigureForRead()
        {
            mParentPlateSectionViewModel.ConfigureForRead();
        }

        #region Masking
        /// <summary>
        /// masks all the selected wells.
        /// </summary>
        public override void MaskSelectedWells()
        {
            // Works as a toggle: if every selected well is already masked, the selection is
            // unmasked; otherwise all selected wells are masked.
            bool isMasked = !MainPlateControlViewModel.IsAllSelectedWellsMasked();
            MaskSelectedWells(isMasked);
            // After masking, the display limits and groups are invalidated before the document is
            // recalculated, so the new results are shown with fresh ranges.
            mParentPlateSectionViewModel.InvalidateDisplayOptionLimits();
            UpdateInvalidatedGroups();
            // Casts the model section to ICalculator, so the model object must implement that
            // interface.
            ParentDocument.Calculate((DocumentModelWrapper.ICalculator)ModelPlateOrCuvetteSetSection);
            RaiseSectionModifiedEvent(this, null);
        }
        #endregion

        
        /// <summary>
        /// Get formula result
        /// </summary>
        /// <param name="formulaName">name of the formula whose result is required.</param>
        /// <returns></returns>
        public override DocumentModelWrapper.NamedFormula GetFormulaResult(string formulaName)
        {
            return mParentPlateSectionViewModel.GetFormulaResult(formulaName);
        }
        
        /// <summary>
        /// Sets the document model mask
        /// </summary>
        public void SetDocumentModelMask(ushort rowIndex, ushort colIndex, bool isMasked)
        {
            ModelPlateSection.SetMask(rowIndex, colIndex, isMasked);
        }

        public override bool IsZoomEnabled()
        {
            // A single-well plate counts as selected, so zoom works on it without any user
            // selection.
            bool isWellSelected = MainPlateControlViewModel.IsAnyWellSelected || (MainPlateControlViewModel.NumColumns==1 && MainPlateControlViewModel.NumRows==1) ;
            // Zoom needs data, a selection, and either a read type that produces curves or reader
            // settings that supply their own zoom control.
            return (HasData && isWellSelected && (CurrentReaderSettings.ReadType == ReadType.Kinetic || CurrentReaderSettings.ReadType == ReadType.Spectrum || CurrentReaderSettings.ReadType == ReadType.WellScan || CurrentReaderSettings is IReaderSettingBaseVersion2 && (CurrentReaderSettings as IReaderSettingBaseVersion2).IsZoomWellControlAvailable()));
        }

        public override bool IsPlateCloneEnabled()
        {
            return CurrentReaderSettings.ReadType == ReadType.Endpoint || CurrentReaderSettings.ReadType == ReadType.Kinetic || CurrentReaderSettings.ReadType == ReadType.Spectrum || CurrentReaderSettings.ReadType == ReadType.WellScan;
        }

        public override bool Is3DGraphEnabled()
        {
            return HasReducedData && CurrentReaderSettings.ReadType != ReadType.Pathlength;
        }

        public override bool IsOpenTifImageEnabled()
        {
            return CurrentReaderSettings.ReadType != ReadType.Pathlength && HasData;
        }

        public override bool IsTemplateEnabled()
        {
            return CurrentReaderSettings.ReadType != ReadType.Pathlength;//Pathlength unknown are not supported
        }

        public override bool IsMaskEnabled()
        {
            if (CurrentReaderSettings.ReadType == ReadType.Pathlength)
                return false;
            return MainPlateControlViewModel.SelectedWells.Any() && HasData;
        }

        /// <summary>
        /// Get the thermometer temperatures from the model
        /// </summary>
        internal override void GetTemperatureRange(out double minTemp, out double maxTemp)
        {
            DocumentModelWrapper.DoubleRange tempRange = ModelPlateSection.GetTemperatureRange();
            minTemp = tempRange.mMin;
            maxTemp = tempRange.mMax;
        }

        internal override float GetMeanTemperature()
        {
            return (float)Math.Round(ModelPlateSection.GetMeanTemperature(), 1);
        }

        internal override double GetTemperatureSetPoint()
        {
            return ModelPlateSection.GetTemperatureSetPoint();
        }

        internal void RaiseOnPropertyChangedOfIsTheOnlySectionSelected()
        {
            OnPropertyChanged("IsTheOnlySectionSelected");
        }


        #region Legend data updates

        /// <summary>
        /// Updates the plate legendData strings with the given docummentOperation. 
        /// </summary>
        /// <param name="operation">The operation for which has legend to updated</param>
        /// <param name="newString">A dynamic legend data for startread releated. This has information about readtime/TimeStamp emission wavelength</param>
        /// <param name="readerInfo">Selected MTP name that has been read</param>
        /// <param name="isSimulated">If <c>true</c> then simulation temperature will be displayed, else if <c>false</c> actual temperature will be displayed</param>
        internal override void UpdateLegendData(DataAcquisitionSectionOperation operation, string newString, string readerInfo, bool isSimulated)
        {
            switch (operation)
            {
                case DataAcquisitionSectionOperation.SettingsUpdated:
                    UpdateReaderSettingsLegend();
                    mPlateLegendData.DeviceInfo = string.Empty;
                    mPlateLegendData.ReadDetails = string.Empty;
                    mPlateLegendData.TemperatureInfo = string.Empty;
                    mPlateLegendData.UserDetails = string.Empty;
                    mPlateLegendData.ReadInfo = string.Empty;
                    break;
                case DataAcquisitionSectionOperation.ReductionSettingsUpdated:
                    UpdateDisplayLegend();
                    break;
                case DataAcquisitionSectionOperation.StartRead:
                    UpdateLegendAfterDataOperation(new StartReadLegendUpdate(newString, readerInfo, GetTemperatureInfoString(isSimulated)));
                    break;
                case DataAcquisitionSectionOperation.ReadInfoUpdated:
                    mPlateLegendData.ReadInfo = newString;
                    break;
                case DataAcquisitionSectionOperation.StopRead:
                    // When a stopped read produced no points, the legend is emptied. Otherwise a
                    // note is added when fewer data sets were read than requested; for example, 7
                    // of 10 kinetic points.
                    int pointsRead = GetMaximumPointsReadInAllWells();
                    if (pointsRead == 0)
                    {
                        mPlateLegendData.ReadDetails = string.Empty;
                        mPlateLegendData.DeviceInfo = string.Empty;
                        mPlateLegendData.TemperatureInfo = string.Empty;
                        mPlateLegendData.UserDetails = string.Empty;
                        
                    }
                    else
                    {
                        string pointsReadInfo = string.Empty;
                        double lastPointIndexOrWavelength;
                        // Endpoint reads have no partial-point count, so the points-read note only
                        // applies to kinetic, spectrum and similar read types.
                        if (CurrentReaderSettings.ReadType != ReadType.Endpoint)
                        {
                            lastPointIndexOrWavelength = GetLastPointIndexOrWavelength();
                            double numberOfDataSetsRequested = GetNumberDataSetSamples();
                            if (pointsRead != numberOfDataSetsRequested)
                            {
                                pointsReadInfo = GetPointsReadInfoString(lastPointIndexOrWavelength, numberOfDataSetsRequested);
                            }
                        }

                        mPlateLegendData.TemperatureInfo = string.Format(CultureInfo.CurrentCulture, GetTemperatureInfoString(isSimulated));
                        mPlateLegendData.ReadDetails += pointsReadInfo;

                        if (ReductionSettings.IsPlateBlankApplied)
                        {
                            // The blank-applied legend text is refreshed here because the blank
                            // averages are known only once the read has finished.
                            UpdateDisplayLegend();
                        }
                    }
                    break;
                case DataAcquisitionSectionOperation.DataReady:
                    mPlateLegendData.ChecksumResults = GetChecksumResultString(newString);
                    break;
                 default:
                    mPlateLegendData.ReadDetails = ResourceHelper.GetString("NotImplementedLegend");
                    break;
            }
        }

        /// <summary>
        /// Fills the legend data from the given legend update and records the name of the logged in user on the model.
        /// </summary>
        /// <param name="legendUpdate">Provides the legend strings for the data operation</param>
        internal void UpdateLegendAfterDataOperation(ILegendUpdate legendUpdate)
        {
            mPlateLegendData.DeviceInfo = legendUpdate.GetDeviceInfo();
            mPlateLegendData.ReadDetails = legendUpdate.GetReadDetails();
            mPlateLegendData.TemperatureInfo = legendUpdate.GetTemperatureInfo();
            mPlateLegendData.ChecksumResults = legendUpdate.GetChecksumResults();

            // User details and the read-by name are recorded only when the compliance plugin is
            // loaded; without it the user fields keep their previous values.
            ISoftMaxProGxP softMaxProGxP = GetLoadedPlugin<ISoftMaxProGxP>(GxPPlugin);
            if (softMaxProGxP != null)
            {
                mPlateLegendData.UserDetails = legendUpdate.GetUserDetails(softMaxProGxP);
                string userName = softMaxProGxP.GetLoggedInUser(softMaxProGxP.GetSessionId()).GetUserName();
                // A null user name is stored as an empty string.
                mModelPlateSection.SetReadByUserName(userName ?? string.Empty);
            }
        }

        /// <summary>
        /// Formats the checksum result for the legend.
        /// </summary>
        /// <param name="checksumResult">The checksum result text</param>
        /// <returns>The formatted legend text, or an empty string when there is no result</returns>
        private static string GetChecksumResultString(string checksumResult)
        {
            if (string.IsNullOrEmpty(checksumResult))
            {
                return string.Empty;
            }
            return string.Format(CultureInfo.CurrentCulture, ResourceHelper.GetString("ChecksumDataLegend"), checksumResult);
        }
        #endregion

        #region Legend Data Updates
        internal class PastedDataLegendUpdate : ILegendUpdate
        {
            public string GetDeviceInfo()
            {
                return string.Empty;
            }

            public string GetReadDetails()
            {
                string currentTime = ReadController.GetCurrentTimeInShortFormat();
                return string.Format(CultureInfo.CurrentCulture, Resources.PasteDataLegend, currentTime);
            }

            public string GetTemperatureInfo()
            {
                return string.Empty;
            }

            public string GetUserDetails(ISoftMaxProGxP softMaxProGxP)
            {
                User user = softMaxProGxP.GetLoggedInUser(softMaxProGxP.GetSessionId());
                // A user who is not logged in gives an empty legend line instead of a name.
                if (user != User.NOT_LOGGED_IN)
                {
                    return string.Format(CultureInfo.CurrentCulture, Resources.PastedByLegend, user.GetUserName());
                }
                else
                    return string.Empty;
            }

            public string GetChecksumResults()
            {
                return string.Empty;
            }
        }

        internal class StartReadLegendUpdate : ILegendUpdate
        {
            readonly string _readInfo;
            readonly string _readerInfo;
            readonly string _temperatureInfo;

            public StartReadLegendUpdate(string readInfo, string readerInfo, string temperatureInfo)
            {
                _readInfo = readInfo;
                _readerInfo = readerInfo;
                _temperatureInfo = temperatureInfo;
            }

            public string GetDeviceInfo()
            {
                return _readerInfo;
            }

            public string GetReadDetails()
            {
                return string.Format(CultureInfo.CurrentCulture, Resources.StartReadLegend, _readInfo);
            }

            public string GetTemperatureInfo()
            {
                return string.Format(CultureInfo.CurrentCulture, _temperatureInfo);
            }

            public string GetUserDetails(ISoftMaxProGxP softMaxProGxP)
            {
                User user = softMaxProGxP.GetLoggedInUser(softMaxProGxP.GetSessionId());
                if (user != User.NOT_LOGGED_IN)
                {
                    return string.Format(CultureInfo.CurrentCulture, Resources.ReadByLegend, user.GetUserName());
                }
                else
                    return string.Empty;
            }

            public string GetChecksumResults()
            {
                return string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// Gets the last kinetic dataset index read or the last spectral index read for this plate.
        /// If a read is occurring, this reflects the last kinetic dataset index read so far.
        /// </summary>        
        /// <returns>The last kinetic dataset index read or the last spectral index read</returns>
        internal double GetLastPointIndexOrWavelength()
        {
            double lastPointIndexOrWavelength;
          
            // Get the points read so far
            int pointsRead = GetMaximumPointsReadInAllWells();
            
            // Actual point index if it is a spectrum measurement
            if (CurrentReaderSettings.ReadType == ReadType.Spectrum)
            {
                // Converts the count of points read into the wavelength of the last one. For
                // example, a start of 400, a step of 10 and 5 points read give 400 + 10 * 4 = 440.
                // With 0 points read the result is one step below the start.
                lastPointIndexOrWavelength = CurrentReaderSettings.GetSpectrumStartWavelength() + CurrentReaderSettings.GetSpectrumStepWavelength() * (pointsRead - 1);
            }
            else
            {
                // point index read
                lastPointIndexOrWavelength = pointsRead;
            }

            return lastPointIndexOrWavelength;
        }

        /// <summary>
        /// Get the range of time
        /// </summary>
        /// <param name="minValue">The minimum time value</param>
        /// <param name="maxValue">The maximum time value.</param>
        public override void GetXAxisRange(out double minValue, out double maxValue)
        {
            switch (CurrentReaderSettings.ReadType)
            {
                case ReadType.Spectrum:
                    GetSpectrumWavelengthRange(out minValue, out maxValue);
                    break;
                case ReadType.Endpoint:
                    minValue = 0;
                    maxValue = 0;
                    break;
                default:
                    GetTimeRangeForAxis(out minValue, out maxValue);
                    break;
            }
        }

        /// <summary>
        /// Gets the time based on minTim and maxtime
        /// </summary>
        private void GetTimeRangeForAxis(out double minTime, out double maxTime)
        {
            minTime = 0;
            // Uses the times stored in the model only after a read has finished and produced data;
            // while a read is running, or before any data exists, the range comes from the
            // settings.
            if (IsReading == false && GetMaximumPointsReadInAllWells() > 0)
            {
                //set min/max time from actual data read in
                var timesRead = ModelPlateSection.GetTimeRange();
                maxTime = timesRead.mMax;
                // A read that reports a maximum time of 0 falls back to the reduction end time, so
                // the axis is never collapsed to a zero width.
                if (maxTime == 0)
                    maxTime = ReductionSettings.EndTimeOrEndWavelength;
            }
            else
            {
                //set min/max time according to reader settings
                maxTime = CurrentReaderSettings.ReadType == ReadType.Kinetic
                    ? CurrentReaderSettings.TimeIntervalInSeconds*(GetNumberDataSetSamples() - 1)
                    : 0;
                  if (maxTime == 0)
                      maxTime = ReductionSettings.EndTimeOrEndWavelength;
            }
        }

        #region special plate mode support
        /// <summary>
        /// Gets the number of spectral samples in path check
        /// </summary>
        /// <returns></returns>
        public int GetNumberOfPathCheckSpectralSamples()
        {
            return ModelPlateSection.GetNumberOfPathCheckSpectralSamples();
        }
        #endregion

        /// <summary>
        /// Gets the Vmax results on the location
        /// </summary>
        public override DocumentModelWrapper.VMaxResults GetVMaxResults(int rowIndex, int columnIndex)
        {
            DocumentModelWrapper.VMaxResults results = new DocumentModelWrapper.VMaxResults();
            ModelPlateSection.GetVMaxResults((ushort)rowIndex, (ushort)columnIndex, results);
            
            // A NaN slope means the Vmax results have not been computed yet. Running the reduction
            // for that well fills them in, so the model is queried a second time.
            if (double.IsNaN(results.Slope))
            {
                //Run your formula, and calculate the new results
                GetReducedData((ushort)rowIndex, (ushort)columnIndex);
                ModelPlateSection.GetVMaxResults((ushort)rowIndex, (ushort)columnIndex, results);
            }
            return results;
        }

        public void ResetPlateControlViewModel()
        {
            // Replaces the display options with fresh defaults every time, so any earlier display
            // choices for this clone are lost.
            mDisplayOptions = new DisplayOptions()
            {
                SelectedExternalMeasurementAccessor = GetDefaultExternalMeasurementForDisplayOption()
            };

            //PlateControl Initialization
            var size = new PlateSize(NumberOfRows, NumberOfColumns);

            // The plate control and its selection handlers are created only once. Later calls
            // resize and retype the existing instance, so the handlers are never subscribed twice.
            if (mMainPlateControlViewModel == null)
            {
                mMainPlateControlViewModel = new PlateControlViewModel(size, RawDataWellType, true);
                // A 1536-well plate switches to alternate well labels; any other size turns them
                // off.
                mMainPlateControlViewModel.DisplayAlternateLabels = size.NumberOfWells.Equals(1536);
                mMainPlateControlViewModel.mSelectionCompletedEvent += OnWellSelectionCompleted;
                mMainPlateControlViewModel.mSelectionChangedEvent += OnWellSelectionCompleted;
            }
            mMainPlateControlViewModel.DisplayAlternateLabels = size.NumberOfWells.Equals(1536);
            mMainPlateControlViewModel.SetSizeAndType(size, RawDataWellType);

            // #21316: In kinetic/specral mode , the post data update msut be propagated to well data.
            if (RawDataWellType == WellTypes.TextWell)
            {
                if (mMainPlateControlViewModel.PlateControlData != null)
                {
                    foreach (var item in mMainPlateControlViewModel.PlateControlData)
                    {
                        (item as TextWellVM).IsSizingToContent = true;
                    }
                }
            }

            // #13556: initialize displayedWells before leaving
            mMainPlateControlViewModel.DisplayedWells = CurrentReaderSettings.GetWellsToRead();

            // Clears and rebuilds the well view models, so it has to come after the size and type
            // have been set above.
            InitializeWellsForPlateClone();
        }

        public override IPlateOrCuvetteSetUI PlateOrCuvetteSetUI 
        { 
            get { return mParentPlateSectionViewModel.PlateOrCuvetteSetUI; }
            set {}
        }


        /// <summary>
        /// Gets the value range for all of the data. Contains the very minimum value and the very maximum value.
        /// </summary>
        /// <returns></returns>
        public override DocumentModelWrapper.DoubleRange GetValueRangeForAllData()
        {
            var range = ModelPlateSection.GetValueRange();
            // For fluorescence polarization the range covers both channels, ignoring NaN on either
            // side, so a channel with no data does not hide the other.
            if (IsReadModeFluorescencePolarization)
            {
                var altRange = ModelPlateSection.GetValueBRange();
                range.mMin = MathUtilities.MinIgnoreNaN(range.mMin, altRange.mMin);
                range.mMax = MathUtilities.MaxIgnoreNaN(range.mMax, altRange.mMax);
            }
            return range;
        }

        private void ResetTemplatePlate(ReaderSettingsBase oldSettingsBase)
        {
            TemplatePlate newTemplatePlate = null;
            // A change in plate size discards the template entirely. Existing sample assignments
            // are cleared first so they let go of their wells.
            if (IsSizeChanged(oldSettingsBase))
            {
                //Reset the template plate size
                if (TemplatePlate.PlateSamples.Count > 0)
                {
                    //dissociate from wells
                    TemplatePlate.ClearAllSamples();
                }

                newTemplatePlate = new TemplatePlate(CurrentReaderSettings.PlateNumberOfRows,
                          CurrentReaderSettings.PlateNumberOfColumns, TemplateType.Plate, ModelPlateSection);

            }
            else if (IsReadAreaChanged(oldSettingsBase))
            {
                // When the size is the same but the read area changed, only the blank and sample
                // assignments on wells that are no longer read get cleared; everything else is
                // kept.
                var oldWells = oldSettingsBase.GetWellsToRead();
                var newWells = CurrentReaderSettings.GetWellsToRead();

                // Get the wells which are not included in the new readarea
                var removedExisting = oldWells.Except(newWells);

                // Identify existing wells
                var existingWellsToClear = new RowColumnCollection();

                // Include blanks
                var existingWellsToClearIntersectingBlank = removedExisting.Intersect(TemplatePlate.PlateBlanks);
                // existingWellsToClear is always empty, so this union contains only the blank
                // wells that were removed.
                var totalExistingWellsToClear = existingWellsToClear.Union(existingWellsToClearIntersectingBlank);

                // Combine with samples
                foreach (var sample in TemplatePlate.PlateSamples)
                {
                    var existingWellsToClearIntersectingSample = removedExisting.Intersect(sample.Value);
                    totalExistingWellsToClear = totalExistingWellsToClear.Union(existingWellsToClearIntersectingSample);
                }

                TemplatePlate.ClearAssignment(totalExistingWellsToClear);
                //Remember the template plate
                newTemplatePlate = TemplatePlate;
            }

            // Set the updated read area
            if ((IsSizeChanged(oldSettingsBase) || IsReadAreaChanged(oldSettingsBase)) && newTemplatePlate != null)
            {
                newTemplatePlate.SetReadWells(CurrentReaderSettings.GetWellsToRead());
                UpdateAssignments(newTemplatePlate, true);
            }
        }

        private bool IsReadAreaChanged(ReaderSettingsBase oldSettingBase)
        {
            // If the old reader setting is null, then there are changes in the read area
            if (oldSettingBase == null || CurrentReaderSettings == null) return true; 
            var oldReadArea = oldSettingBase.GetWellsToRead();
            var newReadArea = CurrentReaderSettings.GetWellsToRead();

            // Compare read area count
            if (oldReadArea.Count != newReadArea.Count) return true; 

            // Compare old and new read area
            foreach (var item in oldReadArea)
            {
                if (!newReadArea.Contains(item)) return true; 
            }

            return false;
        }

        private bool IsSizeChanged(ReaderSettingsBase oldSettingBase)
        {
            // If the old reader setting is null, then there are changes in the read area
            if (oldSettingBase == null || CurrentReaderSettings == null) return true;

            return oldSettingBase.PlateNumberOfRows != CurrentReaderSettings.PlateNumberOfRows || oldSettingBase.PlateNumberOfColumns != CurrentReaderSettings.PlateNumberOfColumns;
        }

        //A quick property equality helper function
        public static bool AreWellCollectionsEqual(IList<RowColumnBase> oldReadArea, IList<RowColumnBase> newReadArea)
        {
            if(oldReadArea.Count != newReadArea.Count)
                return false;
            
            foreach (var item in oldReadArea)
            {
                if (!newReadArea.Contains(item))
                {
                    return false;
                }
            }

            return true;
        }

        private void OnWellSelectionCompleted(object sender, EventArgs e1)
        {
            UpdateIsZoomEnabled();
            UpdateIsMaskEnabled();
        }

        public void UpdateIsMaskEnabled()
        {
            IsMaskButtonEnabled = IsMaskEnabled();
        }

        public void UpdateIsZoomEnabled()
        {
            IsZoomButtonEnabled = IsZoomEnabled();
        }
        
        public void UpdateIs3DGraphEnabled()
        {
            Is3DGraphButtonEnabled = Is3DGraphEnabled();
        }
        
        public void UpdateIsOpenTifImageEnabled()
        {
            IsOpenTifImageButtonEnabled = IsOpenTifImageEnabled();
        }

        /// <summary>
        /// Raises the property changed event of the specified property
        /// </summary>
        /// <param name="property">Name of the property that has been changed</param>
        public void UpdateProperty(string property)
        {
            OnPropertyChanged(property);
        }

        /// <summary>
        /// Sets the wavelength constants used for path checking
        /// </summary>
        /// <param name="wavelength900"> wavelength900</param>
        /// <param name="wavelength998"> wavelength998</param>
        public void SetPathCheckWavelengthConstants(double wavelength900, double wavelength998)
        {
            ModelPlateSection.SetPathCheckWavelengthConstants(wavelength900, wavelength998);
        }

        /// <summary>
        /// Gets the wavelength constants used for path checking
        /// </summary>
        /// <param name="wavelength900">wavelength900</param>
        /// <param name="wavelength998">wavelength998</param>
        public void GetPathCheckWavelengthConstants(out double wavelength900, out double wavelength998)
        {
            wavelength900 = ModelPlateSection.GetPathCheckWavelength900Constant();
            wavelength998 = ModelPlateSection.GetPathCheckWavelength998Constant();
        }

        /// <summary>
        /// Masks/unmasks the currently selected wells and updates the model.
        /// </summary>
        public void MaskSelectedWells(bool isMasked)
        {
            //update which wells are selected to masked/unmasked and update the model

            string auditNotes = isMasked ? Resources.MaskAuditNotes : Resources.UnmaskAuditNotes;
            // The user is asked for an audit note before any well changes. The note is recorded
            // even if it turns out that no wells are selected, but no audit entry is written in
            // that case.
            string messages = DocumentController.User.GetNoteEntryFromUser(auditNotes, Resources.AddAuditNotesCaption);

            List<string> maskedUnmaskedWells = new List<string>();

            for (int row = 0; row < MainPlateControlViewModel.Size.Rows; row++)
            {
                for (int col = 0; col < MainPlateControlViewModel.Size.Columns; col++)
                {
                    if (MainPlateControlViewModel.IsWellSelected(row, col))
                    {
                        SetMask(row, col, isMasked);
                        maskedUnmaskedWells.Add(AlphanumericStringFormatter.GetFormattedWellName(PlateControlViewModel.GetWellName(row, col)));
                    }                    
                }
            }

            // An audit entry is written only when at least one well actually changed.
            if (maskedUnmaskedWells.Count > 0)
            {
                AuditLog.Audit(new MaskingChangedAuditMessage(AuditObjectIdentifier, mParentPlateSectionViewModel, isMasked, maskedUnmaskedWells, messages));
            }
        }
 
        /// <summary>
        /// Gets the zoom wellcontrol based on the reader settings
        /// </summary>
        /// <returns>instance of IZoomWellControl</returns>
        public IZoomWellControl GetImagingZoomWellControl()
        {
            IReaderSettingBaseVersion2 version2Settings = CurrentReaderSettings as IReaderSettingBaseVersion2;
            if (version2Settings == null || !version2Settings.IsZoomWellControlAvailable()) return null;
            return version2Settings.GetZoomWellControl(GetPlateInfo());
        }

        /// <summary>
        /// Clears the data in the main plate view.
        /// </summary>
        public override void ClearMainView()
        {
            //For kinetic or spectrum plates, set the data range to NaN and that sets to 0 when render the graph
            double minTime = 0;
            double maxTime = 0;
            // A NaN value range lets the graph pick its range when it draws, instead of leaving a
            // stale range in place.
            double minValue = double.NaN;
            double maxValue = double.NaN;
            ResetYAxisRawDataRange();

            // Only kinetic wells need a time range; the other well types keep 0 to 0.
            if (InstrumentSettingsWellType == SMPWellType.KineticWell)
            {
                GetXAxisRange(out minTime, out maxTime);
                //Do not create memory to set data range to -NaN. Just do it when rendering the graph
            }

            foreach (var well in TemplatePlate.ReadWells)
            {
                var wellVM = mMainPlateControlViewModel.GetWellVM(well.RowIndex, well.ColumnIndex);
                if (wellVM != null)
                {
                    switch (SMPWellControlType)
                    {
                        case WellTypes.TextWell:
                            {
                                //No need to set the data to Nan
                                TextWellVM textWell = wellVM as TextWellVM;
                                if (textWell != null)
                                {
                                    textWell.Data = null;
                                }
                            }
                            break;
                        case WellTypes.GraphWell:
                            {
                                GraphWellVM graphWell = wellVM as GraphWellVM;
                                if (graphWell != null)
                                {
                                    graphWell.ClearTraceData();
                                    graphWell.SetDataRange(minTime, maxTime, minValue, maxValue);
                                }
                            } 
                            break;
                        case WellTypes.ColorRampWell:
                            {
                                WellPointsVM pointsWell = wellVM as WellPointsVM;
                                if (pointsWell != null)
                                {
                                    pointsWell.ClearData();
                                    pointsWell.SetDataRange(minValue, maxValue);
                                }
                            } 
                            break;                        
                    }
                    wellVM.LabelData = string.Empty;
                    wellVM.ClearToolTipData();
                }
            }
        }

        #region Copy
        /// <summary>
        /// Gets a collection of PlateControlVM's based on the given rowColumns
        /// </summary>
        /// <param name="rowColumns">collection of rowColumns</param>
        /// <returns>collection of PlateControlVM</returns>
        public override Collection<WellControlViewModel> GetMainWellViewModels(RowColumnBase[] rowColumns)
        {
            // A null list means the whole read area.
            if (rowColumns == null) return GetMainWellViewModels();
            Collection<WellControlViewModel> plateControlVMs = new Collection<WellControlViewModel>();
            foreach (var rowColumn in rowColumns)
            {
                WellControlViewModel wellVM = mMainPlateControlViewModel.GetWellVM(rowColumn.RowIndex, rowColumn.ColumnIndex);
                if (wellVM != null)
                {
                    plateControlVMs.Add(wellVM);
                }
            }
            return plateControlVMs;
        }

        /// <summary>
        /// Gets a collection of PlateControlVM's based on the ReadArea of the CurrentReaderSettings
        /// </summary>
        /// <returns>collection of PlateControlVM</returns>
        public override Collection<WellControlViewModel> GetMainWellViewModels()
        {
            Collection<WellControlViewModel> mainWellVMs = new Collection<WellControlViewModel>();
            foreach (var rowColumn in CurrentReaderSettings.GetWellsToRead())
            {
                WellControlViewModel wellVM = mMainPlateControlViewModel.GetWellVM(rowColumn.RowIndex, rowColumn.ColumnIndex);
                if (wellVM != null)
                {
                    mainWellVMs.Add(wellVM);
                }
            }
            return mainWellVMs;
        }

        /// <summary>
        /// Gets the collection of wells that are currently zomed
        /// </summary>
        /// <returns>collection of PlateControlVM that are currently zoomed</returns>
        public override Collection<WellControlViewModel> GetZoomedWellViewModels()
        {
            Collection<WellControlViewModel> zoomWellVMs = new Collection<WellControlViewModel>();
            foreach (var wellVM in ZoomPlateControlViewModel.SelectedWellList)
            {
                zoomWellVMs.Add(wellVM);
            }
            return zoomWellVMs;
        }
        #endregion
        
        #region Plate Data Accessors

        /// <summary>
        /// Gets the measurement at the given wellindex and data index
        /// </summary>
        public DocumentModelWrapper.Measurement GetMeasurementRaw(ushort rowIndex, ushort colIndex, ushort timeIndex, ushort spectralIndex)
        {
            return ModelPlateSection.GetMeasurementRaw(rowIndex, colIndex, timeIndex, spectralIndex);
        }

        /// <summary>
        /// Gets the measurement at the given wellindex and data index
        /// </summary>
        public DocumentModelWrapper.Measurement GetMeasurement(ushort rowIndex, ushort colIndex, ushort timeIndex, ushort spectralIndex)
        {
            return ModelPlateSection.GetMeasurement(rowIndex, colIndex, timeIndex, spectralIndex);
        }

        /// <summary>
        /// Gets the measurement.mValue at the given wellindex and data index
        /// </summary>
        public double GetMeasurementValue(ushort rowIndex, ushort colIndex, ushort timeIndex, ushort spectralIndex)
        {
            return ModelPlateSection.GetMeasurement(rowIndex, colIndex, timeIndex, spectralIndex).mValue;
        }

        /// <summary>
        /// Gets the measurement.mValueB at the given wellindex and data index
        /// </summary>
        public double GetMeasurementValueB(ushort rowIndex, ushort colIndex, ushort timeIndex, ushort spectralIndex)
        {
            return ModelPlateSection.GetMeasurement(rowIndex, colIndex, timeIndex, spectralIndex).mValueB;
        }

        /// <summary>
        /// Gets the external measurement at the given wellindex and data index
        /// </summary>
        public override double GetExternalMeasurementValue(ushort rowIndex, ushort colIndex, string externalMeasurementAccessor)
        {
            // A well that was not read returns a plain NaN. A read well with no accessor, or an
            // unknown one, returns a coded NaN, so callers can tell the two cases apart.
            if (ModelPlateSection.Get_IsWellRead(rowIndex, colIndex))
            {
                if (string.IsNullOrEmpty(externalMeasurementAccessor))
                {
                    return SMPNaNUtility.MakeNAN(135);
                }
                int index = ModelPlateSection.GetExternalMeasurementIndexForDataType(externalMeasurementAccessor);
                if (index < 0)
                {
                    return SMPNaNUtility.MakeNAN(135);
                }
                double rawValue = ModelPlateSection.GetRawExternalMeasurement(rowIndex, colIndex, index);
                // Each raw value is checked against the current Y-axis range, which is invalidated
                // when the value falls outside it.
                CheckAndInvalidateYAxisRange(rawValue);
                return rawValue;
            }
            return double.NaN;
        }

        /// <summary>
        /// Gets the measurementtime.mTime at the given wellindex and data index
        /// </summary>
        public double GetMeasurementTimeB(ushort rowIndex, ushort colIndex, ushort kineticIndex, ushort spectralIndex)
        {
            return ModelPlateSection.GetMeasurement(rowIndex, colIndex, kineticIndex, spectralIndex).mTimeB;
        }

        /// <summary>
        /// Sets the value of the measurement at the given wellindex and data index
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        /// <param name="kineticIndex"></param>
        /// <param name="spectralIndex"></param>
        /// <param name="inValue"></param>
        public void SetMeasurementValue(ushort rowIndex, ushort colIndex, ushort kineticIndex, ushort spectralIndex, double inValue)
        {
            // This overload stores only the A value; the B value is set to NaN.
            ModelPlateSection.SetMeasurement(rowIndex, colIndex, kineticIndex, spectralIndex, inValue, double.NaN);
        }

        public void SetMeasurementValue(ushort rowIndex, ushort colIndex, ushort kineticIndex, ushort spectralIndex, DocumentModelWrapper.Measurement inMeasurement)
        {
            ModelPlateSection.SetMeasurement(rowIndex, colIndex, kineticIndex, spectralIndex, inMeasurement.mValue, inMeasurement.mValueB, inMeasurement.mTime, inMeasurement.mTimeB, inMeasurement.mTemperature);
        }

        public void SetMeasurementValuesForAllWells(ushort kineticIndex, ushort spectralIndex, double[] values, double time, float temperature)
        {
            ModelPlateSection.SetMeasurementValuesForAllWells(kineticIndex, spectralIndex, values, time, temperature);
        }

        public void SetMeasurementValuesForAllWells(ushort kineticIndex, ushort spectralIndex, double[] values, double[] times, float temperature)
        {
            ModelPlateSection.SetMeasurementValuesForAllWells(kineticIndex, spectralIndex, values, times, temperature);
        }

        public void SetMeasurementValuesForAllWells(ushort kineticIndex, ushort spectralIndex, double[] values, double[] times, double[] valuesB, double[] timesB, float temperature)
        {
            ModelPlateSection.SetMeasurementValuesForAllWells(kineticIndex, spectralIndex, values, times, valuesB, timesB, temperature);
        }

        public void SetExternalMeasurementValuesForAllWells(int numberValues, double[] values)
        {
            // A null value array is ignored, leaving the stored values unchanged.
            if (values != null)
            {
                ModelPlateSection.SetExternalMeasurementValuesForAllWells(numberValues, values);
            }
        }

        /// <summary>
        /// Gets the temperature on the location
        /// </summary>
        public float GetMeasurementTemperature(ushort rowIndex, ushort colIndex, ushort kineticIndex, ushort spectralIndex)
        {
            return ModelPlateSection.GetMeasurement(rowIndex, colIndex, kineticIndex, spectralIndex).mTemperature;
        }
        #endregion

        /// <summary>
        /// Initializes the main wellviewmodels
        /// </summary>
        public void InitializeWellsForPlateClone()
        {
            //Creates and initializes the well view models..
            mMainPlateControlViewModel.Clear();
            var wellViewModels = GetMainWellViewModels();
            InitializeWells(wellViewModels, SMPWellControlType, MainWellDataDisplayMode);
            AddMarkUpToPlateControlWells(wellViewModels);
            ApplyDisplayOptionsToWells();
            
        }
       

        private void AddMarkUpToPlateControlWells(IEnumerable<WellControlViewModel> wellViewModels)
        {
            IMarkedUpWellsSettings markWellSetting = CurrentReaderSettings as IMarkedUpWellsSettings;
            if (markWellSetting == null) 
            {
                return;
            }
            
            var markUpWells = markWellSetting.GetWellsMarkupDrawings();
            foreach (WellControlViewModel wellViewModel in wellViewModels)
            {
                // Without any markup list, every well's markup is cleared.
                if (markUpWells == null)
                {
                    wellViewModel.MarkUpDrawings = null;
                    continue;
                }

                var isFound = false;
                foreach (WellMarkUpDrawing drawing in markUpWells)
                {
                    if (drawing.ColumnIndex == wellViewModel.ColumnNumber && drawing.RowIndex == wellViewModel.RowNumber) 
                    {
                        wellViewModel.MarkUpDrawings = drawing.WellDrawings;
                        isFound = true;
                        break;
                    }
                }

                // Wells that have no matching drawing get their markup cleared, so old drawings do
                // not stay after the settings change.
                if (!isFound) wellViewModel.MarkUpDrawings = null;
            }
        }

        /// <summary>
        /// Sets the mask on the given wellviewmodel
        /// </summary>
        /// <param name="rowNumber"></param>
        /// <param name="columnNumber"></param>
        /// <param name="isMasked"></param>
        internal void SetMask(int rowNumber, int columnNumber, bool isMasked)
        {
            // The mask is set in both the view and the document model. Both are needed for what is
            // displayed and what is calculated to stay in agreement.
            mMainPlateControlViewModel.SetMaskedWell(rowNumber, columnNumber, isMasked);
            SetDocumentModelMask((ushort)rowNumber, (ushort)columnNumber, isMasked);
        }


        /// <summary>
        /// Clears the reduced data from this plate
        /// </summary>
        public void ClearReducedDataArray()
        {
            ResetReducedDataArray();
            // The array is reset before the flag is cleared, so anything that checks
            // HasReducedData never sees stale values.
            HasReducedData = false;
        }

        public void ClearMasking()
        {
            ModelPlateSection.ClearMasks();
            mMainPlateControlViewModel.MaskUnmaskAllWells(false);
        }

        /// <summary>
        /// Configures the external measurement data types of the model from the current reader settings
        /// </summary>
        public override void ConfigureExternalMeasurements()
        {
            IEnumerable<IReaderAccessor> selectedAccessors = ReaderSettingsHelper.GetSelectedAccessors(CurrentReaderSettings);
            if (selectedAccessors != null)
            {
                string[] oldSelection = ModelPlateSection.GetExternalMeasurementDataTypes();

                string[] newSelection = selectedAccessors.Select(accessor => accessor.AccessorName).ToArray();
                ModelPlateSection.SetExternalMeasurementDataTypes(newSelection);

                // The displayed accessor is reset only when the set of accessors really changed,
                // compared without regard to case, so the user's choice survives an unchanged
                // configuration.
                if (!oldSelection.SequenceEqual(newSelection, CaseInsensitiveComparer))
                {
                    CurrentDisplayOptions.SelectedExternalMeasurementAccessor =
                        GetDefaultExternalMeasurementForDisplayOption();
                }
            }
            else
            {
                // With no accessors selected, the model's list becomes empty and the display falls
                // back to an empty accessor name.
                ModelPlateSection.SetExternalMeasurementDataTypes(new string[0]);
                CurrentDisplayOptions.SelectedExternalMeasurementAccessor = GetDefaultExternalMeasurementForDisplayOption();
            }
        }

        /// <summary>
        /// Gets the default external measurement for display.
        /// </summary>
        /// <returns></returns>
        public string GetDefaultExternalMeasurementForDisplayOption()
        {
            string[] accessorNames = ModelPlateSection.GetExternalMeasurementDataTypes();
            if (accessorNames.Any())
            {
                // The first configured accessor is the default; with none configured, the default
                // is an empty string.
                return accessorNames[0];
            }

            return string.Empty;
        }

        public override int GetNumberDataSetSamples()
        {
            // Indexing [0] throws if the read area is empty; it does not return null. The null
            // check below covers only a null element.
            RowColumnBase firstWell = CurrentReaderSettings.GetWellsToRead()[0];
            switch (CurrentReaderSettings.ReadType)
            {
                case ReadType.Spectrum:
                    return CurrentReaderSettings.NumberOfSpectralSamples;
                default:
                    // Non-spectrum reads take the sample count from the first read well in the
                    // model; the settings value is used only if that well is null.
                    return firstWell != null
                               ? ModelPlateSection.GetNumKineticSamples((ushort)firstWell.RowIndex,
                                                                        (ushort)firstWell.ColumnIndex)
                               : CurrentReaderSettings.NumberOfTimeSamples;
            }
        }

        internal bool Get_IsWellRead(int rowIndex, int colIndex)
        {
            return ModelPlateSection.Get_IsWellRead((ushort)rowIndex, (ushort)colIndex);
        }

        internal void Set_IsWellRead(int rowIndex, int colIndex, bool isWellRead)
        {
            ModelPlateSection.Set_IsWellRead((ushort)rowIndex, (ushort)colIndex, isWellRead);
        }

        internal ReadData GetReadData(ushort wavelengthIndex, int rowIndex, int colIndex, int dataSetIndex)
        {
            ReadData readData = new ReadData();
            DocumentModelWrapper.Measurement measurement = GetMeasurementRaw((ushort)rowIndex, (ushort)colIndex,
                                        (ushort)dataSetIndex, wavelengthIndex);
            readData.Value = measurement.mValue;
            readData.ValueB = measurement.mValueB;
            readData.Time = measurement.mTime;
            readData.TimeB = measurement.mTimeB;

            //if configured for external measurement
            if (ReaderSettingsHelper.IsConfiguredForExternalMeasurements(CurrentReaderSettings))
            {
                string[] measurementDataTypes = ModelPlateSection.GetExternalMeasurementDataTypes();
                if (measurementDataTypes != null)
                {
                    foreach (string dataType in measurementDataTypes)
                    {
                        double exValue = GetExternalMeasurementValue((ushort)rowIndex,
                                                                     (ushort)colIndex, dataType);
                        // Adding the same data type twice would throw if MapData is a dictionary;
                        // the names come from the model's data type list.
                        readData.MapData.Add(dataType, exValue);
                    }
                }
            }
            return readData;
        }

        public float GetReadTemperature(int dataSetIndex)
        {
            // Assumes at least one well is read; an empty read area makes the [0] index throw.
            RowColumnBase firstWell = CurrentReaderSettings.GetWellsToRead()[0];
            DocumentModelWrapper.Measurement measurement = GetMeasurementRaw((ushort)firstWell.RowIndex, (ushort)firstWell.ColumnIndex,
                                                                       (ushort)dataSetIndex, 0);
            //Since only one well is being read, so temperature stored must be the same for all wells
            return measurement.mTemperature;
        }

        /// <summary>
        /// returns a series of (reduced) doubles that represent the wavelength combination used in data reduction.
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        public override double[] GetWavelengthCombinationReduced(ushort rowIndex, ushort columnIndex)
        {
            return mModelPlateSection.GetWavelengthCombinationReduced(rowIndex, columnIndex);
        }

        public override void OnPlateOrCuvetteDataChanged()
        {
            UpdateIsZoomEnabled();
            UpdateIsMaskEnabled();
            UpdateIs3DGraphEnabled();
            UpdateIsOpenTifImageEnabled();
        }

        public override int GetNumberKineticMeasurements(int row, int column)
        {
            return mModelPlateSection.GetNumKineticSamples((ushort)row, (ushort)column);
        }

        public override string GetDataCopyAsText()
        {
            return mParentPlateSectionViewModel.GetDataCopyAsText();
        }

        public double[] GetRawExternalMeasurements(int rowIndex, int columnIndex)
        {
            return mModelPlateSection.GetRawExternalMeasurements((ushort)rowIndex,
                (ushort)columnIndex);
        }

        public override bool IsReadPermissionGranted()
        {
            return mParentPlateSectionViewModel.IsReadPermissionGranted();
        }

        #endregion
    }
}
