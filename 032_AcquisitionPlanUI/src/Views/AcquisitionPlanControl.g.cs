using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;
using AcquisitionPlanLib;
using AcquisitionPlanUI.ViewModels;

namespace AcquisitionPlanUI.Views {
    
    
    /// <summary>
    /// AcquisitionPlanControl
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute()]
    public sealed partial class AcquisitionPlanControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        public static System.Windows.Input.RoutedCommand SettingsHelp = new System.Windows.Input.RoutedCommand();
        
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            "ViewModel",
            typeof(AcquisitionPlanViewModel),
            typeof(AcquisitionPlanControl),
            new PropertyMetadata(null, ViewModelPropertyChangedCallback));
        
        public static readonly DependencyProperty AcquisitionPlanManagerProperty = DependencyProperty.Register(
            "AcquisitionPlanManager",
            typeof(IAcquisitionPlanManager),
            typeof(AcquisitionPlanControl),
            new PropertyMetadata(null, AcquisitionPlanManagerChanged));
        
        /// <summary>
        /// AcquisitionPlanControl
        /// </summary>
        public AcquisitionPlanControl() {
            this.InitializeComponent();
        }
        
        internal AcquisitionPlanViewModel ViewModel {
            get { return (AcquisitionPlanViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }
        
        public IAcquisitionPlanManager AcquisitionPlanManager {
            get { return (IAcquisitionPlanManager)GetValue(AcquisitionPlanManagerProperty); }
            set { SetValue(AcquisitionPlanManagerProperty, value); }
        }
        
        private static void ViewModelPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs) {
            var control = dependencyObject as AcquisitionPlanControl;
            if (dependencyPropertyChangedEventArgs.NewValue == null) {
                return;
            }
            var viewModel = dependencyPropertyChangedEventArgs.NewValue as AcquisitionPlanViewModel;
            if (control == null || viewModel == null) {
                return;
            }
            control.DataContext = viewModel;
        }
        
        private static void AcquisitionPlanManagerChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs) {
            var control = dependencyObject as AcquisitionPlanControl;
            if (dependencyPropertyChangedEventArgs.NewValue == null) {
                return;
            }
            var manager = dependencyPropertyChangedEventArgs.NewValue as IAcquisitionPlanManager;
            if (control == null || manager == null) {
                return;
            }
            control.ViewModel = new AcquisitionPlanViewModel(manager.GetDefinedAcquisitionPlanNames(), manager);
        }
        
        private void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e) {
            try {
                Process.Start("mailto:" + e.Uri);
            }
            catch (Exception exception) {
                Trace.WriteLine(exception);
            }
            e.Handled = true;
        }
    }
}
