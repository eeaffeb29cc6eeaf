using System.Windows.Controls;

namespace GALRARIX.Licensing.Presentation.Wpf.Views
{
    /// <summary>
    /// Interaction logic for FeatureView.xaml
    /// </summary>
    public partial class FeatureView : UserControl
    {
        /// <summary>
        /// Only loads the XAML layout. No data is set here.
        /// </summary>
        public FeatureView()
        {
            this.InitializeComponent();
        }
    }
}
