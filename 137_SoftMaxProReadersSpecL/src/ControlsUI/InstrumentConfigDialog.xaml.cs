/*
 * Shows the installed instrument configuration read-only and opens a version information dialog on
 * request. The constructor keeps the hardware info and reader model and binds the dialog to an
 * InstrumentConfigViewModel built from the hardware info. OK only closes the dialog with a true
 * result. F1 or the help command opens this dialog's help topic.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ReadersSpecLResourceHelper;

namespace SoftMaxPro.ReadersSpecL.ControlsUI
{
    /// <summary>
    /// Interaction logic for InstrumentConfigDialog.xaml
    /// </summary>
    public sealed partial class InstrumentConfigDialog : CustomizableWindow
    {
        private readonly SpecLHardwareInfo _hardwareInfo;

        // Member for Help support
        public static RoutedCommand DialogHelp = new RoutedCommand();

        InstrumentConfigViewModel _mViewModel;
        private SpectraMaxLModel _readerModel;
        private bool _isSimulated;

        public InstrumentConfigDialog(SpecLHardwareInfo hardwareInfo, SpectraMaxLModel reader)
        {
            InitializeComponent();
            _hardwareInfo = hardwareInfo;
            _readerModel = reader;
            _isSimulated = reader.IsSimulated;

            _mViewModel = new InstrumentConfigViewModel(hardwareInfo);
            DataContext = _mViewModel;
        }

        #region Action Handlers
        private void OKButton_Click(Object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        // Handle F1 pressed
        private static void NavigateToTopicIdInHelpFile()
        {
            var helpTopicId = ResourceHelper.GetHelpTopicId("HelpTopicId_OP_InstrumentConfiguration");
            SoftMaxPro.DynamicHelp.DynamicHelp.ShowHelpTopic(null, helpTopicId);
        }

        private void HelpCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // IsF1KeyDown asks the event's keyboard device whether F1 is down at the time of the
            // key event.
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Windows.Input.KeyboardDevice.IsKeyDown", Justification = "Need to call this method to check if the key is pressed.  Don't need the return value.")]
        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }
        #endregion

        private void VersionInfoButton_Click(object sender, RoutedEventArgs e)
        {
            // The version dialog is modal and centred over the application's main window, not over
            // this dialog. Both the hardware info and the reader model are passed on because that
            // dialog queries the reader for versions.
            InstrumentVersionInfoDialog dlg = new InstrumentVersionInfoDialog(_hardwareInfo, _readerModel) 
            { Owner = Application.Current.MainWindow, 
                WindowStartupLocation = WindowStartupLocation.CenterOwner };
            dlg.ShowDialog();
            // Disposed once ShowDialog returns, so each click builds a new dialog.
            dlg.Dispose();
        }
    }
}
