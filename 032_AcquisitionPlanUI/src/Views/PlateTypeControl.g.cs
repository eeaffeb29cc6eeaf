using System.Windows;
using AcquisitionPlanLib;
using AcquisitionPlanUI.ViewModels;

namespace AcquisitionPlanUI.Views {
    
    
    /// <summary>
    /// PlateTypeControl
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("79D462D9-5727-4442-9213-9AC498CF414C")]
    public sealed partial class PlateTypeControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        public static readonly DependencyProperty AcquisitionPlanManagerProperty = DependencyProperty.Register(
            "AcquisitionPlanManager",
            typeof(IAcquisitionPlanManager),
            typeof(PlateTypeControl),
            new PropertyMetadata(null, AcquisitionPlanManagerChanged));
        
        private PlateTypeControlViewModel _viewModel;
        
        /// <summary>
        /// PlateTypeControl
        /// </summary>
        public PlateTypeControl() {
            this.InitializeComponent();
        }
        
        public IAcquisitionPlanManager AcquisitionPlanManager {
            get { return (IAcquisitionPlanManager)GetValue(AcquisitionPlanManagerProperty); }
            set { SetValue(AcquisitionPlanManagerProperty, value); }
        }
        
        internal PlateTypeControlViewModel ViewModel {
            get { return _viewModel; }
            set {
                _viewModel = value;
                DataContext = value;
            }
        }
        
        private static void AcquisitionPlanManagerChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs) {
            var control = dependencyObject as PlateTypeControl;
            if (dependencyPropertyChangedEventArgs.NewValue == null) {
                return;
            }
            var manager = dependencyPropertyChangedEventArgs.NewValue as IAcquisitionPlanManager;
            if (control == null || manager == null) {
                return;
            }
            control.ViewModel = new PlateTypeControlViewModel(manager.PlateTypeSettings, manager);
        }
        
        private void ButtonClick(object sender, RoutedEventArgs e) {
            var viewModel = GetViewModel();
            if (viewModel != null) {
                viewModel.OpenPlateEditor();
            }
        }
        
        private PlateTypeControlViewModel GetViewModel() {
            return DataContext as PlateTypeControlViewModel;
        }
    }
}
