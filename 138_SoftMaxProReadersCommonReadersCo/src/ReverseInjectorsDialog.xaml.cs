/*
 * Dialog that collects an injection count and an injector selection, then asks the view model to
 * reverse the injectors on the reader. The constructor sets the count validator's range to 1 to
 * 500 and passes the hardware info into the embedded injector selector. It then builds the view
 * model around the reader and that selector's view model, and binds the window to it. Typing in
 * the count box copies its validation state into the view model's IsInError flag. Closing is
 * refused while the view model reports an operation running, and F1 or the help command opens the
 * reverse-injectors help topic.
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
    /// Interaction logic for ReverseInjectorsDialog.xaml
    /// </summary>
    public sealed partial class ReverseInjectorsDialog : CustomizableWindow
    {
        public static RoutedCommand DialogHelp = new RoutedCommand();

        private readonly ReaderModelBase _reader;
        private readonly IReaderHardwareInfo _hardwareInfo;
        private const int MinimumNumberOfInjections = 1;
        private const int MaximumNumberOfInjections = 500;

        public ReverseInjectorsDialog(ReaderModelBase reader, IReaderHardwareInfo hardwareInfo)
        {
            InitializeComponent();

            _reader = reader;
            _hardwareInfo = hardwareInfo;

            // Set the NumberOfinjectionValidator's numeric ranges
            mNumberOfInjectionsValidator.MinimumValue = MinimumNumberOfInjections.ToString();
            mNumberOfInjectionsValidator.MaximumValue = MaximumNumberOfInjections.ToString();

            // Hardware info is given to the selector's view model before ReverseInjectorsViewModel
            // receives it, so the selector is configured first.
            InjectorsSelector.ViewModel.HardwareInfo = _hardwareInfo;
            ViewModel = new ReverseInjectorsViewModel(_reader, InjectorsSelector.ViewModel);

            DataContext = ViewModel;
        }


        public ReverseInjectorsViewModel ViewModel { get; private set; }


        private void ReverseInjectorsDialog_Loaded(object sender, RoutedEventArgs e)
        {
           
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // The Onclosing event will make sure that we don't close until the perform operation is completed.
            ViewModel.ReverseInjectors();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult asks the modal window to close, but the OnClosing handler still
            // cancels this while an operation is running.
            DialogResult = false;
        }

        private void mNumberOfInjections_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            CheckForError();
        }

        private void CheckForError()
        {
            // Copies the count text box's current WPF validation state into the view model's
            // IsInError flag.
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
            var strHelpFileTopic = ReadersSpecLResourceHelper.ResourceHelper.GetHelpTopicId("HelpTopicId_OP_ReverseInjectors");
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

       private void ReverseInjectorsDialog_OnClosing(object sender, CancelEventArgs e)
        {
            // Cancelling here keeps the window open, even after Cancel sets DialogResult, until
            // the view model reports that the operation has stopped.
            if (ViewModel.IsOperationRunning)
                e.Cancel = true;
        }
    }
}
