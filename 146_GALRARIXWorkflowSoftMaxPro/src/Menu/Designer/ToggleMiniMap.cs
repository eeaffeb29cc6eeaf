/*
 * Menu item labeled Mini Map that passes enablement and each execution straight through to the
 * designer's toggle-mini-map command.
 */
using System.Activities.Presentation.View;
using SoftMaxPro.Services;

namespace GALRARIX.Workflow.SoftMaxPro.Menu.Designer
{
    class ToggleMiniMap : DesignerViewMenuBase
    {
        public ToggleMiniMap(IApplicationServiceProvider appServiceProvider) 
            : base("Mini Map", DesignerView.ToggleMiniMapCommand, appServiceProvider)
        {
        }
    }
}
