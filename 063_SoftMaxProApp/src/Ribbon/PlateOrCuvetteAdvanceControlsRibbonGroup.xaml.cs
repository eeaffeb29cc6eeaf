/*
 * Backs a ribbon group of plate-advance commands (auto read, plate stacker, automation mode) with
 * WPF routed-command handlers. One view model built on the application's document controller
 * serves as the XAML data context and carries out the stacker and automation actions. Each
 * CanExecute handler reads enable flags from the shared command controller, and Dispose releases
 * the view model.
 */
namespace SoftMaxProApp.Ribbon
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using ApplicationController = SoftMaxPro.ApplicationController;
    using ReaderInterface = SoftMaxPro.ReaderInterface;
    using ViewController = SoftMaxPro.ViewController;

    /// <summary>
    /// Interaction logic for PlateOrCuvetteAdvanceControlsRibbonGroup.xaml
    /// </summary>
    public sealed partial class PlateOrCuvetteAdvanceControlsRibbonGroup : UserControl
    {
        private ViewController.ViewModel.PlateAdvanceControlsViewModel plateAdvanceControlsViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlateOrCuvetteAdvanceControlsRibbonGroup"/> class.
        /// </summary>
        public PlateOrCuvetteAdvanceControlsRibbonGroup()
        {
            this.InitializeComponent();
            // The view model is created after InitializeComponent and then assigned as
            // DataContext, so the XAML bindings resolve against it.
            this.plateAdvanceControlsViewModel = new ViewController.ViewModel.PlateAdvanceControlsViewModel(ApplicationController.ApplicationController.DocumentController);
            this.DataContext = this.plateAdvanceControlsViewModel;
        }

        #region Auto Read Related

        private void AutoReadPlate_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Each run builds a fresh auto-read view model and dialog. ShowDialog blocks until the
            // user closes the dialog, and only then is the dialog disposed.
            PlateAutoReadDialog autoReadDialog = new PlateAutoReadDialog(new ViewController.ViewModel.PlateAutoReadViewModel(ApplicationController.ApplicationController.DocumentController));
            autoReadDialog.ShowDialog();
            autoReadDialog.Dispose();
        }

        private void AutoReadPlate_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsAutoReadEnabled;
        }
        #endregion

        #region PlateStacker Related

        private void PlateStacker_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.plateAdvanceControlsViewModel.InvokePlateStacker();
        }

        private void PlateStacker_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when the stacker flag is set and the reader reports Idle; any other
            // reader status greys out the command.
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsPlateStackerEnabled && ApplicationController.ApplicationController.DocumentController.ReadController.ReaderStatusEnum == ReaderInterface.ReaderStatus.Idle;
        }

        #endregion

        #region Automation Mode Related

        private void AutomationMode_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.plateAdvanceControlsViewModel.StartAutomationMode();
        }

        private void AutomationMode_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Uses the same two-part test as the plate stacker: the automation flag plus an Idle
            // reader.
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsAutomationModeEnabled && ApplicationController.ApplicationController.DocumentController.ReadController.ReaderStatusEnum == ReaderInterface.ReaderStatus.Idle;
        }
        #endregion

        public void Dispose()
        {
            // After this the field is null, so the Executed handlers that call into the view model
            // must not run again.
            this.plateAdvanceControlsViewModel.Dispose();
            this.plateAdvanceControlsViewModel = null;
        }
    }
}
