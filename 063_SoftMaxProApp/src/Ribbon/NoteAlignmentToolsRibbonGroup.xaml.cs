using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;
using ApplicationController = SoftMaxPro.ApplicationController;

namespace SoftMaxProApp.Ribbon
{
    /// <summary>
    /// Interaction logic for NoteAlignmentToolsRibbonGroup.xaml
    /// </summary>
    public partial class NoteAlignmentToolsRibbonGroup : UserControl
    {
        #region Fields
        /// <summary>
        /// Starts true so that formatting commands raised before the control has loaded are
        /// dropped. UserControl_Loaded clears it.
        /// </summary>
        private bool mDoNotPropagateAtLoadedEvent = true;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the NoteAlignmentToolsRibbonGroup class.
        /// </summary>
        public NoteAlignmentToolsRibbonGroup()
        {
            this.InitializeComponent();
            
            // The XAML bindings resolve against the shared command controller rather than against
            // this control.
            this.DataContext = ApplicationController.ApplicationController.DocumentController.CommandController; 
        }
        #endregion

        #region Methods
        #region Event Handlers
        /// <summary>
        /// Called when the left justify Alignment Command is executed.
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The event data associated with the event</param>
        private void CommandBinding_NotesLeftJustifyExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            NoteEditorEventArgs noteEditorEventArgs = new NoteEditorEventArgs();
            noteEditorEventArgs.AlignLeft = true;
            RelayCommandsToNoteEditor(noteEditorEventArgs);
        }

        /// <summary>
        /// Called when the right justify Alignment Command is executed.
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The event data associated with the event</param>
        private void CommandBinding_NotesRightJustifyExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            NoteEditorEventArgs noteEditorEventArgs = new NoteEditorEventArgs();
            noteEditorEventArgs.AlignRight = true;
            RelayCommandsToNoteEditor(noteEditorEventArgs);
        }

        /// <summary>
        /// Called when the center justify command is executed.
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The event data associated with the event</param>
        private void CommandBinding_NotesCenterJustifyExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            NoteEditorEventArgs noteEditorEventArgs = new NoteEditorEventArgs();
            noteEditorEventArgs.AlignCenter = true;
            RelayCommandsToNoteEditor(noteEditorEventArgs);
        }

        /// <summary>
        /// Called when the full justify command is executed
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The event data associated with the event</param>
        private void CommandBinding_NotesFullJustifyExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            NoteEditorEventArgs noteEditorEventArgs = new NoteEditorEventArgs();
            noteEditorEventArgs.AlignJustify = true;
            RelayCommandsToNoteEditor(noteEditorEventArgs);
        }

        /// <summary>
        /// Called when the indent increase command is executed
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The event data associated with the event</param>
        private void CommandBinding_NotesIncreaseIndentExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            NoteEditorEventArgs noteEditorEventArgs = new NoteEditorEventArgs();
            noteEditorEventArgs.IncreaseIndent = true;
            RelayCommandsToNoteEditor(noteEditorEventArgs);
        }

        /// <summary>
        /// Called when the indent decrease command is executed
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The event data associated with the event</param>
        private void CommandBinding_NotesDecreaseIndentExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            NoteEditorEventArgs noteEditorEventArgs = new NoteEditorEventArgs();
            noteEditorEventArgs.DecreaseIndent = true;
            RelayCommandsToNoteEditor(noteEditorEventArgs);
        }

        /// <summary>
        /// Relay the command to the note editor by applying the appropriate formatting on selected text
        /// </summary>
        /// <param name="e">A NoteEditorEventArgs that specifies the formatting (bold, italic...)</param>
        private void RelayCommandsToNoteEditor(NoteEditorEventArgs e)
        {
            // Ignores commands that arrive before Loaded, while the note editor may not yet be
            // ready to receive them.
            if (this.mDoNotPropagateAtLoadedEvent)
                return;

            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
                return;
            // Only summary container sections own a notes editor; any other single selected
            // section makes the command do nothing.
            SummaryContainerSection section = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SummaryContainerSection;
            if (section != null)
            {
                section.ApplyToolBarCommandToNotesEditor(e);
            }
        }

        #endregion
        #endregion

        #region Event Handlers
        /// <summary>
        /// Called when the control is loaded
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The event data associated with the event</param>		
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // From this point on, alignment and indent commands reach the note editor.
            this.mDoNotPropagateAtLoadedEvent = false;
        }

        
        /// <summary>
        /// Uses LastSelectedSection, whereas the Executed path requires a single selected section.
        /// A command can therefore be enabled while the Executed handler finds no section and does
        /// nothing.
        /// </summary>
        private void NotesFormatting_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // check if document and section is selected
            if (ApplicationController.ApplicationController.DocumentController.SelectedDocument != null)
            {
                // SelectedExperiment is dereferenced without a null check, so it must be set
                // whenever a document is selected.
                SummaryContainerSection section =
                    ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.LastSelectedSection as
                    SummaryContainerSection;
                // When the section is not a summary container or is locked, CanExecute is never
                // assigned and keeps its default value of false.
                if (section != null && !section.IsSelectedSectionLocked)
                {
                    e.CanExecute = section.IsNotesEditTextPossible();
                    return;
                }
            }
            else
            {
                e.CanExecute = false;
                return;
            }
        }
        #endregion
    }
}
