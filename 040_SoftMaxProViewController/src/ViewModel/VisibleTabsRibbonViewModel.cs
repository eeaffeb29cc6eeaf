/*
 * A WPF ribbon view model that decides which tab groups, captions and commands are shown or
 * enabled, based on which single section is selected in the current document's experiment, on the
 * reader's status and configuration, and on user permissions. The constructor subscribes to events
 * from the document controller, the selected document and the read controller. Each handler either
 * reruns the section-selection pass (VisibleTabsOnSectionSelection) or raises PropertyChanged for
 * computed properties so that bindings query them again. Some properties are stored fields written
 * by that pass; others, such as calibration, NVRAM, reader-status and template visibility, are
 * computed from the controllers on every get. Dispose detaches the handlers from the controllers
 * and from whichever document is selected at that moment.
 */
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.Constants;
using SoftMaxPro.ReaderInterface;
using System;
using System.ComponentModel;
using System.Windows;
using DocumentModelInterface;

namespace SoftMaxPro.ViewController.ViewModel
{
    /// <summary>
    /// Class that controls the visibility of the tabs related to the plate/cuvette section sample.
    /// When selecting a plate or cuvette section in the experiment tree it surfaces only the plate/cuvette related tabs.
    /// </summary>
    public class VisibleTabsRibbonViewModel : ViewModelControllerBase
    {
        private bool mIsHomeTabSelected;
        private bool mIsNvramEnabled;
        private Visibility mIsNoteSectionVisible;
        private Visibility mIsCuvetteSectionVisible;
        private Visibility mIsPlateSectionVisible;
        private Visibility mIsGroupSectionVisible;
        private Visibility mIsGraphSectionVisible;
        /// <summary>
        /// Starts Visible, so instrument commands show before the first section-selection pass
        /// overwrites this field.
        /// </summary>
        private Visibility mInstrumentCommandsVisibility = Visibility.Visible;
        private string mPlateOrCuvetteRibbonGroupCaption;
        private string mPlateOrCuvetteTemplateGroupCaption;
        private bool mIsGxPTabVisible;
        /// <summary>
        /// Starts true, and changes only through IsRibbonGroupEnable while the ribbon is not
        /// minimized.
        /// </summary>
        private bool mIsRibbonGroupEnabled = true;
        private bool mIsOptionButtonEnabled;
        /// <summary>
        /// The same controller that is passed to the base class; it is kept here so the import and
        /// export view models can be read from it.
        /// </summary>
        private readonly IDocumentController _documentController;
        /// <summary>
        /// Backing field for SelectedGraphType; it decides CurveFitSettingsVisibility.
        /// </summary>
        private DocumentModelWrapper.GraphType selectedGraphType;      
        private bool mIsOpenLegacyEnable = false;

        /// <summary>
        /// VisibleTabsRibbonViewModel Constructor.
        /// </summary>
        /// <param name="documentController">The DocumentController instance.</param>
        public VisibleTabsRibbonViewModel(IDocumentController documentController)
            : base(documentController)
        {
            _documentController = documentController;

            // A document that is already selected at construction has to be hooked here, because
            // Instance_DocumentSelectionChanged attaches this handler only when a later selection
            // event arrives.
            if ( this.DocumentController.SelectedDocument != null )
            {
                this.DocumentController.SelectedDocument.SectionSelectionModified +=
                    new System.EventHandler<ClickedOnEventArgs>(VisibleTabs_SectionSelectionModified);
            }
            this.DocumentController.PropertyChanged +=
                new System.ComponentModel.PropertyChangedEventHandler(DocumentController_PropertyChanged);
            this.DocumentController.DocumentSelectionChanged +=
                new EventHandler<DocumentSelectedEventArgs>(Instance_DocumentSelectionChanged);
                       
            this.DocumentController.ReadController.ReaderConfigurationChanged +=
                new EventHandler(ReadController_ReaderConfigurationChanged);
            this.DocumentController.ReadController.ReaderStatusChanged +=
                new EventHandler<StatusChangedEventArgs>(ReaderStatusChanged);

            // The Home tab starts selected; the setter raises the change for the binding.
            IsHomeTabSelected = true;
        }

        /// <summary>
        /// The IsNvramEnabled getter reads permission flags from CommandController, so a permission
        /// update must make the binding read it again.
        /// </summary>
        private void CommandController_OnUpdatePermissionChangedEventHandler(object sender, EventArgs e)
        {
            // Nvram VM should get aware of the DocumentController.CommandController.IsUserHasDefaultPermission changes
            OnPropertyChanged("IsNvramEnabled");
        }

        public bool IsPasteButtonEnabled
        {
            // Evaluated on each read with no stored copy; it is re-announced whenever
            // PlateSectionVisibility is set.
            get { return DocumentController.CommandController.IsEditLayoutPossible; }
        }

        /// <summary>
        /// Runs for every property change the document controller raises, and reacts to each of the
        /// three named properties separately.
        /// </summary>
        private void DocumentController_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "OpenDocuments")
            {
                // Whether NVRAM formulas exist is recomputed when the set of open documents
                // changes; the setter raises IsNvramEnabled.
                IsNvramEnabled = NvramParameterGenerator.IsFormulasExist(this.DocumentController);
            }
            if (e.PropertyName == "Status")
            {
                // CalculationStatus only forwards DocumentController.Status, so it is re-announced
                // when Status changes.
                OnPropertyChanged("CalculationStatus");
            }
            if (this.DocumentController.CommandController != null)
            {
                // The handler is removed before it is added, so this handler stays subscribed once
                // even though this runs on every property change. Removing with a new delegate
                // instance works because delegate equality compares target and method.
                this.DocumentController.CommandController.OnUpdatePermissionChangedEventHandler -=
                    new EventHandler(CommandController_OnUpdatePermissionChangedEventHandler);
                this.DocumentController.CommandController.OnUpdatePermissionChangedEventHandler +=
                    new EventHandler(CommandController_OnUpdatePermissionChangedEventHandler);
            }

            if (e.PropertyName == "ImportVm")
            {
                // ImportFeatureVm reads the controller's ImportVm on every get, so its replacement
                // is passed on under this view model's name.
                OnPropertyChanged("ImportFeatureVm");
            }
        }

        /// <summary>
        /// Each property raised here is computed from the reader on get. Raising the names is the
        /// only way the bindings learn that the configuration changed.
        /// </summary>
        private void ReadController_ReaderConfigurationChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("IsCalibrationEnabled");
            OnPropertyChanged("InstrumentControlAndReaderStatusVisibility");
            OnPropertyChanged("InstrumentCommandsVisibility");
            OnPropertyChanged("PlateSectionTemplateVisibility");
            NvramConfigurationChanged();
        }

        /// <summary>
        /// Recomputes only the stored formula flag. The IsNvramEnabled getter also combines it with
        /// permissions and reader status.
        /// </summary>
        private void NvramConfigurationChanged()
        {
            IsNvramEnabled = NvramParameterGenerator.IsFormulasExist(this.DocumentController);
            OnPropertyChanged("IsNvramEnabled");
        }

        public bool GxPTabVisible
        {
            get { return mIsGxPTabVisible; }
            set
            {
                mIsGxPTabVisible = value;
                OnPropertyChanged("GxPTabVisible");
            }
        }

        public Visibility IsOpenLegacyVisible
        {
            // Has no setter of its own, so IsOpenLegacyEnable raises this name as well as its own.
            get { return mIsOpenLegacyEnable ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool IsOpenLegacyEnable
        {
            set
            {
                mIsOpenLegacyEnable = value;
                OnPropertyChanged("IsOpenLegacyEnable");
                OnPropertyChanged("IsOpenLegacyVisible");
            }
            get { return mIsOpenLegacyEnable; }
        }

        public Visibility NoteSectionVisibility
        {
            get { return mIsNoteSectionVisible; }
            set
            {
                mIsNoteSectionVisible = value;
                OnPropertyChanged("NoteSectionVisibility");
            }
        }

        public Visibility CuvetteSectionVisibility
        {
            get { return mIsCuvetteSectionVisible; }
            set
            {
                mIsCuvetteSectionVisible = value;
                OnPropertyChanged("CuvetteSectionVisibility");
            }
        }

        /// <summary>
        /// Gets the PlateSectionTemplate visibility
        /// If plate template selected it returns Visibility.Visible; if single plate section is selected it returns Visibility.Collapsed
        /// </summary>
        public Visibility PlateSectionTemplateVisibility
        {
            // Computed on every read. It is re-announced from SetSectionVisibility and on reader
            // configuration changes.
            get { return SinglePlateSectionTemplateIsSelected() ? Visibility.Visible : Visibility.Collapsed; }
        }
        
        public Visibility PlateSectionVisibility
        {
            get { return mIsPlateSectionVisible; }
            set
            {
                mIsPlateSectionVisible = value;
                OnPropertyChanged("PlateSectionVisibility");
                // Paste availability is re-announced together with plate visibility, since
                // IsPasteButtonEnabled is only read from CommandController.
                OnPropertyChanged("IsPasteButtonEnabled");
            }
        }

        public Visibility GroupSectionVisibility
        {
            get { return mIsGroupSectionVisible; }
            set
            {
                mIsGroupSectionVisible = value;
                OnPropertyChanged("GroupSectionVisibility");
            }
        }

        public Visibility GraphSectionVisibility
        {
            get { return mIsGraphSectionVisible; }
            set
            {
                mIsGraphSectionVisible = value;
                OnPropertyChanged("GraphSectionVisibility");
            }
        }
        
        public Visibility InstrumentCommandsVisibility
        {
            get { return mInstrumentCommandsVisibility; }
            set
            {
                mInstrumentCommandsVisibility = value;
                OnPropertyChanged("InstrumentCommandsVisibility");
            }
        }

        /// <summary>
        /// A plain property that raises no notification. While it is true, writes to
        /// IsRibbonGroupEnable and SelectedGraphType, and SelectHomeTab, are ignored.
        /// </summary>
        public bool IsMinimized { get; set; }

        public bool IsRibbonGroupEnable
        {
            get { return mIsRibbonGroupEnabled; }
            set
            {
                // A write made while minimized is dropped, not deferred. The old value stays and
                // no change is raised, so the flag updates again only on the next
                // SetRibbonGroupEnable call after un-minimizing.
                if (!IsMinimized)
                {
                    mIsRibbonGroupEnabled = value;
                    OnPropertyChanged("IsRibbonGroupEnable");
                }
            }
        }

        public bool IsOptionButtonEnabled
        {
            get { return mIsOptionButtonEnabled; }
            set
            {
                mIsOptionButtonEnabled = value;
                OnPropertyChanged("IsOptionButtonEnabled");
            }
        }

        public DocumentModelWrapper.GraphType SelectedGraphType
        {
            get { return selectedGraphType; }
            set
            {
                // Same rule as IsRibbonGroupEnable: while minimized, the graph type and the
                // curve-fit visibility that depends on it stay unchanged.
                if (!IsMinimized)
                {
                    selectedGraphType = value;
                    OnPropertyChanged("CurveFitSettingsVisibility");
                }
            }
        }

        public Visibility CurveFitSettingsVisibility
        {
            // Only a scatter plot shows curve-fit settings; every other graph type collapses them.
            get { return (selectedGraphType == DocumentModelWrapper.GraphType.ScatterPlot) ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Gets the IsCalibrationEnabled state
        /// If calibration enabled it returns true; if disabled it returns false.
        /// </summary>
        public bool IsCalibrationEnabled
        {

            get
            {
                // Without default permission, calibration is disabled whatever the reader state
                // is. With default permission, it needs the reader status to be exactly Ready; any
                // other status disables it.
                if (!DocumentController.CommandController.IsUserHasDefaultPermission)
                    return false;
                else
                    return (DocumentController.ReadController.Reader.Status == (ReaderStatus.Ready));
            }
        }

        /// <summary>
        /// Gets the InstrumentControlAndReaderStatus visibility
        /// If instrument configuartion is ready it returns Visibility.Visible; if instrument configuartion is not ready it returns Visibility.Collapsed.
        /// </summary>
        public Visibility InstrumentControlAndReaderStatusVisibility
        {
            // Uses IsReadStatusVisible, which checks DocumentController.ReadCanBeStarted, not the
            // connected reader's readiness that IsInstrumentControlVisible checks.
            get { return IsReadStatusVisible() ? Visibility.Visible : Visibility.Collapsed; }
        }
        private bool IsInstrumentControlVisible()
        {
            if (this.DocumentController == null)
            {
                return false;
            }

            // Hidden only when the reader is offline, not simulated, not ready for a read, and no
            // read is in progress. For example, offline=true, simulated=false, ready=false and no
            // read running make the inner test true, its negation false and the whole condition
            // false. A simulated reader or an online one makes the inner test false, so the result
            // is true.
            if (!(DocumentController.ReadController.IsOffline && !DocumentController.ReadController.IsSimulated && !DocumentController.ReadController.IsConnectedReaderReadyForRead())
                    || DocumentController.ReadController.ReadIsInProgress())
                return true;

            return false;
        }
        private bool IsReadStatusVisible()
        {
            if (DocumentController == null)
            {
                return false;
            }
            // Same truth table as IsInstrumentControlVisible, except that readiness comes from
            // DocumentController.ReadCanBeStarted.
            if (!(DocumentController.ReadController.IsOffline && !DocumentController.ReadController.IsSimulated && !DocumentController.ReadCanBeStarted())
                || DocumentController.ReadController.ReadIsInProgress())
                return true;

            return false;
        }


        /// <summary>
        /// Gets the tooltip text of the change password command.
        /// </summary>
        public string ChangePwdTooltip
        {
            get
            {
                // An LDAP user gets the LDAP tooltip first, even when the plugin is in the offline
                // local-user state. The plugin is fetched twice: once for the session id and once
                // for the user lookup.
                if (this.DocumentController.GetGxpPlugin()
                                           .GetLoggedInUser(this.DocumentController.GetGxpPlugin().GetSessionId())
                                           .GetIsLdapUser())
                {
                    return Properties.Resources.GxPChangePasswordLdapToolTipContent;
                }

                // The offline tooltip applies only to the DBOfflineLocalUser state; every other
                // state falls through to the standard tooltip.
                if (this.DocumentController.GetGxpPlugin().OnlineState == ConnectionState.DBOfflineLocalUser)
                {
                    return Properties.Resources.GxPChangePasswordOfflineToolTipContent;
                }

                return Properties.Resources.GxPChangePasswordToolTipContent;
            }
        }
        /// <summary>
        /// Gets the summary of the document status flags.
        /// </summary>
        public string CalculationStatus
        {
            get { return this.DocumentController.Status; }
        }

        /// <summary>
        /// Gets the IsNvramEnabled state
        /// If NVRAM access is enabled it returns true; if disabled it returns false.
        /// </summary>
        public bool IsNvramEnabled
        {

            get
            {
                // Either default or guest permission is enough. Beyond that, NVRAM needs the
                // stored formula flag and a Ready reader. For example, guest-only permission,
                // formulas present and a Ready reader give true; with neither permission the
                // result is false regardless of the rest.
                if (!DocumentController.CommandController.IsUserHasDefaultPermission && !DocumentController.CommandController.IsGuestPermissionEnabled)
                    return false;
                else
                    return (mIsNvramEnabled && DocumentController.ReadController.Reader.Status == (ReaderStatus.Ready));
            }
            // The setter stores only the formula flag, so the getter can still return false after
            // a true is written here.
            set { mIsNvramEnabled = value; OnPropertyChanged("IsNvramEnabled"); }
        }


        /// <summary>
        /// Gets or sets a flag for the state of the Home tab, is selected or not.
        /// </summary>
        public bool IsHomeTabSelected
        {
            get { return mIsHomeTabSelected; }
            set
            {
                mIsHomeTabSelected = value;
                OnPropertyChanged("IsHomeTabSelected");
            }
        }

        /// <summary>
        /// string of a Ribbon Group name. This could be Plate or Cuvette
        /// </summary>
        public string PlateOrCuvetteRibbonGroupCaption
        {
            get { return mPlateOrCuvetteRibbonGroupCaption; }
            set
            {
                mPlateOrCuvetteRibbonGroupCaption = value;
                OnPropertyChanged("PlateOrCuvetteRibbonGroupCaption");
            }
        }

        public string PlateOrCuvetteTemplateActionRibbonGroup
        {
            get { return mPlateOrCuvetteTemplateGroupCaption; }
            set
            {
                mPlateOrCuvetteTemplateGroupCaption = value;
                OnPropertyChanged("PlateOrCuvetteTemplateActionRibbonGroup");
            }
        }
        
        /// <summary>
        /// Both view models are read live from the controller, not stored in this class.
        /// </summary>
        public SmpImportFeatureVm ImportFeatureVm { get { return _documentController.ImportVm; } }
        public SmpExportFeatureVm ExportFeatureVm { get { return _documentController.ExportVm; } }
        /// <summary>
        /// Moves the section and view handlers from the previously selected document to the new
        /// one, so that only the current document's events drive the ribbon.
        /// </summary>
        private void Instance_DocumentSelectionChanged(object sender, DocumentSelectedEventArgs e)
        {
            if (e.LastSelectedDocument != null)
            {
                e.LastSelectedDocument.SectionSelectionModified -=
                    new System.EventHandler<ClickedOnEventArgs>(VisibleTabs_SectionSelectionModified);
                e.LastSelectedDocument.ViewChanged -= new EventHandler(SelectedDocumentViewChanged);
            }
            if (e.SelectedDocument != null)
            {
                e.SelectedDocument.SectionSelectionModified +=
                    new System.EventHandler<ClickedOnEventArgs>(VisibleTabs_SectionSelectionModified);
                e.SelectedDocument.ViewChanged += new EventHandler(SelectedDocumentViewChanged);
                // The new document's formulas and reader state decide NVRAM availability, so the
                // flag is refreshed on every switch to a non-null document.
                NvramConfigurationChanged();
            }
            // Also runs when no document is selected. The selection helpers then return false and
            // every section group collapses, while SetRibbonGroupEnable leaves the enable flag
            // unchanged.
            VisibleTabsOnSectionSelection();
        }

        private void SelectedDocumentViewChanged(object sender, EventArgs e)
        {
            // Switching the view, for example into or out of comparison view, can change whether
            // the selected section is loaded in the main view, so the enable flag is recomputed.
            SetRibbonGroupEnable();
        }

        private void VisibleTabs_SectionSelectionModified(object sender, ClickedOnEventArgs e)
        {
            VisibleTabsOnSectionSelection();
        }

        private void SelectHomeTab()
        {
            // When the ribbon is minimized, the Home tab is not forced, and the current tab
            // selection is kept.
            if (!IsMinimized) IsHomeTabSelected = true;
        }

        /// <summary>
        /// this method executes all the functions required once a section in the experiment tree is selected.
        /// </summary>
        private void VisibleTabsOnSectionSelection()
        {
            // Visibility must be set before the captions, because
            // SetPlateOrCuvetteRibbonGroupCaption reads the plate and cuvette visibilities written
            // here.
            SetSectionVisibility();
            SetPlateOrCuvetteRibbonGroupCaption();
            SetRibbonGroupEnable();
            // The Home tab is forced only when the document controller reports that the browser is
            // not selected.
            if (!this.DocumentController.BrowserSelected)
            {
                SelectHomeTab();
            }
        }

        private void SetRibbonGroupEnable()
        {
            IDocument selectedDocument = DocumentController.SelectedDocument;
            if (selectedDocument != null)
            {
                // The single selected section of the document's selected experiment; it is null
                // when no single section is selected.
                ISection experimentSectionIndex = selectedDocument.SelectedExperiment.SingleSelectedSection;
                // Groups are disabled only in comparison view, when a single section is selected
                // that is not loaded in the main view. With no single section selected, they stay
                // enabled.
                if (experimentSectionIndex != null && selectedDocument.IsComparisonView && !experimentSectionIndex.IsSectionLoadedInMainView)
                {
                    IsRibbonGroupEnable = false;
                }
                else
                {
                    IsRibbonGroupEnable = true;
                }
            }
        }

        /// <summary>
        /// Sets the value for PlateOrCuvetteRibbonGroupCaption property.
        /// </summary>
        private void SetPlateOrCuvetteRibbonGroupCaption()
        {
            // Plate takes priority when both are visible. When neither is visible, both captions
            // keep their previous values rather than being cleared.
            if (PlateSectionVisibility == Visibility.Visible)
            {
                PlateOrCuvetteRibbonGroupCaption = Properties.Resources.PlateControlsRibbonGroupCaption;
                PlateOrCuvetteTemplateActionRibbonGroup = Properties.Resources.PlateTemplateActionsTabSectionName;
            }
            else if (CuvetteSectionVisibility == Visibility.Visible)
            {
                PlateOrCuvetteRibbonGroupCaption = Properties.Resources.CuvetteControlsRibbonGroupCaption;
                PlateOrCuvetteTemplateActionRibbonGroup = Properties.Resources.CuvetteTemplateActionsTabSectionName;
            }
        }

        /// <summary>
        /// Sets the value for visibility property of Plate/Cuvette tab group
        /// </summary>
        private void SetSectionVisibility()
        {
            // Each group depends on exactly one kind of single selection, and each setter raises
            // its own change.
            NoteSectionVisibility = SingleNoteSectionIsSelected()
                ? Visibility.Visible
                : Visibility.Collapsed;

            PlateSectionVisibility = SinglePlateSectionIsSelected()
                ? Visibility.Visible
                : Visibility.Collapsed;

            CuvetteSectionVisibility = SingleCuvetteSetSectionIsSelected()
                ? Visibility.Visible
                : Visibility.Collapsed;

            InstrumentCommandsVisibility = IsInstrumentControlVisible()
                ? Visibility.Visible
                : Visibility.Collapsed;

            GroupSectionVisibility = SingleGroupSectionIsSelected()
                ? Visibility.Visible
                : Visibility.Collapsed;

            GraphSectionVisibility = SingleGraphSectionIsSelected()
                ? Visibility.Visible
                : Visibility.Collapsed;

            // These properties are computed on get or depend on reader and plugin state, so they
            // are re-announced after every selection pass.
            OnPropertyChanged("InstrumentControlAndReaderStatusVisibility");
            OnPropertyChanged("InstrumentCommandsVisibility");
            OnPropertyChanged("PlateSectionTemplateVisibility");
            OnPropertyChanged("ChangePwdTooltip");
        }

        /// <summary>
        /// Each single-selection helper returns false when no document is selected. Otherwise it
        /// returns the matching flag of the document's selected experiment.
        /// </summary>
        private bool SingleNoteSectionIsSelected()
        {
            var document = DocumentController.SelectedDocument;
            if (document == null)
            {
                return false;
            }
            return document.SelectedExperiment.IsSingleNoteSectionSelected;
        }

        private bool SingleGroupSectionIsSelected()
        {
            var document = DocumentController.SelectedDocument;
            if (document == null)
            {
                return false;
            }
            return document.SelectedExperiment.IsSingleGroupSectionSelected;
        }

        private bool SingleGraphSectionIsSelected()
        {
            var document = DocumentController.SelectedDocument;
            if (document == null)
            {
                return false;
            }
            return document.SelectedExperiment.IsSingleGraphSectionSelected;
        }

        private bool SinglePlateSectionTemplateIsSelected()
        {
            var document = DocumentController.SelectedDocument;
            if (document == null)
            {
                return false;
            }
            return document.SelectedExperiment.IsSinglePlateSectionTemplateSelected;
        }

        private bool SinglePlateSectionIsSelected()
        {
            var document = DocumentController.SelectedDocument;
            if (document == null)
            {
                return false;
            }
            return document.SelectedExperiment.IsSinglePlateSectionSelected;
        }

        private bool SingleCuvetteSetSectionIsSelected()
        {
            var document = DocumentController.SelectedDocument;
            if (document == null)
            {
                return false;
            }
            return document.SelectedExperiment.IsSingleCuvetteSetSectionSelected;
        }

        /// <summary>
        /// Reader status feeds the calibration, NVRAM and reader-status getters, which compare
        /// Reader.Status or read state on each get.
        /// </summary>
        private void ReaderStatusChanged(object sender, StatusChangedEventArgs e)
        {
            OnPropertyChanged("IsCalibrationEnabled");
            OnPropertyChanged("IsNvramEnabled");
            OnPropertyChanged("InstrumentControlAndReaderStatusVisibility");
            OnPropertyChanged("InstrumentCommandsVisibility");
        }

        /// <summary>
        /// Detaches from the document selected at the time of the call, and from the read and
        /// command controllers only if they are non-null.
        /// </summary>
        public void Dispose()
        {
            if (this.DocumentController.SelectedDocument != null)
            {
                this.DocumentController.SelectedDocument.SectionSelectionModified -=
                    new System.EventHandler<ClickedOnEventArgs>(VisibleTabs_SectionSelectionModified);
            }
            this.DocumentController.PropertyChanged -=
                new System.ComponentModel.PropertyChangedEventHandler(DocumentController_PropertyChanged);
            this.DocumentController.DocumentSelectionChanged -=
                new EventHandler<DocumentSelectedEventArgs>(Instance_DocumentSelectionChanged);
            if (this.DocumentController.ReadController != null)
            {
                this.DocumentController.ReadController.ReaderConfigurationChanged -=
                    new EventHandler(ReadController_ReaderConfigurationChanged);
                this.DocumentController.ReadController.ReaderStatusChanged -=
                    new EventHandler<StatusChangedEventArgs>(ReaderStatusChanged);
            }
            if (this.DocumentController.CommandController != null)
                this.DocumentController.CommandController.OnUpdatePermissionChangedEventHandler -=
                    new EventHandler(CommandController_OnUpdatePermissionChangedEventHandler);
        }
    }
}
