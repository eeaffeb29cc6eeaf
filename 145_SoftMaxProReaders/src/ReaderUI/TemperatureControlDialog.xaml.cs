using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace SoftMaxPro.Readers.ReaderUI
{
    /// <summary>
    /// Incubator dialog: OK sends the target temperature (or switches control off) and closes.
    /// </summary>
    public sealed partial class TemperatureControlDialog : CustomizableWindow
    {
        private readonly TemperatureControlViewModel mViewModel;

        public TemperatureControlDialog(TemperatureControlViewModel viewModel)
        {
            InitializeComponent();
            mViewModel = viewModel;
            DataContext = viewModel;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            mViewModel.SetTemperature();
            DialogResult = true;
        }
    }
}
