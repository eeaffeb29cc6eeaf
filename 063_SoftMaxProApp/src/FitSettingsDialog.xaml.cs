/*
 * Dialog for editing curve-fit settings held by a GraphSettingsEditVM, which is also its
 * DataContext. OK works through a routed command whose CanExecute revalidates the view model each
 * time it is queried. Formula buttons and some combo-box changes open a modal FormulaEditorDialog
 * and copy the edited formula back. F1 and the help command show a help topic chosen by the
 * selected tab. Dispose releases two radio-button controls once.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using SoftMaxPro;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.FormulaEditor;
using SoftMaxPro.FormulaEditor.ViewModel;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;
using SoftMaxPro.DynamicHelp;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for FitSettingsDialog.xaml
    /// </summary>
    public partial class FitSettingsDialog : GALRARIX.SoftMaxPro.CommonWpfLibrary.CustomizableWindow
    {
        private readonly GraphSettingsEditVM mGraphSettingsEditVM;
        private bool disposed;

        public FitSettingsDialog(GraphSettingsEditVM graphSettingsEditVm)
        {
            // Stored first so every handler below can reach the view model.
            mGraphSettingsEditVM = graphSettingsEditVm;
            InitializeComponent();
            DataContext = graphSettingsEditVm;
            // Removed again by the handler itself, so it runs at most once per window.
            Closing += FitSettingsDialog_Closing;
        }

        private void FitSettingsDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Detaching the command stops the button from asking OkCommandBinding_CanExecute, and
            // so from running Validate, while the window closes.
            btnOk.Command = null;
            Closing -= FitSettingsDialog_Closing;
        }
        
        private void Button_Click_Cancel(object sender, RoutedEventArgs e)
        {
            // The window must have been opened with ShowDialog; setting DialogResult otherwise
            // throws InvalidOperationException.
            DialogResult = false;
            Close();
        }

        private void mConfidenceLevel_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // OK is enabled only while the confidence-level box reports no validation error.
            if (System.Windows.Controls.Validation.GetHasError(mConfidenceLevel))
            {
                //Button OK disable
                btnOk.IsEnabled = false;
            }
            else
            {
                //Button OK enable
                btnOk.IsEnabled = true;
            }
        }

        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
        }

        private void btnFormula_Click(object sender, RoutedEventArgs e)
        {
        	// The view model supplies the editor state, the editor runs modally, and the changes
        	// are committed only after it closes; the commit runs whatever button closed the
        	// editor.
        	FormulaEditorViewModel formulaEditorViewModel = mGraphSettingsEditVM.EditCustomWeightingFormula();
        	ShowFormulaEditor(formulaEditorViewModel);
        	mGraphSettingsEditVM.CommitWeightingFormulaChanges(formulaEditorViewModel);
        }

        private void OpenFormulaEditor(System.Windows.Controls.Button button)
        {
            // The button's DataContext must be a CurveFitParameter, or this cast throws.
            CurveFitParameter fitParam = (CurveFitParameter)button.DataContext;
            FormulaEditorViewModel formulaEditorVM = mGraphSettingsEditVM.EditCustomFixFormula(fitParam);
            ShowFormulaEditor(formulaEditorVM);

            // The edited formula is copied back only when the view model has a parameter list.
            if (mGraphSettingsEditVM.CurveFitParameters != null)
            {
                fitParam.ParameterInputFormula = formulaEditorVM.Formula;
            }
        }

        private void ShowFormulaEditor(FormulaEditorViewModel formulaEditorViewModel)
        {
            // Owned by this dialog so it stays on top of it and is centered over it.
            FormulaEditorDialog dialog = new FormulaEditorDialog(formulaEditorViewModel)
            {
                Owner = this,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
        	// ShowDialog blocks until the editor closes, so the caller reads the finished formula
        	// afterwards.
        	dialog.ShowDialog();
        	dialog.Dispose();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button button = (System.Windows.Controls.Button)sender;
            OpenFormulaEditor(button);
        }

        private void NavigateToTopicIdInHelpFile()
        {
            string topicId;
            // The selected tab's Tag, converted to text, is the topic id; with no tab selected the
            // general curve-fit topic is used.
            topicId = curveFitTabControl.SelectedValue != null ? Convert.ToString(((System.Windows.Controls.TabItem)this.curveFitTabControl.SelectedValue).Tag, CultureInfo.CurrentCulture) : Properties.Resources.TopicIdCurveFitDialog;
            DynamicHelp.ShowHelpTopic(null, topicId);
        }

        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }

        private void HelpCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        /// <summary>
        /// Shared routed command; the two binding handlers below decide when OK is allowed and what
        /// it does.
        /// </summary>
        public static RoutedCommand OkButtonCommand = new RoutedCommand();

        private void OkCommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Validate runs on every requery, so OK follows the view model's IsValid.
            e.CanExecute = EnableDisableOkButton();
            e.Handled = true;
        }

        private void OkCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // True tells the ShowDialog caller to keep the edited settings.
            DialogResult = true;
            e.Handled = true;
            Close();
        }

        private bool EnableDisableOkButton()
        {
            mGraphSettingsEditVM.Validate();
            return mGraphSettingsEditVM.IsValid;
        }

        private void ComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Deferred to Input priority, so the editor opens only after the current selection
            // event has finished.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, 
                new Action(() =>
                    {
                        CurveFitParameter fitParam;
                        fitParam = ((System.Windows.Controls.ComboBox)sender).DataContext as CurveFitParameter;
                        // RemovedItems is empty on a first selection, so the editor opens only on
                        // a real change that leaves the parameter invalid.
                        if (e.RemovedItems.Count > 0 && fitParam != null && !fitParam.IsValid())
                        {
                            FormulaEditorViewModel formulaEditorVM = mGraphSettingsEditVM.EditCustomFixFormula(fitParam);
                            ShowFormulaEditor(formulaEditorVM);

                            if (mGraphSettingsEditVM.CurveFitParameters != null)
                            {
                                fitParam.ParameterInputFormula = formulaEditorVM.Formula;
                            }
                        }
                    }));
        }

        #region Dispose Logic

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public override void Dispose()
        {
            // The dialog's own controls are released before the base window's resources.
            Dispose(true);
            base.Dispose();
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Dispose method, which can free the unmanaged resource along with the managed resources.
        /// <param name="disposing">If true, will free the unmanaged and managed resources; use it
        /// if you know for sure about that your host are using Dispose! (Calling resourceClass.Dispose
        /// instead of letting the GC cleanup),  otherwise if false, will NOT free the unmanaged
        /// resources.</param>
        /// </summary>
        private void Dispose(bool disposing)
        {
            // A second call does nothing because the flag is already set.
            if (!disposed)
            {
                if (disposing)
                {                
                    // Dispose SMPRadioButton controls
                    mIndependent.Dispose();
                    mGlobal.Dispose();
                }
            }
            disposed = true;
        }

        #endregion
    }
}
