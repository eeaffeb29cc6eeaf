/*
 * Hands out one frozen Pen, 1.0 thick, per Color. Each pen is built on the shared brush from
 * BrushCache and is reused for later requests with the same color.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    public static class PenCache
    {
        static readonly Dictionary<Color, Pen> _penMap = new Dictionary<Color, Pen>();

        public static Pen GetPenWithThicknessOne(Color color)
        {
            Pen pen;

            if (!_penMap.ContainsKey(color))
            {
                pen = new Pen(BrushCache.GetSolidColorBrush(color), 1.0);
                // The brush from BrushCache is already frozen, so the pen can be frozen too.
                pen.Freeze();
                _penMap[color] = pen;
            }
            else
            {
                pen = _penMap[color];
            }

            return pen;
        }
    }
}
