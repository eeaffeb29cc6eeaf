/*
 * Manages one plate section of an experiment as a set of plate clones. The clones share reader
 * settings, but each keeps its own data model, display options, reduction settings and template.
 * Most members forward to the selected clone, while setters for shared state fan out to every
 * clone. A read started through ReadData records the selected clone as the reading clone, and each
 * data set the reader pushes is copied from it into the other clones under a lock that read
 * completion also takes. Data also arrives through file import, clipboard paste and tab-separated
 * template files, and nested classes wrap the clipboard and decide when copy and paste are
 * allowed.
 */
namespace SoftMaxPro.ViewController
{
    using GALRARIX.CommonComponents.Logging;
    using GALRARIX.CommonComponents.PlateUtility;
    using GALRARIX.Import.Interfaces;
    using GALRARIX.PlateControl.ViewModel;
    using GALRARIX.PlateControl.WellControls.ViewModel;
    using GALRARIX.PlateMap.ViewModel;
    using GALRARIX.PlateMapModel;
    using GALRARIX.SoftMaxPro.CommonWpfLibrary;
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting;
    using GALRARIX.SoftMaxProGxPInterface;
    using GALRARIX.Utilities;
    using Properties;
    using SoftMaxPro.AuditTrail;
    using SoftMaxPro.Enums;
    using SoftMaxPro.Import.ReaderSettings;
    using SoftMaxPro.Logger;
    using SoftMaxPro.ReaderFramework;
    using SoftMaxPro.ReaderInterface;
    using SoftMaxPro.ReaderInterface.ExternalDataSupport;
    using SoftMaxPro.Reduction;
    using SoftMaxPro.Services.Notification;
    using SoftMaxPro.Utilities;
    using SoftMaxPro.ViewController.AuditTrail.Messages;
    using SoftMaxPro.ViewController.DisplayModel;
    using SoftMaxPro.ViewController.ExternalDataSupport;
    using SoftMaxPro.ViewController.SerializationModel;
    using SoftMaxPro.ViewController.ViewModel;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using WellTypes = GALRARIX.PlateControl.ViewModel.WellTypes;

    /// <summary>
    /// Excluded from coverage measurement. Every constructor creates clone 0 and marks it
    /// IsOriginal. Name and NamedModelObject always read index 0, so they stay put while the
    /// selection moves between clones.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class PlateSection : PlateOrCuvetteSetSection, IPlateSection
    {
        #region Fields

        /// <summary>
        /// The clone that almost every getter, setter and query forwards to. Only the
        /// SelectedPlateClone setter assigns it, never to null, and only Dispose resets it to null,
        /// so members without a null check assume a constructor has run and Dispose has not.
        /// </summary>
        private PlateCloneViewModel mSelectedPlateClone = null;

        /// <summary>
        /// Holds the copy name generated by the last ClonePlate call; that method writes it and
        /// passes it on.
        /// </summary>
        private string lastCloneName = null;

        /// <summary>
        /// Set to the selected clone when a read starts and cleared in OnReadCompleted. While it is
        /// null, PushReadDataToAllViews drops incoming data sets; while it is set, it is the source
        /// every other clone copies from.
        /// </summary>
        private PlateCloneViewModel mReadingPlateClone = null;

        /// <summary>
        /// Guards mReadingPlateClone and the per-data-set copy between clones, so a data push and
        /// read completion always see the same reading clone.
        /// </summary>
        private readonly object mReadDataLock = new object();

        /// <summary>
        /// Only stored and read back here; the clone constructor copies it from the original
        /// section.
        /// </summary>
        private bool mAutoRead = false;

        /// <summary>
        /// ClonePlate adds a clone only while the count is below this value, so the collection
        /// holds at most 21 clones, the original included.
        /// </summary>
        const int MaximumNumberOfPlateClonesAllowed = 21;

        /// <summary>
        /// Trimmed from the end of each template data row, together with TAB, before the row is
        /// split into fields.
        /// </summary>
        private const char WHITESPACE = ' ';

        /// <summary>
        /// Field separator for the template header row and for every template data row.
        /// </summary>
        private const char TAB = '\t';

        /// <summary>
        /// Splits a template file into rows, and also starts the traced reader settings text on a
        /// new line.
        /// </summary>
        private const string ROWSEPERATOR = "\r\n";

        /// <summary>
        /// Returned by UniqueSectionName.
        /// </summary>
        private const string c_SectionUniqueName = "Plate";

        /// <summary>
        /// Comma-terminated list of rejected well locations or first fields of rejected rows. It is
        /// recreated at the start of every ParseTemplateDataForImport call and read afterwards by
        /// ReadTemplateDataFromFile to report a partial import.
        /// </summary>
        private StringBuilder mImportTemplateErrorLog;

        /// <summary>
        /// Created on the first access of CopyPasteService and reused for the rest of the section's
        /// lifetime.
        /// </summary>
        private PlateClipboardCopyPasteService _copyPasteService;
        #endregion Fields

        #region Properties
        public override double ApproximateHeight
        {
            get
            {
                return 400d;
            }
        }

        /// <summary>
        /// Returns true without asking when the section has no data. Otherwise it asks with the
        /// replace wording and audits the confirmation, then resets the data structures through
        /// PrepareDataScrutures(false) before returning true. A declined prompt returns false and
        /// leaves the data untouched.
        /// </summary>
        public override bool OverwriteData()
        {
            if (this.HasData == false)
                return true;

            if (this.PromptForOverwrite(false) == true)
            {
                this.PrepareDataScrutures(false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Index 0 is the clone created by the constructors. The removal paths always keep at least
        /// one clone, and RemoveAllClones always leaves index 0 in place.
        /// </summary>
        ObservableCollection<PlateCloneViewModel> mPlateClones = new ObservableCollection<PlateCloneViewModel>();

        /// <summary>
        /// Filled by SetWellLocationsForImport with every well name of the plate.
        /// ExtractRowAndColumnNumber removes each name once it matches, so a well listed twice in a
        /// template file is rejected the second time.
        /// </summary>
        private ArrayList mWellLocationsToBeImported = new ArrayList();

        /// <summary>
        /// Rebuilt by SetHeaderColumnSequenceInList on every header check. Its count also caps the
        /// number of fields a template data row may have.
        /// </summary>
        private List<string> mHeaderSequenceList = new List<string>();

        /// <summary>
        /// Gets the possibility to lock plate read.
        /// </summary>
        protected object ReadImportLock = new object();

        /// <summary>
        /// Set only by EnableOrDisableControls; IsPlateSetupHelperEnabled returns it only when the
        /// user's permissions allow.
        /// </summary>
        private bool mIsPlateSetupHelperEnabled = true;

        #endregion Properties

        #region Constrcutor
        /// <summary>
        /// Builds default plate settings from the document's reader and assigns them before the
        /// initial clone is created from the model section.
        /// </summary>
        public PlateSection(ExperimentSection parentExperiment, DocumentModelWrapper.PlateSection modelPlateSection, IDocumentController documentController)
            : base(parentExperiment, documentController)
        {
            this.mReaderSettings = this.DocumentController.Reader.NewReaderPlateSettings();
            this.CreateInitialPlateClone(modelPlateSection);
        }

        /// <summary>
        /// Constructs Plate Section Derived Class Object for clone feature
        /// </summary>
        /// <param name="parentExperiment"></param>
        /// <param name="modelPlateSection"></param>
        /// <param name="originalPlateSection"></param>
        /// <param name="documentController"></param>
        public PlateSection(ExperimentSection parentExperiment, DocumentModelWrapper.PlateSection modelPlateSection, PlateSection originalPlateSection, IDocumentController documentController)
            : base(parentExperiment, documentController)
        {
            // Loads the original's external properties first, then clones its reader settings.
            // Once the initial clone exists, the original clone 0's display options and reduction
            // settings are cloned into it. Display limits are invalidated right after the options
            // are replaced, so they are recalculated for the copied options.
            if (originalPlateSection != null)
            {
                originalPlateSection.GetExternalProperties();
                this.mReaderSettings = originalPlateSection.CurrentReaderSettings.Clone() as ReaderSettingsBase;
                this.CreateInitialPlateClone(modelPlateSection);
                this.CurrentDisplayOptions = originalPlateSection.PlateClones[0].CurrentDisplayOptions.DeepClone();
                this.InvalidateDisplayOptionLimits();
                this.ReductionSettings = originalPlateSection.PlateClones[0].ReductionSettings.Clone();
                this.IsExpanded = originalPlateSection.IsExpanded;
                this.IsSelectedSectionToBePrinted = originalPlateSection.IsSelectedSectionToBePrinted;
                this.IsSelectedSectionLocked = originalPlateSection.IsSelectedSectionLocked;
                this.AutoRead = originalPlateSection.AutoRead;

                // The original's name is taken only when the experiment has no section by that
                // name; otherwise the name from modelPlateSection stays.
                if (!parentExperiment.ContainsSection(originalPlateSection.Name))
                {
                    this.Name = originalPlateSection.Name;
                }
            }
            else
            {
                // With no original section, this path matches the first constructor: fresh
                // settings from the reader and a single clone.
                this.mReaderSettings = this.DocumentController.Reader.NewReaderPlateSettings();
                this.CreateInitialPlateClone(modelPlateSection);
            }
        }

        /// <summary>
        /// IsPlateSetupHelperEnabled depends on the user's permissions, so its change notification
        /// is raised whenever permissions change.
        /// </summary>
        protected override void CommandController_OnUpdatePermissionChangedEventHandler(object sender, EventArgs e)
        {
            base.CommandController_OnUpdatePermissionChangedEventHandler(sender, e);
            OnPropertyChanged("IsPlateSetupHelperEnabled");

        }


        /// <summary>
        /// Constructor for import class
        /// </summary>
        /// <param name="parentExperiment"></param>
        /// <param name="modelPlateSection"></param>
        /// <param name="readerSettings"></param>
        /// <param name="documentController"></param>
        public PlateSection(ExperimentSection parentExperiment, DocumentModelWrapper.PlateSection modelPlateSection, ReaderSettingsBase readerSettings, IDocumentController documentController)
            : base(parentExperiment, documentController)
        {
            // Import path: the supplied settings are used as given instead of being created from
            // the reader.
            this.mReaderSettings = readerSettings;
            this.CreateInitialPlateClone(modelPlateSection);
        }
        #endregion


        #region PropertyImplementations
        /// <summary>
        /// Plate sections resolve no named formulas here, so any formula name yields null.
        /// </summary>
        public override DocumentModelWrapper.NamedFormula GetFormulaResult(string formulaName)
        {
            return null;
        }

        public override IDocument ParentDocument
        {
            get
            {
                return this.ParentExperiment.ParentDocument;
            }
        }


        /// <summary>
        /// Both formatters come from the selected clone, so numbers are formatted with that clone's
        /// settings and follow the selection.
        /// </summary>
        public override INumberToStringConverter DisplayFormatter
        {
            get { return this.mSelectedPlateClone.DisplayFormatter; }
        }


        public override INumberToStringConverter ReductionFormatter
        {
            get { return this.mSelectedPlateClone.ReductionFormatter; }
        }

        /// <summary>
        /// Always the model of clone 0, whichever clone is selected, matching the Name property.
        /// </summary>
        public override DocumentModelWrapper.INamedObject NamedModelObject
        {
            get { return this.mPlateClones[0].ModelPlateSection; }
        }

        /// <summary>
        /// Gets or sets plate section Name
        /// </summary>
        public override string Name
        {
            get
            {
                // An empty string is returned when there are no clones, which is the state after
                // Dispose empties the collection.
                if (this.mPlateClones == null || this.mPlateClones.Count == 0)
                    return string.Empty;

                return this.mPlateClones[0].Name;
            }
            set
            {
                // Renaming writes only clone 0's name, then raises the section-modified event
                // before the property notification.
                this.mPlateClones[0].Name = value;
                this.RaiseSectionModifiedEvent(this, null);
                this.OnPropertyChanged("Name");
            }
        }
        #endregion PropertyImplementations

        #region Implementation
        /// <summary>
        /// Indicates the name of the use control that is used to display this section.
        /// </summary>
        public override string UniqueSectionName
        {
            get
            {
                return c_SectionUniqueName;
            }
        }

        public override string IconPath
        {
            get
            {
                return "/SoftMaxProApp;component/Resources/newplate.png";
            }
        }

        /// <summary>
        /// Gets current data model of the selected plate clone.
        /// </summary>
        public DocumentModelWrapper.PlateSection CurrentPlateCloneDataModel
        {
            // ModelPlateOrCuvetteSetSection, SampleContainerModel, DocumentModelReference and
            // DataAccess all return this value, so every model access follows the current
            // selection.
            get { return this.mSelectedPlateClone.ModelPlateSection; }
        }

        public override DocumentModelInterface.IPlateOrCuvetteDataAccess ModelPlateOrCuvetteSetSection
        {
            get { return this.CurrentPlateCloneDataModel; }
        }

        /// <summary>
        /// The lock object belongs to the parent experiment, so every section of that experiment
        /// shares it.
        /// </summary>
        public object LockObject
        {
            get { return this.ParentExperiment.LockObject; }
        }

        public override DocumentModelWrapper.ISampleContainer SampleContainerModel
        {
            get
            {
                return this.CurrentPlateCloneDataModel;
            }
        }

        public override bool GetHasData(int rowIndex, int columnIndex)
        {
            return this.mSelectedPlateClone.GetHasData(rowIndex, columnIndex);
        }

        // wrapper over selected plate clone - get reduced number for a single well

        public override bool GetIsPathCheckDataGood(ushort rowIndex, ushort colIndex, ushort timeIndex)
        {
            return this.SelectedPlateClone.GetIsPathCheckDataGood(rowIndex, colIndex, timeIndex);
        }

        public override string GetReducedNumber(int rowIndex, int colIndex)
        {
            return this.SelectedPlateClone.GetReducedNumber(rowIndex, colIndex);
        }

        protected override DocumentModelWrapper.IReferable DocumentModelReference
        {
            get { return this.CurrentPlateCloneDataModel; }
        }

        public override DocumentModelInterface.IPlateOrCuvetteDataAccess DataAccess
        {
            get { return this.CurrentPlateCloneDataModel; }
        }

        /// <summary>
        /// Display options, reduction settings and the template are kept per clone. Reading or
        /// assigning them here touches only the selected clone; the other clones keep their own
        /// values.
        /// </summary>
        public override DisplayOptions CurrentDisplayOptions
        {
            get
            {
                return this.mSelectedPlateClone.CurrentDisplayOptions;
            }
            set
            {
                this.mSelectedPlateClone.CurrentDisplayOptions = value;
            }
        }

        public override DocumentModelWrapper.DataReductionSettings ReductionSettings
        {
            get
            {
                return this.mSelectedPlateClone.ReductionSettings;
            }
            set
            {
                this.mSelectedPlateClone.ReductionSettings = value;
            }
        }

        public override TemplatePlate TemplatePlate
        {
            get
            {
                return this.mSelectedPlateClone.TemplatePlate;
            }
            set
            {
                this.mSelectedPlateClone.TemplatePlate = value;
            }
        }

        #region Legend


        public override SectionLegendViewModel DisplayLegend
        {
            get { return this.mSelectedPlateClone.DisplayLegend; }
        }


        public override LegendData ReadInfoLegend
        {
            get
            {
                // The getter tolerates a missing selection and returns null; the setter does not
                // check and needs a selected clone.
                if (this.mSelectedPlateClone == null)
                    return null;

                return this.mSelectedPlateClone.ReadInfoLegend;
            }
            set
            {
                this.mSelectedPlateClone.ReadInfoLegend = value;
            }
        }

        public bool IsCopyPasteDataSupported()
        {
            // Only ratiometric reads are excluded. The copy/paste service checks this before both
            // copying and pasting.
            return this.CurrentReaderSettings.ReadType != ReadType.Ratiometric;
        }

        #endregion legend

        #region Reader Settings

        public override ReaderSettingsBase CurrentReaderSettings
        {
            get
            {
                // Returns null before a clone is selected or after Dispose. Callers such as
                // CanAppendData and the copy code dereference the result, so they assume a live
                // section.
                if (this.mSelectedPlateClone == null)
                    return null;
                return this.mSelectedPlateClone.CurrentReaderSettings;
            }

            internal set
            {
                // The value goes to the base first, then the same settings object is handed to
                // every clone, so all clones refer to one instance.
                base.CurrentReaderSettings = value;
                foreach (PlateCloneViewModel plateClone in PlateClones)
                {
                    plateClone.CurrentReaderSettings = value;
                }
            }
        }

        public IReaderDataSectionConfiguration GetReaderDataSectionConfiguration()
        {
            // The section itself serves as its reader data section configuration; Paste uses it to
            // apply settings copied from the clipboard.
            return this;
        }

        #endregion Reader Settings

        #region Data Models

        public override bool HasData
        {
            get
            {
                // Reports only the selected clone's flag. The setter writes the same value into
                // every clone and then raises one notification.
                if (this.mSelectedPlateClone == null)
                    return false;

                return mSelectedPlateClone.HasData;
            }
            set
            {
                foreach (PlateCloneViewModel clone in this.PlateClones)
                {
                    clone.HasData = value;
                }
                this.OnPropertyChanged("HasData");
            }
        }

        public bool IsAnyReadInProgress()
        {
            // Reports the base IsReading state. The copy/paste service refuses both copy and paste
            // while it is true.
            return this.IsReading;
        }


        public bool CanAppendData
        {
            get
            {
                // All five conditions must hold: the settings allow interrupt or append, data is
                // present, the last read was not canceled, the document is not signed, and the
                // user may either read into an empty plate or overwrite data. For example, a
                // canceled read leaves ReadFinishedSuccessfully false and blocks appending until a
                // new read completes.
                return this.CurrentReaderSettings.IsInterruptOrAppendSupported()
                    && this.HasData
                    && this.ReadFinishedSuccessfully
                    && !this.DocumentController.SelectedDocument.IsDocumentSigned
                    && (this.DocumentController.CommandController.UserHasPermissionToReadEmptyPlateOrCuvette
                        || this.DocumentController.CommandController.HasUserPermissionToOverwritePlateCuvetteData);
            }
        }

        /// <summary>
        /// Cleared by ConfigureForRead and by every SetCurrentReaderSettings call. OnReadCompleted
        /// sets it to the inverse of Canceled, so an interrupted read that was not canceled still
        /// counts as finished.
        /// </summary>
        public bool ReadFinishedSuccessfully
        {
            get;
            internal set;
        }
        #endregion Data Models

        #region Mask Operations


        public override IParameterBase PlateSettingsParameterSuite
        {
            get
            {
                // Read from the selected clone; the setter pushes the same suite to every clone.
                return this.mSelectedPlateClone.PlateSettingsParameterSuite;
            }

            set
            {
                foreach (PlateCloneViewModel clone in PlateClones)
                {
                    clone.PlateSettingsParameterSuite = value;
                }
            }
        }


        public override bool DataLostDuringRead
        {
            get
            {
                // Same pattern: read from the selected clone, written to every clone.
                // InitiateTheActualRead resets it to false before each read.
                return this.mSelectedPlateClone.DataLostDuringRead;
            }
            set
            {
                foreach (PlateCloneViewModel clone in PlateClones)
                {
                    clone.DataLostDuringRead = value;
                }
            }
        }

        #endregion
        #region DisplayOptions

        public override AcquiredDataDisplayOptionsViewModel DisplayOptionsAcquiredDataDisplayOptionsViewModel
        {
            get
            {
                // Selected clone only; the other clones keep their own acquired-data display
                // options.
                return this.mSelectedPlateClone.DisplayOptionsAcquiredDataDisplayOptionsViewModel;

            }
            set
            {
                this.mSelectedPlateClone.DisplayOptionsAcquiredDataDisplayOptionsViewModel = value;
            }
        }
        #endregion

        #region Limit Properties

        // wrapper over plate clone - get yminreduceddatavalue for selected plate clone
        public override double YMinReducedDataValue
        {
            get
            {
                return this.SelectedPlateClone.YMinReducedDataValue;
            }
            protected internal set
            {
                this.SelectedPlateClone.YMinReducedDataValue = value;
            }
        }


        // wrapper over plate clone - get ymaxreduceddatavalue for selected plate clone
        public override double YMaxReducedDataValue
        {
            get
            {
                return this.SelectedPlateClone.YMaxReducedDataValue;
            }
            protected internal set
            {
                this.SelectedPlateClone.YMaxReducedDataValue = value;
            }
        }

        #endregion

        public int PlateCloneHeaderZPosition
        {
            // 0 when more than one clone exists and 1 when only one does. Its change notification
            // is raised after every clone is added or removed.
            get { return this.mPlateClones.Count > 1 ? 0 : 1; }
        }
        #endregion

        #region To support property changed notification

        public override void Dispose()
        {
            // Base cleanup runs first, then each clone is disposed and the collection emptied.
            // Afterwards Name returns an empty string, and the members that test for a selected
            // clone return false or null.
            base.Dispose();

            foreach (var plateCloneViewModel in this.mPlateClones)
            {
                plateCloneViewModel.Dispose();
            }
            this.mPlateClones.Clear();
            this.mSelectedPlateClone = null;
        }

        public override Collection<string> PlateBlankAverageValues
        {
            get { return this.mSelectedPlateClone.PlateBlankAverageValues; }
        }


        public override int MaxPointsReadInAllWells
        {
            get => this.SelectedPlateClone.MaxPointsReadInAllWells;
        }

        #endregion to support property changed notification

        #region SelectedPlateClone CalculatedModel Access
        public int GetMaximumPointsReadInAllWells()
        {
            return this.SelectedPlateClone.GetMaximumPointsReadInAllWells();
        }

        public override int GetNumberPointsRead(int rowIndex, int columnIndex)
        {
            return this.SelectedPlateClone.GetNumberPointsRead(rowIndex, columnIndex);
        }

        public override void SetNumberPointsRead(int rowIndex, int columnIndex, int pointsRead)
        {
            this.SelectedPlateClone.SetNumberPointsRead(rowIndex, columnIndex, pointsRead);
        }

        public override int GetNumberDataSetSamples()
        {
            // The selected clone's count of data set samples. AddPlateCloneViewModel compares it
            // with a new clone's count, and InitiateTheActualRead passes it to the read controller
            // for append reads.
            return this.SelectedPlateClone.GetNumberDataSetSamples();
        }
        #endregion  SelectedPlateClone CalculatedModel Access


        #region ExportData
        #region GetterSetter

        /// <summary>
        /// Gets the selected plate clone zoom control view model
        /// </summary>
        public override ZoomControlViewModel ZoomPlateControlViewModel
        {
            get { return this.SelectedPlateClone.ZoomPlateControlViewModel; }
        }

        /// <summary>
        /// Gets all the clones together in collection.
        /// </summary>
        public ObservableCollection<PlateCloneViewModel> PlateClones
        {
            get
            {
                return this.mPlateClones;
            }
            set
            {
                // Replacing the collection raises notifications for PlateClones and IsLastClone
                // but leaves the selected clone unchanged.
                this.mPlateClones = value;
                this.OnPropertyChanged("PlateClones");
                this.OnPropertyChanged("IsLastClone");
            }
        }


        /// <summary>
        /// Gets the Plate Control View Model of current plate clone.
        /// </summary>
        public PlateControlViewModel PlateControlViewModel
        {
            // The selected clone's main plate control. Its Size drives the template paste size
            // check, and its well names feed the template import lists.
            get { return this.mSelectedPlateClone.MainPlateControlViewModel; }
        }


        /// <summary>
        /// Gets the PlateCloneViewModel of the Selected Plate Clone
        /// If set - sets the selected plate clone of the plate section - if not null and changed - also pushes all the well data to the main view model
        /// </summary>
        public PlateCloneViewModel SelectedPlateClone
        {
            get { return this.mSelectedPlateClone; }
            set
            {
                // Null and the current clone are ignored, so this setter can never clear the
                // selection. A new clone becomes selected and the base PlateName follows its name.
                // If the clone already holds data, all of it is pushed to the main view with
                // reduced data refreshed before the change is announced.
                if ((this.mSelectedPlateClone == null || this.mSelectedPlateClone != value) && value != null)
                {
                    this.mSelectedPlateClone = value;
                    this.PlateName = this.SelectedPlateClone.Name;

                    //Push all values to the screen, if the plate clone has been read already.
                    if (mSelectedPlateClone.HasData)
                    {
                        mSelectedPlateClone.PushAllDataToMainView(true);
                    }
                    this.OnPropertyChanged("SelectedPlateClone");
                }
            }
        }


        public bool AutoRead
        {
            // Only stored and read back here; the clone constructor copies it from the original
            // section.
            get { return this.mAutoRead; }
            set { this.mAutoRead = value; }
        }

        public bool IsPlateSetupHelperEnabled
        {
            get
            {
                // Returns false when the user has neither default permission nor enabled guest
                // permission, whatever EnableOrDisableControls last set.
                if (!this.DocumentController.CommandController.IsUserHasDefaultPermission && !this.DocumentController.CommandController.IsGuestPermissionEnabled)
                    return false;

                return mIsPlateSetupHelperEnabled;
            }
        }


        #endregion
        #endregion

        /// <summary>
        /// Returns true if there's data that can be overwritten by the requested operation.
        /// A checksum verification does not overwrite data, so it doesn't need save before continuing.
        /// </summary>
        /// <returns></returns>
        public override bool IsSaveBeforeDataOperation()
        {
            // Returns false when there is no data, when the section's settings are not
            // IReaderSettingBaseVersion2, or when they offer no data-operations interface. Only
            // past these checks is the settings object asked. The checks use the mReaderSettings
            // field, not the selected clone's settings.
            if (this.HasData == false)
                return false;

            IReaderSettingBaseVersion2 settings = this.mReaderSettings as IReaderSettingBaseVersion2;
            if (settings == null)
                return false;

            IReaderDataOperations readerDataOperations = settings.GetReaderDataOperationsInterface();
            if (readerDataOperations == null)
                return false;

            return settings.IsSaveBeforeDataOperationRequired();

        }

        #region Plate External Data operation

        /// <summary>
        /// Override base class Rename.
        /// Used to notify reader for the plate rename.
        /// </summary>
        /// <param name="newName"></param>
        /// <returns></returns>        
        protected override bool DoRename(string newName)
        {
            // When the settings are not IReaderSettingBaseVersion2 or expose no data-operations
            // interface, the method returns true at once, before the reader or base.DoRename is
            // involved.
            IReaderSettingBaseVersion2 settings = this.mReaderSettings as IReaderSettingBaseVersion2;
            if (settings == null)
                return true;

            IReaderDataOperations readerDataOperations = settings.GetReaderDataOperationsInterface();
            if (readerDataOperations == null)
                return true;

            // oldPlateInfo and newPlateInfo come from separate GetPlateInfo calls. Only
            // newPlateInfo's PlateName is set to newName before both are passed to
            // RenamePlateEvent.
            IPlateInfo oldPlateInfo = this.GetPlateInfo();
            PlateOrCuvetteSetSection.PlateInfo newPlateInfo = this.GetPlateInfo() as PlateOrCuvetteSetSection.PlateInfo;

            if (newPlateInfo != null)
            {
                newPlateInfo.PlateName = newName;

                // External data is disconnected before the reader is told. If the reader refuses,
                // false is returned and base.DoRename is not called. On success the new name is
                // published for external data, then the base rename runs.
                this.DisconnectExternalData();

                if (readerDataOperations.RenamePlateEvent(oldPlateInfo, newPlateInfo) == false)
                {
                    return false;
                }
                else
                {
                    this.PublishNewPlateNameForExternalData(newName);
                }
            }

            return base.DoRename(newName);
        }

        public override bool IsNameValidForSpecialCondition(string name, out string errorMessage)
        {
            // The name rules come from the current reader settings.
            // IsReadingPlateReadyForReaderDataOperations repeats this check in a loop before each
            // read.
            return ReaderSettingsHelper.IsPlateNameValid(this.CurrentReaderSettings, name, out errorMessage);
        }

        /// <summary>
        /// Override base class Delete.
        /// Used to notify reader for the plate delete.
        /// </summary>
        /// <returns></returns>
        protected override bool DoDelete()
        {
            // Same gating as DoRename: without IReaderSettingBaseVersion2 or a data-operations
            // interface, the method returns true immediately.
            IReaderSettingBaseVersion2 settings = this.mReaderSettings as IReaderSettingBaseVersion2;
            if (settings == null)
                return true;

            IReaderDataOperations readerDataOperations = settings.GetReaderDataOperationsInterface();
            if (readerDataOperations == null)
                return true;

            IPlateInfo oldPlateInfo = this.GetPlateInfo();

            // External data is disconnected before DeletePlateEvent is raised. A false answer from
            // the reader stops the delete before base.DoDelete runs.
            this.DisconnectExternalData();

            if (readerDataOperations.DeletePlateEvent(oldPlateInfo, false) == false)
            {
                return false;
            }

            return base.DoDelete();
        }
        #endregion

        #region Implemented Methods        

        /// <summary>
        /// Enables or disables the Plate setup help control.
        /// </summary>
        /// <param name="isEnabled"></param>
        public void EnableOrDisableControls(bool isEnabled)
        {
            // Stores the flag and notifies; the getter still applies the permission check on top
            // of it.
            this.mIsPlateSetupHelperEnabled = isEnabled;
            this.OnPropertyChanged("IsPlateSetupHelperEnabled");
        }

        public override void OpenNode()
        {
            // nothing needed - this is a leaf Node
        }

        public override void SubscribeToItemsCollectionChanged()
        {
            // nothing needed - this is a leaf Node
        }


        /// <summary>
        /// Gets the min and max value for data in the entire plate
        /// </summary>
        /// <returns>MinMaxPair</returns>
        public override DocumentModelWrapper.DoubleRange GetValueRangeForAllData()
        {
            return this.SelectedPlateClone.GetValueRangeForAllData();
        }

        /// <summary>
        /// Updates Y-Raw Data Min and Max Range
        /// </summary>
        public override void UpdateYAxisRawDataRange()
        {
            this.mSelectedPlateClone.UpdateYAxisRawDataRange();
        }


        /// <summary>
        /// Updates the supplied references to the min and max data values of the section.
        /// </summary>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        public override void GetYAxisRawDataRange(out double minValue, out double maxValue)
        {
            this.mSelectedPlateClone.GetYAxisRawDataRange(out minValue, out maxValue);
        }


        /// <summary>
        /// Updates the supplied references to the min and max data values of the section.
        /// </summary>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        public override void GetYAxisReducedDataRange(out double minValue, out double maxValue)
        {
            this.mSelectedPlateClone.GetYAxisReducedDataRange(out minValue, out maxValue);
        }


        public override void GetXAxisRange(out double minValue, out double maxValue)
        {
            this.mSelectedPlateClone.GetXAxisRange(out minValue, out maxValue);
        }

        public override void InvalidateDisplayOptionLimits()
        {
            this.mSelectedPlateClone.InvalidateDisplayOptionLimits();
        }

        public override void CalculateDisplayOptionsLimits()
        {
            this.mSelectedPlateClone.CalculateDisplayOptionsLimits();
        }

        public override void ClearSelection()
        {
            // Deselects every well, but only in the selected clone's main plate control.
            this.mSelectedPlateClone.MainPlateControlViewModel.SelectDeselectAllWells(false);
        }

        private void CreateInitialPlateClone(DocumentModelWrapper.PlateSection modelPlateSection)
        {
            // The first clone takes the model section's name, is marked IsOriginal, and has its
            // raw Y range reset before it joins the collection. Selecting it last goes through the
            // SelectedPlateClone setter, which also pushes data if the clone already has some.
            PlateCloneViewModel plateCloneViewModel = new PlateCloneViewModel(modelPlateSection.Name, this, modelPlateSection, this.DocumentController);
            plateCloneViewModel.IsOriginal = true;
            this.PlateName = modelPlateSection.Name;

            plateCloneViewModel.ResetYAxisRawDataRange();
            this.mPlateClones.Add(plateCloneViewModel);
            this.OnPropertyChanged("PlateCloneHeaderZPosition");
            this.SelectedPlateClone = plateCloneViewModel;
        }

        #region PlateClone

        public void ClonePlate()
        {
            // At the clone limit nothing happens and the user is not told.
            if (this.PlateClones.Count < MaximumNumberOfPlateClonesAllowed)
            {
                // The copy name is always derived from clone 0's name, whichever clone is
                // selected, and is checked against every section name in the experiment.
                PlateCloneViewModel selectedPlateClone = this.PlateClones[0];
                var sectionNames = selectedPlateClone.ParentExperiment.GetAllSectionNames();
                this.lastCloneName = CopyName.GetCopyOfCloneInList(selectedPlateClone.Name, sectionNames);
                // AddPlateCloneViewModel makes the new clone the selected one, so the limit
                // invalidation, the recalculation and the audit message below all refer to the new
                // clone.
                this.AddPlateCloneViewModel(this.lastCloneName, this.mParentExperiment.AddNewPlateSectionForClone());
                this.mSelectedPlateClone.InvalidateDisplayOptionLimits();

                this.DocumentController.Calculate(true);
                AuditLog.Audit(new PlateSectionCloneAuditMessage(this.AuditObjectIdentifier, this, this.mSelectedPlateClone.Name));
            }
        }


        public void CopyTemplate()
        {
            // TemplateClipboard is static, so the copied template, group types and plate size
            // remain available to PasteTemplate on any plate section until the next copy.
            TemplateClipboard.TemplateToBeCopied = this.SelectedPlateClone.TemplatePlate;
            TemplateClipboard.Groups = this.mParentExperiment.GroupTypes;
            TemplateClipboard.PlateSize = this.PlateControlViewModel.Size;
        }

        #region PasteTemplate

        internal IEnumerable<KeyValuePair<Group, Group>> PasteTemplate(bool withNewGroups)
        {
            IDictionary<Group, Group> groupsPastedInExPl = new Dictionary<Group, Group>();

            // When nothing has been copied, an empty mapping is returned and the template is not
            // touched.
            if (TemplateClipboard.TemplateToBeCopied == null)
                return groupsPastedInExPl;

            // Rows and columns must both match. For example, a template copied from an 8 by 12
            // plate cannot be pasted onto a 16 by 24 plate; the user gets a notification instead.
            if (this.PlateControlViewModel.Size.Rows == TemplateClipboard.PlateSize.Rows && this.PlateControlViewModel.Size.Columns == TemplateClipboard.PlateSize.Columns)
            {
                ITemplateEditorViewModel pastingPlateTemplateEditor;

                groupsPastedInExPl = this.ApplyPlateSamplesAndPlateBlanksOnTemplatePlate(TemplateClipboard.TemplateToBeCopied.PlateSamples, TemplateClipboard.TemplateToBeCopied.PlateBlanks, TemplateClipboard.Groups.AllGroups, withNewGroups, out pastingPlateTemplateEditor);

                // The editor prepared above is handed to the base paste, which applies the edited
                // template.
                base.PasteTemplate(pastingPlateTemplateEditor);
            }
            else
            {
                NotificationParameters notificationParameter = new NotificationParameters(Resources.CannotPasteCaption, Resources.CannotPasteMessage, ConfirmationOption.Ok);
                this.DocumentController.User.NotifyOrConfirm(notificationParameter);
            }

            // Maps each copied group to the group it was pasted as. Callers get an empty mapping
            // in the no-template and size-mismatch cases.
            return groupsPastedInExPl;
        }

        private IDictionary<Group, Group> ApplyPlateSamplesAndPlateBlanksOnTemplatePlate(Dictionary<Sample, RowColumnCollection> copiedPlateSamples, RowColumnCollection copiedPlateBlanks, IEnumerable<Group> copiedGroups, bool withNewGroups, out ITemplateEditorViewModel pastingPlateTemplateEditor)
        {
            // Opens a template editor on the selected clone's template and selects every well so
            // all existing assignments can be cleared, then deselects them, so the paste starts
            // from an empty plate. Samples are pasted group by group before the plate blanks, and
            // IsOk marks the edit as accepted for the caller to apply.
            pastingPlateTemplateEditor = this.mParentExperiment.EditTemplate(this.TemplatePlate);
            pastingPlateTemplateEditor.TemplatePlateViewModel.PlateControlViewModel.SelectDeselectAllWells(true);
            pastingPlateTemplateEditor.AssignmentPanelViewModel.ClearAssignment();
            pastingPlateTemplateEditor.TemplatePlateViewModel.PlateControlViewModel.SelectDeselectAllWells(false);

            IDictionary<Group, Group> groupsPastedInExPl = this.PastePlateSamplesInTemplatePlate(pastingPlateTemplateEditor, copiedPlateSamples, copiedGroups, withNewGroups);


            pastingPlateTemplateEditor.PastePlateBlank(copiedPlateBlanks);
            pastingPlateTemplateEditor.IsOk = true;
            return groupsPastedInExPl;
        }

        private IDictionary<Group, Group> PastePlateSamplesInTemplatePlate(ITemplateEditorViewModel templateEditorViewModel, Dictionary<Sample, RowColumnCollection> copiedPlateSamples, IEnumerable<Group> copiedGroups, bool withNewGroups)
        {
            // For each copied group, collects the samples whose group name equals that group's
            // name, compared case-sensitively. A group with no such samples is skipped.
            Dictionary<Group, Group> groupsPastedInExPl = new Dictionary<Group, Group>();
            Dictionary<Sample, RowColumnCollection> plateSamplesPerGroup;

            foreach (Group copiedGroup in copiedGroups)
            {
                plateSamplesPerGroup = new Dictionary<Sample, RowColumnCollection>();

                foreach (KeyValuePair<Sample, RowColumnCollection> plateSamplePair in copiedPlateSamples)
                {
                    if (plateSamplePair.Key.Group.Name.Equals(copiedGroup.Name))
                    {
                        plateSamplesPerGroup.Add(plateSamplePair.Key, plateSamplePair.Value);
                    }
                }

                if (plateSamplesPerGroup.Count > 0)
                {
                    Group pastedGroup = null;

                    // Samples are pasted into pastedGroup whatever GetGroupToPasteCopiedSamples
                    // returns, but the pair enters the result only when it returns true.
                    if (templateEditorViewModel.GetGroupToPasteCopiedSamples(copiedGroup, withNewGroups, out pastedGroup))
                        groupsPastedInExPl.Add(copiedGroup, pastedGroup);

                    templateEditorViewModel.PasteSamplesForGroup(plateSamplesPerGroup, pastedGroup);
                }
            }

            return groupsPastedInExPl;
        }
        #endregion PasteTemplate

        internal void AddPlateCloneViewModel(string name, DocumentModelWrapper.PlateSection modelPlateSection)
        {
            // The new clone is built on the model section that the experiment created for it.
            var animationClone = new PlateCloneViewModel(name, this, modelPlateSection, this.DocumentController);

            // animation plate cloned after read and then calculated
            // so extending the number of dataset samples in animationClone model to match - this is important
            // for any future append to execute successfully
            var animationCloneNumberOfDataSetSamples = this.GetNumberDataSetSamples() - animationClone.GetNumberDataSetSamples();
            // For example, 10 data set samples in the selected clone and 1 in the new model extend
            // the new model by 9. The time reference and offset are then copied from the selected
            // clone's model.
            animationClone.ExtendModelForAppendRead(animationCloneNumberOfDataSetSamples);
            animationClone.ModelPlateSection.SetTimeReferenceAndOffset(this.SelectedPlateClone.ModelPlateSection);

            // When the section has data, the new clone is flagged as having data. It receives
            // every data set and the read-info legend of the selected clone before it is added and
            // selected.
            if (this.HasData)
            {
                animationClone.HasData = true;
                this.CopyPlateDataToCloneDataModel(animationClone, this.mSelectedPlateClone);
                CopyPlateLegendInfo(animationClone, this.mSelectedPlateClone);
            }

            this.mPlateClones.Add(animationClone);
            this.OnPropertyChanged("PlateCloneHeaderZPosition");
            this.SelectedPlateClone = animationClone;
        }

        public void RemoveAllClones()
        {
            // Repeatedly removes the clone at index 1 until only index 0 remains. No confirmation
            // is asked, but RemovePlateClone audits each removal.
            while (this.mPlateClones.Count > 1)
            {
                this.RemovePlateClone(this.mPlateClones[1]);
            }
        }

        public void DeletePlateClone(PlateCloneViewModel removingClone)
        {
            // A clone that is being read is left alone without any message.
            if (removingClone.IsReading)
                return;

            // don't do anything here if no user is logged when document is opened ...
            if (this.DocumentController.User != null)
            {
                var cloneName = removingClone.Name;
                string dialogTitle = string.Format(CultureInfo.CurrentCulture, Resources.DeletePlateCloneDialogCaption, cloneName);
                string dialogQuestion = string.Format(CultureInfo.CurrentCulture, Resources.DeletePlateCloneDialogQuestion, cloneName);

                // Only a confirmed answer audits the confirmation, removes the clone, refreshes
                // the experiment's groups and recalculates the document.
                ConfirmResponse response = this.DocumentController.User.NotifyOrConfirm(new NotificationParameters(dialogTitle, dialogQuestion, ConfirmationSequence.No, ConfirmationOption.YesNo));
                if (response == ConfirmResponse.Confirmed)
                {
                    AuditLog.Audit(new PlateSectionCloneDeleteConfirmedAuditMessage(this.AuditObjectIdentifier, this, removingClone.Name));
                    this.RemovePlateClone(removingClone);
                    this.mParentExperiment.UpdateGroups();
                    this.DocumentController.Calculate(true);

                }
            }
        }

        private void RemovePlateClone(PlateCloneViewModel removingClone)
        {
            // At least one clone always remains, so a call made when there is a single clone does
            // nothing.
            if (this.mPlateClones.Count > 1)
            {
                // The audit message is built before removal so it carries the clone's name, and is
                // written only after the clone has been disposed.
                var auditMessage = new PlateSectionCloneDeletedAuditMessage(this.AuditObjectIdentifier, this, removingClone.Name);
                // Clones are matched by name. When the selected clone is removed, the clone just
                // before it becomes selected; for example, removing the selected third clone
                // selects the second.
                if (this.SelectedPlateClone.Name == removingClone.Name)
                    this.SelectedPlateClone = this.mPlateClones[this.mPlateClones.IndexOf(removingClone) - 1];

                this.mPlateClones.Remove(removingClone);
                this.OnPropertyChanged("PlateCloneHeaderZPosition");
                // The clone's template samples are cleared and its model is removed from the
                // experiment before the clone is disposed.
                removingClone.TemplatePlate.ClearAllSamples();

                this.mParentExperiment.RemovePlateCloneModel(this, removingClone);
                removingClone.Dispose();
                AuditLog.Audit(auditMessage);
            }
        }
        #endregion PlateClone
        #endregion
        internal override void OnSetCurrentReaderSettings(ReaderSettingsBase oldSettingBase)
        {
            // Every clone receives the section's mReaderSettings with false as the second
            // argument, so a settings change on the section reaches all clones.
            foreach (PlateCloneViewModel plateClone in this.mPlateClones)
            {
                plateClone.SetCurrentReaderSettings(this.mReaderSettings, false);
            }
        }
        public override void ConfigureExternalMeasurements()
        {
            this.SelectedPlateClone.ConfigureExternalMeasurements();
        }
        #region read related
        public override bool ReadData(bool suppressPrompts, bool ignoreReaderSettingsCompatibilityCheck, bool isAppendRead)
        {
            // SetImportedData takes the same ReadImportLock, so starting a read and applying
            // imported data cannot overlap on one section.
            lock (ReadImportLock)
            {
                // Checks run in this order: base checks; settings compatibility unless told to
                // ignore it; name, lock and overwrite prompts unless prompts are suppressed; and
                // the reader-name notice for appends. Any failure returns false before the read
                // starts.
                if (base.ReadData(suppressPrompts, ignoreReaderSettingsCompatibilityCheck, isAppendRead) == false)
                    return false;

                if (!ignoreReaderSettingsCompatibilityCheck && !this.CheckForSettingsCompatibility())
                    return false;

                if (!suppressPrompts)
                {
                    if (PerformPreReadChecks(isAppendRead) == false)
                        return false;
                }

                if (isAppendRead && HasData)
                {
                    var readerNameFromDeviceInfo = this.ReadInfoLegend.DeviceInfo;
                    var readerNameFromControllerObject = this.DocumentController.ReadController.ReaderName;

                    // The notice only informs. For example, device info "Reader 1" with a
                    // controller reader named "Reader 2" shows the message, but the read still
                    // goes ahead.
                    if (!readerNameFromDeviceInfo.StartsWith(readerNameFromControllerObject, StringComparison.Ordinal))
                    {
                        var appendMessage = string.Format(Resources.ReaderInCompitableforAppendData, readerNameFromDeviceInfo, this.DocumentController.ReadController.ReaderName);

                        this.DocumentController.User.NotifyOrConfirm(new NotificationParameters(Resources.SoftMaxPro, appendMessage,
                            ConfirmationSequence.Yes, ConfirmationOption.Ok, System.Windows.MessageBoxImage.Asterisk));
                    }
                }

                if (this.InitiateTheActualRead(isAppendRead) == false)
                    return false;

                return true;
            }
        }
        public override void SetCurrentReaderSettings(ReaderSettingsBase value, bool isCheckRecalculateNeeded)
        {
            // Any settings change marks the last read as not finished, so appending stays blocked
            // until a new read completes.
            base.SetCurrentReaderSettings(value, isCheckRecalculateNeeded);
            this.ReadFinishedSuccessfully = false;
        }
        private bool PerformPreReadChecks(bool isAppendRead)
        {
            // Plate and experiment names are validated first, even for an empty plate; an empty
            // plate then needs no further confirmation.
            if (this.IsReadingPlateReadyForReaderDataOperations() == false)
                return false;

            if (this.HasData == false)
                return true;

            // A locked section that holds data cannot be read over; the user is told and false is
            // returned.
            if (this.IsSelectedSectionLocked == true)
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.SectionIsLockedCannotRead, this.Name);
                string caption = Resources.SoftMaxPro;

                this.DocumentController.User.NotifyOrConfirm(new NotificationParameters(caption, message, ConfirmationOption.Ok));
                return false;
            }
            return this.PromptForOverwrite(isAppendRead);
        }
        private bool PromptForOverwrite(bool isAppendRead)
        {

            // The append or replace wording is chosen by isAppendRead and formatted with the
            // section name.
            var message = string.Format(CultureInfo.CurrentCulture, isAppendRead ? Resources.AppendDataDialogQuestion : Resources.ReplaceDataDialogQuestion, this.Name);
            var caption = Resources.SoftMaxPro;

            var response = this.DocumentController.User.NotifyOrConfirm(new NotificationParameters(caption, message, ConfirmationSequence.Yes, ConfirmationOption.YesNo));
            // A confirmed answer is audited as an append or a replace before true is returned; any
            // other answer returns false with no audit entry.
            if (response == ConfirmResponse.Confirmed)
            {
                if (isAppendRead)
                {
                    AuditLog.Audit(new ExistingDataAppendConfirmedAuditMessage(this.AuditObjectIdentifier, this));
                }
                else
                {
                    AuditLog.Audit(new ExistingDataReplaceConfirmedAuditMessage(this.AuditObjectIdentifier, this));
                }

                return true;

            }
            return false;
        }
        private bool InitiateTheActualRead(bool isAppendRead)
        {
            var reader = this.DocumentController.ReadController.Reader;

            // A missing reader stops the read before any data structure or state is changed.
            if (reader == null)
                return false;

            // For an append read, the number of data set samples already present is passed to the
            // read controller; a fresh read passes 0.
            var numberOfDataSetsAvailable = isAppendRead ? this.GetNumberDataSetSamples() : 0;

            // prepare the data models for Read / Import
            this.PrepareDataStructuresForRead(isAppendRead);

            var settingsString = "Reader: " + reader;
            // The traced text is a line break, "Reader: ", the reader's string form and the
            // settings parameters with trailing whitespace removed.
            var settingsToTrace = ROWSEPERATOR + settingsString + this.CurrentReaderSettings.GetSettingsParameters().ToString().TrimEnd();
            SmpLogger.Trace(TraceEventId.PlateSectionRead, "[PlateSection] Plate: " + this.Name, "");
            SmpLogger.Trace(TraceEventId.PlateSectionRead, "[PlateSection] Read initiated", settingsToTrace);

            // Each read starts with the lost-data flag cleared on every clone.
            this.DataLostDuringRead = false;

            // to bring attention to the fact that read is happening...
            this.IsExpanded = true;

            // show and prepare document in read mode
            this.PlateOrCuvetteSetUI?.PrepareForRead();


            // The clone selected now is remembered as the reading clone before the read controller
            // starts. Every data set pushed during this read is copied from it, even if the user
            // selects another clone later.
            this.mReadingPlateClone = this.mSelectedPlateClone;

            // Keep track of Plate section internally, Used by on Meta Data change event.
            this.DocumentController.CurrentSectionBeingRead = this;

            // initiate the read
            if (this.DocumentController.ReadController.ReadData(this, numberOfDataSetsAvailable) == false)
            {
                //Notify Events
                this.DocumentController.SendStartInfoToInstrumentDisplay(false, this.Name);
                // A read that fails to start tells the instrument display so and returns false.
                // The UI read initialisation below runs only after a successful start.
                return false;
            }

            // must update the UI now to respond to the read start
            this.PlateOrCuvetteSetUI?.InitRead();

            // The reader settings legend is refreshed only once the read has actually started.
            this.UpdateReaderSettingsLegend();
            return true;
        }

        private bool IsReadingPlateReadyForReaderDataOperations()
        {
            string error;
            // Loops until the plate name passes the reader's rules. Each failure asks Yes/No: No
            // ends with false, and Yes opens Rename, whose cancellation also ends with false.
            // After a rename the new name is checked again.
            while (!this.IsNameValidForSpecialCondition(this.Name, out error))
            {
                ConfirmResponse result = this.DocumentController.User.NotifyOrConfirm(new NotificationParameters(ConfirmationOption.YesNo, Resources.PlateNameNotValidForDataOperationsMessage));

                // cancelled
                if (result != ConfirmResponse.Confirmed)
                {
                    return false;
                }

                // prompt to rename
                if (!this.Rename())
                {
                    return false;
                }
            }

            // The parent experiment's name goes through the same loop; both names must be valid
            // before reader data operations can go ahead.
            while (!this.ParentExperiment.IsNameValidForSpecialCondition(this.ParentExperiment.Name, out error))
            {
                ConfirmResponse result = this.DocumentController.User.NotifyOrConfirm(new NotificationParameters(ConfirmationOption.YesNo, Resources.ExperimentNameNotValidForDataOperationsMessage));

                // cancelled
                if (result != ConfirmResponse.Confirmed)
                {
                    return false;
                }

                // prompt to rename
                if (!this.ParentExperiment.Rename())
                {
                    return false;
                }
            }

            return true;
        }

        #endregion read data managiment

        #region READ START
        protected internal override void ConfigureForAppendRead(int numberOfDataSetsToAppend)
        {
            // Every clone's model is extended by the number of appended data sets, and reduced
            // data is cleared in all clones so it is recomputed with the new data sets.
            base.ConfigureForAppendRead(numberOfDataSetsToAppend);
            foreach (PlateCloneViewModel plateClone in this.mPlateClones)
            {
                plateClone.ExtendModelForAppendRead(numberOfDataSetsToAppend);
            }

            this.ClearReducedDataArray();
        }

        protected internal override void ConfigureForRead()
        {
            // Clears the finished flag, reconfigures every clone's model, and clears reduced data
            // and masks. HasData still reflects the old data at this point, so the deletion is
            // audited only when data existed.
            this.ReadFinishedSuccessfully = false;

            this.ConfigureModel();
            this.ClearReducedDataArray();
            this.ClearMasking();
            if (this.HasData)
                AuditLog.Audit(new ExistingDataDeletedAuditMessage(this.AuditObjectIdentifier, this));
        }

        protected internal override void ResetWellType()
        {
            this.mSelectedPlateClone.ResetWellType();
        }

        public int GetNumKineticSamples(int rowIndex, int colIndex)
        {
            // Indices are cast to ushort, so they must lie in 0 to 65535; in an unchecked context
            // a negative index wraps, for example -1 becomes 65535.
            return this.CurrentPlateCloneDataModel.GetNumKineticSamples((ushort)rowIndex, (ushort)colIndex);
        }
        internal override void GetTemperatureRange(out double minTemp, out double maxTemp)
        {
            this.mSelectedPlateClone.GetTemperatureRange(out minTemp, out maxTemp);
        }


        internal override float GetMeanTemperature()
        {
            return this.mSelectedPlateClone.GetMeanTemperature();
        }

	        internal override double GetTemperatureSetPoint()
        {
            return this.mSelectedPlateClone.GetTemperatureSetPoint();
        }


        public void SetImportedData(IImportData importedData)
        {
            lock (this.ReadImportLock)
            {
                // this functions gets called from another thread.
                // selected section can change while this call is being made.
                // pick the section selected at the start of the call and stick to it
                if (this == this.DocumentController.ReadController.ReadingPlateOrCuvetteSet)
                {
                    // Importing into the section that is currently being read is refused with an
                    // ImportException naming the section. This throw is outside the try block
                    // below, so its message reaches the caller unchanged.
                    throw new ImportException(string.Format(Resources.ImportDuringReadIsCancelledMessage, this.Name));
                }

                // The import's own settings replace the current ones through
                // SetCurrentReaderSettings, which also clears ReadFinishedSuccessfully.
                var readerSettings = new ImportedPlateDataSettings(importedData);

                // empty the existing props
                this.SetCurrentReaderSettings(readerSettings, false);

                if (this.HasData)
                {
                    AuditLog.Audit(new ExistingDataDeletedAuditMessage(this.AuditObjectIdentifier, this));
                }

                bool pasteSuceeded = false;

                try
                {
                    // The imported values are written through the same clipboard utility that
                    // clipboard pastes use.
                    pasteSuceeded = new StaticClassImplPlateClipboardUtility().PasteImportedDataToPlate(this, importedData.GetImportedPlateData());

                    if (pasteSuceeded)
                    {
                        // On success, every clone is marked as having data and gets the
                        // imported-data legend. The section is then expanded and selected, groups
                        // updated, the document recalculated and the selected clone's view
                        // refreshed, before the import is audited with its source information.
                        this.HasData = true;

                        foreach (PlateCloneViewModel plateCloneViewModel in this.mPlateClones)
                        {
                            plateCloneViewModel.UpdateLegendAfterDataOperation(new ImportedDataLegendUpdate());
                        }

                        this.IsExpanded = true;

                        // if the user is looking at a different section, data import should 
                        // make this section the selected section
                        this.SelectSection();

                        this.UpdateInvalidatedGroups();
                        this.DocumentController.Calculate(true);
                        this.SelectedPlateClone.UpdateView();

                        this.AuditLog.Audit(new DataImportAuditMessage(this.AuditObjectIdentifier, this, importedData.GetMetaData().GetSourceInformation()));

                        // An import containing NaN or error values still succeeds, but the
                        // experiment shows a message and logs it in the audit trail.
                        if (importedData.GetImportedPlateData().GetDataContainsNaNAndErrors())
                            this.ParentExperiment.DisplayImportMessageAndLogAuditTrail(Resources.ImportedValuesContainsErrorsOrNaN);
                    }
                    else
                    {
                        var errTemp = Resources.UnexpectedErrorDuringImport;

                        // catch this exception. the top level function in the import framework catches it and displays proper information to the user.
                        // at least the value doesn't get lost here.
                        throw new ImportException(errTemp);
                    }
                }
                // paste, at least for now can never fail... but just in case
                catch (Exception ex)
                {
                    // Any exception from the paste or the steps after it is logged at debug level
                    // and replaced by an ImportException with the generic unexpected-error
                    // message. This includes the exception thrown just above for a failed paste.
                    LoggerFactory.Logger.Debug(ex.Message);

                    throw new ImportException(Resources.UnexpectedErrorDuringImport);
                }
            }
        }
        #endregion

        internal void RaiseOnPropertyChangedOfIsTheOnlySectionSelected()
        {
            // Lets callers inside the assembly raise the IsTheOnlySectionSelected notification for
            // this section.
            this.OnPropertyChanged("IsTheOnlySectionSelected");
        }

        internal override void UpdateLegendData(DataAcquisitionSectionOperation operation, string newString, string readerInfo, bool isSimulated)
        {
            // Reduction settings are kept per clone, so that update goes only to the selected
            // clone; every other operation updates the legend of every clone.
            if (operation == DataAcquisitionSectionOperation.ReductionSettingsUpdated)
            {
                this.mSelectedPlateClone.UpdateLegendData(operation, newString, readerInfo, isSimulated);
            }
            else
            {
                foreach (PlateCloneViewModel plateClone in this.mPlateClones)
                {
                    plateClone.UpdateLegendData(operation, newString, readerInfo, isSimulated);
                }
            }
        }

        /// <summary>
        /// This function is called by the selected plate clone only and should not try to change the data state of the selected plate clone since this is being used by the plate clone
        /// </summary>
        /// <returns></returns>
        internal override bool IsSettingsModificationsConfirmed()
        {
            return this.mSelectedPlateClone.IsSettingsModificationsConfirmed();
        }

        #region masking
        //used only for kinetic reads to toggle masking
        public void SetMask(int rowNumber, int columnNumber, bool isMasked)
        {
            // Changes the mask of one well in the selected clone only, then marks the section as
            // modified.
            this.mSelectedPlateClone.SetMask(rowNumber, columnNumber, isMasked);
            this.RaiseSectionModifiedEvent(this, null);
        }
        #endregion masking

        #region Reduction
        public void ClearReducedDataArray()
        {
            // Clears reduced data in every clone, not only the selected one; reads and append
            // reads both depend on this.
            foreach (PlateCloneViewModel plateClone in this.PlateClones)
            {
                plateClone.ClearReducedDataArray();
            }
        }
        #endregion Reduction


        #region Mask
        public void ClearMasking()
        {
            // Clears masks in every clone; ConfigureForRead and the paste visual update call it.
            foreach (PlateCloneViewModel plateClone in this.PlateClones)
            {
                plateClone.ClearMasking();
            }
        }
        #endregion Mask


        public override bool IsZoomEnabled()
        {
            // These checks return false while no clone is selected, including after Dispose.
            return this.mSelectedPlateClone != null && this.mSelectedPlateClone.IsZoomEnabled();
        }

        public override bool IsPlateCloneEnabled()
        {
            return this.mSelectedPlateClone != null && this.mSelectedPlateClone.IsPlateCloneEnabled();
        }

        public override bool Is3DGraphEnabled()
        {
            return this.mSelectedPlateClone != null && this.mSelectedPlateClone.Is3DGraphEnabled();
        }

        public override bool IsOpenTifImageEnabled()
        {
            return this.mSelectedPlateClone != null && this.mSelectedPlateClone.IsOpenTifImageEnabled();
        }

        public override bool IsTemplateEnabled()
        {
            return this.mSelectedPlateClone != null && this.mSelectedPlateClone.IsTemplateEnabled();
        }

        public override bool IsMaskEnabled()
        {
            return mSelectedPlateClone != null && this.mSelectedPlateClone.IsMaskEnabled();
        }

        public override void MaskSelectedWells()
        {
            this.mSelectedPlateClone.MaskSelectedWells();
        }

        protected override void OnPlateOrCuvetteReadStarted(StartReadEventArgs startReadInfo)
        {
            // Base handling runs first. The start-of-read information is then pushed into every
            // clone's model, so clones that are not being read carry the same start data.
            base.OnPlateOrCuvetteReadStarted(startReadInfo);
            this.CopyStartReadDataToCloneDataModel(startReadInfo);
        }

        private void CopyStartReadDataToCloneDataModel(StartReadEventArgs startReadEventArgs)
        {
            foreach (var plateClone in this.mPlateClones)
            {
                this.StartReadDataHandler.PushStartReadDataToDataModel(startReadEventArgs, plateClone.ModelPlateSection);
            }
        }

        #region On notification from reader
        public override void OnReadCompleted(ReadCompletedEventArgs args)
        {
            // The same lock object is taken here and in PushReadDataToAllViews. Completing
            // a read therefore cannot interleave with a data push that is still running.
            lock (this.mReadDataLock)
            {
                // Only cancellation counts as failure: an interrupted read is audited as
                // interrupted but still leaves ReadFinishedSuccessfully true. Every completion,
                // canceled or not, is audited as stopped.
                this.ReadFinishedSuccessfully = !args.Canceled;

                if (args.Canceled)
                {
                    AuditLog.Audit(new ReadCancelledAuditMessage(this.AuditObjectIdentifier, this));
                }
                if (args.Interrupted)
                {
                    AuditLog.Audit(new ReadInterruptedAuditMessage(this.AuditObjectIdentifier, this));
                }
                AuditLog.Audit(new ReadStoppedAuditMessage(this.AuditObjectIdentifier, this));

                // Clearing the reading clone makes any later PushReadDataToAllViews call return
                // without copying. Display limits are then invalidated on every clone and the
                // selected clone's model is recalculated. The document is told the read completed,
                // and the base handler runs last.
                this.mReadingPlateClone = null;
                this.InvalidateDisplayOptionLimits();
                foreach (var plateClone in this.mPlateClones)
                {
                    plateClone.InvalidateDisplayOptionLimits();
                }
                this.ParentDocument.Calculate(this.mSelectedPlateClone.ModelPlateSection);
                this.ParentDocument.OnPlateReadCompleted(this);

                base.OnReadCompleted(args);
            }
        }
        #endregion

        #region Three Dimensional view

        public override IEnumerable<WellControlViewModel> SelectedWellsOrCuvettes
        {
            get
            {
                return this.mSelectedPlateClone.SelectedWellsOrCuvettes;
            }

        }

        #endregion

        #region ExportTemplate

        /// <summary>
        /// Only stored and read back; nothing in this class reads it.
        /// </summary>
        public bool IsShowWizard { get; set; }

        #endregion ExportTemplate
        #region Copy / Paste operations
        /// <summary>
        /// Copy the Legend properties from one plate clone to the other
        /// </summary>
        /// <param name="newPlateCloneViewModel"></param>
        /// <param name="selectedPlateClone"></param>
        internal static void CopyPlateLegendInfo(PlateCloneViewModel newPlateCloneViewModel, PlateCloneViewModel selectedPlateClone)
        {
            // Copies the read-info legend of the source clone into the target clone's legend.
            newPlateCloneViewModel.ReadInfoLegend.CopyReadInfoFrom(selectedPlateClone.ReadInfoLegend);
        }

        /// <summary>
        /// Copies the plate data from the clone data model to the other clones.
        /// </summary>
        /// <param name="copyToClone"></param>
        internal void CopyPlateDataToCloneDataModel(PlateCloneViewModel copyToClone, PlateCloneViewModel originalCloneViewModel)
        {
            // The single target is wrapped in a collection so the same per-data-set copy used
            // during live reads can be reused here.
            Collection<PlateCloneViewModel> copyToClones = new Collection<PlateCloneViewModel>();
            copyToClones.Add(copyToClone);


            // The copy covers as many data sets as the most points read in any well of the source.
            // For example, wells with 3 and 5 points read give data sets 0 to 4, and every well of
            // the target is then set to 5 points read.
            int maximumNumberOfDataSets = originalCloneViewModel.GetMaximumPointsReadInAllWells();

            for (int dataSetIndex = 0; dataSetIndex < maximumNumberOfDataSets; dataSetIndex++)
            {
                this.CopyDataSetToCloneDataModel(dataSetIndex, copyToClones, originalCloneViewModel);
            }

            copyToClone.SetNumberPointsReadInAllWells(maximumNumberOfDataSets);
        }



        /// <summary>
        /// Copies the data for one data set from the clone data model to the other clones.
        /// </summary>
        /// <param name="dataSetIndex"></param>
        /// <param name="copyToClones"></param>
        private void CopyDataSetToCloneDataModel(int dataSetIndex, Collection<PlateCloneViewModel> copyToClones, PlateCloneViewModel originalPlateClone)
        {

            // For absorbance reads with path check, the two path check constants of the source are
            // copied to each target before any measurement. This step runs again for every data
            // set.
            if (this.CurrentReaderSettings.SettingsType == SettingsType.Absorbance && this.CurrentReaderSettings.IsPathCheckUsed)
            {
                var calibratedBlank900 = originalPlateClone.ModelPlateSection.GetPathCheckWavelength900Constant();
                var calibratedBlank998 = originalPlateClone.ModelPlateSection.GetPathCheckWavelength998Constant();

                foreach (PlateCloneViewModel copyItem in copyToClones)
                {
                    copyItem.ModelPlateSection.SetPathCheckWavelengthConstants(calibratedBlank900, calibratedBlank998);
                }
            }

            // Spectrum reads store one wavelength per data set and need their own copy; every
            // other read type copies all wavelengths of one data set.
            switch (this.CurrentReaderSettings.ReadType)
            {
                case ReadType.Spectrum:
                    this.CopySpectrumDataSetToCloneDataModel(dataSetIndex, copyToClones, originalPlateClone);
                    break;
                default:
                    CopyNonSpectrumDataSetToCloneDataModel(dataSetIndex, copyToClones, originalPlateClone);
                    break;
            }

            // Wells-read flags are copied after the values, then each target's model is told that
            // this data set changed.
            this.CopyWellsReadToDataModel(copyToClones, originalPlateClone);

            //Set the bit Measurement Update for CloneData.
            foreach (var clone in copyToClones)
            {
                clone.ModelPlateSection.MeasurementUpdate(dataSetIndex);
            }
        }

        private void CopyNonSpectrumDataSetToCloneDataModel(int dataSetIndex, Collection<PlateCloneViewModel> copyToClones, PlateCloneViewModel originalPlateClone)
        {
            // The targets' "!NumWavelengthsRead" property is set to the settings' number of
            // spectral samples.
            int numberOfNonSpectrumWavelengthsRead = this.CurrentReaderSettings.NumberOfSpectralSamples;

            foreach (PlateCloneViewModel item in copyToClones)
            {
                item.ModelPlateSection.SetProperty("!NumWavelengthsRead", numberOfNonSpectrumWavelengthsRead);
            }

            // The source's read temperature for this data set is written with each of its
            // measurements.
            float plateTemperature = originalPlateClone.GetReadTemperature(dataSetIndex);

            var isFluorescencePolarization = CurrentReaderSettings.GetReaderDictionary().FindBoolItem("IsFluorescencePolarization");

            var wellsToReadList = this.CurrentReaderSettings.GetWellsToRead();

            // Path check adds its own spectral samples after the regular ones. For example, 2
            // regular wavelengths plus 2 path check samples give wavelength indices 0 to 3.
            int totalSpectralSamples = this.CurrentReaderSettings.NumberOfSpectralSamples;
            if (originalPlateClone.CurrentReaderSettings.IsPathCheckUsed)
            {
                totalSpectralSamples += originalPlateClone.GetNumberOfPathCheckSpectralSamples();
            }
            for (ushort emissionWavelengthIndex = 0; emissionWavelengthIndex < totalSpectralSamples; emissionWavelengthIndex++)
            {
                // Only wells in the settings' wells-to-read list are copied; other wells keep
                // whatever the target already holds.
                foreach (RowColumnBase well in wellsToReadList)
                {
                    ReadData readData = originalPlateClone.GetReadData(emissionWavelengthIndex, well.RowIndex, well.ColumnIndex, dataSetIndex);
                    foreach (PlateCloneViewModel item in copyToClones)
                    {
                        // Fluorescence polarization keeps the second time value; for every other
                        // read the second time is written as NaN.
                        if (isFluorescencePolarization)
                        {
                            item.ModelPlateSection.SetMeasurement((ushort)well.RowIndex, (ushort)well.ColumnIndex, (ushort)dataSetIndex, emissionWavelengthIndex, readData.Value, readData.ValueB, readData.Time, readData.TimeB, plateTemperature);
                        }
                        else
                        {
                            item.ModelPlateSection.SetMeasurement((ushort)well.RowIndex, (ushort)well.ColumnIndex, (ushort)dataSetIndex, emissionWavelengthIndex, readData.Value, readData.ValueB, readData.Time, double.NaN, plateTemperature);
                        }

                        // A well's extra map data is copied entry by entry, under its key, for the
                        // same well and data set.
                        if (readData.MapData != null)
                        {
                            foreach (var key in readData.MapData)
                            {
                                item.ModelPlateSection.SetMeasurement((ushort)well.RowIndex, (ushort)well.ColumnIndex, (ushort)dataSetIndex, key.Key, key.Value);
                            }
                        }
                    }
                }
            }
        }

        private void CopySpectrumDataSetToCloneDataModel(int dataSetIndex, Collection<PlateCloneViewModel> copyToClones, PlateCloneViewModel originalPlateClone)
        {
            // In a spectrum read each data set index is one wavelength, so the wavelength count
            // grows as data sets arrive; data set 4 sets the count to 5.
            int numberOfWavelengthsRead = dataSetIndex + 1;

            foreach (PlateCloneViewModel item in copyToClones)
            {
                item.ModelPlateSection.SetProperty("!NumWavelengthsRead", numberOfWavelengthsRead);
            }

            float plateTemperature = originalPlateClone.GetReadTemperature(dataSetIndex);
            var wellsToReadList = this.CurrentReaderSettings.GetWellsToRead();

            foreach (RowColumnBase well in wellsToReadList)
            {
                // The value is read at wavelength dataSetIndex of data set 0 and written to the
                // same place in each target, with both time values fixed at 1.
                ReadData readData = originalPlateClone.GetReadData((ushort)dataSetIndex, well.RowIndex, well.ColumnIndex, 0);
                foreach (PlateCloneViewModel item in copyToClones)
                {
                    item.ModelPlateSection.SetMeasurement((ushort)well.RowIndex, (ushort)well.ColumnIndex, 0, (ushort)dataSetIndex, readData.Value, readData.ValueB, 1, 1, plateTemperature);
                }
            }
        }
        /// <summary>
        /// Copies if the zero well has been read or not.
        /// </summary>
        /// <param name="copyToClones"></param>
        /// <param name="originalPlateClone"></param>
        private void CopyWellsReadToDataModel(Collection<PlateCloneViewModel> copyToClones, PlateCloneViewModel originalPlateClone)
        {
            var wellsToReadList = this.CurrentReaderSettings.GetWellsToRead();

            // Only wells read in the source are marked as read in the targets; a flag that is
            // already true in a target is never cleared here.
            foreach (RowColumnBase well in wellsToReadList)
            {
                bool isWellRead = originalPlateClone.Get_IsWellRead(well.RowIndex, well.ColumnIndex);
                if (isWellRead)
                {
                    foreach (PlateCloneViewModel item in copyToClones)
                    {
                        item.Set_IsWellRead(well.RowIndex, well.ColumnIndex, true);
                    }
                }
            }
        }
        #endregion Copy / Paste operations
        #region Master Reader Functions

        #region Push ReadData
        /// <summary>
        /// Gets the number of kinetic samples.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        public override int GetNumberKineticMeasurements(int row, int column)
        {
            // Same count as GetNumKineticSamples, read directly from the selected clone's model.
            return this.mSelectedPlateClone.ModelPlateSection.GetNumKineticSamples((ushort)row, (ushort)column);
        }

        /// <summary>
        /// Push data read by the 'reader' to View.
        /// </summary>
        /// <param name="dataSetIndex"></param>
        /// <param name="rowColumns"></param>
        public override void PushReadDataToAllViews(int dataSetIndex, RowColumnBase[] rowColumns, int startWavelength, int numberOfWavelengths)
        {
            lock (this.mReadDataLock)
            {
                /*In this case the user has changed contents of the externally displayed window such that data can no longer be pushed from the current read
                 */
                if (this.mReadingPlateClone == null)
                    return;

                // Every clone except the reading one receives a copy of this data set from the
                // reading clone.
                var nonReadingPlateClones = this.GetPlateClonesNotBeingRead();

                this.CopyDataSetToCloneDataModel(dataSetIndex, nonReadingPlateClones, this.mReadingPlateClone);

                // Points read is one more than the data set index, so data set 2 means three
                // points. With no well list every well of the copies gets that count; otherwise
                // only the listed wells do.
                var numberOfPointsRead = dataSetIndex + 1;
                foreach (PlateCloneViewModel plateCloneViewModel in nonReadingPlateClones)
                {
                    if (rowColumns == null)
                    {
                        plateCloneViewModel.SetNumberPointsReadInAllWells(numberOfPointsRead);
                    }
                    else
                    {
                        foreach (RowColumnBase wellBase in rowColumns)
                        {
                            plateCloneViewModel.SetNumberPointsRead(wellBase.RowIndex, wellBase.ColumnIndex, numberOfPointsRead);
                        }
                    }
                }

                // The selected clone updates its views last. If the user has selected a clone
                // other than the reading one, that clone already holds the copied data set by now.
                this.mSelectedPlateClone.PushReadDataToAllViews(dataSetIndex, rowColumns, startWavelength, numberOfWavelengths);
            }
        }

        private Collection<PlateCloneViewModel> GetPlateClonesNotBeingRead()
        {
            Collection<PlateCloneViewModel> animationClones = new Collection<PlateCloneViewModel>();
            foreach (PlateCloneViewModel plateClone in this.mPlateClones)
            {
                // Clones are compared by reference; when no read is running, every clone is
                // returned.
                if (plateClone != this.mReadingPlateClone)
                {
                    animationClones.Add(plateClone);
                }
            }
            return animationClones;
        }

        public override void PushAllDataToAllViews()
        {
            // Nothing is pushed while the section has no data.
            if (this.HasData == false)
                return;

            // Pushes from the UI lock the section itself, which is a different lock from the one
            // read pushes take.
            lock (this)
            {
                this.mSelectedPlateClone.PushAllDataToAllViews();
            }
        }
        #endregion Push Read Data

        #region Zoom Plate


        /// <summary>
        /// Initialize Original plate zoom view model and returns the object.
        /// </summary>
        /// <returns></returns>
        public override ZoomControlViewModel OpenZoomWindow()
        {
            return this.SelectedPlateClone.OpenZoomWindow();
        }
        #endregion Zoom Plate
        #endregion Master Reader Functions

        #region Internal Model Functions
        #region Push Well Data

        protected internal override void PushAllDataToMainView(bool refreshReducedData)
        {
            this.mSelectedPlateClone.PushAllDataToMainView(refreshReducedData);
        }
        #endregion Push Read Data
        #region ConfigureModel

        public override void ConfigureModel()
        {
            // Every clone's model is configured, not only the selected one; ConfigureForRead
            // relies on this before each read.
            foreach (PlateCloneViewModel plateClone in this.mPlateClones)
            {
                plateClone.ConfigureModel();
            }
        }
        #endregion ConfigureModel
        #region Calculate

        /// <summary>
        /// Performs a reduction on the specified data.
        /// </summary>
        public override void RefreshReducedData()
        {
            this.mSelectedPlateClone.RefreshReducedData();
        }
        #endregion C


        public override void ClearMainView()
        {
            // Clears the main view of every clone.
            foreach (PlateCloneViewModel plateClone in this.mPlateClones)
            {
                plateClone.ClearMainView();
            }
        }

        internal override void UpdateAssignments(TemplatePlate templatePlate, bool resetDependentSettings)
        {
            // Assignments change only on the selected clone's template.
            this.mSelectedPlateClone.UpdateAssignments(templatePlate, resetDependentSettings);
        }
        #region single well access
        public override DocumentModelWrapper.VMaxResults GetVMaxResults(int rowIndex, int columnIndex)
        {
            return this.SelectedPlateClone.GetVMaxResults(rowIndex, columnIndex);
        }

        public override double[] GetWavelengthCombinationReduced(ushort rowIndex, ushort columnIndex)
        {
            return this.SelectedPlateClone.GetWavelengthCombinationReduced(rowIndex, columnIndex);
        }
        #endregion single well access
        #endregion Internal Model Functions

        #region Plate Functions

        public override IEnumerable<Group> GetGroupBlankUpdateList()
        {
            // Lists from all clones are merged, and duplicates are removed using the default
            // equality of Group.
            List<Group> groupBlankUpdateList = new List<Group>();

            foreach (PlateCloneViewModel plateClone in this.mPlateClones)
            {
                groupBlankUpdateList.AddRange(plateClone.GetGroupBlankUpdateList());
            }

            return groupBlankUpdateList.Distinct();
        }


        public override IEnumerable<Group> GetTemplateSamplesGroupList()
        {
            // Same merge as the blank update list: sample groups of all clones, without
            // duplicates.
            List<Group> groupList = new List<Group>();

            foreach (PlateCloneViewModel plateClone in this.mPlateClones)
            {
                groupList.AddRange(plateClone.GetTemplateSamplesGroupList());
            }

            return groupList.Distinct();
        }

        /// <summary>
        /// Returns the section associated with the template plate or CuvetteSet provided. 
        /// Returns null if the template information is not associated with the section at all.
        /// </summary>
        /// <param name="inTemplatePlate"></param>
        /// <returns></returns>
        public override PlateOrCuvetteSetSection GetTemplateSection(TemplatePlate inTemplatePlate)
        {
            foreach (PlateCloneViewModel plateClone in this.mPlateClones)
            {
                // Templates are matched by Id. The clone owning the template is returned as the
                // section, or null if no clone owns it.
                if (plateClone.TemplatePlate.Id == inTemplatePlate.Id)
                {
                    return plateClone;
                }
            }

            return null;
        }

        protected override void CalculatePlateOrCuvetteSetSection()
        {
            var calculatorList = new List<DocumentModelWrapper.ICalculator>();

            // Each clone's model is cast to ICalculator. Several clones are calculated together
            // through the array overload; a single clone goes through the single-item overload.
            foreach (PlateCloneViewModel plateClone in this.mPlateClones)
            {
                calculatorList.Add((DocumentModelWrapper.ICalculator)plateClone.ModelPlateOrCuvetteSetSection);

            }

            if (calculatorList.Count > 1)
            {
                this.ParentDocument.Calculate(calculatorList.ToArray());
            }
            else
            {
                this.ParentDocument.Calculate(calculatorList[0]);
            }
        }

        public override void UpdateView()
        {
            // Updating the view pushes all data, so it does nothing while the section has no data.
            PushAllDataToAllViews();
        }

        #endregion Plate Functions

        #region API for section UI - might all need to eventually go away
        public override Collection<WellControlViewModel> GetMainWellViewModels(RowColumnBase[] rowColumns)
        {
            return this.SelectedPlateClone.GetMainWellViewModels(rowColumns);
        }

        public override Collection<WellControlViewModel> GetMainWellViewModels()
        {
            return this.SelectedPlateClone.GetMainWellViewModels();
        }

        public override Collection<WellControlViewModel> GetZoomedWellViewModels()
        {
            return this.SelectedPlateClone.GetZoomedWellViewModels();
        }
        #endregion API for section UI - might all need to eventually go away

        public override void OnPlateOrCuvetteDataChanged()
        {
            this.mSelectedPlateClone.OnPlateOrCuvetteDataChanged();
        }

        #region  Template station
        public void ExportTemplate(string fileName)
        {
            // A null or empty file name is ignored without a message; otherwise the selected
            // clone's template is serialized in template format.
            if (string.IsNullOrEmpty(fileName) == false)
            {
                SerializableTemplatePlate serializableTempalatePlate = new SerializableTemplatePlate(this.SelectedPlateClone.TemplatePlate);
                this.DocumentController.SMPSerializer.ExportDataAsTemplateFormat(serializableTempalatePlate, fileName);
            }
        }

        public string GetExportTemplateFileName()
        {
            // For example, a clone named "Plate1" gives "Plate1 " followed by the TemplateName
            // resource text.
            return this.SelectedPlateClone.Name + " " + Resources.TemplateName;
        }

        public bool ReadTemplateDataFromFile(string filePathAndName)
        {
            bool isImported = false;

            FileInfo fileInfo = new FileInfo(filePathAndName);
            // A missing or zero-length file shows the cannot-import message and returns false.
            if (fileInfo.Exists && fileInfo.Length > 0)
            {
                StreamReader streamReader;

                // IsFileOpenedByOtherProcess returns true once the file is open in streamReader.
                // It returns false after showing an IO error, which ends the import here.
                if (!this.IsFileOpenedByOtherProcess(filePathAndName, out streamReader))
                {
                    return false;
                }

                // The whole file is read and split into rows, and blank rows are dropped, so the
                // first remaining row is the header and each later row describes one well.
                List<string> templateDataRowList = PlateSection.GetFileData(streamReader);

                RemoveBlankRows(templateDataRowList);

                // A file holding only blank rows gets no message and returns false.
                if (templateDataRowList.Count > 0)
                {
                    var templateHeaderList = templateDataRowList[0];

                    // The header must match the ten expected column names exactly and in order.
                    // The import is audited as soon as the header passes, before the size check
                    // and parsing.
                    if (this.ValidateHeaderRow(templateHeaderList))
                    {
                        AuditLog.Audit(new PlateSectionTemplateImportedAuditMessage(this.AuditObjectIdentifier, filePathAndName));
                        RemoveHeader(templateDataRowList);
                        // The number of data rows must equal the plate's well count; for example,
                        // a plate with 8 rows and 12 columns needs exactly 96 data rows.
                        if (this.IsPlateSizeMatched(templateDataRowList.Count))
                        {
                            this.SetWellLocationsForImport();

                            Dictionary<Sample, RowColumnCollection> plateSamples;
                            RowColumnCollection plateBlanks;
                            List<Group> groupCollection;

                            if (this.ParseTemplateDataForImport(templateDataRowList, out plateSamples, out plateBlanks, out groupCollection))
                            {
                                ITemplateEditorViewModel templateEditorViewModel;

                                // Parsed samples and blanks are applied through a template editor
                                // without creating new groups, and the edited template is then
                                // applied.
                                this.ApplyPlateSamplesAndPlateBlanksOnTemplatePlate(plateSamples, plateBlanks, groupCollection, false, out templateEditorViewModel);

                                this.ApplyTemplate(templateEditorViewModel);

                                isImported = true;

                                // Rejected rows still let the import succeed. Their entries are
                                // listed with the trailing comma removed, so "A1,B3," becomes
                                // "A1,B3".
                                if (this.mImportTemplateErrorLog.Length > 0)
                                {
                                    var wellPositions = this.mImportTemplateErrorLog.ToString().Substring(0, this.mImportTemplateErrorLog.ToString().Length - 1);
                                    this.ShowImportNotification(Resources.ImportTemplateCaption, Resources.ImportTemplateSuccessfulMessage + Environment.NewLine + Resources.ImportWellNotSuccessfulMessage + wellPositions);
                                }
                            }
                            else
                            {
                                this.ShowImportNotification(Resources.ImportTemplateCaption, Resources.CannotImportTemplateDataMessage);
                            }
                        }
                        else
                        {
                            this.ShowImportNotification(Resources.ImportTemplateCaption, Resources.CannotImportTemplateRowsMessage);
                        }
                    }
                    else
                    {
                        this.ShowImportNotification(Resources.ImportTemplateCaption, Resources.CannotImportTemplateHeaderMessage);
                    }
                }

                // The stream is closed here on every path that got past the open step.
                if (streamReader != null)
                {
                    streamReader.Close();
                    streamReader.Dispose();
                }
            }
            else
            {
                this.ShowImportNotification(Resources.ImportTemplateCaption, Resources.CannotImportFileMessage);
            }
            return isImported;
        }

        private bool IsFileOpenedByOtherProcess(string filePathAndName, out StreamReader streamReader)
        {
            // Only IOException is caught; other exceptions reach the caller. streamReader stays
            // null when the constructor throws.
            streamReader = null;

            try
            {
                streamReader = new StreamReader(filePathAndName);
            }
            catch (IOException ioException)
            {
                if (streamReader != null)
                {
                    streamReader.Close();
                    streamReader.Dispose();
                }
                this.ShowImportNotification(Resources.ImportTemplateCaption, ioException.Message);
                return false;
            }

            return true;
        }

        private static void RemoveHeader(List<string> templateDataRowList)
        {
            // Drops the header so that the list holds data rows only.
            templateDataRowList.RemoveAt(0);
        }

        private bool ValidateHeaderRow(string columnHeaderList)
        {
            this.SetHeaderColumnSequenceInList();

            // The header row is trimmed, which also drops trailing tabs, then split on tabs and
            // compared field by field with the expected names. An extra, missing or reordered
            // column fails the check.
            string[] splittedHeaderRow = columnHeaderList.Trim().Split(new char[] { PlateSection.TAB });

            return this.mHeaderSequenceList.SequenceEqual(splittedHeaderRow);
        }

        private bool IsPlateSizeMatched(int dataRowCount)
        {
            return this.PlateControlViewModel.Size.Rows * this.PlateControlViewModel.Size.Columns == dataRowCount;
        }

        private bool ParseTemplateDataForImport(List<string> dataToBeImported, out Dictionary<Sample, RowColumnCollection> plateSamples, out RowColumnCollection plateBlanks, out List<Group> groupCollection)
        {
            plateSamples = new Dictionary<Sample, RowColumnCollection>();
            plateBlanks = new RowColumnCollection();
            groupCollection = new List<Group>();
            GroupColorPalette groupColorPalette = new GroupColorPalette();

            // The error log starts empty on every parse.
            this.mImportTemplateErrorLog = new System.Text.StringBuilder();

            // Rows are resolved to wells through a plate built from the dimensions in the
            // section's reader settings.
            IWellPlate wellPlate = WellHelper.GetWellPlate(mReaderSettings.PlateNumberOfColumns, mReaderSettings.PlateNumberOfRows);

            for (int index = 0; index < dataToBeImported.Count; index++)
            {
                if (!string.IsNullOrEmpty(dataToBeImported[index].Trim()))
                {
                    char[] delimiterOptions = { WHITESPACE, TAB };
                    // Trailing spaces and tabs are trimmed before splitting, so empty trailing
                    // fields are not counted; a row holding A1, Group1 and two empty trailing
                    // fields yields two fields.
                    List<string> splittedValues = new List<string>(dataToBeImported[index].TrimEnd(delimiterOptions).Split(new char[] { TAB }));

                    // A row with more fields than the header is logged by its first field and
                    // skipped.
                    if (splittedValues.Count > 0 && splittedValues.Count <= this.mHeaderSequenceList.Count)
                    {
                        int rowNumber = 0;
                        uint columnNumber = 0;
                        // A location that is malformed, not on this plate, or already used is
                        // logged and the row skipped. If that row is the last one, the parse still
                        // reports success.
                        if (!this.ValidateWellLocationForImport(splittedValues[(int)DataImportColumnName.WellLocation], out rowNumber, out columnNumber))
                        {
                            this.AppendToImportTemplateErrorLog(splittedValues[(int)DataImportColumnName.WellLocation]);
                            if (index + 1 == dataToBeImported.Count)
                            {
                                return true;
                            }
                            continue;
                        }

                        RowColumnBase rowColumn = wellPlate.GetWell(rowNumber, (int)columnNumber);

                        Sample sampleToBeImported = new Sample();
                        Group groupToBeImported = new Group();

                        // The field count decides the kind of row. A row ending at the group name
                        // marks a plate blank when that field is the plate-blank label, and is
                        // logged as an error otherwise. A location alone leaves the well
                        // unassigned, and reaching the sample name builds a sample. Any other
                        // count, such as a row ending at the group type, aborts the whole parse
                        // with false.
                        if (splittedValues.Count == GetColumnIndexFromEnum(DataImportColumnName.GroupName) && splittedValues[1] == Resources.HeaderPlateBlank)
                        {
                            plateBlanks.Add(rowColumn);
                        }
                        else if (splittedValues.Count == GetColumnIndexFromEnum(DataImportColumnName.WellLocation))
                        {
                        }
                        else if (splittedValues.Count == GetColumnIndexFromEnum(DataImportColumnName.GroupName))
                        {
                            this.AppendToImportTemplateErrorLog(splittedValues[0]);
                            sampleToBeImported = null;
                        }
                        else if (splittedValues.Count >= GetColumnIndexFromEnum(DataImportColumnName.SampleName))
                        {
                            // Sample name, group type and group name are taken from their columns
                            // before the group is checked against the experiment.
                            sampleToBeImported.Name = splittedValues[(int)DataImportColumnName.SampleName];
                            groupToBeImported.TypeName = splittedValues[(int)DataImportColumnName.GroupType];
                            groupToBeImported.Name = splittedValues[(int)DataImportColumnName.GroupName];

                            int sampleNameIndex = GetColumnIndexFromEnum(DataImportColumnName.SampleName);

                            if (splittedValues.Count >= sampleNameIndex)
                            {
                                // When the row ends at the sample name, a sample name equal to the
                                // BL label marks the sample as the group blank, and the group is
                                // flagged as holding one.
                                if (splittedValues.Count == sampleNameIndex)
                                {
                                    sampleToBeImported.IsGroupBlank = splittedValues[(int)DataImportColumnName.SampleName] == Resources.HeaderBL;
                                    groupToBeImported.IsSampleAssignedAsGroupBlank = sampleToBeImported.IsGroupBlank;
                                }
                            }

                            // SetGroupInformation resolves the group and sets sampleToBeImported
                            // to null when the row is rejected.
                            this.SetGroupInformation(splittedValues, groupToBeImported, groupCollection, groupColorPalette, ref sampleToBeImported);
                        }
                        else
                        {
                            return false;
                        }

                        int existingDataCount = plateSamples.Count;
                        // The first sample with a non-empty name starts the mapping. Later samples
                        // join an existing entry when both the sample name and the group name
                        // match, so one sample can cover several wells.
                        if (existingDataCount.Equals(0) && sampleToBeImported != null && !string.IsNullOrEmpty(sampleToBeImported.Name))
                        {
                            plateSamples.Add(sampleToBeImported, new RowColumnCollection { rowColumn });
                        }
                        else if (plateSamples.Count > 0)
                        {
                            if (sampleToBeImported != null)
                            {
                                bool sampleAlreadyExists = false;
                                foreach (KeyValuePair<Sample, RowColumnCollection> tempData in plateSamples)
                                {
                                    if ((tempData.Key.Name == sampleToBeImported.Name) && (tempData.Key.Group.Name == sampleToBeImported.Group.Name))
                                    {
                                        tempData.Value.Add(rowColumn);
                                        sampleAlreadyExists = true;

                                        break;
                                    }
                                }

                                // A new entry is added only when the row reaches past the group
                                // type column, so plate-blank and location-only rows never become
                                // samples.
                                if (!sampleAlreadyExists && splittedValues.Count > GetColumnIndexFromEnum(DataImportColumnName.GroupType))
                                {
                                    plateSamples.Add(sampleToBeImported, new RowColumnCollection { rowColumn });
                                }
                            }
                        }

                        // Success is reported when the last row is handled by this branch or by
                        // the invalid-location branch. A last row with too many fields is only
                        // logged, and the method then ends with false.
                        if (index + 1 == dataToBeImported.Count)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        this.AppendToImportTemplateErrorLog(splittedValues[0]);
                    }
                }
            }

            return false;
        }

        private bool ValidateWellLocationForImport(string wellLocation, out int rowNumber, out uint columnNumber)
        {
            // The location is upper-cased with the current culture before it is looked up in the
            // list of expected names.
            return this.ExtractRowAndColumnNumber(wellLocation.ToUpper(CultureInfo.CurrentCulture), out rowNumber, out columnNumber);
        }

        private bool ExtractRowAndColumnNumber(string wellLocation, out int rowNumber, out uint columnNumber)
        {
            bool success = false;
            rowNumber = 0;
            columnNumber = 0;

            // Locations shorter than two characters are rejected at once.
            if (!string.IsNullOrEmpty(wellLocation) && wellLocation.Length > 1)
            {
                int indexValue = this.mWellLocationsToBeImported.IndexOf(wellLocation);

                if (indexValue >= 0)
                {
                    string wellColumnNumber = string.Empty;

                    // A matched location is removed from the list, so each well can be imported
                    // only once per file.
                    this.mWellLocationsToBeImported.RemoveAt(indexValue);

                    rowNumber = WellLabelGenerator.GetRowNumberFromWellLocation(wellLocation);

                    // For row numbers below 26, everything after the first character is the
                    // column, so "B12" gives "12". From 26 up, the characters at positions 2 and 3
                    // are taken, so "AB07" gives "07".
                    if (rowNumber < 26)
                    {
                        wellColumnNumber = wellLocation.Substring(1, wellLocation.Length - 1);
                    }
                    else
                    {
                        wellColumnNumber = wellLocation[2].ToString() + wellLocation[3].ToString();
                    }

                    success = uint.TryParse(wellColumnNumber, System.Globalization.NumberStyles.Integer, CultureInfo.CurrentCulture, out columnNumber);

                    if (success)
                    {
                        // Columns are parsed one-based and returned zero-based, so "12" becomes
                        // 11.
                        columnNumber = columnNumber - 1;
                    }
                }
            }

            return success;
        }

        private void SetWellLocationsForImport()
        {
            if (this.mWellLocationsToBeImported == null)
            {
                this.mWellLocationsToBeImported = new ArrayList();
            }
            else
            {
                this.mWellLocationsToBeImported.Clear();
            }

            // The list is rebuilt row by row from the selected clone's dimensions each time a
            // template file is read.
            for (int index = 0; index < this.SelectedPlateClone.NumberOfRows; index++)
            {
                for (int innerIndex = 0; innerIndex < this.SelectedPlateClone.NumberOfColumns; innerIndex++)
                {
                    string wellLocation = AlphanumericStringFormatter.GetFormattedWellName(PlateControlViewModel.GetWellName(index, innerIndex));
                    this.mWellLocationsToBeImported.Add(wellLocation);
                }
            }
        }

        private static List<string> GetFileData(StreamReader streamReader)
        {
            string fileData = streamReader.ReadToEnd();

            // The file is trimmed and split on CRLF only, so a file with other line endings
            // arrives as a single row.
            List<string> wellSamplePairList = new List<string>((System.Text.RegularExpressions.Regex.Split(fileData.Trim(), ROWSEPERATOR)));

            return wellSamplePairList;
        }

        private void SetHeaderColumnSequenceInList()
        {
            // This order defines the column positions the parser uses. It runs location, group
            // name, group type and sample name, then a name, value and unit for each of the two
            // descriptors.
            this.mHeaderSequenceList.Clear();

            this.mHeaderSequenceList.Add(Resources.HeaderWellLocation);
            this.mHeaderSequenceList.Add(Resources.HeaderGroupName);
            this.mHeaderSequenceList.Add(Resources.HeaderGroupType);
            this.mHeaderSequenceList.Add(Resources.HeaderSampleName);
            this.mHeaderSequenceList.Add(Resources.HeaderDescriptor1Name);
            this.mHeaderSequenceList.Add(Resources.HeaderDescriptor1Value);
            this.mHeaderSequenceList.Add(Resources.HeaderDescriptor1Units);
            this.mHeaderSequenceList.Add(Resources.HeaderDescriptor2Name);
            this.mHeaderSequenceList.Add(Resources.HeaderDescriptor2Value);
            this.mHeaderSequenceList.Add(Resources.HeaderDescriptor2Units);
        }

        private static void RemoveBlankRows(List<string> unstructuredTemplateData)
        {
            for (int index = 0; index < unstructuredTemplateData.Count; index++)
            {
                if (string.IsNullOrEmpty(unstructuredTemplateData[index].Trim()))
                {
                    // Stepping the index back after a removal keeps the row that moved into this
                    // position from being skipped.
                    unstructuredTemplateData.RemoveAt(index);
                    index--;
                }
            }
        }

        private void ShowImportNotification(string caption, string message)
        {
            // Plain OK-only notification used by every template import message.
            NotificationParameters notificationParameter = new NotificationParameters(caption, message, ConfirmationOption.Ok);
            this.DocumentController.User.NotifyOrConfirm(notificationParameter);
        }

        private static void UpdateSampleDescriptorDetails(List<string> splittedValues, ref Sample sampleToBeImported, Group groupToBeImported)
        {
            // Descriptor 1 occupies fields 4 to 6. A non-empty name enables it, and the value must
            // parse as a number in the current culture, or the sample becomes null and the rest is
            // skipped. A missing unit becomes the none label. With four or fewer fields the
            // descriptor is disabled and cleared; an empty fifth field changes nothing.
            if (splittedValues.Count > 4)
            {
                if (!string.IsNullOrEmpty(splittedValues[4]))
                {
                    groupToBeImported.IsDescription1Enabled = true;
                    groupToBeImported.Description1.Name = splittedValues[4];

                    if (splittedValues.Count > 5 && !string.IsNullOrEmpty(splittedValues[5]))
                    {
                        double descriptor1Value;
                        if (double.TryParse(splittedValues[5], NumberStyles.Float, CultureInfo.CurrentCulture, out descriptor1Value))
                        {
                            // The value is stored re-formatted in the current culture; in a
                            // culture with a decimal point, "1.50" is stored as "1.5".
                            sampleToBeImported.Description1Value = descriptor1Value.ToString(CultureInfo.CurrentCulture);
                        }
                        else
                        {
                            sampleToBeImported = null;
                            return;
                        }
                    }

                    groupToBeImported.Description1.Unit = (splittedValues.Count > 6 && !string.IsNullOrEmpty(splittedValues[6])) ? splittedValues[6] : Resources.HeaderNone;
                    groupToBeImported.UpdateDescription1Column();
                }
            }
            else
            {
                groupToBeImported.IsDescription1Enabled = false;
                groupToBeImported.Description1.Name = string.Empty;
                groupToBeImported.Description1.Unit = Resources.HeaderNone;
            }

            // Descriptor 2 uses fields 7 to 9 under the same rules, except that a missing value
            // stores an empty string.
            if (splittedValues.Count > 7)
            {
                if (!string.IsNullOrEmpty(splittedValues[7]))
                {
                    groupToBeImported.IsDescription2Enabled = true;
                    groupToBeImported.Description2.Name = splittedValues[7];

                    if (splittedValues.Count > 8 && !string.IsNullOrEmpty(splittedValues[8]))
                    {
                        double desciptor2Value;
                        if (double.TryParse(splittedValues[8], NumberStyles.Float, CultureInfo.CurrentCulture, out desciptor2Value))
                        {
                            sampleToBeImported.Description2Value = desciptor2Value.ToString(CultureInfo.CurrentCulture);
                        }
                        else
                        {
                            sampleToBeImported = null;
                            return;
                        }
                    }
                    else
                    {
                        sampleToBeImported.Description2Value = string.Empty;
                    }

                    groupToBeImported.Description2.Unit = (splittedValues.Count > 9 && !string.IsNullOrEmpty(splittedValues[9])) ? splittedValues[9] : Resources.HeaderNone;
                    groupToBeImported.UpdateDescription2Column();
                }
            }
            else
            {
                groupToBeImported.IsDescription2Enabled = false;
                groupToBeImported.Description2.Name = string.Empty;
                groupToBeImported.Description2.Unit = Resources.HeaderNone;
            }
        }

        private static bool IsGroupNameAndTypeSame(Group sourceGroup, Group targetExpGroup)
        {
            // Name and type are both compared ignoring case, using the invariant culture.
            return sourceGroup.Name.Equals(targetExpGroup.Name, StringComparison.InvariantCultureIgnoreCase) && sourceGroup.TypeName.Equals(targetExpGroup.TypeName, StringComparison.InvariantCultureIgnoreCase);
        }

        private static bool IsGroupDescriptorsSame(Group sourceGroup, Group targetExpGroup)
        {
            return IsDescriptor1Same(sourceGroup, targetExpGroup) && IsDescriptor2Same(sourceGroup, targetExpGroup);
        }

        private static bool IsDescriptor1Same(Group sourceGroup, Group targetExpGroup)
        {
            bool isDescAvaliable = false;

            // Descriptors count as equal when both are disabled, when they are enabled and both
            // null, or when the target group holds the group blank. They also count as equal when
            // the names match exactly and the units are equal or both empty or "None". If only one
            // side is enabled, they never match.
            if (sourceGroup.IsDescription1Enabled == targetExpGroup.IsDescription1Enabled)
            {
                if (!sourceGroup.IsDescription1Enabled)
                {
                    isDescAvaliable = true;
                }
                else if (sourceGroup.Description1 == null && targetExpGroup.Description1 == null)
                {
                    isDescAvaliable = true;
                }
                else if (targetExpGroup.IsSampleAssignedAsGroupBlank)
                {
                    isDescAvaliable = true;
                }
                else if ((sourceGroup.Description1 != null) && (targetExpGroup.Description1 != null))
                {
                    if (sourceGroup.Description1.Name.Equals(targetExpGroup.Description1.Name))
                    {
                        if (sourceGroup.Description1.Unit.Equals(targetExpGroup.Description1.Unit))
                        {
                            isDescAvaliable = true;
                        }
                        else if ((string.IsNullOrEmpty(sourceGroup.Description1.Unit) || sourceGroup.Description1.Unit == "None")
                            && (string.IsNullOrEmpty(targetExpGroup.Description1.Unit) || targetExpGroup.Description1.Unit == "None"))
                        {
                            isDescAvaliable = true;
                        }
                    }
                }
            }
            else
            {
                isDescAvaliable = false;
            }

            return isDescAvaliable;
        }

        private static bool IsDescriptor2Same(Group sourceGroup, Group targetExpGroup)
        {
            bool isDescAvaliable = false;

            // Same rules as for descriptor 1, applied to descriptor 2.
            if (sourceGroup.IsDescription2Enabled == targetExpGroup.IsDescription2Enabled)
            {
                if (!sourceGroup.IsDescription2Enabled)
                {
                    isDescAvaliable = true;
                }
                else if (sourceGroup.Description2 == null && targetExpGroup.Description2 == null)
                {
                    isDescAvaliable = true;
                }
                else if (targetExpGroup.IsSampleAssignedAsGroupBlank)
                {
                    isDescAvaliable = true;
                }
                else if ((sourceGroup.Description2 != null) && (targetExpGroup.Description2 != null))
                {
                    if (sourceGroup.Description2.Name.Equals(targetExpGroup.Description2.Name))
                    {
                        if (sourceGroup.Description2.Unit.Equals(targetExpGroup.Description2.Unit))
                        {
                            isDescAvaliable = true;
                        }
                        else if ((string.IsNullOrEmpty(sourceGroup.Description2.Unit) || sourceGroup.Description2.Unit == "None")
                            && (string.IsNullOrEmpty(targetExpGroup.Description2.Unit) || targetExpGroup.Description2.Unit == "None"))
                        {
                            isDescAvaliable = true;
                        }
                    }
                }
            }
            else
            {
                isDescAvaliable = false;
            }

            return isDescAvaliable;
        }


        private void SetGroupInformation(List<string> splittedValues, Group groupToBeImported, List<Group> groupCollection, GroupColorPalette groupColorPalette, ref Sample sampleToBeImported)
        {
            Group existingGroupHavingDifferentDescriptor = null;
            // A group type unknown to the experiment rejects the row and logs its first field.
            if (!this.GroupTypeExists(groupToBeImported.TypeName))
            {
                sampleToBeImported = null;
                this.AppendToImportTemplateErrorLog(splittedValues[0]);
            }
            else if (SetGroupDescription(splittedValues, groupToBeImported, ref sampleToBeImported))
            {
                // With the descriptors filled in, the experiment's groups are searched for one
                // with the same name, type and descriptors.
                Group groupExistInExperiment = GetMatchingGroupFromCollection(this.mParentExperiment.GroupTypes.AllGroups, groupToBeImported);

                if (groupExistInExperiment == null)
                {
                    // A group with the same name and type but other descriptors is still used when
                    // it already has a group blank and this sample is one.
                    var hasMatchingGroupDescriptor = GetMatchingGroupWithDifferentDescriptor(this.mParentExperiment.GroupTypes.AllGroups, groupToBeImported);

                    if (hasMatchingGroupDescriptor != null && hasMatchingGroupDescriptor.HasGroupBlank && sampleToBeImported.IsGroupBlank)
                    {
                        groupExistInExperiment = hasMatchingGroupDescriptor;
                    }
                }

                if (groupExistInExperiment != null)
                {
                    // An experiment group that joined the imported set in an earlier row is
                    // reused. Otherwise the sample joins the experiment group, which is marked as
                    // holding the group blank when needed and added to the imported set.
                    Group matchingGroup = GetMatchingGroupFromCollection(groupCollection, groupToBeImported);

                    if (matchingGroup != null)
                    {
                        sampleToBeImported.SampleOf(matchingGroup);
                    }
                    else
                    {
                        sampleToBeImported.SampleOf(groupExistInExperiment);

                        if (sampleToBeImported.IsGroupBlank)
                        {
                            groupExistInExperiment.IsSampleAssignedAsGroupBlank = true;
                        }

                        if (!HasSamplesContainsGroupBlank(groupCollection, existingGroupHavingDifferentDescriptor))
                        {
                            groupCollection.Add(groupExistInExperiment);
                        }
                    }
                }
                else
                {
                    // For groups new to the experiment, a group created by an earlier row with
                    // equal descriptors is reused.
                    Group matchingGroup = GetMatchingGroupFromCollection(groupCollection, groupToBeImported);

                    if (matchingGroup != null)
                    {
                        sampleToBeImported.SampleOf(matchingGroup);
                    }
                    else
                    {
                        existingGroupHavingDifferentDescriptor = GetMatchingGroupWithDifferentDescriptor(groupCollection, groupToBeImported);

                        // A group created earlier with the same name and type but other
                        // descriptors accepts this sample only if it already holds a group blank
                        // or this sample is the blank; otherwise the row is logged and rejected.
                        if (existingGroupHavingDifferentDescriptor != null)
                        {
                            if (HasSamplesContainsGroupBlank(groupCollection, existingGroupHavingDifferentDescriptor))
                            {
                                sampleToBeImported.SampleOf(existingGroupHavingDifferentDescriptor);
                            }
                            else if (sampleToBeImported.IsGroupBlank)
                            {
                                sampleToBeImported.SampleOf(existingGroupHavingDifferentDescriptor);
                            }
                            else
                            {
                                this.AppendToImportTemplateErrorLog(splittedValues[0]);
                                sampleToBeImported = null;
                            }
                        }
                        else
                        {
                            // A group with the same name, compared case-sensitively, but another
                            // type forces a generated name. The new group gets the palette's next
                            // color after the experiment's last-used color, and that last-used
                            // color is then updated.
                            bool isVarientDescriptorsFound = groupCollection.Any(group => IsGroupNamesSame(group, groupToBeImported) && !IsGroupTypesSame(group, groupToBeImported));

                            if (isVarientDescriptorsFound)
                            {
                                groupToBeImported.Name = NameGenerator.GetNextName(groupCollection, "Group");
                            }

                            sampleToBeImported.SampleOf(groupToBeImported);
                            groupToBeImported.Color = groupColorPalette.GetNextColor(this.mParentExperiment.GroupTypes.ColorLastUsed);

                           

                            if (sampleToBeImported.IsGroupBlank)
                            {
                                groupToBeImported.IsSampleAssignedAsGroupBlank = true;
                            }
                            groupCollection.Add(groupToBeImported);
                            this.mParentExperiment.GroupTypes.ColorLastUsed = groupToBeImported.Color;
                        }
                    }
                }
            }
            else
            {
                // Rows whose descriptor value failed to parse are logged here.
                this.AppendToImportTemplateErrorLog(splittedValues[0]);
            }
        }

        private bool GroupTypeExists(string groupTypeName)
        {
            // Compared ignoring case, using the invariant culture, against the experiment's group
            // types.
            return this.mParentExperiment.GroupTypes.GroupTypeCollection.Any(groupType => groupType.TypeName.Equals(groupTypeName, StringComparison.InvariantCultureIgnoreCase));
        }

        private static bool SetGroupDescription(List<string> splittedValues, Group groupToBeImported, ref Sample sampleToBeImported)
        {
            // Group-blank samples skip descriptor parsing; for other samples the group gets fresh
            // descriptors filled from the row. Returns false when parsing set the sample to null.
            if (!sampleToBeImported.IsGroupBlank)
            {
                groupToBeImported.Description1 = new SampleDescription();
                groupToBeImported.Description2 = new SampleDescription();
                UpdateSampleDescriptorDetails(splittedValues, ref sampleToBeImported, groupToBeImported);
            }

            return (sampleToBeImported != null);
        }

        private static Group GetMatchingGroupFromCollection(IEnumerable<Group> groupCollection, Group groupToBeImported)
        {
            Group matchingGroup = null;
            bool isNames = false;
            bool isDescriptionsPropertiesSame = false;

            // Returns the first group with the same name and type, ignoring case, and equal
            // descriptors, or null if there is none.
            foreach (Group group in groupCollection)
            {
                if (IsGroupNameAndTypeSame(group, groupToBeImported))
                {
                    isNames = true;

                    if (IsGroupDescriptorsSame(group, groupToBeImported))
                    {
                        isDescriptionsPropertiesSame = true;
                    }
                }

                if (isNames && isDescriptionsPropertiesSame)
                {
                    matchingGroup = group;
                    break;
                }
            }

            return matchingGroup;
        }

        private static Group GetMatchingGroupWithDifferentDescriptor(IEnumerable<Group> groupCollection, Group groupToBeImported)
        {
            Group groupHavingDifferentDescriptor = null;

            // Returns the first group with the same name and type whose descriptors differ, or
            // null if there is none.
            foreach (Group group in groupCollection)
            {
                if (IsGroupNameAndTypeSame(group, groupToBeImported))
                {
                    if (!IsGroupDescriptorsSame(group, groupToBeImported))
                    {
                        groupHavingDifferentDescriptor = group;

                        return groupHavingDifferentDescriptor;
                    }
                }
            }

            return groupHavingDifferentDescriptor;
        }

        private static bool IsGroupNamesSame(Group sourceGroup, Group targetExpGroup)
        {
            // Exact, case-sensitive comparison, unlike IsGroupNameAndTypeSame.
            return sourceGroup.Name.Equals(targetExpGroup.Name);
        }

        private static bool IsGroupTypesSame(Group sourceGroup, Group targetExpGroup)
        {
            return sourceGroup.TypeName.Equals(targetExpGroup.TypeName);
        }

        /// <summary>
        /// Since, the enum is ordered according to the column sequence in file, the index value is incremented by 1.
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns>Index</returns>
        private static int GetColumnIndexFromEnum(DataImportColumnName columnName)
        {
            // Adds one to the enum value, giving the field count needed for that column to be
            // present; a row with exactly this count ends at that column.
            return (int)columnName + 1;
        }

        private void AppendToImportTemplateErrorLog(string errorMessage)
        {
            // Each entry is followed by a comma, which ReadTemplateDataFromFile strips from the
            // end.
            this.mImportTemplateErrorLog.Append(errorMessage + ",");
        }

        private static bool HasSamplesContainsGroupBlank(List<Group> groupCollection, Group newGroup)
        {
            // True when the collection holds a group with the same name and type, ignoring case,
            // that already has a group blank sample. Null arguments give false.
            if (groupCollection != null && newGroup != null)
            {
                foreach (Group group in groupCollection)
                {
                    if (IsGroupNameAndTypeSame(group, newGroup))
                    {
                        if (group.IsSampleAssignedAsGroupBlank)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        #endregion

        #region IDataAccess Members

        public override bool IsReadPermissionGranted()
        {
            // With data present the user needs permission to overwrite it; an empty plate needs
            // permission to read into it.
            if (this.HasData)
            {
                return this.DocumentController.CommandController.HasUserPermissionToOverwritePlateCuvetteData;
            }

            return this.DocumentController.CommandController.UserHasPermissionToReadEmptyPlateOrCuvette;
        }


        public void CopyReaderSpecificData(string sourceDocumentPath, string destDocumentPath)
        {
            // Settings that are not IReaderSettingBaseVersion2 have nothing to copy.
            IReaderSettingBaseVersion2 settings = this.CurrentReaderSettings as IReaderSettingBaseVersion2;
            if (settings == null)
            {
                return;
            }

            // plateInfo gets the source document's name without extension and its folder;
            // oriPlateInfo gets the destination's. Both are passed to the reader's CopyPlateEvent.
            // For example, "Exp\Run1.ext" gives the name "Run1" and the folder "Exp".
            PlateOrCuvetteSetSection.PlateInfo plateInfo = this.GetPlateInfo() as PlateOrCuvetteSetSection.PlateInfo;

            plateInfo.DocumentName = Path.GetFileNameWithoutExtension(sourceDocumentPath);
            plateInfo.DocumentPath = Path.GetDirectoryName(sourceDocumentPath);

            PlateOrCuvetteSetSection.PlateInfo oriPlateInfo = this.GetPlateInfo() as PlateOrCuvetteSetSection.PlateInfo;

            if (oriPlateInfo != null)
            {
                oriPlateInfo.DocumentName = Path.GetFileNameWithoutExtension(destDocumentPath);
                oriPlateInfo.DocumentPath = Path.GetDirectoryName(destDocumentPath);
            }

            try
            {
                // A missing data-operations interface skips the call; any exception it throws is
                // logged at debug level and swallowed.
                settings.GetReaderDataOperationsInterface()?.CopyPlateEvent(plateInfo, oriPlateInfo, true);
            }
            catch (Exception e)
            {
                SmpLogger.Debug(TraceEventId.PlateSection, e.Message);
            }
        }

        /// <summary>
        /// To check if plate section data contains data saved outside the smph file.
        /// IReaderSettingBaseVersion3 has the latest ExternalData operation framework, which was introduced in 6.2
        /// IPLateSettingsMeasurementList has the measurement list framework, which was introduced in 5.2a - for settings older to these - this going to return a default false for HasExternal and IsBigExternalDataUsed.
        /// </summary>
        /// <returns></returns>
        public override bool HasExternalData()
        {
            // Settings implementing IReaderSettingBaseVersion3 answer for themselves. Otherwise,
            // IReaderSettingBaseVersion2 settings with a measurement list count as having external
            // data, and anything else as having none.
            IReaderSettingBaseVersion3 newVer = this.CurrentReaderSettings as IReaderSettingBaseVersion3;
            if (newVer != null)
            {
                return newVer.HasExternalData();
            }
            else
            {
                IReaderSettingBaseVersion2 oldVer = this.CurrentReaderSettings as IReaderSettingBaseVersion2;
                if (oldVer != null && oldVer.IsMeasurementListAvailable())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// To check if plate section data is big size data saved outside the smph file.
        /// </summary>
        /// <returns></returns>
        public bool HasBigExternalData()
        {
            // Same order of checks as HasExternalData, but version 3 settings are asked whether
            // big external data is used.
            IReaderSettingBaseVersion3 newVer = this.CurrentReaderSettings as IReaderSettingBaseVersion3;
            if (newVer != null)
            {
                return newVer.IsBigExternalDataUsed();
            }
            else
            {
                IReaderSettingBaseVersion2 oldVer = this.CurrentReaderSettings as IReaderSettingBaseVersion2;
                if (oldVer != null && oldVer.IsMeasurementListAvailable())
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Get All the avaiable External operations from reader.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<IExternalCommand> ExternalOperations()
        {
            IReaderSettingBaseVersion2 settings = this.CurrentReaderSettings as IReaderSettingBaseVersion2;
            if (settings != null)
            {
                // Returns null when the settings are not IReaderSettingBaseVersion2 or offer no
                // operations; otherwise it returns one command per non-null available operation.
                IExternalOperations externalOp = settings.GetPlateDataOperations();
                if (externalOp == null)
                    return null;

                List<IExternalCommand> commands = new List<IExternalCommand>();

                IPlateInfo plateInfo = this.GetPlateInfo();

                foreach (IExternalOperationCommand op in externalOp.AvailableOperations)
                {
                    if (op != null)
                    {
                        IEnumerable<RowColumnBase> selctedWells = null;
                        // The selected wells are converted again for each operation, and null is
                        // passed when there is no selection.
                        if (this.SelectedPlateClone != null && this.SelectedPlateClone.SelectedWellsOrCuvettes != null)
                            selctedWells = ViewControllerHelper.Convert(this.SelectedPlateClone.SelectedWellsOrCuvettes);

                        IExternalCommand data = ExternalCommand.Generate(op, plateInfo, this.DocumentController, this.GetExternalData(), selctedWells);
                        commands.Add(data);
                    }
                }

                return commands;
            }

            return null;
        }

        public override void PushExternalDataToViewModels()
        {
            //Hack :  If the currently selected plate clone has not read any data then number of read points is null. 
            // In that case, push data to view with column set to 1. Pushing data with column set to null would fail.
            if (this.PlateClones.Count > 0)
                this.PlateClones[0].SetNumberPointsReadInAllWells(1);

            //Update existing legend
            GraphMembraneVM well = this.GetMainWellViewModels().ElementAt(0) as GraphMembraneVM;
            PlateSection plate = this;
            IPlateInfo plateInfo = this.GetPlateInfo();
            IExternalDataControlParam data;
            List<RowColumnBase> list = new List<RowColumnBase>();
            list.Add(new GALRARIX.CommonComponents.PlateUtility.RowColumn(0, 0));
            // Well information is built for the single location at row 0, column 0. It is handed
            // on only when the first main well view model is a GraphMembraneVM.
            data = ExternalDataOpearationWellInfo.Generate(plate, plateInfo, list);

            if (well != null)
                well.UpdateData(data);
        }
        #endregion

        #region ICopyPasteDataAccess Members
        public override string GetDataCopyAsText()
        {
            return this.CopyPasteService.GetCopyContentAsString();
        }
        public override bool IsCopyEnabled()
        {
            // A disposed section reports copy and paste as unavailable and ignores Copy and Paste
            // calls.
            if (IsDisposed)
                return false;

            return this.CopyPasteService.IsCopyPermittedAndSupported();
        }
        public override bool IsPasteEnabled()
        {
            if (IsDisposed)
                return false;

            return this.CopyPasteService.IsPasteEnabled();
        }
        public override void Copy()
        {
            if (IsDisposed)
                return;

            if (!this.IsCopyEnabled())
            {
                // Calling Copy when copying is not allowed throws instead of returning quietly.
                throw new NotSupportedException(Resources.CopyNotAvailableExceptionMessage);
            }

            this.CopyPasteService.Copy();
        }
        public override bool Paste()
        {
            if (this.IsDisposed)
                return false;

            if (!this.IsPasteEnabled())
            {
                // Same rule for Paste; the service checks again before it pastes.
                throw new NotSupportedException(Resources.PasteNotAvailableExceptionMessage);
            }

            return this.CopyPasteService.Paste();
        }
        #endregion

        internal ICopyPasteService CopyPasteService
        {
            get
            {
                // The service captures the command controller, audit log and user interface
                // present at first access. Its constructor throws ArgumentNullException if any of
                // them is null.
                if (this._copyPasteService == null)
                {
                    _copyPasteService = new PlateClipboardCopyPasteService(this, new StaticClassImplPlateClipboardUtility(),
                        DocumentController.CommandController, AuditLog, DocumentController.User);
                }
                return _copyPasteService;
            }
        }

        #region IPlateSection Member

        /// <summary>
        /// Update the UI after data has been successfully pasted
        /// </summary>
        /// <param name="useInternalData"></param>
        void IPlateSection.UpdateVisualAfterPaste(bool useInternalData)
        {
            // After a paste, every clone is marked as having data and gets a legend for pasted or
            // imported data. The section is then expanded, the selected clone's main plate control
            // and the masks cleared, and all data pushed. Finally, limits are invalidated and the
            // document recalculated at once.
            HasData = true;

            foreach (PlateCloneViewModel plateClone in this.mPlateClones)
            {
                plateClone.UpdateLegendAfterDataOperation(this.GetPasteOperationLegendUpdate(useInternalData));
            }

            IsExpanded = true;

            SelectedPlateClone.MainPlateControlViewModel.Clear();
            this.ClearMasking();

            this.PushAllDataToAllViews();

            InvalidateDisplayOptionLimits();
            CalculationViewModel cvm = new CalculationViewModel(DocumentController);
            cvm.RecalculateNow();
        }
        #endregion

        private ILegendUpdate GetPasteOperationLegendUpdate(bool useInternalData)
        {
            ILegendUpdate upd;

            // Internal clipboard data gets the pasted-data legend; anything else gets the
            // imported-data legend.
            upd = (useInternalData) ? (ILegendUpdate)new PlateCloneViewModel.PastedDataLegendUpdate() : new ImportedDataLegendUpdate();

            return upd;
        }



        #region API to MvvM

        public SerializablePlateSection GetSerializablePlateSection()
        {
            // Builds a new serializable section from this one on each call; nothing is cached.
            DataPersistence.SerializablePlateSectionData serializableSectionData =
                new DataPersistence.SerializablePlateSectionData();

            SerializablePlateSection serializablePlateSection = new SerializablePlateSection(serializableSectionData);
            serializablePlateSection.CopyToSerializableProperties(this, SMPFileType.SMP, true);

            return serializablePlateSection;
        }

        #endregion


        #region internal classes

        #region ILegendUpdate interface
        /// <summary>
        /// Legend text for imported data: only the read details, stamped with the current
        /// short-format time, and the importing user carry text. The device, temperature and
        /// checksum parts stay empty.
        /// </summary>
        public class ImportedDataLegendUpdate : ILegendUpdate
        {
            public string GetDeviceInfo()
            {
                return string.Empty;
            }
            public string GetReadDetails()
            {
                string time = ReadController.GetCurrentTimeInShortFormat();

                return string.Format(CultureInfo.CurrentCulture, Resources.ImportDataLegend, time);
            }
            public string GetTemperatureInfo()
            {
                return string.Empty;
            }
            public string GetUserDetails(ISoftMaxProGxP softMaxProGxP)
            {
                // When no user is logged in, the user part stays empty.
                User user = softMaxProGxP.GetLoggedInUser(softMaxProGxP.GetSessionId());

                if (user != User.NOT_LOGGED_IN)
                {
                    return string.Format(CultureInfo.CurrentCulture, Resources.ImportByLegend, user.GetUserName());
                }

                return string.Empty;
            }
            public string GetChecksumResults()
            {
                return string.Empty;
            }
        }
        #endregion

        
        #region IPlateClipboard
        /// <summary>
        /// Instance wrapper around the static PlateSectionClipboard, so the copy/paste service can
        /// depend on IPlateClipboardUtility. Only CopyHasInternalData goes through the replaceable
        /// Clipboard property; the other members call the static class.
        /// </summary>
        internal class StaticClassImplPlateClipboardUtility : IPlateClipboardUtility
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="StaticClassImplPlateClipboardUtility"/> class.
            /// </summary>
            public StaticClassImplPlateClipboardUtility()
            {
                Clipboard = new ClipboardService();
            }


            /// <summary>
            /// Gets or sets an implementation of <see cref="IClipboardService"/> apis. Not thread safe.
            /// </summary>
            internal IClipboardService Clipboard { get; set; }

            public bool CopyHasInternalData()
            {
                System.Windows.DataObject dataObject = this.Clipboard.GetDataObject();
                // Internal data is recognised by the presence of the hidden clipboard format.
                return dataObject != null && dataObject.GetDataPresent(PlateSectionClipboard.HiddenFormatName);
            }

            public string CopyPlateToClipboard(IPlateSection plateSection)
            {
                return PlateSectionClipboard.CopyPlateToClipboard(plateSection);
            }

            public bool ClipboardContainsText()
            {
                return PlateSectionClipboard.ClipboardContainsText();
            }

            public ReaderSettingsBase GetCopiedDataSettings(IPlateSection plateSection)
            {
                return PlateSectionClipboard.GetCopiedDataSettings(plateSection);
            }

            public bool PasteDataFromClipboardToPlate(IPlateSection plateSection, bool useInternalData, string clipboardText)
            {
                return PlateSectionClipboard.PasteDataFromClipboardToPlate(plateSection, useInternalData, clipboardText);
            }

            public bool SetClipboard(string text)
            {
                return PlateSectionClipboard.SetClipboard(text);
            }

            public string GetClipboardValues(out bool useInternalData)
            {
                return PlateSectionClipboard.GetClipboardValues(out useInternalData);
            }

            public bool PasteImportedDataToPlate(PlateSection plateSection, IImportPlateData importedPlateData)
            {
                return PlateSectionClipboard.PasteImportedDataToPlate(plateSection, importedPlateData);
            }


        }

        #endregion
        /// <summary>
        /// Decides when copy and paste are allowed for one plate section and carries them out
        /// through the clipboard utility. It audits pastes and asks the user before existing data
        /// is replaced.
        /// </summary>
        internal class PlateClipboardCopyPasteService : ICopyPasteService
        {
            private readonly IPlateSection _plateSection;
            private readonly ISmpGxpController _smpGxpController;
            private readonly IUser _userInterface;
            private readonly SoftMaxPro.AuditTrail.IAudit _auditLog;
            private readonly IPlateClipboardUtility _plateClipboardUtility;

            /// <summary>
            /// Initializes a new instance of the <see cref="PlateClipboardCopyPasteService"/> class.
            /// </summary>
            /// <param name="plateSection">The plate section.</param>
            /// <param name="plateClipboardUtility">The plate clipboard utility.</param>
            /// <param name="smpGxpController">The SMP GXP controller.</param>
            /// <param name="auditLog">The audit log.</param>
            /// <param name="userInterface">The user interface.</param>
            /// <exception cref="System.ArgumentNullException">
            /// plateSection
            /// or
            /// smpGxpController
            /// </exception>
            public PlateClipboardCopyPasteService(IPlateSection plateSection, IPlateClipboardUtility plateClipboardUtility, ISmpGxpController smpGxpController, SoftMaxPro.AuditTrail.IAudit auditLog, IUser userInterface)
            {
                // Every dependency is required; a null one throws ArgumentNullException naming it.
                if (plateSection == null)
                    throw new ArgumentNullException("plateSection");
                this._plateSection = plateSection;
                if (smpGxpController == null)
                    throw new ArgumentNullException("smpGxpController");
                this._smpGxpController = smpGxpController;
                if (auditLog == null)
                    throw new ArgumentNullException("auditLog");
                this._auditLog = auditLog;
                if (userInterface == null)
                    throw new ArgumentNullException("userInterface");
                this._userInterface = userInterface;
                if (plateClipboardUtility == null)
                    throw new ArgumentNullException("plateClipboardUtility");
                this._plateClipboardUtility = plateClipboardUtility;
            }

            /// <summary>
            /// Determines whether [the copy has internal data].
            /// </summary>
            /// <returns>
            ///   <c>true</c> if [the copy has internal data]; otherwise, <c>false</c>.
            /// </returns>
            public bool CopyHasInternalData()
            {
                return _plateClipboardUtility.CopyHasInternalData();
            }

            /// <summary>
            /// Determines whether [the copy enabled].
            /// </summary>
            /// <returns>
            ///   <c>true</c> if [the copy enabled]; otherwise, <c>false</c>.
            /// </returns>
            public bool IsCopyPermittedAndSupported()
            {
                // The non-short-circuit & means both checks always run; the result is true only
                // when both are.
                return this.IsCopyPermitted() & this.IsCopySupported();
            }

            /// <summary>
            /// Gets the copy content as string.
            /// </summary>
            /// <returns></returns>
            public string GetCopyContentAsString()
            {
                // Only support is checked here, not the user's permission.
                if (!IsCopySupported())
                {
                    throw new NotSupportedException(Resources.CopyNotAvailableExceptionMessage);
                }

                return _plateClipboardUtility.CopyPlateToClipboard(this._plateSection);
            }

            /// <summary>
            /// Determines whether [the paste enabled].
            /// </summary>
            /// <returns>
            ///   <c>true</c> if [the paste enabled]; otherwise, <c>false</c>.
            /// </returns>
            public bool IsPasteEnabled()
            {
                // Paste is refused in any of these cases: ratiometric settings; no default
                // permission, a locked section, or no permission to read into an empty plate; an
                // empty plate without read permission; no text on the clipboard; a read in
                // progress; or data present without overwrite permission. For example, a user with
                // both read permissions but no overwrite permission can paste only into an empty
                // plate.
                if (!this._plateSection.IsCopyPasteDataSupported())
                    return false;

                if (!this._smpGxpController.IsUserHasDefaultPermission || this._smpGxpController.IsSelectedSectionLocked || !this._smpGxpController.UserHasPermissionToReadEmptyPlateOrCuvette)
                {
                    return false;
                }

                if (!this._smpGxpController.UserHasPermissionToReadPlateOrCuvette && !this._plateSection.HasData)
                {
                    return false;
                }

                if (!_plateClipboardUtility.ClipboardContainsText())
                {
                    return false;
                }

                if (this._plateSection.IsAnyReadInProgress())
                    return false;

                //no read now:

                if (!this._smpGxpController.HasUserPermissionToOverwritePlateCuvetteData && this._plateSection.HasData)
                    return false;

                return true;
            }

            /// <summary>
            /// Copies the currently selected Plate read data to the clipboard.
            /// </summary>
            public void Copy()
            {
                if (!IsCopyPermittedAndSupported())
                {
                    throw new NotSupportedException(Resources.CopyNotAvailableExceptionMessage);
                }

                // The copied text is produced first and then put on the clipboard; a failed
                // clipboard write is reported to the user, not thrown.
                string textToCopy = _plateClipboardUtility.CopyPlateToClipboard(this._plateSection);

                SetClipboard(textToCopy);  
            }

            /// <summary>
            /// Check clipboards the content and pastes to the currently selected Plate section.
            /// </summary>
            /// <returns></returns>
            public bool Paste()
            {
                if (!this.IsPasteEnabled())
                {
                    throw new NotSupportedException(Resources.PasteNotAvailableExceptionMessage);
                }

                // check user wants to proceed
                if (this._plateSection.HasData  && !this.UserConfirmsPlateDataDelete())
                {
                    return false;
                }

                // Declining the question returns false before anything changes; a confirmed
                // overwrite is audited before the clipboard is read.
                if (this._plateSection.HasData)
                {
                    this.AuditPasteOverExistingData();
                }

                // check clipboard content and paste to plate
                bool useInternalData;
                string resultString = this._plateClipboardUtility.GetClipboardValues(out useInternalData);


                // Internal clipboard data carries its own reader settings. These are applied to
                // the section, with the recalculation check enabled, before the values are pasted.
                if (useInternalData)
                {
                    var fromSettings = this._plateClipboardUtility.GetCopiedDataSettings(this._plateSection);
                    this._plateSection.GetReaderDataSectionConfiguration().SetCurrentReaderSettings(fromSettings, true);
                }

                bool resultOfPasting = this._plateClipboardUtility.PasteDataFromClipboardToPlate(this._plateSection, useInternalData, resultString);

                // Success updates the section's visuals and audits the paste; failure only shows
                // an invalid-data message and returns false.
                if (resultOfPasting)
                {
                    this._plateSection.UpdateVisualAfterPaste(useInternalData);
                    
                    this._auditLog.Audit(new PasteDataAuditMessage(this._plateSection.AuditObjectIdentifier, this._plateSection));
                }
                else //paste not successful. this can only happen if the user was messing around with the clipboard, or changes between read and paste, which is unlikely here.
                {
                    this._userInterface.NotifyOrConfirm(new NotificationParameters(Resources.SoftMaxPro, Resources.PasteTextDataIsInvalid, ConfirmationOption.Ok));
                }

                return resultOfPasting;
            }

            /// <summary>
            /// The paste over existing data is audited first, then the deletion of that data.
            /// </summary>
            private void AuditPasteOverExistingData()
            {
                this._auditLog.Audit(new PastingOverExistingDataAuditMessage(this._plateSection.AuditObjectIdentifier, this._plateSection));
                this._auditLog.Audit(new ExistingDataDeletedAuditMessage(this._plateSection.AuditObjectIdentifier, this._plateSection));
            }

            /// <summary>
            /// Users the confirms plate data delete.
            /// </summary>
            /// <returns></returns>
            private bool UserConfirmsPlateDataDelete()
            {
                // The question carries the section name, and only a confirmed answer returns true.
                var message = string.Format(Resources.ReplacePasteDataDialogQuestion, this._plateSection.Name);
                var caption = Resources.SoftMaxPro;

                var result = this._userInterface.NotifyOrConfirm(new NotificationParameters(caption, message, ConfirmationOption.YesNo));

                return (result == ConfirmResponse.Confirmed);
            }

            private void SetClipboard(string text)
            {
                var success = _plateClipboardUtility.SetClipboard(text);

                if (!success)
                {
                    _userInterface.NotifyOrConfirm(new NotificationParameters(Resources.SoftMaxPro, Resources.ClipboardCopyFailed, ConfirmationOption.Ok, System.Windows.MessageBoxImage.Exclamation));
                }
            }

            /// <summary>
            /// Determines whether [the copy of the plate section is permitted].
            /// </summary>
            /// <returns>
            ///   <c>true</c> if [the copy of the plate section is permitted]; otherwise, <c>false</c>.
            /// </returns>
            private bool IsCopyPermitted()
            {
                // Copying needs default permission or enabled guest permission.
                return this._smpGxpController.IsUserHasDefaultPermission || this._smpGxpController.IsGuestPermissionEnabled;
            }

            /// <summary>
            /// Determines whether [the copy of the plate section] [is currently valid to read data] [the reader databind supports copy the plate data].
            /// </summary>
            /// <returns>
            ///   <c>true</c> if [the copy of the plate section] [is currently valid to read data] [the reader databind supports copy the plate data]; otherwise, <c>false</c>.
            /// </returns>
            private bool IsCopySupported()
            {
                // Copying needs supported settings, data present and no read running.
                bool ReadInProgress = this._plateSection.IsAnyReadInProgress(); //not allowed
                return this._plateSection.IsCopyPasteDataSupported() && this._plateSection.HasData
                                && !ReadInProgress;
            }
        }

        
        #endregion  internal classes

    }
}
