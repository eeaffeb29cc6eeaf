/*
 * Plain menu item model whose display name and optional command are fixed at construction, while
 * the icon, tooltip and divider flag can be set freely afterwards.
 */
using System.Drawing;
using System.Windows.Input;
using GALRARIX.Workflow.Presentation.ViewModels;
using SoftMaxPro.Services.ApplicationMenu;

namespace GALRARIX.Workflow.SoftMaxPro.Menu
{
    class BasicMenuItem : ViewModelBase, IMenuItem
    {
        public BasicMenuItem(string displayName, ICommand execute = null)
        {
            DisplayName = displayName;
            Execute = execute;
        }
        public string DisplayName { get; private set; }
        public ICommand Execute { get; private set; }

        public Bitmap Icon { get; set; }

        public string ToolTip { get; set; }
        public bool PlaceDividerBeforeMe { get; set; }
    }
}
