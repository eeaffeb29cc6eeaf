using System.Windows.Controls;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxProApp
{
    /// <summary>
    /// Options panel shown by the options dialog; it shows the options of the given view model.
    /// </summary>
    public class PlateWizardTabOptionsControl : UserControl
    {
        public PlateWizardTabOptionsControl(PlateWizardTabOptionsViewModel viewModel)
        {
            DataContext = viewModel;
        }
    }
}
