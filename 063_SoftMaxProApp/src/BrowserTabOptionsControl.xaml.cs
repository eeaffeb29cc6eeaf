using SoftMaxPro.ViewController.ViewModel;
using System.Windows.Controls;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for BrowserTabOptionsControl.xaml
    /// </summary>
    public sealed partial class BrowserTabOptionsControl : UserControl
    {
        public BrowserTabOptionsControl(BrowserTabOptionsViewModel browserTabOptionsViewModel)
        {
            InitializeComponent();
            DataContext = browserTabOptionsViewModel;
        }

        /// <summary>
        /// Static and empty, so calling it through the class releases nothing.
        /// </summary>
        public static void Dispose()
        {
            //Empty Function to maintain compatibility with other Option dialogs.
        }
    }
}
