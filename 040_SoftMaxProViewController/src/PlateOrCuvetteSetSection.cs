/*
 * Holds one plate or cuvette set of a document: its reader settings, reduction settings and
 * display options. It turns the measured and reduced values of the data model into well view
 * models for the main plate view and an optional zoom view. A read runs through reader events.
 * SubscribeReaderEvents hooks the read controller, ReadControllerDataReady pushes each data set
 * into the wells under the experiment lock, and ReadControllerReaderStopped updates groups and
 * calls OnReadCompleted, which unsubscribes again. Reduced values are cached as invariant-culture
 * strings in a row-by-column array; ResetReducedDataArray must size it before RefreshReducedData
 * fills it. Raw and reduced y-axis ranges are shared properties that the push methods reset, widen
 * and then read. Derived classes supply model access, well collections and per-well data queries
 * through the abstract members.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DocumentModelInterface;
using DocumentModelWrapper;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateControl.ViewModel;
using GALRARIX.PlateControl.WellControls.ViewModel;
using GALRARIX.PlateMapModel;
using GALRARIX.PlateMap.ViewModel;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting;
using GALRARIX.Utilities;
using SoftMaxPro.AuditTrail;
using SoftMaxPro.Constants;
using SoftMaxPro.Logger;
using SoftMaxPro.NaNUtility;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;
using SoftMaxPro.Reduction.ViewModel;
using SoftMaxPro.Services.Notification;
using SoftMaxPro.Utilities;
using SoftMaxPro.Utilities.NumberFormatting;
using SoftMaxPro.ViewController.AuditTrail.Messages;
using SoftMaxPro.ViewController.DisplayModel;
using SoftMaxPro.ViewController.ExternalDataSupport;
using SoftMaxPro.ViewController.SerializationModel;
using SoftMaxPro.ViewController.ViewModel;
using SoftMaxPro.ViewController.Properties;
using Measurement = SoftMaxPro.Utilities.Measurement;
using Sample = GALRARIX.PlateMapModel.Sample;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Abstract base class of plate or cuvette set section
    ///     responsible for controlling the interaction of the different model and viewmodel components of a "plate or cuvette" set:
    /// - contains the accessors used by the <see cref="PlateOrCuvetteSetSectionUserControl"/>'s data binding
    /// - implements INotifyPropertyChanged via BaseSection class
    /// </summary>
    [SuppressMessage ("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public abstract class PlateOrCuvetteSetSection : BaseSection, IExperimentsChildSection, IThreeDGraphDataSource, IReaderDataSectionConfiguration, IPlateSectionPublic, IExternalDataSource, ISettingsContainer
    {
        // A reasonable label length.
        private const int ConstStringLength = 25;

        /// <summary>
        /// Contains the Experiment reference.
        /// </summary>
        protected IExperimentSection mParentExperiment;

        /// <summary>
        /// Backing value of IsReading. The property setter also raises PropertyChanged, so changes
        /// should go through the property. Range, trace, zoom and settings code reads it to choose
        /// its behaviour while a read is running.
        /// </summary>
        private bool mIsReadingPlate;

        /// <summary>
        /// This section contains the SoftMax Pro data model for the data acquired from a plate or cuvette.
        /// It also contains the viewmodels related to adding and retrieving data from the wells.
        /// </summary>
        protected ReaderSettingsBase mReaderSettings;

        // No serialization of ReaderSettingsUIWrapper as this is only used when the ReaderSettings UI is visible.
        private ReaderSettingsUIWrapper mReaderSettingsUIWrapper;

        /// <summary>
        /// Backing value of HasData. Writing through the property also raises the section-modified
        /// event and OnPlateOrCuvetteDataChanged; writing this field directly skips both.
        /// </summary>
        private bool mHasData;

        /// <summary>
        /// Set to true at the end of RefreshReducedData and cleared through HasReducedData when new
        /// reader settings arrive or a read is prepared. Unlike HasData, changing it raises no
        /// events.
        /// </summary>
        private bool mHasReducedData;

        /// <summary>
        /// Filled by UpdateReaderSettingsLegend from the current reader settings, with invisible
        /// parameters pruned at two levels, and exposed for binding through
        /// PlateSettingsParameterSuite.
        /// </summary>
        private IParameterBase mPlateSettingsParameterSuite;

        /// <summary>
        /// Display options dialog view model. OpenDisplayOptions creates it and ShowDisplayOptions
        /// clears it again. While it is set, OnReadCompleted copies the newly computed reduced
        /// limits into it.
        /// </summary>
        private AcquiredDataDisplayOptionsViewModel mAcquiredDataDisplayOptionsViewModel;

        /// <summary>
        /// Non-null only while the zoom window is open. Its presence decides whether
        /// PushAllDataToAllViews, PushReadDataToAllViews and RefreshReducedData also update the
        /// zoomed wells.
        /// </summary>
        private ZoomControlViewModel mZoomViewModel;
        /// <summary>
        /// Reduced values per well as strings, indexed [row][column]: numbers in invariant
        /// round-trip format, or reason and message texts. It is null until ResetReducedDataArray
        /// allocates it.
        /// </summary>
        private string[][] mRefreshedReducedData;

        /// <summary>
        /// Attached external data. SetExternalData ties HasData to whether this is null.
        /// RemovePlateExternalData, DisconnectExternalData and PublishNewPlateNameForExternalData
        /// do nothing while it is null.
        /// </summary>
        private IExternalData _externalData;

        /// <summary>
        /// Formats raw values for endpoint text and tooltips. UpdateFormattersFromDisplayOptions
        /// replaces it each time CurrentDisplayOptions is set.
        /// </summary>
        private INumberToStringConverter _displayFormatter;
        /// <summary>
        /// Formats parsed reduced numbers in GetReducedNumberString. It is replaced together with
        /// the raw formatter.
        /// </summary>
        private INumberToStringConverter _reductionFormatter;
        /// <summary>
        /// Builds formatters from the names and configurations stored in the raw and reduced
        /// display options. It is also handed to the display options dialog view model.
        /// </summary>
        private readonly INumberToStringConverterFactory _numberToStringConverterFactory;

        /// <summary>
        /// Created lazily by SettingsCommand and reused on later accesses.
        /// </summary>
        private RelayCommand _plateSettingsCommand;

        /// <summary>
        /// Guards Dispose(bool) so unsubscribing and clearing references run at most once.
        /// </summary>
        private bool disposed = false;

        #region Settings Command fields

        /// <summary>
        /// Context menu commands assigned by derived classes. GetContextMenuCommands returns them
        /// as they are, so entries are null until a derived class sets them.
        /// </summary>
        [CLSCompliant(false)]
        protected IContextRelayCommand _copyContextMenuCommand;
        [CLSCompliant(false)]
        protected IContextRelayCommand _pasteContextMenuCommand;
        [CLSCompliant(false)]
        protected IContextRelayCommand _maskContextMenuCommand;
        #endregion

        #region Constructor and Dispose

        /// <summary>
        /// Initializes a new instance of the PlateOrCuvetteSetSection class.
        /// </summary>
        /// <param name="parentExperiment">
        /// The experiment in which the plate or cuvette set section is placed.
        /// </param>
        /// <param name="documentController">
        /// Document controller
        /// </param>
        protected PlateOrCuvetteSetSection(IExperimentSection parentExperiment, IDocumentController documentController)
            : base(parentExperiment, documentController, parentExperiment.ParentDocument)
        {
            // DocumentController must be assigned before the last statement, which reads the
            // command controller from it. The base constructor already dereferences
            // parentExperiment, so a null experiment fails before this body runs.
            DocumentController = documentController;
            mParentExperiment = parentExperiment;
            DisplayLegend = new SectionLegendViewModel();
            // Raw and reduced formatting start with the same default endpoint converter type,
            // bound to this section. Both are replaced as soon as CurrentDisplayOptions is
            // assigned.
            _displayFormatter = new EndPointDefaultNumberToStringConverter(this);
            _reductionFormatter = new EndPointDefaultNumberToStringConverter(this);
            _numberToStringConverterFactory = new DataSectionNumberToStringConverterFactory(this);
            PlateCommandsController = DocumentController.CommandController;
        }

        #endregion

        public override ICommand SettingsCommand
        {
            get
            {
                // The execute action opens the settings editor through the document user
                // interface. The can-execute check asks the command controller whether editing
                // settings is permitted for this section right now.
                return _plateSettingsCommand ?? (_plateSettingsCommand =
                    new RelayCommand("PlateSettingsCommand",
                        obj => DocumentController.User.OpenEditSettingsUI(this),
                        o => PlateCommandsController.IsEditSettingsPermitted(this)));
            }
        }

        /// <summary>
        /// Gets or sets PlateCommandsController
        /// </summary>
        internal IPlateCommandsController PlateCommandsController { get; set; }
        
        #region Model accessors

        /// <summary>
        /// Gets the template plate model of the current section.
        /// </summary>
        /// <value>
        /// The template plate model.
        /// </value>
        public abstract TemplatePlate TemplatePlate
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the plate or cuvette set section model.
        /// </summary>
        /// <value>
        /// The plate or cuvette set section model.
        /// </value>
        public abstract DataReductionSettings ReductionSettings
        {
            get;
            set;
        }

        /// <summary>
        /// Called by SetCurrentReaderSettings after mReaderSettings has already been replaced and
        /// HasData cleared. It receives the previous settings, which are null on the first
        /// assignment.
        /// </summary>
        internal abstract void OnSetCurrentReaderSettings(ReaderSettingsBase oldSettingBase);

        /// <summary>
        /// Gets the reader settings.
        /// </summary>
        /// <value>
        /// The reader settings.
        /// </value>
        internal ReaderSettingsBase ReaderSettings
        {
            get { return mReaderSettings; }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Read-info legend data. It is replaced through ReadInfoLegend, whose setter also pushes
        /// the parsed read start time into the model.
        /// </summary>
        protected LegendData mPlateLegendData = new LegendData();

        /// <summary>
        /// Display options currently in force. They are replaced only through CurrentDisplayOptions
        /// so that wells, legend and formatters follow the change.
        /// </summary>
        protected DisplayOptions mDisplayOptions = new DisplayOptions();

        private readonly StartReadDataHandler mStartReadDataHandler = new StartReadDataHandler();
        #endregion

        /// <summary>
        /// Both events are raised with null event arguments: PlateReadStarted from
        /// ReadControllerReaderStarted and PlateReadCompleted from ReadControllerReaderStopped.
        /// </summary>
        protected event EventHandler PlateReadStarted;
        protected event EventHandler PlateReadCompleted;


        /// <summary>
        /// Returns a new list in the fixed order copy, paste, mask. Unassigned commands appear as
        /// null entries.
        /// </summary>
        protected List<IContextRelayCommand> GetContextMenuCommands()
        {
            List<IContextRelayCommand> availableCommands = new List<IContextRelayCommand>
            {
                _copyContextMenuCommand,
                _pasteContextMenuCommand,
                _maskContextMenuCommand
            };
            return availableCommands;
        }

        /// <summary>
        /// Called with StartRead and ReadInfoUpdated when a read starts, and with
        /// ReductionSettingsUpdated after reduction settings are applied.
        /// </summary>
        internal abstract void UpdateLegendData(DataAcquisitionSectionOperation operation, string newString, string readerInfo, bool isSimulated);

        protected abstract IReferable DocumentModelReference
        {
            get;
        }

        public abstract IPlateOrCuvetteDataAccess DataAccess
        {
            get;
        }

        /// <summary>
        /// UpdateSettings applies edited reader settings only when this returns true.
        /// </summary>
        internal abstract bool IsSettingsModificationsConfirmed();

        public abstract Collection<WellControlViewModel> GetMainWellViewModels();

        public abstract Collection<WellControlViewModel> GetMainWellViewModels(RowColumnBase[] rowColumns);

        public abstract Collection<WellControlViewModel> GetZoomedWellViewModels();

        public abstract void ClearMainView();

        public abstract double[] GetWavelengthCombinationReduced(ushort rowIndex, ushort columnIndex);

        internal abstract float GetMeanTemperature();

        internal abstract void GetTemperatureRange(out double minTemp, out double maxTemp);

        internal abstract double GetTemperatureSetPoint();

        public abstract VMaxResults GetVMaxResults(int rowIndex, int columnIndex);

        /// <summary>
        /// The push methods use this per-well check to skip wells without measurements, so such
        /// wells keep whatever their last initialisation left in them.
        /// </summary>
        public abstract bool GetHasData(int rowIndex, int columnIndex);

        public abstract bool GetIsPathCheckDataGood(ushort rowIndex, ushort colIndex, ushort timeIndex);

        /// <summary>
        /// Used as the number of points in well scan colour plots and as the spectral sample count
        /// when computing the spectrum stop wavelength after a read.
        /// </summary>
        public abstract int MaxPointsReadInAllWells
        {
            get;
        }

        public abstract void MaskSelectedWells();

        public abstract IEnumerable<WellControlViewModel> SelectedWellsOrCuvettes
        {
            get;
        }

        public abstract bool IsZoomEnabled();

        public abstract bool IsPlateCloneEnabled();

        public abstract bool Is3DGraphEnabled();

        public abstract bool IsOpenTifImageEnabled();

        public abstract bool IsMaskEnabled();

        public abstract bool IsTemplateEnabled();

        public abstract bool IsReadPermissionGranted();

        public abstract bool OverwriteData();

        protected internal abstract void ResetWellType();

        public abstract int GetNumberDataSetSamples();

        public abstract int GetNumberKineticMeasurements(int row, int column);

        public abstract string GetDataCopyAsText();

        /// <summary>
        /// HasData follows the presence of external data. Passing null therefore clears HasData
        /// and, through its setter, raises the section-modified event.
        /// </summary>
        public void SetExternalData(IExternalData externalData)
        {
            _externalData = externalData;
            HasData = _externalData != null;
        }

        public virtual IExternalData GetExternalData()
        {
            return _externalData;
        }

        public string DefaultExternalDataId
        {
            get
            {
                // Only reader settings that implement the version 3 interface can name a default
                // external data id; for other settings the result is null.
                IReaderSettingBaseVersion3 settings = CurrentReaderSettings as IReaderSettingBaseVersion3;
                return settings != null ? settings.DefaultExternalDataId() : null;
            }
        }

        public string GetParametersForExternalOperation(string operationId)
        {
            // An empty or null operation id yields an empty string without consulting the
            // settings.
            if (String.IsNullOrEmpty(operationId))
                return string.Empty;
            IReaderSettingBaseVersion3 settings = CurrentReaderSettings as IReaderSettingBaseVersion3;
            return settings != null ? settings.GetParametersForExternalOperation(operationId) : string.Empty;
        }

        public override void ResetExternalSettingsAreDirty()
        {
            // The dirty flag lives on the external control of the first main well. Without such a
            // control there is nothing to reset.
            if (ExternalDataControl != null)
                ExternalDataControl.IsDirty = false;
        }

        public override void CheckIfExternalSettingsAreDirty()
        {
            // Raises the section-modified event only when an external control exists and reports
            // unsaved changes.
            if (ExternalDataControl != null && ExternalDataControl.IsDirty)
                RaiseSectionModifiedEvent(this, new EventArgs());
        }

        public void SetParametersForExternalOperation(string operationId, string operationParameters)
        {
            IReaderSettingBaseVersion3 settings = CurrentReaderSettings as IReaderSettingBaseVersion3;
            // Settings without the version 3 interface ignore the call, and no modified event is
            // raised in that case.
            if (settings != null)
            {
                settings.SetParametersForExternalOperation(operationId, operationParameters);
                RaiseSectionModifiedEvent(this, new EventArgs());
            }
        }

        public IExternalDataControl ExternalDataControl
        {
            get
            {
                GraphMembraneVM graphMembrane = null;
                // Only the first main well is inspected, and ElementAt throws when there are no
                // main wells. A control is returned only when that well is a membrane graph that
                // carries one.
                WellControlViewModel firstControl = GetMainWellViewModels().ElementAt(0);
                if (firstControl != null)
                {
                    graphMembrane = firstControl as GraphMembraneVM;
                }
                return (graphMembrane == null || graphMembrane.MembraneDataControl == null) ? null : graphMembrane.MembraneDataControl;
            }
        }

        public void GetExternalProperties()
        {
            // Copies the control's serialized settings into the reader settings under the
            // control's id. SetExternalProperties copies in the opposite direction.
            IExternalDataControl control = ExternalDataControl;
            if (control != null)
                SetParametersForExternalOperation(control.ControlUniqueID, control.SerializedSettings);
        }

        public void SetExternalProperties()
        {
            IExternalDataControl control = ExternalDataControl;
            if (control != null)
                control.SerializedSettings = GetParametersForExternalOperation(control.ControlUniqueID);
        }

        /// <summary>
        /// Override in derived class if you shall be able to append data.
        /// </summary>
        /// <returns></returns>
        public virtual bool HasExternalData()
        {
            return false;
        }

        public bool IsAcquiringData
        {
            get { return IsReading; }
        }

        public IExternalDataReadArgs GetExternalDataReadArgs()
        {
            // Read arguments exist only when the external control can report a selection.
            // Otherwise the result is null.
            ISelectionProvider control = ExternalDataControl as ISelectionProvider;
            if (control != null)
            {
                return new ExternalDataReadArgs(control.GetSelectedRegion(), control.GetSizeOfUnselectedArea());
            }
            return null;
        }

        public void SetReadTemperatureWithOutHavingAMeasuredWell(float temperature)
        {
        }

        public virtual void SubscribeReaderEvents()
        {
            // Pairs with UnsubscribeReaderEvents; OnReadCompleted unsubscribes at the end of a
            // read. Subscribing twice without unsubscribing registers each handler twice, so every
            // data set would be pushed twice.
            DocumentController.ReadController.ReaderStarted += ReadControllerReaderStarted;
            DocumentController.ReadController.DataReady += ReadControllerDataReady;
            DocumentController.ReadController.ReaderStopped += ReadControllerReaderStopped;
        }

        public virtual void UnsubscribeReaderEvents()
        {
            DocumentController.ReadController.ReaderStarted -= ReadControllerReaderStarted;
            DocumentController.ReadController.DataReady -= ReadControllerDataReady;
            DocumentController.ReadController.ReaderStopped -= ReadControllerReaderStopped;
        }

        #region Wells

        /// <summary>
        /// Initializes the well.
        /// Create the WellControlViewModels based on the type, and for graphing initialize the datapoint.
        /// </summary>
        /// <param name="wellViewModels"></param>
        /// <param name="wellType"></param>
        /// <param name="dataDisplayMode">
        /// Is the data currently displayed in the wells raw or reduced?
        /// </param>
        protected virtual void InitializeWells(IEnumerable<WellControlViewModel> wellViewModels, WellTypes wellType, DataDisplayMode dataDisplayMode)
        {
            // Clears every given well and resets it for the requested well type. Wells of a type
            // the switch does not handle, such as membrane, are only cleared.
            foreach (WellControlViewModel wellVM in wellViewModels)
            {
                wellVM.Clear();
                // The row label and column label are concatenated into the well name, which graph
                // wells use as the prefix of their trace names.
                string rowLabel = GetRowLabel(wellVM.RowNumber);
                string colLabel = GetColumnLabel(wellVM.ColumnNumber);
                string wellName = rowLabel + colLabel;

                switch (wellType)
                {
                    case WellTypes.TextWell:
                        // The as-casts assume the well view models already match the requested
                        // type; a mismatch leaves a null reference that the next line
                        // dereferences.
                        TextWellVM textWell = wellVM as TextWellVM;
                        textWell.LabelData = string.Empty;
                        break;

                    case WellTypes.GraphWell:
                        GraphWellVM graphWell = wellVM as GraphWellVM;
                        InitializeGraphWell(wellName, graphWell, true);
                        graphWell.LabelData = string.Empty;
                        break;

                    case WellTypes.ColorRampWell:
                        WellPointsVM wellPointsVM = wellVM as WellPointsVM;
                        wellPointsVM.ClearData();

                        // Raw well scan wells keep the reader's scan density. Reduced wells use
                        // that density only for a well scan shown as a plot and use 1 otherwise,
                        // which gives a single colour point per well.
                        if (dataDisplayMode == DataDisplayMode.Raw)
                        {
                            wellPointsVM.Density = WellScanDensity;
                        }
                        else
                        {
                            if (CurrentReaderSettings.ReadType == ReadType.WellScan && CurrentDisplayOptions.ReducedDataOptions.SelectedDisplayMode == ReducedDisplayMode.Plot)  // upsampled
                            {
                                wellPointsVM.Density = WellScanDensity;
                            }
                            else
                            {
                                wellPointsVM.Density = 1;
                            }
                        }
                        wellPointsVM.LabelData = string.Empty;
                        break;
                }

                // Wells show S and P values when the read mode is fluorescence polarization or
                // when the reader settings report a dual read type.
                var rdr = CurrentReaderSettings as INonMaxlineReaderSetting;
                bool rdrHasS_P = rdr != null && rdr.IsDualReadType;
                wellVM.HasSandPvalues = IsReadModeFluorescencePolarization | rdrHasS_P;
            }
        }

        #endregion

        #region Data Handling
        /// <summary>
        /// Push All Data To MainView
        /// </summary>
        protected internal virtual void PushAllDataToMainView(bool refreshReducedData)
        {
            // Both ranges are reset before the HasData check, so a section without data still ends
            // up with the default raw range 0 to 1 and an empty reduced range.
            ResetYAxisRawDataRange();
            ResetYAxisReducedDataRange();
            if (!HasData)
            {
                return;
            }
            // Refreshing recomputes the reduced strings and the display limits. It needs
            // mRefreshedReducedData to be allocated already.
            if (refreshReducedData)
            {
                RefreshReducedData();
            }
            // The wells are cleared before the raw range is recomputed and the data is pushed
            // again, so values from the previous display mode do not remain.
            ClearMainView();
            UpdateYAxisRawDataRange();
            if (CurrentDisplayOptions.IsRawDataSelected)
            {
                PushRawDataToViewModels(GetMainWellViewModels());
            }
            else
            {
                PushReducedDataToViewModels(GetMainWellViewModels());
            }
        }

        /// <summary>
        /// Matches by template id: this section is returned only when its template has the same id
        /// as the given one, otherwise null.
        /// </summary>
        public virtual PlateOrCuvetteSetSection GetTemplateSection(TemplatePlate inTemplatePlate)
        {
            if (TemplatePlate.Id == inTemplatePlate.Id)
            {
                return this;
            }
            return null;
        }

        private void RemovePlateExternalData()
        {
            // Without attached external data there is nothing to remove.
            if (GetExternalData() == null)
                return;
            // HasData is cleared first. Because the external data is null afterwards, the
            // following DisconnectExternalData returns at once, and the final
            // DisconnectExternalViewModel does the clearing of the membrane view.
            SetExternalData(null);
            DisconnectExternalData();
            // When the reader settings expose data operations, the plate's stored external data is
            // deleted through them, identified by the plate info.
            IReaderDataOperations dataOperations = ReaderSettingsDerivedExtensions.GetReaderDataOperationsInterface(mReaderSettings);
            if (dataOperations != null)
                dataOperations.DeletePlateEvent(GetPlateInfo(), false);
            DisconnectExternalViewModel();
        }

        public virtual void SetCurrentReaderSettings(ReaderSettingsBase value, bool isCheckRecalculateNeeded)
        {
            // External data belongs to the old settings, so it is dropped before the switch. The
            // section then has no data until a new read.
            RemovePlateExternalData();
            ReaderSettingsBase oldSettings = mReaderSettings;
            mReaderSettings = value;
            HasData = false;
            HasReducedData = false;

            IEnumerable<Group> groupBlankUpdateList = null;
            IEnumerable<Group> templateSamplesGroupList = null;
            // The group lists are collected before OnSetCurrentReaderSettings runs, so they come
            // from the template as it stands before derived classes react to the new settings.
            if (isCheckRecalculateNeeded)
            {
                groupBlankUpdateList = GetGroupBlankUpdateList();
                templateSamplesGroupList = GetTemplateSamplesGroupList();
            }

            // Derived classes adapt their model and wells here. Accessor dictionaries are
            // refreshed only afterwards, so they reflect the new settings.
            OnSetCurrentReaderSettings(oldSettings);
            AccessorDictionaryHelper.UpdateSMPAccessors();

            if (isCheckRecalculateNeeded)
            {
                if (groupBlankUpdateList != null)
                {
                    UpdateInvalidatedGroups(groupBlankUpdateList);
                }
                if (templateSamplesGroupList != null)
                {
                    UpdateSamplesInGroup(templateSamplesGroupList);
                }

                // oldSettings is dereferenced here, so a recalculation check requires that
                // settings were already set before. Example: 8 x 12 to 8 x 12 counts as the same
                // size; 8 x 12 to 16 x 24 does not.
                bool isSamePlateSize = oldSettings.PlateNumberOfRows == mReaderSettings.PlateNumberOfRows && oldSettings.PlateNumberOfColumns == mReaderSettings.PlateNumberOfColumns;
                if (isSamePlateSize)
                {
                    // With an unchanged plate size the section's own calculator runs first and
                    // then the whole document is calculated. With a changed size only the document
                    // calculation runs.
                    CalculatePlateOrCuvetteSetSection();
                    DocumentController.Calculate(true);
                }
                else
                {
                    DocumentController.Calculate(true);
                }
            }

            // Lets an attached view drop state that depended on the old settings. Without a view
            // this step is skipped.
            if (PlateOrCuvetteSetUI != null)
            {
                PlateOrCuvetteSetUI.ResetStateForNewSettings();
            }
            RaiseSectionModifiedEvent(this, null);
            OnPropertyChanged("CurrentReaderSettings");
        }

        protected virtual void CalculatePlateOrCuvetteSetSection()
        {
            // ModelPlateOrCuvetteSetSection must also implement ICalculator, or the cast throws.
            // The base property returns null, so a derived override is required.
            ParentExperiment.ParentDocument.Calculate((ICalculator)ModelPlateOrCuvetteSetSection);
        }

        private DoubleRange ApplyStepsToValueRange(double minDataValue, double maxDataValue)
        {
            if (IsReading)
            {
                // While reading, the lower bound is clamped to at most 0 and the upper bound is
                // raised to the next step of the reader's display scale. Example: data 0.3..1.7
                // with scale {0, 0.5, 1, 2, 4} gives 0..2. After a read the data range is used
                // unchanged.
                double minValue = minDataValue < 0 ? minDataValue : 0;
                return new DoubleRange(minValue, GetNextMaxYValue(maxDataValue));
            }
            return new DoubleRange(minDataValue, maxDataValue);
        }

        public virtual IEnumerable<Group> GetGroupBlankUpdateList()
        {
            Collection<Group> groupList = new Collection<Group>();
            TemplatePlate templatePlate = TemplatePlate;
            if (templatePlate != null)
            {
                foreach (KeyValuePair<Sample, RowColumnCollection> plateSample in templatePlate.PlateSamples)
                {
                    // Only groups that contain a group-blank sample are collected. Contains
                    // removes duplicates, and groups keep the order of their first appearance.
                    if (plateSample.Key.IsGroupBlank)
                    {
                        Group group = plateSample.Key.Group;
                        if (!groupList.Contains(group))
                            groupList.Add(group);
                    }
                }
            }
            return groupList;
        }

        public virtual IEnumerable<Group> GetTemplateSamplesGroupList()
        {
            Collection<Group> groupList = new Collection<Group>();
            TemplatePlate templatePlate = TemplatePlate;
            if (templatePlate != null)
            {
                foreach (KeyValuePair<Sample, RowColumnCollection> plateSample in templatePlate.PlateSamples)
                {
                    // Collects every distinct group that has a sample on the template, whether or
                    // not it has a blank.
                    Group group = plateSample.Key.Group;
                    if (!groupList.Contains(group))
                        groupList.Add(group);
                }
            }
            return groupList;
        }

        public virtual void SubscribeToReadEvents(EventHandler readStartEventHandler, EventHandler readStopEventHandler)
        {
            // Null handlers are skipped, so callers may pass only a start or only a stop handler.
            if (readStartEventHandler != null)
            {
                PlateReadStarted += readStartEventHandler;
            }
            if (readStopEventHandler != null)
            {
                PlateReadCompleted += readStopEventHandler;
            }
        }

        public virtual void UnsubscribeFromReadEvents(EventHandler readStartEventHandler, EventHandler readStopEventHandler)
        {
            if (readStartEventHandler != null)
            {
                PlateReadStarted -= readStartEventHandler;
            }
            if (readStopEventHandler != null)
            {
                PlateReadCompleted -= readStopEventHandler;
            }
        }

        /// <summary>
        /// The base 3D graph sources return null; derived sections that support the 3D graph
        /// override them.
        /// </summary>
        public virtual float[] GetRowsCollection()
        {
            return null;
        }

        public virtual float[] GetColumnsCollection()
        {
            return null;
        }

        public virtual string[] GetRowLabels()
        {
            return null;
        }

        public virtual string[] GetColumnLabels()
        {
            return null;
        }

        public virtual float[] GetValuesCollection()
        {
            return null;
        }

        /// <summary>
        /// The base returns null, but many methods here dereference this model (measurements,
        /// blanks, well scan), so derived classes must override it.
        /// </summary>
        public virtual ISampleContainer SampleContainerModel
        {
            get { return null; }
        }

        /// <summary>
        /// The base returns null. Calculation, reduced values, read start time and unread-data
        /// erasing all call it, so derived classes must supply it.
        /// </summary>
        public virtual IPlateOrCuvetteDataAccess ModelPlateOrCuvetteSetSection
        {
            get { return null; }
        }

        /// <summary>
        /// It pushes Raw data to the models.
        /// </summary>
        /// <param name="wells"></param>
        protected void PushRawDataToViewModels(Collection<WellControlViewModel> wells)
        {
            // The well type follows the read type: membrane data goes through the external
            // display, endpoint data becomes text, kinetic data becomes traces, and well scan data
            // becomes colour points.
            switch (InstrumentSettingsWellType)
            {
                case SMPWellType.Membrane:
                    DisplayExternalInViewModels(this);
                    break;
                case SMPWellType.EndpointWell:
                    PushEndpointDataToViewModels(wells);
                    break;

                case SMPWellType.KineticWell:
                    foreach (WellControlViewModel wellVM in wells)
                    {
                        // Each kinetic well is replayed point by point up to the number of points
                        // read in that well, for all spectral samples from index 0.
                        int numPointsRead = GetNumberPointsRead(wellVM.RowNumber, wellVM.ColumnNumber);

                        for (int timeIndex = 0; timeIndex < numPointsRead; timeIndex++)
                        {
                            PushKineticDataToEachWellViewModel(timeIndex, 0, GetNumSpectralSamples(), wellVM);
                        }
                    }
                    // A pushed value outside the current raw range sets YAxisRangeNeedsUpdate
                    // through GetMeasurementYValue. The range is then recomputed over all data
                    // before autoscaling.
                    if (YAxisRangeNeedsUpdate)
                    {
                        UpdateYAxisRawDataRange();
                    }
                    AutoscaleData(wells, true);
                    break;

                case SMPWellType.WellScanWell:
                    PushWellScanDataToViewModels(wells, 0);
                    AutoscaleData(wells, true);
                    break;
            }
            // Reduced numbers go to the well labels only, not to the main data, because
            // isOnMainLabel is false.
            PushReducedNumberToViewModels(wells, false);
        }

        /// <summary>
        /// Gets called by the microtiter plate's custom classes.
        /// Push the end point raw data to the models.
        /// </summary>
        /// <param name="wells"></param>
        public void PushEndpointDataToViewModels(Collection<WellControlViewModel> wells)
        {
            foreach (WellControlViewModel wellVM in wells)
            {
                // Wells without data keep their current text and tooltips.
                if (!GetHasData(wellVM.RowNumber, wellVM.ColumnNumber))
                {
                    continue;
                }
                // The wells must be text wells; the as-cast result is used without a null check.
                TextWellVM textWell = wellVM as TextWellVM;

                DataAndToolTip endpointData = GetEndpointDataAndToolTip(wellVM.RowNumber, wellVM.ColumnNumber);
                // tool tip messages are in the form:
                // Lm1 S: 1.539
                // Lm1 P: 0.006
                foreach (KeyValuePair<string, string> keyValuePair in endpointData.GetToolTipDictionary())
                {
                    textWell.SetToolTipData(keyValuePair.Key, keyValuePair.Value);
                }

                // The main text is set after the tooltips, from the same combined value built by
                // GetEndpointDataAndToolTip.
                textWell.Data = endpointData.Data;
            }
        }


        private void AddReducedDataTrace(GraphWellVM graphWellVM)
        {
            //remove all reduced traces
            var reducedTraces = graphWellVM.Traces.Where(traceVM => traceVM.Name.Contains(Resources.ReducedDataTraceName)).Select(traceVM => traceVM.Name).ToArray();
            // Every trace whose name contains the reduced trace name is deleted. That covers all
            // numbered segments from earlier calls.
            foreach (var traceName in reducedTraces)
            {
                graphWellVM.DeleteTrace(traceName);
            }

            //On Reading Mode
            double[] yValues = null;
            // Counts the reduced trace segments. Each segment is named with the reduced trace name
            // plus this counter, so names stay unique within one well.
            int reductedarraycount = 0;
            // The trace is visible only when reduced data is the selected display type.
            var traceVm = new TraceVM { Name = Resources.ReducedDataTraceName + reductedarraycount, Color = Colors.Black, ShowSymbols = true, IsVisible = CurrentDisplayOptions.IsReducedDataSelected };

            // While reading, the first segment goes onto the graph at once without symbols, and
            // the reduced range is taken from the reduction settings instead of from values.
            if (IsReading)
            {
                traceVm.ShowSymbols = false;
                graphWellVM.AddTrace(traceVm);
                UpdateYAxisReducedDataRange(yValues);
            }

            List<TraceVM> traceList = new List<TraceVM>();
            yValues = GetWavelengthCombinationReduced((ushort)graphWellVM.RowNumber, (ushort)graphWellVM.ColumnNumber);
            // Masked wells do not widen the reduced y range but still get their trace.
            if (!graphWellVM.IsMasked)
            {
                UpdateYAxisReducedDataRange(yValues);
            }


            // One point per kinetic or spectral index. The x value is a time, or a wavelength for
            // spectrum reads, taken from GetMeasurementXValue.
            for (int kineticNum = 0; kineticNum < yValues.Length; kineticNum++)
            {
                double xValue = GetMeasurementXValue((ushort)graphWellVM.RowNumber, (ushort)graphWellVM.ColumnNumber, (ushort)kineticNum, 0);
                double yValue = yValues[kineticNum];

                // Equals treats every NaN as equal to NaN, so this branch catches all NaN values.
                // Only NaNs marked as below or above a limit split the trace. Example: {0.1, 0.2,
                // limit NaN, 0.4, other NaN, 0.5} gives segment 0 with two points and segment 1
                // with 0.4 and 0.5.
                if (yValue.Equals(double.NaN))
                {
                    if (NaNUtility.ReasonForNaNConversionUtility.IsLimitMinusNaN(yValue) || NaNUtility.ReasonForNaNConversionUtility.IsLimitplusNaN(yValue))
                    {
                        if (traceVm.GetPointsCount() > 0)
                        {
                            traceList.Add(traceVm);
                            ++reductedarraycount;
                            traceVm = new TraceVM { Name = Resources.ReducedDataTraceName + reductedarraycount, Color = Colors.Black, ShowSymbols = true, IsVisible = CurrentDisplayOptions.IsReducedDataSelected };
                        }
                    }
                    continue;
                }
                else if (double.IsInfinity(yValue))
                {
                    // Infinite values are dropped without splitting the trace.
                    continue;
                }
                traceVm.AddPoint(new Point(xValue, yValue));
            }

            // The last segment is kept when it has points, or when no segment was collected at
            // all. A well without valid values therefore still gets one empty trace.
            if (traceVm.GetPointsCount() > 0 || traceList.Count == 0)
            {
                traceList.Add(traceVm);
            }

            foreach (TraceVM trace in traceList)
            {
                // Empty segments have symbols switched off so nothing is drawn for them.
                if (trace.GetPointsCount() == 0)
                {
                    trace.ShowSymbols = false;
                }
                graphWellVM.AddTrace(trace);
            }
        }

        public double GetMeasurementXValue(ushort rowIndex, ushort colIndex, ushort kineticIndex, ushort spectralIndex)
        {
            // Spectrum reads plot against the wavelength of the index. All other read types plot
            // against the measured time.
            switch (CurrentReaderSettings.ReadType)
            {
                case ReadType.Spectrum:
                    return GetSpectrumMeasurementWavelength(kineticIndex);
            }
            return GetMeasurementTime(rowIndex, colIndex, kineticIndex, spectralIndex);
        }

        public double GetMeasurementTime(ushort rowIndex, ushort colIndex, ushort kineticIndex, ushort spectralIndex)
        {
            // The time comes from the measurement stored in the sample container model at the
            // given kinetic and spectral index.
            return SampleContainerModel.GetMeasurement(rowIndex, colIndex, kineticIndex, spectralIndex).mTime;
        }
        /// <summary>
        /// Resets Y- Axis limits for raw Data
        /// </summary>
        public void ResetYAxisRawDataRange()
        {
            // Raw range default: 0 to 1, so the axis is never degenerate before data arrives.
            YMinRawDataValue = 0;
            YMaxRawDataValue = 1; // A valid non-zero range
        }
        /// <summary>
        /// Resets Y- Axis limits for reduced Data
        /// </summary>
        public void ResetYAxisReducedDataRange()
        {
            // These are sentinels: MaxValue as minimum and MinValue as maximum mean that no
            // reduced value has been recorded. The first real value replaces both through Math.Min
            // and Math.Max.
            YMinReducedDataValue = double.MaxValue;
            YMaxReducedDataValue = double.MinValue;
        }

        /// <summary>
        /// Gets the axis ranges that have been resolved for the current reader settings and the values that will be displayed.
        /// </summary>
        /// <param name="minValue">Minimum value</param>
        /// <param name="maxValue">Maximum value</param> 
        public virtual void GetYAxisRawDataRange(out double minValue, out double maxValue)
        {
            // The lower bound never lies above 0. Example: a stored minimum of 0.2 gives 0, while
            // -0.5 stays -0.5.
            minValue = Math.Min(0, YMinRawDataValue);
            maxValue = YMaxRawDataValue;
        }
        /// <summary>
        /// Returns reduced value range data
        /// </summary>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        public virtual void GetYAxisReducedDataRange(out double minValue, out double maxValue)
        {
            // Turns the sentinels into 0 and 1 and clamps the minimum to at most 0. Example:
            // stored -0.1..0.8 gives -0.1..0.8, and an untouched pair gives 0..1.
            minValue = YMinReducedDataValue == double.MaxValue ? 0 : Math.Min(0, YMinReducedDataValue);
            maxValue = YMaxReducedDataValue == double.MinValue ? 1 : YMaxReducedDataValue;
        }

        // Abstract methods that should be defined in the derived classes
        public abstract DoubleRange GetValueRangeForAllData();

        public virtual void UpdateYAxisRawDataRange()
        {
            // The derived class supplies the range of all raw data. A NaN at either end resets the
            // axis to its 0..1 default instead.
            DoubleRange data = GetValueRangeForAllData();
            bool doubleNotNaN = !Double.IsNaN(data.mMin) && !Double.IsNaN(data.mMax);
            if (doubleNotNaN)
            {
                // Applies the while-reading stepping of ApplyStepsToValueRange before storing the
                // bounds.
                DoubleRange updatedRange = ApplyStepsToValueRange(data.mMin, data.mMax);
                YMinRawDataValue = updatedRange.mMin;
                YMaxRawDataValue = updatedRange.mMax;
            }
            else
            {
                ResetYAxisRawDataRange();
            }
            // Cleared after every recomputation, so values pushed later can set it again when they
            // fall outside the new range.
            YAxisRangeNeedsUpdate = false;
        }

        /// <summary>
        /// Updates the Y-axis range for reduced data
        /// </summary>
        /// <param name="yValues">can be null only while reading</param>
        public void UpdateYAxisReducedDataRange(double[] yValues)
        {
            // While reading, the reduced range is fixed to the reduction settings' measurement
            // limits and yValues is not read. Otherwise yValues must not be null.
            if (IsReading)
            {
                YMinReducedDataValue = ReductionSettings.MinMeasurement;
                YMaxReducedDataValue = ReductionSettings.MaxMeasurement;
            }
            else
            {
                // NaN and infinite values are ignored. If nothing valid remains, the stored range
                // stays as it was.
                IEnumerable<double> validValues = yValues.Where(value => !double.IsNaN(value) && !double.IsInfinity(value));
                if (validValues.Count() > 0)
                {
                    // Widens the range and never narrows it. Example: after reset, {0.2, 0.8}
                    // gives 0.2..0.8, and a further {-0.1, 0.5} gives -0.1..0.8.
                    YMinReducedDataValue = Math.Min(validValues.Min(), YMinReducedDataValue);
                    YMaxReducedDataValue = Math.Max(validValues.Max(), YMaxReducedDataValue);
                }
            }
        }

        public abstract void GetXAxisRange(out double minValue, out double maxValue);

        public void AutoscaleData(Collection<WellControlViewModel> wells, bool isRaw)
        {
            double yMin, yMax;
            // Chooses the raw or the reduced y range. Both have already been adjusted to include
            // 0.
            if (isRaw)
            {
                GetYAxisRawDataRange(out yMin, out yMax);
            }
            else
            {
                GetYAxisReducedDataRange(out yMin, out yMax);
            }

            // Kinetic graph wells also get the x range. Well scan wells take only the y range for
            // their colour scale. Endpoint and membrane wells are left as they are.
            if (InstrumentSettingsWellType == SMPWellType.KineticWell)
            {
                double xMin, xMax;
                GetXAxisRange(out xMin, out xMax);
                SetDataRangeOnGraphWells(xMin, xMax, yMin, yMax, wells);
            }
            else if (InstrumentSettingsWellType == SMPWellType.WellScanWell)
            {
                foreach (WellControlViewModel wellVM in wells)
                {
                    WellPointsVM wellPoints = wellVM as WellPointsVM;
                    if (wellPoints != null)
                    {
                        wellPoints.SetDataRange(yMin, yMax);
                    }
                }
            }
        }

        public void SetRawDataRangeOnKineticGraphWell(Collection<WellControlViewModel> wells)
        {
            // Every well must be a graph well; the as-cast result is used without a null check.
            GraphWellVM graphWellVM = null;
            double xMin, xMax;
            GetXAxisRange(out xMin, out xMax);
            double yMin, yMax;
            GetYAxisRawDataRange(out yMin, out yMax);
            foreach (WellControlViewModel wellVM in wells)
            {
                graphWellVM = wellVM as GraphWellVM;
                graphWellVM.SetDataRange(xMin, xMax, yMin, yMax);
            }
        }

        public void SetRawDataRangeOnWellScanWell(Collection<WellControlViewModel> wells)
        {
            double yMin, yMax;
            GetYAxisRawDataRange(out yMin, out yMax);
            foreach (WellControlViewModel wellVM in wells)
            {
                WellPointsVM wellPoints = wellVM as WellPointsVM;
                if (wellPoints != null)
                {
                    wellPoints.SetDataRange(yMin, yMax);
                }
            }
        }

        /// <summary>
        /// SetDataRangeOnGraphWells
        /// </summary>
        /// <param name="minXValue"></param>
        /// <param name="maxXValue"></param>
        /// <param name="minYValue"></param>
        /// <param name="maxYValue"></param>
        /// <param name="wells"></param>
        public static void SetDataRangeOnGraphWells(double minXValue, double maxXValue, double minYValue, double maxYValue, Collection<WellControlViewModel> wells)
        {
            // Requires graph wells. Any other well type gives a null reference from the as-cast.
            foreach (WellControlViewModel wellVM in wells)
            {
                GraphWellVM graphWell = wellVM as GraphWellVM;
                graphWell.SetDataRange(minXValue, maxXValue, minYValue, maxYValue);
            }
        }

        public void GetWellScanPosition(int pointindex, out int xPosition, out int yPosition)
        {
            // The reader settings translate a point index into a grid position inside the well.
            CurrentReaderSettings.GetPositionInformationForWellScanPoint(pointindex, out xPosition, out yPosition);
        }
        #endregion // data handling

        #region IDispose methods

        /// <summary>
        /// The base class is disposed first, then the section's own cleanup runs once.
        /// SuppressFinalize is called even though no finalizer is shown here.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly")]
        public override void Dispose()
        {
            base.Dispose();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Repeated calls skip the cleanup. The flag is set in every case.
            if (!disposed)
            {
                if (disposing)
                {
                    // Handlers come off the read controller before external data and view
                    // references are dropped, so late reader events cannot reach a section that is
                    // half torn down.
                    UnsubscribeEvents();
                    DisconnectExternalData();
                    PlateOrCuvetteSetUI = null;
                    mParentExperiment = null;
                }
            }
            disposed = true;
        }

        protected void PublishNewPlateNameForExternalData(string newName)
        {
            // Renaming only republishes the external view when external data is attached.
            if (GetExternalData() == null)
                return;
            // Name is set before the display is rebuilt, so the rebuilt plate info carries the new
            // name.
            Name = newName;
            DisplayExternalInViewModels(this);
        }

        protected void DisconnectExternalData()
        {
            // Only clears the membrane view when external data is still attached.
            // RemovePlateExternalData calls DisconnectExternalViewModel directly for that reason.
            if (GetExternalData() == null)
                return;
            DisconnectExternalViewModel();
        }

        private void DisconnectExternalViewModel()
        {
            // Only the first main well is examined. A membrane graph there gets its data cleared
            // by passing null; other well types are left alone.
            GraphMembraneVM graphWellVM = GetMainWellViewModels().ElementAt(0) as GraphMembraneVM;
            if (graphWellVM != null)
                graphWellVM.UpdateData(null);
        }

        private void UnsubscribeEvents()
        {
            DocumentController.ReadController.ReaderStarted -= ReadControllerReaderStarted;
            DocumentController.ReadController.DataReady -= ReadControllerDataReady;
            DocumentController.ReadController.ReaderStopped -= ReadControllerReaderStopped;
            // Passes the section's own event delegates as handlers to remove, so the handlers that
            // are currently attached are unsubscribed from the events.
            UnsubscribeFromReadEvents(PlateReadStarted, PlateReadCompleted);
        }
        #endregion // IDispose methods
        #region TransferInterfaceImplementation


        public IPlateInfo GetPlateInfo()
        {
            // Any exception while gathering the info is logged and turned into a null result.
            // Callers such as GetReaderSettingsPane and DisplayExternalInViewModels pass that null
            // on.
            try
            {
                string appImageFolder;
                // Without the GxP menu the images go to the data file's folder, or to the
                // temporary folder when no folder can be derived. With the menu they go to an
                // Images subfolder of the versioned application data folder under the user's
                // documents folder.
                if (!DocumentController.GetGxpPlugin().HasGxPMenu)
                    appImageFolder = Path.GetDirectoryName(mParentExperiment.ParentDocument.DataFileName) ?? SMPConstants.GetSmpApplicationTempFolder();
                else
                    appImageFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                        SMPConstants.GetSmpApplicationDataSubfolderWithVersion + @"\Images");

                // DocumentPath carries the image folder chosen above, not the document file's own
                // path.
                PlateInfo info = new PlateInfo
                {
                    DocumentName = mParentExperiment.ParentDocument.Name,
                    DocumentPath = appImageFolder,
                    ExperimentID = mParentExperiment.UniqueID,
                    ExperimentName = ParentExperiment.Name,
                    PlateName = Name,
                    PlateID = UniqueID,
                    PlateHasData = HasData
                };
                return info;
            }
            catch (Exception e)
            {
                SmpLogger.Error(e.Message);
                return null;
            }
        }

        internal PlateInfo GetModifyablePlateInfo()
        {
            // Returns null when GetPlateInfo failed.
            return GetPlateInfo() as PlateInfo;
        }

        public object GetReaderSettingsPane()
        {
            // Imported settings only trigger a notice; the settings pane is still requested
            // afterwards.
            if (CurrentReaderSettings is SoftMaxPro.Import.ReaderSettings.ImportedPlateDataSettings)
            {
                DocumentController.User.NotifyOrConfirm(new NotificationParameters(ConfirmationOption.Ok, Resources.ImportedSettingsNotCompatibleMessage));
            }
            // The wrapper is kept so UpdateSettings can later read the edited settings.
            // CancelSettingsEdit discards it.
            mReaderSettingsUIWrapper = DocumentController.Reader.GetReaderSettingsPane(CurrentReaderSettings, GetPlateInfo());
            return mReaderSettingsUIWrapper == null ? null : mReaderSettingsUIWrapper.GetSettingsWindow();
        }

        public void UpdateSettings()
        {
            // Settings cannot change during a read. The user is told so, and the edit wrapper is
            // left in place.
            if (IsReading)
            {
                SmpLogger.Trace(TraceEventId.PlateSectionViewController, "[Plate/Cuvette] ReaderSettings cannot be updated - plate is being read.", string.Empty);
                NotificationParameters notificationParameters = new NotificationParameters(ConfirmationOption.Ok);
                notificationParameters.MessageKey = "UpdateSettingsOnReadMessage";
                DocumentController.User.NotifyOrConfirm(notificationParameters);
                return;
            }
            // Without an open settings editor there is nothing to apply, and no audit entry is
            // written.
            if (ReaderSettingsUIWrapper == null)
            {
                return;
            }
            var updatedSettings = ReaderSettingsUIWrapper.GetEditedSettings();
            // Unchanged settings are not re-applied. The wrapper is still cleared and the audit
            // entry still written below.
            if (updatedSettings.Equals(CurrentReaderSettings) == false)
            {
                // Derived classes may ask the user to confirm. Only after confirmation are the new
                // settings applied with a recalculation, and the read controller told about the
                // configuration change.
                bool suspendReadyForRead = IsSettingsModificationsConfirmed();
                if (suspendReadyForRead)
                {
                    SetCurrentReaderSettings(updatedSettings, true);
                    DocumentController.ReadController.SetReaderConfigurationChange();
                }
            }
            ReaderSettingsUIWrapper = null;
            SmpLogger.Trace(TraceEventId.PlateSectionViewController, "[Plate/Cuvette] ReaderSettings updated.", string.Empty);

            // Records the settings that are current after the edit, whether or not they changed.
            InstrumentSettingAuditTrail();
        }

        public virtual void ConfigureExternalMeasurements()
        {

        }


        public void InstrumentSettingAuditTrail()
        {
            AuditLog.Audit(new InstrumentSettingsChangedAuditMessage(AuditObjectIdentifier, this, (CurrentReaderSettings.GetSettingsParameters())));
        }

        public void CancelSettingsEdit()
        {
            // Dropping the wrapper makes a later UpdateSettings call return without applying
            // anything.
            ReaderSettingsUIWrapper = null;
        }

        public void Reduction()
        {
            // Opens the reduction dialog through EditReductionSettings. The result comes back
            // through SetEditedReductionSettings.
            EditReductionSettings();
        }

        public void ResetReducedDataArray()
        {
            // Allocates NumberOfRows arrays of NumberOfColumns null strings, for example 8 arrays
            // of 12 for an 8 x 12 plate. It must run again whenever the plate size changes,
            // because RefreshReducedData indexes by well row and column.
            mRefreshedReducedData = new string[NumberOfRows][];
            for (int rowIndex = 0; rowIndex < NumberOfRows; rowIndex++)
            {
                mRefreshedReducedData[rowIndex] = new string[NumberOfColumns];
            }
        }

        public string[][] GetReducedDataArray()
        {
            // Returns the array itself, so changes by the caller affect this section's cached
            // reduced values.
            return mRefreshedReducedData;
        }

        public ReductionViewModelInitializationParameters GetReductionViewModelInitializationParameters()
        {
            // Gathers the facts the reduction dialog and the legends need: blanks, wavelengths,
            // read type, timing, path check, spectrum range and measurement unit.
            ReductionViewModelInitializationParameters reductionViewModelInitializationParameters = new ReductionViewModelInitializationParameters(mReaderSettings.GetReaderDictionary());
            // Without a template both blank flags keep their defaults.
            if (TemplatePlate != null)
            {
                reductionViewModelInitializationParameters.DoesPlateBlankExist = TemplatePlate.PlateBlanks.Count > 0;
                reductionViewModelInitializationParameters.DoesGroupBlankExist = TemplatePlate.AssignedSamplesGroupsHaveGroupBlanks;
            }
            reductionViewModelInitializationParameters.NumberOfWavelengths = CurrentReaderSettings.NumberOfSpectralSamples;
            reductionViewModelInitializationParameters.IsPreReadUsed = CurrentReaderSettings.IsPreReadUsed;
            reductionViewModelInitializationParameters.ReadType = CurrentReaderSettings.ReadType;
            reductionViewModelInitializationParameters.NumberOfKineticReads = GetNumberDataSetSamples();
            reductionViewModelInitializationParameters.RunTimeInSeconds = CurrentReaderSettings.RunTimeInSeconds;
            reductionViewModelInitializationParameters.UsePathCheckIsSelected = CurrentReaderSettings.IsPathCheckUsed;
            reductionViewModelInitializationParameters.SpectrumStart = CurrentReaderSettings.GetSpectrumStartWavelength();
            reductionViewModelInitializationParameters.SpectrumEnd = CurrentReaderSettings.GetSpectrumEndWavelength();
            reductionViewModelInitializationParameters.PlateBlankAverageValues = PlateBlankAverageValues;
            reductionViewModelInitializationParameters.DocumentModelReference = DocumentModelReference;
            string[] measurementLabels = CurrentReaderSettings.GetMeasurementLabels();
            // The unit is the first measurement label, or empty when the reader settings provide
            // no labels.
            reductionViewModelInitializationParameters.MeasurementUnit = measurementLabels.Length > 0 ? measurementLabels[0] : String.Empty;
            // The exact runtime type is compared, so classes derived from these two do not count
            // as reductions from a plate section.
            if (this.GetType() == typeof(PlateSection) || (this.GetType() == typeof(PlateCloneViewModel)))
            {
                reductionViewModelInitializationParameters.IsReductionFromPlateSection = true;
            }

            // External measurement accessors are passed on only when the reader settings expose a
            // measurement list.
            IReaderSettingBaseVersion2 readerSettingsWithExternalAccessors = mReaderSettings as IReaderSettingBaseVersion2;
            if (readerSettingsWithExternalAccessors != null && readerSettingsWithExternalAccessors.IsMeasurementListAvailable())
            {
                reductionViewModelInitializationParameters.ExternalMeasurementAccessors = readerSettingsWithExternalAccessors.Measurements();
                reductionViewModelInitializationParameters.ExternalMeasurementsLabelText = readerSettingsWithExternalAccessors.MeasurementChoiceLabelName();
            }

            return reductionViewModelInitializationParameters;
        }

        public void SetEditedReductionSettings(ReductionViewModel reductionViewModel)
        {
            // Cancelling the dialog changes nothing.
            if (reductionViewModel.IsOkClicked)
            {
                ApplyReductionSettings(reductionViewModel.EditedReductionSettings);
                AuditLog.Audit(new ReductionDialogOkCommandAuditMessage(AuditObjectIdentifier, this, DisplayLegend.ReductionLegend));
                // The limits are only invalidated here. They are recomputed at the next
                // RefreshReducedData, which the group and graph refresh may trigger.
                InvalidateDisplayOptionLimits();
                mParentExperiment.RefreshGroupsAndGraphs();
            }
        }

        public ITemplateEditorViewModel EditTemplate()
        {
            // The experiment builds the editor for this section's template. The plate name is set
            // for display before the editor is shown.
            ITemplateEditorViewModel templateEditorViewModel = mParentExperiment.EditTemplate(TemplatePlate);
            templateEditorViewModel.PlateName = PlateName;
            if (PlateOrCuvetteSetUI != null)
            {
                PlateOrCuvetteSetUI.InvokeTemplateEditor(templateEditorViewModel);
            }
            return templateEditorViewModel;
        }

        public void PasteTemplate(ITemplateEditorViewModel templateEditorViewModel)
        {
            // Pasting and applying share the same application step and differ only in the audit
            // message written when it succeeds.
            if (ApplyTemplateInternal(templateEditorViewModel))
            {
                AuditLog.Audit(new PastePlateTemplateAuditMessage(AuditObjectIdentifier, this, GetPlateTemplateExport(templateEditorViewModel)));
            }
        }

        public void ApplyTemplate(ITemplateEditorViewModel templateEditorViewModel)
        {
            if (ApplyTemplateInternal(templateEditorViewModel))
            {
                AuditLog.Audit(new PlateSectionTemplateChangedAuditMessage(AuditObjectIdentifier, this, GetPlateTemplateExport(templateEditorViewModel)));
            }
        }

        private static string GetPlateTemplateExport(ITemplateEditorViewModel templateEditorViewModel)
        {
            // The audit text is the template exported in its text template format, trimmed.
            SerializableTemplatePlate serializableTemplatePlate = new SerializableTemplatePlate(templateEditorViewModel.TemplatePlate);
            string importFormat = serializableTemplatePlate.ExportAsTemplateFormat().ToString().Trim();
            return importFormat;
        }

        private bool ApplyTemplateInternal(ITemplateEditorViewModel templateEditorViewModel)
        {
            // Runs under the experiment lock that data acquisition also takes, so template changes
            // do not interleave with incoming read data.
            lock (mParentExperiment.LockObject)
            {
                bool isOkResult = templateEditorViewModel.IsOk;
                if (isOkResult)
                    SmpLogger.Trace(TraceEventId.TemplateChanged, "[Plate/Cuvette] Template updated", "");
                // undo handled in the method below
                mParentExperiment.ApplyGroupEdit(this, templateEditorViewModel);
                // ApplyGroupEdit has already run for both outcomes. Only a confirmed edit marks
                // the section modified and reports success.
                if (!isOkResult)
                {
                    return false;
                }
                RaiseSectionModifiedEvent(this, null);
                return true;
            }
        }

        public void ShowDisplayOptions(bool isPlate)
        {
            OpenDisplayOptions(isPlate);
            // The dialog view model is dropped once OpenDisplayOptions returns. Afterwards
            // OnReadCompleted no longer writes limits into it.
            DisplayOptionsAcquiredDataDisplayOptionsViewModel = null;
        }

        public void OpenDisplayOptions(bool isPlate)
        {

            // The dialog edits a deep clone, so the current options stay untouched until
            // ApplyDisplayOptions assigns the edited copy.
            DisplayOptions tempDisplayOptions = CurrentDisplayOptions.DeepClone();
            DisplayOptionsAcquiredDataDisplayOptionsViewModel = new AcquiredDataDisplayOptionsViewModel(CurrentReaderSettings, tempDisplayOptions, ReductionSettings, isPlate, _numberToStringConverterFactory);
            IEnumerable<IReaderAccessor> selectedAccessors = ReaderSettingsHelper.GetSelectedAccessors(CurrentReaderSettings);
            // External measurement types are offered only for plates, and only when the reader
            // settings have selected accessors.
            if (isPlate && selectedAccessors != null)
            {
                DisplayOptionsAcquiredDataDisplayOptionsViewModel.SetExternalMeasurementDatatypes(selectedAccessors);
            }
            if (PlateOrCuvetteSetUI != null)
            {
                PlateOrCuvetteSetUI.InvokeDisplayOptions(DisplayOptionsAcquiredDataDisplayOptionsViewModel);
            }
        }


        public void ApplyDisplayOptions(AcquiredDataDisplayOptionsViewModel acquiredDataDisplayOptionsViewModel)
        {
            // Uses the setter of CurrentDisplayOptions, which reinitialises wells, legend and
            // formatters before any data is pushed.
            SmpLogger.Trace(TraceEventId.DisplayOptionsChanged, "[Plate/Cuvette] Display Options updated", "");
            DisplayOptions oldDisplayDataOptions = CurrentDisplayOptions;
            CurrentDisplayOptions = acquiredDataDisplayOptionsViewModel.CurrentDisplayOptions;

            // The first push runs with the new formatters, because the setter updated them last.
            PushAllDataToMainView(false);
            // A second full push follows when the data type, the reduced display type, the reduced
            // limits or the selected external accessor differ from the previous options.
            if (IsChangedFromRawToReducedOrViceVersa(oldDisplayDataOptions) || IsChangedReducedDataDisplayType(oldDisplayDataOptions) || IsReducedDataOptionsLimitsChanged(oldDisplayDataOptions) || IsSelectedMeasurementAccessorChanged(oldDisplayDataOptions))
            {
                PushAllDataToMainView(false);
            }
        }

        private bool IsSelectedMeasurementAccessorChanged(DisplayOptions oldValue)
        {
            // Exactly one accessor being null counts as a change.
            if (!BasicEquality.AreBothNullOrBothNotNull(oldValue.SelectedExternalMeasurementAccessor, CurrentDisplayOptions.SelectedExternalMeasurementAccessor))
            {
                return true;
            }

            // Both null means no change.
            if (oldValue.SelectedExternalMeasurementAccessor == null && CurrentDisplayOptions.SelectedExternalMeasurementAccessor == null)
            {
                return false;
            }

            // Both set: accessors are compared with Equals, so for strings the comparison is
            // ordinal and case-sensitive.
            if (oldValue.SelectedExternalMeasurementAccessor != null && CurrentDisplayOptions.SelectedExternalMeasurementAccessor != null)
            {
                return !CurrentDisplayOptions.SelectedExternalMeasurementAccessor.Equals(oldValue.SelectedExternalMeasurementAccessor);
            }

            return true;
        }

        protected virtual void OnDisplayOptionsModified(DisplayOptions oldValue)
        {
            // Derived classes reset their well type first. Wells are recreated only when the data
            // type or the reduced display type changed, and the display options are applied to the
            // wells afterwards either way.
            ResetWellType();
            if (IsChangedFromRawToReducedOrViceVersa(oldValue) || IsChangedReducedDataDisplayType(oldValue))
            {
                //Redefine well control types
                InitializeWells(GetMainWellViewModels(), SMPWellControlType, MainWellDataDisplayMode);
            }

            //This should always be done
            ApplyDisplayOptionsToWells();
            OnPropertyChanged("IsColorMapLegendVisible");
        }


        protected DataDisplayMode MainWellDataDisplayMode
        {
            get
            {
                // Anything other than raw counts as reduced.
                return CurrentDisplayOptions.IsRawDataSelected ? DataDisplayMode.Raw : DataDisplayMode.Reduced;
            }
        }

        protected void ApplyDisplayOptionsToWells()
        {
            // Applies the current display options to each main well in turn.
            foreach (WellControlViewModel wellControlViewModel in GetMainWellViewModels())
            {
                ApplyDisplayOptionsToWellVM(wellControlViewModel);
            }
        }

        protected bool IsChangedReducedDataDisplayType( DisplayOptions oldValue)
        {
            // True when the "with reduced number" choice for raw data changed, or when reduced
            // data stays selected but its display mode (number, plot, grayscale, colour map)
            // changed.
            return
            oldValue.RawDataOptions.IsWithReducedNumberSelected != CurrentDisplayOptions.RawDataOptions.IsWithReducedNumberSelected || (oldValue.SelectedDisplayDataType == CurrentDisplayOptions.SelectedDisplayDataType && CurrentDisplayOptions.SelectedDisplayDataType == DisplayDataType.ReducedData && oldValue.ReducedDataOptions.SelectedDisplayMode != CurrentDisplayOptions.ReducedDataOptions.SelectedDisplayMode);
        }

        protected bool IsChangedFromRawToReducedOrViceVersa(DisplayOptions oldValue)
        {
            // Compares only the selected data type, raw or reduced.
            return oldValue.SelectedDisplayDataType != CurrentDisplayOptions.SelectedDisplayDataType;
        }

        protected bool IsReducedDataOptionsLimitsChanged(DisplayOptions oldValue)
        {
            // Exact double comparison of the low and high reduced limits.
            return oldValue.ReducedDataOptions.HighLimit != CurrentDisplayOptions.ReducedDataOptions.HighLimit || oldValue.ReducedDataOptions.LowLimit != CurrentDisplayOptions.ReducedDataOptions.LowLimit;
        }

        protected void InitializeGraphWell(string wellName, GraphWellVM graphWellVM, bool isRaw)
        {
            // One trace is created per spectral sample; spectrum reads count as one sample.
            // Example: two wavelengths with FP give four traces in the order Lm1 S, Lm1 P, Lm2 S,
            // Lm2 P.
            var numberOfWavelengths = GetNumSpectralSamples();
            var isFP = IsReadModeFluorescencePolarization;
            Collection<TraceVM> traceCollection = new Collection<TraceVM>();
            for (int idx = 0; idx < numberOfWavelengths; idx++)
            {
                // FP traces use separate colour keys for P. Their visibility is left at the trace
                // default instead of following isRaw.
                if (isFP)
                {
                    traceCollection.Add(new TraceVM { Name = GetTraceName(wellName, idx, " S"), ColorString = GetTraceColorString(idx) });
                    traceCollection.Add(new TraceVM { Name = GetTraceName(wellName, idx, " P"), ColorString = GetTracePColorString(idx) });
                }
                else
                {
                    traceCollection.Add(new TraceVM { Name = GetTraceName(wellName, idx, ""), ColorString = GetTraceColorString(idx), IsVisible = isRaw });
                }
            }

            // Replaces any traces the graph well already had.
            graphWellVM.SetTraces(traceCollection);
        }

        internal static string GetTraceName(string wellName, int index, string suffix)
        {
            // Example: well "A1", index 0 and suffix " S" give "A1Lm1 S"; the number is 1-based.
            StringBuilder buffer = new StringBuilder(10);
            buffer.Append(wellName);
            buffer.Append("Lm");
            buffer.Append((index + 1).ToString(CultureInfo.InvariantCulture));
            buffer.Append(suffix);
            return buffer.ToString();
        }

        internal static string GetTracePColorString(int index)
        {
            // P colour keys use a different prefix but the same 0-based index as the S colour
            // keys.
            return "ChartLineColorP" + (index).ToString(CultureInfo.InvariantCulture);
        }
        internal static string GetTraceColorString(int index)
        {
            // Example: index 2 gives "ChartLineColor2", a key that the chart resolves to a line
            // colour.
            return "ChartLineColor" + (index).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets the type of the plate or cuvette well control.
        /// </summary>
        /// <value>
        /// The type of the plate or cuvette well control.
        /// </value>
        public GALRARIX.PlateControl.ViewModel.WellTypes RawDataWellType
        {
            get
            {
                // Maps the instrument well type to a control: endpoint to text, well scan to
                // colour ramp, kinetic to graph, membrane to membrane. Anything else falls back to
                // text.
                switch (InstrumentSettingsWellType)
                {
                    case SMPWellType.EndpointWell:
                        return WellTypes.TextWell;
                    case SMPWellType.WellScanWell:
                        return WellTypes.ColorRampWell;
                    case SMPWellType.KineticWell:
                        return WellTypes.GraphWell;
                    case SMPWellType.Membrane:
                        return WellTypes.Membrane;
                    default:
                        return WellTypes.TextWell;
                }
            }
        }

        /// <summary>
        /// SMP well control type
        /// </summary>
        public GALRARIX.PlateControl.ViewModel.WellTypes SMPWellControlType
        {
            get
            {
                // Reduced display derives its control from the reduced display mode instead of the
                // read type.
                if (CurrentDisplayOptions.IsRawDataSelected)
                {
                    return RawDataWellType;
                }
                // Otherwise we must have reduced settings selected
                return ReducedDataWellType;
            }
        }

        private WellTypes ReducedDataWellType
        {
            get
            {
                // Number gives text, plot gives graph, grayscale and colour map give a colour
                // ramp. Any other mode falls back to text.
                switch (CurrentDisplayOptions.ReducedDataOptions.SelectedDisplayMode)
                {
                    case ReducedDisplayMode.Number:
                        return WellTypes.TextWell;
                    // Plot only possible for kinetic, appended and well scan data (not endpoint)
                    case ReducedDisplayMode.Plot:
                        return WellTypes.GraphWell;
                    case ReducedDisplayMode.Grayscale:
                    case ReducedDisplayMode.ColorMap:
                        return WellTypes.ColorRampWell;
                    default: //This should never happen
                        return WellTypes.TextWell;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the data from the reader has fluorescence polarization values.
        /// </summary>
        /// <value>
        /// A value indicating whether the data from the reader has fluorescence polarization values.
        /// </value>
        public bool IsReadModeFluorescencePolarization
        {
            get
            {
                // The flag is read from the reader dictionary under the fixed key used in the next
                // line.
                return CurrentReaderSettings.GetReaderDictionary().FindBoolItem("IsFluorescencePolarization");
            }
        }

        /// <summary>
        /// Gets the well scan density range.
        /// </summary>
        /// <value>
        /// The well scan density range.
        /// </value>
        public int WellScanDensity
        {
            get
            {
                // The point density of a well scan, taken from the current reader settings.
                return CurrentReaderSettings.WellScanDensity;
            }
        }


        public void StopRead()
        {
            // The document controller stops the read. The stop itself arrives later through
            // ReadControllerReaderStopped.
            DocumentController.StopRead();
        }

        /// <summary>
        /// Gets number of data points read in this Data section.
        /// </summary>
        /// <param name="rowIndex">Row index of sample</param>
        /// <param name="columnIndex">Column index of sample</param>
        /// <returns>int</returns>
        public abstract int GetNumberPointsRead(int rowIndex, int columnIndex);

        /// <summary>
        /// Sets number of points read in data section.
        /// </summary>
        /// <param name="rowIndex">Sample's row index</param>
        /// <param name="columnIndex">Sample's column index</param>
        /// <param name="pointsRead">Number of Points read</param>
        public abstract void SetNumberPointsRead(int rowIndex, int columnIndex, int pointsRead);

        /// <summary>
        /// Apply plate value range step
        /// </summary>
        /// <param name="inMax"></param>
        /// <returns></returns>
        public DoubleRange ApplyPlateValueRangeSteps(double inMax)
        {
            // Public entry point for the protected ApplyValueRangeSteps.
            return ApplyValueRangeSteps(inMax);
        }

        /// <summary>
        /// Apply Value Range Steps
        /// </summary>
        /// <param name="inMax"></param>
        /// <returns></returns>
        protected DoubleRange ApplyValueRangeSteps(double inMax)
        {
            // The lower bound is always 0, and the upper bound is the next step of the display
            // scale at or above inMax, as chosen by GetNextMaxYValue.
            return new DoubleRange(0, GetNextMaxYValue(inMax));
        }

        /// <summary>
        /// Update Display Legend
        /// </summary>
        protected void UpdateDisplayLegend()
        {
            // The reduction dialog parameters are built only to produce the legend texts.
            ReductionViewModelInitializationParameters reductionViewModelInitializationParameters = GetReductionViewModelInitializationParameters();
            // For external measurements the legend names the selected accessor and follows the raw
            // and reduced selection. Otherwise the reduced legend is always shown and the display
            // legend hidden.
            if (ReaderSettingsHelper.IsConfiguredForExternalMeasurements(CurrentReaderSettings))
            {
                DisplayLegend.ShowReducedLegendMode = false;
                IEnumerable<IReaderAccessor> selectedAccessors = ReaderSettingsHelper.GetSelectedAccessors(CurrentReaderSettings);
                // The accessor is matched by name ignoring case. No match gives an empty display
                // legend.
                IReaderAccessor selectedAccessor = selectedAccessors == null ? null : selectedAccessors.FirstOrDefault(item => String.Equals(item.AccessorName, CurrentDisplayOptions.SelectedExternalMeasurementAccessor, StringComparison.OrdinalIgnoreCase));
                DisplayLegend.DisplayLegend = selectedAccessor != null ? selectedAccessor.DisplayName : String.Empty;
                DisplayLegend.ShowReducedLegend = CurrentDisplayOptions.IsReducedDataDisplayed;
                DisplayLegend.ShowDisplayLegend = CurrentDisplayOptions.IsRawDataSelected;
                DisplayLegend.ReductionLegend = reductionViewModelInitializationParameters.GetCurrentWavelengtCombinationLegend(ReductionSettings);
            }
            else
            {
                DisplayLegend.ShowReducedLegendMode = true;
                DisplayLegend.ShowReducedLegend = true;
                DisplayLegend.ShowDisplayLegend = false; //both the legend and the grid are showing reduced data by default so we need to toggle that to show no differnce
                DisplayLegend.ReductionLegend = reductionViewModelInitializationParameters.GetReductionSettingsLegend(ReductionSettings);
            }
        }

        private void UpdateFormattersFromDisplayOptions()
        {
            // Both formatters are rebuilt from their formatting name and configuration in the
            // current display options.
            RawDataOptions rawDataOptions = CurrentDisplayOptions.RawDataOptions;
            _displayFormatter = _numberToStringConverterFactory.GetConverter(rawDataOptions.FormatingName, rawDataOptions.FormatingConfiguration);
            ReducedDataOptions reducedDataOptions = CurrentDisplayOptions.ReducedDataOptions;
            _reductionFormatter = _numberToStringConverterFactory.GetConverter(reducedDataOptions.FormatingName, reducedDataOptions.FormatingConfiguration);
        }

        protected void ResetReductionSettings(bool isResetToDefault)
        {
            // The reset works on a clone, and ApplyReductionSettings then compares the clone with
            // the current settings. Group blank invalidation and recalculation therefore follow
            // the same rules as a dialog edit.
            ReductionViewModelInitializationParameters reductionViewModelInitializationParameters = GetReductionViewModelInitializationParameters();
            reductionViewModelInitializationParameters.IsResetToDefault = isResetToDefault;
            DataReductionSettings tempDataReductionSettingsDefault = ReductionSettings.Clone();
            reductionViewModelInitializationParameters.ResetReductionSettings(tempDataReductionSettingsDefault);
            ApplyReductionSettings(tempDataReductionSettingsDefault);
        }

        protected void ApplyDisplayOptionsToWellVM(WellControlViewModel wellControlViewModel)
        {
            // Labels are always bold and the data is always visible, whichever display type is
            // selected.
            wellControlViewModel.LabelFontWeight = FontWeights.Bold;
            wellControlViewModel.IsDataVisible = true;

            // Raw display shows the label only with "with reduced number" selected. Reduced
            // display uses the reduced options' own flag.
            if (CurrentDisplayOptions.IsRawDataSelected)
            {
                wellControlViewModel.IsLabelVisible = CurrentDisplayOptions.RawDataOptions.IsWithReducedNumberSelected;
                
            }
            else if (CurrentDisplayOptions.IsReducedDataSelected)
            {
                // In number mode the well must be a text well, because the as-cast result is
                // dereferenced directly.
                if (CurrentDisplayOptions.ReducedDataOptions.SelectedDisplayMode == ReducedDisplayMode.Number && ReducedDataWellType == WellTypes.TextWell)
                {
                    (wellControlViewModel as TextWellVM).FontWeight = FontWeights.Bold;
                }
                wellControlViewModel.IsLabelVisible = CurrentDisplayOptions.ReducedDataOptions.IsWithReducedNumberSelected;
            }
        }

        public MeasurementInfo GetMeasurementLabels(bool isReducedDataSelected)
        {
            // Label 0 is the measurement label and label 1 is passed on as the second value, so
            // the reader settings must supply at least two labels.
            string[] measurementLabels = CurrentReaderSettings.GetMeasurementLabels();
            // Absorbance presented as transmittance replaces the first label with the
            // transmittance text.
            if (CurrentReaderSettings.GetReaderDictionary().FindBoolItem("IsAbsorbance") && ReductionSettings.PresentationLogic == DataPresentationLogics.Transmittance)
            {
                measurementLabels[0] = SoftMaxPro.ViewController.Properties.Resources.Transmittance; //Add T to the label
            }

            // For reduced kinetic and spectrum data the first label shows the wavelength
            // combination, or the custom formula when the combination is custom, shortened to 25
            // characters plus an ellipsis.
            if ((CurrentReaderSettings.ReadType == ReadType.Kinetic || CurrentReaderSettings.ReadType == ReadType.Spectrum) && isReducedDataSelected)
            {
                if (ReductionSettings.WavelengthCombination.Equals(ReductionOptions.Custom.ToString()))
                    measurementLabels[0] = CheckStringLengthElseConcatinateEllipsis(ReductionSettings.CustomWavelengthCombinationFormula);
                else
                    measurementLabels[0] = CheckStringLengthElseConcatinateEllipsis(ReductionSettings.WavelengthCombination);
            }
            return new MeasurementInfo(measurementLabels[0], measurementLabels[1]);
        }

        public static string CheckStringLengthElseConcatinateEllipsis(string measurementLabel)
        {
            // Example: a 30-character label becomes its first 25 characters plus "...", 28
            // characters in all. A null label throws.
            if (measurementLabel.Length > ConstStringLength)
            {
                return measurementLabel.Substring(0, ConstStringLength) + "...";
            }
            return measurementLabel;
        }

        internal string GetTemperatureInfoString(bool isSimulated)
        {
            StringBuilder sb = new StringBuilder();
            double setTemperature = GetTemperatureSetPoint();
            // No temperature text when there is no set point (NaN) or for membrane scan read
            // types.
            if (double.IsNaN(setTemperature) ||
                ReadTypeHelper.IsMembraneScanKind(CurrentReaderSettings.ReadType))
                return string.Empty;
            string setTempString = setTemperature.ToString(CultureInfo.CurrentCulture);
            // A set point of exactly 0 is left out. The mean line below is still preceded by a
            // line break.
            if (setTemperature != 0d)
                sb.Append(GetTemperatureSetPointString(setTempString, isSimulated));

            float temperatureMean = GetMeanTemperature();
            if (!float.IsNaN(temperatureMean))
            {
                sb.Append(Environment.NewLine);
                // A simulated read shows the mean label with an empty value and returns at once,
                // so no range line follows.
                if (isSimulated)
                {
                    sb.Append(string.Format(CultureInfo.CurrentCulture,
                        ResourceHelper.GetString("MeanTemperaturePlateReadLegend"),
                        string.Empty));
                    return sb.ToString();
                }
                else
                    sb.Append(GetMeanTemperatureString());
            }
            // Endpoint reads show no temperature range. Other read types add it when both ends are
            // known.
            if (CurrentReaderSettings.ReadType != ReadType.Endpoint)
            {
                string tempRangeString = GetTemperatureRangeString();
                if (!string.IsNullOrEmpty(tempRangeString))
                {
                    sb.Append(Environment.NewLine);
                    sb.Append(tempRangeString);
                }
            }
            return sb.ToString();
        }

        private void ReleaseControlShiftKeys(bool value)
        {
            // Only deselection matters: the attached section view switches back from its secondary
            // view.
            if (value == false)
            {
                if (SectionBaseUi != null)
                {
                    SectionBaseUi.SwitchBetweenViews(false);
                }
            }
        }

        private bool CheckIfReductionSettingsAreChanged(DataReductionSettings newReductionSettings, DataReductionSettings oldReductionSettings)
        {
            // True when any listed field differs. Fields outside the list, such as BaselineOption,
            // are not compared, so changing only those counts as unchanged.
            return !(oldReductionSettings.IsPathCheckApplied == newReductionSettings.IsPathCheckApplied &&
                    oldReductionSettings.IsPathBackgroundApplied == newReductionSettings.IsPathBackgroundApplied &&
                    oldReductionSettings.PresentationLogic == newReductionSettings.PresentationLogic &&
                    oldReductionSettings.IsPlateBlankApplied == newReductionSettings.IsPlateBlankApplied &&
                    oldReductionSettings.IsGroupBlankApplied == newReductionSettings.IsGroupBlankApplied &&
                    oldReductionSettings.GroupBlankMode == newReductionSettings.GroupBlankMode &&
                    oldReductionSettings.Lm1BackgroundConstant == newReductionSettings.Lm1BackgroundConstant &&
                    oldReductionSettings.Lm2BackgroundConstant == newReductionSettings.Lm2BackgroundConstant &&
                    oldReductionSettings.Lm3BackgroundConstant == newReductionSettings.Lm3BackgroundConstant &&
                    oldReductionSettings.Lm4BackgroundConstant == newReductionSettings.Lm4BackgroundConstant &&
                    oldReductionSettings.Lm5BackgroundConstant == newReductionSettings.Lm5BackgroundConstant &&
                    oldReductionSettings.Lm6BackgroundConstant == newReductionSettings.Lm6BackgroundConstant &&
                    oldReductionSettings.ReductionOption == newReductionSettings.ReductionOption &&
                    oldReductionSettings.VMaxPoints == newReductionSettings.VMaxPoints &&
                    oldReductionSettings.OnsetValue == newReductionSettings.OnsetValue &&
                    oldReductionSettings.CustomWavelengthCombinationFormula == newReductionSettings.CustomWavelengthCombinationFormula &&
                    oldReductionSettings.WavelengthCombination == newReductionSettings.WavelengthCombination &&
                    oldReductionSettings.EndTimeOrEndWavelength == newReductionSettings.EndTimeOrEndWavelength &&
                    oldReductionSettings.LagTimeOrStartWavelength == newReductionSettings.LagTimeOrStartWavelength &&
                    oldReductionSettings.MinMeasurement == newReductionSettings.MinMeasurement &&
                    oldReductionSettings.MaxMeasurement == newReductionSettings.MaxMeasurement &&
                    oldReductionSettings.IsSetFirstPointToZero == newReductionSettings.IsSetFirstPointToZero);
        }

        private static string GetTemperatureSetPointString(string setTemperature, bool isSimulated)
        {
            StringBuilder sb = new StringBuilder();
            // A simulated read uses the set point template with an empty value and no degree
            // suffix.
            if (isSimulated)
            {
                sb.Append(String.Format(CultureInfo.CurrentCulture,
                    ResourceHelper.GetString("TemperatureSetPoint"),
                    string.Empty));
            }
            else
            {
                sb.Append(String.Format(CultureInfo.CurrentCulture,
                    ResourceHelper.GetString("TemperatureSetPoint"),
                    setTemperature));

                sb.Append(GetDegreeSymbol());
            }
            return sb.ToString();
        }

        /// <summary>
        /// Get Mean Temperature String
        /// </summary>
        /// <returns></returns>
        private string GetMeanTemperatureString()
        {
            string meanTempString = string.Empty;
            float meanTemperature = GetMeanTemperature();

            // A NaN mean gives an empty string, so callers can append the result without checking.
            if (!float.IsNaN(meanTemperature))
            {
                meanTempString += string.Format(CultureInfo.CurrentCulture, ResourceHelper.GetString("MeanTemperaturePlateReadLegend"), meanTemperature.ToString(CultureInfo.CurrentCulture));
                meanTempString += GetDegreeSymbol();
            }
            return meanTempString;
        }

        /// <summary>
        /// Gets the next Max Y Value
        /// </summary>
        /// <param name="maxYValue"></param>
        /// <returns></returns>
        private double GetNextMaxYValue(double maxYValue)
        {
            // The reader's display scale must have at least two entries, because index 1 is the
            // default result.
            double[] yScale = CurrentReaderSettings.GetMaximumDataDisplayValueList();
            double nextYscaleValue = yScale[1];

            // Transmittance data is plotted as a percentage, so its upper bound is fixed at 100.
            if (ReductionSettings.PresentationLogic == DataPresentationLogics.Transmittance)
            {
                return 100.0d;
            }

            // Values up to scale[1], and NaN, give scale[1]. Larger values take the first step at
            // or above them. Example: scale {0, 0.5, 1, 2, 4} and 1.7 give 2; a value above 4
            // gives 4, the last step.
            if (!double.IsNaN(maxYValue) && maxYValue > yScale[1])
            {
                for (int idx = 1; idx < yScale.Length; idx++)
                {
                    nextYscaleValue = yScale[idx];
                    if (nextYscaleValue >= maxYValue)
                    {
                        break;
                    }
                }
            }
            return nextYscaleValue;
        }

        internal static string GetDegreeSymbol()
        {
            // A space and the degrees-Celsius resource text, appended after temperature values.
            return " " + ResourceHelper.GetString("DegreesC");
        }

        /// <summary>
        /// Get Temperature Range String
        /// </summary>
        /// <returns></returns>
        private string GetTemperatureRangeString()
        {
            string tempRangeString = string.Empty;
            double minTemp, maxTemp;
            GetTemperatureRange(out minTemp, out maxTemp);

            // Both ends are rounded to one decimal. Example: 36.94 and 37.06 give "36.9 - 37.1" in
            // the current culture.
            if (!double.IsNaN(minTemp) && !double.IsNaN(maxTemp))
            {
                tempRangeString += string.Format(CultureInfo.CurrentCulture, ResourceHelper.GetString("RangeTemperaturePlateReadLegend"), Math.Round(minTemp, 1).ToString(CultureInfo.CurrentCulture) + " - " + Math.Round(maxTemp, 1).ToString(CultureInfo.CurrentCulture));
                tempRangeString += GetDegreeSymbol();
            }
            return tempRangeString;
        }
        #endregion // other implemntation

        #region "3D, ZOOM AND >SNAPSHOT COMMANDS"

        /// <summary>
        /// Calls the Zoom Image Method of the PlateOrCuvetteSetSectionUserControl
        /// </summary>
        public void ZoomSelectedWell()
        {
            // Zoom, 3D and TIF commands are forwarded to the attached view. Without a view they do
            // nothing.
            if (PlateOrCuvetteSetUI != null)
            {
                PlateOrCuvetteSetUI.ShowZoomedGraphWindow();
            }
        }
   
        /// <summary>
        /// Gets called when the user invokes the 3D Graph command.
        /// </summary>
        public void Show3DGraph()
        {
            if (PlateOrCuvetteSetUI != null)
            {
                PlateOrCuvetteSetUI.Show3DGraph();
            }
        }

        /// <summary>
        /// Gets called when the user wants to open a TIF image
        /// </summary>
        public void ShowOpenTifImage()
        {
            if (PlateOrCuvetteSetUI != null)
            {
                PlateOrCuvetteSetUI.ShowOpenTifImage();
            }
        }
        #endregion "3d, zoom and snapshot commands"

        #region IThreeDGraphDataSource Members

        /// <summary>
        /// Gets the SpectrumMeasurementWavelength
        /// </summary>
        /// <param name="spectralIndex">index</param>
        /// <returns></returns>
        public double GetSpectrumMeasurementWavelength(ushort spectralIndex)
        {
            double startWavelength, waveStepSize;
            int numberOfSpectralSamples;

            CurrentReaderSettings.GetSpectralWavelengthRange(out startWavelength, out waveStepSize, out numberOfSpectralSamples);

            // Linear wavelength grid. Example: start 400, step 10 and index 5 give 450.
            return startWavelength + waveStepSize * spectralIndex;
        }

        public void GetSpectrumWavelengthRange(out double startWavelength, out double stopWavelength)
        {
            double waveStepSize;
            int numberOfSpectralSamples;

            CurrentReaderSettings.GetSpectralWavelengthRange(out startWavelength, out waveStepSize, out numberOfSpectralSamples);

            int pointsRead = MaxPointsReadInAllWells;
            // After a read the number of points actually read replaces the configured sample
            // count, so a stopped read ends the range earlier.
            if (!IsReading && pointsRead > 0)
            {
                numberOfSpectralSamples = pointsRead;
            }

            // Example: start 400, step 10 and 31 samples give 700.
            stopWavelength = startWavelength + waveStepSize * (numberOfSpectralSamples - 1); // -1 as we start counting at 0

            // A computed stop of 0 falls back to the end wavelength in the reduction settings.
            if (stopWavelength == 0)
            {
                stopWavelength = ReductionSettings.EndTimeOrEndWavelength;
            }
        }

        /// <summary>
        /// Gets the NumSpectralSamples
        /// </summary>
        /// <returns></returns>
        public int GetNumSpectralSamples()
        {
            // A spectrum scan treats the whole spectrum as one series; other read types use the
            // configured wavelength count.
            switch (CurrentReaderSettings.ReadType)
            {
                case ReadType.Spectrum:
                    return 1; //spectrum scan has one wavelength sample
                default: //read types other than spectrum scan have the number of wave samples value defined in the reader settings
                    return CurrentReaderSettings.NumberOfSpectralSamples;
            }
        }
        #endregion

        #region IThreeDGraph methods
        /// <summary>
        /// Sets the display options
        /// </summary>
        /// <param name="newDisplayOptions"></param>
        public virtual void SetDisplayOptions(DisplayOptions newDisplayOptions)
        {
            // Goes through the CurrentDisplayOptions setter, so wells, legend and formatters are
            // updated as well.
            CurrentDisplayOptions = newDisplayOptions;
        }

        public virtual void SetReductionSettings(DataReductionSettings newDataReductionSettings)
        {
            ReductionSettings = newDataReductionSettings;
        }
        #endregion

        #region Read Methods
        internal string GetPointsReadInfoString(double lastPointIndexOrWavelength, double totalNumberOfPointsRead)
        {
            // The result begins with a line break and three spaces so it can be appended to an
            // existing legend line.
            string pointsReadString = "\r\n   ";
            // Spectrum reads report the last wavelength read; other reads report the point index
            // and the total points read.
            if (CurrentReaderSettings.ReadType == ReadType.Spectrum)
            {
                pointsReadString += string.Format(CultureInfo.CurrentCulture, ResourceHelper.GetString("ReadToInfo"), lastPointIndexOrWavelength);
            }
            else
            {
                pointsReadString += string.Format(CultureInfo.CurrentCulture, ResourceHelper.GetString("PointReadInfo"), lastPointIndexOrWavelength, totalNumberOfPointsRead);
            }
            return pointsReadString;
        }

        protected void UpdateReaderSettingsLegend()
        {
            // The settings parameters must be a ParameterSuite, because the cast result is
            // dereferenced without a check.
            PlateSettingsParameterSuite = CurrentReaderSettings.GetSettingsParameters();
            ParameterSuite section = PlateSettingsParameterSuite as ParameterSuite;
            section.RemoveInvisibleParameters();

            // Invisible parameters are also removed one level down, inside nested suites. Deeper
            // levels are left untouched.
            foreach (IParameterBase parameter in section.Parameters)
            {
                ParameterSuite parameterSuite = parameter as ParameterSuite;
                if (parameterSuite != null)
                    parameterSuite.RemoveInvisibleParameters();
            }
        }


        private void ReadControllerReaderStarted(object sender, StartReadEventArgs e)
        {
            // Without event arguments the legend is not updated, but PlateReadStarted is still
            // raised.
            if (e != null)
            {
                // Derived classes prepare for the read before the start-read legend entry is
                // written.
                OnPlateOrCuvetteReadStarted(e);
                UpdateLegendData(DataAcquisitionSectionOperation.StartRead, e.ReadStartTime, e.ReaderString, e.IsSimulated);
                // When the arguments carry extra read info, a second legend update records it.
                StartReadEventWithInfoArgs startReadEventWithInfoArgs = e as StartReadEventWithInfoArgs;
                if (startReadEventWithInfoArgs != null)
                {
                    UpdateLegendData(DataAcquisitionSectionOperation.ReadInfoUpdated, startReadEventWithInfoArgs.ReadInfo, e.ReaderString, e.IsSimulated);
                }
            }

            if (PlateReadStarted != null)
            {
                PlateReadStarted(this, null);
            }
        }

        protected StartReadDataHandler StartReadDataHandler
        {
            get
            {
                return mStartReadDataHandler;
            }
        }
        protected virtual void OnPlateOrCuvetteReadStarted(StartReadEventArgs startReadInfo)
        {
        }
        private void ReadControllerDataReady(int dataSetIndex, RowColumnBase[] rowColumns, int StartWavelength, int NumberOfWavelengths, bool dataLost)
        {
            // Data sets are handled one at a time under the experiment lock. The model is updated
            // before the wells, so pushes read the new measurements.
            lock (mParentExperiment.LockObject) // lock experiment model instead of document model to allow external silent operations that Acquire Data at the same time
            {
                // Once set, data loss stays flagged for the rest of the read, and OnReadCompleted
                // warns about it.
                if (dataLost)
                    DataLostDuringRead = true;
                string dataset = String.Format(CultureInfo.InvariantCulture, "Dataset {0}", dataSetIndex);

                SmpLogger.Trace(TraceEventId.DataReady, "[Plate/Cuvette] Data ready", dataset);
                // Get latest data from the model and store in our data structure
                SampleContainerModel.MeasurementUpdate(dataSetIndex);

                // Update our display if we have a view
                PushReadDataToAllViews(dataSetIndex, rowColumns, StartWavelength, NumberOfWavelengths);
                // Derived classes react to new data here, after the wells were updated.
                OnPlateOrCuvetteDataChanged();

                // Intermediate calculation runs only for kinetic reads with
                // calculate-during-acquisition enabled. The point count is taken from the first
                // well.
                if (ParentDocument.CalculateDuringAcquisition && ReaderSettings.ReadType == ReadType.Kinetic)
                {
                    int pointsRead = GetNumberKineticMeasurements(0, 0);
                    // Example: with 10 points, data sets 0 to 8 are calculated here and data set 9
                    // is left for the calculation at the end of the read.
                    if (dataSetIndex < pointsRead - 1) // don't do inter calculation for the last dataset, it will be calculated in the end of the read
                        ParentDocument.Calculate((ICalculator)ModelPlateOrCuvetteSetSection, dataSetIndex);
                }
            }
        }

        /// <summary>
        /// Determine whether we should disable all iteration since there is new data ready.
        /// Handled in derived classes (Slope)
        /// </summary>
        public virtual void OnPlateOrCuvetteDataChanged()
        {
        }

        private void ReadControllerReaderStopped(object sender, ReadCompletedEventArgs e)
        {
            SmpLogger.Trace(TraceEventId.ReadCompleted, "[Plate/Cuvette] Reader stopped", "");
            // The reduction end time is extended first, so the group blank update and the
            // completion handling already use the widened reduction window.
            UpdateEndTimeReductionLimitIfKineticPointsAreOutside();
            UpdateInvalidatedGroups();
            // OnReadCompleted also unsubscribes from the read controller. Completion handlers of
            // PlateReadCompleted run only after that.
            OnReadCompleted(e);
            if (PlateReadCompleted != null)
            {
                PlateReadCompleted(this, null);
            }
        }

        private void UpdateEndTimeReductionLimitIfKineticPointsAreOutside()
        {
            // Only timed data is checked.
            if (DataAccess.GetDataTimed())
            {
                double minTime, maxTime;
                GetXAxisRange(out minTime, out maxTime);
                // Example: a last point at 125.3 s with an end time of 120 s moves the end time to
                // 126 s; the reduction settings are then re-applied with their defaults kept.
                if (maxTime > ReductionSettings.EndTimeOrEndWavelength)
                {
                    ReductionSettings.EndTimeOrEndWavelength = Math.Ceiling(maxTime);
                    ResetReductionSettings(false);
                }
            }
        }

        private void DisplayIncompatibleReaderSettingsDialog()
        {
            // Shows an informational OK-only message when the settings do not match the reader.
            string message = ResourceHelper.GetString("IncompatibleReaderSettings");
            string caption = ResourceHelper.GetString("SoftMaxPro");
            DocumentController.User.NotifyOrConfirm(new NotificationParameters(caption, message, ConfirmationSequence.OkOnly, ConfirmationOption.Ok, MessageBoxImage.Asterisk));
        }

        public bool HasSampleOf(Group group)
        {
            // Groups are matched by Id, not by reference.
            TemplatePlate templatePlate = TemplatePlate;
            if (templatePlate != null)
            {
                foreach (KeyValuePair<Sample, RowColumnCollection> plateSample in templatePlate.PlateSamples)
                {
                    if (plateSample.Key.Group.Id == group.Id)
                        return true;
                }
            }
            return false;
        }

        private void InvalidateGroupBlanks()
        {
            TemplatePlate templatePlate = TemplatePlate;
            if (templatePlate != null)
            {
                foreach (KeyValuePair<Sample, RowColumnCollection> plateSample in templatePlate.PlateSamples)
                {
                    // Every sample on the template invalidates its group's blank correction, so a
                    // group may be invalidated more than once.
                    plateSample.Key.Group.InvalidateBlankCorrection();
                }
            }
        }

        internal static void InvalidateGroupBlanks(IEnumerable<Group> groupList)
        {
            // Invalidates exactly the given groups, in the order given.
            foreach (Group group in groupList)
            {
                group.InvalidateBlankCorrection();
            }
        }

        public void ApplyGroupBlankUpdate()
        {
            // Nothing to update when group blanks are not applied.
            if (!ReductionSettings.IsGroupBlankApplied)
                return;
            // The calculation check is skipped only while this very section is the one being read;
            // any other reading section, or none, lets it run.
            if (DocumentController.ReadController.ReadingPlateOrCuvetteSet == null || DocumentController.ReadController.ReadingPlateOrCuvetteSet != this || !DocumentController.ReadController.ReadingPlateOrCuvetteSet.IsReading)
            {
                CheckCalculationChanged();
            }
        }

        public DataAndToolTip GetEndpointDataAndToolTip(int rowIndex, int colIndex)
        {
            // Builds the endpoint text and tooltips for one well: one S or raw value per
            // wavelength, plus a P value when the read has S and P values.
            DataAndToolTip endpointData = new DataAndToolTip();
            var rdr = CurrentReaderSettings as INonMaxlineReaderSetting;
            bool rdrHasS_P = rdr != null && rdr.IsDualReadType;
            bool hasSandPValues = IsReadModeFluorescencePolarization | rdrHasS_P;
            int numberOfWavelengths = GetNumSpectralSamples();

            for (ushort wavelengthIndex = 0; wavelengthIndex < numberOfWavelengths; wavelengthIndex++)
            {
                // Single-wavelength reads use no prefix. Otherwise the prefix is the wavelength
                // resource, the 1-based index and a space.
                string wavelengthPrefix = numberOfWavelengths == 1 ? string.Empty : string.Format("{0}{1}", Resources.WavelengthLm, wavelengthIndex + 1) + " ";
                // With external measurements every wavelength pass shows the same selected
                // accessor value, so the text ends with that single value.
                if (ReaderSettingsHelper.IsConfiguredForExternalMeasurements(CurrentReaderSettings))
                {
                    double externalValue = GetExternalMeasurementValue((ushort)rowIndex, (ushort)colIndex, CurrentDisplayOptions.SelectedExternalMeasurementAccessor);
                    DataAndToolTip externalData = GetEndpointDisplaySValueAndToolTip(rowIndex, colIndex, new Measurement { Value = externalValue });
                    endpointData.Data = externalData.Data;
                    endpointData.AddToolTipData(externalData.GetToolTipDictionary());
                }
                else
                {
                    // Endpoint data uses data set 0 of each wavelength.
                    Measurement measurement = GetMeasurementYValue((ushort)rowIndex, (ushort)colIndex, 0, wavelengthIndex, hasSandPValues);
                    DataAndToolTip sData = GetEndpointDisplaySValueAndToolTip(rowIndex, colIndex, measurement);
                    // Values are separated by line breaks. The final Trim removes the trailing
                    // break.
                    endpointData.Data = endpointData.Data + sData.Data + "\n";
                    // The tooltip key names the wavelength and whether the value is S or raw. Only
                    // the first tooltip entry of the formatted value is used.
                    string sKey = string.Format("{0}{1}", wavelengthPrefix, hasSandPValues ? Resources.S : Resources.Raw);
                    endpointData.AddToolTipData(sKey, sData.GetToolTipDictionary().First().Value);

                    if (hasSandPValues)
                    {
                        DataAndToolTip pData = GetDataAndToolTipFromValue(measurement.ValueB);
                        endpointData.Data = endpointData.Data + pData.Data + "\n";
                        string pKey = string.Format("{0}{1}", wavelengthPrefix, Resources.P);
                        endpointData.AddToolTipData(pKey, pData.GetToolTipDictionary().First().Value);
                    }
                }
            }
            // Trimming also removes leading and trailing blanks of the combined text.
            endpointData.Data = endpointData.Data.Trim();
            return endpointData;
        }

        public Measurement GetMeasurementYValue(ushort rowIndex, ushort colIndex, ushort dataSetIndex, ushort seriesIndex, bool isFP)
        {
            DocumentModelWrapper.Measurement modelMeasurement;
            // Spectrum reads store the wavelength point as the spectral index of kinetic point 0,
            // so dataSetIndex moves to the last position. Other reads use the data set as kinetic
            // index and seriesIndex as spectral index.
            switch (CurrentReaderSettings.ReadType)
            {
                case ReadType.Spectrum:
                    modelMeasurement = SampleContainerModel.GetMeasurement(rowIndex, colIndex, 0, dataSetIndex);
                    break;
                default:
                    modelMeasurement = SampleContainerModel.GetMeasurement(rowIndex, colIndex, dataSetIndex, seriesIndex);
                    break;
            }

            double value = modelMeasurement.mValue;
            double valueB = modelMeasurement.mValueB;
            // Every fetched value is checked against the raw range, so the caller's later range
            // update covers it.
            CheckAndInvalidateYAxisRange(value);
            // The second value is checked only when it is displayed, which isFP signals.
            if (isFP)
            {
                CheckAndInvalidateYAxisRange(valueB);
            }
            return new Measurement { Time = modelMeasurement.mTime, Value = value, ValueB = valueB };
        }

        protected void CheckAndInvalidateYAxisRange(double mValue)
        {
            // Example: with a raw range 0..1 a value of 1.3, or of -0.2, flags the range for
            // recomputation; NaN never does, because both comparisons are false.
            if (mValue > YMaxRawDataValue || mValue < YMinRawDataValue)
            {
                YAxisRangeNeedsUpdate = true;
            }
        }

        public virtual double GetExternalMeasurementValue(ushort rowIndex, ushort colIndex, string externalMeasurementAccessor)
        {
            // The base has no external measurements and reports NaN, which the endpoint text shows
            // as a NaN reason.
            return double.NaN;
        }

        private DataAndToolTip GetEndpointDisplaySValueAndToolTip(int rowIndex, int colIndex, Measurement measurementValue)
        {
            // The error tooltip shows the raw value in en-US format whatever the user's culture
            // is.
            CultureInfo usCulture = new CultureInfo("en-us");
            DataAndToolTip displayData = new DataAndToolTip();
            // With path check applied and a bad path check for the well, the text becomes the
            // invalid path check message instead of the value.
            if (ReductionSettings.IsPathCheckApplied && !GetIsPathCheckDataGood((ushort)rowIndex, (ushort)colIndex, 0))
            {
                displayData.Data = ResourceHelper.GetString("InvalidPathCheckValue");
                displayData.AddToolTipData(Resources.Error, measurementValue.Value.ToString(usCulture));
            }
            else
            {
                displayData = GetDataAndToolTipFromValue(measurementValue.Value);
            }

            // Absorbance endpoints get an OD or transmittance suffix depending on the presentation
            // logic. The base never reports endpoint absorbance.
            if (IsEndPointAbsorbance() && ReductionSettings.PresentationLogic == DataPresentationLogics.OpticalDensity)
            {
                displayData.Data = displayData.Data + " " + Resources.OD;
            }
            else if (IsEndPointAbsorbance() && ReductionSettings.PresentationLogic == DataPresentationLogics.Transmittance)
            {
                displayData.Data = displayData.Data + " " + Resources.Transmittance;
            }
            return displayData;
        }

        private DataAndToolTip GetDataAndToolTipFromValue(double value)
        {
            DataAndToolTip valueData = new DataAndToolTip();
            if (double.IsNaN(value))
            {
                // NaN values are shown as the reason text encoded in the NaN.
                valueData.Data = ReasonForNaNConversionUtility.GetReasonString(ReasonForNaNConversionUtility.WhatNAN(value));
                valueData.AddToolTipData(Resources.Raw, valueData.Data.ToString());
            }
            else
            {
                // Numbers are formatted with the display formatter chosen by the raw data options.
                string formattedValue = DisplayFormatter.Convert(value);
                valueData.Data = formattedValue;
                valueData.AddToolTipData(Resources.Raw, formattedValue);
            }
            return valueData;
        }

        public virtual INumberToStringConverter DisplayFormatter
        {
            // Replaced each time display options are set; derived classes may override the getter.
            get { return _displayFormatter; }
        }

        public virtual INumberToStringConverter ReductionFormatter
        {
            get { return _reductionFormatter; }
        }

        public virtual bool IsEndPointAbsorbance()
        {
            return false;
        }

        public virtual SectionLegendViewModel DisplayLegend
        {
            get;
            private set;
        }

        public string DataFileName
        {
            get
            {
                // Without an experiment or a document there is no data file, and the result is
                // null.
                if (ParentExperiment == null)
                    return null;
                if (mParentExperiment.ParentDocument == null)
                    return null;
                return mParentExperiment.ParentDocument.DataFileName;
            }
        }

        /// <summary>
        /// This method retrieves all the data from the Reader and adds it to main view and zoom view.
        /// </summary>
        /// <param name="readData"></param>
        /// <param name="wells"></param>
        /// <param name="StartWavelength"></param>
        /// <param name="NumberOfWavelengths"></param>
        private void PushReadDataToView(object readData, Collection<WellControlViewModel> wells, int StartWavelength, int NumberOfWavelengths)
        {
            switch (InstrumentSettingsWellType)
            {
                case SMPWellType.EndpointWell:
                    PushEndpointDataToViewModels(wells);
                    break;

                case SMPWellType.KineticWell:
                    // The boxed data set index is unboxed here, so readData must be a boxed int
                    // for kinetic, well scan and membrane reads.
                    int timeIndex = (int)readData;
                    PushKineticDataToViewModels(timeIndex, wells, StartWavelength, NumberOfWavelengths);
                    // After each kinetic data set the raw x and y ranges are pushed again to the
                    // graph wells, so the axes follow the growing data.
                    SetRawDataRangeOnKineticGraphWell(wells);
                    break;

                case SMPWellType.WellScanWell:
                    int currentWellScanIndex = (int)readData;
                    PushWellScanDataToViewModels(currentWellScanIndex, wells, StartWavelength, NumberOfWavelengths);
                    break;

                case SMPWellType.Membrane:
                    // Membrane data is pushed like well scan colour points.
                    int currentMembraneIndex = (int)readData;
                    PushWellScanDataToViewModels(currentMembraneIndex, wells, StartWavelength, NumberOfWavelengths);
                    break;
            }
        }

        #region PUSH DATA
        public virtual void PushAllDataToAllViews()
        {
            if (!HasData)
            {
                return;
            }
            // Locks on the section itself, so two full pushes of the same section cannot
            // interleave.
            lock (this)
            {
                PushAllDataToMainView(true);
                // The zoom view is refreshed only while open, after the main view.
                if (mZoomViewModel != null)
                {
                    PushAllDataToZoomView();
                }
            }
        }

        /// <summary>
        /// Pushes all the data to viewmodels
        /// </summary>
        public void PushAllDataToZoomView()
        {
            if (!HasData)
            {
                return;
            }
            // The zoomed wells get raw data, the reduced plot and indicator traces. Well scan
            // reads showing reduced data also get reduced colour points.
            PushRawDataToViewModels(GetZoomedWellViewModels());
            PushReducedPlotToViewModels(GetZoomedWellViewModels());
            PushIndicatorTraceToViewModels(GetZoomedWellViewModels());

            if (CurrentReaderSettings.ReadType == ReadType.WellScan && CurrentDisplayOptions.IsReducedDataSelected)
                PushWellScanReducedDataToViewModels(GetZoomedWellViewModels());
        }


        /// <summary>
        /// Pushes the reduced numbers to the labels (and optionally the data) of the well view models.
        /// </summary>
        /// <param name="wells"></param>
        /// <param name="isOnMainLabel"></param>
        private void PushReducedNumberToViewModels(Collection<WellControlViewModel> wells, bool isOnMainLabel)
        {
            foreach (WellControlViewModel wellVM in wells)
            {
                // Reads the cached reduced string of the well. RefreshReducedData must have filled
                // it first.
                string displayNumber = GetReducedNumber(wellVM.RowNumber, wellVM.ColumnNumber);
                string reducedLabelDisplayed = GetReducedNumberString(displayNumber);

                // The exact type is compared, so only plain text wells get the number as main
                // data.
                if (isOnMainLabel && wellVM.GetType() == typeof(TextWellVM))
                {
                    (wellVM as TextWellVM).Data = reducedLabelDisplayed;
                }

                // Numeric values go through the reduction formatter; texts such as reasons and
                // messages go through FormatReducedMessageDisplay.
                wellVM.LabelData = reducedLabelDisplayed;
                // Create the label in the form R: <value>
                if (IsAppendReducedLabel && !string.IsNullOrEmpty(reducedLabelDisplayed))
                {
                    wellVM.LabelData = Resources.Reduced + ": " + reducedLabelDisplayed;
                }
                // The tooltip entry is set only while reduced data is displayed.
                if (CurrentDisplayOptions.IsReducedDataDisplayed)
                {
                    wellVM.SetToolTipData(Resources.Reduced, reducedLabelDisplayed);
                }
            }
        }

        private string GetReducedNumberString(string labelData)
        {
            double convertedLabelData;
            string convertStringForUi;

            // Cached values are invariant-culture strings, so they are parsed with the invariant
            // culture before locale formatting.
            if (!string.IsNullOrEmpty(labelData) && double.TryParse(labelData, System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out convertedLabelData))
            {
                convertStringForUi = ReductionFormatter.Convert(convertedLabelData);
            }
            else
            {
                convertStringForUi = FormatReducedMessageDisplay(labelData);
            }
            return convertStringForUi;
        }

        /// <summary>
        /// UI Lables within a well is prefaced with "Reduced:".
        /// Set this property to true in derived classes if a "reduced" prefix lable needs to be added.
        /// </summary>
        public virtual bool IsAppendReducedLabel
        {
            get { return false; }
        }

        private string FormatReducedMessageDisplay(string labelData)
        {
            if (!string.IsNullOrEmpty(labelData))
            {
                // Plates with 24 or more columns shorten the texts so they fit the narrower wells.
                // "Limits" is checked first; when it is found, "Masked" is not replaced.
                if (mReaderSettings.PlateNumberOfColumns >= 24)
                {
                    if (labelData.Contains("Limits"))
                    {
                        return labelData.Replace("Limits", "Lim");
                    }
                    if (labelData.Contains("Masked"))
                    {
                        return labelData.Replace("Masked", "Mask");
                    }
                }
            }
            return labelData;
        }

        private void PushReducedColorPoint(Collection<WellControlViewModel> wells, Collection<Color> colors)
        {
            // Colours map the range between the low and high reduced limits.
            double maxValue = CurrentDisplayOptions.ReducedDataOptions.HighLimit;
            double minValue = CurrentDisplayOptions.ReducedDataOptions.LowLimit;
            ColorMapper colormapper = new ColorMapper(colors, minValue, maxValue);

            foreach (WellControlViewModel vm in wells)
            {
                WellPointsVM wellPointsVM = vm as WellPointsVM;
                Color colorToUse = Colors.White;
                double points;
                // A text that does not parse leaves points at 0 and picks the NaN colour.
                var ddataPresent = Double.TryParse(GetReducedNumber(vm.RowNumber, vm.ColumnNumber), System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out points);

                if (ddataPresent)
                {
                    // Values are rounded to two decimals before the colour lookup, so 1.234 and
                    // 1.229 both map as 1.23.
                    points = Math.Round(points, 2);
                    colorToUse = colormapper.GetColor(points);
                }
                else
                {
                    colorToUse = colormapper.GetColor(double.NaN);
                }

                // Each well is reduced to a single point at grid position 0, 0 with density 1.
                wellPointsVM.ClearData();
                wellPointsVM.Density = 1;

                wellPointsVM.AddWellPoint(0, 0, points, colorToUse);
            }
        }

        /// <summary>
        /// Push Indicator To View Model
        /// </summary>
        /// <param name="wells"></param>
        public void PushIndicatorTraceToViewModels(Collection<WellControlViewModel> wells)
        {
            // Only graph wells get an indicator trace; other wells are skipped.
            foreach (WellControlViewModel wellVM in wells)
            {
                GraphWellVM graphWellVM = wellVM as GraphWellVM;
                if (graphWellVM != null)
                {
                    PlotIndicatorTrace(graphWellVM);
                }
            }
        }
        protected void PushReducedPlotToViewModels(Collection<WellControlViewModel> wells)
        {
            foreach (WellControlViewModel wellVM in wells)
            {
                GraphWellVM graphWellVM = wellVM as GraphWellVM;
                if (graphWellVM != null)
                {
                    AddReducedDataTrace(graphWellVM);
                    RefreshAllTraces(graphWellVM);
                }
            }
            // Autoscaling uses the reduced range that AddReducedDataTrace has just widened.
            AutoscaleData(wells, false);
        }
        public void PushWellScanReducedDataToViewModels(Collection<WellControlViewModel> wells)
        {
            double[] yValues = null;
            // While reading only the reduced range is fixed from the reduction settings; no points
            // are added.
            if (IsReading)
            {
                UpdateYAxisReducedDataRange(yValues);
            }
            else
            {
                int xPosition, yPosition;
                WellPointsVM wellPointsVM = null;


                foreach (WellControlViewModel wellVM in wells)
                {
                    yValues = GetWavelengthCombinationReduced((ushort)wellVM.RowNumber, (ushort)wellVM.ColumnNumber);
                    // Masked wells do not widen the range, but they still get their colour points.
                    if (!wellVM.IsMasked)
                    {
                        UpdateYAxisReducedDataRange(yValues);
                    }

                    if (yValues.Length == 0)
                    {
                        continue;
                    }

                    // The colour scale of each well uses the range accumulated so far, so wells
                    // processed earlier influence those processed later.
                    GetYAxisReducedDataRange(out double minYValue, out double maxYValue);
                    ColorMapper heatColorMapper = new ColorMapper(SMPHeatColors.GetSMPHeatColorList(), minYValue, maxYValue);
                    int totalPoints = MaxPointsReadInAllWells;
                    // One point per well scan position, up to the maximum number of points read in
                    // any well. yValues must hold at least that many values.
                    for (int idx = 0; idx < totalPoints; idx++)
                    {
                        GetWellScanPosition(idx, out xPosition, out yPosition);
                        wellPointsVM = wellVM as WellPointsVM;
                        if (wellPointsVM != null)
                        {
                            wellPointsVM.AddWellPoint(xPosition, yPosition, yValues[idx], heatColorMapper.GetColor(yValues[idx]));
                        }
                    }
                }
                AutoscaleData(wells, false);
            }
        }

        #endregion // push data

        #region public methods
        private void PlotVMaxTrace(GraphWellVM graphWellVM, TraceVM indicatorTrace)
        {
            // The fitted line for this well is clipped to the current reduced y range before it is
            // plotted.
            Collection<Point> points = PointsToPlotVMax(GetVMaxResults(graphWellVM.RowNumber, graphWellVM.ColumnNumber));

            foreach (Point point in points)
            {
                indicatorTrace.AddPoint(point);
            }	
            //Must raise PointsChanged event so that both the PlateOrCuvetteSet and ColumnPlateDataGraph events have the updated point collection
            //No data refresh is required here
            if (indicatorTrace.GetPointsCount() == 0)
            {
                indicatorTrace.ShowSymbols = false;
            }
            // Raising PointsChanged lets every view bound to the trace pick up the new points.
            indicatorTrace.RaisePointsChanged();
            if (graphWellVM != null)
            {
                graphWellVM.AddTrace(indicatorTrace);
                RefreshAllTraces(graphWellVM);
            }
        }

        /// <summary>
        /// Creates a collection of points to plot for the VMax indicator trace.
        /// </summary>
        /// <param name="vMaxResults"></param>
        /// <returns></returns>
        public Collection<Point> PointsToPlotVMax(VMaxResults vMaxResults)
        {
            double minTime, maxTime;
            // The line spans the x range of the data and is clipped to the reduced y range.
            GetXAxisRange(out minTime, out maxTime);

            // The lower y bound is never above 0.
            double minYValue = Math.Min(0, (double)ZoomControlViewModel.RoundToNearestDecimalPlace(YMinReducedDataValue, false));
            double maxYValue = (double)ZoomControlViewModel.RoundToNearestDecimalPlace(YMaxReducedDataValue, true);

            Collection<Point> points = new Collection<Point>();
            // Start Time
            double minYpoint = vMaxResults.Slope * minTime + vMaxResults.YIntercept;
            // Where the line leaves the y range at an end, the point moves to the crossing x of
            // the bound. Example: slope 2, intercept 0, x 0..10 and y 0..5 give (0,0) and (2.5,5).
            if (minYpoint < minYValue)
                points.Add(new Point((minYValue - vMaxResults.YIntercept) / vMaxResults.Slope, minYValue));
            else if (minYpoint > maxYValue)
                points.Add(new Point((maxYValue - vMaxResults.YIntercept) / vMaxResults.Slope, maxYValue));
            else
                points.Add(new Point(minTime, minYpoint));
            // End Time
            double maxYpoint = vMaxResults.Slope * maxTime + vMaxResults.YIntercept;
            if (maxYpoint < minYValue)
                points.Add(new Point((minYValue - vMaxResults.YIntercept) / vMaxResults.Slope, minYValue));
            else if (maxYpoint > maxYValue)
                points.Add(new Point((maxYValue - vMaxResults.YIntercept) / vMaxResults.Slope, maxYValue));
            else
                points.Add(new Point(maxTime, maxYpoint));

            return points;
        }

        public static void PlotIndicatorTrace(string reducedData, TraceVM indicatorTrace, GraphWellVM graphWellVM)
        {
            // The marker runs down to at least 0: the lower end is the smaller of 0 and the
            // rounded graph minimum.
            const int minYPrecision = 0;
            double parsedData;
            // GetReducedData formats with the invariant culture, so the value is parsed with it.
            if (double.TryParse(reducedData, NumberStyles.Float, CultureInfo.InvariantCulture, out parsedData))
            {
                // The marker spans the graph's rounded y range at the x given by the reduced
                // value, for example a time at the maximum.
                double maxYValue = (double)ZoomControlViewModel.RoundToNearestDecimalPlace(graphWellVM.YMax, true);
                double minYValue = (double)ZoomControlViewModel.RoundToNearestDecimalPlace(graphWellVM.YMin, false);
                Point indicatorPoint = new Point(parsedData, maxYValue);
                indicatorTrace.AddPoint(indicatorPoint);
                indicatorTrace.AddPoint(new Point(indicatorPoint.X, Math.Min(minYPrecision, minYValue)));
            }
            // A value that does not parse adds no points, but the trace is still attached and the
            // graph refreshed.
            indicatorTrace.RaisePointsChanged();
            graphWellVM.AddTrace(indicatorTrace);
            RefreshAllTraces(graphWellVM);
        }

        /// <summary>
        /// Update the groups that have been marked invalidated
        /// </summary>
        protected void UpdateInvalidatedGroups()
        {
            // Lets the experiment update the groups whose blanks were invalidated for this
            // section.
            mParentExperiment.ApplyGroupBlankUpdate(this);
        }

        protected void UpdateInvalidatedGroups(IEnumerable<Group> updateGroupList)
        {
            // The groups are invalidated first, so the experiment's update recomputes their
            // blanks.
            InvalidateGroupBlanks(updateGroupList);
            mParentExperiment.ApplyGroupBlankUpdate(updateGroupList, this);
        }

        protected void UpdateSamplesInGroup(IEnumerable<Group> updateSamplesGroupList)
        {
            foreach (Group group in updateSamplesGroupList)
            {
                // Writes each group's sample assignments back to the data model.
                group.CommitSamplesToDataModel();
            }
        }

        /// <summary>
        /// Gets called by the microtiter plate's custom classes.
        /// Push the raw data point in the wavelength to the models.
        /// </summary>
        /// <param name="timeIndex"></param>
        /// <param name="wells"></param>
        /// <param name="startWavelength"></param>
        /// <param name="numberOfWavelengths"></param>
        public void PushKineticDataToViewModels(int timeIndex, Collection<WellControlViewModel> wells, int startWavelength, int numberOfWavelengths)
        {
            // Pushes the given time index to each well. The raw range is recomputed once
            // afterwards if any value fell outside it.
            foreach (WellControlViewModel wellVM in wells)
            {
                PushKineticDataToEachWellViewModel(timeIndex, startWavelength, numberOfWavelengths, wellVM);
            }
            if (YAxisRangeNeedsUpdate)
            {
                UpdateYAxisRawDataRange();
            }
        }

        private void PushKineticDataToEachWellViewModel(int timeIndex, int startWavelength, int numberOfWavelengths, WellControlViewModel wellVM)
        {
            GraphWellVM graphWellVM = null;
            Collection<Point> points = new Collection<Point>();
            // Wells without data, or time indexes not yet read in the well, are skipped.
            if (!GetHasData(wellVM.RowNumber, wellVM.ColumnNumber))
            {
                return;
            }
            int numPointsRead = GetNumberPointsRead(wellVM.RowNumber, wellVM.ColumnNumber);
            if (timeIndex >= numPointsRead)
            {
                return;
            }

            var isFP = IsReadModeFluorescencePolarization;
            graphWellVM = wellVM as GraphWellVM;

            // Adds one point per delivered wavelength, starting at the wavelength index the reader
            // reports.
            for (ushort waveLengthIndex = (ushort)startWavelength; waveLengthIndex < startWavelength + numberOfWavelengths; waveLengthIndex++)
            {
                Measurement measurement = GetMeasurementYValue((ushort)wellVM.RowNumber, (ushort)wellVM.ColumnNumber, (ushort)timeIndex, waveLengthIndex, isFP);

                points.Clear();
                double yValue = measurement.Value;
                // Spectrum reads use the wavelength of the point as x value, other reads the
                // measured time.
                double xValue = CurrentReaderSettings.ReadType == ReadType.Spectrum ? GetSpectrumMeasurementWavelength((ushort)timeIndex) : measurement.Time;

                // Points without a valid x value are skipped.
                if (double.IsNaN(xValue))
                {
                    continue;
                }

                points.Add(new Point(xValue, yValue));
                // Add S-point to view model
                graphWellVM.AddPointToTraces(points, timeIndex, waveLengthIndex);
                // Then, add the P-point to ViewModel
                if (isFP)
                {
                    // The P point goes to the trace at the next index, which matches the S/P trace
                    // order built by InitializeGraphWell.
                    points.Clear();
                    double yValueP = measurement.ValueB;
                    points.Add(new Point(xValue, yValueP));
                    graphWellVM.AddPointToTraces(points, timeIndex, waveLengthIndex + 1);
                }
            }
            points.Clear();
        }

        /// <summary>
        /// Gets called by the microtiter plate's custom classes.
        /// Push the raw data point in the wavelength to the models.
        /// </summary>
        /// <param name="wells"></param>
        /// <param name="startWavelength"></param>
        public void PushWellScanDataToViewModels(Collection<WellControlViewModel> wells, int startWavelength)
        {
            // The number of data sets is taken from the first well and used for all wells, so
            // wells must not be empty.
            var maxPointsRead = GetNumberKineticMeasurements(wells[0].RowNumber, wells[0].ColumnNumber);
            for (var i = 0; i < maxPointsRead; ++i)
                PushWellScanDataToZoomedViewModels(i, wells, startWavelength);
        }

        public void PushWellScanDataToZoomedViewModels(int dataSetIndex, Collection<WellControlViewModel> wells, int wavelength)
        {
            int xPosition, yPosition;
            // All wells get their point at the same grid position for this data set.
            GetWellScanPosition(dataSetIndex, out xPosition, out yPosition);
            double minYValue, maxYValue;
            // The colour scale follows whichever range the current display type uses.
            if (CurrentDisplayOptions.IsRawDataSelected)
                GetYAxisRawDataRange(out minYValue, out maxYValue);
            else
                GetYAxisReducedDataRange(out minYValue, out maxYValue);
            Collection<Color> colors = SMPHeatColors.GetSMPHeatColorList();
            ColorMapper heatColorMapper = new ColorMapper(colors, minYValue, maxYValue);
            bool isFP = IsReadModeFluorescencePolarization;
            WellPointsVM wellPointsVM = null;
            foreach (WellControlViewModel wellVM in wells)
            {
                double yValue = GetMeasurementYValue((ushort)wellVM.RowNumber, (ushort)wellVM.ColumnNumber, (ushort)dataSetIndex, (ushort)wavelength, isFP).Value;
                wellPointsVM = wellVM as WellPointsVM;
                if (wellPointsVM != null)
                    wellPointsVM.AddWellPoint(xPosition, yPosition, yValue, heatColorMapper.GetColor(yValue));
            }
            // A value outside the raw range leads to one range recomputation after all wells were
            // updated.
            if (YAxisRangeNeedsUpdate)
                UpdateYAxisRawDataRange();
        }

        public virtual void PushExternalDataToViewModels()
        {
        }
        public void DisplayExternalInViewModels(PlateOrCuvetteSetSection section)
        {
            // Works on the passed section, which need not be this one, and displays only when its
            // first main well is a membrane graph.
            GraphMembraneVM graphMembrane = section.GetMainWellViewModels().ElementAt(0) as GraphMembraneVM;
            PlateOrCuvetteSetSection sectionParam = section;
            IPlateInfo sectionInfoParam = section.GetPlateInfo();
            // The membrane is addressed as a single position, row 0 and column 0.
            var memebrnscan = new List<RowColumnBase>();
            memebrnscan.Add(new RowColumn(0, 0));
            var displayedData = ExternalDataOpearationWellInfo.Generate(sectionParam, sectionInfoParam, memebrnscan);
            if (graphMembrane != null)
                graphMembrane.DisplayData(displayedData);
        }


        public void PushWellScanDataToViewModels(int dataSetIndex, Collection<WellControlViewModel> wells, int startWavelength, int numberOfWavelengths)
        {
            int xPosition, yPosition;
            GetWellScanPosition(dataSetIndex, out xPosition, out yPosition);
            // Well scan shows only the first wavelength, so points are added only when index 0
            // lies in the delivered block. The value is read at startWavelength.
            int selectedWavelength = GetSelectedWavelengthIndexForWellScan();
            double minYValue, maxYValue;
            if (CurrentDisplayOptions.IsRawDataSelected)
                GetYAxisRawDataRange(out minYValue, out maxYValue);
            else
                GetYAxisReducedDataRange(out minYValue, out maxYValue);
            Collection<Color> colors = SMPHeatColors.GetSMPHeatColorList();
            ColorMapper heatColorMapper = new ColorMapper(colors, minYValue, maxYValue);
            bool isFP = IsReadModeFluorescencePolarization;
            for (ushort waveLengthIndex = (ushort)startWavelength; waveLengthIndex < startWavelength + numberOfWavelengths; waveLengthIndex++)
            {
                if (waveLengthIndex == selectedWavelength)
                {
                    WellPointsVM wellPointsVM = null;
                    foreach (WellControlViewModel wellVM in wells)
                    {
                        double yValue = GetMeasurementYValue((ushort)wellVM.RowNumber, (ushort)wellVM.ColumnNumber, (ushort)dataSetIndex, (ushort)startWavelength, isFP).Value;
                        wellPointsVM = wellVM as WellPointsVM;

                        if (wellPointsVM != null)
                        {
                            wellPointsVM.AddWellPoint(xPosition, yPosition, yValue, heatColorMapper.GetColor(yValue));
                        }
                    }
                }
            }
            if (YAxisRangeNeedsUpdate)
            {
                UpdateYAxisRawDataRange();
            }
        }

        protected void PushReducedDataToViewModels(Collection<WellControlViewModel> wells)
        {
            // Without data nothing is pushed.
            if (!HasData)
                return;
            // The labels always go to the main wells, whatever collection was passed.
            PushReducedNumberToViewModels(GetMainWellViewModels(), false);
            switch (CurrentDisplayOptions.ReducedDataOptions.SelectedDisplayMode)
            {
                case ReducedDisplayMode.Number:
                    // Number mode also writes the reduced text as the main data of plain text
                    // wells.
                    PushReducedNumberToViewModels(GetMainWellViewModels(), true);
                    break;
                case ReducedDisplayMode.Plot:
                    // Plot mode draws the reduced trace and then the indicator trace on the given
                    // wells.
                    PushReducedPlotToViewModels(wells);
                    PushIndicatorTraceToViewModels(wells);
                    break;
                case ReducedDisplayMode.Grayscale:
                case ReducedDisplayMode.ColorMap:
                    // Grayscale and colour map use the colour list configured in the reduced
                    // options.
                    PushReducedColorPoint(wells, CurrentDisplayOptions.ReducedDataOptions.ReducedDataColors);
                    break;
            }
        }

        public void PlotIndicatorTrace(GraphWellVM graphWellVM)
        {
            // The indicator trace is visible only while reduced data is the selected display type.
            TraceVM indicatorTrace = new TraceVM
            {
                Name = Resources.IndicatorTraceName,
                Color = Color.FromArgb(255, 255, 99, 0),
                ShowSymbols = false,
                IsVisible = CurrentDisplayOptions.IsReducedDataSelected
            };

            // Vmax reductions draw the fitted line. Time-based and custom reductions draw a
            // vertical marker at the reduced value. Any other reduction removes an existing
            // indicator trace.
            switch (ReductionSettings.ReductionOption)
            {
                case ReductionOptions.VmaxMilliUnitsPerMin:
                case ReductionOptions.Vmax40:
                case ReductionOptions.Vmax_n_Points:
                    PlotVMaxTrace(graphWellVM, indicatorTrace);
                    break;
                case ReductionOptions.Time24:
                case ReductionOptions.TimeAtMaximum:
                case ReductionOptions.Time_nPeak:
                case ReductionOptions.Time_nPeakl40:
                case ReductionOptions.Custom:
                    string reducedData = GetReducedNumber(graphWellVM.RowNumber, graphWellVM.ColumnNumber);
                    PlotIndicatorTrace(reducedData, indicatorTrace, graphWellVM);
                    break;
                default:
                    DeleteTraceAndRefreshGraph(graphWellVM, indicatorTrace.Name);
                    break;
            }
        }

        public static void DeleteTraceAndRefreshGraph(GraphWellVM graphWellVM, string traceName)
        {
            if (graphWellVM != null)
            {
                // The graph is refreshed only when a trace of that name existed and was deleted.
                if (graphWellVM.DeleteTrace(traceName))
                {
                    RefreshAllTraces(graphWellVM);
                }
            }
        }

        /// <summary>
        /// Call Refresh All Traces
        /// </summary>
        /// <param name="graphWellVM"></param>
        public static void RefreshAllTraces(GraphWellVM graphWellVM)
        {
            int resetIndex = 0;
            Collection<TraceVM> traces = new Collection<TraceVM>();

            // Removes the first trace until none are left, collecting them in their original
            // order. Setting them again makes the graph rebuild every trace.
            while (resetIndex != graphWellVM.Traces.Count())
            {
                traces.Add(graphWellVM.Traces.ElementAt(resetIndex));
                graphWellVM.RemoveTrace(resetIndex);
            }
            graphWellVM.SetTraces(traces);
        }

        #endregion // public methods
        /// <summary>
        /// Initializes the zoom plate control view model.
        /// </summary>
        private void InitializeZoomPlateControlViewModel()
        {
            // The zoom wells are always initialised as raw-type wells, whatever the main view
            // currently shows.
            mZoomViewModel = new ZoomControlViewModel(this, SelectedWellsOrCuvettes);
            InitializeWells(mZoomViewModel.SelectedWellList, RawDataWellType, DataDisplayMode.Raw);

            // A well scan showing reduced data gets reduced colour points; everything else gets
            // raw data and reduced labels.
            if (CurrentReaderSettings.ReadType == ReadType.WellScan && CurrentDisplayOptions.IsReducedDataSelected)
            {
                PushWellScanReducedDataToViewModels(GetZoomedWellViewModels());
            }
            else
            {
                PushRawDataToViewModels(GetZoomedWellViewModels());
                PushReducedNumberToViewModels(GetZoomedWellViewModels(), false);
            }

            // Graph wells also get the reduced plot. The indicator trace is added only outside a
            // read, once reduced values are final.
            if (RawDataWellType == WellTypes.GraphWell)
            {
                PushReducedPlotToViewModels(GetZoomedWellViewModels());
            }
            if (!IsReading)
            {
                PushIndicatorTraceToViewModels(GetZoomedWellViewModels());
            }
        }

        /// <summary>
        /// Opens the zoom well window.
        /// </summary>
        /// <returns></returns>
        public virtual ZoomControlViewModel OpenZoomWindow()
        {
            // Returns null when the derived class does not allow zooming.
            if (IsZoomEnabled())
            {
                InitializeZoomPlateControlViewModel();
                return mZoomViewModel;
            }
            return null;
        }

        /// <summary>
        /// Closes the zoom well window.
        /// </summary>
        public void CloseZoomWellWindow()
        {
            // With the reference dropped, later pushes no longer update zoomed wells.
            mZoomViewModel = null;
        }

        #region MicrotiterPlate Accessor/Mutator
        /// <summary>
        /// Gets the Column Location from the filename for the specific index.
        /// </summary>
        /// <param name="index">1-based index.</param>
        public static string GetColumnLabel(int index)
        {
            // The index is cast to ushort, so values outside 0 to 65535 wrap before the label is
            // looked up.
            return DocumentModelWrapper.PlateSection.GetColLabel((ushort)index);
        }

        /// <summary>
        /// Gets the Row Location from the filename for the specific index.
        /// </summary>
        /// <param name="index">1-based index.</param>
        public static string GetRowLabel(int index)
        {
            return DocumentModelWrapper.PlateSection.GetRowLabel((ushort)index);
        }
        #endregion // microtiter plate accessor/mutator

        public IZoomWellControlSettings GetZoomWellControlSettings(string serializedSettings)
        {
            // Builds zoom settings for the selected wells from a serialized string.
            return new ZoomControlSettings(this.SelectedWellsOrCuvettes, serializedSettings);
        }
        #endregion // read methods
        #region Properties
        // IExperimetntsChildSection
        IExperimentSection IExperimentsChildSection.ParentExperiment
        {
            get
            {
                return mParentExperiment;
            }
        }

        public IExperimentSection ParentExperiment
        {
            get
            {
                return mParentExperiment;
            }
        }

        /// <summary>
        /// Gets or sets the user control associated with this viewmodel.
        /// </summary>
        /// <value>
        /// The user control for a plate or cuvette set section.
        /// </value>
        public virtual IPlateOrCuvetteSetUI PlateOrCuvetteSetUI
        {
            get
            {
                return mPlateOrCuvetteSetUI;
            }
            set
            {
                // Null is allowed; each caller checks for a view before using it.
                mPlateOrCuvetteSetUI = value;
                OnPropertyChanged("PlateOrCuvetteSetUI");
            }
        }

        private IPlateOrCuvetteSetUI mPlateOrCuvetteSetUI;

        /// <summary>
        /// Gets or sets the current reader settings.
        /// </summary>
        /// <value>
        /// The current reader settings.
        /// </value>
        public virtual ReaderSettingsBase CurrentReaderSettings
        {
            // The same field as ReaderSettings.
            get { return mReaderSettings; }
            // Assigning here bypasses SetCurrentReaderSettings, so data, groups and calculation
            // are not updated.
            internal set { mReaderSettings = value; }
        }

        /// <summary>
        /// Gets or sets the current reader info legend which describes when reads are performed and with what reader.
        /// </summary>
        /// <value>
        /// The current reader info legend.
        /// </value>
        public virtual LegendData ReadInfoLegend
        {
            get
            {
                return mPlateLegendData;
            }
            set
            {
                mPlateLegendData = value;

                string start = "";
                // Only read details starting with "Start Read" yield a start time. Any other text
                // passes an empty string to the model.
                if (mPlateLegendData.ReadDetails != null && mPlateLegendData.ReadDetails.StartsWith("Start Read"))
                {
                    // Skips the first 12 characters. Example: "Start Read: abc\r\ndef" yields
                    // "abc".
                    int readIndex = 12; // this is the start of the actual time string in mReadInfo;
                    if (readIndex < mPlateLegendData.ReadDetails.Length)
                    {
                        // The time text ends at the first line break when that break lies beyond
                        // the start index; otherwise the rest of the string is used.
                        int firstNewline = mPlateLegendData.ReadDetails.IndexOf("\r\n");
                        start = (firstNewline > readIndex ?
                            mPlateLegendData.ReadDetails.Substring(readIndex, firstNewline - readIndex) :
                            mPlateLegendData.ReadDetails.Substring(readIndex)).Trim();
                        // get the time string after "Start Read" and trim any beginning space non-sense, and non \r\n end
                    }
                }
                // The base ModelPlateOrCuvetteSetSection is null, so this setter relies on a
                // derived class supplying the model.
                ModelPlateOrCuvetteSetSection.SetReadStartTime(start);
                OnPropertyChanged("ReadInfoLegend");
            }
        }

        /// <summary>
        /// Gets or sets the plate settings parameter suite.
        /// </summary>
        /// <value>
        /// The plate settings parameter suite.
        /// </value>
        public virtual IParameterBase PlateSettingsParameterSuite
        {
            get { return mPlateSettingsParameterSuite; }
            set
            {
                // Raises PropertyChanged so the settings legend rebinds.
                mPlateSettingsParameterSuite = value;
                OnPropertyChanged("PlateSettingsParameterSuite");
            }
        }

        protected ReaderSettingsUIWrapper ReaderSettingsUIWrapper
        {
            // Set by GetReaderSettingsPane and cleared by UpdateSettings and CancelSettingsEdit.
            get { return mReaderSettingsUIWrapper; }
            set { mReaderSettingsUIWrapper = value; }
        }

        public virtual bool IsReading
        {
            get { return mIsReadingPlate; }
            set
            {
                // Raises PropertyChanged on every assignment, even when the value does not change.
                mIsReadingPlate = value;
                OnPropertyChanged("IsReading");
            }
        }

        /// <summary>
        /// Overriden Getter/Setter for the Selected property of the section
        ///     specific to sections with data (such as Plate and Cuvette sections)
        /// </summary>
        public override bool IsSelected
        {
            get
            {
                return base.IsSelected;
            }
            set
            {
                // The base selection is updated before the view is switched back on deselection.
                base.IsSelected = value;
                // We are turning off the control key event when a different Plate Section is selected.
                // This will sync the selected controls with the motion of the Ctrl + shift + keys
                ReleaseControlShiftKeys(value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the plate/cuvette section is the only one selected.
        /// </summary>
        public bool IsTheOnlySectionSelected
        {
            // Asks the parent experiment; an experiment with none or one selected section gives
            // true.
            get { return !mParentExperiment.IsMoreThanOneSectionSelected; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has data loss.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has data loss; otherwise, <c>false</c>.
        /// </value>
        public virtual bool DataLostDuringRead
        {
            // Set to true by ReadControllerDataReady when a data set reports loss. OnReadCompleted
            // reads it to warn about non-endpoint reads.
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether the instrument settings for the section is endpoint, well scan, membrane or kinetics.
        /// </summary>
        /// <value>
        /// A value of <see cref="SMPWellType"/> indicating what type of saved Settings intance this plate or cuvette section is set for.
        /// </value>
        public SMPWellType InstrumentSettingsWellType
        {
            get
            {
                // Endpoint, well scan and membrane scan reads map to their own well types.
                // Kinetic, spectrum and any other read type map to kinetic graph wells.
                switch (CurrentReaderSettings.ReadType)
                {
                    case ReadType.Endpoint:
                        return SMPWellType.EndpointWell;
                    case ReadType.WellScan:
                        return SMPWellType.WellScanWell;
                    case ReadType.MembraneScan:
                        return SMPWellType.Membrane;
                    default:
                        return SMPWellType.KineticWell;
                }
            }

        }
        /// <summary>
        /// Gets a value indicating whether the current reader settings are not imported settings and are compatible with the reader.
        /// </summary>
        /// <value>
        /// A value of <c>true</c> if the current settings can be used for a read; otherwise, <c>false</c>.
        /// </value>
        public bool IsCurrentReaderSettingsCompatibleForRead
        {
            get
            {
                // Imported settings are rejected before the reader is asked about compatibility.
                return !(CurrentReaderSettings is SoftMaxPro.Import.ReaderSettings.ImportedPlateDataSettings) && DocumentController.Reader.IsReaderSettingsCompatibleForRead(CurrentReaderSettings);
            }
        }

        /// <summary>
        /// Passed to the template editor as the displayed plate name.
        /// </summary>
        public string PlateName { get; set; }

        /// <summary>
        /// Gets or sets the accessor for the view model that drives the acquired data display options UI
        /// </summary>
        /// <value>
        /// The view model for the acquired data
        /// </value>
        public virtual AcquiredDataDisplayOptionsViewModel DisplayOptionsAcquiredDataDisplayOptionsViewModel
        {
            get
            {
                return mAcquiredDataDisplayOptionsViewModel;
            }
            set
            {
                mAcquiredDataDisplayOptionsViewModel = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum reduced data value in the y-shown of the current main view.
        /// </summary>
        public virtual double YMinReducedDataValue { get; protected internal set; }

        /// <summary>
        /// Gets or sets the maximum reduced data value in the y-shown of the current main view.
        /// </summary>
        public virtual double YMaxReducedDataValue { get; protected internal set; }

        /// <summary>
        /// Gets or sets a flag regarding whether the y-axis range needs updating
        /// </summary>
        /// <remarks>This is only set when the axis range needs to be decreased and so has to read 
        /// all of the data rather than just compare min and max values</remarks>
        public bool YAxisRangeNeedsUpdate { get; set; }

        /// <summary>
        /// Gets or sets the minimum value in the y-shown of the current main view.
        /// </summary>
        public virtual double YMinRawDataValue { get; protected set; }

        /// <summary>
        /// Gets or sets the maximum value in the y-shown of the current main view.
        /// </summary>
        public virtual double YMaxRawDataValue { get; protected set; }

        public virtual Collection<string> PlateBlankAverageValues
        {
            get
            {
                // The base reports no plate blank averages and returns a new empty collection on
                // each call.
                return new Collection<String>();
            }
        }

        public int NumberOfRows
        {
            // Plate dimensions come from the reader settings and size the reduced data array.
            get { return CurrentReaderSettings.PlateNumberOfRows; }
        }

        public int NumberOfColumns
        {
            get { return CurrentReaderSettings.PlateNumberOfColumns; }
        }

        #endregion

        #region Is and get methods

        public bool IsKineticPlate()
        {
            // Only the kinetic read type counts; spectrum reads do not.
            return CurrentReaderSettings.ReadType == ReadType.Kinetic;
        }

        public override string GetExperimentName()
        {
            return mParentExperiment.Name;
        }

        public bool IsSettingTypePlate()
        {
            // True when the settings are of the plate type.
            return CurrentReaderSettings.SettingsType == SettingsType.Plate;
        }
        #endregion

        #region "WELL SCAN"

        /// <summary>
        /// Gets the selected wavelength index for well scan.
        /// </summary>
        /// <returns></returns>
        public static int GetSelectedWavelengthIndexForWellScan()
        {
            //For a well scan the display displays only one wavelength.
            return 0; // The first wavelength is used for the display.
        }

        #endregion

        #region IReducedData Accessors

        /// <summary>
        /// Gets the status of whether the plate contains data.
        /// </summary>
        public virtual bool HasData
        {
            get
            {
                return mHasData;
            }
            set
            {
                // Every assignment, even an unchanged one, marks the section modified, notifies
                // derived classes and raises PropertyChanged.
                mHasData = value;
                RaiseSectionModifiedEvent(this, null);
                OnPlateOrCuvetteDataChanged();
                OnPropertyChanged("HasData");
            }
        }

        /// <summary>
        /// Gets the status of whether the plate contains reduction data.
        /// </summary>
        public virtual bool HasReducedData
        {
            get
            {
                return mHasReducedData;
            }
            set
            {
                // Stores the flag without raising any event.
                mHasReducedData = value;
            }
        }


        public virtual ZoomControlViewModel ZoomPlateControlViewModel
        {
            get { return mZoomViewModel; }
        }

        /// <summary>
        /// Opens the Reduction Settings for the PlateSection.
        /// </summary>
        public virtual void EditReductionSettings()
        {
            // The dialog edits a clone of the reduction settings. SetEditedReductionSettings
            // applies it only when OK was clicked.
            ReductionViewModelInitializationParameters reductionViewModelInitializationParameters = GetReductionViewModelInitializationParameters();
            ReductionViewModel reductionViewModel = new ReductionViewModel(reductionViewModelInitializationParameters, ReductionSettings.Clone(), mReaderSettings.GetReaderDictionary());
            if (PlateOrCuvetteSetUI != null)
            {
                PlateOrCuvetteSetUI.InvokeReduction(reductionViewModel);
            }
        }

        /// <summary>
        /// Refresh the array of reduced data and reset the progress of reduced data ready.
        /// </summary>
        public virtual void RefreshReducedData()
        {
            foreach (WellControlViewModel wellVM in GetMainWellViewModels())
            {
                // Wells without data keep their previous cached value and label.
                if (!GetHasData(wellVM.RowNumber, wellVM.ColumnNumber))
                {
                    continue;
                }

                WellControlViewModel wellControlViewModel = wellVM;
                // The label is cleared before it is set again, so bindings see a change even when
                // the text stays the same.
                wellControlViewModel.LabelData = string.Empty;
                // update reduce number array using selected reduction options.
                mRefreshedReducedData[wellVM.RowNumber][wellVM.ColumnNumber] = GetReducedData((ushort)wellVM.RowNumber, (ushort)wellVM.ColumnNumber);
                // The cached string stays invariant-culture; the label gets the formatted version.
                wellControlViewModel.LabelData = GetReducedNumberString(mRefreshedReducedData[wellVM.RowNumber][wellVM.ColumnNumber]);

                // An open zoom view gets the same label on its matching graph well.
                if (ZoomPlateControlViewModel != null)
                {
                    GraphWellVM zoomedGraphWell = ZoomPlateControlViewModel.GetWellVM(wellVM.RowNumber, wellVM.ColumnNumber) as GraphWellVM;
                    if (zoomedGraphWell != null)
                    {
                        zoomedGraphWell.LabelData = string.Empty;
                        zoomedGraphWell.LabelData = wellControlViewModel.LabelData;
                    }
                }
            }
            // Invalidating first forces CalculateDisplayOptionsLimits to recompute from the fresh
            // values instead of keeping the earlier limits.
            InvalidateDisplayOptionLimits();
            CalculateDisplayOptionsLimits();
            mHasReducedData = true;
        }

        /// <summary>
        /// Invalidates Display Option Limits
        /// </summary>
        public virtual void InvalidateDisplayOptionLimits()
        {
            // Invalidation also zeroes both limits until they are recalculated.
            CurrentDisplayOptions.ReducedDataOptions.IsLimitsInvalidated = true;
            CurrentDisplayOptions.ReducedDataOptions.LowLimit = 0D;
            CurrentDisplayOptions.ReducedDataOptions.HighLimit = 0D;
        }

        /// <summary>
        /// Calculates Display Options limits
        /// </summary>
        public virtual void CalculateDisplayOptionsLimits()
        {
            // Valid limits are kept, so limits set through display options survive until the next
            // invalidation.
            if (!CurrentDisplayOptions.ReducedDataOptions.IsLimitsInvalidated)
            {
                return;
            }
            List<double> reducedData = new List<double>();

            double point;

            foreach (WellControlViewModel vm in GetMainWellViewModels())
            {
                // Masked wells do not affect the limits.
                if (vm.IsMasked)
                {
                    continue;
                }

                // The values are stored in invariant format, so they are parsed with the
                // invariant culture.
                if (!Double.TryParse(mRefreshedReducedData[vm.RowNumber][vm.ColumnNumber], NumberStyles.Float, CultureInfo.InvariantCulture, out point))
                    point = 0;

                // Texts that do not parse, such as reasons or a blank, count as 0. Example:
                // {"2.5", "0.7", " "} gives low 0 and high 2.5.
                reducedData.Add(point);
            }

            // After sorting, the first and last entries are the low and high limits.
            reducedData.Sort();

            // Without unmasked wells both limits are 0.
            if (reducedData.Count == 0)
            {
                CurrentDisplayOptions.ReducedDataOptions.LowLimit = 0;
                CurrentDisplayOptions.ReducedDataOptions.HighLimit = 0;
            }
            else
            {
                CurrentDisplayOptions.ReducedDataOptions.LowLimit = reducedData[0];
                CurrentDisplayOptions.ReducedDataOptions.HighLimit = reducedData[reducedData.Count - 1];
            }

            CurrentDisplayOptions.ReducedDataOptions.IsLimitsInvalidated = false;

            // The colour map legend is rebound because its scale depends on the limits.
            OnPropertyChanged("IsColorMapLegendVisible");
            
        }

        /// <summary>
        /// Gets the reduced data.
        /// </summary>
        /// <param name="rowIndex">Row index of sample</param>
        /// <param name="colIndex">Column index of sample</param>
        /// <returns>string</returns>
        public virtual string GetReducedData(ushort rowIndex, ushort colIndex)
        {
            // A well with a bad path check gets the invalid path check message when path check is
            // applied or the wavelength combination refers to path length.
            if ((ReductionSettings.IsPathCheckApplied || ReductionSettings.WavelengthCombination.Contains("!Pathlength")) && !GetIsPathCheckDataGood(rowIndex, colIndex, 0))
            {
                return ResourceHelper.GetString("InvalidPathCheckValue");
            }

            double result = ModelPlateOrCuvetteSetSection.GetReducedMeasurementValue(rowIndex, colIndex);
            if (!double.IsNaN(result))
            {
                // The "R" round-trip format with the invariant culture keeps the full value, so
                // parsing it back gives the same double.
                return result.ToString("R", CultureInfo.InvariantCulture);
            }
            var reasonForNan = NaNUtilities.WhatNAN(result);
            // A NaN without a reason code becomes a single space, which later parsing treats as no
            // value.
            if (reasonForNan == 0)
            {
                return " ";
            }
            else
                return ReasonForNaNConversionUtility.GetReasonString((short)reasonForNan);
        }

        /// <summary>
        /// Get Reduced number
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        /// <returns></returns>
        public virtual string GetReducedNumber(int rowIndex, int colIndex)
        {
            // Returns the cached string; the array must be allocated and filled first.
            return mRefreshedReducedData[rowIndex][colIndex];
        }

        /// <summary>
        /// Applies the Reduction settings.
        /// </summary>
        /// <param name="newReductionSettings"></param>
        protected virtual void ApplyReductionSettings(DataReductionSettings newReductionSettings)
        {
            SmpLogger.Trace(TraceEventId.ReductionSettingsChanged, "[Plate/Cuvette] ApplyReductionSettings...", String.Empty);
            bool forceUpdateGroupBlank = false;
            // The old settings are cloned before the swap, because the comparison below needs the
            // previous values.
            DataReductionSettings oldReductionSettings = ReductionSettings.Clone();

            lock (mParentExperiment.LockObject) // lock experiment model instead of document model to allow external silent operations that Acquire Data at the same time
            {
                ReductionSettings = newReductionSettings;

                // Any difference in the compared fields forces a group blank update.
                if (CheckIfReductionSettingsAreChanged(newReductionSettings, oldReductionSettings))
                {
                    forceUpdateGroupBlank = true;
                }
                else
                {
                    // Raw group blank mode always forces the update, even when nothing else
                    // changed.
                    if (newReductionSettings.GroupBlankMode == GroupBlankModes.Raw) //This setting is too important to lose, the update has to take place
                        forceUpdateGroupBlank = true;
                }

                // Blanks are only invalidated inside the lock. The update itself runs after the
                // lock, in UpdateInvalidatedGroups.
                if (forceUpdateGroupBlank)
                    InvalidateGroupBlanks(); //will be update after the lock section with UpdateInvalidatedGroups(); in order not to enter lock twice.

                // A baseline option marks the model's time intervals as not constant.
                if (newReductionSettings.BaselineOption != BaselineOptions.NotApplicable)
                    ModelPlateOrCuvetteSetSection.SetTimeIntervalIsConstant(false);
            }
            // Recalculation is skipped only while this section itself is being read.
            if (DocumentController.ReadController.ReadingPlateOrCuvetteSet == null || DocumentController.ReadController.ReadingPlateOrCuvetteSet != this || !DocumentController.ReadController.ReadingPlateOrCuvetteSet.IsReading)
            {
                CheckCalculationChanged();
            }
            // Rewrites the reduction part of the legend without reader information.
            UpdateLegendData(DataAcquisitionSectionOperation.ReductionSettingsUpdated, String.Empty, String.Empty, true);

            if (forceUpdateGroupBlank)
                UpdateInvalidatedGroups();

            // Marks the section modified once the settings and groups are in place.
            RaiseSectionModifiedEvent(this, null);
            SmpLogger.Trace(TraceEventId.ReductionSettingsChanged, "[Plate/Cuvette] Reduction Settings updated - section name: " + Name, String.Empty);
        }

        protected void OnSetCurrentReaderSettingsResetReductionSettings(ReaderSettingsBase oldSettingsBase)
        {
            // IsResetToDefault affects only the next two calls. ResetReductionSettings builds its
            // own parameters again.
            ReductionViewModelInitializationParameters reductionViewModelInitializationParameters = GetReductionViewModelInitializationParameters();
            reductionViewModelInitializationParameters.IsResetToDefault = true;
            reductionViewModelInitializationParameters.ResetLagTimeOrStartWavelengthAndEndTimeOrEndWavelength(ReductionSettings);
            // Path-check-based settings are reset when there are no old settings or when path
            // check use changed.
            if (oldSettingsBase == null || (oldSettingsBase.IsPathCheckUsed != CurrentReaderSettings.IsPathCheckUsed))
            {
                reductionViewModelInitializationParameters.ResetPathCheckBasedReductionSettings(ReductionSettings);
            }
            // A change of mode name or read type resets the reduction settings to defaults;
            // otherwise they are adjusted while keeping the user's choices.
            if (oldSettingsBase == null || !((oldSettingsBase.GetReaderDictionary().FindStringItem("ModeName").Equals(CurrentReaderSettings.GetReaderDictionary().FindStringItem("ModeName"))) && (oldSettingsBase.ReadType == CurrentReaderSettings.ReadType)))
            {
                ResetReductionSettings(true);
            }
            else
                ResetReductionSettings(false);
        }


        internal virtual void UpdateAssignments(TemplatePlate templatePlate, bool resetDependentSettings)
        {
            // Compared before the template is replaced, in order and element by element, so the
            // same blanks in a different order count as changed.
            bool plateBlanksHaveChanged = !templatePlate.PlateBlanks.SequenceEqual(TemplatePlate.PlateBlanks);
            TemplatePlate = templatePlate;
            // The model's blanks are synchronised with the new template right away.
            SyncPlateBlanks();
            if (resetDependentSettings)
            {
                if (plateBlanksHaveChanged)
                {
                    // Plate blank use follows whether the new template has plate blanks, but only
                    // when the blanks changed.
                    ReductionSettings.IsPlateBlankApplied = templatePlate.PlateBlanks.Count > 0;
                }
                // Counts as a change only when group blanks are being switched on. The new group
                // blank mode is then Raw for well scan reads and Both otherwise.
                bool groupBlanksHaveChanged = !ReductionSettings.IsGroupBlankApplied && TemplatePlate.AssignedSamplesGroupsHaveGroupBlanks;
                ReductionSettings.IsGroupBlankApplied = TemplatePlate.AssignedSamplesGroupsHaveGroupBlanks;
                if (groupBlanksHaveChanged)
                {
                    ReductionSettings.GroupBlankMode = (CurrentReaderSettings.ReadType) == ReadType.WellScan ? GroupBlankModes.Raw : GroupBlankModes.Both;
                }
            }
            // The reduction settings are re-applied without resetting to defaults, so the blank
            // changes take effect.
            ResetReductionSettings(false);
        }

        protected virtual void SyncPlateBlanks()
        {
            // Clears every blank in the model, then marks each template plate blank position.
            SampleContainerModel.ClearBlanks();
            foreach (RowColumn rowColumn in TemplatePlate.PlateBlanks)
            {
                SampleContainerModel.SetBlank((ushort)rowColumn.RowIndex, (ushort)rowColumn.ColumnIndex);
            }
        }

        /// <summary>
        /// Called when the device has completed reading
        /// This logic relies on ReductionSettings already containing whatever reduction settings values were used during the read
        /// Must set HasData true after ReductionSettings so data visualization knows which options it can show or hide
        /// </summary>
        /// <param name="readCompletedEventArgs"></param>
        public virtual void OnReadCompleted(ReadCompletedEventArgs readCompletedEventArgs)
        {
            // The limits are invalidated so that the reduced data refresh below recalculates them
            // from the final values.
            InvalidateDisplayOptionLimits();
            // With reduced data shown, a full push with refresh updates the colour scale and all
            // wells. With raw data shown, the raw range is recomputed and the reduced values are
            // refreshed for the labels.
            if (CurrentDisplayOptions.IsReducedDataSelected)
            {
                PushAllDataToMainView(true); // Call Refresh reduced data which will update color scale and all wells
            }
            else
            {
                UpdateYAxisRawDataRange();
                AutoscaleData(GetMainWellViewModels(), CurrentDisplayOptions.IsRawDataSelected);
                RefreshReducedData();
            }
            // An open zoom view gets the final reduced plot and indicator traces. When reduced
            // data is shown it also gets the well scan reduced colour points.
            if (ZoomPlateControlViewModel != null)
            {
                PushReducedPlotToViewModels(GetZoomedWellViewModels());
                PushIndicatorTraceToViewModels(GetZoomedWellViewModels());

                if (CurrentDisplayOptions.IsReducedDataSelected)
                {
                    PushWellScanReducedDataToViewModels(GetZoomedWellViewModels());
                }
            }
            // An open display options dialog receives the recalculated limits.
            if (DisplayOptionsAcquiredDataDisplayOptionsViewModel != null)
            {
                DisplayOptionsAcquiredDataDisplayOptionsViewModel.ReducedDataOptionsLowLimit = CurrentDisplayOptions.ReducedDataOptions.LowLimit;
                DisplayOptionsAcquiredDataDisplayOptionsViewModel.ReducedDataOptionsHighLimit = CurrentDisplayOptions.ReducedDataOptions.HighLimit;
            }

            SmpLogger.Trace(TraceEventId.ReadCompleted, "[Plate/Cuvette] Read completed - Section Name: " + Name, "");
            mParentExperiment.RefreshGroupsAndGraphs();

            // The section stops receiving reader events until the next read subscribes again.
            UnsubscribeReaderEvents();

            // Data loss is reported for non-endpoint reads, and only when a user interface exists.
            if (CurrentReaderSettings.ReadType != ReadType.Endpoint && DataLostDuringRead)
            {
                if (DocumentController.User != null)
                {
                    DocumentController.User.NotifyOrConfirm(new NotificationParameters(Properties.Resources.DataLostDuringRead, ConfirmationOption.Ok));
                }
            }
            // Kinetic reads remove unread data points from the model and rebuild the display
            // legend.
            if (CurrentReaderSettings.ReadType == ReadType.Kinetic)
            {
                EraseUnreadData();
                UpdateDisplayLegend();
            }
        }

        public virtual void EraseUnreadData()
        {
            // Forwards to the model, which erases the unread data.
            ModelPlateOrCuvetteSetSection.EraseUnreadData();
        }

        public bool IsColorMapLegendVisible
        {
            get
            {
                // Visible only with data, reduced data selected and a colour scale or grayscale
                // mode.
                return HasData && CurrentDisplayOptions.IsReducedDataSelected && CurrentDisplayOptions.ReducedDataOptions.IsColorscaleOrGrayscaleSelected;
            }
        }
        #endregion
        #region DeviceAndTransfer
        /// <summary>
        /// This method is called by concrete kinetic plate or cuvette set section read data call, or when reading indicator data file.
        /// The base method always returns true.
        /// </summary>
        /// <param name="suppressPrompts">do not prompt the user for action if some potential problem arises - this can be done by the doc controller later</param>
        /// <returns></returns>
        public virtual bool ReadData(bool suppressPrompts, bool ignoreReaderSettingsCompatibilityCheck, bool isAppendRead)
        {
            // The base does nothing and reports success; derived sections perform the read.
            return true;
        }

        /// <summary>
        /// Checks For Settings Compatibility
        /// </summary>
        /// <returns></returns>
        protected virtual bool CheckForSettingsCompatibility()
        {
            if (!IsCurrentReaderSettingsCompatibleForRead)
            {
                // The trace entry holds the reader and the current settings parameters so the
                // mismatch can be diagnosed.
                string readerName = "Reader: " + DocumentController.ReadController.Reader;
                string traceString = "\r\n" + readerName + CurrentReaderSettings.GetSettingsParameters().ToString().TrimEnd(new char[0]);
                SmpLogger.Trace(TraceEventId.PlateSectionRead, "[PlateSection] Plate: " + Name, string.Empty);
                SmpLogger.Trace(TraceEventId.PlateSectionRead, "[PlateSection] Reader Settings Not Compatible", traceString);
                DisplayIncompatibleReaderSettingsDialog();
                return false;
            }
            return true;
        }

        /// <summary>
        /// This method is called by derived kinetic ReadData() method.
        /// Prepares data structures for read and subscribes to reader events.
        /// </summary>
        protected virtual void PrepareDataStructuresForRead(bool isAppendRead)
        {
            // Data structures are prepared before subscribing, so no data set can arrive before
            // they are ready.
            PrepareDataScrutures(isAppendRead);
            SubscribeReaderEvents();
        }

        protected void PrepareDataScrutures(bool isAppendRead)
        {
            // An appended read extends the existing data by the configured time samples and keeps
            // HasData true. A new read reconfigures, clears and recalculates the section.
            if (isAppendRead)
            {
                ConfigureForAppendRead(CurrentReaderSettings.NumberOfTimeSamples);
                HasData = true;
                HasReducedData = false;
            }
            else
            {
                ConfigureForRead();
                // External data is removed only when the section had data.
                if (HasData)
                    RemovePlateExternalData();
                HasData = false;
                HasReducedData = false;
                // The view is cleared and the empty section recalculated before the first data set
                // arrives.
                ClearMainView();
                CalculatePlateOrCuvetteSetSection();
            }
        }

        /// <summary>
        /// This needs to zero out the datapoints for a kinetics read and must be implemented by the concrete plate section UI based on the type of wells associated with the section type.
        /// </summary>
        /// <param name="numberOfDataSetsToAppend"></param>
        protected internal virtual void ConfigureForAppendRead(int numberOfDataSetsToAppend)
        {
        }

        protected internal virtual void ConfigureForRead()
        {
        }

        public virtual void ExtendModelForAppendRead(int numberOfTimeSamples)
        {
            // The sample count is cast to ushort for the model.
            ModelPlateOrCuvetteSetSection.ExtendNumericalWellData((ushort)numberOfTimeSamples);
        }

        /// <summary>
        /// Configures the object model for this section.
        /// </summary>
        public virtual void ConfigureModel()
        {
            // The reader settings configure the model first, then derived classes configure
            // external measurements.
            CurrentReaderSettings.Configure(ModelPlateOrCuvetteSetSection);
            ConfigureExternalMeasurements();

        }

        #endregion

        /// <summary>
        /// Gets or sets the current display options.
        /// </summary>
        /// <value>
        /// The current display options.
        /// </value>
        public virtual DisplayOptions CurrentDisplayOptions
        {
            get { return mDisplayOptions; }
            set
            {
                // The old options are kept so OnDisplayOptionsModified can tell what changed.
                DisplayOptions oldDisplayOptions = mDisplayOptions;
                mDisplayOptions = value;
                // The modified event is raised before the wells are reinitialised.
                RaiseSectionModifiedEvent(this, null);
                OnDisplayOptionsModified(oldDisplayOptions);
                OnPropertyChanged("CurrentDisplayOptions");
                // The legend and formatters are updated last, so code running inside
                // OnDisplayOptionsModified still sees the previous formatters.
                UpdateDisplayLegend();
                UpdateFormattersFromDisplayOptions();
            }
        }

        /// <summary>
        /// Pushes the read data that has been read from the microtiter plate's custom classes to the model.
        /// </summary>
        /// <param name="dataSetIndex"></param>
        /// <param name="rowColumns"></param>
        /// <param name="startWavelength"></param>
        /// <param name="numberOfWavelengths"></param>
        public virtual void PushReadDataToAllViews(int dataSetIndex, RowColumnBase[] rowColumns, int startWavelength, int numberOfWavelengths)
        {
            // Read data is pushed only while raw data is displayed. The main view updates just the
            // wells and wavelengths the reader delivered.
            if (CurrentDisplayOptions.IsRawDataSelected)
                PushReadDataToView(dataSetIndex, GetMainWellViewModels(rowColumns), startWavelength, numberOfWavelengths);
            // The zoom view always receives all spectral samples from index 0 for the data set.
            if (mZoomViewModel != null && CurrentDisplayOptions.IsRawDataSelected)
                PushReadDataToView(dataSetIndex, GetZoomedWellViewModels(), 0, GetNumSpectralSamples());
        }

        #region IExternalDataSource
        /// <summary>
        /// Immutable read arguments: the selected region of the external control and the size of
        /// its unselected area.
        /// </summary>
        private class ExternalDataReadArgs : IExternalDataReadArgs
        {
            protected internal ExternalDataReadArgs(Rect selectedRegion, Size wholeArea)
            {
                SelectedRegion = selectedRegion;
                WholeArea = wholeArea;
            }
            public Rect SelectedRegion { get; private set; }

            public Size WholeArea { get; private set; }
        }
        #endregion

        #region TransferInterfaceImplementation
        /// <summary>
        /// Plate identification passed to reader and external data operations. DocumentPath holds
        /// the image folder chosen in GetPlateInfo.
        /// </summary>
        internal class PlateInfo : IPlateInfo
        {
            public string DocumentName { get; set; }

            public string DocumentPath { get; set; }

            public string PlateName { get; set; }

            public string PlateID { get; set; }

            public string ExperimentName { get; set; }

            public string ExperimentID { get; set; }

            public bool PlateHasData { get; set; }
        }
        #endregion
    }
}
