using System.Windows;
using AcquisitionPlanLib;
using AcquisitionPlanUI.ViewModels;

namespace AcquisitionPlanUI.Views {
    
    
    /// <summary>
    /// ToolBoxControl
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute()]
    public sealed partial class ToolBoxControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        public static readonly DependencyProperty AcquisitionPlanManagerProperty = DependencyProperty.Register(
            "AcquisitionPlanManager",
            typeof(IAcquisitionPlanManager),
            typeof(ToolBoxControl),
            new PropertyMetadata(null, AcquisitionPlanManagerChanged));
        
        private ToolBoxViewModel _viewModel;
        
        /// <summary>
        /// ToolBoxControl
        /// </summary>
        public ToolBoxControl() {
            this.InitializeComponent();
        }
        
        public IAcquisitionPlanManager AcquisitionPlanManager {
            get { return (IAcquisitionPlanManager)GetValue(AcquisitionPlanManagerProperty); }
            set { SetValue(AcquisitionPlanManagerProperty, value); }
        }
        
        internal ToolBoxViewModel ViewModel {
            get { return _viewModel; }
            set {
                _viewModel = value;
                DataContext = value;
            }
        }
        
        private static void AcquisitionPlanManagerChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs) {
            var control = dependencyObject as ToolBoxControl;
            if (dependencyPropertyChangedEventArgs.NewValue == null) {
                return;
            }
            var manager = dependencyPropertyChangedEventArgs.NewValue as IAcquisitionPlanManager;
            if (control == null || manager == null) {
                return;
            }
            control.ViewModel = new ToolBoxViewModel(manager.GetCurrent().GetAvailableActions());
        }
    }
}
