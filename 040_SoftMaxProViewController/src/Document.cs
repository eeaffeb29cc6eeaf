/*
 * Wraps a model-layer document and exposes it to the view layer as a document made of an ordered
 * list of experiment sections, each holding its own sections. It keeps the view list, the
 * selection, the dirty flag and the display name in step with the wrapped model. Calculation,
 * saving, data-recovery snapshots, auto-export after plate reads and audit-trail entries are all
 * routed through the owning DocumentController. GenerateSections must run after construction and
 * before anything else touches the model document, the key or the auto-save view models, since it
 * creates them. Shared state includes the selected-experiment list, the last selected experiment,
 * LockObject for file work, and a separate lock that serializes calculations.
 */
using DocumentModelWrapper;
using Infragistics;
using GALRARIX.MovableControls;
using GALRARIX.MovableControls.ViewModel;
using GALRARIX.PluginManager;
using GALRARIX.Printing;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.AuditTrail;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.DocumentExtensions;
using FileSelection = SoftMaxPro.DocumentExtensions.FileSelection;
using SoftMaxPro.Enums;
using SoftMaxPro.Logger;
using SoftMaxPro.Services.Notification;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController.AuditTrail.Messages;
using SoftMaxPro.ViewController.Properties;
using SoftMaxPro.ViewController.SerializationModel;
using SoftMaxPro.ViewController.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Permissions;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// View-side document. It is built by DocumentManager in two steps: the constructor wires
    /// controller settings, then GenerateSections creates the model document and the first
    /// experiment section.
    /// </summary>
    public class Document : NodeModel, IDocument, IDisposable, ISectionContainer, ICopyPasteTarget, IDocumentPublic, IAuditObjectIdentifier, IDocumentViewRelated, IPlateCuvetteAutoSave, IFunctionDescriptorContainer
    {
        #region Members

        /// <summary>
        /// Model-layer counterpart. Calculation, experiment ordering and function descriptors are
        /// delegated to it. It is null once Dispose has run, so GetGraphVizRepresentation checks
        /// for null and returns an empty string in that case.
        /// </summary>
        private DocumentModelWrapper.Document mModelDocument;

        /// <summary>
        /// Anchor for insert position, Shift-range selection and copy source.
        /// AddNewExperimentSection inserts after it, and ProcessChildSelection uses its index as
        /// one end of a Shift range.
        /// </summary>
        private IExperimentSection mLastSelectedExperiment;
        /// <summary>
        /// Experiments whose IsSelected is true. ChildSectionSelectionHandler keeps this list in
        /// step, without duplicates, as experiments report selection changes.
        /// </summary>
        private ObservableCollection<ExperimentSection> mSelectedExperiments;

        /// <summary>
        /// Backing delegate for ClosingDocumentEvent. Dispose invokes it first, while the document
        /// is still fully populated.
        /// </summary>
        public ClosingDocument mClosingDocumentEvent;

        /// <summary>
        /// Name of the last recovery snapshot written by AutoSaveForDataRecoveryThread. Save
        /// deletes that snapshot after a successful save and resets this to empty.
        /// </summary>
        private string mAutoSaveRecoveryFilename;
        private const string ConstDataRecoveryAutoSavePrefix = "~";

        #endregion Members

        #region Events

        /// <summary>
        /// Custom accessors combine handlers straight into the public field. Handlers added through
        /// the event and through the field therefore end up on the same delegate.
        /// </summary>
        public event ClosingDocument ClosingDocumentEvent
        {
            add
            {
                mClosingDocumentEvent += value;
            }
            remove
            {
                mClosingDocumentEvent -= value;
            }
        }

        #endregion Events

        #region GxP Settings

        public event System.EventHandler NameChanged;

        public event System.EventHandler PermissionChanged;

        /// <summary>
        /// Switches to an extended view. ViewChanged is raised only if the id differs from the
        /// current one and is non-empty; clearing the two flags alone never raises it.
        /// </summary>
        public void SetExtendedView(string selectedExtendedViewId)
        {
            IsClassicView = false;
            IsComparisonView = false;
            SelectedExtendedViewId = selectedExtendedViewId;
        }

        /// <summary>
        /// The comparison flag is cleared before the classic flag is set, so the single ViewChanged
        /// raised by IsClassicView sees the final state. Clearing the extended id to null raises no
        /// ViewChanged because the id setter skips empty ids.
        /// </summary>
        public void SetClassicView()
        {
            IsComparisonView = false;
            IsClassicView = true;
            SelectedExtendedViewId = null;
            DocumentController?.ApplicationServiceProvider?.Menu?.MakeCurrentMenu(null);
        }

        /// <summary>
        /// Mirror of SetClassicView. ViewChanged comes from the IsComparisonView setter, and the
        /// current menu is reset to none through the controller chain, where any null link skips
        /// the call.
        /// </summary>
        public void SetComparisonView()
        {
            IsClassicView = false;
            IsComparisonView = true;
            SelectedExtendedViewId = null;
            DocumentController?.ApplicationServiceProvider?.Menu?.MakeCurrentMenu(null);
        }

        #endregion GxP Settings

        public DocumentController DocumentController { get; set; }

        public DocumentManager DocumentManager { get; set; }

        #region Ctor

        /// <summary>
        /// Copies the during-acquisition calculation options from the controller's options. It
        /// caches AutoCalculate as a delegate that Calculate(calculator, dataSetIndex) marshals to
        /// the GUI thread. Permission changes from the command controller are re-raised as
        /// PermissionChanged with this document as sender.
        /// </summary>
        internal Document(DocumentManager documentManager, DocumentController documentController)
        {
            DocumentManager = documentManager;
            DocumentController = documentController;

            CalculateDuringAcquisition = documentController.SmpOptions.CalculationTabOptions.DuringAcquisition;
            CalculationCycleInterval = documentController.SmpOptions.CalculationTabOptions.CycleInterval;

            mCalculationDelegate = AutoCalculate;
            DocumentController.CommandController.OnUpdatePermissionChangedEventHandler += (sender, args) =>
            {
                PermissionChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        /// <summary>
        /// Second construction step. The audit log is taken before the first experiment is added,
        /// because adding experiments can write audit entries. Returns this so the call can be
        /// chained on the constructor.
        /// </summary>
        internal Document GenerateSections()
        {
            AuditLog = DocumentController.AuditLog;

            //Create the Model Document
            mModelDocument = DocumentManager.NewDocument();
            mModelDocument.Name = DocumentController.NextDocumentName();

            //Create the Key - Names may be different here. DisplayName should be set when the Document is associated with the data file
            //like when DoLoad() is called.
            Key = new DocumentKey();
            Key.NameChanged += (sender, args) => OnNameChanged();
            Key.NameInModel = mModelDocument.Name;
            Key.DisplayName = mModelDocument.Name;

            mSelectedExperiments = new ObservableCollection<ExperimentSection>();
            // Must be hooked before the first AddNewExperimentSection. Otherwise the first
            // experiment's SectionsListModified would never be wired to ItemsModified.
            mExperimentList.CollectionChanged += new NotifyCollectionChangedEventHandler(mExperimentList_CollectionChanged);

            //Initially, the ExperimentList is empty, and LastSelectedExperimnet should not be null.
            mLastSelectedExperiment = AddNewExperimentSection();

            //The first AddNewExperiment should not cause the document's state to be modified.
            mIsDirty = false;

            // The two auto-save view models differ only in the persistence they get: file-based
            // for export, auto-select for auto-save. They are created only when not already
            // present.
            if (AutoExportViewModel == null)
            {
                AutoExportViewModel = new AutoSaveViewModel(DocumentController, this, DocumentController.OpenSavePersistence.Filebased);
            }
            if (AutoSaveViewModel == null)
            {
                AutoSaveViewModel = new AutoSaveViewModel(DocumentController, this, DocumentController.OpenSavePersistence.AutoSelect);
            }
            CustomizableHeaderAndFooterViewModel = new CustomizableHeaderAndFooterViewModel();

            return this;
        }

        #endregion Ctor

        #region Actions

        public bool HasCircularReference()
        {
            return mModelDocument.HasCircularReference();
        }

        public void UpdateCalculators()
        {
            mModelDocument.UpdateCalculators();
        }

        public void UpdateCalculators(ICalculator calculator)
        {
            mModelDocument.UpdateCalculators(calculator);
        }

        /// <summary>
        /// Runs as a long-running action: the model refreshes calculators that refer to the renamed
        /// object, then every section is told to check whether its results changed.
        /// </summary>
        public void UpdateCalculatorsAfterRename(INamedObject namedObject)
        {
            DocumentController.DoLongRunningAction(() =>
            {
                mModelDocument.UpdateCalculators(namedObject);
                CheckCalculationChanged();
            });
        }

        /// <summary>
        /// Same as the single-object overload, applied to each renamed object in turn. The section
        /// re-check runs only once at the end, and only when the caller asks for it, so a batch of
        /// renames costs one pass.
        /// </summary>
        public void UpdateCalculatorsAfterRename(IEnumerable<INamedObject> renamedObjects, bool isCheckCalculationNeeded)
        {
            DocumentController.DoLongRunningAction(() =>
            {
                foreach (var namedObject in renamedObjects)
                {
                    mModelDocument.UpdateCalculators(namedObject);
                }
                if (isCheckCalculationNeeded)
                    CheckCalculationChanged();
            });
        }

        /// <summary>
        /// All three Calculate overloads follow the same sequence under mCalculationLock: model
        /// calculation, a user notice if a circular reference remains, then every section re-checks
        /// its results. AutoCalculate takes the same lock, so a manual and an acquisition-driven
        /// calculation do not run at once.
        /// </summary>
        public void Calculate(bool recalculate)
        {
            lock (mCalculationLock)
            {
                DocumentController.DoLongRunningAction(() =>
                {
                    mModelDocument.Calculate(recalculate);
                    if (mModelDocument.HasCircularReference())
                        HandleCircularReference();
                    CheckCalculationChanged();
                });
            }
        }

        public void Calculate(ICalculator calculator)
        {
            lock (mCalculationLock)
            {
                DocumentController.DoLongRunningAction(() =>
                {
                    mModelDocument.Calculate(calculator);
                    if (mModelDocument.HasCircularReference())
                        HandleCircularReference();
                    CheckCalculationChanged();
                });
            }
        }

        public void Calculate(ICalculator[] calculators)
        {
            lock (mCalculationLock)
            {
                DocumentController.DoLongRunningAction(() =>
                {
                    mModelDocument.Calculate(calculators);
                    if (mModelDocument.HasCircularReference())
                        HandleCircularReference();
                    CheckCalculationChanged();
                });
            }
        }

        /// <summary>
        /// Shows the circular-reference notice only when a user interface object exists; with no
        /// User nothing is shown.
        /// </summary>
        private void HandleCircularReference()
        {
            if (DocumentController.User != null)
            {
                NotificationParameters daParamerter = new NotificationParameters(ConfirmationOption.None);
                daParamerter.MessageKey = "CircularReferenceMessage";
                DocumentController.User.NotifyOrConfirm(daParamerter);
            }
        }

        #region Auto Calculate

        //Enable/disable calculation during acquisition.
        public bool CalculateDuringAcquisition { get; set; }

        //Calculate only every e.g. 10. data points.
        public int CalculationCycleInterval { get; set; }

        /// <summary>
        /// Guards model calculation across Calculate and AutoCalculate. It is separate from
        /// LockObject, which guards file operations.
        /// </summary>
        private readonly object mCalculationLock = new object();
        private readonly CalculationDelegate mCalculationDelegate;
        /// <summary>
        /// Acquisition-time calculation target, invoked through mCalculationDelegate on the GUI
        /// thread. It skips the circular-reference check that the public Calculate overloads make.
        /// </summary>
        private void AutoCalculate(ICalculator calculator)
        {
            lock (mCalculationLock)
            {
                mModelDocument.Calculate(calculator);
                CheckCalculationChanged();
            }
        }
        private delegate void CalculationDelegate(ICalculator calculator);

        /// <summary>
        /// Thins calculation during acquisition to every CalculationCycleInterval-th data set. With
        /// an interval of 10, indices 10, 20 and 30 trigger a GUI-thread calculation, while 0, 5
        /// and 15 do not; index 0 never triggers.
        /// </summary>
        public void Calculate(ICalculator calculator, int dataSetIndex)
        {
            if (dataSetIndex > 0 && dataSetIndex % CalculationCycleInterval == 0)
                DocumentController.InvokeOnMainGUIThread(mCalculationDelegate, calculator);
        }

        #endregion Auto Calculate

        #endregion Actions

        #region DocumentController Delegates

        /// <summary>
        /// Raises change notifications for all status properties bound to the controller, so bound
        /// views re-read the forwarding getters below. DocumentState calls it whenever the state
        /// actually changes.
        /// </summary>
        public void Notify()
        {
            NetworkStatus_AvailabilityChanged();
            OnPropertyChanged("StatementInformation");
            OnPropertyChanged("DocumentStatusInformation");
            OnPropertyChanged("DocumentStatusImage");
            OnPropertyChanged("DocumentStatementImage");
            OnPropertyChanged("CreateReleasedProtocol");
            OnPropertyChanged("Name");
            OnPropertyChanged("DataFileName");
        }

        public void NetworkStatus_AvailabilityChanged()
        {
            OnPropertyChanged("OnlineStateImage");
            OnPropertyChanged("OnlineStateToolTip");
        }

        public string OnlineStateToolTip { get => DocumentController.GxPConnectionStateToolTip; }

        /// <summary>
        /// Checks online before in-sync, so a connection reporting both shows the online image. A
        /// new BitmapImage is created on every read, which a property change from
        /// NetworkStatus_AvailabilityChanged prompts.
        /// </summary>
        public BitmapSource OnlineStateImage
        {
            get
            {
                if (DocumentController.GxPConnectionState.IsOnline())
                {
                    return new BitmapImage(new Uri("/SoftMaxProApp;component/Resources/online.png", UriKind.RelativeOrAbsolute));
                }
                else if (DocumentController.GxPConnectionState.IsInSync())
                {
                    return new BitmapImage(new Uri("/SoftMaxProApp;component/Resources/insync.png", UriKind.RelativeOrAbsolute));
                }
                else
                    return new BitmapImage(new Uri("/SoftMaxProApp;component/Resources/offline.png", UriKind.RelativeOrAbsolute));
            }
        }

        public BitmapSource DocumentStatusImage { get => DocumentController.CommandController.DocumentStatusImage; }

        public BitmapSource DocumentStatementImage { get => DocumentController.CommandController.DocumentStatementImage; }

        public string DocumentStatusInformation { get => DocumentController.CommandController.DocumentStatusInformation; }

        public string CreateReleasedProtocol { get => DocumentController.CommandController.CreateReleasedProtocol; }

        public string StatementInformation { get => DocumentController.CommandController.StatementInformation; }

        #endregion DocumentController Delegates

        #region IDocument Members

        public DocumentKey Key { get; set; }

        /// <summary>
        /// The displayed name always comes from Key.DisplayName. The setter discards its value;
        /// rename through SetDocumentName or the key instead.
        /// </summary>
        public override string Name
        {
            get
            {
                return Key.DisplayName;
            }
            set
            {
            }
        }

        /// <summary>
        /// True only when the GxP plugin grants the instrument-setting permission, the state is
        /// editable, the document is unsigned and it is not locked.
        /// </summary>
        public bool IsEditReadSectionSettingsAllowed
        {
            get => PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).HasUserPermission(SMPAdminPermissions.UseInstSettingPermission) && Extensions.IsEditable(DocumentState) && !IsDocumentSigned && !IsLocked;
        }

        /// <summary>
        /// Flattens every section of every experiment, in list order, into one sequence.
        /// </summary>
        public IEnumerable<ISectionPublic> AllSections => from section in ExperimentList from sec in section.SectionList select sec;

        public IAudit AuditLog { get; private set; }

        #region Locking

        private object mLockObject = new object();
        public object LockObject
        {
            get
            {
                return mLockObject;
            }
        }

        private bool mIsLocked = false;
        public bool IsLocked
        {
            get
            {
                return mIsLocked;
            }
            set
            {
                mIsLocked = value;
            }
        }

        #endregion Locking

        #region Part Of Data File Name

        /// <summary>
        /// Untitled means no data file is linked. LinkFile and DelinkFile, as well as the
        /// DataFileName setter, drive this through mDataFileName.
        /// </summary>
        public bool IsUntitled
        {
            get
            {
                return string.IsNullOrEmpty(mDataFileName);
            }
        }

        private string mOriginalFileName;
        public string OriginalFileName
        {
            get
            {
                return mOriginalFileName;
            }
            set
            {
                mOriginalFileName = value;
            }
        }

        public string AutoSaveRecoveryFileName
        {
            get
            {
                return mAutoSaveRecoveryFilename;
            }
            set
            {
                mAutoSaveRecoveryFilename = value;
            }
        }

        #endregion Part Of Data File Name

        #region Document Type
        /// <summary>
        /// New documents start as protocols. SetDataFile switches the type to Data when a regular
        /// data file is linked.
        /// </summary>
        private SoftMaxPro.ViewController.DocumentType mType = SoftMaxPro.ViewController.DocumentType.Protocol;
        public SoftMaxPro.ViewController.DocumentType DocumentType
        {
            get
            {
                return mType;
            }
            set
            {
                mType = value;
                OnPropertyChanged("DocumentType");
            }
        }

        #endregion Document Type

        #region Document Owner

        public IDocumentOwner Owner { get; set; }

        #endregion Document Owner

        #region Experiment List

        public event EventHandler<NotifyCollectionChangedEventArgs> ExperimentListModified = null;

        /// <summary>
        /// View-side experiment order, kept parallel to the model's order by MoveExperiment and
        /// Move, which move the model first and then this list.
        /// </summary>
        private ObservableCollection<IExperimentSection> mExperimentList = new ObservableCollection<IExperimentSection>();
        public ObservableCollection<IExperimentSection> ExperimentList
        {
            get
            {
                return mExperimentList;
            }
        }

        #endregion Experiment List

        #region Selection Section

        public IExperimentSection SelectedExperiment
        {
            get
            {
                return mLastSelectedExperiment;
            }
            set
            {
                mLastSelectedExperiment = value;
            }
        }

        public event EventHandler<ClickedOnEventArgs> SectionSelectionModified = null;

        #endregion Selection Section

        #region Statements, Signatures & Audits

        public IEnumerable<ISoftMaxProStatement> Statements { get; set; }

        public Dictionary<string, IEnumerable<ISoftMaxProAudit>> AuditData { get; set; }

        public bool IsDocumentSigned { get; set; }

        #endregion Statements, Signatures & Audits

        #region State

        private bool IsMoreThanOneExperimentSelected
        {
            get
            {
                return mSelectedExperiments.Count > 1;
            }
        }

        internal bool IsSingleExperimentSelected
        {
            get
            {
                return mSelectedExperiments.Count == 1;
            }
        }

        internal string SingleSelectedExperimentName
        {
            get
            {
                if (mSelectedExperiments.Count == 1)
                    return mSelectedExperiments[0].Name;
                else
                    return null;
            }
        }

        /// <summary>
        /// Returns -1 when no experiment is anchored or the anchor is no longer in the list.
        /// </summary>
        public int IndexOfLastSelectedExperiment
        {
            get
            {
                return mExperimentList.IndexOf(mLastSelectedExperiment);
            }
        }

        public bool IsAllAvailableExperimentsSelected
        {
            get
            {
                return mExperimentList.Count == mSelectedExperiments.Count;
            }
        }

        public bool IsAnyExperimentSelected
        {
            get
            {
                return mSelectedExperiments.Count > 0;
            }
        }

        /// <summary>
        /// True as soon as any experiment reports a reading in progress. The loop stops at the
        /// first such experiment.
        /// </summary>
        public virtual bool IsReadingInProgress
        {
            get
            {
                bool isReadingInProgress = false;

                foreach (ExperimentSection exp in mExperimentList)
                {
                    if (exp.IsReadingInProgress)
                    {
                        isReadingInProgress = true;
                        break;
                    }
                }

                return isReadingInProgress;
            }
        }

        private bool mIsDirty;
        public bool IsDirty
        {
            get
            {
                return mIsDirty;
            }
            set
            {
                mIsDirty = value;
            }
        }

        #endregion State

        /// <summary>
        /// Starts with an empty handler, so it is never null before Dispose and can be invoked
        /// without a null check until then.
        /// </summary>
        public event EventHandler ItemsModified = (a, d) => { };

        /// <summary>
        /// Empty until GetAuditId lazily creates a GUID, a ProtocolPath containing a GUID folder
        /// supplies one, or DocumentGuid is assigned. The audit id and the recovery snapshot item
        /// both use it.
        /// </summary>
        private Guid mDocumentGuid = Guid.Empty;

        /// <summary>
        /// Moves the model section before the view list, mirroring Move. The casts to uint assume
        /// both indices are non-negative.
        /// </summary>
        public void MoveExperiment(int indexMoveFrom, int indexMoveTo)
        {
            SmpLogger.Trace(TraceEventId.ApplicationUI, "[Document.MoveExperiment]", "Move " + indexMoveFrom + " to " + indexMoveTo);

            mModelDocument.MoveExperimentSection((uint)indexMoveFrom, (uint)indexMoveTo);
            mExperimentList.Move(indexMoveFrom, indexMoveTo);
        }

        #endregion IDocument Members

        #region View Switching

        public IEnumerable<INamedCommand> DocumentViews { get; private set; }

        public event EventHandler ViewChanged = null;

        public event EventHandler ScaleChanged = null;

        private bool mIsClassicView = true;
        /// <summary>
        /// Only a switch to classic raises ViewChanged. ContentScale is re-notified in either case
        /// because its getter reads a different backing field per view.
        /// </summary>
        public bool IsClassicView
        {
            get
            {
                return mIsClassicView;
            }
            set
            {
                mIsClassicView = value;
                OnPropertyChanged("IsClassicView");
                if (mIsClassicView)
                {
                    SmpLogger.Trace(TraceEventId.ApplicationUI, "[Document.IsClassicView]", "View changed to classic view");
                    RaiseViewChanged();
                }
                OnPropertyChanged("ContentScale");
            }
        }

        private bool mIsComparisonView = false;
        public bool IsComparisonView
        {
            get
            {
                return mIsComparisonView;
            }
            set
            {
                mIsComparisonView = value;
                OnPropertyChanged("IsComparisonView");
                if (mIsComparisonView)
                {
                    SmpLogger.Trace(TraceEventId.ApplicationUI, "[Document.IsComparisonView]", "View changed to comparison view");
                    RaiseViewChanged();
                }
                OnPropertyChanged("ContentScale");
            }
        }

        private string _mSelectedExtendedViewId = string.Empty;
        /// <summary>
        /// Setting the same value does nothing. A non-empty new id raises ViewChanged, while a null
        /// or empty id only notifies the property change.
        /// </summary>
        public string SelectedExtendedViewId
        {
            get
            {
                return _mSelectedExtendedViewId;
            }
            set
            {
                if (_mSelectedExtendedViewId != value)
                {
                    _mSelectedExtendedViewId = value;
                    OnPropertyChanged("SelectedExtendedViewId");
                    if (!string.IsNullOrEmpty(_mSelectedExtendedViewId))
                    {
                        SmpLogger.Trace(TraceEventId.ApplicationUI, "[Document.SelectedExtendedViewId]", "View changed to extended view");
                        RaiseViewChanged();
                    }
                    OnPropertyChanged("ContentScale");
                }
            }
        }

        #region GxP - button view "Create Released protocol" and "View Statement" to hide when not enabled

        /// <summary>
        /// Requires the GxP menu and a Draft state. Notify does not refresh this property, so a
        /// binding updates only when something else re-reads it.
        /// </summary>
        public bool IsCreateReleaseButtonVisible
        {
            get
            {
                return PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).HasGxPMenu && DocumentState == DocumentStatus.Draft;
            }
        }

        public bool IsStatementButtonVisible
        {
            get
            {
                return PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).HasGxPMenu;
            }
        }

        #endregion GxP - button view "Create Released protocol" and "View Statement" to hide when not enabled

        /// <summary>
        /// Classic view has its own zoom. Comparison and extended views share
        /// mComparisonViewContentScale, because the getter and setter only ask whether the view is
        /// classic.
        /// </summary>
        private double mClassicViewContentScale = 1;
        private double mComparisonViewContentScale = 1;

        /// <summary>
        /// Values below 0.1 are treated as unset and replaced by 1 on read. A stored 0.05 returns 1
        /// and is overwritten, while 0.5 is returned as is.
        /// </summary>
        public double ContentScale
        {
            get
            {
                if (IsClassicView)
                {
                    if (mClassicViewContentScale < 0.1) mClassicViewContentScale = 1;
                    return mClassicViewContentScale;
                }
                else
                {
                    if (mComparisonViewContentScale < 0.1) mComparisonViewContentScale = 1;
                    return mComparisonViewContentScale;
                }
            }
            // Writes the scale of the current view kind. It then notifies bindings and
            // ScaleChanged listeners, even when the value did not change.
            set
            {
                if (IsClassicView)
                {
                    mClassicViewContentScale = value;
                }
                else
                {
                    mComparisonViewContentScale = value;
                }
                OnPropertyChanged("ContentScale");
                RaiseScaleChanged();
            }
        }

        #endregion View Switching

        #region Protocol Path

        private FileInfo mProtocolPath;
        /// <summary>
        /// Setting a path can also replace DocumentGuid. Only paths with at least 12 dashes are
        /// parsed for a GUID folder, and DocumentGuid is overwritten only when that parse succeeds.
        /// </summary>
        public FileInfo ProtocolPath
        {
            get
            {
                return mProtocolPath;
            }
            set
            {
                mProtocolPath = value;
                if (value == null) return;
                if (mProtocolPath.FullName.Count(f => f == '-') >= 12)
                {
                    Guid protocolGuidFromInitialFolder = GetProtocolGuidFromInitialFolder(mProtocolPath.FullName);
                    if (protocolGuidFromInitialFolder != Guid.Empty) DocumentGuid = protocolGuidFromInitialFolder;
                }
            }
        }

        /// <summary>
        /// Reads the parent folder of the file as a GUID. For "C:\DataFiles\&lt;guid&gt;\run.sda",
        /// splitting on both slash kinds gives four parts, and index 2 is the GUID folder. Returns
        /// Guid.Empty for an empty path or when that folder is not a GUID.
        /// </summary>
        public static Guid GetProtocolGuidFromInitialFolder(string folderName)
        {
            if (String.IsNullOrEmpty(folderName))
                return Guid.Empty;

            string[] folderNames = folderName.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            int initialFolder = folderNames.Length - 2; // It is already known that the folder 'DataFiles' sits on top among the prvtc folders.
            return GetGuidFromString(folderNames, initialFolder);
        }

        /// <summary>
        /// Bounds-checks only the upper end. Guid.TryParse leaves outputGuid as Guid.Empty on
        /// failure, so any unparseable entry yields Empty.
        /// </summary>
        private static Guid GetGuidFromString(string[] inArray, int position)
        {
            if (inArray == null || position >= inArray.Length)
                return Guid.Empty;
            Guid outputGuid = Guid.Empty;
            Guid.TryParse(inArray[position], out outputGuid);
            return outputGuid;
        }

        #endregion Protocol Path

        #region AutoSave for Data Recovery

        //Document dirty flag is not used here as we want to AutoSave for Data Recovery whenever data
        //is added to a protocol. Whenever there are multiple additions of data (eternal loop, multiple
        //row addition etc. the StackDataIndex.Count is greater than 0. In such cases, the serialization
        //of new datasets needs to wait till data additions are complete. Once all data have been added,
        //the AutoSave for recovery process is performed.

        public bool HasNewData { get; set; }

        /// <summary>
        /// Pending recovery requests. Only the count matters: pushed values are never read, and
        /// each loop pass clears the whole stack.
        /// </summary>
        private Stack<int> stackDataIndex = new Stack<int>();

        private bool mDataRecoveryAutoSaveRunning = false;

        public bool DataRecoveryAutoSaveRunning
        {
            get
            {
                return mDataRecoveryAutoSaveRunning;
            }
        }

        public SoftMaxPro.ViewController.ViewModel.AutoSaveViewModel AutoExportViewModel { get; private set; }
        public SoftMaxPro.ViewController.ViewModel.AutoSaveViewModel AutoSaveViewModel { get; private set; }

        /// <summary>
        /// Common method to synchronously Auto Save the serialized Protocol Document
        /// with association to the underlying Data File. Typically embda's are used
        /// due to a event programming approach. This provides the ablitiy to queue-up
        /// save requests optimized for efficient file I/O.
        ///
        /// [Jira.com] #1326698 - Execute the save function
        /// </summary>
        public bool AutoSaveForDataRecovery()
        {
            // Every call records a request first. If a snapshot write is already running, that
            // loop sees the new entry and writes once more, so the call returns without writing
            // itself.
            stackDataIndex.Push(0);

            if (!mDataRecoveryAutoSaveRunning)
            {
                lock (LockObject)
                {
                    AutoSaveForDataRecoveryThread();
                }
            }
            return true;
        }

        /// <summary>
        /// Fetch from the queue saving the document to the auto save location:
        /// [Jira.com] #1275998 - Change in File Save Event Approach
        /// </summary>
        private void AutoSaveForDataRecoveryThread()
        {
            // Monitor locks are reentrant, so taking LockObject again here from the caller's
            // thread does not block.
            mDataRecoveryAutoSaveRunning = true;
            lock (LockObject)
            {
                // Clearing before the write folds all requests pending at that moment into one
                // snapshot. Requests that arrive during the write, for example three while it
                // runs, cause exactly one more pass.
                while (stackDataIndex.Count > 0)
                {
                    SmpLogger.Trace(TraceEventId.DataPersistence, "[Document.AutoSave] OnDataReady event", string.Empty);

                    // Gather of list of items to recover then write the file to disk...
                    stackDataIndex.Clear();

                    AutoSaveFile autoSaveDocument = GetAutoSaveItem();
                    DocumentController.OpenSavePersistence.Filebased.Recovery.GenerateDataRecovery(autoSaveDocument);
                    AutoSaveRecoveryFileName = autoSaveDocument.DocumentAutoSaveName;
                }

                GC.Collect();
                mDataRecoveryAutoSaveRunning = false;
            }
        }

        /// <summary>
        /// Serialize This Document:
        ///
        /// This is a hooked-up delegate Serialize method. The current Serialize method also gets called from alot of other places
        /// so we "Set" this method and AutoSave calls this method when it needs to in order to reuse/encapsulate file handling as
        /// much as possible. Another similar method may be needed in the future if behavior is undesired or different elsewhere.
        /// </summary>
        /// <param name="fileSelection"></param>
        /// <param name="stream"></param>
        public bool SerializeThisDocument(FileSelection fileSelection, Stream stream)
        {
            // Handed to the recovery writer through AutoSaveFile.SerializeFunction. The writer
            // supplies the stream and selection, so the document is serialized without changing
            // its linked file.
            DocumentController.SMPSerializer.SerializeDocument(this, fileSelection, stream);
            return true;
        }

        /// <summary>
        /// Builds the recovery descriptor from the current names, the auto-save folder, the GxP
        /// plugin's file extension and DocumentGuid. The serializer callback lets the writer
        /// produce the content later.
        /// </summary>
        private AutoSaveFile GetAutoSaveItem()
        {
            AutoSaveFile document = new AutoSaveFile(OriginalFileName);
            document.DocumentName = Name;
            document.DocumentModelName = mModelDocument.Name;
            document.DocumentAutoSaveName = AutoSaveRecoveryFileName;
            document.DocumentAutoSaveFolder = DocumentController.GetAutoSaveFolder();
            document.DocumentExtension = PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).GetProtocolAndDataFileExtension();
            document.ItemGuid = DocumentGuid;

            document.SerializeFunction = SerializeThisDocument;
            document.DocumentFileselection = DocumentStorageInfo;

            return document;
        }

        /// <summary>
        /// Asks the recovery service what snapshot name it would use for the current descriptor,
        /// without writing anything.
        /// </summary>
        public string GetDataRecoveryAutoSaveFileName()
        {
            return DocumentController.OpenSavePersistence.Filebased.Recovery.GetDataRecoveryAutoSaveFileName(GetAutoSaveItem());
        }

        #endregion AutoSave for Data Recovery

        #region Document IO

        /// <summary>
        /// Only checks that the target directory exists. Whether the file itself is writable is not
        /// tested.
        /// </summary>
        public static bool FileCanBeSaved(string fileName) //Public as _Experiment_Section_References_Tests_ use this.
        {
            if (string.IsNullOrEmpty(fileName))
                return false;

            string directory = Path.GetDirectoryName(fileName);
            return Directory.Exists(directory);
        }

        /// <summary>
        /// A missing or empty name is ignored. Delete failures caused by IO or access rights are
        /// logged and not rethrown, so callers continue.
        /// </summary>
        public static void DeleteExistingFile(string fileName) //Public as _Experiment_Section_References_Tests_ use this.
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                if (File.Exists(fileName))
                {
                    try
                    {
                        File.Delete(fileName);
                    }
                    catch (IOException exception)
                    {
                        SmpLogger.Error(fileName + " - " + exception.Message);
                    }
                    catch (UnauthorizedAccessException exception)
                    {
                        SmpLogger.Error(fileName + " - " + exception.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Delegates the choice of target to the owner; the third argument is passed as false here.
        /// </summary>
        public FileSelection GetSaveDocumentFileInfo(bool isSaveAs)
        {
            FileSelection fileSelection = Owner.GetSaveDocumentFileInfo(this, isSaveAs, false);
            return fileSelection;
        }

        private FileSelection mDocumentStorageInfo = null;
        /// <summary>
        /// Assigning a selection also copies its status, tags, lock flag and file name into the
        /// document. It resets ProtocolPath, which can change DocumentGuid, and rebuilds the
        /// footer, so assigning a selection is never a passive store. The setter reads value
        /// immediately, so null cannot be assigned.
        /// </summary>
        public FileSelection DocumentStorageInfo
        {
            get
            {
                return mDocumentStorageInfo;
            }
            set
            {
                mDocumentStorageInfo = value;
                // Goes through the DocumentState setter, which calls Notify only when the state
                // actually differs.
                DocumentState = value.Status;
                TagList = value.TagList;
                IsLocked = value.IsLocked;

                DataFileName = value.FileName;
                ProtocolPath = string.IsNullOrEmpty(value.FileName) ? null : new FileInfo(value.FileName);

                // With the GxP menu the footer reads the resolved name, " - ", the status label
                // and the state's display name; without it, only the resolved name is shown.
                CustomizableHeaderAndFooterViewModel.PageFooterLeftContent = value.ResolvedFileName
                    + (DocumentController.GetGxpPlugin().HasGxPMenu ?
                            " - " + Properties.Resources.DocumentStatus + Extensions.DisplayName(DocumentState) : "");
            }
        }

        /// <summary>
        /// The whole save runs under LockObject, the lock the recovery and auto-export writes also
        /// use, so they never interleave with it. A null selection returns false before any state
        /// changes.
        /// </summary>
        public bool Save(FileSelection fileSelection, bool isSaveAs)
        {
            lock (LockObject)
            {
                if (fileSelection == null)
                {
                    return false;
                }

                var previousFileSelection = DocumentStorageInfo;

                // Save-as of an already saved document is the only path that records the old file
                // as closed, unlocks it unless the document is locked, and rebinds the document to
                // the new selection with DocumentGuid as its parent.
                if (isSaveAs && IsSaved)
                {
                    AuditLog.Audit(new DocumentSavedAuditMessage(fileSelection.ResolvedFileName, fileSelection.FileType, this));
                    if (fileSelection.FileType == SMPFileType.Document)
                    {
                        AuditLog.Audit(new DocumentClosedAuditMessage(this));
                        if (!IsLocked)
                            DocumentController.OpenSavePersistence.AutoSelect.UnlockDocument(previousFileSelection.FileName);
                    }
                    fileSelection.ParentGuid = DocumentGuid;
                    DocumentStorageInfo = fileSelection;
                    IsLocked = false;

                    if (fileSelection.FileType == SMPFileType.Gxp)
                    {
                        if (fileSelection.Status == DocumentStatus.ReleasedProtocol)
                            AuditLog.Audit(new NewReleasedProtocolAuditMessage(DocumentController.GetGxPLicenseKey(), ApplicationSettingsHelper.GetSmpApplicationName(), this, previousFileSelection.ResolvedFileName, fileSelection.ResolvedFileName));
                        else if (!fileSelection.UseFilebased)
                            AuditLog.Audit(new NewProtocolAuditMessage(DocumentController.GetGxPLicenseKey(), ApplicationSettingsHelper.GetSmpApplicationName(), this, previousFileSelection.ResolvedFileName));
                    }

                    if (fileSelection.FileType == SMPFileType.Document)
                    {
                        if (!fileSelection.UseFilebased)
                            AuditLog.Audit(new NewDocumentAuditMessage(DocumentController.GetGxPLicenseKey(), ApplicationSettingsHelper.GetSmpApplicationName(), this, previousFileSelection.ResolvedFileName));

                        // Copies reader-specific plate data from the previous file name to the new
                        // one before OriginalFileName is moved to the previous file. Signatures
                        // are dropped because the copy is a different file.
                        ReplaceFileNameInPlateSections(fileSelection, previousFileSelection);

                        OriginalFileName = previousFileSelection.FileName;
                        if (!IsUntitled)
                            RemoveSignatures();
                    }
                }
                else
                {
                    // A plain save or first save keeps the parent GUID of the selection it
                    // replaces, so the lineage survives repeated saves.
                    if (previousFileSelection != null)
                        fileSelection.ParentGuid = previousFileSelection.ParentGuid;
                    DocumentStorageInfo = fileSelection;
                }

                if (DocumentController.OpenSavePersistence.IsDatabaseSelected && !fileSelection.UseFilebased)
                    AuditLog.Audit(new DocumentSavedAuditMessage(fileSelection.ResolvedFileName, fileSelection.FileType, this));


                SmpLogger.Trace(TraceEventId.DataPersistence, "[Document.Save] Save document to MemoryStream", fileSelection.FileName);

                // Serializes into memory first, so the chosen persistence writes a complete
                // buffer. A file-based selection writes to disk; otherwise the auto-select store
                // decides.
                MemoryStream stream = new MemoryStream();
                DocumentController.SMPSerializer.SerializeDocument(this, fileSelection, stream);

                IOpenSaveData openSave = fileSelection.UseFilebased ? DocumentController.OpenSavePersistence.Filebased : DocumentController.OpenSavePersistence.AutoSelect;

                // Statement totals go to the store with the data. Three statements with two signed
                // pass (3, 2); with no statements (0, 0) is sent.
                int numberOfStatements = 0;
                int numberOfStatementsSigned = 0;
                if (Statements != null)
                {
                    numberOfStatements = Statements.Count();
                    numberOfStatementsSigned = Statements.Count(x => x.IsSigned == true);
                }

                FileOperationResult result = openSave.SaveData(fileSelection, stream, new Tuple<int, int>(numberOfStatements, numberOfStatementsSigned));
                stream.Close();
                stream.Dispose();

                // On success a GxP-type save puts back the selection held before the call, while
                // every other type adopts the new one and relinks the data file through
                // SetDataFile.
                if (result == FileOperationResult.Ok)
                {
                    if (fileSelection.FileType == SMPFileType.Gxp)
                    {
                        DocumentStorageInfo = previousFileSelection;
                    }
                    else
                    {
                        DocumentStorageInfo = fileSelection;
                        SetDataFile(fileSelection.FileName, stream);
                    }

                    SmpLogger.Trace(TraceEventId.DataPersistence, "[Document.Save] Document Saved", "");

                    // The recovery snapshot is deleted only when its file name differs from
                    // OriginalFileName's. A document opened from its own recovery snapshot keeps
                    // that file.
                    if (!string.IsNullOrEmpty(AutoSaveRecoveryFileName) && Path.GetFileName(AutoSaveRecoveryFileName) != Path.GetFileName(OriginalFileName))
                    {
                        DocumentController.OpenSavePersistence.Filebased.Recovery.DeleteDocument(AutoSaveRecoveryFileName, DocumentGuid);
                        AutoSaveRecoveryFileName = String.Empty;
                    }

                    return true;
                }
                else
                {
                    // On failure the previous selection is restored. The raw result text is
                    // replaced by a localized message for the three known results, then shown to
                    // the user and written to the audit trail.
                    SmpLogger.Trace(TraceEventId.DataPersistence, "[Document.Save] Error Document saving: ", result.ToString());
                    DocumentStorageInfo = previousFileSelection;

                    NotificationParameters notificationParameter = new NotificationParameters(ConfirmationOption.None);
                    notificationParameter.MessageText = result.ToString(); //To have something in the xaml binding.
                    if (result == FileOperationResult.PermissionDeniedWhenTryingToWrite)
                        notificationParameter.MessageText = ResourceHelper.GetString("InsufficientPermissionToWrite");
                    if (result == FileOperationResult.CannotSaveFileToAlreadyOpenedFile)
                        notificationParameter.MessageText = ResourceHelper.GetString("CannotSaveFileToAlreadyOpenedFile");
                    if (result == FileOperationResult.SaveFileDirectoryDoesNotExist)
                        notificationParameter.MessageText = ResourceHelper.GetString("DirectoryDoesNotExist");
                    DocumentController.User.NotifyOrConfirm(notificationParameter);
                    AuditLog.Audit(new DocumentSavedErrorAuditMessage(fileSelection.ResolvedFileName, fileSelection.FileType, this, notificationParameter.MessageText));
                    return false;
                }
            }
        }

        // #9147579 Duplicating the protocol should copy and store the original data file name. Also should copy the plate preview images for the plate sections.
        // When a new file is created we setting data file name. We need to adjust all plate sections source file name to new file name
        private void ReplaceFileNameInPlateSections(FileSelection fileSelection, FileSelection oldFileSelection)
        {
            // Only plate sections are touched, and only when both the old and the new file names
            // are present.
            foreach (var experiment in mExperimentList)
            {
                foreach (var section in experiment.SectionList)
                {
                    var plateSection = section as PlateSection;
                    if (plateSection == null)
                        continue;

                    if (!String.IsNullOrEmpty(oldFileSelection.FileName) && !String.IsNullOrEmpty(fileSelection.FileName))
                        plateSection.CopyReaderSpecificData(oldFileSelection.FileName, fileSelection.FileName);
                }
            }
        }

        public void DisplayErrorMessage(string messageKey)
        {
            DocumentController.DisplayErrorMessage(messageKey);
        }

        /// <summary>
        /// Unlinks the data file so the document counts as untitled. It then renames it to the
        /// given name and marks it dirty without an audit entry.
        /// </summary>
        public void RenameDocumentFileName(string dataFileName)
        {
            DelinkFile();

            IsDirty = true; //No need to call SetModified() as it will cause an unnecessary audit trail entry

            SetDocumentName(dataFileName);
            OriginalFileName = dataFileName;

            OnPropertyChanged("Name");
        }


        public bool IsAutoRecoveredFile()
        {
            return IsAutoRecoveredFile(DataFileName);
        }

        public bool IsAutoRecoveredFile(string fileName)
        {
            return DocumentController.OpenSavePersistence.AutoSelect.Recovery.IsAutoRecoveredFile(fileName, DocumentController.GetAutoSaveFolder());
        }

        /// <summary>
        /// Three outcomes. A recovery snapshot is relinked through the recovery service; a legacy
        /// file stays unlinked and dirty; any other file becomes linked Data with a clean state,
        /// its display name taken from the file name.
        /// </summary>
        internal void SetDataFile(string dataFileName, Stream datafileStream)
        {
            if (IsAutoRecoveredFile(dataFileName))
                SetAutoRecoveredFile(dataFileName, datafileStream);
            else if (IsLegacyFile(dataFileName))
                SetLegacyFile();
            else
            {
                DocumentType = DocumentType.Data;
                if (!IsAutoRecoveredFile(dataFileName))
                    mOriginalFileName = dataFileName;
                SetDocumentName(dataFileName);
                LinkFile(dataFileName);
                mIsDirty = false;
            }
            OnPropertyChanged("Name");
        }

        /// <summary>
        /// A null name is ignored. With decodePath, "C:\Data\run1.sda" gives the display name
        /// "run1" while the model and key keep the full string; with decodePath false the display
        /// name is the full string too.
        /// </summary>
        internal void SetDocumentName(string dataFileName, bool decodePath = true)
        {
            if (dataFileName == null) return;
            Key.DisplayName = decodePath ? Path.GetFileNameWithoutExtension(dataFileName) : dataFileName;
            Key.NameInModel = dataFileName;
            mModelDocument.Name = dataFileName;
        }

        /// <summary>
        /// Legacy files are never linked, so the next save has to choose a new target. The name
        /// comes from OriginalFileName, not from the file passed to SetDataFile.
        /// </summary>
        private void SetLegacyFile()
        {
            DelinkFile();
            mIsDirty = true;
            SetDocumentName(OriginalFileName);
        }

        /// <summary>
        /// The recovery service returns a tuple: the name to show, whether to close the incoming
        /// stream, and whether to relink to OriginalFileName. The document always ends up dirty.
        /// </summary>
        private void SetAutoRecoveredFile(string dataFileName, Stream datafileStream)
        {
            DelinkFile();
            Tuple<string, bool, bool> recoveryResult = DocumentController.OpenSavePersistence.AutoSelect.Recovery.SetAutoRecoveredFile(dataFileName, OriginalFileName);
            string recoveredDocumentName = recoveryResult.Item1;
            if (recoveryResult.Item2)
            {
                datafileStream.Close();
            }
            if (recoveryResult.Item3)
            {
                LinkFile(OriginalFileName);
            }
            mIsDirty = true;
            SetDocumentName(recoveredDocumentName);
        }

        /// <summary>
        /// Always unlinks first, so the document is never linked to two names at once.
        /// </summary>
        private void LinkFile(string dataFileName)
        {
            DelinkFile();
            mDataFileName = dataFileName;
        }

        private void DelinkFile()
        {
            mDataFileName = null;
        }

        #endregion Document IO

        #region Legacy Document

        public bool IsLegacyFile()
        {
            return IsLegacyFile(OriginalFileName);
        }

        /// <summary>
        /// Compares the extension, lowercased with the current culture, against the four extensions
        /// listed below. A name without an extension matches none of them.
        /// </summary>
        public static bool IsLegacyFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            else
            {
                string fileExtension = Path.GetExtension(fileName);
                if (fileExtension != null)
                {
                    bool ret = GetLegacyFileExtensionsList().Contains(fileExtension.ToLower(CultureInfo.CurrentCulture));
                    return ret;
                }
                return false;
            }
        }

        /// <summary>
        /// Built fresh on each call from the controller's extension mapping, each entry with a
        /// leading dot, for example "." plus the extension of the legacy data type.
        /// </summary>
        public static Collection<string> GetLegacyFileExtensionsList()
        {
            var ret = new Collection<string>();
            ret.Add("." + DocumentController.GetExtensionForFileType(SMPFileType.LegacyData));
            ret.Add("." + DocumentController.GetExtensionForFileType(SMPFileType.LegacyProtocol));
            ret.Add("." + DocumentController.GetExtensionForFileType(SMPFileType.Data));
            ret.Add("." + DocumentController.GetExtensionForFileType(SMPFileType.Protocol));
            return ret;
        }

        #endregion Legacy Document

        #region Experiment Creation

        /// <summary>
        /// The command path additionally logs the template of each new plate section. The internal
        /// path used by GenerateSections does not.
        /// </summary>
        public IExperimentSection AddNewExperimentSectionCommand()
        {
            IExperimentSection newExperimentSection = AddNewExperimentSection();
            UpdatePlateTemplateChangedAuditTrail(newExperimentSection);
            return newExperimentSection;
        }

        /// <summary>
        /// Uses an exact type test, so subclasses of PlateSection are skipped. Each remaining
        /// plate's template is exported to text, trimmed, and written to the audit trail.
        /// </summary>
        private void UpdatePlateTemplateChangedAuditTrail(IExperimentSection newExperimentSection)
        {
            if (newExperimentSection.SectionList == null)
                return;

            foreach (ISection section in newExperimentSection.SectionList)
            {
                if (section.GetType() != typeof(PlateSection))
                    continue;

                PlateSection plateSection = section as PlateSection;
                if (plateSection != null)
                {
                    SerializableTemplatePlate templatePlate = new SerializableTemplatePlate(plateSection.SelectedPlateClone.TemplatePlate);
                    AuditLog.Audit(new PlateSectionTemplateChangedAuditMessage(this, plateSection, templatePlate.ExportAsTemplateFormat().ToString().Trim()));
                }
            }
        }

        /// <summary>
        /// Logs an addition only when the new experiment is copied from a selected one, so the very
        /// first experiment of a new document leaves no audit entry.
        /// </summary>
        public IExperimentSection AddNewExperimentSection()
        {
            IExperimentSection expSectionToCopy;
            IExperimentSection newExperimentSection = AddNewExperimentSection(out expSectionToCopy);
            if (expSectionToCopy != null)
            {
                AuditLog.Audit(new ExperimentAddAuditMessage(this, expSectionToCopy, newExperimentSection));
            }
            return newExperimentSection;
        }

        /// <summary>
        /// Copies the last selected experiment when one exists, otherwise builds an empty one. The
        /// model experiment is always created first and passed to the view constructor.
        /// </summary>
        private IExperimentSection AddNewExperimentSection(out IExperimentSection expSectionToCopy)
        {
            expSectionToCopy = null;
            IExperimentSection newExperimentSection;
            // With nothing selected the new experiment goes to the end: three experiments give
            // index 2, so the insert lands at 3, and an empty list gives -1, so the insert lands
            // at 0.
            int insertAfterIndex = mExperimentList.Count - 1;

            if (mLastSelectedExperiment != null)
            {
                insertAfterIndex = mExperimentList.IndexOf(mLastSelectedExperiment);
                expSectionToCopy = mLastSelectedExperiment;
            }

            if (expSectionToCopy != null)
            {
                // Selecting the new copy makes it the anchor before it is inserted into the list.
                newExperimentSection = new ExperimentSection(this, mModelDocument.AddExperimentSection(), expSectionToCopy, DocumentController);
                newExperimentSection.SelectSection(ClickedOn.ClearMileanderPasteTimerAndSelectSection, KeyboardKeyPressed.None, ClickCount.SingleClick);
            }
            else
            {
                newExperimentSection = new ExperimentSection(this, mModelDocument.AddExperimentSection(), DocumentController);
            }

            // Inserting raises CollectionChanged, which hooks the experiment's section-list events
            // and raises ExperimentListModified and ItemsModified.
            mExperimentList.Insert(insertAfterIndex + 1, newExperimentSection);

            // Outside comparison view the copy's first section is selected, so editing continues
            // inside the new experiment.
            if (!IsComparisonView && expSectionToCopy != null)
            {
                if (newExperimentSection.SectionList != null && newExperimentSection.SectionList.Count > 0)
                    newExperimentSection.SectionList[0].SelectSection(ClickedOn.ClearMileanderPasteTimerAndSelectSection, KeyboardKeyPressed.None, ClickCount.SingleClick);
            }

            if (expSectionToCopy != null)
                Calculate(false);

            mIsDirty = true;
            return newExperimentSection;
        }

        #endregion Experiment Creation

        #region Commands

        /// <summary>
        /// Matches names case-insensitively, and the last match in list order wins. The view list
        /// is changed and audited before the experiment is disposed; the model is then told to
        /// delete by name. The index argument is not read.
        /// </summary>
        private void DeleteExperimentSection(string expSectionName, int index)
        {
            IExperimentSection experimentSection = null;

            foreach (IExperimentSection ess in mExperimentList)
            {
                if (ess.Name.ToUpperInvariant() == expSectionName.ToUpperInvariant())
                    experimentSection = ess;
            }

            if (experimentSection == null)
                return;

            mExperimentList.Remove(experimentSection);

            AuditLog.Audit(new ExperimentDeleteAuditMessage(this, experimentSection));
            experimentSection.Dispose();
            mModelDocument.DeleteExperimentSection(expSectionName);
        }

        /// <summary>
        /// Deletes whole experiments when any are selected, otherwise the selected sections inside
        /// each experiment. It then revalidates graph axis sources, recalculates everything and
        /// marks the document modified.
        /// </summary>
        private void DeleteActiveSectionsConfirmed()
        {
            bool deletedSomething = false;
            bool deletedSubSection = false;
            int indexDeleted = int.MaxValue;

            if (mSelectedExperiments.Count > 0)
            {
                // Walks the selection from last to first. indexDeleted starts at int.MaxValue so
                // the first Math.Min takes a real index, and it ends as the lowest list position
                // among the deleted experiments.
                for (int i = mSelectedExperiments.Count - 1; i >= 0; --i)
                {
                    ExperimentSection experiment = mSelectedExperiments[i];

                    indexDeleted = Math.Min(indexDeleted, IndexOfExperiment(experiment));
                    experiment.DeleteReaderSectionData();

                    DeleteExperimentSection(experiment.Name, IndexOfExperiment(experiment));
                    deletedSomething = true;
                }

                mSelectedExperiments.Clear();

                //Restore last selected experiment.
                indexDeleted--;
                // Selection moves to the experiment before the lowest deleted one. Deleting
                // positions 2 and 4 selects position 1; deleting position 0 gives -1, clamped to
                // 0. At least one experiment must remain, which DeleteActiveSections ensures by
                // refusing to delete all of them.
                indexDeleted = indexDeleted < 0 ? 0 : indexDeleted;
                if (mExperimentList[indexDeleted].SectionList.Count > 0)
                {
                    mExperimentList[indexDeleted].SectionList[0].SelectSection();
                }
                else
                {
                    mExperimentList[indexDeleted].SelectSection();
                }
            }
            else
            {
                // No whole experiment is selected, so each experiment deletes its own selected
                // sections. The count is logged per experiment.
                foreach (ExperimentSection experiment in mExperimentList)
                {
                    SmpLogger.Trace(TraceEventId.ApplicationUI, "Document.DeleteActiveSectionsConfirmed in " + experiment.Name, experiment.NumberOfSelectedSections.ToString(CultureInfo.InvariantCulture));
                    if (experiment.NumberOfSelectedSections > 0)
                    {
                        experiment.DeleteSelectedSections();
                        deletedSubSection = true;
                    }
                }
            }

            // Runs the follow-up work only if something was deleted. A Yes answer with an empty
            // selection leaves everything untouched.
            if (deletedSomething || deletedSubSection)
            {
                VerifyGraphAxisSources();
                Calculate(true);
                SectionModifiedHandler(this, null);
            }
        }

        #endregion Commands
        #region SubSection Retrieval.

        /// <summary>
        /// Searches experiments and their sections in list order and returns the first formula with
        /// that name. An empty string means nothing matched.
        /// </summary>
        public String GetCalculationResult(string formulaName)
        {
            foreach (ExperimentSection experiment in ExperimentList)
            {
                foreach (BaseSection section in experiment.SectionList)
                {
                    NamedFormula formula = section.GetFormulaResult(formulaName);
                    if (formula != null)
                        return formula.GetValue();
                }
            }
            return string.Empty;
        }
        #endregion SubSection Retrieval.

        /// <summary>
        /// Checks selected experiments first, then every selected section in every experiment. The
        /// first one that needs a save before data operations returns true.
        /// </summary>
        public bool IsSaveBeforeDataOperations()
        {
            if (mSelectedExperiments.Count > 0)
            {
                foreach (var selectedSection in mSelectedExperiments)
                {
                    if (selectedSection != null)
                        if (selectedSection.IsSaveBeforeDataOperation())
                            return true;
                }
            }
            //Service the selection across experiment sections.
            foreach (IExperimentSection currentExperiment in mExperimentList)
            {
                if (currentExperiment == null)
                    continue;
                foreach (BaseSection s in currentExperiment.SelectedSections)
                {
                    if (s != null && s.IsSaveBeforeDataOperation())
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns at once when the delete menu is disabled. Without a user interface the response
        /// stays Canceled, so nothing is deleted.
        /// </summary>
        public void DeleteActiveSections()
        {
            if (!DocumentController.CommandController.IsSectionDeleteMenuEnabled)
                return;

            SoftMaxPro.Services.Notification.ConfirmResponse response = ConfirmResponse.Canceled;
            bool deleteSingleSectionOrExperiment = false;
            string singleSectionOrExperimenttName = String.Empty;

            // Selecting every experiment is refused outright, so a document always keeps at least
            // one experiment.
            if (mSelectedExperiments.Count > 0)
            {
                if (mSelectedExperiments.Count == mExperimentList.Count)
                {
                    // User can not delete all experimentSections - Ok button should be disabled
                    return;
                }

                if (IsSingleExperimentSelected)
                {
                    deleteSingleSectionOrExperiment = true;
                    singleSectionOrExperimenttName = SingleSelectedExperimentName;
                }
            }
            else
            {
                // A single selected section in the anchored experiment gets a prompt naming it;
                // otherwise the prompt uses the generic selection wording.
                if (mLastSelectedExperiment.NumberOfSelectedSections == 1)
                {
                    deleteSingleSectionOrExperiment = true;
                    singleSectionOrExperimenttName = mLastSelectedExperiment.SingleSelectedSection.Name;
                }
            }

            string caption;
            string question;
            if (deleteSingleSectionOrExperiment)
            {
                caption = String.Format(CultureInfo.CurrentCulture, ResourceHelper.GetString("DeleteSectionDialogCaption"), singleSectionOrExperimenttName);
                question = String.Format(CultureInfo.CurrentCulture, ResourceHelper.GetString("DeleteSectionDialogQuestion"), singleSectionOrExperimenttName);
            }
            else
            {
                caption = ResourceHelper.GetString("DeleteSelectionDialogCaption");
                question = ResourceHelper.GetString("DeleteSelectionDialogQuestion");
            }


            if (DocumentController.User != null)
            {
                response = DocumentController.User.NotifyOrConfirm(
                    new NotificationParameters(caption, question, ConfirmationSequence.CancelFirst, ConfirmationOption.YesNo)
                    );
            }
            if (response == ConfirmResponse.Confirmed)
            {
                DeleteActiveSectionsConfirmed();
            }
        }


        /// <summary>
        /// Reorders the model and then the view list, like MoveExperiment. The modified handler
        /// runs only on a clean document, so repeated moves log no further modification.
        /// </summary>
        public override void Move(int sourceItemIndex, int targetItemIndex)
        {
            mModelDocument.MoveExperimentSection((uint)sourceItemIndex, (uint)targetItemIndex);
            mExperimentList.Move(sourceItemIndex, targetItemIndex);
            if (!IsDirty)
            {
                SectionModifiedHandler(this, null);
            }
        }

        /// <summary>
        /// Checks section names in the selected experiment and experiment names in the model.
        /// IsSectionAlreadyExist relies on this for name clashes and ignores its section argument.
        /// </summary>
        public bool ContainsExperiment(string sectionName)
        {
            return (SelectedExperiment.ContainsSection(sectionName) || mModelDocument.ContainsExperiment(sectionName));
        }

        /// <summary>
        /// Restores focus to the anchored experiment's last section. If it has none, the experiment
        /// header itself is selected.
        /// </summary>
        public void SelectLastSelectedSection()
        {
            if (SelectedExperiment.LastSelectedSection != null)
            {
                SelectedExperiment.LastSelectedSection.SelectSection(ClickedOn.None, KeyboardKeyPressed.None, ClickCount.SingleClick);
            }
            else
            {
                SelectedExperiment.SelectSection(ClickedOn.ClearMileanderPasteTimerAndSelectSection, KeyboardKeyPressed.None, ClickCount.SingleClick);
            }
        }

        public bool IsPlateInSelectedExperiments(PlateOrCuvetteSetSection readingPlate)
        {
            foreach (var item in mSelectedExperiments)
            {
                if (item.SectionList.Contains(readingPlate))
                {
                    return true;
                }
            }

            return false;
        }

        private void DeselectAllSubSection()
        {
            foreach (ExperimentSection experiment in mExperimentList)
            {
                experiment.DeselectAllSections();
            }
        }

        /// <summary>
        /// Clears section and experiment selection everywhere except the given experiment, then
        /// makes it the anchor.
        /// </summary>
        public void DeselectOtherExperiments(ExperimentSection experimentSectionOfSelectedSection)
        {
            foreach (ExperimentSection experiment in mExperimentList)
            {
                if (experiment != experimentSectionOfSelectedSection)
                {
                    experiment.DeselectAllSections();
                    experiment.IsSelected = false;
                }
            }
            mLastSelectedExperiment = experimentSectionOfSelectedSection;
        }

        /// <summary>
        /// Resets every section's multiple-selection flag. ProcessChildSelection does this first on
        /// every click.
        /// </summary>
        private void DeselectOtherSectionsFromMultipleSelection()
        {
            foreach (ExperimentSection experiment in mExperimentList)
            {
                foreach (BaseSection section in experiment.SectionList)
                {
                    section.IsPartOfMultipleSelection = false;
                }
            }
        }

        public void ExpandOrCollapse(bool expandSection)
        {
            foreach (ExperimentSection experiment in mExperimentList)
            {
                experiment.IsExpanded = expandSection;
                foreach (ISection section in experiment.SectionList)
                {
                    section.IsExpanded = expandSection;
                }
            }
        }

        public int IndexOfExperiment(IExperimentSection experimentSection)
        {
            return mExperimentList.IndexOf(experimentSection);
        }

        /// <summary>
        /// Builds the event arguments only when someone listens.
        /// </summary>
        public void RaiseSectionSelectionChanged(ISection selectedSection, ClickedOn clickedOn, ClickCount clickCount)
        {
            if (SectionSelectionModified != null)
            {
                ClickedOnEventArgs arg = new ClickedOnEventArgs();
                arg.SelectedSection = selectedSection;
                arg.ClickedOn = clickedOn;
                arg.ClickCount = clickCount;

                SectionSelectionModified(this, arg);
            }
        }

        /// <summary>
        /// Writes tab-separated text with CRLF line ends. A summary section contributes a header
        /// row and one row per formula control, and a group section one row per column, each
        /// indented two tabs. For example: "Exp1", then
        /// "&lt;tab&gt;Summary1&lt;tab&gt;Summary/Group Column Name&lt;tab&gt;Formula", then
        /// "&lt;tab&gt;&lt;tab&gt;Mean&lt;tab&gt;=..."
        /// </summary>
        public void CopySummariesToClipboard()
        {
            StringBuilder content = new StringBuilder();

            string newLine = "\r\n";
            string tab = "\t";

            content.Append("Experiment" + tab + "Section" + newLine);

            IClipboardService clipboardService = new ClipboardService();

            foreach (ExperimentSection experiment in mExperimentList)
            {
                content.Append(experiment.Name + newLine);

                foreach (BaseSection section in experiment.SectionList)
                {
                    SummaryContainerSection summarySection = section as SummaryContainerSection;
                    if (summarySection != null)
                    {
                        content.Append(tab + section.Name + tab + "Summary/Group Column Name" + tab + "Formula" + newLine);

                        foreach (MovableControlViewModel movableControlViewModel in summarySection.NotesEditorViewModel.MovableControls)
                        {
                            MovableFormulaViewModel movableFormula = movableControlViewModel as MovableFormulaViewModel;
                            if (movableFormula != null)
                            {
                                content.Append(tab + tab + movableFormula.Name + tab + movableFormula.Formula + newLine);
                            }
                        }
                    }

                    GroupSection groupSection = section as GroupSection;
                    if (groupSection != null)
                    {
                        foreach (var groupColumn in groupSection.Columns)
                        {
                            content.Append(tab + tab + groupColumn.Name + tab + groupColumn.Formula + newLine);
                        }
                    }
                }
            }

            DataObject dataObject = new DataObject();
            string str = content.ToString();
            dataObject.SetData(str);
            clipboardService.TrySetClipboard(dataObject, false);
        }

        /// <summary>
        /// Same layout as CopySummariesToClipboard, for graph sections. A global fit lists the
        /// shared parameters and a per-plot relative-potency table; individual fits list each
        /// plot's fit and its parameters with value, error and interval.
        /// </summary>
        public void CopyGraphInfoToClipboard()
        {
            StringBuilder content = new StringBuilder();

            string newLine = "\r\n";
            string tab = "\t";

            content.Append("Experiment" + tab + "Section" + newLine);

            IClipboardService clipboardService = new ClipboardService();

            foreach (ExperimentSection experiment in mExperimentList)
            {
                content.Append(experiment.Name + newLine);

                foreach (BaseSection section in experiment.SectionList)
                {
                    GraphSection graphSection = section as GraphSection;
                    if (graphSection != null)
                    {
                        if (graphSection.IsGlobalFit)
                        {
                            content.Append(tab + section.Name + tab + "Fit Information" + newLine);
                            content.Append(tab + tab + "Global Fit - " + graphSection.SelectedCurveFit.DisplayText + newLine);
                            foreach (CurveFitParameter parameter in graphSection.GlobalCurveFitParameters)
                            {
                                content.Append(tab + tab + tab + parameter.ParameterName + tab + parameter.ParameterValue + newLine);
                            }
                            // The double negation adds the EC50 column header exactly when the
                            // selected fit is one of the two parabola models or the three- or
                            // four-parameter nonlinear models.
                            content.Append(tab + tab + "Plot" + tab + "Relative Potency" + tab + "Std Error" + (graphSection.IsGlobalRelativeConfidenceIntervalVisible ? tab + "Conf Interval" : string.Empty) + (!(graphSection.SelectedCurveFit.Option != FitModel.ParabolaForMaxResp && graphSection.SelectedCurveFit.Option != FitModel.ParabolaForMinResp && graphSection.SelectedCurveFit.Option != FitModel.NonlinearRegressionFourParameterCode && graphSection.SelectedCurveFit.Option != FitModel.NonlinearRegressionThreeParameterCode) ? tab + "EC50" : string.Empty) + newLine);
                            foreach (GraphPlotVM plot in graphSection.Plots)
                            {
                                // The confidence interval is added when the header shows it. C is
                                // added whenever it is set and not "N/A", independent of the EC50
                                // header check.
                                content.Append(tab + tab + plot.Name + tab + plot.ParameterValue + tab + plot.StandardError + (graphSection.IsGlobalRelativeConfidenceIntervalVisible ? tab + plot.ConfidenceInterval : string.Empty) + (plot.CParameter != null && !plot.CParameter.Equals("N/A") ? tab + plot.CParameter : string.Empty) + newLine);
                            }
                        }
                        else
                        {
                            content.Append(tab + section.Name + tab + "Plot" + tab + "Fit Information" + newLine);
                            foreach (GraphPlotVM plot in graphSection.Plots)
                            {
                                // Each plot's fit label is looked up by its own fit model, so
                                // plots in one individual-fit graph can show different models.
                                CurveFitOptionComboItem fitOption = graphSection.FitOptionFactory.GetOption(plot.FitModel, null);
                                content.Append(tab + tab + plot.Name + tab + "Ind Fit - " + fitOption.DisplayText + tab + "Value" + tab + "Std Error" + tab + "Conf Interval" + newLine);
                                foreach (CurveFitParameter parameter in plot.CurveFitParameters)
                                {
                                    content.Append(tab + tab + tab + parameter.ParameterName + tab + parameter.ParameterValue + tab + parameter.StandardError + tab + parameter.ConfidenceInterval + newLine);
                                }
                            }
                        }
                    }
                }
            }

            DataObject dataObject = new DataObject();
            string str = content.ToString();
            dataObject.SetData(str);
            clipboardService.TrySetClipboard(dataObject, false);
        }

        /// <summary>
        /// Listeners receive null sender and arguments. The zoom-related property changes are
        /// raised only when a ViewChanged handler exists.
        /// </summary>
        internal void RaiseViewChanged()
        {
            if (ViewChanged != null)
            {
                ViewChanged(null, null);
                OnPropertyChanged("ScaleToPercent");    //Update the scale percent value in the view options gui (dropdown)
                OnPropertyChanged("MinimumZoomScale");  //Display factor needs changes as well (scale changes - only in classic view)
            }
        }

        internal void RaiseScaleChanged()
        {
            if (ScaleChanged != null)
            {
                ScaleChanged(null, null);
            }
        }

        #region Dispose

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Teardown order matters. Closing listeners run while the experiments are still present,
        /// the owner then releases the document, and the event fields are nulled before the
        /// collections are cleared. The model reference is dropped last.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (mClosingDocumentEvent != null)
                {
                    mClosingDocumentEvent(this);
                }
                if (Owner != null)
                {
                    Owner.ReleaseDocument(this);
                }

                base.Dispose();

                ItemsModified = null;
                ExperimentListModified = null;
                SectionSelectionModified = null;

                SmpLogger.Trace(TraceEventId.ApplicationUI, "[Document.Dispose] File closed", string.Empty);

                mSelectedExperiments.Clear();
                mExperimentList.Clear();
                mLeaves.Clear();
                mExperimentList.CollectionChanged -= new NotifyCollectionChangedEventHandler(mExperimentList_CollectionChanged);
                UnsubscribeToItemsCollectionChanged();

                mLastSelectedExperiment = null;
                mModelDocument = null;
            }
        }

        #endregion Dispose

        #region Child Handlers

        /// <summary>
        /// Moves section-list handlers with the experiments: removed ones are unhooked and added
        /// ones hooked. Any list change raises ExperimentListModified, then ItemsModified.
        /// </summary>
        private void mExperimentList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (ExperimentSection experiment in e.OldItems.OfType<ExperimentSection>())
                {
                    experiment.SectionsListModified -= SectionListModifiedHandler;
                }
            }
            if (e.NewItems != null)
            {
                foreach (ExperimentSection experiment in e.NewItems.OfType<ExperimentSection>())
                {
                    experiment.SectionsListModified += SectionListModifiedHandler;
                }
            }

            ExperimentListModified?.Invoke(this, e);
            ItemsModified?.Invoke(this, null);
        }

        private void SectionListModifiedHandler(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            ItemsModified?.Invoke(this, null);
        }

        /// <summary>
        /// Handles a click on an experiment. Ctrl toggles it, Shift selects the contiguous range
        /// from the anchor, and a plain click selects only it. Section-level selection inside every
        /// experiment is then cleared and listeners are told.
        /// </summary>
        public void ProcessChildSelection(ISection selectedSection, ClickedOn clickedOn, KeyboardKeyPressed keyPressed, ClickCount clickCount)
        {
            DeselectOtherSectionsFromMultipleSelection();

            ExperimentSection selectedExperiment = selectedSection as ExperimentSection;

            switch (keyPressed)
            {
                // Ctrl-clicking a selected experiment deselects it only when more than one is
                // selected, so the last selected experiment cannot be toggled off.
                case KeyboardKeyPressed.Ctrl:
                    if (selectedSection.IsSelected && IsMoreThanOneExperimentSelected)
                    {
                        selectedSection.IsSelected = false;
                    }
                    else
                    {
                        selectedSection.IsSelected = true;
                    }
                    mLastSelectedExperiment = selectedExperiment;
                    break;
                // Selects the inclusive range between the anchor and the clicked experiment and
                // clears all others. With the anchor at 1 and a click at 3, positions 1 to 3 end
                // selected and 0 and 4 onward cleared; the anchor does not move.
                case KeyboardKeyPressed.Shift:
                    {
                        int selectedIndex = mExperimentList.IndexOf(selectedExperiment);
                        int lastSelectedIndex = mExperimentList.IndexOf(mLastSelectedExperiment);
                        int firstIndex = Math.Min(lastSelectedIndex, selectedIndex);
                        int lastIndex = Math.Max(lastSelectedIndex, selectedIndex);

                        for (int i = 0; i < firstIndex; i++)
                        {
                            mExperimentList[i].IsSelected = false;
                        }
                        for (int i = firstIndex; i <= lastIndex; i++)
                        {
                            mExperimentList[i].IsSelected = true;
                        }
                        for (int i = lastIndex + 1; i < mExperimentList.Count; i++)
                        {
                            mExperimentList[i].IsSelected = false;
                        }
                    }
                    break;
                case KeyboardKeyPressed.None:
                    DeselectOtherExperiments(selectedExperiment);
                    selectedSection.IsSelected = true;
                    mLastSelectedExperiment = selectedExperiment;
                    break;
            }

            DeselectAllSubSection();
            RaiseSectionSelectionChanged(selectedSection, clickedOn, clickCount);
        }

        /// <summary>
        /// Mirrors an experiment's IsSelected into mSelectedExperiments. Add checks first, so a
        /// repeat notification never duplicates an entry.
        /// </summary>
        public void ChildSectionSelectionHandler(object sender, EventArgs e)
        {
            ExperimentSection experiment = sender as ExperimentSection;
            if (experiment.IsSelected)
            {
                if (!mSelectedExperiments.Contains(experiment))
                {
                    mSelectedExperiments.Add(experiment);
                }
            }
            else
            {
                mSelectedExperiments.Remove(experiment);
            }
        }

        /// <summary>
        /// Always clears the dirty flag. Statement and print lock flags are re-read only when this
        /// document is the one the GxP plugin has selected.
        /// </summary>
        public void SectionResetModifiedHandler(object sender, EventArgs e)
        {
            mIsDirty = false;

            ISoftMaxProGxP gxpPlugin = PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin);
            if (GetAuditId() == gxpPlugin.SelectedAuditKey)
            {
                IsStatementLocked = gxpPlugin.IsStatementLocked();
                IsStatementPrintLocked = gxpPlugin.IsStatementPrintLocked();
                IsAuditTrailPrintLocked = gxpPlugin.IsAuditTrailPrintLocked();
            }
        }

        /// <summary>
        /// Marks the document dirty when the plugin has no selected document, or when this document
        /// is the selected one; in the latter case the lock flags are refreshed too. ItemsModified
        /// fires in every case.
        /// </summary>
        public void SectionModifiedHandler(object sender, EventArgs e)
        {
            ISoftMaxProGxP gxpPlugin = PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin);
            if (string.IsNullOrEmpty(gxpPlugin.SelectedAuditKey))
                mIsDirty = true;

            if (GetAuditId() == gxpPlugin.SelectedAuditKey)
            {
                mIsDirty = true;
                IsStatementLocked = gxpPlugin.IsStatementLocked();
                IsStatementPrintLocked = gxpPlugin.IsStatementPrintLocked();
                IsAuditTrailPrintLocked = gxpPlugin.IsAuditTrailPrintLocked();
            }

            ItemsModified(this, null);
        }

        /// <summary>
        /// Acts only for the document the plugin has selected: it records the signed state, pushes
        /// regulated data for the key, then saves without save-as.
        /// </summary>
        public void GxPStatementSignedHandler(object sender, EventArgs e)
        {
            ISoftMaxProGxP gxpPlugin = PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin);
            if (GetAuditId() == gxpPlugin.SelectedAuditKey)
            {
                IsDocumentSigned = gxpPlugin.IsDocumentSigned();
                DocumentController.PushRegulatedData(Key);
                DocumentController.SaveDocument(this, false);
            }
        }

        #endregion Child Handlers

        #region Document Signing

        /// <summary>
        /// The audit id is created lazily, so the first call fixes DocumentGuid for this instance
        /// unless it was already set.
        /// </summary>
        public string GetAuditId()
        {
            if (mDocumentGuid == Guid.Empty) mDocumentGuid = Guid.NewGuid();

            return mDocumentGuid.ToString();
        }

        /// <summary>
        /// Does nothing unless statements exist and the document is marked signed. Each signed
        /// statement gets an audit entry and is then removed from the list.
        /// </summary>
        public void RemoveSignedStatements()
        {
            if (Statements == null)
                return;

            if (IsDocumentSigned == false)
                return;

            // remove signed statements
            foreach (var statement in Statements)
                if (statement.IsSigned == true)
                    AuditLog.Audit(new RemoveSignedStatementAuditMessage(this, statement));

            Statements = (from x in Statements where x.IsSigned == false select x).ToList();
            IsDocumentSigned = false;

            //Show statement button and create protocol menu.
            DocumentController.RefreshGxPInfo(this);
            Notify();
        }

        /// <summary>
        /// Unlike RemoveSignedStatements, this keeps every statement and only wipes signature
        /// fields and notes on the signed ones. One audit entry covers the whole reset.
        /// </summary>
        public void RemoveSignatures()
        {
            if (Statements == null)
                return;

            if (IsDocumentSigned == false)
                return;

            IsDocumentSigned = false;

            AuditLog.Audit(new RemoveSignaturesAuditMessage(this));

            // reset signatures
            Collection<ISoftMaxProStatement> statementList = new Collection<ISoftMaxProStatement>();
            foreach (var statement in Statements)
            {
                // only signed statements
                if (statement.IsSigned == true)
                {
                    statement.IsSigned = false;
                    statement.SignatureTimeStamp = String.Empty;
                    statement.SignatureUserId = String.Empty;
                    statement.SignatureUserName = String.Empty;
                    statement.SignatureUserGuid = Guid.Empty;
                    statement.Note = String.Empty;
                }
                statementList.Add(statement);
            }
            Statements = statementList;

            //Show statement button and create protocol menu.
            DocumentController.RefreshGxPInfo(this);
            Notify();
        }

        #endregion Document Signing

        public bool IsSectionAlreadyExist(ISection section, string name)
        {
            return ContainsExperiment(name);
        }

        public override void SubscribeToItemsCollectionChanged()
        {
            mExperimentList.CollectionChanged += ItemsCollectionChanged;
        }

        public override void UnsubscribeToItemsCollectionChanged()
        {
            mExperimentList.CollectionChanged -= ItemsCollectionChanged;
        }

        /// <summary>
        /// Returns the experiment after the given one, or null at the end. An experiment not in the
        /// list gives index -1 and so returns the first experiment.
        /// </summary>
        internal IExperimentSection GetNextExperiment(IExperimentSection currentExperiment)
        {
            int i = IndexOfExperiment(currentExperiment);
            if (i + 1 < ExperimentList.Count)
            {
                IExperimentSection nextExp = ExperimentList[i + 1];
                if (nextExp != null)
                {
                    return nextExp;
                }
            }
            return null;
        }

        public void CheckCalculationChanged()
        {
            foreach (ExperimentSection experimentSection in ExperimentList)
            {
                foreach (BaseSection section in experimentSection.SectionList)
                {
                    section.CheckCalculationChanged();
                }
            }

        }

        public void VerifyGraphAxisSources()
        {
            foreach (ExperimentSection experiment in mExperimentList)
            {
                foreach (BaseSection section in experiment.SectionList)
                {
                    GraphSection graphSection = section as GraphSection;
                    if (graphSection != null)
                    {
                        graphSection.VerifyAndResetPlotSources();
                    }
                }
            }
        }


        #region Plate Wizard
        public bool IsMarkedToShowWizard { get; set; }

        /// <summary>
        /// Clears the marker first, then opens the wizard on the first plate section of the first
        /// experiment that has one. Nothing happens when no plate section exists or the plate has
        /// no UI yet.
        /// </summary>
        public void OpenWizardToSetupFirstPlate()
        {
            IsMarkedToShowWizard = false;

            IExperimentSection plateExperiment = ExperimentList.FirstOrDefault(experiment => experiment.SectionList.Any(section => section is PlateSection));
            if (plateExperiment != null)
            {
                ISection plateSectionItem = plateExperiment.SectionList.First(section => section is PlateSection);
                PlateSection plateSection = plateSectionItem as PlateSection;
                plateSection.IsShowWizard = true;

                plateSectionItem.SelectSection(ClickedOn.ClearMileanderPasteTimerAndSelectSection, KeyboardKeyPressed.None, ClickCount.SingleClick);

                if (plateSection.PlateOrCuvetteSetUI != null)
                {
                    plateSection.PlateOrCuvetteSetUI.OpenPlateWizard();

                }
            }
        }
        #endregion Plate Wizard

        /// <summary>
        /// Equivalent to !IsUntitled: both read the linked data file name.
        /// </summary>
        public bool IsSaved
        {
            get
            {
                return !string.IsNullOrEmpty(DataFileName);
            }
        }

        public ITagList TagList { get; set; }

        private String mDataFileName;
        public string DataFileName
        {
            get
            {
                return mDataFileName;
            }
            set
            {
                mDataFileName = value;
            }
        }

        public Guid DocumentGuid
        {
            get
            {
                return mDocumentGuid;
            }
            set
            {
                mDocumentGuid = value;
            }
        }

        private DocumentStatus mDocumentState;
        /// <summary>
        /// Setting the current state again is ignored; a real change calls Notify so the status
        /// bindings refresh.
        /// </summary>
        public DocumentStatus DocumentState
        {
            get => mDocumentState;
            set
            {
                if (value == mDocumentState)
                    return;

                mDocumentState = value;
                Notify();
            }
        }

        #region AutoExport Settings

        /// <summary>
        /// Edits happen on a clone. The live settings change only through
        /// CommitEditedAutoExportSettings, and IsDialogClose starts null for the dialog.
        /// </summary>
        public AutoSaveViewModel EditAutoExportSettings()
        {
            AutoSaveViewModel editingAutoExportViewModel = AutoExportViewModel.Clone() as AutoSaveViewModel;
            editingAutoExportViewModel.IsDialogClose = null;
            return editingAutoExportViewModel;
        }

        /// <summary>
        /// Directory and file checks run only when export after read is on. An edit equal to the
        /// live settings is dropped without audit or dirty marking.
        /// </summary>
        public void CommitEditedAutoExportSettings(AutoSaveViewModel editingAutoExportViewModel)
        {
            if (editingAutoExportViewModel.IsSaveDataAfterReadChecked)
            {
                if (editingAutoExportViewModel.CheckAllAutoSaveDirectories(true))
                    editingAutoExportViewModel.CheckAllAutoSaveFiles(true);
            }

            if (AutoExportViewModel.Equals(editingAutoExportViewModel))
                return;

            // Audits each location removed and each one added. With old {A, B} and new {B, C}, A
            // is logged as removed and C as added, so count is 2.
            int count = 0;
            foreach (var location in AutoExportViewModel.AutoSaveLocationsSettings)
                if (!editingAutoExportViewModel.AutoSaveLocationsSettings.Contains(location))
                {
                    AuditLog.Audit(new AutoExportSettingsEditedAuditMessage(this, location, AutoExportViewModel.IsSaveDataAfterReadChecked, false));
                    count++;
                }
            foreach (var location in editingAutoExportViewModel.AutoSaveLocationsSettings)
                if (!AutoExportViewModel.AutoSaveLocationsSettings.Contains(location))
                {
                    AuditLog.Audit(new AutoExportSettingsEditedAuditMessage(this, location, editingAutoExportViewModel.IsSaveDataAfterReadChecked, true));
                    count++;
                }

            // When the locations did not change, for instance only the after-read flag flipped,
            // one entry with no location records the edit.
            if (count == 0)
                AuditLog.Audit(new AutoExportSettingsEditedAuditMessage(this, null, editingAutoExportViewModel.IsSaveDataAfterReadChecked, true));

            AutoExportViewModel = editingAutoExportViewModel;
            SectionModifiedHandler(this, null);
        }

        public AutoSaveViewModel EditAutoSaveSettings()
        {
            AutoSaveViewModel editingAutoSaveViewModel = AutoSaveViewModel.Clone() as AutoSaveViewModel;
            editingAutoSaveViewModel.IsDialogClose = null;
            return editingAutoSaveViewModel;
        }

        /// <summary>
        /// Same clone-and-commit flow as auto-export, but a single audit entry with the new
        /// location covers any change.
        /// </summary>
        public void CommitEditedAutoSaveSettings(AutoSaveViewModel editingAutoSaveViewModel)
        {
            if (editingAutoSaveViewModel.IsSaveDataAfterReadChecked)
            {
                if (editingAutoSaveViewModel.CheckAllAutoSaveDirectories(true))
                    editingAutoSaveViewModel.CheckAllAutoSaveFiles(true);
            }

            if (AutoSaveViewModel.Equals(editingAutoSaveViewModel))
                return;

            AuditLog.Audit(new AutoSaveSettingsEditedAuditMessage(this, editingAutoSaveViewModel.GetAutoSaveLocation(), editingAutoSaveViewModel.IsSaveDataAfterReadChecked)
                );

            AutoSaveViewModel = editingAutoSaveViewModel;
            SectionModifiedHandler(this, null);
        }

        /// <summary>
        /// Equal options are ignored. When the document is locked or not editable, the dirty mark
        /// the handler just set is undone and no audit is written.
        /// </summary>
        public void CommitEditedPrintOptions(CustomizableHeaderAndFooterViewModel editingPrintOptions)
        {
            if (CustomizableHeaderAndFooterViewModel.Equals(editingPrintOptions))
                return;

            CustomizableHeaderAndFooterViewModel = editingPrintOptions;
            SectionModifiedHandler(this, null);
            if (IsLocked || !DocumentState.IsEditable()) IsDirty = false;
            else AuditLog.Audit(new PrintOptionsEditedAuditMessage(this, editingPrintOptions));
        }

        //#9147610 Document needs to have a separate AutoSave showing al possible files
        private void AutoSavePlateData(IEnumerable<AutoSaveSettingsForLocation> exportList, PlateOrCuvetteSetSection plateToSave = null)
        {
            // With more than one location, one combined audit entry lists every target's extension
            // and resolved name. With exactly one, the entry is written inside the loop, and only
            // when a user interface exists.
            if (exportList.Count() > 1)
            {
                var messageFileParameters = exportList.Select(location => location.GetFileSelection()).Select(selection => new AutoSaveAuditMessageFileParameter(Path.GetExtension(selection.FileName), selection.ResolvedFileName)).ToList();
                AuditLog.Audit(new PlateSectionAutoSaveOccuredAuditMessage(this, messageFileParameters));
            }

            foreach (var location in exportList)
            {
                // Locations without a file name are skipped. The original-file label falls back to
                // the document's own resolved name when the location's selection has no file name.
                if (string.IsNullOrEmpty(location.FileName))
                    continue;

                FileSelection currentDocumentStorageInfo = location.GetFileSelection();

                string autoSaveOriginalFile = DocumentStorageInfo.ResolvedFileName;
                if (!string.IsNullOrEmpty(currentDocumentStorageInfo.FileName))
                    autoSaveOriginalFile = currentDocumentStorageInfo.ResolvedFileName;

                // An inaccessible directory is audited as an export error and skipped; the
                // remaining locations still run.
                if (!AutoExportViewModel.CheckAutoSaveDirectory(location.FileLocation, true, false))
                {
                    AuditLog.Audit(new AutoExportErrorAuditMessage(this, autoSaveOriginalFile, ResourceHelper.GetString("InsufficientPermissionForAutoExportLocation")));

                    continue;
                }

                string fileExtension = Path.GetExtension(currentDocumentStorageInfo.FileName);
                // The user is told before each export and gets a Completed notice after it. Both
                // are skipped without a user interface.
                if (DocumentController.User != null)
                {
                    if (exportList.Count() == 1)
                        AuditLog.Audit(new PlateSectionAutoSaveOccuredAuditMessage(this, new AutoSaveAuditMessageFileParameter(fileExtension, currentDocumentStorageInfo.FileName)));


                    NotificationParameters daParamerter = new NotificationParameters(ConfirmationOption.Ok, ResourceHelper.GetString("AutoExportMessage") + currentDocumentStorageInfo.ResolvedFileName);
                    daParamerter.MessageKey = "AutoExportTitle";
                    DocumentController.User.NotifyOrConfirm(daParamerter);
                }

                // Clearing the first-save flag after writing lets later exports of this document
                // treat the location as already used.
                AutoSavePlateDataToOneLocation(currentDocumentStorageInfo, location, plateToSave);
                location.IsFirstAutoSaveForDocumentInstance = false;

                if (DocumentController.User != null)
                {
                    DocumentController.User.NotifyOrConfirm(new NotificationParameters(ConfirmationOption.Completed, currentDocumentStorageInfo.FileName));
                }
            }
        }

        private void AutoSavePlateDataToOneLocation(FileSelection fileSelection, AutoSaveSettingsForLocation autoSaveSettingsForLocation, PlateOrCuvetteSetSection plateToSave)
        {
            // A document target writes the whole document, a PDF target prints the sections that
            // hold data, and any other format exports only the plate just read, if it is a
            // PlateSection.
            switch (fileSelection.FileType)
            {
                case SMPFileType.Document:
                    AutoSavePlateDataToSda(fileSelection, autoSaveSettingsForLocation.IsCreateNewFileSelected);
                    break;
                case SMPFileType.PDF:
                    // Select the document with the plate sections to be printed and auto-saved.
                    DocumentController.SelectDocument(Key);
                    // Use the parameters of the print options to print the plate sections that contain data.
                    AutoSavePlateDataToPDF(fileSelection);
                    break;
                default:
                    PlateSection section = plateToSave as PlateSection;
                    if (section != null)
                        ExportPlateData(fileSelection, autoSaveSettingsForLocation, section);
                    break;
            }
        }

        private void AutoSavePlateDataToPDF(FileSelection fileSelection)
        {
            // Print and export to PDF
            DocumentController.PrintToPDF((PrintRequestType.SelectedSectionsWithData), fileSelection.FileName);
        }

        /// <summary>
        /// CreateNew makes the write fail when the file already exists. AutoSaveFile catches the
        /// resulting IOException and shows the write-permission message; OpenOrCreate writes into
        /// an existing file.
        /// </summary>
        private void AutoSavePlateDataToSda(FileSelection fileSelection, bool isCreateNewFileSelected)
        {
            FileIOPermission permission = new FileIOPermission(PermissionState.Unrestricted);
            permission.SetPathList(FileIOPermissionAccess.Write, fileSelection.FolderName);

            if (LockObject == null)
            {
                mLockObject = new object();
            }

            System.IO.FileMode fileMode;
            if (isCreateNewFileSelected)
            {
                fileMode = System.IO.FileMode.CreateNew;
            }
            else
            {
                fileMode = System.IO.FileMode.OpenOrCreate;
            }

            lock (LockObject)
            {
                this.AutoSaveFile(fileSelection, fileMode);
            }
        }

        /// <summary>
        /// Temporarily gives the document the export file's identity so the serializer writes it
        /// under that name. The finally block restores the data file name, display name, dirty flag
        /// and original name, so the running document stays bound to its own file.
        /// </summary>
        private void AutoSaveFile(FileSelection fileSelection, FileMode fileMode)
        {
            //This is "Save As" but Ideally should be supplemental encapsulation from the running document as this is misleading since we dont want to change the running document here.
            string dataFileName = DataFileName;
            string keyDisplayName = Key.DisplayName;
            bool isDirty = IsDirty;
            string originalFileName = OriginalFileName;

            try
            {
                // Writes the backing field directly so IsSaved reflects the export target only
                // during serialization.
                mDataFileName = fileSelection.FileName;
                Key.DisplayName = Path.GetFileNameWithoutExtension(fileSelection.FileName);
                IsDirty = false;
                OriginalFileName = fileSelection.FileName;

                FileStream stream = new FileStream(fileSelection.FileName, fileMode, FileAccess.Write);
                DocumentController.SMPSerializer.SerializeDocument(this, fileSelection, stream);
                stream.Close();
                AuditLog.Audit(new DocumentExportAuditMessage(this, fileSelection.ResolvedFileName));
            }
            catch (UnauthorizedAccessException)
            {
                DisplayErrorMessage("InsufficientPermissionToWrite");
            }
            catch (System.AccessViolationException)
            {
                DisplayErrorMessage("InsufficientPermissionToWrite");
            }
            catch (IOException)
            {
                //Attempt to open file already in use!
                DisplayErrorMessage("InsufficientPermissionToWrite");
            }
            finally
            {
                // Restoration runs even after a caught failure, so a failed export never leaves
                // the document renamed.
                mDataFileName = dataFileName;
                Key.DisplayName = keyDisplayName;
                IsDirty = isDirty;
                OriginalFileName = originalFileName;
            }
        }

        /// <summary>
        /// Exports just one plate. It copies the plate into a serializable section, parses the
        /// export option from the location's stored text, and picks XML5 or the mapped file type,
        /// overwriting the selection's type.
        /// </summary>
        private void ExportPlateData(FileSelection fileSelection, AutoSaveSettingsForLocation autoSaveSettingsForLocation, PlateSection plateToSave)
        {
            SerializablePlateSectionData data = new SerializablePlateSectionData();
            SerializablePlateSection serializablePlateSection = new SerializablePlateSection(data);
            serializablePlateSection.CopyToSerializableProperties(plateToSave, SMPFileType.Document, true);

            ExportOption exportFormat = (ExportOption)Enum.Parse(typeof(ExportOption), autoSaveSettingsForLocation.ExportDataFormat);
            fileSelection.FileType = autoSaveSettingsForLocation.IsXMLFormat5Selected ? SMPFileType.XML5 : DocumentController.GetSMPFiletype(autoSaveSettingsForLocation.FileFormat);

            DocumentController.SMPSerializer.ExportData(new Collection<SerializableBaseSectionData> { data }, fileSelection.FileType, fileSelection.FileName, fileSelection.FileName, exportFormat, autoSaveSettingsForLocation.IsAppendToFileSelected, null, autoSaveSettingsForLocation.IsSignXMLSelected);

            AuditLog.Audit(new DocumentExportAuditMessage(this, fileSelection.ResolvedFileName));
        }

        public void OnPlateReadCompleted(PlateSection readingPlate)
        {
            OnPlateReadCompleted((PlateOrCuvetteSetSection)readingPlate);
        }

        /// <summary>
        /// After a read the new-data flag is set if the plate has data, GxP mode saves immediately,
        /// and every non-PDF export location receives this plate. PDF targets wait for OnClose.
        /// </summary>
        public void OnPlateReadCompleted(PlateOrCuvetteSetSection readingPlate)
        {
            if (readingPlate.HasData) HasNewData = true;

            if (PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).HasGxPMenu)
                Save(GetSaveDocumentFileInfo(false), false);

            if (AutoExportViewModel.IsSaveDataAfterReadChecked)
            {
                AutoExportViewModel.SyncAutoSaveWithCurrentDocument();

                // Matches on the location's file format text containing the PDF extension.
                var exportList = AutoExportViewModel.AutoSaveLocationsSettings.Where(location => (!location.FileFormat.Contains(Resources.PdfFileExtension)));
                AutoSavePlateData(exportList, readingPlate);
            }
        }

        /// <summary>
        /// Runs the PDF exports deferred by OnPlateReadCompleted, only when data was read and
        /// export after read is on. A dirty document gets a notice instead and exports nothing.
        /// </summary>
        public void OnClose()
        {
            if (HasNewData && AutoExportViewModel.IsSaveDataAfterReadChecked)
            {
                if (IsDirty)
                {
                    NotificationParameters daParamerter = new NotificationParameters(ConfirmationOption.None);
                    daParamerter.MessageKey = "DirtyDocumentNoAutoExportOnClose";
                    DocumentController.User.NotifyOrConfirm(daParamerter);
                }
                else
                {
                    AutoExportViewModel.SyncAutoSaveWithCurrentDocument();

                    var exportList = AutoExportViewModel.AutoSaveLocationsSettings.Where(location => (location.FileFormat.Contains(Resources.PdfFileExtension)));
                    AutoSavePlateData(exportList);
                }
            }
        }

        public bool HasPlateWithBigData()
        {
            foreach (IExperimentSection experiment in mExperimentList)
            {
                foreach (ISection s in experiment.SectionList)
                {
                    PlateSection plateSection = s as PlateSection;
                    if (plateSection != null && plateSection.HasBigExternalData())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The copy name is derived from the current names before the experiment is added.
        /// AddNewExperimentSection copies the selected experiment, and the duplicate and its plate
        /// templates are audited.
        /// </summary>
        public void DuplicateExperiment()
        {
            Collection<string> copyNames = new Collection<string>();

            foreach (var item in mExperimentList)
            {
                copyNames.Add(item.Name);
            }

            var newName = CopyName.GetCopyOfItemInList(SelectedExperiment.Name, copyNames);

            IExperimentSection expSectionToCopy;
            IExperimentSection newExperimentSection = AddNewExperimentSection(out expSectionToCopy);
            newExperimentSection.Name = newName;

            if (expSectionToCopy != null)
            {
                AuditLog.Audit(new ExperimentDuplicatedAuditMessage(this, expSectionToCopy, newExperimentSection));
            }

            UpdatePlateTemplateChangedAuditTrail(newExperimentSection);
        }

        public ObservableCollection<ExplicitFunctionDescriptor> GetExplicitFunctionDescriptors()
        {
            return mModelDocument.GetExplicitFunctionDescriptors();
        }

        /// <summary>
        /// Each kind is pushed to the model and collects old-to-new renames in one map. Only when
        /// some kind changed are the curve-fit formula items rebuilt from all three lists, sorted,
        /// renamed in graph sections and the document marked dirty.
        /// </summary>
        public void SetFunctionDescriptors(ObservableCollection<ExplicitFunctionDescriptor> explicitDescriptors,
                                           ObservableCollection<FunctionDescriptor> implicitDescriptors,
                                           ObservableCollection<DifferentialFunctionDescriptor> differentialDescriptors)
        {
            Dictionary<string, string> oldNewNameMap = new Dictionary<string, string>();
            bool explicitChanged = SetExplicitFunctionDescriptors(explicitDescriptors, oldNewNameMap);
            bool implicitChanged = SetImplicitFunctionDescriptors(implicitDescriptors, oldNewNameMap);
            bool differentialChanged = SetDifferentialFunctionDescriptors(differentialDescriptors, oldNewNameMap);

            if (explicitChanged || implicitChanged || differentialChanged)
            {
                CurveFitOptionFactory.ClearFormulaFunctionItems();
                foreach (var descriptor in explicitDescriptors) CurveFitOptionFactory.AddFormulaFunctionItem(descriptor.Name);
                foreach (var descriptor in implicitDescriptors) CurveFitOptionFactory.AddFormulaFunctionItem(descriptor.Name);
                foreach (var descriptor in differentialDescriptors) CurveFitOptionFactory.AddFormulaFunctionItem(descriptor.Name);
                CurveFitOptionFactory.SortFormulaFunctionItems();
                UpdateCustomCurveFits(oldNewNameMap);
                IsDirty = true;
            }
        }

        private bool SetExplicitFunctionDescriptors(ObservableCollection<ExplicitFunctionDescriptor> descriptors,
                                                    Dictionary<string, string> nameMap)
        {
            ulong numExplicitDescriptors = mModelDocument.GetNumExplicitFunctionDescriptors();
            Dictionary<string, string> nameUpdates = mModelDocument.SetExplicitFunctionDescriptors(descriptors);
            foreach (var nameUpdate in nameUpdates) nameMap.Add(nameUpdate.Key, nameUpdate.Value);
            // Counts as changed when the model now holds more descriptors than before or reported
            // renames. A removal with no renames returns false.
            return (mModelDocument.GetNumExplicitFunctionDescriptors() > numExplicitDescriptors) || (nameUpdates.Count > 0);
        }

        /// <summary>
        /// The curve-fit item is added before the model call, whatever the model returns.
        /// </summary>
        public bool AddExplicitFunctionDescriptor(ExplicitFunctionDescriptor descriptor)
        {
            CurveFitOptionFactory.AddFormulaFunctionItem(descriptor.Name);
            return mModelDocument.AddExplicitFunctionDescriptor(descriptor);
        }

        public ObservableCollection<FunctionDescriptor> GetImplicitFunctionDescriptors()
        {
            return mModelDocument.GetImplicitFunctionDescriptors();
        }

        private bool SetImplicitFunctionDescriptors(ObservableCollection<FunctionDescriptor> descriptors,
                                                    Dictionary<string, string> nameMap)
        {
            ulong numImplicitDescriptors = mModelDocument.GetNumImplicitFunctionDescriptors();
            Dictionary<string, string> nameUpdates = mModelDocument.SetImplicitFunctionDescriptors(descriptors);
            foreach (var nameUpdate in nameUpdates) nameMap.Add(nameUpdate.Key, nameUpdate.Value);
            return (mModelDocument.GetNumImplicitFunctionDescriptors() > numImplicitDescriptors) || (nameUpdates.Count > 0);
        }

        public bool AddImplicitFunctionDescriptor(FunctionDescriptor descriptor)
        {
            CurveFitOptionFactory.AddFormulaFunctionItem(descriptor.Name);
            return mModelDocument.AddImplicitFunctionDescriptor(descriptor);
        }

        public bool AddDifferentialFunctionDescriptor(DifferentialFunctionDescriptor descriptor)
        {
            CurveFitOptionFactory.AddFormulaFunctionItem(descriptor.Name);
            return mModelDocument.AddDifferentialFunctionDescriptor(descriptor);
        }

        public ObservableCollection<DifferentialFunctionDescriptor> GetDifferentialFunctionDescriptors()
        {
            return mModelDocument.GetDifferentialFunctionDescriptors();
        }

        private bool SetDifferentialFunctionDescriptors(ObservableCollection<DifferentialFunctionDescriptor> descriptors,
                                                        Dictionary<string, string> nameMap)
        {
            ulong numDifferentialDescriptors = mModelDocument.GetNumDifferentialFunctionDescriptors();
            Dictionary<string, string> nameUpdates = mModelDocument.SetDifferentialFunctionDescriptors(descriptors);
            foreach (var nameUpdate in nameUpdates) nameMap.Add(nameUpdate.Key, nameUpdate.Value);
            return (mModelDocument.GetNumDifferentialFunctionDescriptors() > numDifferentialDescriptors) || (nameUpdates.Count > 0);
        }

        /// <summary>
        /// Passes the rename map to every graph section so custom fits that refer to renamed
        /// functions follow the new names.
        /// </summary>
        private void UpdateCustomCurveFits(Dictionary<string, string> oldNewNameMap)
        {
            foreach (ExperimentSection experiment in mExperimentList)
            {
                foreach (BaseSection section in experiment.SectionList)
                {
                    GraphSection graphSection = section as GraphSection;
                    if (graphSection != null) graphSection.UpdateCustomCurveFits(oldNewNameMap);
                }
            }
        }

        #endregion AutoExport Settings

        #region IPublicPrintableDocument

        private CustomizableHeaderAndFooterViewModel mCustomizableHeaderAndFooterViewModel;

        public CustomizableHeaderAndFooterViewModel CustomizableHeaderAndFooterViewModel
        {
            get
            {
                return mCustomizableHeaderAndFooterViewModel;
            }
            set
            {
                mCustomizableHeaderAndFooterViewModel = value;
            }
        }

        public bool IsStatementLocked { get; set; }
        public bool IsStatementPrintLocked { get; set; }
        public bool IsAuditTrailPrintLocked { get; set; }

        #endregion IPublicPrintableDocument

        #region ICopyPasteTarget

        public bool IsCopyEnabled()
        {
            if (SelectedExperiment != null)
            {
                return SelectedExperiment.IsCopyEnabled();
            }
            return false;
        }

        public bool IsPasteEnabled()
        {
            if (SelectedExperiment != null)
            {
                return SelectedExperiment.IsPasteEnabled();
            }
            return false;
        }

        /// <summary>
        /// Throws NotSupportedException when copying is not available. Callers are expected to
        /// check IsCopyEnabled first; Paste works the same way with IsPasteEnabled.
        /// </summary>
        public void Copy()
        {
            if (!IsCopyEnabled())
            {
                throw new NotSupportedException(Properties.Resources.CopyNotAvailableExceptionMessage);
            }
            SelectedExperiment.Copy();
        }

        public bool Paste()
        {
            if (!IsPasteEnabled())
            {
                throw new NotSupportedException(Properties.Resources.PasteNotAvailableExceptionMessage);
            }
            return SelectedExperiment.Paste();
        }

        #endregion CopyPaste

        /// <summary>
        /// Created on first access and kept for the document's lifetime. The function-descriptor
        /// methods add items to this same instance.
        /// </summary>
        public ICurveFitOptionFactory CurveFitOptionFactory
        {
            get
            {
                if (mCurveFitOptionFactory == null)
                    mCurveFitOptionFactory = new CurveFitOptionFactory();
                return mCurveFitOptionFactory;
            }
        }
        private ICurveFitOptionFactory mCurveFitOptionFactory = null;

        /// <summary>
        /// Returns an empty string once Dispose has dropped the model document.
        /// </summary>
        public string GetGraphVizRepresentation()
        {
            return mModelDocument != null ? mModelDocument.GetGraphVizRepresentation() : string.Empty;
        }

        protected virtual void OnNameChanged()
        {
            NameChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
