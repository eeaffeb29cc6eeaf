using System.Windows.Controls;

namespace Pellalin.NX.Controls
{
    /// <summary>
    /// Interaction logic for AnalysisSelectionStep.xaml
    /// </summary>
    public partial class AnalysisSelectionStep
    {
        /// <summary>
        /// Layout and bindings come entirely from the XAML.
        /// </summary>
        public AnalysisSelectionStep()
        {
            InitializeComponent();
        }
    }
}
