/*
 * Dialog that collects an injection count and an injector selection, then asks the view model to
 * wash the injectors. The constructor fixes the count validator at 1 to 500 and gives the embedded
 * selector the hardware info. It then builds WashInjectorsViewModel from the reader and that
 * selector's view model, and binds the window to it. Count edits feed the box's validation state
 * into IsInError, and the OK click runs the wash between two SetButtonStates calls. Closing is
 * refused while an operation runs, and F1 or the help command opens the wash-injectors help topic.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.CommonReadersControls.Interface;
using SoftMaxPro.ReadersSpecLResourceHelper;

namespace SoftMaxPro.Readers.CommonReadersControls.ControlsUI
{
    /// <summary>
    /// Interaction logic for WashInjectorsDialog.xaml
    /// </summary>
    public sealed partial class WashInjectorsDialog : CustomizableWindow
    {
        public static RoutedCommand DialogHelp = new RoutedCommand();

        private readonly ReaderModelBase _reader;
        private readonly IReaderHardwareInfo _hardwareInfo;
        private const int MinimumNumberOfInjections = 1;
        private const int MaximumNumberOfInjections = 500;

        public WashInjectorsDialog(ReaderModelBase reader, IReaderHardwareInfo hardwareInfo)
        {
            InitializeComponent();

            _reader = reader;
            _hardwareInfo = hardwareInfo;

            // Set the NumberOfinjectionValidator's numeric ranges
            mNumberOfInjectionsValidator.MinimumValue = MinimumNumberOfInjections.ToString();
            mNumberOfInjectionsValidator.MaximumValue = MaximumNumberOfInjections.ToString();

            InjectorsSelector.ViewModel.HardwareInfo = _hardwareInfo;
            // This must follow the HardwareInfo assignment, so the selector is configured before
            // the view model is given it.
            ViewModel = new WashInjectorsViewModel(_reader, InjectorsSelector.ViewModel);

            DataContext = ViewModel;
        }


        public WashInjectorsViewModel ViewModel { get; private set; }


        private void WashInjectorsDialog_Loaded(object sender, RoutedEventArgs e)
        {
           
        }


        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            SetButtonStates(false);
            ViewModel.WashInjectors();  // The Onclosing event will make sure that we don't close until the perform operation is completed.
            SetButtonStates(true);
        }

        private void SetButtonStates(bool isEnabled)
        {
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult asks the modal window to close, which the OnClosing handler
            // refuses while an operation is running.
            this.DialogResult = false;
        }

        private void mNumberOfInjections_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            CheckForError();
        }

        private void CheckForError()
        {
            // Only the count box's WPF validation state feeds IsInError; the injector selection is
            // not checked here.
            ViewModel.IsInError = IsUserControlInErrorState();
        }

        private bool IsUserControlInErrorState()
        {
            if (Validation.GetHasError(mNumberOfInjections))
                return true; // no need to loger check. At least one of the validator has error.

            return false;
        }

       
        private static void NavigateToTopicIdInHelpFile()
        {
            // This key selects the wash-injectors help topic, while the reverse and shake dialogs
            // use their own keys.
            var strHelpFileTopic = ReadersSpecLResourceHelper.ResourceHelper.GetHelpTopicId("HelpTopicId_OP_WashInjectors");
            DynamicHelp.DynamicHelp.ShowHelpTopic(null, strHelpFileTopic);
        }

        private void HelpCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
        }

        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }

       private void WashInjectorsDialog_OnClosing(object sender, CancelEventArgs e)
        {
            // Cancelling keeps the window open until the view model's IsOperationRunning turns
            // false.
            if (ViewModel.IsOperationRunning)
                e.Cancel = true;
        }
    }
}
