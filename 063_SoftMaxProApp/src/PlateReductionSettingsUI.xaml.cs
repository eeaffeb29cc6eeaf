using SoftMaxPro.ViewController;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for PlateReductionSettingsUI.xaml
    /// </summary>
    public partial class PlateReductionSettingsUI 
    {
        /// <summary>
        /// Markup-only view; all behaviour comes from the XAML and its bindings.
        /// </summary>
        public PlateReductionSettingsUI()
        {
            InitializeComponent();
        }
    }
}
