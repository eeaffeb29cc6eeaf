using System.Windows.Controls;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for CuvetteControlContent.xaml
    /// </summary>
    public sealed partial class CuvetteControlContent : UserControl
    {
        /// <summary>
        /// All content and behaviour come from the XAML markup loaded by InitializeComponent.
        /// </summary>
        public CuvetteControlContent()
        {
            InitializeComponent();
        }
    }
}
