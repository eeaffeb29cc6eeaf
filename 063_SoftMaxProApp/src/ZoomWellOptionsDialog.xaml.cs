/*
 * A dialog that edits a GraphOptions object, set as its DataContext, inside a window owned by a
 * native handle. The OK command is enabled only while the options' X/Y min/max values validate,
 * and running it closes the dialog with a true result. Numeric text boxes drop rejected characters
 * and any input once ten characters are present. F1 or the help command opens this dialog's help
 * topic. Closing and Dispose both detach the Closing handler.
 */
using GALRARIX.ExceptionLogging;
using GALRARIX.PlateControl.WellControls.ViewModel;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.DynamicHelp;
using SoftMaxPro.ViewController;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

// ReSharper disable once CheckNamespace
namespace SoftMaxProApp
{
    /// <summary>
    ///     Zoom Well Options dialog class.
    /// </summary>
    public sealed partial class ZoomWellOptionsDialog : CustomizableWindow
    {
        /// <summary>
        /// The options being edited; the same instance is the DataContext.
        /// </summary>
        GraphOptions mOptions;
        private bool disposed;

        public ZoomWellOptionsDialog(GraphOptions options, IntPtr parent) {
            mOptions = options;
            // DataContext is assigned before InitializeComponent, so bindings created while the
            // XAML loads already see the options.
            DataContext = mOptions;
            InitializeComponent();
            SetOwner(parent);
            ModifyWindow(SystemMenuMode.CloseButtonOnly);
            Closing += new CancelEventHandler(ZoomWellOptionsDialog_Closing);
        }

        const int MAXNUMBEROFCHARACTERS = 10;
        private void textBox_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            // Handled = true stops the text from reaching the box. It is set when NumericValidator
            // rejects the text (with all three flags false) or when the box already holds 10
            // characters. For example, with "1234567890" in the box, every further keystroke is
            // dropped.
            if (!NumericValidator.AreAllValidNumericChars(e.Text, false, false, false) || ((TextBox)sender).Text.Length >= MAXNUMBEROFCHARACTERS) {
                e.Handled = true;
            }
        }
        /// <summary>
        /// With no options object, OK stays enabled. Otherwise validation runs each time WPF
        /// requeries the command.
        /// </summary>
        void CommandBindingCanExecuteOk(object sender, CanExecuteRoutedEventArgs e) {
            if (mOptions != null) {
                e.CanExecute = mOptions.ValidateXYMinMaxValues();
            } else {
                e.CanExecute = true;
            }
        }

        void CommandBindingOk(object sender, ExecutedRoutedEventArgs e) {
            // Setting DialogResult on a modally shown window closes it, and ShowDialog returns
            // true.
            DialogResult = true;
        }

        void CustomizableWindow_KeyDown(object sender, KeyEventArgs e) {
            if (IsF1KeyDown(e.KeyboardDevice)) {
                NavigateToTopicIdInHelpFile();
            }
        }

        void CommandBinding_ShowSMPHelpExecuted(object sender, ExecutedRoutedEventArgs e) {
            NavigateToTopicIdInHelpFile();
        }

        /// <summary>
        /// The handler removes itself, so it runs at most once per subscription.
        /// </summary>
        private void ZoomWellOptionsDialog_Closing(object sender, CancelEventArgs e) {
            Closing -= new CancelEventHandler(ZoomWellOptionsDialog_Closing);
        }

        private static void NavigateToTopicIdInHelpFile() {
            var helpTopic = Properties.Resources.TopicIdZoomWellOptionsDialog;
            DynamicHelp.ShowHelpTopic(null, helpTopic);
        }

        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice) {
            return (keyboardDevice.IsKeyDown(Key.F1));
        }

        /// <summary>
        /// Detaches the handler first, then lets the base class dispose, and suppresses
        /// finalization.
        /// </summary>
        public override void Dispose() {
            this.Dispose(true);
            base.Dispose();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag skips the detach on repeat calls; it is set on every call.
        /// </summary>
        private void Dispose(bool disposing) {
            // Check to see if Dispose has already been called.
            if (!this.disposed) {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing) {
                    Closing -= new CancelEventHandler(ZoomWellOptionsDialog_Closing);
                }
            }
            disposed = true;
        }
    }
}
