using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using AcquisitionPlanLib;
using AcquisitionPlanUI.ViewModels;

namespace AcquisitionPlanUI.Views {
    
    
    /// <summary>
    /// ReadAreaControl
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute()]
    public sealed partial class ReadAreaControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        public static readonly DependencyProperty AcquisitionPlanManagerProperty = DependencyProperty.Register(
            "AcquisitionPlanManager",
            typeof(IAcquisitionPlanManager),
            typeof(ReadAreaControl),
            new PropertyMetadata(null, AcquisitionPlanManagerChanged));
        
        private ReadAreaViewModel _viewModel;
        
        /// <summary>
        /// ReadAreaControl
        /// </summary>
        public ReadAreaControl() {
            this.InitializeComponent();
        }
        
        public IAcquisitionPlanManager AcquisitionPlanManager {
            get { return (IAcquisitionPlanManager)GetValue(AcquisitionPlanManagerProperty); }
            set { SetValue(AcquisitionPlanManagerProperty, value); }
        }
        
        internal ReadAreaViewModel ViewModel {
            get { return _viewModel; }
            set {
                _viewModel = value;
                DataContext = value;
            }
        }
        
        private static void AcquisitionPlanManagerChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs) {
            var control = dependencyObject as ReadAreaControl;
            if (dependencyPropertyChangedEventArgs.NewValue == null) {
                return;
            }
            var manager = dependencyPropertyChangedEventArgs.NewValue as IAcquisitionPlanManager;
            if (control == null || manager == null) {
                return;
            }
            control.ViewModel = new ReadAreaViewModel(manager.ReadAreaSettings, manager);
        }
        
        private void ClosePopUpClick(object sender, RoutedEventArgs e) {
            var popup = Resources["plateControlPopup"] as Popup;
            if (popup != null) {
                popup.IsOpen = false;
            }
        }
        
        private void PopUpOnClosed(object sender, EventArgs eventArgs) {
            var popup = Resources["plateControlPopup"] as Popup;
            if (popup == null) {
                return;
            }
            popup.Closed -= PopUpOnClosed;
            popup.DataContext = null;
            var viewModel = DataContext as ReadAreaViewModel;
            if (viewModel != null && viewModel.OnPopUpClosed != null) {
                viewModel.OnPopUpClosed.Execute(null);
            }
        }
        
        private void DropDownOpenedShowPopUp(object sender, EventArgs e) {
            var popup = Resources["plateControlPopup"] as Popup;
            if (popup != null) {
                popup.DataContext = DataContext;
                popup.IsOpen = true;
                popup.Closed += PopUpOnClosed;
            }
        }
        }
}
