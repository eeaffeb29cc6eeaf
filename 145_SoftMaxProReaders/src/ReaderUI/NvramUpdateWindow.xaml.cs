/*
 * Window over an NvramUpdateViewModel, which serves both as the binding context and as the target
 * of the Update button.
 */
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace SoftMaxPro.Readers.ReaderUI
{
    /// <summary>
    /// Update writes the NVRAM corrections and shows the NVRAM warning.
    /// </summary>
    public sealed partial class NvramUpdateWindow : CustomizableWindow
    {
        private readonly NvramUpdateViewModel mViewModel;

        public NvramUpdateWindow(NvramUpdateViewModel viewModel)
        {
            InitializeComponent();
            mViewModel = viewModel;
            DataContext = viewModel;
        }

        private void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            // The warning is shown only after UpdateNvram has returned.
            mViewModel.UpdateNvram();
            MessageBox.Show(Properties.Resources.NvramWarningText, Properties.Resources.NvramTitle, MessageBoxButton.OK);
        }
    }
}
