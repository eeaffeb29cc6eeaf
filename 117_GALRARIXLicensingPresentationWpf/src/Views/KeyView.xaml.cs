using System.Windows.Controls;

namespace GALRARIX.Licensing.Presentation.Wpf.Views
{
    /// <summary>
    /// Interaction logic for KeyView.xaml
    /// </summary>
    public partial class KeyView : UserControl
    {
        /// <summary>
        /// Only loads the XAML layout. No data is set here.
        /// </summary>
        public KeyView()
        {
            this.InitializeComponent();
        }
    }
}
