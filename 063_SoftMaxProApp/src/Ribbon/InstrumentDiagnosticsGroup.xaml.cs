/*
 * Fills the diagnostics ribbon panel with the reader plug-in's Diagnostics-group commands plus
 * extra tools from a view model, and rebuilds it when the reader configuration changes. Each
 * reload removes the previous commands and clears the panel, then adds the new commands, swaps the
 * diagnostics-mode icon and adds a log-export button. Dispose unsubscribes from the change event.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Infragistics.Windows.Ribbon;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.ReaderInterface;
using System.Windows;
using SoftMaxPro.ViewController.ViewModel;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController;
using GALRARIX.SoftMaxProGxPInterface;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.DataPersistence;

namespace SoftMaxProApp.Ribbon
{
    /// <summary>
    /// Interaction logic for InstrumentDiagnosticsGroup.xaml
    /// </summary>
    public partial class InstrumentDiagnosticsGroup : UserControl
    {
        /// <summary>
        /// Built with the panel, so it can add its own tools to it.
        /// </summary>
        private readonly InstrumentDiagnosticsGroupViewModel mViewModel;
        /// <summary>
        /// Last loaded command list, used to remove those tools on the next reload.
        /// </summary>
        private Collection<IInternalReaderCommandBase> mInternalReaderCommands = null;
        public InstrumentDiagnosticsGroup()
        {
            InitializeComponent();
            // The view model receives the wrap panel itself, not a binding.
            mViewModel = new InstrumentDiagnosticsGroupViewModel(ApplicationController.DocumentController,HorizontalWrapPanel);
            this.DataContext = mViewModel;

            ApplicationController.DocumentController.ReadController.ReaderConfigurationChanged += ReadController_ReaderConfigurationChanged;
        }

        /// <summary>
        /// Initialize the class, CC will call this method during MainWindow creation
        /// </summary>
        public void Initialize()
        {
            ApplicationController.DocumentController.ReadController.ReaderConfigurationChanged += ReadController_ReaderConfigurationChanged;
            AddBunchOfCommandsFromPlugIn();
        }

        private void ReadController_ReaderConfigurationChanged(object sender, EventArgs e)
        {
           AddBunchOfCommandsFromPlugIn();
        }

        private void AddBunchOfCommandsFromPlugIn()
        {
            // Off the UI thread, queues itself on the dispatcher and returns, so panel changes
            // happen only on that thread.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(new Action(AddBunchOfCommandsFromPlugIn));
                return;
            }

            RemoveBunchOfCommandsFromPreviousPlugIn();

            var internalReaderCommands = ApplicationController.DocumentController.ReadController.GetReaderCommandsList();

            if (internalReaderCommands == null)
                return;

            // Get loaded bunch of commands
            mInternalReaderCommands = internalReaderCommands.GetCommandsList();

            if (mInternalReaderCommands == null)
                return;
            
             // Add Diagnostics Commands to control bar
            var commands = mInternalReaderCommands.Where(command => command.Group == CommandGroup.Diagnostics)
                .SkipWhile(command => command.IsSeparator);

            foreach (var internalReaderCommandBase in commands)
            {
                ControlsRibbonGroup.AddReaderCommandToRibbon(HorizontalWrapPanel, internalReaderCommandBase);
            

            }

            // Runs after the commands are in the panel, and again on every rebuild.
            mViewModel.ExchangeDiagnosticsModeIcon();
            mViewModel.AddLogExportButton();
           

        }

        /// <summary>
        /// Unlike the add step, removes commands of every group, then clears whatever else remains
        /// in the panel.
        /// </summary>
        private void RemoveBunchOfCommandsFromPreviousPlugIn()
        {
            if (mInternalReaderCommands == null)
                return;

            foreach (var internalReaderCommandBase in mInternalReaderCommands)
            {
                // Remove all reader commands from control bar
                    ControlsRibbonGroup.RemoveReaderCommandFromRibbon(HorizontalWrapPanel,internalReaderCommandBase);
              
            }

            // Clearing the panel also removes the log-export button, so the flag below is reset to
            // let AddLogExportButton create it again.
            HorizontalWrapPanel.Children.Clear();
            mViewModel.IsLogExportButtonCreated = false;

        }

        /// <summary>
        /// Detaches the configuration handler so later changes no longer rebuild this panel.
        /// </summary>
        public void Dispose()
        {
            ApplicationController.DocumentController.ReadController.ReaderConfigurationChanged -= ReadController_ReaderConfigurationChanged;
        }
    }
}
