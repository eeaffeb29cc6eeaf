using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using SoftMaxPro.ParadigmPlugIn.Settings;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for MembraneSizeImage.xaml
    /// </summary>
    public partial class MembraneSizeImage : Image
    {
        /// <summary>
        /// Null until a size is assigned; while null OnRender draws only the base image, with no
        /// selection rectangle.
        /// </summary>
        private MembraneImageSize mMembraneSize = null;
        public MembraneSizeImage()
        {
            InitializeComponent();
        }

        public MembraneImageSize SizeOfSelectedMembraneReadArea
        {
            get
            {
                return mMembraneSize;
            }
            set
            {
                mMembraneSize = value;
                // WPF does not re-run OnRender on its own when a plain field changes, so the
                // setter forces a redraw.
                InvalidateVisual();
            }
        }

        // Render visuals to show how the region of interest fits on the full membrane.  Draws a filled rectangle that is sized
        // proportional to how big the selected well array is now.
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            if (mMembraneSize!= null)
            {
                // Maps membrane units to pixels on each axis separately, so the preview stretches
                // to the control's shape. For example, a 400 px wide control with XMaximum 80
                // gives 5 px per unit.
                double xScale = ActualWidth / mMembraneSize.XMaximum;
                double yScale = ActualHeight / mMembraneSize.YMaximum;
                {
                    double xTopLeftSelection = mMembraneSize.Left * xScale;
                    double yTopLeftSelection = mMembraneSize.Top * yScale;
                    // Right edge is the left edge plus the scaled width: Left 10 and Width 20 at 5
                    // px per unit give 50 to 150 px.
                    double xBottomRightSelection = mMembraneSize.Width * xScale + xTopLeftSelection;
                    double yBottomRightSelection = mMembraneSize.Height * yScale + yTopLeftSelection;

                    drawingContext.DrawRectangle(Brushes.WhiteSmoke, new Pen(Brushes.WhiteSmoke, 2), new Rect(new Point(xTopLeftSelection, yTopLeftSelection), new Point(xBottomRightSelection, yBottomRightSelection)));
                }
            }
        }
    }
}
