namespace SoftMaxPro.ViewController
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Collections.Specialized;
  using System.IO;
  using System.Linq;
  using DocumentModelInterface;
  using DocumentModelWrapper;
  using GALRARIX.Printing;
  using GALRARIX.PlateMap.ViewModel;
  using GALRARIX.PlateMapModel;
  using GALRARIX.PluginsFrameworkManager;
  using GALRARIX.SoftMaxPro.CommonWpfLibrary;
  using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
  using GALRARIX.SoftMaxProGxPInterface;
  using GALRARIX.Utilities;
  using SoftMaxPro.AuditTrail;
  using SoftMaxPro.DocumentExtensions;
  using SoftMaxPro.ImportFeature.Interfaces;
  using SoftMaxPro.NaNUtility;
  using SoftMaxPro.Reduction.ViewModel;
  using SoftMaxPro.Services;
  using SoftMaxPro.Utilities;
  using SoftMaxPro.ViewController.DisplayModel;
  using SoftMaxPro.ViewController.SerializationModel;
  using SoftMaxPro.ViewController.ViewModel;
  using SoftMaxPro.ViewController.ViewModel.Licensing;
  /// <summary>
  /// Central contract for one open document. It combines section containment, copy/paste, auditing,
  /// view state, auto-save after reads and function descriptors. The document owns its experiment
  /// list, calculators, audit data and auto-save settings. [CLSCompliant(false)] is required
  /// because member types from the referenced libraries are not CLS-compliant.
  /// </summary>
  [CLSCompliant(false)]
  public interface IDocument : IDisposable, ISectionContainer, ICopyPasteTarget, IDocumentPublic, IAuditObjectIdentifier, IDocumentViewRelated, IPlateCuvetteAutoSave, IFunctionDescriptorContainer
  {
    /// <summary>
    /// Event handler for Closing document event.
    /// </summary>
    event ClosingDocument ClosingDocumentEvent;

    /// <summary>
    /// Event raised when the experiment list has been modified.
    /// </summary>
    event EventHandler<NotifyCollectionChangedEventArgs> ExperimentListModified;

    /// <summary>
    /// Event raised when the section selection has been modified.
    /// </summary>
    event EventHandler<ClickedOnEventArgs> SectionSelectionModified;

    /// <summary>
    /// Event raised when the scale has changed.
    /// </summary>
    event EventHandler ScaleChanged;

    /// <summary>
    /// Gets or sets document controller
    /// </summary>
    DocumentController DocumentController { get; set; }

    /// <summary>
    /// Gets or sets document manager
    /// </summary>
    DocumentManager DocumentManager { get; set; }

    /// <summary>
    /// Gets or sets the current file path for auto exporting the document (.mdac.* file)
    /// </summary>
    FileInfo ProtocolPath { get; set; }

    /// <summary>
    /// Gets or sets Auto export view model - Export automatically settings
    /// </summary>
    AutoSaveViewModel AutoExportViewModel { get; }

    /// <summary>
    /// Gets or sets Auto save view model - Data recovery to be used for this document
    /// </summary>
    AutoSaveViewModel AutoSaveViewModel { get; }

    /// <summary>
    /// Gets the full file name (name + extension) with out path information.  Returns null if the document has never been saved.
    /// </summary>
    string DataFileName { get; }

    /// <summary>
    /// Gets statement information.
    /// </summary>
    string StatementInformation { get; }

    /// <summary>
    /// Key under which the controller's Documents dictionary stores this document. Changing it
    /// while the document is stored there leaves the dictionary entry under the old key.
    /// </summary>
    DocumentKey Key { get; set; }

    /// <summary>
    /// Object to lock on when the document is accessed from more than one thread, such as a read
    /// and an auto-save running at the same time. All callers must lock on this same object for the
    /// lock to protect anything.
    /// </summary>
    object LockObject { get; }

    /// <summary>
    /// True for a document that has not yet been given a file name.
    /// </summary>
    bool IsUntitled { get; }

    /// <summary>
    /// File name the document was opened from or first saved as. It is kept separate from
    /// DataFileName and AutoSaveRecoveryFileName.
    /// </summary>
    string OriginalFileName { get; set; }

    /// <summary>
    /// Gets or sets Data Recovery File Name.  For normal save this is
    /// the full file name of the document.
    /// </summary>
    string AutoSaveRecoveryFileName { get; set; }

    /// <summary>
    /// Gets or sets document Type
    /// </summary>
    DocumentType DocumentType { get; set; }

    /// <summary>
    /// Gets or sets Owner
    /// </summary>
    IDocumentOwner Owner { get; set; }

    /// <summary>
    /// Gets Experiment List.
    /// </summary>
    ObservableCollection<IExperimentSection> ExperimentList { get; }

    /// <summary>
    /// Gets or sets selected experiment.
    /// </summary>
    IExperimentSection SelectedExperiment { get; set; }

    /// <summary>
    /// Gets or sets statements.
    /// </summary>
    IEnumerable<ISoftMaxProStatement> Statements { get; set; }

    /// <summary>
    /// Gets or sets audit data.
    /// </summary>
    Dictionary<string, IEnumerable<ISoftMaxProAudit>> AuditData { get; set; }

    /// <summary>
    /// Gets or sets indicator to tell whether the document has been fully signed.
    /// </summary>
    bool IsDocumentSigned { get; set; }

    /// <summary>
    /// Gets the boolean indicator of whether or not all of the available sections are selected.
    /// </summary>
    bool IsAllAvailableExperimentsSelected { get; }

    /// <summary>
    /// Gets a value
    /// indicating if any experiment document has been selected.
    /// </summary>
    bool IsAnyExperimentSelected { get; }

    /// <summary>
    /// True while a plate or cuvette read is running in this document. Commands that change
    /// sections or data check this first.
    /// </summary>
    bool IsReadingInProgress { get; }

    /// <summary>
    /// Gets or sets a value
    /// indicating whether it is dirty or not.
    /// </summary>
    bool IsDirty { get; set; }

    /// <summary>
    /// Gets boolean indicator for visibility of statements button on the top ribbon bar.
    /// </summary>
    bool IsStatementButtonVisible { get; }

    /// <summary>
    /// Gets or sets a value
    /// indicating whether it is in Classic View or not.
    /// Setting this value to true results in going back to classic view from comparison view
    /// </summary>
    bool IsClassicView { get; set; }

    /// <summary>
    /// Gets or sets a value
    /// indicating whether it is in Comparison View or not.
    /// </summary>
    bool IsComparisonView { get; set; }

    /// <summary>
    /// Gets or sets a value
    /// indicating whether statement is locked or not.
    /// </summary>
    bool IsStatementLocked { get; set; }

    /// <summary>
    /// Gets or sets a value
    /// indicating whether statement print is locked or not.
    /// </summary>
    bool IsStatementPrintLocked { get; set; }

    /// <summary>
    /// Gets or sets a value
    /// indicating whether Audit Trail print is locked or not.
    /// </summary>
    bool IsAuditTrailPrintLocked { get; set; }

    /// <summary>
    /// Gets a value
    /// indicating whether Autosave thread is currently running or not.
    /// </summary>
    bool DataRecoveryAutoSaveRunning { get; }

    /// <summary>
    /// Gets or sets a value
    /// indicating whether warning window is marked for showing or hiding.
    /// This value identifies whether to show the wizard for the experiment or not.
    /// </summary>
    bool IsMarkedToShowWizard { get; set; }

    /// <summary>
    /// Gets a value
    /// indicating if the document has been saved.
    /// </summary>
    bool IsSaved { get; }

    /// <summary>
    /// Gets or sets lock status
    /// </summary>
    bool IsLocked { get; set; }

    /// <summary>
    /// Audit trail that receives entries for changes made to this document.
    /// </summary>
    IAudit AuditLog { get; }

    /// <summary>
    /// Index into ExperimentList of the experiment that was selected most recently.
    /// SelectLastSelectedSection uses it to restore the selection.
    /// </summary>
    int IndexOfLastSelectedExperiment { get; }

    /// <summary>
    /// checks the circular reference in Formula in group manager
    /// </summary>
    /// <returns></returns>
    bool HasCircularReference();

    /// <summary>
    /// Updates all calculators.
    /// This method is used when we need to update Calculator result.
    /// The obvious case is when it is necessary to recalculate everything for all calculators.
    /// </summary>
    void UpdateCalculators();

    /// <summary>
    /// Updates calculator
    /// </summary>
    /// <param name="calculator">calculator object to be updated</param>
    void UpdateCalculators(ICalculator calculator);

    /// <summary>
    /// Updates visual after rename of source object of calculator
    /// Renamed object is renamed source object of the calculator, so we need to update
    /// all parts that references that source object
    /// </summary>
    /// <param name="namedObject">renamed object</param>
    void UpdateCalculatorsAfterRename(INamedObject namedObject);

    /// <summary>
    /// Updates all calculators which resources are renamed.
    /// </summary>
    /// <param name="renamedObjects">Group properties enumerator</param>
    /// <param name="isCheckCalculationNeeded">Should a check for a calculation be performed</param>
    void UpdateCalculatorsAfterRename(IEnumerable<INamedObject> renamedObjects, bool isCheckCalculationNeeded);

    /// <summary>
    /// Performs calculation on all calculators whose recalc flag is true
    /// </summary>
    /// <param name="recalculate">boolean value indicating forcing recalculation</param>
    void Calculate(bool recalculate);

    /// <summary>
    /// Performs calculation on given calculator
    /// </summary>
    /// <param name="calculator">calculator object which a reference is needed to perform calculation</param>
    void Calculate(ICalculator calculator);

    /// <summary>
    /// Perform calculation on given calculators
    /// </summary>
    /// <param name="calculators">calculator objects which a reference is needed to perform calculation</param>
    void Calculate(ICalculator[] calculators);

    /// <summary>
    /// Gets or sets a value
    /// indicating whether calculator calculation should occur during read or not.
    /// Setting this value to false will suspend calculation while read
    /// is in process for all calculator.  Setting this value to true will
    /// automatically make the calculators 'dirty'.
    /// </summary>
    bool CalculateDuringAcquisition { get; set; }

    /// <summary>
    /// Gets or sets a value where the user can set how often (in # of reads)
    /// the calculations are performed.
    /// </summary>
    int CalculationCycleInterval { get; set; }

    /// <summary>
    /// Gets or sets the curveFit option factory
    /// </summary>
    ICurveFitOptionFactory CurveFitOptionFactory { get; }

    /// <summary>
    /// Gets or sets a value
    /// indicating selected extended view id.
    /// If Id is not valid, it defaults to R1.
    /// </summary>
    string SelectedExtendedViewId { get; set; }

    /// <summary>
    /// Gets or sets the taglist
    /// </summary>
    ITagList TagList { get; set; }

    /// <summary>
    /// Gets or sets the document guid
    /// </summary>
    Guid DocumentGuid { get; set; }

    /// <summary>
    /// Gets or sets the document state
    /// </summary>
    DocumentStatus DocumentState { get; set; }

    /// <summary>
    /// Performs calculation on given calculator
    /// </summary>
    /// <param name="calculator">calculator object which a reference is needed to perform calculation</param>
    /// <param name="dataSetIndex">specifies the data set index that should be calculated - is only valid for formulas in last Section</param>
    void Calculate(ICalculator calculator, int dataSetIndex);

    /// <summary>
    /// Notify a
    /// change has occurred in a
    /// contained observableItem
    /// </summary>
    void Notify();

    /// <summary>
    /// Add a new plate experiment section. used by new plate button command.
    /// </summary>
    /// <returns>The newly added plate section.</returns>
    IExperimentSection AddNewExperimentSectionCommand();

    /// <summary>
    /// Add a new plate experiment section.  This overload add a default plate setup.
    /// </summary>
    /// <returns>The newly added plate section</returns>
    IExperimentSection AddNewExperimentSection();

    /// <summary>
    /// Checks current file type
    /// </summary>
    /// <returns>True if the file is Legacy file</returns>
    bool IsLegacyFile();

    /// <summary>
    /// Gets a calculation result based on the formula name
    /// </summary>
    /// <param name="formulaName">name of the formula to get the result for</param>
    /// <returns>a string containing the answer and units</returns>
    string GetCalculationResult(string formulaName);

    /// <summary>
    /// Used to determine if we need to save before carrying out data operations
    /// </summary>
    /// <returns>true if the user action indicates that the save prompt was cancelled - else false</returns>
    bool IsSaveBeforeDataOperations();

    /// <summary>
    /// Delete selected experiments from document.
    /// </summary>
    void DeleteActiveSections();

    /// <summary>
    /// Moves a document item from one location in the list to another.
    /// </summary>
    /// <param name = "sourceItemIndex">The souce index.</param>
    /// <param name = "targetItemIndex">The target index.</param>
    void Move(int sourceItemIndex, int targetItemIndex);

    /// <summary>
    /// Found out if the experiment exists as there should be a
    /// one to many relationship between experiment names and experiment section occurances
    /// only when the data is opened will there not be a
    /// one to many relationship. This will result in shifting of section names upon editing
    /// and this method could be removed the one to one relationship is maintained through out
    /// the life of a
    /// data document.
    /// </summary>
    /// <param name="sectionName"> section name of the section being added.</param>
    /// <returns> true if same section name is in the document false if there is no section</returns>
    bool ContainsExperiment(string sectionName);

    /// <summary>
    /// It selects last selected section in the last selected experiment section.
    /// </summary>
    void SelectLastSelectedSection();

    /// <summary>
    /// Validate and confirm if a
    /// plate in an experiment is included in selected experiments
    /// </summary>
    /// <returns>true - plate in an experiment is included in selected experiments</returns>
    bool IsPlateInSelectedExperiments(PlateOrCuvetteSetSection readingPlate);

    /// <summary>
    /// Move the Experiment Section Object to given location
    /// </summary>
    /// <param name="indexMoveFrom"> from the source location of Iexpeirment object</param>
    /// <param name="indexMoveTo"> new location for Iexpeirment object</param>
    void MoveExperiment(int indexMoveFrom, int indexMoveTo);

    /// <summary>
    /// Expand or collapse the document based on passed parameter
    /// </summary>
    /// <param name="expandSection">True to expand, false to collapse the document</param>
    void ExpandOrCollapse(bool expandSection);

    /// <summary>
    /// Return the index of the experiment section passed
    /// </summary>
    /// <param name="experimentSection">experiment section to get the index for</param>
    /// <returns>index of experiment section if found else return -1</returns>
    int IndexOfExperiment(IExperimentSection experimentSection);

    /// <summary>
    /// Method to auto-save the current document to its default protocol folder.
    /// </summary>
    /// <returns>flag to indicate the outcome of auto save.</returns>
    bool AutoSaveForDataRecovery();

    /// <summary>
    /// This method determines the file name to use for the data recover auto save.
    /// </summary>
    /// <returns> the temporary file name to use for the auto-save</returns>
    string GetDataRecoveryAutoSaveFileName();

    /// <summary>
    /// Gets the save FileSelection
    /// </summary>
    /// <param name="isSaveAs">True for SaveAs, false for Save</param>
    /// <returns>Save FileSelection</returns>
    FileSelection GetSaveDocumentFileInfo(bool isSaveAs);

    /// <summary>
    /// Sets up the appropriate parameters, etc for saving and then saves
    /// the current document.
    /// </summary>
    /// <param name="fileSelection">The File's DataFileName, ProtocolFileName and SavePath information to use for saving</param>
    /// <param name="isSaveAs">Indicates whether file has to be saved in a
    /// different user
    /// selected location.</param>
    /// <returns>True if the save completed successfully, false otherwise.</returns>
    bool Save(FileSelection fileSelection, bool isSaveAs);

    /// <summary>
    /// Displays the error message.
    /// </summary>
    /// <param name="messageKey">The message key.</param>
    void DisplayErrorMessage(string messageKey);

    /// <summary>
    /// Handles gxp statement signed event
    /// </summary>
    /// <param name="sender">sender object</param>
    /// <param name="e">event arguments with signature information</param>
    void GxPStatementSignedHandler(object sender, EventArgs e);

    /// <summary>
    /// Subscribe to itemsCollectionChanged
    /// </summary>
    void SubscribeToItemsCollectionChanged();

    /// <summary>
    /// Unsubscribe to itemsCollectionChanged
    /// </summary>
    void UnsubscribeToItemsCollectionChanged();

    /// <summary>
    /// Check the dependency of the Calculator Section and its Data Sources
    /// If there is a
    /// problem then calculator results window is refreshed
    /// </summary>
    void CheckCalculationChanged();

    /// <summary>
    /// Verify the axis data sources of this document.
    /// Called when loading a
    /// previously-saved file to confirm
    /// that `this` and all graph sections have valid axis data sources.
    /// If not, auto-assigns new empty source(s) and logs if this occurs.
    /// </summary>
    void VerifyGraphAxisSources();
    /// <summary>
    /// Opens the setup wizard for the first plate of a new document. IsMarkedToShowWizard decides
    /// whether it should be shown.
    /// </summary>
    void OpenWizardToSetupFirstPlate();
    /// <summary>
    /// Header and footer settings used when the document is printed.
    /// </summary>
    CustomizableHeaderAndFooterViewModel CustomizableHeaderAndFooterViewModel { get; set; }
    /// <summary>
    /// Applies print options that were edited on a separate copy. Edits made on that copy are not
    /// visible until this is called, so cancelling the edit is just discarding the copy.
    /// </summary>
    void CommitEditedPrintOptions(CustomizableHeaderAndFooterViewModel editingPrintOptions);
    /// <summary>
    /// Returns an editable copy of the auto-export settings. Pass it back to
    /// CommitEditedAutoExportSettings to apply the changes; dropping it cancels them.
    /// </summary>
    AutoSaveViewModel EditAutoExportSettings();
    void CommitEditedAutoExportSettings(AutoSaveViewModel editingAutoExportViewModel);
    /// <summary>
    /// Returns an editable copy of the data-recovery auto-save settings. It follows the same edit,
    /// then commit, pattern as the auto-export settings.
    /// </summary>
    AutoSaveViewModel EditAutoSaveSettings();
    /// <summary>
    /// The parameter name matches the auto-export commit, but this method applies the auto-save
    /// (data recovery) settings.
    /// </summary>
    void CommitEditedAutoSaveSettings(AutoSaveViewModel editingAutoExportViewModel);

    /// <summary>
    /// Checks whether the plate read was successful, if yes deselects all other experiments.Adds a
    /// plate section to the document if only 1 section is selected.
    /// </summary>
    void OnPlateReadCompleted(PlateSection readingPlate);

    /// <summary>
    /// Determine whether any plate in this document has big data
    /// </summary>
    /// <returns>true if a
    /// plate in this document has big data</returns>
    bool HasPlateWithBigData();
    /// <summary>
    /// Duplicates the selected experiment section or sections within this document.
    /// </summary>
    void DuplicateExperiment();
    /// <summary>
    /// Returns a text description of the document's object graph in GraphViz form.
    /// </summary>
    string GetGraphVizRepresentation();
    /// <summary>
    /// Deselects every experiment except the given one, so the given experiment ends up as the only
    /// selection.
    /// </summary>
    void DeselectOtherExperiments(ExperimentSection experimentSection);
    /// <summary>
    /// Raises SectionSelectionModified with the clicked section, the kind of click and the click
    /// count.
    /// </summary>
    void RaiseSectionSelectionChanged(ISection selectedSection, ClickedOn clickedOn, ClickCount clickCount = ClickCount.SingleClick);
    /// <summary>
    /// Changes the document's data file name. DataFileName reflects the new name afterwards.
    /// </summary>
    void RenameDocumentFileName(string dataFileName);
    /// <summary>
    /// Copies the summary content of the document to the clipboard.
    /// </summary>
    void CopySummariesToClipboard();
    /// <summary>
    /// Copies graph information from the document to the clipboard.
    /// </summary>
    void CopyGraphInfoToClipboard();
  }
}
