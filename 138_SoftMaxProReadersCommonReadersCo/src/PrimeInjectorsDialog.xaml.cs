/*
 * Hosts a dialog for priming reader injectors: the injection count and prime speed come through
 * validated text boxes, and OK asks a PrimeInjectorsViewModel to run the prime. That view model is
 * built from the reader and from the injector selector's own view model, so the injectors chosen
 * there drive the operation. OK does not close the window, and closing is refused while the view
 * model says an operation is running.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.CommonReadersControls.Interface;
using SoftMaxPro.Readers.CommonReadersControls.Properties;
using SoftMaxPro.ReadersSpecLResourceHelper;
using SoftMaxPro.DynamicHelp;

namespace SoftMaxPro.Readers.CommonReadersControls.ControlsUI
{
    /// <summary>
    /// Interaction logic for PrimeInjectors.xaml
    /// </summary>
    public sealed partial class PrimeInjectorsDialog
    {
        public PrimeInjectorsViewModel ViewModel { get; private set; }
        private readonly ReaderModelBase _reader;
        private readonly IReaderHardwareInfo _hardwareInfo;
        /// <summary>
        /// Routed command that the window's help binding handles by opening this dialog's help
        /// topic.
        /// </summary>
        public static RoutedCommand DialogHelp = new RoutedCommand();

        /// <summary>
        /// Lower bound, inclusive, for the injection count validator.
        /// </summary>
        private const int MinimumNumberOfInjections = 1;
        /// <summary>
        /// Upper bound for the injection count; with the minimum, valid counts run from 1 to 500.
        /// </summary>
        private const int MaximumNumberOfInjections = 500;

        public PrimeInjectorsDialog(ReaderModelBase reader, IReaderHardwareInfo hardwareInfo)
        {
            InitializeComponent();
            _reader = reader;
            _hardwareInfo = hardwareInfo;

            // The validator takes its bounds as strings, so the constants are converted here.
            mNumberOfInjectionsValidator.MinimumValue = MinimumNumberOfInjections.ToString();
            mNumberOfInjectionsValidator.MaximumValue = MaximumNumberOfInjections.ToString();

            // Hardware info is given to the selector's view model before that view model is handed
            // to PrimeInjectorsViewModel.
            InjectorsSelector.ViewModel.HardwareInfo = _hardwareInfo;

            ViewModel = new PrimeInjectorsViewModel(_reader, InjectorsSelector.ViewModel);
            DataContext = ViewModel;
        }

        private void PrimeInjectorsDialog_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Starts priming without setting DialogResult, so the window stays open.
            ViewModel.PrimeInjectors();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void mTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckForError();
        }

        private void CheckForError()
        {
            // Updates IsInError on each text change so the view model knows when either input is
            // invalid.
            ViewModel.IsInError = IsUserControlInErrorState();
        }

        private bool IsUserControlInErrorState()
        {
            // True when either the injection count or the prime speed box holds a validation
            // error.
            var hasError = Validation.GetHasError(mNumberOfInjections) ||
                           Validation.GetHasError(mPrimeSpeed);

            return hasError;
        }

        private static void NavigateToTopicIdInHelpFile()
        {
            const string helpTopicIdentifier = "HelpTopicId_OP_PrimeInjectors";

            var helpTopicId = ReadersSpecLResourceHelper.ResourceHelper.GetHelpTopicId(helpTopicIdentifier);

            DynamicHelp.DynamicHelp.ShowHelpTopic(null,helpTopicId);
        }

        private void HelpCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            var needToOpenHelp = IsF1KeyDown(e.KeyboardDevice);
            if (needToOpenHelp)
            {
                NavigateToTopicIdInHelpFile();

            }
        }
        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            var needToOpenHelp = keyboardDevice.IsKeyDown(Key.F1);
            return needToOpenHelp;
        }
        private void PrimeInjectorsDialog_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Blocks closing while priming runs; the view model decides when that flag clears.
            if (ViewModel.IsOperationRunning)
            {
                e.Cancel = true;
            }
        }
    }
}
