/*
 * Menu item that runs the designer's zoom-out command and only afterwards calls ZoomChanged on the
 * current view, provided that view is a document workflow view; otherwise nothing more happens.
 */
using System.Activities.Presentation.View;
using GALRARIX.Workflow.SoftMaxPro.DocumentView;
using SoftMaxPro.Services;

namespace GALRARIX.Workflow.SoftMaxPro.Menu.Designer
{
    class ZoomOut : DesignerViewMenuBase
    {
        public ZoomOut(IApplicationServiceProvider appServiceProvider) 
            : base("Zoom out", DesignerView.ZoomOutCommand, appServiceProvider)
        {
        }

        protected override void OnExecute(object obj)
        {
            base.OnExecute(obj);
            if (GetCurrentDocumentViewsService().CurrentView is IDocumentWorkflowView view)
            {
                view.ZoomChanged();
            }
        }
    }
}
