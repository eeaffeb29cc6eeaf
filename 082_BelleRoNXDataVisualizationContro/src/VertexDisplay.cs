/*
 * A small circular handle drawn at one vertex of another region and sized from that region's
 * stroke thickness. When the handle is dragged, UpdatePosition adds the ellipse's translation to
 * its centre and passes the result to the source region's MoveVertex with the stored vertex index,
 * but only when the source is editable.
 */
using System.Windows;
using System.Windows.Media;
using BelleRo.Utilities;

namespace BelleRo.NX.DataVisualizationControls
{
    internal class VertexDisplay : EllipseRegion
    {
        private const double _VertexSize = 2.5;
        private readonly int _sourceVertexIndex;

        internal override bool IsVertex
        {
            get { return true; }
        }

        internal VertexDisplay(Point position, RegionBase sourceRegion, int sourceVertexIndex) : base(RegionFill.Outline, 0)
        {
            this._sourceVertexIndex = sourceVertexIndex;
            this.Ellipse.Center = position;
            // The radius is 2.5 times the source's stroke thickness, so thickness 2 gives radius
            // 5.
            this.Ellipse.RadiusX = sourceRegion.StrokeThickness * _VertexSize;
            this.Ellipse.RadiusY = sourceRegion.StrokeThickness * _VertexSize;
            this.IsSelected = false;
            this.SourceRegion = sourceRegion;
        }

        internal void UpdatePosition()
        {
            var translation = this.Ellipse.Transform as TranslateTransform;

            if (translation != null && this.SourceRegion != null && this.SourceRegion.IsEditable)
            {
                Point vertex = new Point(this.Ellipse.Center.X + translation.X, this.Ellipse.Center.Y + translation.Y);
                this.SourceRegion.MoveVertex(this._sourceVertexIndex, vertex);
            }
        }

        internal override double StrokeThickness
        {
            get { return base.StrokeThickness; }
            // Setting a thickness resizes the handle in the same 2.5 ratio; the value is not
            // passed to the base property.
            set
            {
                this.Ellipse.RadiusX = value * _VertexSize;
                this.Ellipse.RadiusY = value * _VertexSize;
            }
        }
    }
}
