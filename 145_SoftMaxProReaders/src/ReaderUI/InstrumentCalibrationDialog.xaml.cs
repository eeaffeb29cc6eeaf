using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using SoftMaxPro.DynamicHelp;
using SoftMaxPro.Readers.ConfigUI;
using SoftMaxPro.ReadersCommon;
using System.Diagnostics.CodeAnalysis;
using System;
using Resources = SoftMaxPro.Readers.Properties.Resources;

namespace SoftMaxPro.Readers.ReaderUI
{
    /// <summary>
    /// Interaction logic for InstrumentCalibrationDialog.xaml
    /// </summary>
    public sealed partial class InstrumentCalibrationDialog : CustomizableWindow
    {
        #region Member Variables & Objects
        private InstrumentCalibrationViewModel mViewModel;
        private UIElement readerCalibration;
        #endregion

        /// <summary>
        /// command to be executed when help menu is invoked.
        /// </summary>
        public static RoutedCommand DialogHelp = new RoutedCommand();

        #region Constructors
        /// <summary>
        /// Initializes InstrumentCalibrationDialog
        /// </summary>
        /// <param name="viewModel">Instance of InstrumentCalibrationViewModel</param>
        public InstrumentCalibrationDialog(InstrumentCalibrationViewModel viewModel)
        {
            // InitializeComponent must run first: it creates mStackPannelConnection and wires the
            // KeyDown and help command handlers that the rest of the constructor relies on.
            InitializeComponent();

            ModifyWindow(SystemMenuMode.UseCustom);
            mViewModel = viewModel;

            // The view model decides which reader panel to show. The "as" cast turns anything that
            // is not a UIElement into null, and null leaves the dialog with only the Close button.
            readerCalibration = mViewModel.GetReaderCalibrationUI() as UIElement;

            // Only the Maxline panel exposes the plate and cuvette properties, so other panels are
            // added without these bindings. The bindings must be set before the panel is shown so
            // its checkboxes start from the view model's values.
            if (readerCalibration is MaxlineCalibrationUI)
            {
                //populate plate read field
                Binding plateReadBinding = new Binding(nameof(InstrumentCalibrationViewModel.CalibratePlate))
                {
                    Source = mViewModel,
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };
                (readerCalibration as MaxlineCalibrationUI).SetBinding(MaxlineCalibrationUI.CalibratePlateProperty, plateReadBinding);

                //populate cuvette read field
                Binding cuvetteReadBinding = new Binding(nameof(InstrumentCalibrationViewModel.CalibrateCuvette))
                {
                    Source = mViewModel,
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };
                (readerCalibration as MaxlineCalibrationUI).SetBinding(MaxlineCalibrationUI.CalibrateCuvetteProperty, cuvetteReadBinding);
            }

            // A null panel would throw when added to Children, so it is skipped.
            if (readerCalibration != null)
            {
                // A UIElement can have only one logical parent. If the view model hands back a
                // panel that is already hosted elsewhere, this Add throws.
                mStackPannelConnection.Children.Add(readerCalibration);
            }

            // The DataContext is set last. The Maxline bindings use an explicit Source, so they do
            // not depend on it; it serves the dialog's own XAML.
            this.DataContext = mViewModel;
        }
        #endregion

        #region Button Event Handlers
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and returns true. On a
            // window opened with Show it throws instead.
            DialogResult = true;
        }
        #endregion

        #region Help Event Handlers

        /// <summary>
        /// This handles the TopicId call from anywhere by simply matching the Id against the string resource value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CustomizableWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The key state is read from the keyboard device rather than from e.Key, so F1 counts
            // whenever it is held while any key event reaches the window.
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
        }

        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }

        private static void NavigateToTopicIdInHelpFile()
        {
            // not passing a control, so that we don't pick up the context from the control and use it
            String topicId = ReadersCommon.Properties.Resources.CalibrationHelpTopicId;
            // The typed null variable picks the Control overload of ShowHelpTopic. A bare null
            // literal could be ambiguous between overloads.
            System.Windows.Forms.Control control = null;
            // This always opens the calibration topic, whichever control has focus.
            DynamicHelp.DynamicHelp.ShowHelpTopic(control, topicId);

        }

        /// <summary>
        /// This handles the help command by showing the calibration help topic.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// This ensures that we clean up the resources
        /// </summary>
        public override void Dispose()
        {
            // Finalization is suppressed after the managed cleanup, following the CA1816 pattern
            // named below.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // NOTE: Leave out the finalizer altogether if this class doesn't 
        // own unmanaged resources itself, but leave the other methods
        // exactly as they are. 
        // For details see CodeAnalysis help for rule CA1816 (http://msdn.microsoft.com/EN-US/library/ms182269.aspx)
        bool disposed = false;
        /// <summary>
        /// Calling this more than once is harmless because the disposed flag stops the cleanup from
        /// running twice.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!disposed)
            {
                // If disposing equals true, dispose all managed and unmanaged resources.
                if (disposing)
                {
                    // Dispose (or close) the unmanaged resources here.
                    MaxlineCalibrationUI maxlineCalibration = readerCalibration as MaxlineCalibrationUI;
                    // Only the Maxline panel is disposed here. Other panel types are left to their
                    // own lifetime.
                    if (maxlineCalibration != null)
                    {
                        maxlineCalibration.Dispose();
                    }
                    // Removes any subscriptions and such
                    UnsubscribeEvents();
                }
            }
            // The flag is set even when disposing is false, so later calls do nothing.
            disposed = true;
        }

        /// <summary>
        /// This is currently empty. Any event handlers added to the dialog should be removed here
        /// so disposal releases them.
        /// </summary>
        private static void UnsubscribeEvents()
        {
        }

        #endregion
    }
}
