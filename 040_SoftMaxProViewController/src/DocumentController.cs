using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using DocumentModelWrapper;
using LegacyDataFileConverter;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.DeviceDetection;
using GALRARIX.DeviceInterface;
using GALRARIX.ExceptionLogging;
using GALRARIX.PlateControl;
using GALRARIX.PlateMap.ViewModel;
using GALRARIX.PluginManager;
using GALRARIX.Printing;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.SoftMaxProGxPInterface;
using GALRARIX.Utilities;
using SoftMaxPro.AuditTrail;
using SoftMaxPro.Constants;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.DynamicHelp;
using SoftMaxPro.Enums;
using SoftMaxPro.ImportFeature.Interfaces;
using SoftMaxPro.Logger;
using SoftMaxPro.ReaderFramework;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Reduction;
using SoftMaxPro.Services;
using SoftMaxPro.Services.Notification;
using SoftMaxPro.UserConfig.Interfaces;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController.AuditTrail.Messages;
using SoftMaxPro.ViewController.OptionsModel;
using SoftMaxPro.ViewController.Properties;
using SoftMaxPro.ViewController.Services;
using SoftMaxPro.ViewController.ViewModel;
using SoftMaxPro.ViewController.ViewModel.Licensing;
using System.Windows.Input;
using SoftMaxPro.DocumentExtensions;
using FileSelection = SoftMaxPro.DocumentExtensions.FileSelection;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Standard basic controller containing all of the core utility functions.
    /// This class controls actions such as Open Save Close Print and Read Plate for any Document.
    /// In addition this contains the Builder for all of the Log Generators and manages any external setting parameters.
    /// </summary>
    public class DocumentController : NotifyPropertyChanged, IDocumentController
    {
        #region Events

        /// <summary>
        /// This method is used to possibly restore the correct assemblies at startup.
        /// Some users have run into issues where certain assembles where being loaded instead of the ones included in the installer due to the bin folder being in the PATH.  
        /// This method is used to force the reload.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private static Assembly CurrentDomainAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // The match is on the full name, including version and public key token. A different
            // version already loaded does not satisfy the request.
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(it => it.FullName == args.Name);
        }

        /// <summary>
        /// This event is called when a new document is created.  The document can then be accessed and have sections added.
        /// </summary>
        public event EventHandler<NewDocumentEventArgs> NewDocumentCreated = null;

        /// <summary>
        /// this event is called when the document selected by the user changes.
        /// </summary>
        public event EventHandler<DocumentSelectedEventArgs> DocumentSelectionChanged = null;

        /// <summary>
        /// This event is raised when the application automation state changes.
        /// </summary>
        public event EventHandler<ApplicationAutomationStateChangedEventArgs> ApplicationStatusChanged = (a, d) => {};

        #endregion
        private ISection mCurrentSectionBeingRead = null;

        private readonly object _readDeleteLock = new object();
        private readonly object _autoSaveLock = new object();

        #region Member Variables

        private const string constUntitledDocName = "Untitled";

        /// <summary>
        /// this list is used to maintain all of the Document Objects.
        /// </summary>
        private DocumentModelWrapper.DocumentManager mModelDocumentManager;

        /// <summary>
        /// this list is used to maintain all of the Document Objects.
        /// </summary>
        private Dictionary<DocumentKey, Document> mDocumentList;

        /// <summary>
        /// The currently selected document by the User.
        /// </summary>
        private Document mSelectedDocument;

        /// <summary>
        /// an automatically incremental index used for newly created Documents to keep them in original order.
        /// </summary>
        private int mCurrentOrderIndex = 0;

        /// <summary>
        /// this controller helps validate whether a command is allowed to be run in the current context
        /// </summary>
        private SmpCommandController mCommandController;

        /// <summary>
        /// this controller helps handle the read operation
        /// </summary>
        private IReadController mReadController;

        /// <summary>
        /// handles managing the opened document by the user
        /// </summary>
        private OpenedDocuments mOpenedDocuments;

        /// <summary>
        /// handles managing and updating when a document that has been opened by the user. 
        /// </summary>
        private RecentDocuments mRecentDocuments;

        /// <summary>
        /// This manager is used to save and restore document data.
        /// </summary>
        private SerializationManager mSMPSerialiser;

        private bool _isAlternateViewSelected;

        /// <summary>
        /// A status string from the reduction engine
        /// </summary>
        private string mStatus;

        /// <summary>
        /// The last folder used to save by the user
        /// </summary>
        private string mLastSaveFolder;

        /// <summary>
        /// The last folder used to open by the user
        /// </summary>
        private string mLastOpenFolder;

        /// <summary>
        /// The last folder used to import/export by the user
        /// </summary>
        private string _mLastImportExportFolder;

        /// <summary>
        /// this flag is to whether to allow the Document to process Calculations after run.
        /// </summary>
        private bool mIsSuspendCalculation = false;

        private bool mBrowserSelected = false;

        /// <summary>
        /// the event dispatcher.   This is used to notify the UI whenever an update in measurement is available.
        /// </summary>
        private Dispatcher mDispatcher;
        /// <summary>
        /// Messaging Proxy
        /// </summary>
        private System.Diagnostics.Process mMessagingProxy;

        private RemoteCommunicator mRemoteCommunicator;
        public Func<PrintRequestType, string, Task<bool>> PrintToPDF;

        #endregion

        #region Methods and Properties

        private const int Minute = 60 * 1000;
        private SmpOptions mSmpOptions ;
        private System.Timers.Timer mAutoRecoveryTimer;

        /// <summary>
        /// this flag is to notify when the application is waiting for a Command to finish execution.
        /// </summary>
        private ApplicationAutomationState mApplicationAutomationState = ApplicationAutomationState.ReadyForNextCommand;

        public IUser User { get; set; }

        private IDocumentLicense _documentLicense;

        private OutOfMemoryMonitor mOutOfMemoryMonitor;
        private const bool GetMemoryEventsOnlyOnChange = true;
        private const int CountToRaiseEvent = 6;

        private SmpImportFeatureVm _import;
        private SmpExportFeatureVm _export;

        private Lazy<IAudit> _auditLog;
        /// <summary>
        /// Is SMP's static constructor has been completed?
        /// </summary>
        public static bool Initialized { get; set; }

        /// <summary>
        /// Static constructor resetting the initialized flag.
        /// </summary>
        static DocumentController()
        {
            Initialized = false;
        }

        #region "Variables"

        /// <summary>
        /// Indicates whether the DocumentController object has been disposed.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// The delay timer used to start delayed reads.
        /// </summary>
        private readonly System.Threading.Timer _delayTimer;

        private DocumentFactory _documentFactory;
        #endregion


        /// <summary>
        /// the default constructor
        /// </summary>
        public DocumentController()
        {
            // The resolver only hands back an assembly that is already loaded and has the exact
            // requested full name. Otherwise it returns null, which lets normal probing continue.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomainAssemblyResolve;
            _documentLicense = new DefaultDocumentLicense();
            mSmpOptions = new SmpOptions();
            mModelDocumentManager = new DocumentModelWrapper.DocumentManager();
            DefaultProtocolFolder = string.Format(CultureInfo.CurrentCulture, ResourceHelper.GetString("DefaultProtocolLocation"), SMPConstants.GetSmpApplicationDataFolder());

            mAutoRecoveryTimer = new System.Timers.Timer();
            // The auto-recovery interval is set to 5 minutes (5 × 60 000 = 300 000 ms) in the
            // constructor, overriding any value the options already held.
            SmpOptions.AutoSaveOptions.AutoSaveRecoveryFileInterval = 5 * Minute;
            mAutoRecoveryTimer.Interval = SmpOptions.AutoSaveOptions.AutoSaveRecoveryFileInterval;
            mAutoRecoveryTimer.Elapsed += mAutoRecoveryTimer_Elapsed;
            mAutoRecoveryTimer.AutoReset = true;
            // AutoReset keeps the timer firing every interval until it is disposed. Elapsed runs
            // on a thread-pool thread, not the UI thread.
            mAutoRecoveryTimer.Enabled = true;
            mAutoRecoveryTimer.Start();

            mOutOfMemoryMonitor = new OutOfMemoryMonitor(CountToRaiseEvent, GetMemoryEventsOnlyOnChange);
            mOutOfMemoryMonitor.PreventSleepModes = false;
            mOutOfMemoryMonitor.MemoryLowEvent += mMemoryMonitor_MemoryLowEvent;

            ((IGxPOpenSave)OpenSaveDialogHelper.DataPersistence.Filebased).LogAuditEntry += AutoSelect_LogAuditEntry;
            ((IGxPOpenSave)OpenSaveDialogHelper.DataPersistence.Database).LogAuditEntry += AutoSelect_LogAuditEntry;

            ApplicationAutomationState = ApplicationAutomationState.ReadyForNextCommand;
            Status = GetCalculationStatus();
            Initialized = true;

            // The delay timer is created without a due time, so it does nothing until
            // StartAutoReadNextSection arms it for a single shot.
            _delayTimer = new System.Threading.Timer(DelayedStartRead);
            // The audit object is created lazily because the GxP plugin may not be loaded when the
            // controller is built. The Documents delegate is evaluated on each call, so it always
            // sees the current list.
            _auditLog = new Lazy<IAudit>(() => new AuditTrail.GxPAudit(
                PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin),
                () => Documents.Values,
                this));
            DocumentViews = new DocumentViewsViewModel();
        }

        /// <summary>
        /// Set or turns off calculations when a document is changed.
        /// </summary>
        /// <param name="isSuspendCalculation">A flag indicating Calculation Suspension. (True = suspend Calculation.)</param>
        public void SetSuspendCalculation(bool isSuspendCalculation)
        {
            if (isSuspendCalculation)
            {
                SuspendCalculation();
            }
            else
            {
                ResumeCalculation();
            }
        }

        /// <summary>
        /// initiate suspension or Calculations 
        /// </summary>
        public void SuspendCalculation()
        {
            mIsSuspendCalculation = true;
            mModelDocumentManager.DisableCalculations();
            Status = GetCalculationStatus();
        }

        /// <summary>
        /// Initiate resume of Calculations
        /// </summary>
        public void ResumeCalculation()
        {
            mIsSuspendCalculation = false;
            mModelDocumentManager.EnableCalculations();
            Status = GetCalculationStatus();
        }

        /// <summary>
        /// Used to have the model  calculate a specific document or the selected document if documentName is null
        /// </summary>
        /// <param name="recalculate"> flag to indicate whether the document calc should be forced.</param>
        public void Calculate(bool recalculate)
        {
            IDocument document = SelectedDocument;
            if (document != null)
                document.Calculate(recalculate);
        }

        /// <summary>
        /// A method to have the Controller cause the model to recalculate all the Open Documents
        /// </summary>
        /// <param name="recalculate">Whether to recalculate or simply calculate</param>
        public void CalculateAllDocuments(bool recalculate)
        {
            foreach (DocumentKey eachDocumentKey in mDocumentList.Keys)
            {
                Document eachDocumentItem = mDocumentList[eachDocumentKey];
                eachDocumentItem.Calculate(recalculate);
            }
        }

        /// <summary>
        /// Get a Status string to be displayed in the UI.
        /// </summary>
        /// <returns>A status strign for the UI display.</returns>
        private string GetCalculationStatus()
        {
            return IsSuspendCalculation ? Properties.Resources.CalculationSuspended : string.Empty;
        }

        /// <summary>
        /// Used to have the controller  set the CalculateDuringAcquisition of a specified document or each document if documentName is null
        /// </summary>
        /// <param name="value"> flagged if controller should turn calculate during acquisition ON or OFF.</param>
        public void SetCalculationDuringAcquisitionEnabled(bool value)
        {
            foreach (DocumentKey eachDocumentKey in mDocumentList.Keys)
            {
                Document eachDocumentItem = mDocumentList[eachDocumentKey];
                eachDocumentItem.CalculateDuringAcquisition = value;
            }
        }

        /// <summary>
        /// Used to have the controller  set the CalculationCycleInterval of a specified document or each document if documentName is null
        /// </summary>
        /// <param name="value"> flagged if controller should turn calculate during acquisition ON or OFF.</param>
        public void SetCalculationCycleInterval(int value)
        {
            foreach (DocumentKey eachDocumentKey in mDocumentList.Keys)
            {
                Document eachDocumentItem = mDocumentList[eachDocumentKey];
                eachDocumentItem.CalculationCycleInterval = value;
            }
        }


        /// <summary>
        /// Set the rounding to the new algorithm (false) or Legacy (true.)
        /// </summary>
        /// <param name="value"></param>
        public void SetRoundingBias(bool value)
        {
            // A change is only applied when the value differs, because each change forces a full
            // recalculation of every open document.
            if (mModelDocumentManager.GetRoundingBias() != value)
            {
                mModelDocumentManager.SetRoundingBias(value);
                CalculateAllDocuments(true);
            }

        }

        #region #7.0.2: Cross Platform : Executable name changed MD.Messaging.proxy to MessagingProxy.exe

        public void StartMessagingProxy(bool isAutomationMode)
        {
            //Start only if required
            if (mMessagingProxy == null)
            {
                try
                {
                    if (isAutomationMode)
                        mMessagingProxy = System.Diagnostics.Process.Start("MessagingProxy.exe", "AutomationMode");
                    else
                        mMessagingProxy = System.Diagnostics.Process.Start("MessagingProxy.exe");
                }
                catch (Win32Exception ex)
                {
                    ExceptionLogger.LogException(ex);
                }
                catch (ObjectDisposedException ex)
                {
                    ExceptionLogger.LogException(ex);
                }
                catch (FileNotFoundException)
                {
                    SmpLogger.Error(@"MessagingProxy.exe not found");
                }
            }
        }

        #endregion

        public void StopMessagingProxy()
        {
            if (mMessagingProxy == null)
            {
                return;
            }
            //Kill service application if still running
            try
            {
                if (mMessagingProxy != null)
                {
                    if (!mMessagingProxy.HasExited)
                        mMessagingProxy.Kill();

                    mMessagingProxy.Dispose();
                }

                mMessagingProxy = null;

            }
            catch (Win32Exception ex)
            {
                ExceptionLogger.LogException(ex);
            }
            catch (NotSupportedException ex)
            {
                ExceptionLogger.LogException(ex);
            }
            catch (InvalidOperationException ex)  //driver error code is raised for more than 2 application instances
            {
                ExceptionLogger.LogException(ex);
            }
        }


        /// <summary>
        /// Called when user selects to user default Plate Layout and opens PlateLayout wizard
        /// </summary>
        /// <param name="createdDefaultDocument">New Document Created </param>
        public void OpenPlateWizard(IDocument createdDefaultDocument)
        {
            if (createdDefaultDocument == null)
            {
                return;
            }
            //Check if Option is turned on to open PLW using Options Menu
            bool isPlateWizardForDefaultProtocolDisabled = SmpOptions.PlateWizardTabOptions.IsPlateWizardForDefaultProtocolDisabled;
            if (!isPlateWizardForDefaultProtocolDisabled)
            {
                createdDefaultDocument.IsMarkedToShowWizard = true;
                if (SelectedDocument != null)
                {
                   SelectedDocument.OpenWizardToSetupFirstPlate();
                }
            }
        }

        public void DisplayErrorMessage(string messageKey)
        {
            if (User != null)
            {
                NotificationParameters messageToUser =
                     new NotificationParameters(ConfirmationOption.Ok)
                     {
                         MessageKey = messageKey
                     };
                User.NotifyOrConfirm(messageToUser);
            }
        }

        #region Properties

        /// <summary>
        /// An IOpenSave Dialog provider
        /// </summary>
        public IOpenSaveDialogs OpenSavePersistence
        {
            get
            { 
                if (OpenSaveDialogHelper.DataPersistence.Database.User==null)
                {

                    OpenSaveDialogHelper.DataPersistence.Database.User = GetOpenSaveUser();
                }

                return OpenSaveDialogHelper.DataPersistence;
            }
        }

        public static Collection<AutoRecoveryFile> GetUnhandledDataRecoveryAutoSaveFiles()
        {
            // The database user is refreshed before the recovery scan, since the permissions
            // decide which recovery files are visible.
            OpenSaveDialogHelper.DataPersistence.Database.User = GetOpenSaveUser();
            return OpenSaveDialogHelper.DataPersistence.Filebased.Recovery.GetUnhandledDataRecoveryAutoSaveFiles(
                PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).GetProtocolAndDataFileExtension(),
                GetAutoSaveFolder());
        }

        public static string GetAutoSaveFolder()
        {
            // The folder lies under the user's Documents in a versioned subfolder and is created
            // if missing, so every caller gets a folder that exists.
            string subFolderRelativePath = string.Format(CultureInfo.InvariantCulture, @"\{0}", SMPConstants.GetSmpApplicationDataSubfolderWithVersion);
            string smpAppDataFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + subFolderRelativePath;

            //create AutoSave folder if it doesn't already exist
            DirectoryUtility.CheckDirectoryExists(smpAppDataFolder, true);
            return smpAppDataFolder;
        }

        private void AutoSelect_LogAuditEntry(object sender, IAuditEntry e)
        {
            System.Diagnostics.Trace.WriteLine(e.Message + @" | " + e.OldValue + @" | " + e.NewValue);
            try
            {
                switch (e.EventKind)
                {

                    case EventKinds.File:
                        AuditLog.Audit(new PathGenericAuditMessage(e.AuditEventName, e.NewValue, e.OldValue, e.Message, ApplicationSettingsHelper.GetSmpApplicationName()));
                        break;
                    case EventKinds.Document:
                        AuditLog.Audit(new DocumentGenericAuditMessage(e.AuditEventName, e.NewValue, e.OldValue, e.Message, ApplicationSettingsHelper.GetSmpApplicationName(), e));
                        break;
                }

            }
            catch (Exception ex)
            {
                // Audit write failures are only traced, so a failing audit trail never interrupts
                // the file operation that raised the entry.
                System.Diagnostics.Trace.WriteLine(@"Error writing AuditTraiL: " + ex.Message);
                return;
            }
        }

        public void SetDispatcher(Dispatcher dispatcher)
        {
            mDispatcher = dispatcher;
            _applicationServiceProvider.Initialize(User, new WpfDispatcherWrapper(dispatcher));
        }

        public IDocumentLicense License
        {
            get
            {
                return _documentLicense;
            }
        }

        /// <summary>
        /// Central accessor for the multiple document views
        /// </summary>
        public DocumentViewsViewModel DocumentViews { get; private set; }

        /// <summary>
        /// Ensure proper thread context when accessing or altering the Dispatcher Thread
        /// </summary>
        /// <param name="method">Qualified Method of an ancestor controller body exposed as "Empty"</param>
        /// <returns></returns>
        public bool InvokeOnMainGUIThread(Delegate method)
        {
            // With no dispatcher set, the caller is treated as already on the UI thread and must
            // run the work itself. A true return always means "run it here"; false means it
            // already ran on the dispatcher.
            if (mDispatcher == null)
            {
                return true;
            }
            if (!mDispatcher.CheckAccess())
            {
                // The delegate is invoked synchronously with two null arguments, which matches
                // EventHandler-shaped delegates such as the one DelayedStartRead passes.
                mDispatcher.Invoke(method, new object[2]);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Ensure proper thread context when accessing or altering the Dispatcher Thread
        /// </summary>
        /// <param name="method">Qualified Method of an ancestor controller body exposed as "Empty"</param>
        /// <param name="o"></param>
        /// <returns></returns>
        public bool InvokeOnMainGUIThread(Delegate method, object o)
        {
            if (mDispatcher == null)
            {
                return true;
            }
            if (!mDispatcher.CheckAccess())
            {
                mDispatcher.Invoke(DispatcherPriority.Normal, method, o);
                return false;
            }
            return true;
        }
        /// <summary>
        /// This property returns the Model Document Manager of Base Type DocumentManager.
        /// </summary>
        protected internal DocumentModelWrapper.DocumentManager DocumentManager
        {
            get
            {
                return mModelDocumentManager;
            }
        }

        /// <summary>
        /// This property returns the Section being Read.
        /// </summary>
        public ISection CurrentSectionBeingRead
        {
            get
            {
                return mCurrentSectionBeingRead;
            }
            set
            {
                mCurrentSectionBeingRead = value;
                if (mCurrentSectionBeingRead != null)
                    SendStartInfoToInstrumentDisplay(true, mCurrentSectionBeingRead.Name);
            }
        }
        /// <summary>
        /// This method  When invoked, indicates the reader configuration change for the Model Document manager.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mReadController_ReaderConfigurationChanged(object sender, EventArgs e)
        {
            //The Reader has changed, the Application is now ready!
            ApplicationAutomationState = ApplicationAutomationState.ReadyForNextCommand;
        }

        #endregion

        /// <summary>
        /// This method is invoked when the Automatic Recovery Timer has been completed and will invoke an automatic save.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mAutoRecoveryTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (SmpOptions.AutoSaveOptions.IsAutoSaveTurnedOn)
            {
                SmpLogger.Trace(TraceEventId.DocumentAutoSaveStart, "[DocumentController] Data Recovery Auto Save Timer event", string.Empty);
                // This handler runs on a thread-pool thread. The lock keeps it from iterating
                // Documents while a document is being created or closed under the same lock.
                lock (_autoSaveLock)
                {
                    // save all the documents with data already in them which are dirty - don't want to save new document or data changes within the settings script editor since they are not yet commited to the real document.
                    foreach (Document eachDocument in Documents.Values)
                    {
                        // Only dirty documents are written, and a document counts as dirty when it
                        // or any of its persistables is dirty. New empty documents have nothing to
                        // recover and are skipped.
                        if (IsDocumentDirty(eachDocument))
                        {
                            eachDocument.AutoSaveForDataRecovery();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method saves any document that has not yet been saved to a .smp file.
        /// </summary>
        public void SaveDirtyDocumentsAndCloseDocuments()
        {
            lock (_autoSaveLock)
            {
                // The loop runs over a copy because CloseDocument removes entries from
                // mDocumentList. Iterating the dictionary itself would throw.
                List<Document> documentListCopy = mDocumentList.Values.ToList();
                foreach (Document eachDocument in documentListCopy)
                {
                    if (IsDocumentDirty(eachDocument))
                    {
                        SaveDocument(eachDocument, false);
                    }
                    // Every document is closed whether or not its save succeeded or was cancelled.
                    CloseDocument(eachDocument);
                }
            }
        }

        /// <summary>
        /// This method returns true if there are dirty documents.
        /// </summary>
        /// <returns>true if there are dirty documents</returns>
        public bool HasDirtyDocuments() 
        {
            return mDocumentList.Any(doc => doc.Value.IsDirty);
        }

        /// <summary>
        /// This method returns true if a document or its persistables under its baseSection Storage Info are dirty.
        /// </summary>
        /// <param name="document">The document to check to the dirty state of</param>
        /// <returns>True of the document is meant to be saved.  False if it is a new doucment which does not yet have data.</returns>
        public bool IsDocumentDirty(IDocument document)
        {
            IDocumentServices services = ApplicationServiceProvider.GetDocumentServices(document);
            // Persistables are checked as well as the document flag, since external settings and
            // stored parts can be dirty while the document itself is not.
            return services.Persistence.IsAnyPersistableDirty || document.IsDirty;
        }

        /// <summary>
        /// This method is invoked when the back end publishes a memory low event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mMemoryMonitor_MemoryLowEvent(object sender, MemoryMonitorEventArgs e)
        {
            MemoryState memoryState = e.MemoryState;

            if (e.MemoryLevelIsChanged && memoryState == MemoryState.Low)
            {
                PopupOutOfMemoryWarning();
            }
        }

        /// <summary>
        /// Create the notification of out-of-Memory and highlighting issues: Lock Screen, Cancel operations...
        /// </summary>
        private void PopupOutOfMemoryWarning()
        {
            // The warning is raised only when memory first drops to the warning level, not on
            // every sample.
            var confirmOption = new NotificationParameters(ConfirmationOption.Ok, Resources.ShortOnMemoryWarning);
            User.NotifyOrConfirm(confirmOption);
        }

        /// <summary>
        /// Control workflow due to shortages of memory and startup of WindowsSleep during workflow
        /// </summary>
        internal bool PreventSleepModes
        {
            set
            {
                if (mOutOfMemoryMonitor != null)
                {
                    mOutOfMemoryMonitor.PreventSleepModes = value;
                }
            }
        }
        /// <summary>
        /// This method returns the the open documents which are currently being handled.
        /// </summary>
        public Dictionary<DocumentKey, Document> Documents
        {
            get
            {
                return mDocumentList;
            }
        }

        public IEnumerable<GroupColumnVM> CopiedColumns { get; set; }

        /// <summary>
        /// This method returns the selected document currently being viewed
        /// </summary>
        public IDocument SelectedDocument
        {
            get
            {
                return mSelectedDocument;
            }
        }

        /// <summary>
        /// This method returns the Command Controller object which has the logic defined on disabling and enabling controls.
        /// </summary>
        public SmpCommandController CommandController
        {
            get
            {
                return mCommandController;
            }
        }

        /// <summary>
        /// This method returns the read Controller object which has the logic defined on how to reading from the device.
        /// </summary>
        public IReadController ReadController
        {
            get
            {
                return mReadController;
            }
        }

        public ReaderFramework.IReaderPlugin Reader { get { return mReadController.Reader; } }

        public System.Uri GetReaderConnectedImageUri()
        {
            return Reader.GetReaderConnectedImageUri();
        }

        /// <summary>
        /// This method returns the opened Document Object which handles the listing of all of the open documents by the user in the Document View.
        /// </summary>
        public OpenedDocuments OpenedDocuments
        {
            get
            {
                return mOpenedDocuments;
            }
        }

        /// <summary>
        /// This method returns the Recent Documents Object which keeps track of any document with a .SMP file that has been opened.
        /// </summary>
        public RecentDocuments RecentDocuments
        {
            get
            {
                return mRecentDocuments;
            }
        }

        /// <summary>
        /// This method returns the Read Plate String used to do an Read Expression command
        /// </summary>
        public string ReadPlateString { get { return mReadController.ReadPlateString; } set { mReadController.ReadPlateString = value; } }

        /// <summary>
        /// A property to allow for resource strings to be set at the beginning.
        /// </summary>
        public SMPResourceHelper AppResourceHelper { get; set; }

        /// <summary>
        /// This check handles WorkSheet Tab Options
        /// </summary>
        public SoftMaxPro.ViewController.OptionsModel.SmpOptions SmpOptions
        {
            get
            {
                return mSmpOptions;
            }
        }

        /// <summary>
        /// This method is used to get and set the path of the folder where the user last opened a file.
        /// </summary>
        public string LastOpenFolder { get { return mLastOpenFolder; } set { mLastOpenFolder = value; } }

        /// <summary>
        /// This method is used to get and set the path of the folder where the user last saved a file.
        /// </summary>
        public string LastSaveFolder { get { return mLastSaveFolder; } set { mLastSaveFolder = value; } }

        /// <summary>
        /// This method is used to get and set the path of the folder where the user last imported or exported a file.
        /// </summary>
        public string LastImportExportFolder { get { return _mLastImportExportFolder; } set { _mLastImportExportFolder = value; } }
        /// <summary>
        /// determines the default protocol location
        /// </summary>
        public string DefaultProtocolFolder { get; }

        #region #6 Multiple Document(s) Support

        public const string ConstDefaultProtocolFileName = "Default";
        #endregion

        #endregion


        #region Public Methods

        /// <summary>
        /// Initializes the DocumentController.
        /// </summary>
        public void Initialize()
        {
            mDocumentList = new Dictionary<DocumentKey, Document>();
            mReadController = new ReadController(ReaderManager.Instance, this); 
            mSMPSerialiser = new SerializationManager(this);
            // The command controller has to exist before the remote options below run, because
            // those options can set the command group.
            mCommandController = new SmpCommandController(this); // must be done before option (which can set group)
            mOpenedDocuments = new OpenedDocuments(this);
            mRecentDocuments = new RecentDocuments();

            InitDocumentModelBaseNames();
            mReadController.ReaderConfigurationChanged += mReadController_ReaderConfigurationChanged;

            mLastOpenFolder = SettingsUtility.GetAppSetting("LastOpenFolder", mLastOpenFolder);
            mLastSaveFolder = SettingsUtility.GetAppSetting("LastSaveFolder", mLastSaveFolder);
            _mLastImportExportFolder = SettingsUtility.GetAppSetting("LastImportExportFolder", _mLastImportExportFolder);

            AccessorDictionaryHelper.UpdateSMPAccessors();
            if (SmpOptions.RemoteTabOptions.RemoteEnabled)
                EnableRemoteCommunicator(SmpOptions.RemoteTabOptions.RemotePort);
            //invoked after remote configuration imports to avoid 
            //warning associated with setting roundling bias when 
            //no Documents exist
            mModelDocumentManager.SetRoundingBias(SmpOptions.CalculationTabOptions.LegacyRounding);
            // The service provider and factory are created last. CreateDocument, RegisterExtension
            // and ApplicationServiceProvider must not be used before Initialize has run.
            _applicationServiceProvider = new ApplicationServiceProvider(this);
            _documentFactory = new DocumentFactory(mModelDocumentManager, this, _applicationServiceProvider);
            DocumentViews.SetApplicationService(_applicationServiceProvider);
        }

        internal string GetGxPLicenseKey()
        {
            return _documentLicense == null ? string.Empty : _documentLicense.GetCurrentCoreLicenseKey();
        }

        public void PreloadPluginAssemblies()
        {
            // Preload all assemblies from device and reading dlls so they aren't locked by the linking operation done later.  Performing the linking previously on a document
            // by document basis could cause a lock out if any of the documents were not yet closed.SMP we now load all compoenents at start up and also on any COnfiguration Change that
            // has invalidated all plugins and their assemblies.
            IEnumerable<string> supportedModelNames = ReaderManager.Instance.SupportedModelNames();
            foreach (string eachReaderModelName in supportedModelNames)
            {
                IReaderModel readerModel = ReaderManager.Instance.GetReaderModel(eachReaderModelName);
                if (readerModel is IReaderModelVersion2 readerModel2)
                {
                    readerModel2.OneTimeIntialize();
                }
            }
        }

        /// <summary>
        /// Implements IDisposable; disposes of resources used by the current DocumentController object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            //Take this object off the finalization queue and prevent finalization code for this object from executing a second time.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region DocumentController Protected/Private Members

        /// <summary>
        /// Implements IDisposable; disposes of resources used by the current DocumentController object.
        /// </summary>
        /// <param name="disposing">A flag to determine if inside the disposable proper.</param>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    DoDispose();
                }
            }

            // The disposed flag is set even when disposing is false, so a later call does nothing.
            _disposed = true;
        }

        /// <summary>
        /// A method used to clean up objects.
        /// </summary>
        private void DoDispose()
        {
            // Save the last used folders for opening, saving, import/export.
            SettingsUtility.AddOrUpdateAppSetting("LastOpenFolder", mLastOpenFolder);
            SettingsUtility.AddOrUpdateAppSetting("LastSaveFolder", mLastSaveFolder);
            SettingsUtility.AddOrUpdateAppSetting("LastImportExportFolder", _mLastImportExportFolder);
            // A null mDocumentList means Initialize never ran. In that case no document teardown
            // is done and only the timers, devices and helpers are released.
            if (mDocumentList != null)
            {
                // The delay timer is disposed before the documents are closed, so a pending
                // auto-read cannot fire on a document that is being closed.
                _delayTimer.Dispose();
                if (ReadController != null)
                    ReadController.ReaderStopped -= ReadController_ReaderStopped;
                // Recovery files are deleted before the documents close, because closing removes
                // them from the list that DeleteAutoSaveFiles walks.
                DeleteAutoSaveFiles();
                Shutdown();

                // Dispose event storage (memory leaks)
                NewDocumentCreated = null;
                DocumentSelectionChanged = null;

                // Cleanup for Garbage Collection
                mDocumentList = null;
                mSMPSerialiser = null;
                mOpenedDocuments = null;
                mSelectedDocument = null;
                mRecentDocuments = null;
            }
            // Devices are uninitialised after the documents are closed, so no read is still using
            // them.
            if (ReaderManager.Instance != null)
                ReaderManager.Instance.UninitializeAllDevices();

            if (mAutoRecoveryTimer != null)
            {
                mAutoRecoveryTimer.Elapsed -= mAutoRecoveryTimer_Elapsed;
                mAutoRecoveryTimer.Stop();
                mAutoRecoveryTimer.Dispose();
                mAutoRecoveryTimer = null;
            }
            if (mModelDocumentManager != null)
            {
                mModelDocumentManager.Dispose();
                mModelDocumentManager = null;
            }

            if (mOutOfMemoryMonitor != null)
            {
                mOutOfMemoryMonitor.MemoryLowEvent -= mMemoryMonitor_MemoryLowEvent;
                mOutOfMemoryMonitor.Dispose();
                mOutOfMemoryMonitor = null;
            }
            if (mCommandController != null)
            {
                mCommandController.Dispose();
                mCommandController = null;
            }
            if (mReadController != null)
            {
                mReadController.ReaderConfigurationChanged -= mReadController_ReaderConfigurationChanged;
                mReadController.Dispose();
                mReadController = null;
            }
            StopMessagingProxy();

            if (mRemoteCommunicator != null)
                mRemoteCommunicator.Dispose();
        }

        public RemoteCommunicator GetRemoteCommunicator()
        {
            return mRemoteCommunicator;
        }

        /// <summary>
        /// This method is used to delete the restore autosave file which had been generated during an unsaved close.
        /// </summary>
        public void DeleteAutoSaveFiles()
        {
            if (Documents == null)
                return;
            foreach (Document eachDocument in Documents.Values)
            {
                Document.DeleteExistingFile(eachDocument.AutoSaveRecoveryFileName);
            }
        }

        /// <summary>
        /// This method performs the necessary shutdown functions for the DocumentController.
        /// </summary>
        private void Shutdown()
        {
            CloseOpenItems();

            if (mReadController != null)
                mReadController.Dispose();
        }

        public void SetIsInAutomationMode(bool inAutomationMode)
        {
            ReaderManager.Instance.GetCurrentReaderObject().SetIsInAutomationMode(inAutomationMode);
            if (mReadController != null)
                mReadController.IsInAutomationMode = inAutomationMode;
        }

        public string NextDocumentName()
        {
            int maxUntitledDocNumber = 0;
            string untitledFileName;
            foreach (DocumentKey eachKey in mDocumentList.Keys)
            {
                Document eachDocument = mDocumentList[eachKey];
                GetMaxUntitledDocNumber(eachDocument.Name, ref maxUntitledDocNumber);
            }
            // The next name is one more than the highest numbered "Untitled" name. With Untitled1
            // and Untitled4 open, it returns Untitled5; with none open, Untitled1.
            untitledFileName = constUntitledDocName + (maxUntitledDocNumber + 1);
            return untitledFileName;
        }

        public static void GetMaxUntitledDocNumber(string documentName, ref int maxUntitledDocNumber)
        {
            if (documentName.StartsWith(constUntitledDocName, StringComparison.Ordinal))
            {
                // Every "Untitled" in the name is removed before parsing, so names with other text
                // such as "Untitled2 copy" fail the parse and are ignored.
                string documentNumberedName = documentName.Replace(constUntitledDocName, string.Empty);
                int documentNumber;
                if (int.TryParse(documentNumberedName, out documentNumber))
                {
                    maxUntitledDocNumber = Math.Max(maxUntitledDocNumber, documentNumber);
                }
            }
        }

        /// <summary>
        /// Is the protocol file the default set for <see cref="DefaultProtocolFolder"/>
        /// </summary>
        /// <param name="fileSelection"></param>
        /// <returns></returns>
        private bool IsDefaultProtocolFile(FileSelection fileSelection)
        {
            string defaultProtocolFileName = ConstDefaultProtocolFileName + "." + 
                                             PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin)
                                                .GetProtocolFileExtension();
            // The file name must contain the default protocol extension
            //  and be in the default protocol location
            return fileSelection.FileName.Contains(DefaultProtocolFolder) 
                && fileSelection.FileName.Contains(defaultProtocolFileName);
        }

        public Document CreateDocument(IDocumentOwner owner)
        {     
            // Creation holds _autoSaveLock so the auto-recovery timer never iterates Documents
            // while one is being added.
            lock(_autoSaveLock)
            {
                IDocumentGeneratorResult generatorResult = _documentFactory.GetDocument();
                Document newDocument = generatorResult.NewDocument;
                AccessorDictionaryHelper.UpdateSMPAccessors();
                newDocument.Owner = owner;
                // The order index only ever increases. For example, after three documents have
                // been created the next one gets index 3, even if earlier ones were closed.
                // CloseDocumentAndSelectPriorDocument relies on this to find the previous tab.
                newDocument.Key.OrderIndex = mCurrentOrderIndex++;
                mDocumentList.Add(newDocument.Key, newDocument);
                if (NewDocumentCreated != null)
                {
                    NewDocumentCreated.Invoke(this, new NewDocumentEventArgs(newDocument, generatorResult.DocumentServices));
                }
                SubscribeToSoftMaxProGxPDataModifiedEvent(newDocument);

                var auditKeyValuePair =
                    new Dictionary<string, IEnumerable<ISoftMaxProAudit>>();

                AuditLog.Audit(
                        new NewDocumentAuditMessage(
                            GetGxPLicenseKey(),
                            ApplicationSettingsHelper.GetSmpApplicationName(), newDocument, @"default"));

                return newDocument;
            }
        }

        internal FileOperationResult CreateDocument(SerializableDocumentData serializableDocumentData, FileSelection fileSelection, out Document document)
        {
            lock (_autoSaveLock)
            {
                // Note: Performing a CalculateAll in the document factory has no effect during document open since to save time, we disabled the calculation engines until after the new document is added to the document list.
                bool isSuspendedCalculation = IsSuspendCalculation;
                if (!isSuspendedCalculation)
                    SuspendCalculation();

                // Create the document
                IDocumentGeneratorResult generatorResult = _documentFactory.GetDocument(serializableDocumentData);
                // A null generator result is not caught here; only a non-null result with HasError
                // returns early. In that case document is set to null and the lock is released.
                if (generatorResult != null && generatorResult.HasError)
                {
                    document = null;
                    SetSuspendCalculation(isSuspendedCalculation);
                    return generatorResult.Result;
                }

                document = generatorResult.NewDocument;
                AccessorDictionaryHelper.UpdateSMPAccessors();                
                document.Key.OrderIndex = mCurrentOrderIndex++;
                // The document must be in mDocumentList before calculations resume, so that the
                // calculation pass covers it.
                mDocumentList.Add(document.Key, document);

                // Determine whether or not calculations should be resumed, and do so.
                // Recalculate to reset the calculationsEnabled flag in all the apc calculation adapters.
                ResumeCalculation();
                document.Calculate(false);
                SetSuspendCalculation(isSuspendedCalculation);

                // Assign document storage info so that the receiving document view will create a file-based document view accordingly
                if(fileSelection != null)
                {
                    if (fileSelection.FileName != null)
                        document.ProtocolPath = new FileInfo(fileSelection.FileName);

                    document.DocumentStorageInfo = fileSelection;
                }

                // Raise the SMP control document created messaging framework events.
                if (NewDocumentCreated != null)
                    NewDocumentCreated(this, new NewDocumentEventArgs(document, generatorResult.DocumentServices));

                // Since the document creation process may have triggered a purposeful change in the data, these changes are now being overridden.
                document.IsDirty = false;

                // Hookup to document calculation status events
                SubscribeToSoftMaxProGxPDataModifiedEvent(document);

                MakeOriginalFileNameEmptyForNewDocument(serializableDocumentData, document);

                OnPropertyChanged("OpenDocuments");

                return FileOperationResult.None;
            }
        }

        public void CreateNewDocument()
        {
            ISoftMaxProGxP gxpPlugin = PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin);
            string protocolExtension = gxpPlugin != null ? gxpPlugin.GetProtocolFileExtension() : SMPConstants.SmpProtocolsExtension;
            string defaultProtocolFile = DefaultProtocolFolder
                                          + Path.DirectorySeparatorChar
                                          + ConstDefaultProtocolFileName
                                          + "."
                                          + protocolExtension;

            //  Load the Default protocol of the plate layout is enabled in settings.
            if (File.Exists(defaultProtocolFile))
            {
                var protocolSelectiopn = new FileSelection
                {
                    FileName = defaultProtocolFile,
                    UseFilebased = true
                };
                OpenedDocuments.OpenProtocolOrDataFile(protocolSelectiopn, true);
            }
            else
            {
                OpenedDocuments.AddNewDocument();
            }
        }

        public bool AutoSaveDocument(IDocument newDocument = null)
        {
            newDocument = newDocument ?? SelectedDocument;
            if (newDocument == null)
                return true;
            if (!newDocument.IsUntitled)
                return true;

            // Outside GxP, a document without save-after-read is left alone. Inside GxP, every
            // untitled document must be saved, with a prompt if no auto-save location is usable.
            if (!newDocument.AutoSaveViewModel.IsSaveDataAfterReadChecked && !IsSmpInGxP())
                return true; //avoid not prompting for filename for Save As but simply Save

            FileSelection fileSelection = null;
            if (newDocument.AutoSaveViewModel.IsSaveDataAfterReadChecked)
            {
                fileSelection = newDocument.AutoSaveViewModel.GetAutoSaveLocation()
                    .GetFileSelection(OpenSavePersistence.AutoSelect, newDocument.DocumentGuid);
            }

            //if not saved and SMP is in GxP, AutoSave Locations is likely not remote and error will hide the prompt, ask for filename via Dialog
            if (IsSmpInGxP() && (
                    fileSelection ==null || 
                    (fileSelection!=null? fileSelection.FileOperationResult == FileOperationResult.InsufficientPrivileges:false))
                )
            {
                var saveOption =
                    new NotificationParameters(ConfirmationOption.YesNo)
                    { MessageKey = "SaveDocumentMessagePromptForGxP" };

                ConfirmResponse userResponse = User.NotifyOrConfirm(saveOption);
                // Declining the GxP save prompt returns false, which callers take as "do not
                // proceed".
                if (userResponse != ConfirmResponse.Confirmed)
                    return false;

                fileSelection = newDocument.GetSaveDocumentFileInfo(false);
            }

            if (fileSelection == null || String.IsNullOrEmpty(fileSelection.FileName))
                //user cancelled the dialog perhaps
                return false;

            // Auto-saves always store protocol and data together, whatever the selection held.
            fileSelection.FileType = SMPFileType.ProtocolAndData;
            return SaveDocument(newDocument, true, fileSelection);
        }

        private static void MakeOriginalFileNameEmptyForNewDocument(SerializableDocumentData serializableDocumentData, Document newDocument)
        {
            //we do not want the file to say "Untitled" leading the user to believe that the file has already been saved here
            if (string.IsNullOrEmpty(serializableDocumentData.Name) && !serializableDocumentData.FileType.Equals("ProtocolAndData"))
                newDocument.OriginalFileName = string.Empty;
        }

        public void RefreshGxPInfo()
        {
            RefreshGxPInfo(mSelectedDocument);
        }

        public void RefreshGxPInfo(Document selectedDocument)
        {
            if (selectedDocument == null)
                return;

            // The refresh applies only to the selected document, because the GxP plugin holds
            // state for a single document.
            if (selectedDocument != mSelectedDocument)
                return;

            //Audit Information
            PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).SelectedAuditKey = mSelectedDocument.GetAuditId();

            //Security Information
            SetStatementsForDocument(mSelectedDocument);
            PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).SetAuditTrailPrintLocked(mSelectedDocument.IsAuditTrailPrintLocked);

            SetAuditDataForDocument(mSelectedDocument);
        }

        /// <summary>
        /// A method used to change the selected document based on a Key.
        /// </summary>
        /// <param name="documentKey"></param>
        public void SelectDocument(DocumentKey documentKey)
        {
            if (mSelectedDocument == null || documentKey != mSelectedDocument.Key)
            {
                // Push the data from the GxP Plugin
                Document oldSelectedDocument = mSelectedDocument;
                if (oldSelectedDocument != null)
                {
                    // The outgoing document receives the current statements and signature state
                    // from the GxP plugin before the selection moves, so nothing signed in the
                    // plugin is lost.
                    PushRegulatedData(oldSelectedDocument.Key);
                }
                // The indexer throws for an unknown key; the null check only covers a key whose
                // stored value is null.
                mSelectedDocument = mDocumentList[documentKey];

                if (mSelectedDocument == null)
                    return;

                //Audit Information
                PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).SelectedAuditKey = mSelectedDocument.GetAuditId();

                // Statements, lock state and the wizard are refreshed only when a selection
                // listener is attached.
                if (DocumentSelectionChanged != null)
                {
                    mBrowserSelected = false;
                    DocumentSelectionChanged(this, new DocumentSelectedEventArgs(mSelectedDocument, oldSelectedDocument));

                    //Security Information
                    SetStatementsForDocument(mSelectedDocument);
                    PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).SetAuditTrailPrintLocked(mSelectedDocument.IsAuditTrailPrintLocked);
                    if (mSelectedDocument.IsMarkedToShowWizard)
                        mSelectedDocument.OpenWizardToSetupFirstPlate();
                }
                SetAuditDataForDocument(mSelectedDocument);
                DocumentViews.SetCurrentDocument(mSelectedDocument);
                //selecting the document triggers it to refresh latest values
                mSelectedDocument.Notify();
            }
        }

        public void SetAuditDataForDocument(Document selectedDocument)
        {
            if (selectedDocument != null)
            {
                PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).SetSoftMaxProAuditKey(selectedDocument.GetAuditId());
            }
        }

        /// <summary>
        /// This notifies update to GxPPlugin structure with Document Statements
        /// </summary>
        private void SetStatementsForDocument(Document selectedDocument)
        {
            if (selectedDocument != null)
            {
                Collection<ISoftMaxProStatement> eachproStatementToPlugin = new Collection<ISoftMaxProStatement>();

                if (mSelectedDocument.Statements != null)
                {
                    foreach (ISoftMaxProStatement eachSigneStatement in mSelectedDocument.Statements)
                        eachproStatementToPlugin.Add(eachSigneStatement);
                }

                PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin)
                         .SetStatementData(eachproStatementToPlugin);

                PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin)
                         .DocumentSigned(mSelectedDocument.IsDocumentSigned);
                PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin)
                         .DocumentIsLocked(!mSelectedDocument.DocumentState.IsEditable() || mSelectedDocument.IsLocked);
                PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin)
                         .StatementLocked(mSelectedDocument.IsStatementLocked);
                PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin)
                         .StatementPrintLocked(mSelectedDocument.IsStatementPrintLocked);

            }

        }

        /// <summary>
        /// This method selects a document based on an index.
        /// </summary>
        /// <param name="documentKey">The Key of the document to get regulated data</param>
        public void PushRegulatedData(DocumentKey documentKey)
        {
            if (mDocumentList.Keys.Contains(documentKey))
            {
                Document document = mDocumentList[documentKey];
                if (document != null)
                {
                    document.Statements = PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).GetSoftMaxProStatementData();
                    document.IsDocumentSigned = PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).IsDocumentSigned();
                }

            }

        }

        /// <summary>
        /// This method is used to initialize all of the names of the child objects for the base document object.
        /// </summary>
        private static void InitDocumentModelBaseNames()
        {
            string baseNameTemp = ResourceHelper.GetString("DocumentBaseName");
            if (baseNameTemp != null)
                DocumentModelWrapper.Document.SetBaseName(baseNameTemp);

            baseNameTemp = ResourceHelper.GetString("ExperimentSectionBaseName");
            if (baseNameTemp != null)
                DocumentModelWrapper.ExperimentSection.SetBaseName(baseNameTemp);

            baseNameTemp = ResourceHelper.GetString("PlateSectionBaseName");
            if (baseNameTemp != null)
                DocumentModelWrapper.PlateSection.SetBaseName(baseNameTemp);

            baseNameTemp = ResourceHelper.GetString("NoteSectionBaseName");
            if (baseNameTemp != null)
                DocumentModelWrapper.NoteSection.SetBaseName(baseNameTemp);

            baseNameTemp = ResourceHelper.GetString("GraphSectionBaseName");
            if (baseNameTemp != null)
                DocumentModelWrapper.GraphSection.SetBaseName(baseNameTemp);

            baseNameTemp = ResourceHelper.GetString("PlotBaseName");
            if (baseNameTemp != null)
                Plot.SetBaseName(baseNameTemp);
        }

        /// <summary>
        /// This method runs through logic to determine if the selected document is in a state where reading can be done.
        /// </summary>
        /// <returns></returns>
        public bool IsReadPossibleForSelectedSection()
        {
            if (SelectedDocument != null)
            {
                IExperimentSection experimentSection = SelectedDocument.SelectedExperiment;
                // A read is possible on a single selected plate, a single cuvette set when the
                // reader supports cuvettes, or any offline-capable section.
                return ((experimentSection.IsSinglePlateSectionSelected || (ReadController.CanReadCuvettes() && experimentSection.IsSingleCuvetteSetSectionSelected)) || IsSelectedSectionOfflineReadCapable());
            }
            return false;
        }

        /// <summary>
        /// This method runs through logic to determine if the selected section can be done during offline.
        /// Even if the selected section is a plate or cuvette section, that section may not support offline reader mode.
        /// </summary>
        /// <returns>bool indicating whether the selected section is capable of offline read</returns>
        public bool IsSelectedSectionOfflineReadCapable()
        {
            if (SelectedDocument != null)
            {
                IExperimentSection experimentSection = SelectedDocument.SelectedExperiment;
                if (!experimentSection.IsSinglePlateSectionSelected)
                    return false;
                // Only the first selected section is checked, which is valid because a single
                // plate selection was confirmed just above.
                if (!(experimentSection.SelectedSections[0] is PlateOrCuvetteSetSection))
                    return false;

                PlateOrCuvetteSetSection plateOrCuvetteSetSection = (PlateOrCuvetteSetSection)experimentSection.SelectedSections[0];
                if (!(plateOrCuvetteSetSection.ReaderSettings is IReaderSettingBaseVersion2))
                    return false;
                if (!ReadController.Reader.IsReaderSettingsCompatibleForRead(plateOrCuvetteSetSection.ReaderSettings))
                    return false;
                IReaderSettingBaseVersion2 readerSettingBaseVersion2 = (IReaderSettingBaseVersion2)plateOrCuvetteSetSection.ReaderSettings;
                return readerSettingBaseVersion2.IsOfflineReadCapable();
            }
            return false;
        }


        /// <summary>
        /// This method used to check if a selected Document can have a Read command run on it.
        /// </summary>
        /// <returns></returns>
        public bool ReadCanBeStarted()
        {
            if (SelectedDocument != null)
            {
                bool isReadPossibleForSelectedSection = IsReadPossibleForSelectedSection();
                bool isConnectedReaderReadyForRead = ReadController.IsConnectedReaderReadyForRead();
                // Offline readiness only counts when the selected section is itself capable of an
                // offline read.
                return isReadPossibleForSelectedSection && (isConnectedReaderReadyForRead || ReadController.IsOfflineReaderReadyForRead() && IsSelectedSectionOfflineReadCapable());
            }
            return false;
        }

        public bool IsReferenceReadPossibleForSelectedSection()
        {
            if (!ReadController.CanReadCuvettes())
                return false;

            if (SelectedDocument != null)
            {
                IExperimentSection experimentSection = SelectedDocument.SelectedExperiment;
                return experimentSection.IsSingleCuvetteSetSectionSelected;
            }
            return false;
        }

        /// <summary>
        /// This property returns the current state of the Application Automation State.
        /// </summary>
        public ApplicationAutomationState ApplicationAutomationState
        {
            get
            {
                return mApplicationAutomationState;
            }

            set
            {
                mApplicationAutomationState = value;
                ApplicationStatusChanged(this, new ApplicationAutomationStateChangedEventArgs(value));
            }
        }

        /// <summary>
        /// Property allows the document controller to set a "status" for display in the ribbon.
        /// </summary>
        public string Status
        {
            get
            {
                return mStatus;
            }
            set
            {
                mStatus = value;
                OnPropertyChanged("Status");
            }
        }

        /// <summary>
        /// A method used to determine if the selected document can have any sections deleted.
        /// </summary>
        public void DeleteSections()
        {
            lock (_readDeleteLock)
            {
                // The model is also updated from background threads during reads, so the
                // document's own lock is taken inside the read/delete lock. Locks are always taken
                // in that order.
                lock (SelectedDocument.LockObject)
                {
                    if (!CommandController.IsSectionDeleteMenuEnabled)
                    {
                        return;
                    }
                    //some documents when reading update the model from a background thread
                    //(when plates are put on master and plate click finishes)
                    //so we need, lock on model to prevent concurrency issues
                    SelectedDocument.DeleteActiveSections();
                }
            }
        }

        /// <summary>
        /// This method asks the read controller to interrupt the current read.
        /// </summary>
        public void InterruptRead()
        {
            SmpLogger.Trace(TraceEventId.DocumentController, "[DocumentController.InterruptRead] Interrupt initiated",string.Empty );
            ReadController.InterruptRead();
        }

        /// <summary>
        /// This method returns true if the reader can be interrupted; the calling code should call this method before interrupting the reader.
        /// (Note: This does not actually interrupt the device read; calling code must do that).
        /// </summary>
        public bool CanInterrupt()
        {
            return ReadController.CanInterrupt();
        }

        /// <summary>
        /// This method attempts to read the current selection held by the user (plate or cuvette).
        /// </summary>
        /// <returns>true if local storage checks are made and the read may proceed; false otherwise</returns>
        public bool StartRead(PlateOrCuvetteSetSection plateOrCuvetteSetSection = null, bool suppressPrompts = false)
        {
            SmpLogger.Trace(TraceEventId.DocumentController, "[DocumentController.StartRead] Read initiated",string.Empty );
            return StartReadInternal(plateOrCuvetteSetSection, suppressPrompts, false);
        }
        private string GetCurrentUserName()
        {
            //always return an admin user
            string currentUserInformation = "admin";
            return string.IsNullOrEmpty(currentUserInformation) ? string.Empty : currentUserInformation.Split('|')[0];
        }
        //method marked as Public for testing purposes
        public string GetCurrentUserInfo()
        {
            //back connected to GxP return user name, validation permissions and sign permissions
            ISoftMaxProGxP planetObj =
                GALRARIX.PluginManager.PluginManager.GetLoadedPlugin<GALRARIX.SoftMaxProGxPInterface.ISoftMaxProGxP>(
                    GALRARIX.PluginManager.PluginManager.GxPPlugin);
            if (planetObj == null)
                return string.Empty;

            //always return user name and admin permissions if not connected to GxP
            User currentUser = planetObj.GetLoggedInUser(planetObj.GetSessionId());
            string userName = Environment.UserName;
            bool allowInstrumentLocks = true;
            bool allowSign = true;
            if (!ReferenceEquals(currentUser, GALRARIX.SoftMaxProGxPInterface.User.NOT_LOGGED_IN))
            {
                userName = currentUser.GetUserName();

                allowInstrumentLocks = planetObj.HasUserPermission(SMPAdminPermissions.Admin);
                allowSign = planetObj.HasUserPermission(SMPAdminPermissions.Admin);
            }

            // The fields are joined with '|' as name, lock permission and sign permission. Both
            // permissions are true when no one is logged in to GxP.
            return $"{userName}|{allowInstrumentLocks}|{allowSign}";
        }

        private bool mConnectionEventHooked = false;
        public void HookConnectionStateEvent()
        {
            if (!mConnectionEventHooked)
            {
                GALRARIX.PluginManager.PluginManager.GetLoadedPlugin<GALRARIX.SoftMaxProGxPInterface.ISoftMaxProGxP>(GALRARIX.PluginManager.PluginManager.GxPPlugin).OnNetworkChangeEventHandler += this.GxPNetworkChangeHandler;
            }
            // The flag is set even if the first call hooked nothing, so later calls never add a
            // second handler.
            mConnectionEventHooked = true;
        }

        private static bool IsSmpInGxP()
        {
            var gxpPlugin =
                GALRARIX.PluginManager.PluginManager.GetLoadedPlugin<GALRARIX.SoftMaxProGxPInterface.ISoftMaxProGxP>(GALRARIX.PluginManager.PluginManager.GxPPlugin);
            return gxpPlugin.HasGxPMenu;
        }

        //method marked as Public for testing purposes
        public void SendStartInfoToInstrumentDisplay(bool starting, string sectionName = "Plate")
        {
            if (SelectedDocument?.SelectedExperiment?.SingleSelectedSection == null)
                return;

            // The default "Plate" label is replaced by the real section name only when a plate
            // section is selected.
            if (SelectedDocument.SelectedExperiment.SingleSelectedSection is PlateSection && sectionName.Equals("Plate"))
                sectionName = SelectedDocument.SelectedExperiment.SingleSelectedSection.Name;

            List<string> eventProperties = new List<string> { "MeasurementStarted" };
            string dateTime = DateTime.Now.ToShortDateString() + " - " + DateTime.Now.ToShortTimeString();
            string status = starting ? "Measuring" : "Finished";
            eventProperties.Add($"{GetCurrentUserInfo()}|{SelectedDocument.Name}|{SelectedDocument.SelectedExperiment.Name}|{sectionName}|{dateTime}|{status}");

            ReadController?.Reader?.ExecuteCommand(DeviceCommand.LogEventInformation, eventProperties);
        }

        public bool StartAppendRead(PlateOrCuvetteSetSection plateOrCuvetteSetSection = null, bool suppressPrompts = false)
        {
            SmpLogger.Trace(TraceEventId.DocumentController, "[DocumentController.StartRead] Append read initiated", string.Empty);
            return StartReadInternal(plateOrCuvetteSetSection, suppressPrompts, true);
        }

        private bool StartReadInternal(PlateOrCuvetteSetSection plateOrCuvetteSetSection, bool suppressPrompts, bool isAppendRead)
        {
            // With no section given, the single selected section is used. Anything other than a
            // plate or cuvette set makes the start return false.
            PlateOrCuvetteSetSection section = plateOrCuvetteSetSection ?? SelectedDocument.SelectedExperiment.SingleSelectedSection as PlateOrCuvetteSetSection;
            if (section == null)
                return false;

            if (!suppressPrompts)
            {
                // Prompted reads must first make sure the document is saved and that there is room
                // for the data. Suppressed reads skip both checks.
                if (!SaveFileIfRequired(section))
                    return false;

                if (!VerifyStorage(section.ReaderSettings, section.DataFileName))
                    return false;
            }

            // Exclude other attempts to Read or Delete
            lock (_readDeleteLock)
            {
                var success = section.ReadData(suppressPrompts, false, isAppendRead);
                if (success)
                {
                    // Read events are only wired up when the read actually started, so a failed
                    // start leaves the automation state at ready.
                    InitializeReadEvents();
                }

                return success;
            }
        }

        private ISmpServiceProvider _applicationServiceProvider;

        public IApplicationServiceProvider ApplicationServiceProvider
        {
            get
            {
                return _applicationServiceProvider;
            }
        }

        internal void StartAutoReadNextSection()
        {
            try
            {
                if (CommandController == null || !CommandController.IsUserLoggedIn)
                {
                    CleanupAfterAutoRead();
                    return;
                }

                // The expected type of the next section for Auto Read
                var currentPlateRead = CurrentSectionBeingRead as PlateSection;
                if (currentPlateRead == null)
                {
                    CleanupAfterAutoRead();
                    return;
                }

                var sectionToRead = GetNextPlateToRead(currentPlateRead);
                // Auto-read stops if there is no next plate, the next section is a cuvette set
                // that already has data, or the reader is paused by the user.
                if (!IsSectionAPlateOrAnEmptyCuvette(sectionToRead) || Reader.Status == ReaderInterface.ReaderStatus.UserPaused)
                {
                    CleanupAfterAutoRead();
                    return;
                }

                int timeInMilliseconds =
                    currentPlateRead.ParentExperiment.PlateSectionAutoReadDelayTime;

                // The flag is set before the timer is armed so that the UI shows a pending delayed
                // read for the whole delay. DelayedAutoRead's finally block and
                // CleanupAfterAutoRead clear it.
                ReadController.IsDelayedStartReadOn = true;
                // The log shows whole seconds through integer division, so a 2500 ms delay is
                // logged as 2.
                SmpLogger.Trace(TraceEventId.DocumentController, "[DocumentController] StartAutoReadNextSection", "Start timer(s): " + (timeInMilliseconds / 1000));
                // A single shot after the experiment's delay, in milliseconds; a period of
                // Infinite means the timer does not repeat.
                _delayTimer.Change(timeInMilliseconds, Timeout.Infinite);
            }
            catch
            {
                // Doesn't catch exceptions thrown on timer's thread
                CleanupAfterAutoRead();
                throw;
            }
        }

        public void CancelDelayedStartTimer()
        {
            _delayTimer.Change(Timeout.Infinite, Timeout.Infinite);
            CleanupAfterAutoRead();
        }

        private void DelayedStartRead(object stateInfo)
        {
            // DelayedAutoRead changes UI properties, so it should be on the main thread
            bool isMain = InvokeOnMainGUIThread(new EventHandler((a, d) => DelayedAutoRead()));
            if (isMain)
                DelayedAutoRead(); 
        }

        private PlateSection GetNextPlateToRead(PlateSection currentPlateRead)
        {
            // Chaining stops when the current plate has AutoRead off or a workflow is running,
            // because the workflow controls the order itself.
            if (!currentPlateRead.AutoRead || ApplicationServiceProvider.WorkflowAudit.WorkflowIsRunning())
                return null;

            // A non-plate next section, such as a cuvette set, turns into null through the as-cast
            // and ends the chain.
            return currentPlateRead.ParentExperiment != null ? currentPlateRead.ParentExperiment.GetNextPlateOrCuvetteToRead(currentPlateRead)
                                                                                                        as PlateSection
                                                             : null;
        }

        private void DelayedAutoRead()
        {
            SmpLogger.Trace(TraceEventId.DocumentController, "[DocumentController] DelayedAutoRead", string.Empty);
            try
            {
                try
                {
                    // User logs off
                    if (!CommandController.IsUserLoggedIn)
                        return;

                    // If something is very broken...
                    var currentPlateRead = CurrentSectionBeingRead as PlateSection;
                    if (currentPlateRead == null)
                        return;

                    var sectionToRead = GetNextPlateToRead(currentPlateRead);
                    if (sectionToRead == null)
                    {
                        CleanupAfterAutoRead();
                        return;
                    }

                    //if the user does not have overwrite permission
                    //and the plate already has data 
                    //don't delayed start, the user will have to change the number
                    //of starts in the Read dialog manually to start the read
                    //this prevents the messiness of asking if the user wants to 
                    //overwrite data when the user isn't around
                    if (!CommandController.HasUserPermissionToOverwritePlateCuvetteData && sectionToRead.HasData)
                        return;

                    // Anything else is the main control's responsibility
                    if (!IsSectionAPlateOrAnEmptyCuvette(sectionToRead))
                        return;
                    // Prompts are not suppressed here, so the save-before-read check and the
                    // storage check still run for auto-read plates.
                    StartReadInternal(sectionToRead, false, false);
                }
                catch
                {
                    CleanupAfterAutoRead();
                    throw;
                }
            }
            finally
            {
                // Always reset this flag; it's the last thing we do!
                ReadController.IsDelayedStartReadOn = false;
            }
        }

        private void CleanupAfterAutoRead()
        {
            // Don't let these get out of sync
            if (ReadController != null)
                ReadController.IsDelayedStartReadOn = false;

            CurrentSectionBeingRead = null;
        }

        private static bool IsSectionAPlateOrAnEmptyCuvette(PlateOrCuvetteSetSection section)
        {
            var plateSection = section as PlateSection;
            var cuvetteSection = section as CuvetteSetSection;

            if (plateSection != null || (cuvetteSection != null && !cuvetteSection.HasData))
            {
                return true;
            }
            return false;
        }

        private bool VerifyStorage(ReaderSettingsBase settings, string dataFileName)
        {
            var settings2 = settings as IReaderSettingBaseVersion2;
            if (settings2 == null)
                return true;

            var reader2 = Reader as IReaderPluginVersion2;
            if (reader2 == null)
                return true;

            var readSpaceRequirements = reader2.ReadSpaceRequirements(settings);
            if (readSpaceRequirements == null)
                return true;

            try
            {
                IStorageCheckerFactory storageFactory = StorageCheckerFactoryAccessor.StorageCheckerFactory;
                // A read that needs storage requires a saved data file, because free space is
                // measured on the file's folder.
                if (string.IsNullOrEmpty(dataFileName) || !File.Exists(dataFileName))
                {
                    User.NotifyOrConfirm(
                        new NotificationParameters(Resources.DocumentController_VerifyStorage_Data_File_Error_Caption,
                            Resources.DocumentController_VerifyStorage_UnsavedDocument_Message, ConfirmationOption.Ok));
                    return false;
                }

                var checker = storageFactory.GenerateStorageChecker(Directory.GetParent(dataFileName).FullName);
                var warningError = storageFactory.GenerateSpaceWarningError(User);
                return checker.Verify(readSpaceRequirements, warningError);
            }
            catch (Exception ex)
            {
                LoggerFactory.Logger.Debug(ex.ToString());
                return false;
            }
        }

        private bool SaveFileIfRequired(PlateOrCuvetteSetSection sectionToRead)
        {
            if (sectionToRead.ParentDocument.IsSaved)
                return true;

            //force the user to save when they run the reader and 
            //the reader is going to move the plate carrier in and out
            //this is to ensure that the auto save file gets uploaded at least once 
            //or make them save first
            //this validation needs to appear before the user decides to overwrite 
            //pre-existing data or not

            var settings2 = sectionToRead.CurrentReaderSettings as IReaderSettingBaseVersion2;
            // A prompt is only needed if the reader settings or the command controller require a
            // save before reading. Otherwise an unsaved document may be read.
            if ((settings2 == null || !settings2.IsSaveBeforeDataOperationRequired())
                && (!CommandController.IsSaveBeforeReadRequired))
                return true;

            var savePromptOption =
                new NotificationParameters(ConfirmationOption.YesNo)
                { MessageKey = "SaveFileMessagePromptForImagingCartridge" };

            ConfirmResponse userResponse = User.NotifyOrConfirm(savePromptOption);
            if (userResponse == ConfirmResponse.Confirmed)
                return SaveDocument(sectionToRead.ParentDocument, false);
            return false;
        }

        /// <summary>
        /// Tells the document controller to set the selected document to browser.
        /// </summary>
        public void SetSelectedDocumentToBrowser()
        {
            if (!mBrowserSelected)
            {
                mBrowserSelected = true;
                mSelectedDocument = null;
                // The selection is cleared while the browser is shown, and listeners get null for
                // both the new and the old document.
                DocumentSelectionChanged(this, new DocumentSelectedEventArgs(null, null));
            }
        }

        public bool BrowserSelected { get { return mBrowserSelected; } }

        public PlateOrCuvetteSetSection GetNextDataSection()
        {
            if(SelectedDocument==null) return null;
            var currentplate = SelectedDocument.SelectedExperiment.SingleSelectedSection;
            if (currentplate == null) return null;
            return currentplate as PlateOrCuvetteSetSection ?? 
                SelectedDocument.SelectedExperiment.GetNextPlateOrCuvetteToRead(currentplate);

        }

        #region ########### Reader Events ############

        /// <summary>
        /// This method processes the events required to initialize the Read of a plate or a cuvette.
        /// </summary>
        private void InitializeReadEvents()
        {
            ApplicationAutomationState = ApplicationAutomationState.ProcessingCommand;
            // The handler removes itself when the reader stops, so each successful start adds
            // exactly one subscription.
            if (ReadController != null)
                ReadController.ReaderStopped += ReadController_ReaderStopped;
        }

        private void ReadController_ReaderStopped(object sender, EventArgs e)
        {
            SendStartInfoToInstrumentDisplay(false);
            if (ReadController != null)
                ReadController.ReaderStopped -= ReadController_ReaderStopped;
            ApplicationAutomationState = ApplicationAutomationState.ReadyForNextCommand;
        }
    
        #endregion
        
        #region ########### Audit Trail ############

        /// <summary>
        /// This object is used to write any change to the document and what the reason was for the change.
        /// </summary>
        public IAudit AuditLog
        {
            get { return _auditLog == null? null : _auditLog.Value; }
            // A new Lazy wraps the assigned audit object, so later reads return it without calling
            // the factory.
            internal set { _auditLog = new Lazy<IAudit>(() => value); }
        }



        #endregion

        #region Read Background

        public void StartReadRef()
        {
            // Don't let us do 2 things at once!
            lock (_readDeleteLock)
            {
                var section = SelectedDocument.SelectedExperiment.SingleSelectedSection as CuvetteSetSection;
                if (section != null)
                {
                    var success = section.ReadRef(false);
                    if (success)
                    {
                        InitializeReadEvents();
                    }
                }
            }
        }

        #endregion
        public ISoftMaxProGxP GetGxpPlugin() { return GALRARIX.PluginManager.PluginManager.GetLoadedPlugin<GALRARIX.SoftMaxProGxPInterface.ISoftMaxProGxP>(GALRARIX.PluginManager.PluginManager.GxPPlugin); }

        public void RegisterExtension(IExtension extension)
        {
            extension.SetServices(ApplicationServiceProvider);
            var extensionFactory = extension as IDocumentExtensionFactory;
            if (extensionFactory != null)
                _documentFactory.AddExtension(extensionFactory);
        }

        public void StopRead()
        {
            mReadController.StopRead();
            ApplicationAutomationState = ApplicationAutomationState.ReadyForNextCommand;
            CleanupAfterAutoRead();
        }
        public void SaveDocument(bool isSaveAs)
        {
            SaveDocument(SelectedDocument, isSaveAs);
        }

        /// <summary>
        /// Save the Document if prompts were not involved.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="isSaveAs"></param>
        public bool SaveDocument(IDocument document, bool isSaveAs)
        {
            if (document == null)
                return false;

            if(document.IsLegacyFile())
            {
                var confirmationMessage = new NotificationParameters(ConfirmationOption.Ok)
                {
                    MessageText = Resources.AboutToSaveLegacyFile
                };
                User.NotifyOrConfirm(confirmationMessage);
            }

            if(isSaveAs && document.HasPlateWithBigData())
            {
                var confirmationMessage = new NotificationParameters(ConfirmationOption.YesNo)
                {
                    MessageText = Resources.SavingExternalDataCouldTakeLongTime
                };
                var userResponse = User.NotifyOrConfirm(confirmationMessage);
                if(userResponse != ConfirmResponse.Confirmed)
                {
                    return false;
                }
            }

            FileSelection fileSelection = document.GetSaveDocumentFileInfo(isSaveAs);
            if (fileSelection == null)
                return false;

            return SaveDocument(document, isSaveAs, fileSelection);
        }

        public bool SaveDocument(IDocument document, bool isSaveAs, FileSelection fileSaveSelection)
        {
            bool result = SaveDocument(document, isSaveAs, true, fileSaveSelection);
            // External-settings dirty flags are reset only when the document ended up saved; a
            // cancelled or failed save keeps them so the close prompt still appears.
            if (!document.IsSaved)
            { 
                return false;
            }
            ResetExternalPropertiesOfAnySectionIsModfied(document);

            return result;
        }

        public bool SaveDocument(IDocument document, bool isSaveAs, bool promptForOverwrite, FileSelection fileSaveSelection)
        {
            // Save As is forced for untitled documents and for auto-recovered files whose original
            // name cannot be saved to. The existence check below only applies in that case.
            bool shouldPerformSaveAs = IsSaveAsDialogNeeded(isSaveAs, document);

            bool existingFile = shouldPerformSaveAs && File.Exists(fileSaveSelection.FileName);
            // Any untitled document counts as a rename. A titled one counts only if the target
            // differs from its current data file by ordinal, case-sensitive comparison.
            bool fileNameDiffersFromCurrentDocumentName = document.IsUntitled || !fileSaveSelection.FileName.Equals(document.DataFileName);

            bool isProtocolFile = fileSaveSelection.FileType == SMPFileType.Protocol;

            if (existingFile) // Deal with overwrite prompt if the file already exists
            {
                var isFileOverWriteAllowedByGxPIntegration =
                    PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).IsFileOverWriteAllowed();

                // When the GxP integration forbids overwriting, an existing target always blocks
                // the save, whatever promptForOverwrite says.
                if (isFileOverWriteAllowedByGxPIntegration)
                {
                    if (promptForOverwrite)
                    {
                        var confirmationMessage =
                                new NotificationParameters(ConfirmationOption.YesNo)
                                {
                                    MessageText = Resources.FileOverwriteConfirmation
                                };
                        ConfirmResponse result = User.NotifyOrConfirm(confirmationMessage);

                        if (result != ConfirmResponse.Confirmed)
                            return false;
                    }
                }
                else
                {
                    //Overwriting the existing data file (to clean up) - but GxP prohibited to
                    var confirmationMessage =
                            new NotificationParameters(ConfirmationOption.Ok)
                            {
                                MessageText = Resources.CannotOverWriteToExistingFile
                            };
                    User.NotifyOrConfirm(confirmationMessage);
                    return false;
                }
            }

            if (shouldPerformSaveAs && IsDocumentAlreadyOpen(fileSaveSelection.FileName))
            {
                // Saving onto another open document's file is refused unless the target is this
                // document's own file.
                if (SelectedDocument.IsUntitled || fileNameDiffersFromCurrentDocumentName)
                {
                    NotificationParameters saveAlreadyOpenConfirmation = new NotificationParameters(ConfirmationOption.Ok)
                    {
                        MessageKey = "SaveFileWithSameNameAsAlreadyOpenedFileName"
                    };
                    User.NotifyOrConfirm(saveAlreadyOpenConfirmation);
                    return false;
                }
            }

            // Now, the FileName is available for save
            if (existingFile && fileNameDiffersFromCurrentDocumentName && !isProtocolFile)
            {
                try
                {
                    if (!CleanUpFileLocation(fileSaveSelection.FileName))
                        return false;
                }
                catch (Exception ex)
                {
                    // Only IO and access errors during cleanup become a user message; any other
                    // error propagates.
                    if (ex is IOException || ex is UnauthorizedAccessException)
                    {
                        NotificationParameters confirmationMessage =
                            new NotificationParameters(ConfirmationOption.Ok)
                            {
                                MessageText = Resources.FailedToCleanUpBeforeOverwrite
                            };
                        User.NotifyOrConfirm(confirmationMessage);
                        return false;
                    }
                    else throw;
                }
            }

            // Workflow activities are written to the audit trail before the file is written, so
            // the saved file reflects them.
            ApplicationServiceProvider.WorkflowAudit.LogAllWorkflowActivities();

            string originalFileName = document.OriginalFileName;
            if (IsDocumentCreatedUsingNonCompliantFile(originalFileName, fileSaveSelection))
            {
                AuditLog.Audit(new DocumentCreatedUsingNonCompliantSmpAuditMessage(document));
            }

            if (!IsGxPFile(fileSaveSelection))
            {
                Dictionary<string, IEnumerable<ISoftMaxProAudit>> auditKeyValuePair =
                    new Dictionary<string, IEnumerable<ISoftMaxProAudit>>
                    {
                        {
                            document.GetAuditId(), new Collection<ISoftMaxProAudit>()
                        }
                    };
            }

            bool ret = document.Save(fileSaveSelection, isSaveAs);
            
            // The recent list and the auto-save sync are updated only when Save returned true and
            // the document reports itself saved.
            if (ret && document.IsSaved)
            {
                document.AutoExportViewModel.SyncAutoSaveWithCurrentDocument();
                if (IsExpectedFileExtension(document))
                {
                    mRecentDocuments.SetMostRecent(new FileInfo(document.DataFileName));
                }
            }
            return ret;
        }

        private bool CleanUpFileLocation(string fileLocation)
        {
            string directoryName = Path.GetDirectoryName(fileLocation);
            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileLocation);

            if (string.IsNullOrEmpty(directoryName))
                throw new ArgumentException(@"File directory name is invalid");
            if (string.IsNullOrEmpty(fileNameWithoutExtension))
                throw new ArgumentException(@"File name is invalid");

            string fileDataFolder = Path.Combine(directoryName, fileNameWithoutExtension);
            if (string.IsNullOrEmpty(fileDataFolder))
                throw new ArgumentException(@"File data folder is invalid");

            // The folder named after the file, for example C:\Data\Run1 for C:\Data\Run1.xyz,
            // holds external data and is deleted recursively only if the user confirms.
            if (Directory.Exists(fileDataFolder))
            {
                NotificationParameters confirmationMessage =
                   new NotificationParameters(ConfirmationOption.YesNo)
                   {
                       MessageText = string.Format(Resources.DirectoryIsAboutToBeDeletedPrompt, fileDataFolder, Environment.NewLine)
                   };
                if (User.NotifyOrConfirm(confirmationMessage) != ConfirmResponse.Confirmed)
                    return false;

                Directory.Delete(fileDataFolder, true);
            }
            // The file is deleted only after the folder step; if the user declines, nothing is
            // removed.
            File.Delete(fileLocation);

            return true;
        }

        private bool IsGxPFile(FileSelection fileSelection)
        {
            ISoftMaxProGxP gxpPlugin =
                PluginManager.GetLoadedPlugin<GALRARIX.SoftMaxProGxPInterface.ISoftMaxProGxP>(
                    GALRARIX.PluginManager.PluginManager.GxPPlugin);
            string fileExtension = Path.GetExtension(fileSelection.FileName);

            // The leading dot is removed before comparing, so ".ABC" matches an "abc" extension; a
            // file with no extension is never treated as GxP.
            return !string.IsNullOrEmpty(fileExtension) && gxpPlugin.HasGxPMenu
                   && (gxpPlugin.GetProtocolAndDataFileExtension().Equals(fileExtension.Remove(0, 1),
                           StringComparison.CurrentCultureIgnoreCase)
                       || gxpPlugin.GetProtocolFileExtension().Equals(fileExtension.Remove(0, 1),
                           StringComparison.CurrentCultureIgnoreCase));
        }

        private static bool IsDocumentCreatedUsingNonCompliantFile(string originalfileName, FileSelection fileSaveSelection)
        {
            if (String.IsNullOrEmpty(Path.GetExtension(originalfileName)))
                return false;

            var extensionFromFileSelection = Path.GetExtension(fileSaveSelection.FileName);
            if (String.IsNullOrEmpty(extensionFromFileSelection))
                return false;

            string newFileExtension =
                extensionFromFileSelection.ToLower()
                    .Remove(0, 1);

            string protocolExtension =
                PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin)
                    .GetProtocolFileExtension();

            string dataExtension =
                PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin)
                    .GetProtocolAndDataFileExtension();

            Collection<string> extensionCollection = GetCompliantFilesCollection(protocolExtension, dataExtension);

            if (!string.IsNullOrEmpty(originalfileName))
            {
                string originalFileExtension =
                    Path.GetExtension(originalfileName).ToLower().Remove(0, 1);

                // Only a file that came from a non-compliant extension and is now being saved with
                // the data extension counts; a protocol save is not flagged.
                return !extensionCollection.Contains(originalFileExtension) && dataExtension.Equals(newFileExtension,StringComparison.CurrentCultureIgnoreCase);
            }

            return false;
        }

        private static Collection<string> GetCompliantFilesCollection(string protocolFileExtension, string dataFileExtension)
        {
            var fileExtensionsCollection = new Collection<string>();
            fileExtensionsCollection.Add(dataFileExtension);
            fileExtensionsCollection.Add(protocolFileExtension);
            fileExtensionsCollection.Add(ResourceHelper.GetString("LegacyGxPProtocolFileExtension"));
            fileExtensionsCollection.Add(ResourceHelper.GetString("LegacyGxPDataFileExtension"));

            return fileExtensionsCollection;
        }

        private static bool IsSaveAsDialogNeeded(bool isSaveAs, IDocument document)
        {
            bool autoRecoveredFileNotYetSavedToOriginalNameProhibitedByGxPSettings =
                OpenSaveDialogHelper.DataPersistence.AutoSelect.Recovery.IsAutoRecoveredFile(document.DataFileName, DocumentController.GetAutoSaveFolder()) &&
                (!Document.FileCanBeSaved(document.OriginalFileName));

            // The non-short-circuit | makes the auto-recovery check run whether or not isSaveAs is
            // set.
            bool shouldPerformSaveAs = (isSaveAs || document.IsUntitled) | autoRecoveredFileNotYetSavedToOriginalNameProhibitedByGxPSettings;

            return shouldPerformSaveAs;
        }

        /// <summary>
        /// This property returns the Serialization Manger used to handle Serialization of Objects.
        /// </summary>
        public SerializationManager SMPSerializer
        {
            get
            {
                return mSMPSerialiser;
            }
            set
            {
                mSMPSerialiser = value;
            }
        }

        /// <summary>
        /// A public method to be used to determine a file type based on extension.
        /// </summary>
        /// <param name="file">The file in question.</param>
        /// <returns>The SMP file type.</returns>
        public static SMPFileType GetSMPFiletype(string file)
        {
            string fileExtension = Path.GetExtension(file);
            fileExtension = !string.IsNullOrEmpty(fileExtension) ? fileExtension.ToLower().Remove(0, 1) : string.Empty;

            string protocolExtension =
                PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).GetProtocolFileExtension();
            string dataExtension =
               PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).GetProtocolAndDataFileExtension();
            string legacyProtocolFileExtension = ResourceHelper.GetString("LegacyProtocolFileExtension");
            string legacyDataExtension = ResourceHelper.GetString("LegacyDataFileExtension");
            string legacyGxPProtocolFileExtension = ResourceHelper.GetString("LegacyGxPProtocolFileExtension");
            string legacyGxPDataExtension = ResourceHelper.GetString("LegacyGxPDataFileExtension");
            string smpProtocolFileExtension = ResourceHelper.GetString("SMPProtocolFileExtension");
            string smpDataFileExtension = ResourceHelper.GetString("SMPDataFileExtension");
            SMPFileType fileType = SMPFileType.Unknown;

            var supportedExtensions = PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).GetFilterEntriesForOpen(SMPConstants.GetVersionStringWithPoints);

            //Handling legacy files
            if (file.EndsWith(Resources.TextPlateFileExtensionComboItem) || file.Contains(Resources.XlsPlateFileExtensionComboItem))
            {
                fileType = SMPFileType.Plate;
            }
            else
            if (file.EndsWith(Resources.TextListFileExtensionComoItem) || file.Contains(Resources.XlsListFileExtensionComboItem))
            {
                fileType = SMPFileType.PlateList;
            }
            else
            if (file.EndsWith("." + Resources.XmlFileExtension))
            {
                fileType = SMPFileType.ReducedData;
            }
            else
            if (file.EndsWith("." + Resources.PdfFileExtension))
            {
                fileType = SMPFileType.PDF;
            }
            else if (!supportedExtensions.ContainsKey(fileExtension.ToLower(CultureInfo.InvariantCulture)))
            {
                return fileType;
            }
            else if (fileExtension.Equals(protocolExtension, StringComparison.CurrentCultureIgnoreCase) 
                || fileExtension.Equals(smpProtocolFileExtension, StringComparison.CurrentCultureIgnoreCase))
            {
                fileType = SMPFileType.Protocol;
            }
            else if (fileExtension.Equals(dataExtension, StringComparison.CurrentCultureIgnoreCase)
                || fileExtension.Equals(smpDataFileExtension, StringComparison.CurrentCultureIgnoreCase))
            {
                fileType = SMPFileType.ProtocolAndData;
            }
            else if (fileExtension.Equals(legacyProtocolFileExtension, StringComparison.CurrentCultureIgnoreCase)
                     || fileExtension.Equals(legacyGxPProtocolFileExtension, StringComparison.CurrentCultureIgnoreCase))
            {
                fileType = SMPFileType.LegacyProtocol;
            }
            else if (fileExtension.Equals(legacyDataExtension, StringComparison.CurrentCultureIgnoreCase)
                || fileExtension.Equals(legacyGxPDataExtension, StringComparison.CurrentCultureIgnoreCase))
            {
                fileType = SMPFileType.LegacyProtocolAndData;
            }

            return fileType;
        }

        public static string GetExtensionForFileType(SMPFileType fileType)
        {
            string extension = string.Empty;
            switch (fileType)
            {
                case SMPFileType.Protocol:
                    extension = PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).GetProtocolFileExtension();
                    break;
                case SMPFileType.ProtocolAndData:
                    extension = PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).GetProtocolAndDataFileExtension();
                    break;
                case SMPFileType.LegacyProtocolAndData:
                    extension = ResourceHelper.GetString("LegacyDataFileExtension");
                    break;
                case SMPFileType.LegacyProtocol:
                    extension = ResourceHelper.GetString("LegacyProtocolFileExtension");
                    break;
                case SMPFileType.LegacyProtocolAndDataGxP:
                    extension = ResourceHelper.GetString("LegacyGxPDataFileExtension");
                    break;
                case SMPFileType.LegacyProtocolGxP:
                    extension = ResourceHelper.GetString("LegacyGxPProtocolFileExtension");
                    break;
                case SMPFileType.ReducedData:
                case SMPFileType.Liquid:
                    extension = ResourceHelper.GetString("XmlFileExtension");
                    break;
                case SMPFileType.PlateList:
                case SMPFileType.Plate:
                    extension = ResourceHelper.GetString("TextFileExtension");
                    break;
                case SMPFileType.WellMap:
                    extension = ResourceHelper.GetString("ShareProtocolFileExtension");
                    break;
                case SMPFileType.PlateListExcel:
                    extension = ResourceHelper.GetString("XlsFileExtension");
                    break;
            }

            return extension;
        }

        public string ShowOpenFileResult(FileSelection fileSelection)
        {
            string fileDialogResult = string.Empty;

            switch (fileSelection.FileOperationResult)
            {
                case FileOperationResult.OfflineError:
                    fileDialogResult = "Offline";
                    break;
                case FileOperationResult.FileCorrupted:
                    fileDialogResult = "FileCorrupted";
                    break;
                case FileOperationResult.FileOpenedByAnotherProcess:
                    fileDialogResult = "FileOpenedByAnotherProcess";
                    break;
                case FileOperationResult.FilenameNotValid:
                    fileDialogResult = "FilenameNotValid";
                    break;
                case FileOperationResult.FileAlreadyOpened:
                    fileDialogResult = "FileAlreadyOpened";
                    break;
                case FileOperationResult.LegacyFileMissingReaderSettings:
                    fileDialogResult = "OpenLegacyFileErrorReaderSettings";
                    break;
                case FileOperationResult.LegacyFileNewVersion:
                    fileDialogResult = "OpenLegacyFileErrorNewVersion";
                    break;
                case FileOperationResult.LegacyFileOldVersion:
                    fileDialogResult = "OpenLegacyFileErrorOldVersion";
                    break;
                case FileOperationResult.LegacyFileFromUnsupportedInstrument:
                    fileDialogResult = "OpenLegacyFileUnsupportedInstrument";
                    break;
                case FileOperationResult.LegacyFileCorrupted:
                    fileDialogResult = "OpenLegacyFileCorrupted";
                    break;
                case FileOperationResult.LegacyFileCuvetteSectionsNotSupported:
                    fileDialogResult = "OpenLegacyFileErrorCuvettesNotSupported";
                    break;
                case FileOperationResult.LegacyFileInvalidSectionName:
                    fileDialogResult = "OpenLegacyFileErrorBadSectionName";
                    break;
                case FileOperationResult.FileNotFound:
                    fileDialogResult = "FileDoesNotExist";
                    break;
                case FileOperationResult.InsufficientPermission:
                    fileDialogResult = "InsufficientPermission";
                    break;
                case FileOperationResult.MissingReaderPlugin:
                    fileDialogResult = "MissingReaderPlugin";
                    break;
                case FileOperationResult.FileVersionCompatibility:
                    fileDialogResult = "FileVersionCompatibility";
                    break;
                case FileOperationResult.ReaderNotLoaded:
                    fileDialogResult = "ReaderNotLoaded";
                    break;
                case FileOperationResult.FileAlteredOrModified:
                    fileDialogResult = "FileAlteredOrModified";
                    break;
                case FileOperationResult.InsufficientPrivileges:
                    fileDialogResult = "NoPermission";
                    break;
                case FileOperationResult.LeftUnprocessed:
                case FileOperationResult.Success:
                case FileOperationResult.None:
                case FileOperationResult.GeneralError:
                    break;
            }
            return fileDialogResult;
        }

        /// <summary>
        /// This method checks to see if a File is even possible to be opened and handles existing document checks of opened files.
        /// The final call is made to a method to determine which Open File and Get Document Method needs to be invoked based on file type.
        /// </summary>
        /// <param name="fileSelection">File Name</param>
        /// <param name="newDocument">New Document</param>
        /// <returns></returns>
        public FileOperationResult OpenFileAndGetDocument(FileSelection fileSelection, out Document newDocument)
        {
            newDocument = null;

            // Already-open files are refused before any conversion or locking, so opening the same
            // file twice never takes a second lock.
            if (IsDocumentAlreadyOpen(fileSelection.FileName))
            {
                return FileOperationResult.FileAlreadyOpened;
            }
            
            if (fileSelection.FileType == SMPFileType.LegacyProtocol || fileSelection.FileType == SMPFileType.LegacyProtocolAndData)
            {
                return OpenLegacyFileAndGetDocument(fileSelection, out newDocument);
            }
            
            return OpenCurrentFileFormatAndGetDocument(fileSelection, out newDocument);
        }

        private FileOperationResult OpenCurrentFileFormatAndGetDocument(FileSelection fileSelection, out Document newDocument)
        {
            newDocument = null;
            Stream stream = null;
            SmpLogger.Trace(TraceEventId.DocumentOpen, "[DocumentController] File Open",
                fileSelection.FileName);

            //Force user to auto select view to aggregate data.
            OpenSavePersistence.AutoSelect.User = GetOpenSaveUser();
            if (fileSelection.UseFilebased)
                stream = OpenSavePersistence.Filebased.GetData(fileSelection);
            else
                stream = OpenSavePersistence.AutoSelect.GetData(fileSelection);

            // For a locked selection, the prompt is skipped in automation mode and only a Cancel
            // answer aborts; Yes and No both continue with the open.
            if (fileSelection.IsLocked)
            {
                bool abort =
                    !CommandController.IsAutomationModeEnabled &&
                    User.NotifyOrConfirm(
                        new NotificationParameters(ConfirmationOption.YesNo)
                        {MessageKey = "OpenLockedDocumentProtected"}) ==
                    ConfirmResponse.Canceled;

                if (abort)
                    return FileOperationResult.None;
            }

            // Any result other than Success from the persistence layer releases the lock taken
            // while fetching the data, so a failed open leaves no file locked.
            if (fileSelection.FileOperationResult != FileOperationResult.Success)
            {
                OpenSavePersistence.AutoSelect.UnlockDocument(fileSelection.FileName);

                return fileSelection.FileOperationResult;
            }

            // Auto-recovered files are marked locked before deserialising; the flag is only set
            // here, never cleared.
            if (fileSelection.IsAutoRecover)
                fileSelection.IsLocked = true;

            SerializableDocumentData serializableDocumentData;
            FileOperationResult result = SMPSerializer.DeserializeDocumentFile(fileSelection, stream, out serializableDocumentData);
            // FileAlteredOrModified still builds the document, and that result is returned as a
            // warning instead of Success, so the caller can both show the document and report the
            // alteration.
            if (result == FileOperationResult.Success || result == FileOperationResult.FileAlteredOrModified)
            {
                FileOperationResult resultCreateDocument = CreateDocument(serializableDocumentData, fileSelection, out newDocument);
                if (resultCreateDocument != DocumentFactory.NoError)
                {
                    OpenSavePersistence.AutoSelect.UnlockDocument(fileSelection.FileName);
                    if (stream != null)
                        stream.Close();
                    return resultCreateDocument;
                }

                //Covers scenario where document imported from other SMP plugin is the same as previously imported
                //Also covers scenario where everytime SMP starts new file is created but the name is not "Untitled"
                //No need for prompting 'do you want to overwrite it?' as it is clean overwrite! avoid logging FileOverWrite: succeed too!
                if (fileSelection.FileName.Contains(DefaultProtocolFolder) && !IsDefaultProtocolFile(fileSelection))
                {
                    newDocument.AutoExportViewModel.CleanUpLocations();
                    newDocument.AutoSaveViewModel.CleanUpLocations();
                }
                //Adjusting locations for older builds when Protocol location concept was non existent
                newDocument.AutoExportViewModel.CleanUpOldDefaultFolders(newDocument.ProtocolPath.DirectoryName);

                // Only ProtocolAndData files hand the stream to the document, which then owns it;
                // every other file type closes the stream here.
                if (fileSelection.FileType == SMPFileType.ProtocolAndData)
                {
                    newDocument.SetDataFile(fileSelection.FileName, stream);
                }
                else
                {
                    stream.Close();
                }

                //set the last opened file from file dialog
                //ignore auto recovery file name as they are ugly and NA for the user
                //ignore file types that cannot cause a data file!
                if (fileSelection.FileType != SMPFileType.Protocol
                    && newDocument.IsSaved
                    && !newDocument.IsAutoRecoveredFile()
                    && IsExpectedFileExtension(newDocument))
                {
                    {
                        mRecentDocuments.SetMostRecent(new FileInfo(newDocument.DataFileName));
                    }
                }

                if (fileSelection.FileType == SMPFileType.Protocol)
                {
                    bool gxpPluginAvailable =
                        PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).HasGxPMenu;
                    bool userHasLockPermission =
                        PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).HasUserPermission(SMPAdminPermissions.SmpUnlockLockInstrument);

                    newDocument.IsLocked = false;
                    string documentState = gxpPluginAvailable
                        ? " - " + Properties.Resources.DocumentStatus + newDocument.DocumentState.DisplayName()
                        : "";

                    // A locked protocol opened in GxP by a user without the ReadInstrumentLocked
                    // permission stays view-only. It keeps its file name as OriginalFileName, so
                    // closing it does not ask to save the template.
                    if (newDocument.DocumentState.IsKindOfLockedProtocol() && gxpPluginAvailable && !userHasLockPermission)
                    {
                        newDocument.SetDocumentName(Properties.Resources.ProtocolViewOnly +
                                                    newDocument.ProtocolPath.Name.Replace(
                                                        newDocument.ProtocolPath.Extension, string.Empty), false);
                        // The footer is built from the currently selected document's name, which
                        // may differ from the document just opened; with no selection only the
                        // status suffix is left.
                        newDocument.CustomizableHeaderAndFooterViewModel.PageFooterLeftContent = mSelectedDocument?.Name
                                                                                                 + documentState;
                        //this avoids the not saved, do you wish to save and
                        //the picking of save file for locked files meant to be shared as templates
                        //per 10CFR part 11            
                        newDocument.OriginalFileName = newDocument.DataFileName;

                        newDocument.Notify();

                        AuditLog.Audit(
                            new DocumentOpenedAuditMessage(newDocument.DocumentStorageInfo.ResolvedFileName,
                                GetGxPLicenseKey(),
                                ApplicationSettingsHelper.GetSmpApplicationName(), newDocument));
                    }
                    else
                    {
                        // The Guid of the protocol is kept as ParentGuid only when the selection
                        // came from a store item, meaning ItemGuid is not empty. The document then
                        // gets a new Guid of its own.
                        if (!Guid.Empty.Equals(fileSelection.ItemGuid))
                            newDocument.DocumentStorageInfo.ParentGuid = newDocument.DocumentGuid;
                        // Giving the document a new Guid makes the data document created from a
                        // protocol a separate item from its template.
                        newDocument.DocumentGuid = Guid.NewGuid();

                        newDocument.DocumentType = DocumentType.Data;
                        RefreshGxPInfo(newDocument);

                        AuditLog.Audit(
                            new NewDocumentAuditMessage(
                                GetGxPLicenseKey(),
                                ApplicationSettingsHelper.GetSmpApplicationName(), newDocument, fileSelection.ResolvedFileName));

                        //do not leak another user/entity's signatures, UI allows the user to remove specific entities
                        if (GetGxpPlugin().HasUserPermission(SMPAdminPermissions.SmpUnlockLockInstrument))
                            newDocument.RemoveSignedStatements();
                        else
                            newDocument.RemoveSignatures();

                        //unlock and forcefully set to Draft only if GxP plugin is present with permissions to lock and unlock
                        if (gxpPluginAvailable && userHasLockPermission)
                            newDocument.DocumentState = DocumentStatus.Draft;
                        else
                            //DocumentState setting here will be overwritten once the GxP online state data arrives - see GxPController
                            newDocument.DocumentState = fileSelection.Status;

                        // Clearing DataFileName makes the protocol-based document unsaved, so the
                        // first save asks for a new name instead of overwriting the protocol.
                        newDocument.DataFileName = string.Empty;

                        newDocument.CustomizableHeaderAndFooterViewModel.PageFooterLeftContent = 
                            newDocument.Name + documentState;
                    }
                }
                else
                {
                    AuditLog.Audit(
                        new DocumentOpenedAuditMessage(newDocument.Name.StartsWith(@"~")?newDocument.Name : newDocument.DocumentStorageInfo.ResolvedFileName,
                            GetGxPLicenseKey(),
                            ApplicationSettingsHelper.GetSmpApplicationName(),newDocument));
                }

                //Ensures that auto export directories are available and marked if autoexport is enalbled
                //before reading any data
                //directory validity does not check for filenames which is validated at the end of read
                //filenames when invalid cause branching of data files using increment
                //if SaveDataAfterRead is unchecked this is a skip
                if (newDocument.AutoExportViewModel.IsSaveDataAfterReadChecked)
                {
                    //validity tests must be done from top to bottom to avoid shortcircuiting the filename test
                    //if there is no directory path - branching filenames becomes indeterminate
                    //the concept here is the same as in ExperimentFolderAndFileTemplateController and its subclasses
                    if (newDocument.AutoExportViewModel.CheckAllAutoSaveDirectories(true))
                        newDocument.AutoExportViewModel.CheckAllAutoSaveFiles(true);
                }
                if (newDocument.AutoSaveViewModel.IsSaveDataAfterReadChecked)
                {
                    //validity tests must be done from top to bottom to avoid shortcircuiting the filename test
                    //if there is no directory path - branching filenames becomes indeterminate
                    //the concept here is the same as in ExperimentFolderAndFileTemplateController and its subclasses
                    if (newDocument.AutoSaveViewModel.CheckAllAutoSaveDirectories(true))
                        newDocument.AutoSaveViewModel.CheckAllAutoSaveFiles(true);
                }
                // A full collection is forced after a successful open because deserialising a
                // document can leave large temporary objects behind.
                GC.Collect();

                //Reporting original error too as a warning
                return result;
            }
            
            OpenSavePersistence.AutoSelect.UnlockDocument(fileSelection.FileName);

            if (stream != null)
                stream.Close();

            if (stream != null)
                stream.Dispose();
            stream = null;
            // The second collection runs on the failure path too, so memory held by a partly read
            // stream is reclaimed before the error is written to the audit trail.
            GC.Collect();
            AuditLog.Audit(new DocumentOpenedErrorAuditMessage(fileSelection.ResolvedFileName, GetGxPLicenseKey(), ApplicationSettingsHelper.GetSmpApplicationName()));

            return result;
        }

        //This method is utilized by Serivice to validate and import  
        public FileOperationResult OpenSMP5FileAndGetDocument(FileSelection fileSelection, string readerName, out Document newDocument, out Tuple<int, int, SerializableAuditData> auditDetails)
        {
            auditDetails = new Tuple<int, int, SerializableAuditData>(0, 0, null);
            FileOperationResult result = FileOperationResult.None;
            newDocument = null;

            if (!File.Exists(fileSelection.FileName))
                return FileOperationResult.FileNotFound;

            FileConverter converter = new FileConverter();
            using (ReaderFramework.IReaderPlugin tempReader = ReaderManager.Instance.GetNewOfflineReaderObject(readerName))
            {
                if (tempReader != null)
                {
                    ConvertResult results = ConvertResult.Incomplete;
                    results = converter.Convert(fileSelection.FileName, tempReader.ReaderModel);

                    if (results == ConvertResult.Success)
                    {
                        SerializableDocumentData serializableDocumentData = converter.GetSerializableDocumentData();
                        serializableDocumentData.IsGxPPluginAvailable = IsSmpInGxP();

                        IDocumentGeneratorResult generatorResult = _documentFactory.GetDocument(serializableDocumentData);
                        if (generatorResult != null && generatorResult.HasError)
                        {
                            return generatorResult.Result;
                        }
                        newDocument = generatorResult.NewDocument;

                        // The audit tuple carries the total statement count, the signed statement
                        // count, and the audit data, with the legacy audit note wrapped as a
                        // single entry.
                        int signedStatementCount = serializableDocumentData.GxPData.StatementSection.SerializableStatement.Count;

                        int signedStatementWithSignatureCount =
                            serializableDocumentData.GxPData.StatementSection.SerializableStatement.Where(item => item.IsSigned).Count();
                        SerializableAudit audit = new SerializableAudit();
                        audit.Note = serializableDocumentData.GxPData.AuditData.LegacyAuditData;
                        serializableDocumentData.GxPData.AuditData.SerializableAudit = new Collection<SerializableAudit>();
                        serializableDocumentData.GxPData.AuditData.SerializableAudit.Add(audit);
                        auditDetails = new Tuple<int, int, SerializableAuditData>(signedStatementCount,
                            signedStatementWithSignatureCount, serializableDocumentData.GxPData.AuditData);

                        result = FileOperationResult.Success;
                    }
                    else if (results == ConvertResult.CorruptedData)
                    {
                        result = FileOperationResult.FileAlteredOrModified;
                    }
                }
            }


            return result;
        }



        /// <summary>
        /// Handle opening a Legacy File
        /// </summary>
        /// <param name="fileSelection">File Name of the file to open.</param>
        /// <param name="newDocument">The Document.</param>
        /// <returns></returns>
        private FileOperationResult OpenLegacyFileAndGetDocument(FileSelection fileSelection, out Document newDocument)
        {
            newDocument = null;
            if (!File.Exists(fileSelection.FileName))
                return FileOperationResult.FileNotFound;

            FileOperationResult result = FileOperationResult.None;

            FileConverter converter = new FileConverter();
            ConvertResult results = ConvertResult.Incomplete;
            // Always try SM 5 reader model first; it'll be correct except for MP2 w/ SP1 files
            if (ReadController.Reader.ReaderModel.GetFamilyName().ToUpperInvariant() == "LMB" ||
                ReadController.Reader.ReaderModel.GetFamilyName().ToUpperInvariant() == "LMBX")
            {
                using (ReaderFramework.IReaderPlugin tempReader = ReaderManager.Instance.GetNewOfflineReaderObject("SPECTRAmax M5"))
                {
                    if (tempReader != null)
                    {
                        results = converter.Convert(fileSelection.FileName, tempReader.ReaderModel);
                    }
                }
            }

            if (results != ConvertResult.Success)
            {
                results = converter.Convert(fileSelection.FileName, ReadController.Reader.ReaderModel);
            }

            // Corrupted but converted data still opens, and the result FileAlteredOrModified is
            // returned as a warning.
            if (results == ConvertResult.Success || results == ConvertResult.CorruptedData)
            {
                SerializableDocumentData serializableDocumentData = converter.GetSerializableDocumentData();

                FileOperationResult resultCreateDocument = CreateDocument(serializableDocumentData, fileSelection, out newDocument);
                if (resultCreateDocument != DocumentFactory.NoError)
                    return resultCreateDocument;

                if(fileSelection.FileType == SMPFileType.LegacyProtocolAndData)
                {
                    newDocument.SetDataFile(fileSelection.FileName, null);
                }
                result = FileOperationResult.Success;

                if (results == ConvertResult.CorruptedData)
                    result = FileOperationResult.FileAlteredOrModified;
            }
            else
            {
                switch (results)
                {
                    case ConvertResult.MissingReaderSettings:
                        result = FileOperationResult.LegacyFileMissingReaderSettings;
                        break;

                    case ConvertResult.NewVersion:
                        result = FileOperationResult.LegacyFileNewVersion;
                        break;

                    case ConvertResult.OldVersion:
                        result = FileOperationResult.LegacyFileOldVersion;
                        break;

                    case ConvertResult.FromUnsupportedInstrument:
                        result = FileOperationResult.LegacyFileFromUnsupportedInstrument;
                        break;

                    case ConvertResult.CorruptedFile:
                        result = FileOperationResult.LegacyFileCorrupted;
                        break;

                    case ConvertResult.CuvetteSectionsNotSupported:
                        result = FileOperationResult.LegacyFileCuvetteSectionsNotSupported;
                        break;

                    case ConvertResult.InvalidSectionName:
                        result = FileOperationResult.LegacyFileInvalidSectionName;
                        break;
                }
            }

            return result;
        }

        private bool IsDocumentAlreadyOpen(string newDocumentFileName)
        {
            if (string.IsNullOrEmpty(newDocumentFileName))
                return false;

            foreach (Document eachDocument in mDocumentList.Values)
            {
                if (string.IsNullOrEmpty(eachDocument.DataFileName))
                {
                    continue;
                }

                // Forward slashes are normalised to backslashes before the comparison, but case
                // and relative paths are not. "C:/A/b.x" matches "C:\A\b.x", while "c:\a\b.x" does
                // not.
                string newDocumentFileNameNormalized = newDocumentFileName.Replace("/", @"\");
                string eachOpenDocumentNormalized = eachDocument.DataFileName.Replace("/", @"\");

                if (newDocumentFileNameNormalized.Equals(eachOpenDocumentNormalized))
                    return true;
            }
            return false;
        }
        #region ######## Close Document ########

        /// <summary>
        /// This method is used to Close all open documents and destroy all objects created in memory for open documents.
        /// </summary>
        //method marked as Public for testing purposes
        public FileOperationResult CloseOpenItems()
        {
            // Without save permission each document is selected and closed in turn, and every one
            // is attempted even after a refusal. The normal path below stops at the first refusal
            // instead.
            if (CommandController != null && !CommandController.UserHasPermissionToSaveDataOrProtocolFile)
            {
                List<Document> documentListCopy = mDocumentList.Values.ToList();
                bool allClosed = true;
                foreach (Document eachDocument in documentListCopy)
                {
                    SelectDocument(eachDocument.Key);
                    if (!SaveAndCloseDocument(eachDocument.Key, true))
                    {
                        allClosed = false;
                    }
                }
                return allClosed ? FileOperationResult.None : FileOperationResult.LeftUnprocessed;
            }

            User?.SetWaitVisual(SmpWaitOption.Wait);
            FileOperationResult result = CloseOpenDocuments();
            User?.SetWaitVisual(SmpWaitOption.Normal);

            // Any result other than LeftUnprocessed is reported as None.
            return result == FileOperationResult.LeftUnprocessed ? FileOperationResult.LeftUnprocessed : FileOperationResult.None;
        }

        public FileOperationResult CloseOpenDocuments()
        {
           if (mDocumentList == null)
                return FileOperationResult.None;

            List<Document> documentListCopy = mDocumentList.Values.ToList();

            foreach (Document eachDocument in documentListCopy)
            {
                if (!SaveAndCloseDocument(eachDocument.Key, true))
                {
                    return FileOperationResult.LeftUnprocessed;
                }
            }

            return FileOperationResult.None;
        }

        public FileOperationResult CloseDocuments()
        {
            if (mDocumentList == null)
                return FileOperationResult.None;

            List<Document> documentListCopy = mDocumentList.Values.ToList();

            foreach (Document eachDocument in documentListCopy)
                CloseDocument(eachDocument);

            return FileOperationResult.None;
        }

        /// <summary>
        /// This method determines if the document needs to present a message to the user indicating the document is dirty, and closes it based on the return of this.
        /// </summary>
        /// <param name="documentKey">The Key of the document to close</param>
        /// <returns>bool indicating whether the document closed or not.</returns>
        //method marked as Public for testing purposes
        public bool SaveAndCloseDocument(DocumentKey documentKey, bool isShowMessageBox=true)
        {
            Document document = mDocumentList[documentKey];

            // A document that is being read is never closed; the user is told, and false keeps it
            // open.
            if (document.IsReadingInProgress)
            {
                if (User != null)
                {
                    NotificationParameters confirmCloseOnReadMessage =
                        new NotificationParameters(ConfirmationOption.Ok)
                        { MessageKey = "CloseOnReadMessage" };

                    User.NotifyOrConfirm(confirmCloseOnReadMessage);
                }
                return false;
            }
            
            // External settings are checked first so that changes made outside the document, such
            // as a project switch, make it count as dirty.
            CheckIfExternalPropertiesOfAnySectionIsModfied(document);

            //some documents may not have been modified (clean) but while the document was open
            //the external settings have chang (like min pvalues, when changing projects w/ different roles)
            //the externalsettingsare dirty flag is set
            //and still a snapshot needs to be taken and the document needs to be prompted to be saved
            if (IsDocumentDirty(document))
                SelectDocument(documentKey);

            if (!CommandController.UserHasPermissionToSaveDataOrProtocolFile && IsDocumentDirty(document))
            {
                string noSaveMessageText = string.Format(CultureInfo.CurrentCulture,
                    ResourceHelper.GetString("CanQuitApplicationOrDocumentOnOkClickMessage"),
                    document.Name);

                string noSaveCaption = ResourceHelper.GetString("SoftMaxPro");

                //this is a case where the user does not have permission to overwrite an existing file by doing a save as so
                // just give the user a choice to continue or cancel.  If they decide to continue we perform a close without any question
                // to ask them to save is these are the permissions they have.

                MessageBoxResult closeWithoutSavingChoice = MessageBoxResult.OK;

                if (isShowMessageBox)
                {
                    ConfirmResponse closeWithoutSaving = User.NotifyOrConfirm(
                        new NotificationParameters(noSaveCaption, noSaveMessageText, ConfirmationOption.YesNo, MessageBoxImage.Error));
                    closeWithoutSavingChoice = closeWithoutSaving == ConfirmResponse.Confirmed
                                                   ? MessageBoxResult.OK
                                                   : MessageBoxResult.Cancel;
                }

                if (closeWithoutSavingChoice == MessageBoxResult.OK)
                {
                    // Without save permission the only choice is to close without saving or to
                    // keep the document open. With no message box shown, closing is the default.
                    CloseDocument(document);
                }

                return closeWithoutSavingChoice == MessageBoxResult.OK;
            }
            if (IsDocumentDirty(document))
            {
                if (!PromptAndSaveDocument(document))
                {
                    return false;
                }
            }

            CloseDocument(document);
            return true;
        }

        private static void CheckIfExternalPropertiesOfAnySectionIsModfied(Document document)
        {
            //check if any of the experiment and the sections have external settings are modified 
            foreach (IExperimentSection eachIExperiment in document.ExperimentList)
            {
                foreach (ISection eachISection in eachIExperiment.SectionList)
                {
                    eachISection.CheckIfExternalSettingsAreDirty();
                }
            }
        }

        private static void ResetExternalPropertiesOfAnySectionIsModfied(IDocument document)
        {
            //reset the external settings dirty flags of the experiments and the sections
            foreach (IExperimentSection eachIExperiment in document.ExperimentList)
            {
                foreach (ISection eachISection in eachIExperiment.SectionList)
                {
                    eachISection.ResetExternalSettingsAreDirty();
                }
            }
        }

        //method marked as Public for testing purposes
        public bool SaveDocumentWithPrompt()
        {
            if (mDocumentList == null)
                return true;

            var readingDocumentList = from doc in mDocumentList.Values
                                      where doc.IsReadingInProgress == true
                                      select doc;

            // While any read is running no prompt is shown and true is returned.
            if (readingDocumentList.Count() > 0)
                return true;

            var documentListCopy = mDocumentList.Values.ToList();
            foreach (var eachDocument in documentListCopy)
            {
                if (IsDocumentDirty(eachDocument))
                    SelectDocument(eachDocument.Key);

                // Dirty documents the user may not save are skipped, so they are not prompted for
                // here.
                if (!CommandController.UserHasPermissionToSaveDataOrProtocolFile && IsDocumentDirty(eachDocument))
                    continue;

                if (eachDocument.IsDirty)
                {
                    if (!PromptAndSaveDocument(eachDocument))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// This method is used to destroy the objected allocated in Memory and released all resource.
        /// </summary>
        /// <param name="document">The document to close.</param>
        public void CloseDocument(IDocument document)
        {
            ((Document) document).OnClose();

            lock(_autoSaveLock)
            {
                // In automation mode unsaved changes are dropped without a prompt, so the discard
                // is written to the audit trail explicitly.
                if (mReadController.IsInAutomationMode && document.IsDirty)
                {
                    AuditLog.Audit(new DocumentDiscardChangesAuditMessage(document));
                }

                AuditLog.Audit(new DocumentClosedAuditMessage(document));
                if (PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin) != null)
                {

                    UnsubscribeToSoftMaxProGxPDataModifiedEvent(document);
                    PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).FlushAuditData();
                    // Only saved, unlocked documents release their storage lock. A failed unlock
                    // is shown to the user only while GxP is reachable and is logged otherwise.
                    if (!document.IsLocked && document.IsSaved)
                    {
                        FileOperationResult unlockResult = OpenSavePersistence.AutoSelect.UnlockDocument(document.DataFileName);
                        if (unlockResult == FileOperationResult.GeneralError)
                        {
                            // Show message box for displaying user has no permission
                                var errorText = String.Format(
                                    CultureInfo.CurrentCulture, ResourceHelper.GetString("Unlock_Error"));
                                if (CanPerformGxPServiceAction(false))
                                {
                                    var confirmation = 
                                    User.NotifyOrConfirm(
                                        new NotificationParameters(ConfirmationOption.Ok, errorText));
                                }
                                else
                                {
                                    SmpLogger.Trace(TraceEventId.Error, "[DocumentController] "+errorText, string.Empty);
                                }
                            
                        }
                    }
                }
                // The selected document is disposed here and again further down, so Dispose on a
                // document has to tolerate being called twice.
                if (mSelectedDocument == document)
                {
                    mSelectedDocument.Dispose();
                    mSelectedDocument = null;
                }

                SmpLogger.Trace(TraceEventId.DocumentClose, "[DocumentController] File Close", "Document Name: " + document.Name);
                DocumentKey documentKey = document.Key;
                if (documentKey != null)
                {
                    string modelDocumentKey = documentKey.NameInModel;
                    if (!string.IsNullOrEmpty(modelDocumentKey))
                    {
                        DeleteAutoSaveRecoveryFile(document);
                        
                        var sc = ApplicationServiceProvider.GetDocumentServices(document) as SoftMaxPro.ViewController.Services.DocumentServices;
                        if (sc != null)
                            sc.DocumentClosed();

                        // The view document is disposed and removed before the model copy is
                        // deleted by its model key.
                        document.Dispose();
                        mDocumentList.Remove(documentKey);
                        mModelDocumentManager.DeleteDocument(modelDocumentKey);

                        document = null;
                    }
                }

                // When the last document closes, listeners get a null selection so the UI can
                // clear.
                if (mDocumentList.Count == 0)
                {
                    mSelectedDocument = null;
                    DocumentSelectionChanged(this, new DocumentSelectedEventArgs(null, null));
                }

                OnPropertyChanged("OpenDocuments");
            }
        }   

        public void CloseDocumentAndSelectPriorDocument()
        {
            lock(_autoSaveLock)
            {
                Document document = mSelectedDocument;
                mSelectedDocument = null;

                SmpLogger.Trace(TraceEventId.DocumentClose, "[DocumentController] File Close", "Document Name: " + document.Name);
                DocumentKey documentKey = document.Key;

                if (documentKey != null)
                {
                    string modelDocumentKey = documentKey.NameInModel;
                    if (!string.IsNullOrEmpty(modelDocumentKey))
                    {
                        DeleteAutoSaveRecoveryFile(document);

                        int orderIndex = documentKey.OrderIndex;

                        if (document != null)
                        {
                            // CloseDocument already removes the key and deletes the model
                            // document, so the Remove and DeleteDocument calls below run against
                            // entries that are already gone.
                            document.DocumentController.CloseDocument(document);
                            if (document != null)
                                document.Dispose();
                            document = null;
                        }
                        mDocumentList.Remove(documentKey);
                        mModelDocumentManager.DeleteDocument(modelDocumentKey);

                        DocumentKey priorDocumentKey = null;
                        int maxOrderIndex = -1;
                        foreach (DocumentKey eachDocumentKey in mDocumentList.Keys)
                        {
                            int eachOrderIndex = eachDocumentKey.OrderIndex;
                            // The prior document is the one with the largest order index below the
                            // closed one's. For example, if indexes 0, 2 and 5 remain after
                            // closing 4, index 2 is selected.
                            if (eachOrderIndex > maxOrderIndex && eachOrderIndex < orderIndex)
                            {
                                maxOrderIndex = eachOrderIndex;
                                priorDocumentKey = eachDocumentKey;
                            }
                        }

                        if (priorDocumentKey != null)
                            SelectDocument(priorDocumentKey);
                    }
                }
            }
        }

        /// <summary>
        /// This method determines if a document needs to have a message presented to the user or not, prompts, then proceeds with the save function.
        /// </summary>
        /// <param name="document">The document in so question if it needs saving.</param>
        private bool PromptAndSaveDocument(Document document)
        {
            ConfirmResponse result = ConfirmResponse.NotConfirmed;
            // With no User the answer stays No, which closes without saving and writes a discard
            // entry.
            if (User != null)
            {
                result = User.NotifyOrConfirm(
                      new NotificationParameters {Caption = string.Empty,
                                                  MessageText = string.Format(CultureInfo.CurrentCulture,
                                                 ResourceHelper.GetString("SaveDirtyDocumentMessage"),
                                                 document.Name),
                                                  ReferenceObject = document,
                                                  ConfirmationOptions = ConfirmationOption.YesNoCancel,
                                                  ConfirmationSequence = ConfirmationSequence.NoCancelYes});
            }


            switch (result)
            {
                case ConfirmResponse.Confirmed:
                    // With data-file save permission a plain save is made; without it Save As is
                    // forced, so the user has to pick a location they may write to.
                    if (CommandController.IsUserHasPermissionToSaveDataFile)
                    {
                        return SaveDocument(document, false);
                    }

                    return SaveDocument(document, true);
                case ConfirmResponse.Canceled:
                    return false;
                case ConfirmResponse.NotConfirmed:
                    // A No answer writes the discard to the audit trail and still allows the
                    // close.
                    AuditLog.Audit(new DocumentDiscardChangesAuditMessage(document));
                    return true;

                default:
                    return true;
            }
        }

        private void DeleteAutoSaveRecoveryFile(IDocument document)
        {
            OpenSavePersistence.Filebased.Recovery.DeleteDocument(document.AutoSaveRecoveryFileName, document.DocumentGuid);
        }

        #endregion ######## Close Document ########

        /// <summary>
        /// A method used to get a NamedFormula Result from the model document manager. 
        /// </summary>
        /// <param name="formulaName">The name of the formula result to get.</param>
        /// <returns>The formula result string.</returns>
        public string GetCalculationResult(string formulaName)
        {
            foreach (Document eachDocument in Documents.Values)
            {
                foreach (ExperimentSection section in eachDocument.ExperimentList)
                {
                    foreach (BaseSection eachResult in section.SectionList)
                    {
                        // The first document, experiment and section that has a formula with this
                        // name supplies the value; an empty string means no match anywhere.
                        NamedFormula formula = eachResult.GetFormulaResult(formulaName);
                        if (formula != null)
                            return formula.GetValue();
                    }
                }
            }
            return string.Empty;
        }

        public bool IsAlternateViewSelected
        {
            get
            {
                return _isAlternateViewSelected;
            }
        }
        public bool IsSuspendCalculation
        {
            get
            {
                return mIsSuspendCalculation;
            }
        }

        public SmpImportFeatureVm ImportVm { get { return _import; } }

        public SmpExportFeatureVm ExportVm { get { return _export; } }

        private ConnectionState mConnectionState = ConnectionState.Offline;
        public ConnectionState GxPConnectionState { get { return mConnectionState; } }

        private string mConnectionStateToolTip;
        public string GxPConnectionStateToolTip { get { return mConnectionStateToolTip; } }

        /// <summary>
        /// A method to switch between visualization for the full resolution graph vs the low resolution graph.
        /// </summary>
        /// <param name="isAlternateViewSelected">Bool indicting which view is being requested.(true for McDeviceCommand.LowResolutionGraph)</param>
        public void SwitchBetweenViews(bool isAlternateViewSelected)
        {
            _isAlternateViewSelected = isAlternateViewSelected;
            if (SelectedDocument != null)
            {
                if (SelectedDocument.SelectedExperiment.IsSingleSectionSelected &&
                    SelectedDocument.SelectedExperiment.SingleSelectedSection.SectionBaseUi != null)
                {
                    SelectedDocument.SelectedExperiment.SingleSelectedSection.SectionBaseUi.SwitchBetweenViews(isAlternateViewSelected);
                }
            }
        }

        /// <summary>
        /// Handles the Delete Key press event for the cuvette section.
        /// </summary>
        public void HandleDeleteKey()
        {
            if (SelectedDocument != null)
            {
                var cuvetteSection = SelectedDocument.SelectedExperiment.SingleSelectedSection as CuvetteSetSection;
                if (cuvetteSection != null)
                {
                    cuvetteSection.DeleteCuvette();
                }
            }
        }

        /// <summary>
        /// A method used to call into the UI to set the wait cursor.
        /// </summary>
        /// <param name="action">
        /// The action to be performed.</param>
        public void DoLongRunningAction(Action action)
        {
            try
            {
                if (User != null)
                {
                    this.User.SetWaitVisual(SmpWaitOption.Wait);
                }
                action.Invoke();
            }
            finally
            {
                if (User != null)
                {
                    this.User.SetWaitVisual(SmpWaitOption.Normal);
                }
            }
        }

        private void SubscribeToSoftMaxProGxPDataModifiedEvent(Document document)
        {
            PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).OnSoftMaxProGxPDataModified += document.SectionModifiedHandler;
            PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).OnSoftMaxProGxPStatementSigned += document.GxPStatementSignedHandler;
        }

        private void UnsubscribeToSoftMaxProGxPDataModifiedEvent(IDocument document)
        {
            PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).OnSoftMaxProGxPDataModified -= document.SectionModifiedHandler;
            PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).OnSoftMaxProGxPStatementSigned -= document.GxPStatementSignedHandler;
        }

        private void GxPNetworkChangeHandler(object sender, NetworkEventArgs e)
        {
            mConnectionState = e.State;
            mConnectionStateToolTip = e.Tooltip;
            SelectedDocument?.Notify();
            RefreshUIControls();
        }

        /// <summary>
        /// Asks the UI to re-evaluate the state of its commands.
        /// </summary>
        public void RefreshUIControls()
        {
            if (mReadController == null || mReadController.IsInAutomationMode)
                return;

            // Command states are re-queried asynchronously on the application dispatcher, so this
            // may be called from any thread; automation mode skips it.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new DispatcherOperationCallback(arg =>
            {
                CommandManager.InvalidateRequerySuggested();
                return null;
            }), null);
        }

        private bool IsExpectedFileExtension(IDocument document)
        {
            string fileExtension = Path.GetExtension(document.DataFileName);
            if (!string.IsNullOrEmpty(fileExtension))
            {
                fileExtension = fileExtension.Remove(0, 1);
            }

            string dataExtension =
                PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).GetProtocolAndDataFileExtension();
            // A document with no extension counts as expected, as does one with the data extension
            // compared without regard to case.
            return string.IsNullOrEmpty(fileExtension) || fileExtension.Equals(dataExtension, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Selects the section before the currently selected one in the selected experiment.
        /// </summary>
        public void SelectPreviousSection()
        {
            IDocument document = SelectedDocument;
            if (document == null)
                return;

            bool selectedSectionFound = false;
            // The walk goes backwards. The first selected section found marks the start, and the
            // next one visited is the previous section; nothing changes when the first section is
            // selected.
            for (int index = document.SelectedExperiment.SectionList.Count - 1; index >= 0; index--)
            {
                ISection eachSection = document.SelectedExperiment.SectionList[index];
                if (!selectedSectionFound && eachSection.IsSelected)
                {
                    selectedSectionFound = true;
                }
                else if (selectedSectionFound)
                {
                    eachSection.SelectSection(ClickedOn.Keyboard, KeyboardKeyPressed.None, ClickCount.SingleClick);
                    return;
                }
            }
        }

        /// <summary>
        /// Selects the section after the currently selected one in the selected experiment.
        /// </summary>
        public void SelectNextSection()
        {
            IDocument document = SelectedDocument;
            if (document != null)
            {
                bool selectedSectionFound = false;
                foreach (BaseSection eachSection in document.SelectedExperiment.SectionList)
                {
                    if (!selectedSectionFound && eachSection.IsSelected)
                    {
                        selectedSectionFound = true;
                    }
                    else if (selectedSectionFound)
                    {
                        eachSection.SelectSection(ClickedOn.Keyboard, KeyboardKeyPressed.None, ClickCount.SingleClick);
                        break;
                    }
                }
            }
        }

        public void EnableRemoteCommunicator(int port)
        {
            if (mRemoteCommunicator == null)
                mRemoteCommunicator = new RemoteCommunicator(this);
            mRemoteCommunicator.ActivateTCPServer(port);
        }

        public void DisableRemoteCommunicator()
        {
            if (mRemoteCommunicator != null)
                mRemoteCommunicator.DeactivateTCPServer();
        }

        public void SetLicense(IDocumentLicense licenseControler)
        {
            _documentLicense = licenseControler;
        }

        public void SetImport(IEnumerable<IImportOption> import)
        {
            // An array is used as it is; any other sequence is copied once, so it is not
            // enumerated again.
            var options = (import as IImportOption[]) ?? import.ToArray();
            _documentLicense.AddAvailableEntitlements(
                options.Where(importOption => importOption.LicenseFeatureId.HasValue)
                .Select(importOption => new SmpLicensingMetadata(importOption.LicenseFeatureName,
                    @"pack://application:,,,/SoftMaxPro.ViewController;component/Resources/Import.png",
                    new[] { importOption.LicenseFeatureId.Value })));
            var combinedOptions = new IImportOption[options.Length + 1];
            options.CopyTo(combinedOptions, 0);

            // The legacy import option is always appended last, after the licensed options.
            combinedOptions[combinedOptions.Length - 1] = new ImportLegacyDocuments();

            _import = new SmpImportFeatureVm(combinedOptions);
            OnPropertyChanged("ImportVm");
        }

        public void SetExport(IEnumerable<IImportOption> export)
        {
            var options = (export as IImportOption[]) ?? export.ToArray();
            // Three built-in export options always come after the supplied ones, in the order
            // legacy data, legacy protocols, text.
            var combinedOptions = new IImportOption[options.Length + 3];
            options.CopyTo(combinedOptions, 0);
            combinedOptions[combinedOptions.Length - 3] = new ExportLegacyDataDocuments();
            combinedOptions[combinedOptions.Length - 2] = new ExportLegacyProtocolsDocuments();
            combinedOptions[combinedOptions.Length - 1] = new ExportTextDocuments();

            _export = new SmpExportFeatureVm(combinedOptions);
            OnPropertyChanged("ExportVm");
        }

        #region Copy/Paste support

        public bool IsCopyEnabled()
        {
            if (SelectedDocument != null)
            {
               return SelectedDocument.IsCopyEnabled();
            }
            return false;
        }

        public bool IsPasteEnabled()
        {
            if (SelectedDocument != null)
            {
                return SelectedDocument.IsPasteEnabled();
            }
            return false;
        }

        public void Copy()
        {
            if(!IsCopyEnabled())
            {
                throw new NotSupportedException(Properties.Resources.CopyNotAvailableExceptionMessage);
            }

            if (SelectedDocument != null)
            {
                SelectedDocument.Copy();
            }           
        }

        public void Paste()
        {
            if (!IsPasteEnabled())
            {
                throw new NotSupportedException(Properties.Resources.PasteNotAvailableExceptionMessage);
            }

            if (SelectedDocument != null)
            {
                SelectedDocument.Paste();
            }
        }
        #endregion

        #region Copy document summaries

        public void CopyDocumentSummariesToClipboard()
        {
            if (SelectedDocument != null)
            {
                SelectedDocument.CopySummariesToClipboard();
            }
        }

        #endregion Copy document summaries

        #region Copy graph info

        public void CopyGraphInfoToClipboard()
        {
            if (SelectedDocument != null)
            {
                SelectedDocument.CopyGraphInfoToClipboard();
            }
        }

        #endregion Copy graph info

        public static IOpenSaveUser GetOpenSaveUser(User currentUser = null)
        {
            if (currentUser == null)
            {
                var gxpplan = PluginManager
                    .GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin);
                currentUser = gxpplan.GetLoggedInUser(gxpplan.GetSessionId());
            }
            
            // Each GxP permission held by the user adds its matching file/folder permission.
            // Permissions the user lacks add nothing, so a user with none gets an OpenSaveUser
            // without permissions.
            OpenSaveUser userToBeUsed = new OpenSaveUser
            {
                Name = currentUser.GetUserName(), 
                Guid = currentUser.GetUserGuid(), 
                Token = currentUser.GetUserToken(), 
                ProjectName = currentUser.GetProjectName(), 
                ProjectGuid = currentUser.GetProjectGuid()
            };
            //This SHOULD match SoftmaxproGxPInterface.SMPAdminPermissions

            if (currentUser.GetPermissions().Contains(SMPAdminPermissions.OpenAutoRecoveryFiles))
                userToBeUsed.AddPermission(FileFolderPermissions.AutoRecoveryFilePermission);

            if (currentUser.GetPermissions().Contains(SMPAdminPermissions.SaveProtocolFilesPermission))
            {
                userToBeUsed.AddPermission(FileFolderPermissions.DeleteProtocolPermission);
                userToBeUsed.AddPermission(FileFolderPermissions.HighFolderPermission);
            }

            if (currentUser.GetPermissions().Contains(SMPAdminPermissions.SaveDataFilesPermission))
                userToBeUsed.AddPermission(FileFolderPermissions.ReadPermissionsOnHighFolder);

            // This one permission grants two file rights: Save As to the high folder and read on
            // the low folder.
            if (currentUser.GetPermissions().Contains(SMPAdminPermissions.SaveProtocolFilesPermission))
            {
                userToBeUsed.AddPermission(FileFolderPermissions.SaveasHighFolder);
                userToBeUsed.AddPermission(FileFolderPermissions.ReadPermissionsOnLowFolder);
            }

            if (currentUser.GetPermissions().Contains(SMPAdminPermissions.DocImportLegacy))
                userToBeUsed.AddPermission(FileFolderPermissions.SaveNonGxPFileAsGxPFile);

            if (currentUser.GetPermissions().Contains(SMPAdminPermissions.SaveProtocolFilesPermission))
                userToBeUsed.AddPermission(FileFolderPermissions.DescriptionEditOnTemplates);

            if (currentUser.GetPermissions().Contains(SMPAdminPermissions.SmpUnlockLockInstrument))
                userToBeUsed.AddPermission(FileFolderPermissions.LockUnlockProtocol);

            if (currentUser.GetPermissions().Contains(SMPAdminPermissions.ReadPlatePermission))
                userToBeUsed.AddPermission(FileFolderPermissions.RunProtocol);

            if (currentUser.GetPermissions().Contains(SMPAdminPermissions.SmpUnlockLockInstrument))
                userToBeUsed.AddPermission(FileFolderPermissions.RunLockedAndForceLockProtocols);

            if (currentUser.GetPermissions().Contains(SMPAdminPermissions.SaveProtocolFilesPermission))
            {
                userToBeUsed.AddPermission(FileFolderPermissions.SaveAsHighfolderForNonGxP);
                userToBeUsed.AddPermission(FileFolderPermissions.SaveAsLowfolderForNonGxP);
            }

            if (currentUser.GetPermissions().Contains(SMPAdminPermissions.DocUnlockDocument))
                userToBeUsed.AddPermission(FileFolderPermissions.LockIndicatorLogic);

            // only enables/disables tabs at bell - not prevent AddStatement on the menu
            if (currentUser.GetPermissions().Contains(SMPAdminPermissions.ModifyEStatements))
                userToBeUsed.AddPermission(FileFolderPermissions.StatementDisableUnlocked);

            // only enables/disables Editing non complaint protocol header and footer text (bell tab)
            if (currentUser.GetPermissions().Contains(SMPAdminPermissions.EditNotesPermission))
            {
                userToBeUsed.AddPermission(FileFolderPermissions.LeftHighDataProtocolFooterAndHeaderEditing);
                userToBeUsed.AddPermission(FileFolderPermissions.AddAppendedNotes);
            }

            // ibid.
            if (currentUser.GetPermissions().Contains(SMPAdminPermissions.ModifyEStatements))
                userToBeUsed.AddPermission(FileFolderPermissions.Statementuthorship);

            // ibid.
            if (currentUser.GetPermissions().Contains(SMPAdminPermissions.ESignaturePermission))
            {
                userToBeUsed.AddPermission(FileFolderPermissions.MultipleSignatures);
                userToBeUsed.AddPermission(FileFolderPermissions.StatementDisableLocked);
            }

            if (currentUser.GetPermissions().Contains(SMPAdminPermissions.RemoveESignaturePermission))
                userToBeUsed.AddPermission(FileFolderPermissions.FullAccess);

            // ibid.
            if (currentUser.GetPermissions().Contains(SMPAdminPermissions.ESignaturePermission))
                userToBeUsed.AddPermission(FileFolderPermissions.AppendedNoteSignatures);

            if (currentUser.GetPermissions().Contains(SMPAdminPermissions.IgnoreChecksum))
                userToBeUsed.AddPermission(FileFolderPermissions.IncompatibleVersionsReadWrite);

            // ibid.
            if (currentUser.GetPermissions().Contains(SMPAdminPermissions.EditPrintOptionsPermission))
                userToBeUsed.AddPermission(FileFolderPermissions.AuditTrailPrintly);

            // ibid.
            if (currentUser.GetPermissions().Contains(SMPAdminPermissions.EditAppAuxiliaryLocations))
                userToBeUsed.AddPermission(FileFolderPermissions.EditAppAuxiliaryLocations);

            // ibid.
            if (currentUser.GetPermissions().Contains(SMPAdminPermissions.SaveProtocolFilesPermission))
                userToBeUsed.AddPermission(FileFolderPermissions.LockProtectedAccess);

            return userToBeUsed;
        }

        public bool CanPerformGxPServiceAction(bool showErrorMessage)
        {
            if (!PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).HasGxPMenu)
                return true;

            // Without the GxP menu, service actions are always allowed. With it, they are allowed
            // if either the cached network state or the plugin's own state is online.
            if (GxPConnectionState.IsOnline())
                return true;

            if (PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).OnlineState.IsOnline())
                return true;

            if(showErrorMessage)
                User.NotifyOrConfirm(new NotificationParameters(Resources.Error, Resources.SmpGxPIsOffline, ConfirmationOption.Ok));

            return false;
        }


    }

    #endregion

}
