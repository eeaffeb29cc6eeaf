using System.Windows;
using System.Windows.Controls;


using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.CommonReadersControls.Interface;

using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace SoftMaxPro.Readers.CommonReadersControls.ControlsUI
{
    /// <summary>
    /// Interaction logic for SelectInjectorsUserControl.xaml
    /// </summary>
    public partial class SelectInjectorsUserControl : UserControl
    {
        /// <summary>
        /// Created here and exposed through ViewModel so other view models can share the same
        /// injector selections.
        /// </summary>
        private SelectInjectorsViewModel mViewModel;

        /// <summary>
        /// Constructor for the <b>SelectInjectorUserControl</b> class. Initializes the instance and
        /// with default settings.
        /// </summary>
        public SelectInjectorsUserControl()
        {
            // Required initialization call
            InitializeComponent();

            // The control always owns its own selection model; a DataContext set from outside
            // replaces this binding source.
            mViewModel = new SelectInjectorsViewModel();
            DataContext = mViewModel;
        }

        public SelectInjectorsViewModel ViewModel => mViewModel;

        /// <summary>
        /// Invoked when the check all button is clicked. Calls the method in the
        /// ViewModel class that checks all injectors.
        /// </summary>
        /// <param name="sender">The object instance that sent an event.</param>
        /// <param name="e">Paramter of type <b>RoutedEventArgs</b> that contains the routed event data.</param>
        private void ButtonCheckAll_OnClick(object sender, RoutedEventArgs e)
        {
            // Check All has no undo here; clearing selections is left to the view model.
            mViewModel.OnCheckAll();
        }
    }
}
