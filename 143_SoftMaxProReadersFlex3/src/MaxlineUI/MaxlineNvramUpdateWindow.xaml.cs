/*
 * Shows the NVRAM update view model as a dialog. Update sends the pending NVRAM writes through the
 * view model and then shows a warning message, while Exit closes the dialog with a true result.
 */
using System.Windows;

namespace SoftMaxPro.ReadersFlex3.MaxlineUI
{
    public sealed partial class MaxlineNvramUpdateWindow 
    {
        MaxlineNvramUpdateViewModel mViewModel;

        public MaxlineNvramUpdateWindow(MaxlineNvramUpdateViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            mViewModel = viewModel;
        }

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            mViewModel.UpdateNvram();
            MessageBox.Show(Readers.Properties.Resources.NvramWarningText, Readers.Properties.Resources.NvramTitle, MessageBoxButton.OK);
        }
    }
}
