/*
 * Code-behind for a tubing panel. Assigning ViewModel also makes it the DataContext for the XAML
 * bindings, and the two reset buttons forward to the view model's injector P and injector M reset
 * methods.
 */
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.Readers.CommonReadersControls.Interface;

namespace SoftMaxPro.Readers.CommonReadersControls.ControlsUI
{
    /// <summary>
    /// Interaction logic for InjectorTubingUserControl.xaml
    /// </summary>
    public partial class InjectorTubingUserControl : UserControl
    {
        private InjectorTubingViewModel _viewModel;

        public InjectorTubingUserControl()
        {
            InitializeComponent();
        }

        public InjectorTubingViewModel ViewModel
        {
            get { return _viewModel; }
            set
            {
                _viewModel = value;
                DataContext = _viewModel;
            }
        }

        private void ButtonResetInjP_OnClick(object sender, RoutedEventArgs e)
        {
            // ViewModel must be assigned before either button is clicked, because neither handler
            // checks it for null.
            ViewModel.ResetInjectorPTubeUsed();
        }

        private void ButtonResetInjM_OnClick(object sender, RoutedEventArgs e)
        {
            ViewModel.ResetInjectorMTubeUsed();
        }
    }
}
