using System.Windows.Controls;

namespace GALRARIX.Licensing.Presentation.Wpf.Views
{
    /// <summary>
    /// Interaction logic for CurrentKeyList.xaml
    /// </summary>
    public partial class CurrentKeyList : UserControl
    {
        /// <summary>
        /// Only loads the XAML layout. The layout holds an empty grid.
        /// </summary>
        public CurrentKeyList()
        {
            this.InitializeComponent();
        }
    }
}
