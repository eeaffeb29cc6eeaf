/*
 * Hosts the zoomed well-scan plot; its one operation replaces the view model shown by the inner
 * wellPointsControl.
 */
using GALRARIX.ExceptionLogging;
using GALRARIX.PlateControl.WellControls.ViewModel;
using GALRARIX.Printing;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.Logger;
using SoftMaxPro.ViewController;
using System.Windows.Controls;


namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for ZoomedWellScanControl.xaml
    /// </summary>
    public partial class ZoomedWellScanControl : UserControl
    {
        public ZoomedWellScanControl() {
            InitializeComponent();
        }

        /// <summary>
        /// Reassigning DataContext, even with the same instance, makes the plot rebind; the zoomed
        /// window calls this after rescaling.
        /// </summary>
        public void UpdateWellScanWellControlViewController(WellPointsVM scanWellPointsVM) {
            wellPointsControl.DataContext = scanWellPointsVM;
        }
    }
}
