/*
 * Dialog for editing a reader's air gap. It binds to a Flex3AirGapViewModel and copies the view
 * model's bounds into the validation rule at construction. OK pushes the edited value to the
 * reader through the view model; Cancel closes without calling SetAirGap, so the reader keeps its
 * previous value. Help opens a fixed topic from either the command binding or the F1 key.
 */
using System.Windows;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace SoftMaxPro.ReadersFlex3.MaxlineUI
{
    public sealed partial class Flex3AirGapControlDialog
    {
        public static RoutedCommand DialogHelp = new RoutedCommand();
        private readonly Flex3AirGapViewModel mViewModel;
        public Flex3AirGapControlDialog(Flex3AirGapViewModel viewModel)
        {
            InitializeComponent();
            mViewModel = viewModel;
            DataContext = mViewModel;
            // The bounds are copied as strings only here, so later changes to MinimumAirGap or
            // MaximumAirGap do not reach the rule.
            mAirGapValidationRule.MinimumValue = mViewModel.MinimumAirGap.ToString();
            mAirGapValidationRule.MaximumValue =  mViewModel.MaximumAirGap.ToString();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // The value is written back before DialogResult is set, because setting DialogResult
            // closes the dialog.
            mViewModel.SetAirGap();
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void AirGapControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private static void NavigateToTopicIdInHelpFile()
        {
            const string topicId = "20001";
            DynamicHelp.DynamicHelp.ShowHelpTopic(null, topicId);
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
    }
}
