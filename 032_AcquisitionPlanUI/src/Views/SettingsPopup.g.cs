using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using AcquisitionPlanUI.Utilities;
using AcquisitionPlanUI.ViewModels;
using GALRARIX.Workflow.Presentation.Utilities;

namespace AcquisitionPlanUI.Views {
    
    
    /// <summary>
    /// SettingsPopup
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute()]
    public partial class SettingsPopup : System.Windows.Controls.Primitives.Popup, IPopup {
        
        private const int ArrowOffsetFactor = 15;
        
        /// <summary>
        /// SettingsPopup
        /// </summary>
        public SettingsPopup() {
            this.InitializeComponent();
            new PopupPositioningHelper(this, ArrowOffsetFactor);
        }
        
        event EventHandler IPopup.Opened {
            add { Opened += value; }
            remove { Opened -= value; }
        }
        
        CustomPopupPlacementCallback IPopup.CustomPopupPlacementCallback {
            get { return this.CustomPopupPlacementCallback; }
            set { this.CustomPopupPlacementCallback = value; }
        }
        
        private void SettingsPopupClosed(object sender, EventArgs e) {
            var itemViewModel = DataContext as AcquisitionPlanItemViewModel;
            if (itemViewModel != null) {
                itemViewModel.CloseEditingCommand.Execute(this);
            }
        }
        
        void IPopup.SetQuadrantVisibility(int quadrant, bool isVisible) {
            var visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
            switch (quadrant) {
                case 1:
                    QuadIArrow.Visibility = visibility;
                    break;
                case 2:
                    QuadIIArrow.Visibility = visibility;
                    break;
                case 3:
                    QuadIIIArrow.Visibility = visibility;
                    break;
                case 4:
                    QuadIVArrow.Visibility = visibility;
                    break;
                default:
                    throw new NotSupportedException("Quadrant " + quadrant + " is invalid");
            }
        }
        
        Point IPopup.GetRelativePopedUpPosition() {
            var parent = VisualTreeHelper.GetParent(this) as UIElement;
            return Child.TranslatePoint(new Point(0, 0), parent);
        }
    }
}
