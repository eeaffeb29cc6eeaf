/*
 * Turns the ribbon's text-formatting actions (bold, italic, underline, sub/superscript, undo/redo,
 * lists, text color, font name and size) into NoteEditorEventArgs and passes them to the selected
 * note or group section. The control binds to the shared command controller and listens to its
 * PropertyChanged event, so the font name and size combos follow the controller's current
 * selection. Sending stays off until the Loaded event fires, and happens only when a document with
 * a single selected section is active. A combo change is sent only after the user opens its
 * drop-down or presses Enter. CanExecute handlers enable commands based on permission, lock state
 * and the last selected section.
 */
using System.Globalization;
using Infragistics.Windows.Ribbon;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.ViewController;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Fonts = SoftMaxPro.ViewController.Fonts;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for HomeFormattingToolsRibbonGroup.xaml
    /// </summary>
    public partial class HomeFormattingToolsRibbonGroup : UserControl
    {
        #region DataDefinitions

        /// <summary>
        /// Starts true so RelayCommandsToNoteEditor drops any command raised before the Loaded
        /// event; FormattingToolsRibbonGroup_Loaded clears it.
        /// </summary>
        private bool mDoNotPropagateAtLoadedEvent = true;
        /// <summary>
        /// Set when the size drop-down opens and cleared after the next selection change, so a
        /// selection set by code, such as the mirror from CommandController_PropertyChanged, is not
        /// sent back to the editor.
        /// </summary>
        private bool mCanSendFontSizeToNoteEditor;
        /// <summary>
        /// Works like mCanSendFontSizeToNoteEditor, but for the font name combo.
        /// </summary>
        private bool mCanSendFontNameToNoteEditor;
        /// <summary>
        /// Used as the size combo's initial selection and as the fallback when the typed size text
        /// is blank.
        /// </summary>
        private const string defaultFontSize = "10";

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the HomeFormattingToolsRibbonGroup class.
        /// </summary>
        public HomeFormattingToolsRibbonGroup()
        {
            InitializeComponent();
            // XAML bindings resolve against the command controller, and the same instance is
            // subscribed to below so its font changes reach the combos.
            DataContext = ApplicationController.DocumentController.CommandController;
            ApplicationController.DocumentController.CommandController.
                PropertyChanged += CommandController_PropertyChanged;
            // Must follow InitializeComponent, because fontSizeCombo is created there.
            IntializeFontSizeCombo();
        }
        #endregion

        #region PrivateMethods
        private void CommandController_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the two font properties are mirrored; other property names are ignored.
            switch (e.PropertyName)
            {
                case "SelectedFontName":
                    fontNameCombo.Text = ApplicationController.DocumentController.CommandController.SelectedFontName;
                    break;
                case "SelectedFontSize":
                    // Formatted with the current culture, like the items added in
                    // IntializeFontSizeCombo, so the string can equal one of the list entries.
                    fontSizeCombo.SelectedItem =
                        ApplicationController.DocumentController.CommandController.SelectedFontSize.ToString(CultureInfo.CurrentCulture);
                    break;
            }
        }

        private void FormattingToolsRibbonGroup_Loaded(object sender, RoutedEventArgs e)
        {
            mDoNotPropagateAtLoadedEvent = false;
        }

        /// <summary>
        /// initialize the combos with the appropriate values
        /// </summary>
        private void IntializeFontSizeCombo()
        {
            // Clearing first keeps a repeated call from duplicating the entries.
            fontSizeCombo.Items.Clear();
            foreach (int fontSize in Fonts.FontSizeList())
                fontSizeCombo.Items.Add(fontSize.ToString(CultureInfo.CurrentCulture));

            // IndexOf matches by string; if "10" is not in the list, the index is -1 and nothing
            // is selected.
            SelectFontSize(defaultFontSize);
        }

        /// <summary>
        /// This function will relay all the actions to the note editor by raising events.
        /// </summary>
        /// <param name="e"></param>
        private void RelayCommandsToNoteEditor(NoteEditorEventArgs e)
        {
            // Commands are dropped until the group has loaded and until exactly one section is
            // selected in a document.
            if (mDoNotPropagateAtLoadedEvent) return;
            if (!ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected) return;
            var noteSection = ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SoftMaxPro.ViewController.NoteSection;
            var groupSection = ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SoftMaxPro.ViewController.GroupSection;
            // The section may be a note or a group section; whichever cast succeeds receives the
            // args, and any other section type receives nothing.
            if (noteSection != null)
                noteSection.ApplyToolBarCommandToNotesEditor(e);
            if (groupSection != null)
                groupSection.ApplyToolBarCommandToNotesEditor(e);
        }

        private void fontNameCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (fontNameCombo.SelectedItem != null && mCanSendFontNameToNoteEditor)
                SendFontNameToNoteEditor();

            // Reset after every selection change, so each opening of the drop-down allows at most
            // one send.
            mCanSendFontNameToNoteEditor = false;
        }

        private void fontNameCombo_DropDownOpened(object sender, EventArgs e)
        {
            mCanSendFontNameToNoteEditor = true;
        }

        private void fontNameCombo_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter sends the typed or selected name without needing the drop-down; marking the
            // key handled stops further processing of it.
            if (e.Key == Key.Enter)
            {
                SendFontNameToNoteEditor();
                e.Handled = true;
            }
        }

        private void fontSizeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (fontSizeCombo.SelectedItem != null && mCanSendFontSizeToNoteEditor)
                SendFontSizeToNoteEditor();

            mCanSendFontSizeToNoteEditor = false;
        }

        private void fontSizeCombo_DropDownOpened(object sender, EventArgs e)
        {
            mCanSendFontSizeToNoteEditor = true;
        }

        private void fontSizeCombo_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                SendFontSizeToNoteEditor();
                e.Handled = true;
            }
        }

        #endregion

        #region EventHandlers

        private void CommandBinding_NotesBoldExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Each toggle command copies its tool's IsChecked into the matching field of a new
            // args object and leaves the other fields at their defaults.
            var args = new NoteEditorEventArgs();
            args.Bold = boldTool.IsChecked;
            RelayCommandsToNoteEditor(args);
        }

        private void CommandBinding_NotesItalicsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var args = new NoteEditorEventArgs();
            args.Italic = italicTool.IsChecked;
            RelayCommandsToNoteEditor(args);
        }

        private void CommandBinding_NotesUnderlineExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var args = new NoteEditorEventArgs();
            args.Underline = underlineTool.IsChecked;
            RelayCommandsToNoteEditor(args);
        }

        private void CommandBinding_NotesSubscriptExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var args = new NoteEditorEventArgs();
            args.Subscript = subScriptTool.IsChecked;
            RelayCommandsToNoteEditor(args);
        }

        private void CommandBinding_NotesSuperscriptExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var args = new NoteEditorEventArgs();
            args.Superscript = superScriptTool.IsChecked;
            RelayCommandsToNoteEditor(args);
        }

        private void CommandBinding_NotesUndoExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var args = new NoteEditorEventArgs();
            // Undo, redo, bullets and numbering are one-shot actions, so their field is simply set
            // to true.
            args.Undo = true;
            RelayCommandsToNoteEditor(args);
        }

        private void CommandBinding_NotesRedoExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var args = new NoteEditorEventArgs();
            args.Redo = true;
            RelayCommandsToNoteEditor(args);
        }

        private void CommandBinding_NotesBulletsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var args = new NoteEditorEventArgs();
            args.Bullets = true;
            RelayCommandsToNoteEditor(args);
        }

        private void CommandBinding_NotesNumberingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var args = new NoteEditorEventArgs();
            args.Numbering = true;
            RelayCommandsToNoteEditor(args);
        }

        private void CommandBinding_NotesVerticalSpacingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void CommandBinding_NotesTextColorExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The dialog opens with the controller's SelectedColor; a color is sent only when
            // ShowDialog returns true, not false or null.
            var colorPicker = new ColorPickerDialog(ApplicationController.DocumentController.CommandController.SelectedColor);
            var result = colorPicker.ShowDialog();
            if (result == true)
            {
                Color backgroundColor = colorPicker.SelectedColor;
                var args = new NoteEditorEventArgs();
                // Copies all four ARGB channels, alpha included, into a new brush.
                args.Color = new SolidColorBrush(Color.FromArgb(backgroundColor.A, backgroundColor.R, backgroundColor.G, backgroundColor.B));
                RelayCommandsToNoteEditor(args);
            }
            // Disposed whether or not the user confirmed.
            colorPicker.Dispose();
        }

        private void CommandBinding_NotesBackgroundColorExecuted(object sender, ExecutedRoutedEventArgs e)
        {
        }

        #endregion

        #region Functions

        private void SendFontNameToNoteEditor()
        {
            var args = new NoteEditorEventArgs();
            // A non-empty selected list item wins; otherwise the typed text is used, but only if
            // Fonts.IsFontInstalled accepts it, else nothing is sent.
            if (fontNameCombo.SelectedItem != null && !String.IsNullOrEmpty(fontNameCombo.SelectedItem.ToString()))
            {
                args.FontFamily = fontNameCombo.SelectedItem.ToString();
            }
            else
            {
                if (!ValidateFontName(fontNameCombo.Text)) return;
                args.FontFamily = fontNameCombo.Text;
            }
            RelayCommandsToNoteEditor(args);
        }

        /// <summary>
        /// validate an enterd font name
        /// </summary>
        /// <param name="fontName"></param>
        private bool ValidateFontName(string fontName)
        {
            return Fonts.IsFontInstalled(fontName);
        }

        /// <summary>
        /// Select the matching font size entry in the combobox
        /// </summary>
        /// <param name="fontSize"></param>
        private void SelectFontSize(string fontSize)
        {
            // IndexOf returns -1 for an unknown size, which clears the selection.
            int index = fontSizeCombo.Items.IndexOf(fontSize);
            fontSizeCombo.SelectedIndex = index;
        }

        /// <summary>
        /// send the selected or entered font size to the note editor
        /// </summary>
        private void SendFontSizeToNoteEditor()
        {
            var args = new NoteEditorEventArgs();
            var fontSize = 0.0;
            // The cast relies on the items being strings, as added by IntializeFontSizeCombo.
            if (!String.IsNullOrEmpty((string)fontSizeCombo.SelectedItem))
            {
                // The result of TryParse is ignored; a failed parse leaves fontSize at 0, which
                // the check below stops.
                Double.TryParse(fontSizeCombo.SelectedItem.ToString(), out fontSize);
            }
            else
            {
                // With blank text the default is used: "" becomes "10", parsed to 10.0. Text that
                // will not parse leaves fontSize at 0, and ValidateFontSize decides whether that
                // passes.
                string strFontSize = defaultFontSize;
                if (!string.IsNullOrEmpty(fontSizeCombo.Text.Trim()))
                {
                    strFontSize = fontSizeCombo.Text;
                }
                Double.TryParse(strFontSize, out fontSize);
                // Only typed sizes are validated and may show a message; list entries skip this
                // check.
                if (!ValidateFontSize(fontSize, true)) return;
            }
            args.FontSize = fontSize;
            // Stops a zero or negative size, such as one left by a failed parse on the list
            // branch, from reaching the editor.
            if(args.FontSize > 0)
            {
                    RelayCommandsToNoteEditor(args);  
            }
        }

        /// <summary>
        /// Static helper; showMessage lets a caller validate without a dialog. The bounds 1 and
        /// 1638 are filled into the FontSizeError resource text.
        /// </summary>
        private static bool ValidateFontSize(double fontSize, bool showMessage)
        {
            if (!Fonts.IsValidFontSize(fontSize))
            {
                if (showMessage)
                {
                    string extractedText1 = string.Format(CultureInfo.CurrentCulture, ResourceHelper.GetString("FontSizeError"), 1d, 1638d);
                    string extractedText2 = ResourceHelper.GetString("SoftMaxPro");
                    MessageBox.Show(extractedText1, extractedText2);
                }
                return false;
            }
            return true;
        }

        private void subScriptTool_Checked(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// Removes the handler added in the constructor; otherwise the controller's event keeps a
        /// reference to this control and keeps updating its combos.
        /// </summary>
        public void Dispose()
        {
            ApplicationController.DocumentController.CommandController.
            PropertyChanged -= CommandController_PropertyChanged;
        }
        /// <summary>
        /// Denied without default permission or without a selected document. With a document,
        /// CanExecute is set only when the last selected section is an unlocked
        /// SummaryContainerSection, whose IsNotesEditTextPossible decides; otherwise the value
        /// stays as it came in.
        /// </summary>
        private void NotesFormatting_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!ApplicationController.DocumentController.CommandController.IsUserHasDefaultPermission)
            {
                e.CanExecute = false;
                return;
            }
            if (ApplicationController.DocumentController.SelectedDocument != null)
            {
                var summaryContainerSection = ApplicationController.DocumentController.SelectedDocument.SelectedExperiment
                                  .LastSelectedSection as SummaryContainerSection;
                if (summaryContainerSection != null && !summaryContainerSection.IsSelectedSectionLocked)
                    e.CanExecute = summaryContainerSection.IsNotesEditTextPossible();
            }
            else
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Same gating as NotesFormatting_CanExecute, but the unlocked section decides through
        /// IsOnlySummaryOrTextControlsSelected, which covers commands shared by notes and groups.
        /// </summary>
        private void CommonNotesAndGroupsFormatting_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!ApplicationController.DocumentController.CommandController.IsUserHasDefaultPermission)
            {
                e.CanExecute = false;
                return;
            }
            if (ApplicationController.DocumentController.SelectedDocument != null)
            {
                var summaryContainerSection = ApplicationController.DocumentController.SelectedDocument.SelectedExperiment
                                  .LastSelectedSection as SummaryContainerSection;
                if (summaryContainerSection != null && !summaryContainerSection.IsSelectedSectionLocked)
                    e.CanExecute = summaryContainerSection.IsOnlySummaryOrTextControlsSelected();
            }
            else
            {
                e.CanExecute = false;
            }
        }
    }
}
