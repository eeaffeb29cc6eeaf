/*
 * Hosts the SiLA support tab of the options as a user control whose bindings read from the view
 * model passed to the constructor.
 */
using SoftMaxPro.ApplicationController;
using SoftMaxPro.ViewController.ViewModel;
using System.Windows.Controls;
using SoftMaxPro.Utilities;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for SiLASupportTabOptionsControl.xaml
    /// </summary>
    public partial class SiLASupportTabOptionsControl : UserControl
    {
        public SiLASupportTabOptionsControl(SiLASupportTabOptionsViewModel siLASupportTabOptionsViewModel)
        {
            InitializeComponent();
            DataContext = siLASupportTabOptionsViewModel;
        }

        public static void Dispose()
        {
        }
    }
}
