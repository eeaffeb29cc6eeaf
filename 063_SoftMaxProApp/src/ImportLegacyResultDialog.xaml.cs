using SoftMaxPro.ViewController.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace SoftMaxProApp
{
	/// <summary>
	/// Interaction logic for ImportLegacyResultDialog.xaml
	/// </summary>
    public partial class ImportLegacyResultDialog : Window
    {
        ImportLegacyResultViewModel mViewModel;
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="viewModel">The view model holding the imported and not imported files.</param>
        public ImportLegacyResultDialog(ImportLegacyResultViewModel viewModel)
        {
            InitializeComponent();
            mViewModel = viewModel;
            DataContext = viewModel;
            CommonHelpViewModel.NewInstance(this).TopicId = SoftMaxProApp.Properties.Resources.TopicIdImportLegacyListOfFilesDialog;
        }

        /// <summary>
        /// Copy all files.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            mViewModel.CopyAll();
        }

        /// <summary>
        /// Close the dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
