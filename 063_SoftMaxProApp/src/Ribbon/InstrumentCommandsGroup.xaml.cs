/*
 * Fills a ribbon panel with the Instrument-group commands of the current reader plug-in and
 * rebuilds it when the reader configuration changes. Initialize subscribes to the change event and
 * loads once; each reload first removes the commands from the previous list, then adds the new
 * ones.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Infragistics.Windows.Ribbon;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxProApp.Ribbon
{
    /// <summary>
    /// Interaction logic for InstrumentCommandsGroup.xaml
    /// </summary>
    public partial class InstrumentCommandsGroup : UserControl
    {
        /// <summary>
        /// Last loaded command list; removal uses it to know which tools to take out of the panel.
        /// </summary>
        private Collection<IInternalReaderCommandBase> mInternalReaderCommands = null;

        public InstrumentCommandsGroup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialize the class, CC will call this method during MainWindow creation
        /// </summary>
        public void Initialize()
        {
            // Subscribes before the first load, so a configuration change after Initialize
            // triggers a rebuild.
            ApplicationController.DocumentController.ReadController.ReaderConfigurationChanged += ReadController_ReaderConfigurationChanged;
            AddBunchOfCommandsFromPlugIn();
        }

        private void ReadController_ReaderConfigurationChanged(object sender, EventArgs e)
        {
            AddBunchOfCommandsFromPlugIn();
        }

        private void AddBunchOfCommandsFromPlugIn()
        {
            // If called off the control's UI thread, queues itself on the dispatcher and returns;
            // panel changes happen only on that thread.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(new Action(AddBunchOfCommandsFromPlugIn));
                return;
            }

            // Old commands must go before new ones are added, or tools from both plug-ins would
            // sit in the panel together.
            RemoveBunchOfCommandsFromPreviousPlugIn();

            var internalReaderCommands = ApplicationController.DocumentController.ReadController.GetReaderCommandsList();

            if (internalReaderCommands == null)
                return;

            // Get loaded bunch of commands
            mInternalReaderCommands = internalReaderCommands.GetCommandsList();

            if (mInternalReaderCommands == null)
                return;

            // Add Instrument Commands to control bar
            var commands = mInternalReaderCommands.Where(command => command.Group == CommandGroup.Instrument)
                .SkipWhile(command => command.IsSeparator);

            foreach (var internalReaderCommandBase in commands)
            {
                ControlsRibbonGroup.AddReaderCommandToRibbon(HorizontalWrapPanel, internalReaderCommandBase);
            }

            // The panel is held to exactly three rows.
            HorizontalWrapPanel.MinRows = 3;
            HorizontalWrapPanel.MaxRows = 3;
        }

        private void RemoveBunchOfCommandsFromPreviousPlugIn()
        {
            if (mInternalReaderCommands == null)
                return;

            foreach (var internalReaderCommandBase in mInternalReaderCommands)
            {
                // Remove Instrument Commands from control bar
                if (internalReaderCommandBase.Group == CommandGroup.Instrument)
                    ControlsRibbonGroup.RemoveReaderCommandFromRibbon(HorizontalWrapPanel, internalReaderCommandBase);
            }
        }


    }
}
