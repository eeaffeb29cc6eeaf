/*
 * Runs the designer's zoom-in command, then calls ZoomChanged on the current view if it is a
 * document workflow view.
 */
using System.Activities.Presentation.View;
using GALRARIX.Workflow.SoftMaxPro.DocumentView;
using SoftMaxPro.Services;

namespace GALRARIX.Workflow.SoftMaxPro.Menu.Designer
{
    class ZoomIn : DesignerViewMenuBase
    {
        public ZoomIn(IApplicationServiceProvider appServiceProvider) 
            : base("Zoom in", DesignerView.ZoomInCommand, appServiceProvider)
        {
            // This item starts the view commands, so a divider is placed before it in the Designer
            // group.
            PlaceDividerBeforeMe = true;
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
