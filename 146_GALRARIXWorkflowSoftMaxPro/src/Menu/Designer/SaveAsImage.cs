/*
 * Menu item labeled Save as Image that forwards enablement and execution to the designer's
 * save-as-image command.
 */
using System.Activities.Presentation.View;
using SoftMaxPro.Services;

namespace GALRARIX.Workflow.SoftMaxPro.Menu.Designer
{
    class SaveAsImage : DesignerViewMenuBase
    {
        public SaveAsImage(IApplicationServiceProvider appServiceProvider) 
            : base("Save as Image", DesignerView.SaveAsImageCommand, appServiceProvider)
        {
        }
    }
}
