/*
 * Runs a formula editor window over a FormulaEditorViewModel that serves as its DataContext and
 * receives its results. Setup loads the model's formula into the rich text box, puts the caret
 * after it, and wires the intellisense control and the name validator to that box and to the
 * model. Mouse clicks, window moves and focus changes close the intellisense popups. OK runs the
 * checks in a fixed order and stops at the first failure; if all pass, it writes the trimmed name
 * and the padded formula back to the model and closes with DialogResult true. Dispose releases the
 * intellisense control and detaches the handlers that setup attached.
 */
#region Using References
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using SoftMaxPro.FormulaEditor.ViewModel;
using SoftMaxPro.DynamicHelp;
using System.Windows.Documents;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

#endregion

namespace SoftMaxPro.FormulaEditor
{
    // The sample model declares a ValueKind of its own in the global namespace, which would hide this one.
    using ValueKind = ViewModel.ValueKind;

    /// <summary>
    /// Interaction logic for FormulaEditorDialog.xaml
    /// </summary>
    public partial class FormulaEditorDialog : CustomizableWindow
    {
        /// <summary>
        /// Form constructor
        /// </summary>
        /// <param name="formulaEditorViewModel">The formula editor view model</param>
        public FormulaEditorDialog(FormulaEditorViewModel formulaEditorViewModel)
        {
            Initialize(formulaEditorViewModel);
        }

        private void Initialize(FormulaEditorViewModel formulaEditorViewModel)
        {
            // The model is stored before InitializeComponent so that it is already set if any
            // handler wired in the markup runs during load.
            mFormulaEditorViewModel = formulaEditorViewModel;
            InitializeComponent();

            this.DataContext = formulaEditorViewModel;

            // The document is empty at this point, so the formula text is inserted in full at the
            // start position.
            mFormula.CaretPosition.InsertTextInRun(mFormulaEditorViewModel.Formula);
            // Added for CSBR-238293 : Need to put curser at insertion point for TimeSeriesBinding formula
            TextPointer caretPosition = this.mFormula.CaretPosition;
            // The offset counts symbols from the caret, which still sits before the inserted text.
            // An offset past the document end gives null, which is why the caret moves only when a
            // position comes back.
            TextPointer newCaretPosition = caretPosition.GetPositionAtOffset(mFormulaEditorViewModel.Formula.Length);
            if (newCaretPosition != null)
            {
                this.mFormula.CaretPosition = newCaretPosition;
            }

            // The name box gets a width of 474 when the model reports IsHideNameVisible and 365
            // otherwise.
            mName.Width = mFormulaEditorViewModel.IsHideNameVisible ? 474 : 365;

            mFormula.Focus();

            // The intellisense control needs the reference source and the text box before
            // TextChanged runs, so that its first pass reads the formula that was just loaded.
            mIntellisenseOperators.Referable = formulaEditorViewModel.Referable;
            mIntellisenseOperators.TextBox = mFormula;
            mIntellisenseOperators.TextChanged();
            // Edits seen by the intellisense control are passed to the view model's FormulaChanged
            // through this delegate.
            mIntellisenseOperators.SetFormulaChangedDelegate(mFormulaEditorViewModel.FormulaChanged);

            // Fix for issue CSBR-133376:
            this.MouseDown += FormulaEditorDialog_MouseDown;
            // Both handlers close the reference list, so a popup does not stay behind when the
            // user clicks elsewhere or drags the window. Dispose removes them again.
            this.LocationChanged += FormulaEditorDialog_LocationChanged;

            mIntellisenseOperators.EnableIntellisense = mFormulaEditorViewModel.EnableIntellisense;

            // The validator compares new names against the original name and the model's existence
            // check, allows up to 125 characters, and uses IsNew to tell a new formula from an
            // edited one.
            formulaNameValidator.OriginalName = mFormulaEditorViewModel.FormulaName;
            formulaNameValidator.IsNameAlreadyExist = mFormulaEditorViewModel.IsFormulaNameExistHandler;
            formulaNameValidator.MaximumCharacters = 125;
            formulaNameValidator.IsNew = mFormulaEditorViewModel.IsNew;
        }

        #region Private event handlers

        void FormulaEditorDialog_LocationChanged(object sender, EventArgs e)
        {
            mIntellisenseOperators.ReferenceListIsOpen = false;
        }

        // CSBR-133376, CSBR-186647, CSBR-250987:
        private void FormulaEditorDialog_MouseDown(object sender, MouseButtonEventArgs e)
        {
            mIntellisenseOperators.ReferenceListIsOpen = false;
        }


        private void ClickOK(object sender, RoutedEventArgs e)
        {
            Validate();
        }

        private void Validate()
        {
            // Check if name is valid:
            ReadOnlyObservableCollection<ValidationError> errors = Validation.GetErrors(mName);
            // Only the first binding error is examined. When it reports the name as already in
            // use, a message is shown and focus returns to the name box, and any other error on
            // the name cancels OK without a message.
            if (errors.Count > 0 && errors[0].ErrorContent.ToString().Contains(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.NameIsInUse))
            {
                MessageBox.Show(Properties.Resources.DuplicateFormulaNameText, Properties.Resources.DuplicateFormulaName, MessageBoxButton.OK);


                mName.Focus();
                return;
            }
            else if (Validation.GetHasError(mName))
            {
                return;
            }

            // A pending error in the number formatting settings also cancels OK without a message.
            if (NumberToStringConverterSettings.HasErrors)
                return;

            string formula = GetAllText();
            // The result kind check is made on the view model's state, not on the text just read.
            // On a mismatch, the message names the required kind in words.
            if (!mFormulaEditorViewModel.FormulaResultMatchesRequiredValueKind())
            {
                MessageBox.Show(Properties.Resources.ResultType +
                                GetValueKind(mFormulaEditorViewModel.RequiredValueKind),
                                Properties.Resources.ResultTypeName, MessageBoxButton.OK);
                mFormula.Focus();
                return;
            }

            // With the name hidden, a formula and a description that are both empty are refused.
            if (mFormulaEditorViewModel.HideName && string.IsNullOrEmpty(formula) && string.IsNullOrEmpty(mFormulaEditorViewModel.Description))
            {
                MessageBox.Show(Properties.Resources.AllFieldsEmptyText, Properties.Resources.AllFieldsEmpty, MessageBoxButton.OK);
                mFormula.Focus();
                return;
            }

            mFormulaEditorViewModel.FormulaName = mName.Text.Trim();
            // Unbalanced open parentheses are closed before the formula is stored, so the model
            // never receives the raw text when the intellisense control counts extra opens.
            mFormulaEditorViewModel.Formula = PadWithMissingCloseParentheses(formula);
            mFormulaEditorViewModel.IsOk = true;
            DialogResult = true;
            Close();
        }

        /// <remarks>CSBR-99442 &amp; CSBR-108488: Pad with missing close parenthesis</remarks>
        private string PadWithMissingCloseParentheses(string formula)
        {
            // For example, "SUM(AVG(A" with a count of 2 becomes "SUM(AVG(A))". A count of zero or
            // below returns the text unchanged.
            int extraOpenParens = this.mIntellisenseOperators.NumberOfExtraOpenParentheses;
            if (extraOpenParens > 0)
                return formula + new string(')', extraOpenParens);
            else
                return formula;
        }

        private static string GetValueKind(ValueKind valueKind)
        {
            // Turns the required kind into the phrase that ends the result type message. Kinds not
            // listed fall to "any type".
            switch (valueKind)
            {
                case ValueKind.kNumKind: return "a number";
                case ValueKind.kNumOrList: return "a number or list of numbers";
                case ValueKind.kNumArrayOrList: return "a list of numbers";
                case ValueKind.kNumArrayKind:
                case ValueKind.kNumArrayListKind: return "a list of numbers";
                case ValueKind.kStrOrList: return "a text string or a list of strings";
                case ValueKind.kStrArrayOrList: return "a list of strings";
                case ValueKind.kStrKind: return "a text string";
                case ValueKind.kStrArrayKind: return "a list of strings";
                case ValueKind.kStrArrayListKind:
                case ValueKind.kBoolOrList: return "TRUE or FALSE or a list";
                case ValueKind.kBoolArrayOrList: return "a list of values that are TRUE or FALSE";
                case ValueKind.kBoolKind: return "TRUE or FALSE";
                case ValueKind.kBoolArrayKind: return "a list of values that are TRUE or FALSE";
                case ValueKind.kBoolArrayListKind: return "a plot";
                case ValueKind.kPlotKind: return "a plot";
                default: return "any type";
            }
        }

        private string GetAllText()
        {
            // The range covers the whole flow document, so line breaks between paragraphs come
            // back as "\r\n".
            TextRange textRange = new TextRange(mFormula.Document.ContentStart, mFormula.Document.ContentEnd);
            String formulaText = textRange.Text;  //CSBR-91958 Invalid arguments when formula contains blank lines.
            // Only one trailing line break is removed. For example, "A+B\r\n" becomes "A+B", while
            // "A+B\r\n\r\n" becomes "A+B\r\n".
            if (formulaText.EndsWith("\r\n"))     //No clue why, but document lengths and textrange behavior is erratic.
                formulaText = formulaText.Remove(formulaText.Length - 2);   //So we verify the trailing \r\n and remove them.

            return formulaText;
        }

        //force the lost focus event to only be on the complete form, not children controls
        private void CustomizableWindowLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // When focus moves to a button whose content reads exactly "OK", the pending
            // completion is applied first, so the chosen item is in the text before Validate reads
            // it.
            if (e.NewFocus is Button)
            {
                //if the focus moved to the OK button,
                //we should do a selection with the completion list
                if (((Button)e.NewFocus).Content != null && ((Button)e.NewFocus).Content.ToString().CompareTo("OK") == 0)
                {
                    mIntellisenseOperators.PerformSelection();
                }
            }

            // Null new focus means the keyboard focus left this window entirely.
            if (e.NewFocus == null)
            {
                //if the new focus object is null, that means the focus was moved away from the editor window.
                //in this case, we should close the parameter list
                mIntellisenseOperators.ReferenceListIsOpen = false;
            }
        }

        private void Intellisense_Checked(object sender, RoutedEventArgs e)
        {
            // Reads the setting again from the model, which the check box is bound to, so the
            // control follows the current toggle state.
            mIntellisenseOperators.EnableIntellisense = mFormulaEditorViewModel.EnableIntellisense;
        }

        //Handles the help for this dialog
        private void FormulaEditorHelp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToHelpFile();
        }

        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // F1 and the help command both open the same help topic.
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToHelpFile();
            }
        }

        private static void NavigateToHelpFile()
        {
            string topic = Properties.Resources.FormulaEditorHelp;
            // The topic key comes from this assembly's resources, and no owner element is passed.
            DynamicHelp.DynamicHelp.ShowHelpTopic(null, topic);
        }

        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }

        //CSBR-147100: force the intellisense to close if a click occurred on the textbox
        private void mFormula_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            CloseAllPopups();
        }

        private void CloseAllPopups()
        {
            // All seven popups of the intellisense control are closed, whichever one happens to be
            // open.
            mIntellisenseOperators.mIntellisenseParameters.IsOpen = false;
            mIntellisenseOperators.mIntellisenseOperators.IsOpen = false;
            mIntellisenseOperators.mAccessorPopup.IsOpen = false;
            mIntellisenseOperators.mAccessorAtPopup.IsOpen = false;
            mIntellisenseOperators.mSectionAtPopup.IsOpen = false;
            mIntellisenseOperators.mSectionPopup.IsOpen = false;
            mIntellisenseOperators.mExperimentPopup.IsOpen = false;
        }

        //CSBR-157624 force the click on the label to set the focus on the textbox
        private void Grid_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Focus moving to a list item, such as an entry inside a completion list, leaves the
            // popups open. Any other target closes them.
            if (e.NewFocus != null && e.NewFocus.GetType() != typeof(ListBoxItem))
                this.CloseAllPopups();
        }

        //CSBR-176263 move all the logic to the view model
        private void ClickCheckSyntax(object sender, RoutedEventArgs e)
        {
            // The syntax check uses the same trimmed text that OK would store, but without the
            // closing-parenthesis padding.
            this.mFormulaEditorViewModel.CheckSyntax(GetAllText());
        }

        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            // The instance cleanup runs before the base class disposes, and then finalization is
            // suppressed because nothing remains to release.
            Dispose(true);
            base.Dispose();
            GC.SuppressFinalize(this);
        }

        /// <summary>Implements common dispose pattern</summary>
        private void Dispose(bool disposing)
        {
            // The guard makes repeated Dispose calls release the intellisense control and detach
            // the handlers only once.
            if (!disposed)
            {
                if (disposing)
                {
                    mIntellisenseOperators.Dispose();

                    // Fix for issue CSBR-133376:
                    MouseDown -= FormulaEditorDialog_MouseDown;
                    LocationChanged -= FormulaEditorDialog_LocationChanged;
                }
            }
            disposed = true;
        }

        /// <summary>
        /// This model is the same instance as the DataContext, and Validate writes the accepted
        /// name and formula back into it.
        /// </summary>
        private FormulaEditorViewModel mFormulaEditorViewModel;
        private bool disposed;


        #endregion

        /// <summary>Form's help command</summary>
        public static RoutedCommand FormulaEditorDialogHelpCommand = new RoutedCommand();
    }
}
