/*
 * Ribbon group for calculations whose XAML bindings read from a CalculationViewModel built over
 * the application-wide document controller. Its function editor command opens a modal editor
 * dialog for the currently selected document. The enable check always needs a selected document.
 * When the GxP plugin reports a GxP menu, it also needs the function editor permission, a sign
 * count of zero and an editable document state.
 */
using SoftMaxPro;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.FunctionEditor;
using SoftMaxPro.ViewController.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SoftMaxProApp.Ribbon
{
    public sealed partial class CalculationsRibbonGroup : UserControl
    {
        #region constructor

        public CalculationsRibbonGroup()
        {
            InitializeComponent();
            // One view model is created per control instance and set as DataContext, so the XAML
            // bindings resolve against it.
            this.calculationViewModel = new CalculationViewModel(ApplicationController.DocumentController);
            this.DataContext = this.calculationViewModel;
        }

        #endregion

        #region private methods

        private void FunctionEditor_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var document = ApplicationController.DocumentController.SelectedDocument;
            if (document != null)
            {
                var functionEditor = new FunctionEditorDialog(document);

                // Owning the dialog by the main window lets CenterOwner place it over that window;
                // ShowDialog blocks until the dialog closes.
                functionEditor.Owner = Application.Current.MainWindow;
                functionEditor.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                functionEditor.ShowDialog();

            }
        }

        private void FunctionEditor_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Starts true, so without a GxP menu only the selected-document check decides whether
            // the command is enabled.
            bool enableGxPFuncionEditor = true;
            if (ApplicationController.DocumentController.GetGxpPlugin().HasGxPMenu)
            {
                enableGxPFuncionEditor =
                        ApplicationController.DocumentController.GetGxpPlugin().HasUserPermission(
                        GALRARIX.SoftMaxProGxPInterface.SMPAdminPermissions.SmpFunctionEditor) &&
                        ApplicationController.DocumentController.CommandController.SignCount == 0 &&
                        ApplicationController.DocumentController.SelectedDocument != null &&
                        ApplicationController.DocumentController.SelectedDocument.DocumentState.IsEditable();
            }

            // The null check is needed here because the GxP branch, which also checks it, is
            // skipped when no GxP menu exists.
            e.CanExecute = ApplicationController.DocumentController.SelectedDocument != null && enableGxPFuncionEditor;

        }
        #endregion

        #region fields

        private CalculationViewModel calculationViewModel;

        #endregion
    }
}
