/*
 * Builds the Designer menu group from nine items that share one service provider: undo, redo and
 * clear first, then the zoom, fit, mini map and image commands.
 */
using System.Collections.Generic;
using SoftMaxPro.Services;
using SoftMaxPro.Services.ApplicationMenu;

namespace GALRARIX.Workflow.SoftMaxPro.Menu.Designer
{
    class DesignerGroup : IMenuGroup
    {
        public string Caption { get; } = "Designer";

        public DesignerGroup(IApplicationServiceProvider appServiceProvider)
        {
            // ZoomIn sets its own divider flag, so a divider appears between the editing items and
            // the view items that follow it.
            MenuItems = new IMenuItem[]
            {
                new Undo(appServiceProvider), 
                new Redo(appServiceProvider), 
                new Clear(appServiceProvider), 
                new ZoomIn(appServiceProvider),
                new ZoomOut(appServiceProvider),
                new ResetZoom(appServiceProvider),
                new FitToScreen(appServiceProvider),
                new ToggleMiniMap(appServiceProvider),
                new SaveAsImage(appServiceProvider)
            };
        }

        public IEnumerable<IMenuItem> MenuItems { get; }
    }
}
