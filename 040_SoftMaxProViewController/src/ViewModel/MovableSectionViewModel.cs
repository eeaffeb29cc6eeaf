using System.Collections.Generic;
using GALRARIX.MovableControls.ViewModel;
using GALRARIX.MovableControls;

namespace SoftMaxPro.ViewController.ViewModel
{
    /// <summary>
    /// This class acts as the default wrapper for the control contained in this resizeable/movable
    /// portion of the UI. It specifies behavior that is inheritable by any subclasses. It
    /// is a conduit between the user interface controls (View) and the interpretable model object
    /// (Model) that supports them (specific concrete subclasses).
    /// </summary> 
    public class MovableSectionViewModel : MovableControlViewModel
    {
        /// <summary>
        /// Public constructor.
        /// </summary>
        public MovableSectionViewModel()
        {
            // Section panels always show their resize handles and have an empty context menu.
            IsShowResizeDecoratorAlways = true;
            ContextMenuItems = new List<ContextMenuItemViewModel>();
        }
    }
}
