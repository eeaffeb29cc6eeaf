/*
 * Menu item named Undo that forwards enablement and execution to the designer's undo command.
 */
using System.Activities.Presentation.View;
using SoftMaxPro.Services;

namespace GALRARIX.Workflow.SoftMaxPro.Menu.Designer
{
    class Undo : DesignerViewMenuBase
    {
        public Undo(IApplicationServiceProvider appServiceProvider) 
            : base("Undo", DesignerView.UndoCommand, appServiceProvider)
        {
        }
    }
}
