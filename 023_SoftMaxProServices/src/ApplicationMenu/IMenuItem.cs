/*
 * One menu entry with a label, command, icon, tooltip and divider flag, raising property-change
 * notifications so bound views can refresh.
 */
using System.Drawing;
using System.Windows.Input;

namespace SoftMaxPro.Services.ApplicationMenu
{
    public interface IMenuItem : System.ComponentModel.INotifyPropertyChanged
    {
        string DisplayName { get; }
        ICommand Execute { get;  }
        Bitmap Icon { get; }
        string ToolTip { get; }
        bool PlaceDividerBeforeMe { get; }
    }
}
