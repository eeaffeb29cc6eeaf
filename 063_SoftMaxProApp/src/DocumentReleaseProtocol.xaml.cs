/*
 * Dialog that creates a protocol through a DocumentReleaseProtocolViewModel, which is also the
 * data context for the bindings. OK asks the view model to create the protocol, then ends the
 * dialog with a true result. The other button lets the view model browse for a name, using the
 * owner window.
 */
using System.Windows;
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxProApp
{
	/// <summary>
	/// Interaction logic for DocumentReleaseProtocol.xaml
	/// </summary>
    public partial class DocumentReleaseProtocol : CustomizableWindow
    {
        private DocumentReleaseProtocolViewModel mViewModel;
        
        /// <summary>
        /// Chains to the parameterless constructor so the XAML is loaded before the data context
        /// and help topic are set.
        /// </summary>
        public DocumentReleaseProtocol(DocumentReleaseProtocolViewModel viewModel)
            : this()
        {
            mViewModel = viewModel;
            DataContext = mViewModel;
            CommonHelpViewModel.NewInstance(this).TopicId = SoftMaxProApp.Properties.Resources.TopicIdCreteProtocolDialog;
        }
        
        // needed for the generation of the usercontrol-based wpf
        public DocumentReleaseProtocol()
        {
            InitializeComponent();
        }

        #region event handling

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            mViewModel.CreateProtocol();
            DialogResult = true;
        }
       
        #endregion

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.mViewModel.BrowseForName(this.Owner);
        }
    }
}
