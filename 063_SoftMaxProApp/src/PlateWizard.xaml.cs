/*
 * Plate wizard window. The constructor binds the instrument status controls and the two toolbar
 * buttons to the shared document controller, reads the plate wizard tab options, and sets the
 * static IsPlateWizardOpen flag, which the Closing handler clears. Each command handler first
 * re-checks that a document and exactly one section are selected, then calls the section's
 * settings, reduction, display or template action. The CanExecute handlers only copy the matching
 * flag from the command controller. Done saves the disable option only when its check box is
 * ticked.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.DynamicHelp;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;
using System.Windows.Controls;
using SoftMaxPro.ViewController.OptionsModel;
using SoftMaxProApp.Properties;
using SoftMaxProApp.Instrument;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for PlateWizard.xaml
    /// </summary>
    public partial class PlateWizard : GALRARIX.SoftMaxPro.CommonWpfLibrary.CustomizableWindow
    {
        #region constants

        /// <summary>
        /// Options object taken from the document controller's SmpOptions in the constructor;
        /// DoneClick writes the disable flag into it and calls UpdateConfig.
        /// </summary>
        private readonly PlateWizardTabOptions mPlateWizardTabOptions;

        #endregion

        #region static fields

        /// <summary>
        /// Static, so other code can read it without holding a wizard instance; it is true from
        /// construction until the Closing event.
        /// </summary>
        public static bool IsPlateWizardOpen;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the PlateWizard class.
        /// </summary>
        public PlateWizard()
        {
            InitializeComponent();

            // Tool bar instrument indicator
            InstrumentStatusRibbonGroupViewModel iStatusViewModel = new InstrumentStatusRibbonGroupViewModel(ApplicationController.DocumentController);
            mInstrumentControls.DataContext = iStatusViewModel;
            mInstrumentConnectionButton.DataContext = iStatusViewModel;

            mPlateWizardTabOptions = ApplicationController.DocumentController.SmpOptions.PlateWizardTabOptions;

            // The disable check box is only offered while the wizard is still enabled for the
            // default protocol; once that option is set, the box is collapsed.
            mDisableCheckBox.Visibility = mPlateWizardTabOptions.IsPlateWizardForDefaultProtocolDisabled ? Visibility.Collapsed : Visibility.Visible;            

            IsPlateWizardOpen = true;
            // Close() from Done or Cancel and the window's own close button all raise Closing, so
            // the flag is reset on every close path.
            Closing += PlateWizard_Closing;

            // Both buttons bind to the command controller, so their enabled state follows its
            // properties rather than this window.
            btnConfigurePlateLayout.DataContext = ApplicationController.DocumentController.CommandController;
            btnAnalysisSetting.DataContext = ApplicationController.DocumentController.CommandController;
        }

        #endregion

        #region EventHandlers

        private void PlateWizard_Closing(object sender, CancelEventArgs e)
        {
            IsPlateWizardOpen = false;
        }

        private void InstrumentControlDialogButtonClick(object sender, RoutedEventArgs e)
        {
            // The connection dialog is modal and owned by the main window, not by the wizard; it
            // is disposed once ShowDialog returns.
            InstrumentConnectionDialog dialog = new InstrumentConnectionDialog
                {
                    Owner = Application.Current.MainWindow
                };

            dialog.ShowDialog();

            dialog.Dispose();
        }

        private void DoneClick(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool; null or false leaves the option as it was, so this
            // handler can disable the wizard but never re-enable it.
            if (mDisableCheckBox.IsChecked.HasValue)
            {
                if (mDisableCheckBox.IsChecked.Value)
                {
                    mPlateWizardTabOptions.IsPlateWizardForDefaultProtocolDisabled = true;
                    mPlateWizardTabOptions.UpdateConfig();
                }
            }

            Close();
        }

        private void SettingsCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.DocumentController.CommandController.IsPlateReaderSettingsButtonEnabled;
        }

        private void CommandBindingSettings(object sender, ExecutedRoutedEventArgs e)
        {
            // The selection can change after the command was enabled, so it is checked again
            // before running.
            if(!ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
            {
                return;
            }

            // Settings accepts any ISection, while the reduction, display and template handlers
            // require a PlateOrCuvetteSetSection.
            ISection section = ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection;

            if(section != null)
            {
                section.Settings();
            }
        }

        #endregion

        #region Event Handlers
        private void CancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
        
        private void CommandBindingPlateWizardHelp(object sender, ExecutedRoutedEventArgs e)
        {
            string helpTopic = Properties.Resources.TopicIdPlateWizardDialog;
            // The topic id comes from the resources; null is passed as the first argument of
            // ShowHelpTopic.
            DynamicHelp.ShowHelpTopic(null, helpTopic);
        }

        private void ReductionCommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // current section could be changed between opening of context menu and this
            // scenario
            if (!ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
            {
                return;
            }

            // The as-cast yields null for any other section type, and the action is then skipped
            // without a message.
            PlateOrCuvetteSetSection section = ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as PlateOrCuvetteSetSection;

            // this check explains, that currently selected section is reductionable
            // so, reduction functionality + not plate reader (it does not have reduction)
            if (section != null)
            {
                // do the reduction action - this will check by itself, if it can do
                // it or not
                section.Reduction();
            }
        }

        private void ReductionCommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Reduction is only offered when the command controller reports that a reduction edit
            // is possible.
            e.CanExecute = ApplicationController.DocumentController.CommandController.IsReductionEditPossible;
        }

        private void DisplayCommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if(!ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
            {
                return;
            }

            PlateOrCuvetteSetSection section = ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as PlateOrCuvetteSetSection;

            if(section != null)
            {
                section.AcquiredDataDisplay();
            }
        }

        private void DisplayCommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.DocumentController.CommandController.IsDisplayEditPossible;
        }

        private void TemplateCommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
            {
                return;
            }

            PlateOrCuvetteSetSection section = ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as PlateOrCuvetteSetSection;

            if (section != null)
            {
                section.TemplateEditor();
            }
        }

        private void TemplateCommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.DocumentController.CommandController.IsTemplateEditPossible;
        }
        #endregion
    }
}
