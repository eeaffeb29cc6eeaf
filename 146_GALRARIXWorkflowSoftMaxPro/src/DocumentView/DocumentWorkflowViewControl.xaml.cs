/*
 * Code-behind for the rehosted designer view: it loads its XAML and exposes the inner designer's
 * zoom factor, which DocumentWorkflowView reports.
 */
using GALRARIX.Workflow.Presentation;

namespace GALRARIX.Workflow.SoftMaxPro.DocumentView
{
    /// <summary>
    /// Interaction logic for RehostedWorkflowDesignerView.xaml
    /// </summary>
    public partial class RehostedWorkflowDesignerView
    {
        public RehostedWorkflowDesignerView()
        {
            InitializeComponent();
        }

        public double ZoomFactor => WorkflowDesigner.ZoomFactor;
    }
}
