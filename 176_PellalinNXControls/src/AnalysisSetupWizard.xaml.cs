/*
 * Lets the user open the current wizard step in a modal full-screen window. The click handler
 * gives the same view model to a FullScreenStepView owned by this control's window. While that
 * dialog is open, step selection is forced visible and the view model is detached from this
 * control. Both are restored afterwards.
 */
using System.Windows;
using System.Windows.Controls;
using Pellalin.NX.ViewModels;

namespace Pellalin.NX.Controls
{
    /// <summary>
    /// Interaction logic for AnalysisSetupWizard.xaml
    /// </summary>
    public partial class AnalysisSetupWizard
    {
        public static readonly DependencyProperty ZoomButtonVisibleProperty =
            DependencyProperty.Register("ZoomButtonVisible",
                                        typeof (bool),
                                        typeof (AnalysisSetupWizard),
                                        new PropertyMetadata(true));

        public bool ZoomButtonVisible
        {
            get { return (bool) GetValue(ZoomButtonVisibleProperty); }
            set { SetValue(ZoomButtonVisibleProperty, value); }
        }

        public AnalysisSetupWizard()
        {
            InitializeComponent();
        }

        private void _ZoomConfigurationViewClick(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as AnalysisSetupWizardViewModel;
            if (vm == null)
            {
                return;
            }

            vm.ForceActiveStepChangeNotifications();

            // Saved so the finally block can put the step selection back as it was, even if the
            // dialog throws.
            bool stepSelectionVisibility = vm.IsStepSelectionVisible;
            vm.IsStepSelectionVisible = true;
            try
            {
                // Only one view holds the view model at a time; the outer finally rebinds it here
                // after the dialog closes.
                DataContext = null;
                Window zoomWindow = null;
                try
                {
                    zoomWindow = new FullScreenStepView
                        {
                            Owner = Window.GetWindow(this),
                            DataContext = vm
                        };
                    zoomWindow.ShowDialog();
                }
                finally
                {
                    // Null only when construction failed; otherwise the dialog drops its binding
                    // before this control rebinds.
                    if (zoomWindow != null)
                        zoomWindow.DataContext = null;
                }
            }
            finally
            {
                vm.IsStepSelectionVisible = stepSelectionVisibility;
                DataContext = vm;
            }
        }
    }
}
