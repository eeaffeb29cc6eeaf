/*
 * Paints a plane segmentation into a 32-bit ARGB buffer sized to its bounds. Factory creates the
 * instance. Refresh clears the buffer, repaints it from the segmentation's objects and resets
 * their repaint flags. Dispose releases the buffer, after which Pixels returns null.
 */
using System.Windows.Media;

namespace BelleRo.Utilities.Image
{
    /// <summary>
    /// The 32-bit ARGB picture of a plane segmentation: every object that passes the filter is
    /// painted with the colours of its features, a selected object in the selection colour, and the
    /// rest stays transparent.
    /// </summary>
    internal sealed class SegmentationPixels : ISegmentationPixels
    {
        private readonly PlaneSegmentation _segmentation;
        private Pixels32 _pixels;

        private SegmentationPixels(PlaneSegmentation segmentation)
        {
            _segmentation = segmentation;
            // Width and height are cast from the bounds, so fractional sizes are truncated: a
            // width of 10.7 gives 10 pixels.
            _pixels = new Pixels32((int)segmentation.Bounds.Width, (int)segmentation.Bounds.Height);
        }

        public static ISegmentationPixels Factory(PlaneSegmentation segmentation)
        {
            return new SegmentationPixels(segmentation);
        }

        public Pixels Pixels
        {
            get { return _pixels; }
        }

        public unsafe void Refresh()
        {
            // Every pixel is reset first, so objects that no longer pass the filter disappear from
            // the picture.
            for (int y = 0; y < _pixels.Height; y++)
            {
                ArgbQuad* row = _pixels.ArgbRow(y);
                for (int x = 0; x < _pixels.Width; x++)
                {
                    row[x] = new ArgbQuad();
                }
            }

            foreach (var objectSegmentation in _segmentation.GetSegmentationObjects().Values)
            {
                if (objectSegmentation.IsPassingFilter)
                {
                    foreach (var feature in objectSegmentation.Features.Values)
                    {
                        // A selected object paints every feature in the selection colour; where
                        // runs overlap, later objects and features overwrite earlier ones.
                        _PaintRuns(feature, objectSegmentation.IsSelected ? FeatureColor.SelectedObject : feature.Color);
                        feature.ShouldBePainted = false;
                    }
                }
                // Cleared for every object, whether it was painted or filtered out.
                objectSegmentation.IsRepaintRequired = false;
            }
        }

        private unsafe void _PaintRuns(Feature feature, Color color)
        {
            var quad = new ArgbQuad { A = color.A, R = color.R, G = color.G, B = color.B };
            foreach (var run in feature.RunList)
            {
                if (run.Y < 0 || run.Y >= _pixels.Height)
                {
                    continue;
                }
                ArgbQuad* row = _pixels.ArgbRow(run.Y);
                // Runs are clipped to the buffer and End is inclusive: X=-2, End=3 on a width of
                // 10 paints x 0 to 3.
                for (int x = System.Math.Max(run.X, 0); x <= run.End && x < _pixels.Width; x++)
                {
                    row[x] = quad;
                }
            }
        }

        public void Dispose()
        {
            if (_pixels != null)
            {
                _pixels.Release();
                _pixels = null;
            }
        }
    }
}
