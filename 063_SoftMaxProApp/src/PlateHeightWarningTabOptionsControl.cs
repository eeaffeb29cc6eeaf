using System.Windows.Controls;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxProApp
{
    /// <summary>
    /// Options panel shown by the options dialog; it shows the options of the given view model.
    /// </summary>
    public class PlateHeightWarningTabOptionsControl : UserControl
    {
        public PlateHeightWarningTabOptionsControl(PlateHeightWarningTabOptionsViewModel viewModel)
        {
            DataContext = viewModel;
        }
    }
}
