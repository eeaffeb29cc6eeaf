using System.Windows.Controls;

namespace GALRARIX.MovableControls
{
    /// <summary>
    /// This is resize decorator control, it can be applied on any content which
    /// needs resizing. It contains all the thumbs and resizes content when our
    /// thumbs are selected.
    /// </summary>
    public partial class ResizeDecoratorControl : UserControl
    {
        /// <summary>
        /// constructor
        /// </summary>
        public ResizeDecoratorControl()
        {
            // The XAML exposes each thumb and the shadow border as public fields so a hosting
            // template can reach them.
            InitializeComponent();
        }
    }
}
