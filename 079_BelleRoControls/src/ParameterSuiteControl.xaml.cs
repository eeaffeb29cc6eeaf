using System.Windows.Controls;

namespace BelleRo.Controls
{
    /// <summary>
    /// Interaction logic for ParameterSuiteControl.xaml
    /// </summary>
    public partial class ParameterSuiteControl : UserControl
    {
        /// <summary>
        /// Content is defined in the XAML.
        /// </summary>
        public ParameterSuiteControl()
        {
            InitializeComponent();
        }
    }
}
