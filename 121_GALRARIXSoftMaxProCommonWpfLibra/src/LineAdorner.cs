using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// This class creates the line adorner which could be used to show the gridlines in a datagrid.
    /// </summary>    
    public class LineAdorner : Adorner
    {            
            /// <summary>
            /// Indicate the color of the lines being drawn.
            /// </summary>            
            public static readonly DependencyProperty LineColorProperty = DependencyProperty.Register("LineColor", typeof(Color), typeof(LineAdorner), new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.AffectsRender));

            /// <summary>
            /// Indicate the dash styles of the lines.
            /// </summary>            
            public static readonly DependencyProperty LineStyleProperty = DependencyProperty.Register("LineStyle", typeof(DashStyle), typeof(LineAdorner), new FrameworkPropertyMetadata(DashStyles.Solid, FrameworkPropertyMetadataOptions.AffectsRender));

            /// <summary>
            /// Indicate the thickness of the lines.
            /// </summary>            
            public static readonly DependencyProperty LineThicknessProperty = DependencyProperty.Register("LineThickness", typeof(double), typeof(LineAdorner), new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));

            /// <summary>
            /// Contains an array of Y co-ordinates for each gridline.
            /// </summary>            
            public static readonly DependencyProperty LineLocationsProperty = DependencyProperty.Register("LineLocations", typeof(double[]), typeof(LineAdorner), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
           
            /// <summary>
            /// Creates and initializes an instance of the LineAdorner class.
            /// </summary>            
            public LineAdorner(UIElement adornedElement)
                : base(adornedElement)
            {
            }          

            /// <summary>
            /// Draw a single horizontal line in adorner layer.
            /// </summary>           
            private void DrawPaginationLine(DrawingContext drawingContext, Pen pen, double row)
            {
                // DesiredSize rather than RenderSize, so lines span the width the element asked
                // for, which may differ from what it was given.
                Rect bounds = new Rect(this.AdornedElement.DesiredSize);
                drawingContext.DrawLine(pen, new Point(bounds.Left, row), new Point(bounds.Right, row));
            }           

            /// <summary>
            /// Create a new pen with the specific properties.
            /// </summary>            
            private Pen CreateRenderPen()
            {
                Color lineColor = this.LineColor;
                DashStyle dashStyle = this.LineStyle;
                double lineThickness = this.LineThickness;
                
                // A new pen and brush on every render, so changes to the color, dash or thickness
                // properties show on the next draw.
                return new Pen(new SolidColorBrush(lineColor), lineThickness) { DashStyle = dashStyle };
            }
         
            /// <summary>
            /// Apply visual modifications when the context is being rendered.
            /// </summary>            
            protected override void OnRender(DrawingContext drawingContext)
            {                
                // Y values are in the adorned element's coordinates; null draws nothing.
                double[] lineLocations = LineLocations;

                if (lineLocations != null)
                {                    
                    Pen pen = CreateRenderPen();

                    double height = this.AdornedElement.DesiredSize.Height;

                    // Lines outside 0 to the desired height are skipped, not clipped; a line
                    // exactly at height is still drawn.
                    foreach (double location in lineLocations)
                        if (location >= 0 && location <= height)
                            DrawPaginationLine(drawingContext, pen, location);
                }
            }

            /// <summary>
            /// Gets or sets the color of the lines being drawn.
            /// </summary>
            public Color LineColor
            {
                get { return (Color)GetValue(LineColorProperty); }
                set { SetValue(LineColorProperty, value); }
            }

            /// <summary>
            /// Gets or sets the containing an array of Y co-ordinates for each gridline.
            /// </summary>             
            public double[] LineLocations
            {
                get { return (double[])GetValue(LineLocationsProperty); }
                set { SetValue(LineLocationsProperty, value); }
            }

            /// <summary>
            /// Gets or sets the dash styles of the lines.
            /// </summary>
            public DashStyle LineStyle
            {
                get { return (DashStyle)GetValue(LineStyleProperty); }
                set { SetValue(LineStyleProperty, value); }
            }

            /// <summary>
            /// Gets or sets the thickness of the lines.
            /// </summary>             
            public double LineThickness
            {
                get { return (double)GetValue(LineThicknessProperty); }
                set { SetValue(LineThicknessProperty, value); }
            }
    }
}
