/*
 * Menu item that runs the designer's fit-to-screen command, then calls ZoomChanged on the current
 * view when that view is a document workflow view; any other view is left alone.
 */
using System.Activities.Presentation.View;
using GALRARIX.Workflow.SoftMaxPro.DocumentView;
using SoftMaxPro.Services;

namespace GALRARIX.Workflow.SoftMaxPro.Menu.Designer
{
    class FitToScreen : DesignerViewMenuBase
    {
        public FitToScreen(IApplicationServiceProvider appServiceProvider) 
            : base("Fit to Screen", DesignerView.FitToScreenCommand, appServiceProvider)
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
