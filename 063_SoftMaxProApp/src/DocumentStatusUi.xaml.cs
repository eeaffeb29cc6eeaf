/*
 * Dialog that applies a status to a document through a DocumentStatusViewModel, which is bound as
 * its data context. Each text change asks the view model to update, and OK writes the status
 * before closing with a true result.
 */
using System.Windows;
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for DocumentStatusUi.xaml
    /// </summary>
    public partial class DocumentStatusUi : CustomizableWindow
    {
        private DocumentStatusViewModel mViewModel;
        
        public DocumentStatusUi(DocumentStatusViewModel viewModel)
            : this()
        {
            mViewModel = viewModel;
            DataContext = mViewModel;
            CommonHelpViewModel.NewInstance(this).TopicId = SoftMaxProApp.Properties.Resources.TopicIdDocumentStatusDialog;
        }

        public DocumentStatusUi()
            : base()
        {
            InitializeComponent();
        }

        #region event handling

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            mViewModel.SetStatusToDocument();
            DialogResult = true;
        }

        #endregion
        
        #region UI-management

        /// <summary>
        /// Runs on every text edit, so the view model refreshes its state keystroke by keystroke.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            mViewModel.Update();
        }

        #endregion
    }
}
