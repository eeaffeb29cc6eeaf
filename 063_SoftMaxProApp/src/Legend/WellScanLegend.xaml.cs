/*
 * Paints a horizontal colour strip from LegendColors by drawing a one-pixel vertical line for each
 * pixel column, each line in the colour ColorMapper gives for its x position.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GALRARIX.Utilities;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;


namespace SoftMaxProApp.Legend {
    /// <summary>
    /// Interaction logic for WellScanLegend.xaml
    /// </summary>
    public partial class WellScanLegend : UserControl {
        public WellScanLegend() {
            InitializeComponent();
        }

        /// <summary>
        /// AffectsRender means assigning a different collection triggers OnRender again; adding or
        /// removing colours in the same collection does not change the property, so it does not.
        /// </summary>
        public static DependencyProperty LegendColorsProperty = DependencyProperty.Register(nameof(LegendColors), typeof(Collection<Color>), typeof(WellScanLegend), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public Collection<Color> LegendColors {

            get {
                return (Collection<Color>)GetValue(LegendColorsProperty);
            }
            set {
                SetValue(LegendColorsProperty, value);
            }

        }

        protected override void OnRender(DrawingContext drawingContext) {
            // With no colours set, or an empty collection, nothing is drawn.
            if (LegendColors != null && LegendColors.Count > 0) {
                // The mapper spans 0 to Width. The loop runs x over ActualWidth and draws each
                // line from the top down to Height.
                ColorMapper mapper = new ColorMapper(LegendColors, 0, Width);
                for (double x = 0; x < ActualWidth; x++) {
                    drawingContext.DrawLine(new Pen(new SolidColorBrush(mapper.GetColor(x)), 1), new Point(x, 0), new Point(x, Height));
                }
            }
        }
    }
}
