/*
 * Describes one context-menu entry as the text it shows and the command it runs; the separator
 * subclass sets its text to null.
 */
using System.Windows.Input;

namespace GALRARIX.MovableControls
{
    public class ContextMenuItemViewModel
    {
        public string DisplayText { get; set; }
        public ICommand Command { get; set; }
    }

    public class SeparatorMenuItemViewModel : ContextMenuItemViewModel
    {
        public SeparatorMenuItemViewModel()
        {
            DisplayText = null;
        }
    }
}
