/*
 * Modal window showing a wizard step full size; closing it refreshes the active step notifications
 * on its view model first.
 */
using System.Windows;
using Pellalin.NX.ViewModels;

namespace Pellalin.NX.Controls
{
    /// <summary>
    /// Interaction logic for FullScreenStepView.xaml
    /// </summary>
    internal partial class FullScreenStepView
    {
        public FullScreenStepView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// With no matching view model, the window still closes.
        /// </summary>
        private void _CloseFullScreenStepViewClick(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as AnalysisSetupWizardViewModel;
            if (vm != null)
            {
                vm.ForceActiveStepChangeNotifications();
            }
            Close();
        }
    }
}
