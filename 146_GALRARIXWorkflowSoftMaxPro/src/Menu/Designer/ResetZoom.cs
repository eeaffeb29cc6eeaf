/*
 * Runs the designer's reset-zoom command first, then calls ZoomChanged on the current view when it
 * is a document workflow view, so the view is told only after the zoom has changed.
 */
using System.Activities.Presentation.View;
using GALRARIX.Workflow.SoftMaxPro.DocumentView;
using SoftMaxPro.Services;

namespace GALRARIX.Workflow.SoftMaxPro.Menu.Designer
{
    class ResetZoom : DesignerViewMenuBase
    {
        public ResetZoom(IApplicationServiceProvider appServiceProvider) 
            : base("Reset Zoom", DesignerView.ResetZoomCommand, appServiceProvider)
        {
        }

        protected override void OnExecute(object obj)
        {
            base.OnExecute(obj);
            if(GetCurrentDocumentViewsService().CurrentView is IDocumentWorkflowView view)
            {
                view.ZoomChanged();
            }
        }
    }
}
