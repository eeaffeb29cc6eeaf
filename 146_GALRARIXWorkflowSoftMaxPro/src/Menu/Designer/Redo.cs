/*
 * Menu item named Redo that forwards enablement and execution to the designer's redo command.
 */
using System.Activities.Presentation.View;
using SoftMaxPro.Services;

namespace GALRARIX.Workflow.SoftMaxPro.Menu.Designer
{
    class Redo : DesignerViewMenuBase
    {
        public Redo(IApplicationServiceProvider appServiceProvider) 
            : base("Redo", DesignerView.RedoCommand, appServiceProvider)
        {
        }
    }
}
