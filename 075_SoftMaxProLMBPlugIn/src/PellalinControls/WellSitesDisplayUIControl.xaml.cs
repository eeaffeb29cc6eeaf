#region  Usings
using System.Windows.Controls;
#endregion

namespace SoftMaxPro.LMBPlugIn.PellalinControls
{
    /// <summary>
    /// Interaction logic for WellSitesDisplayUIControl.xaml
    /// </summary>
    public partial class WellSitesDisplayUIControl : UserControl
    {
        private WellSitesDisplayUIControlViewModel mViewModel;
        public WellSitesDisplayUIControl()
        {
            InitializeComponent();
        }

        // Constructor that takes as input a WellSitesDisplayUIControlViewModel object.
        public WellSitesDisplayUIControl(WellSitesDisplayUIControlViewModel viewModel)
            : this()
        {
            // The view model set here becomes the DataContext. The parameterless constructor
            // leaves both unset.
            mViewModel = viewModel;
            DataContext = mViewModel;
        }
    }
}
