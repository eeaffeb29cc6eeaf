/*
 * Holds the application's WPF routed commands as static readonly instances, created once when the
 * class is first used. Menus, toolbars and dialogs all reference the same objects, and
 * CommandBindings on the element tree supply the actual behaviour. A routed command carries no
 * logic of its own: executing it raises PreviewExecuted and Executed from the command target,
 * usually the focused element, upward until a binding for that exact instance handles it. Commands
 * are matched by reference, not by name. Most here use the parameterless constructor, so they
 * carry no name, owner type or input gestures.
 */
using System.Windows.Input;

namespace SoftMaxProApp
{
    /// <summary>
    /// Commands used throughout the application.
    /// </summary>
    public static class SMPCommands
    {
        #region File
        /// <summary>
        /// Save and SaveAs are distinct instances, so a CommandBinding for one never receives the
        /// other; the same holds for every pair below whose names look related.
        /// </summary>
        public static readonly RoutedCommand New = new RoutedCommand();
        public static readonly RoutedCommand Save = new RoutedCommand();
        public static readonly RoutedCommand SaveAs = new RoutedCommand();
        public static readonly RoutedCommand Open = new RoutedCommand();
        public static readonly RoutedCommand Close = new RoutedCommand();
        #endregion

        #region Add
        /// <summary>
        /// If no binding on the route answers CanExecute, WPF reports false and any button or menu
        /// item bound to the command is disabled, so each Add command needs a binding reachable
        /// from its source.
        /// </summary>
        public static readonly RoutedCommand AddExperiment = new RoutedCommand();
        public static readonly RoutedCommand AddPlate = new RoutedCommand();
        public static readonly RoutedCommand AddNote = new RoutedCommand();
        public static readonly RoutedCommand AddCuvetteSet = new RoutedCommand();
        public static readonly RoutedCommand AddGraph = new RoutedCommand();
        public static readonly RoutedCommand AddCuvetteToSection = new RoutedCommand();
        #endregion

        #region Section
        /// <summary>
        /// None of these section commands carries gestures, so a keyboard shortcut needs an
        /// InputBinding that points at the same static field.
        /// </summary>
        public static readonly RoutedCommand RenameSection = new RoutedCommand();
        public static readonly RoutedCommand DuplicateSection = new RoutedCommand();
        public static readonly RoutedCommand DeleteCuvetteFromSection = new RoutedCommand();
        public static readonly RoutedCommand DeleteSection = new RoutedCommand();
        public static readonly RoutedCommand ClonePlate = new RoutedCommand();
        #endregion

        #region Notes Section
        /// <summary>
        /// These formatting commands hold no state, so any font name, size or colour has to reach
        /// the handler through the CommandParameter or through other state the handler reads.
        /// </summary>
        public static readonly RoutedCommand NotesBold = new RoutedCommand();
        public static readonly RoutedCommand NotesItalics = new RoutedCommand();
        public static readonly RoutedCommand NotesUnderline = new RoutedCommand();
        public static readonly RoutedCommand NotesSubscript = new RoutedCommand();
        public static readonly RoutedCommand NotesSuperscript = new RoutedCommand();
        public static readonly RoutedCommand NotesFontNameChanged = new RoutedCommand();
        public static readonly RoutedCommand NotesFontSizeChanged = new RoutedCommand();
        public static readonly RoutedCommand NotesUndo = new RoutedCommand();
        public static readonly RoutedCommand NotesRedo = new RoutedCommand();
        public static readonly RoutedCommand NotesLeftJustify = new RoutedCommand();
        public static readonly RoutedCommand NotesRightJustify = new RoutedCommand();
        public static readonly RoutedCommand NotesCenterJustify = new RoutedCommand();
        public static readonly RoutedCommand NotesFullJustify = new RoutedCommand();
        public static readonly RoutedCommand NotesBullets = new RoutedCommand();
        public static readonly RoutedCommand NotesNumbering = new RoutedCommand();
        public static readonly RoutedCommand NotesIncreaseIndent = new RoutedCommand();
        public static readonly RoutedCommand NotesDecreaseIndent = new RoutedCommand();
        public static readonly RoutedCommand NotesVerticalSpacing = new RoutedCommand();
        public static readonly RoutedCommand NotesTextColor = new RoutedCommand();
        public static readonly RoutedCommand NotesBackgroundColor = new RoutedCommand();
        public static readonly RoutedCommand ShowHideFormulas = new RoutedCommand();
        public static readonly RoutedCommand NewFormula = new RoutedCommand();
        /// <summary>
        /// Built with a name and NoteSection as owner type, and the constructor rejects an empty
        /// name or a null type; the name shows in Name, which tells these two apart without
        /// comparing references.
        /// </summary>
        public static readonly RoutedCommand AddSectionImage = new RoutedCommand("AddSectionImage", typeof(NoteSection));
        public static readonly RoutedCommand DeleteNoteSectionItems = new RoutedCommand("DeleteNoteSectionItems", typeof(NoteSection));
        public static readonly RoutedCommand PasteSummary = new RoutedCommand();
        #endregion

        #region PRINT
        /// <summary>
        /// PrintAll, PrintPreviewAll and the later PrintAllPdf are separate objects, so each needs
        /// its own binding even if they share a handler method.
        /// </summary>
        public static readonly RoutedCommand PrintAll = new RoutedCommand();
        public static readonly RoutedCommand AdvancePrint = new RoutedCommand();
        public static readonly RoutedCommand PrintPreviewAll = new RoutedCommand();
        public static readonly RoutedCommand PrintingOptions = new RoutedCommand();
        #endregion

        #region Tools
        public static readonly RoutedCommand Settings = new RoutedCommand();
        public static readonly RoutedCommand Mask = new RoutedCommand();
        public static readonly RoutedCommand Zoom = new RoutedCommand();
        /// <summary>
        /// The three protocol-loading commands are separate instances, so a handler serving all of
        /// them must be bound to each one.
        /// </summary>
        public static readonly RoutedCommand LoadAbsProtocol = new RoutedCommand();
        public static readonly RoutedCommand LoadLumProtocol = new RoutedCommand();
        public static readonly RoutedCommand LoadFlProtocol = new RoutedCommand();
        public static readonly RoutedCommand ThreeDGraph = new RoutedCommand();
        public static readonly RoutedCommand OpenTifImage = new RoutedCommand();
        public static readonly RoutedCommand Template = new RoutedCommand();
        #endregion

        #region Display
        public static readonly RoutedCommand Display = new RoutedCommand();
        #endregion

        #region Three D Graph
        public static readonly RoutedCommand Reduction = new RoutedCommand();
        #endregion

        #region Print Pdf
        public static readonly RoutedCommand PrintAllPdf = new RoutedCommand();
        #endregion

        #region Data toolbar
        public static readonly RoutedCommand Export = new RoutedCommand();
        public static readonly RoutedCommand Browse = new RoutedCommand();
        /// <summary>
        /// HideColumns and ShowHideColumns are two commands, not one toggled by state; a binding
        /// for one leaves the other disabled unless it is bound too.
        /// </summary>
        public static readonly RoutedCommand HideColumns = new RoutedCommand();
        public static readonly RoutedCommand ShowHideColumns = new RoutedCommand();
        public static readonly RoutedCommand HideReplicates = new RoutedCommand();
        #endregion

        #region Data Cell menu
        /// <summary>
        /// These column commands resemble Cut, Copy and Paste but are not ApplicationCommands, so
        /// the standard clipboard shortcuts do not reach them without extra InputBindings.
        /// </summary>
        public static readonly RoutedCommand DeleteColumn = new RoutedCommand();
        public static readonly RoutedCommand AddNewColumns = new RoutedCommand();
        public static readonly RoutedCommand CutColumn = new RoutedCommand();
        public static readonly RoutedCommand CopyColumn = new RoutedCommand();
        public static readonly RoutedCommand PasteColumn = new RoutedCommand();


        public static readonly RoutedCommand RenameColumn = new RoutedCommand();
        public static readonly RoutedCommand AutoSizeHeaderColumn = new RoutedCommand();
        #endregion

        #region Graph menu
        public static readonly RoutedCommand GraphSettings = new RoutedCommand();        
        public static readonly RoutedCommand EditGraph = new RoutedCommand();
       #endregion

        #region Graph Settings Form
        public static readonly RoutedCommand GraphAppearance = new RoutedCommand();
        public static readonly RoutedCommand GraphExport = new RoutedCommand();
        /// <summary>
        /// GraphAppearanceOk, FontStyleOk and PrintingOptionsOk are separate commands, so
        /// confirming one form cannot trigger the handler bound to another.
        /// </summary>
        public static readonly RoutedCommand GraphAppearanceOk = new RoutedCommand();
        #endregion

        #region Template menu
        public static readonly RoutedCommand CopyTemplate = new RoutedCommand();
        public static readonly RoutedCommand PasteTemplate = new RoutedCommand();
        /// <summary>
        /// PasteSpecialTemplate is separate from PasteTemplate, so each needs its own CanExecute
        /// answer.
        /// </summary>
        public static readonly RoutedCommand PasteSpecialTemplate = new RoutedCommand();
        public static readonly RoutedCommand ExportTemplate = new RoutedCommand();
        public static readonly RoutedCommand ImportTemplate = new RoutedCommand();
        #endregion

        #region FontStyleForm
        public static readonly RoutedCommand FontStyleOk = new RoutedCommand();
        #endregion


        #region Printing Options        
        public static readonly RoutedCommand PrintingOptionsOk = new RoutedCommand();
        #endregion

        #region NVRAM Update
        public static readonly RoutedCommand NvramUpdate = new RoutedCommand();
        #endregion

        #region Auto Read Plate
        public static readonly RoutedCommand AutoReadPlate = new RoutedCommand();
        #endregion

        #region Plate Stacker
        public static readonly RoutedCommand PlateStacker = new RoutedCommand();
        #endregion

        #region Automation Mode
        public static readonly RoutedCommand AutomationMode = new RoutedCommand();
        #endregion

        #region Function Editor
        public static readonly RoutedCommand FunctionEditor = new RoutedCommand();
        #endregion

       #region AutoExportViewModel
        /// <summary>
        /// The owner type given here is stored on the command as metadata only; it does not
        /// register any handler, so bindings still have to be added for these commands.
        /// </summary>
        public static readonly RoutedCommand ShowAutoExportDialog = new RoutedCommand("ShowAutoExportDialog", typeof(AutoExport));
        public static readonly RoutedCommand ShowAutoSaveDialog = new RoutedCommand("ShowAutoSaveDialog", typeof(SoftMaxPro.ViewController.ViewModel.AutoSaveViewModel));
        /// <summary>
        /// ShowAutoSaveDialog and ShowFolderBrowserDialog share AutoSaveViewModel as owner type but
        /// remain different instances with different names.
        /// </summary>
        public static readonly RoutedCommand ShowFolderBrowserDialog = new RoutedCommand("ShowFolderBrowserDialog", typeof(SoftMaxPro.ViewController.ViewModel.AutoSaveViewModel));
        #endregion       
       
       #region ZoomInOut
        /// <summary>
        /// ZoomIn and ZoomOut are independent of the Tools Zoom command, so enabling one does not
        /// enable the others.
        /// </summary>
        public static readonly RoutedCommand ZoomIn = new RoutedCommand();
        public static readonly RoutedCommand ZoomOut = new RoutedCommand();
       #endregion

       #region AutoSaveAddEdit
        /// <summary>
        /// Add and edit use separate commands with the same owner type, so a handler can tell the
        /// two requests apart by which instance arrived.
        /// </summary>
        public static readonly RoutedCommand ShowAddAutoSaveSettingsDialog = new RoutedCommand("ShowAddAutoSaveSettingsDialog", typeof(AutoSaveSettingsDialog));
        public static readonly RoutedCommand ShowEditAutoSaveSettingsDialog = new RoutedCommand("ShowEditAutoSaveSettingsDialog", typeof(AutoSaveSettingsDialog));
       #endregion

        #region Open File
        /// <summary>
        /// Like every command here, it does nothing until a CommandBinding handles it, whatever
        /// owner type it names.
        /// </summary>
        public static readonly RoutedCommand ShowOpenFileDialog = new RoutedCommand("ShowOpenFileDialog", typeof(GALRARIX.PlateControl.ViewModel.PlateControlViewModel));
        #endregion
    
        #region WellDisplayCells
        public static readonly RoutedCommand DeselectAll = new RoutedCommand();
        /// <summary>
        /// SelectAll and DeselectAll here are not ApplicationCommands.SelectAll, so the built-in
        /// Ctrl+A gesture does not fire them.
        /// </summary>
        public static readonly RoutedCommand SelectAll = new RoutedCommand();
        #endregion

        #region WellNamesViewModel
        public static readonly RoutedCommand ExportProtocolForSharing = new RoutedCommand();
        #endregion

        #region ProtocolManager
        public static readonly RoutedCommand ProtocolManager = new RoutedCommand();
        #endregion

        #region BrowseToWeb
        public static readonly RoutedCommand BrowseToWeb = new RoutedCommand();
        #endregion

        #region UserAccountInformation
        public static readonly RoutedCommand UserAccountInformation = new RoutedCommand();
        #endregion

        #region InstumentLockUnlock
        /// <summary>
        /// Unlock and lock are two commands, so their enabled states are queried and set
        /// independently.
        /// </summary>
        public static readonly RoutedCommand UnlockInstrument = new RoutedCommand();
        public static readonly RoutedCommand LockInstrument = new RoutedCommand();
        #endregion

        #region ReleaseProtocol
        public static readonly RoutedCommand ReleaseProtocol = new RoutedCommand();
        #endregion

        #region Statements
        public static readonly RoutedCommand Statements = new RoutedCommand();
        #endregion Statements

        #region DocumentStatus
        public static readonly RoutedCommand DocumentStatus = new RoutedCommand();
        #endregion DocumentStatus

        #region AuditTrail
        public static readonly RoutedCommand AuditTrail = new RoutedCommand();
        #endregion AuditTrail

        #region PlateWizardHelp
        public static readonly RoutedCommand PlateWizardHelp = new RoutedCommand();
        #endregion
 
        #region CutCuvetteDisplay control Buttons
        public static readonly RoutedCommand ReadPlateOrCuvette = new RoutedCommand();
        public static readonly RoutedCommand ReadCuvetteRef = new RoutedCommand();
        #endregion

        #region FlipFlopLogUser
        /// <summary>
        /// Log off, log on and lock each need their own binding; a CommandBinding for one does not
        /// cover the others.
        /// </summary>
        public static readonly RoutedCommand UserLogOff = new RoutedCommand();
        public static readonly RoutedCommand UserLogOn = new RoutedCommand();
        public static readonly RoutedCommand UserLock = new RoutedCommand();
        #endregion

        #region ChangePassWord
        public static readonly RoutedCommand ChangePassword = new RoutedCommand();
        #endregion

        #region GraphType Toolbar button
        /// <summary>
        /// Although it is declared last, this field is initialised in the same static
        /// initialisation as all the others, in declaration order.
        /// </summary>
        public static readonly RoutedCommand GraphTypeChanged = new RoutedCommand();
        #endregion
    }
}
