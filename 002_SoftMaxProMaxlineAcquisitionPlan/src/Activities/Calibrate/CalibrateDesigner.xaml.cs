/*
 * Code-behind for the Calibrate activity designer. It binds the designer's valid-state tooltip to
 * the model item's ActivityDescription.
 */
using System.Windows;
using System.Windows.Data;
using GALRARIX.Workflow.Presentation.Activities;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Calibrate
{
    public partial class CalibrateDesigner
    {
        public CalibrateDesigner()
        {
            InitializeComponent();

            // The binding is set after InitializeComponent, so the designer's own XAML is loaded
            // before the tooltip is attached.
            this.SetBinding(ThemedActivityDesigner.ValidStateTooltipProperty, new Binding("ModelItem.ActivityDescription"));
        }
    }
}
