namespace SoftMaxPro.ViewController
{
  using System;
  using System.ComponentModel;
  using System.Linq;
  using System.Windows;
  using System.Windows.Forms;
  using DocumentModelInterface;
  using DocumentModelWrapper;
  using GALRARIX.PluginsFrameworkManager;
  using GALRARIX.Printing;
  using GALRARIX.SoftMaxPro.CommonWpfLibrary;
  using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
  using GALRARIX.SoftMaxProGxPInterface;
  using GALRARIX.Licensing;
  using GALRARIX.Utilities;
  using SoftMaxPro.AuditTrail;
  using SoftMaxPro.Constants;
  using SoftMaxPro.DocumentExtensions;
  using SoftMaxPro.ImportFeature.Interfaces;
  using SoftMaxPro.ReaderFramework;
  using SoftMaxPro.Services;
  using SoftMaxPro.UserConfig.Interfaces;
  using SoftMaxPro.Utilities;
  using SoftMaxPro.ViewController.SerializationModel;
  using SoftMaxPro.ViewController.ViewModel;

  /// <summary>
  /// Application-level controller that owns the open documents, read control, licensing, GxP user
  /// handling, import and export, and suspension of calculation. It raises PropertyChanged so that
  /// bound ribbon state updates, and it is disposable so its resources can be released.
  /// </summary>
  public interface IDocumentController : INotifyPropertyChanged, IDisposable
  {
    /// <summary>
    /// Gets the DocumentLicense object
    /// </summary>
    IDocumentLicense License { get; }

    /// <summary>
    /// Gets the ReadController 
    /// </summary>
    IReadController ReadController { get; }

    /// <summary>
    /// Gets a
    /// value indicating the currently selected document from the read document list.
    /// </summary>
    IDocument SelectedDocument { get; }

    /// <summary>
    /// Gets the SMP XML serializer
    /// </summary>
    SerializationManager SMPSerializer { get; }

    /// <summary>
    /// Gets a
    /// value indicating if calculation needs to be suspended.
    /// </summary>
    bool IsSuspendCalculation { get; }

    /// <summary>
    /// Plugin for the reader currently in use.
    /// </summary>
    IReaderPlugin Reader { get; }

    /// <summary>
    /// Gets the Document Collection
    /// </summary>
    System.Collections.Generic.Dictionary<DocumentKey, Document> Documents { get; }

    /// <summary>
    /// Gets the command controller
    /// </summary>
    SmpCommandController CommandController { get; }

    /// <summary>
    /// Gets the list of open documents
    /// </summary>
    OpenedDocuments OpenedDocuments { get; }

    /// <summary>
    /// Gets or sets the path to the last imported or exported document
    /// </summary>
    string LastImportExportFolder { get; set; }

    /// <summary>
    /// Gets or sets current User
    /// </summary>
    IUser User { get; set; }

    /// <summary>
    /// Gets the Audit Trail
    /// </summary>
    IAudit AuditLog { get; }

    /// <summary>
    /// Gets the temporary file directory
    /// </summary>
    string DefaultProtocolFolder { get; }

    /// <summary>
    /// Gets or sets the status.
    /// </summary>
    /// <value>The status.</value>
    string Status { get; set; }

    /// <summary>
    /// Gets a
    /// value indicate if the browser is selected doc or not.
    /// </summary>
    bool BrowserSelected { get; }

    /// <summary>
    /// Gets the import feature instance
    /// </summary>
    SmpImportFeatureVm ImportVm { get; }

    /// <summary>
    /// Gets the Export feature instance
    /// </summary>
    SmpExportFeatureVm ExportVm { get; }

    /// <summary>
    /// Text shown for the read-plate command.
    /// </summary>
    string ReadPlateString { get; set; }

    /// <summary>
    /// Gets a value
    /// indicating whether the alternate view is selected
    /// </summary>
    bool IsAlternateViewSelected { get; }

    /// <summary>
    /// Gets the Uri for Reader Connection status for External Display Information.
    /// </summary>
    /// <returns>Uri</returns>
    Uri GetReaderConnectedImageUri();

    /// <summary>
    /// Gets or sets a
    /// value indicating if calculation should be suspended.
    /// </summary>
    /// <param name="isSuspendCalculation">boolean representing flag to suspend calculation</param>
    void SetSuspendCalculation(bool isSuspendCalculation);

    /// <summary>
    /// Perform calculation on all the calculators.
    /// </summary>
    /// <param name="recalculate">boolean value indicating forcing recalculation</param>
    void Calculate(bool recalculate);

    /// <summary>
    /// Perform calculation on all the documents and their respective calculators.
    /// </summary>
    /// <param name="recalculate">boolean value indicating forcing recalculation</param>
    void CalculateAllDocuments(bool recalculate);

    /// <summary>
    /// Resume calculation in all documents and their respective calculators.
    /// </summary>
    void ResumeCalculation();

    /// <summary>
    /// Event that notifies that document selection has changed
    /// </summary>
    event EventHandler<DocumentSelectedEventArgs> DocumentSelectionChanged;

    /// <summary>
    /// Check if read can be started.
    /// </summary>
    /// <returns><value>True</value> if read can be started else 
    /// <value>False</value></returns>
    bool ReadCanBeStarted();

    /// <summary>
    /// Verifies whether reference read is possible for the selected section.
    /// </summary>
    /// <returns>Returns true or false depending upon whether reference read is possible for the selected section or not.</returns>
    bool IsReferenceReadPossibleForSelectedSection();

    /// <summary>
    /// Starts the messaging proxy.
    /// </summary>
    /// <param name="isAutomationMode">if set to <c>true</c> [is automation mode].</param>
    void StartMessagingProxy(bool isAutomationMode);

    /// <summary>
    /// Displays the error message.
    /// </summary>
    /// <param name="messageKey">The error msg key.</param>
    void DisplayErrorMessage(string messageKey);

    /// <summary>
    /// Stops the read.
    /// </summary>
    void StopRead();

    /// <summary>
    /// Suspends the calculation.
    /// </summary>
    void SuspendCalculation();

    /// <summary>
    /// Gets the GxP plugin instance.
    /// </summary>
    /// <returns>The ISoftMaxProGxP plugin instance, or null if no license.</returns>
    ISoftMaxProGxP GetGxpPlugin();

    /// <summary>
    /// Registers the extension.
    /// </summary>
    /// <param name="extension">The extension.</param>
    void RegisterExtension(IExtension extension);

    /// <summary>
    /// Sends start info to instrument display.
    /// </summary>
    /// <param name="starting">if set to <c>true</c> [starting].</param>
    /// <param name="reason">Reason to Start Plate or Cuvette.Default value is Plate.</param>
    void SendStartInfoToInstrumentDisplay(bool starting, string reason = "Plate");

    /// <summary>
    /// Start the read commands and messages.
    /// </summary>
    /// <param name="plateOrCuvetteSetSection">The selected reading plateOrCuvetteSetSection. If null, we are reading a
    /// template.</param>
    /// <param name="suppressPrompts">boolean flag that states whether to suppress user prompts during read</param>
    /// <returns>Value that determines the succes of start read operation.</returns>
    bool StartRead(PlateOrCuvetteSetSection plateOrCuvetteSetSection = null, bool suppressPrompts = false);

    /// <summary>
    /// Start the append read commands and messages.
    /// </summary>
    /// <param name="plateOrCuvetteSetSection">The selected reading plateOrCuvetteSetSection. If null, we are reading a
    /// template.</param>
    /// <param name="suppressPrompts">boolean flag that states whether to suppress user prompts during read</param>
    /// <returns>Value that determines the succes of start read operation.</returns>
    bool StartAppendRead(PlateOrCuvetteSetSection plateOrCuvetteSetSection = null, bool suppressPrompts = false);

    /// <summary>
    /// Start the read reference commands and messages.
    /// </summary>
    void StartReadRef();

    /// <summary>
    /// Application services that are passed on to documents and sections.
    /// </summary>
    IApplicationServiceProvider ApplicationServiceProvider { get; }
    /// <summary>
    /// Section whose read is currently in progress. It is cleared or replaced when that read ends.
    /// </summary>
    ISection CurrentSectionBeingRead { get; set; }

    /// <summary>
    /// Interrupts a read that is running. StopRead is a separate entry point for stopping a read.
    /// </summary>
    void InterruptRead();

    /// <summary>
    /// Automatically saves the document in protocol folder.
    /// </summary>
    /// <param name="newDocument">new document created as result of save as.</param>
    /// <returns>True if the document was saved, false is save failed or user cancelled below overwrite operation.</returns>
    bool AutoSaveDocument(IDocument newDocument = null);

    /// <summary>
    /// Closes the given document. The document owner's ReleaseDocument removes a closed document
    /// from the open-document list.
    /// </summary>
    void CloseDocument(IDocument document);

    /// <summary>
    /// State of the connection to the GxP service.
    /// </summary>
    ConnectionState GxPConnectionState { get; }

    /// <summary>
    /// Gets user info as string.
    /// </summary>
    /// <returns>null if no gxp license, empty string if not logged in, else <BadgeNo/IDCode/Full Name of user> </returns>
    string GetCurrentUserInfo();

    /// <summary>
    /// Determines whether this instance [can perform gx P service action].
    /// 1}IsServiceSmartCardPresent: Smart card with service privilege exists, user is logged in using the smart card, CheckPrivilege(ServicePrivilege)= True, No COnnection with the instrument
    /// 2}CurrentUserPrivilege = ServicePrivilege , No connection with the instrument , implies user logged in using keyboard need to connect with instrument
    /// 3}IsLogOutForEjectMessagePending:To fascilitate the service engineer do not prompt for smart card insertion if still in process of relogin
    /// </summary>
    /// <param name="showErrorMessage">if set to <c>true</c> [show error message].</param>
    /// <returns></returns>
    bool CanPerformGxPServiceAction(bool showErrorMessage);
  }
}
