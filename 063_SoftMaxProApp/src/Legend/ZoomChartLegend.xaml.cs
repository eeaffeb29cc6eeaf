using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace SoftMaxProApp.Legend
{
    /// <summary>
    /// Interaction logic for ZoomChartLegend.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001")]
    public partial class ZoomChartLegend : UserControl
    {
        /// <summary>
        /// Hosts a LegendUC named legendUC; ShowSymbols is stored here and not read by this file.
        /// </summary>
        public ZoomChartLegend()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The Show Symbols setting for the graph in the zoomed mode.
        /// </summary>
        public bool ShowSymbols { get; set; }
    }
}
