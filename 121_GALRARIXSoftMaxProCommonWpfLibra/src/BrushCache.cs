/*
 * Hands out one frozen SolidColorBrush per Color. The brush is created on the first request and
 * the stored instance is returned afterwards, so equal colors share a brush.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    public static class BrushCache
    {
        static readonly Dictionary<Color, Brush> _brushMap = new Dictionary<Color, Brush>();

        public static Brush GetSolidColorBrush(Color color)
        {
            Brush brush;

            if (!_brushMap.ContainsKey(color))
            {
                brush = new SolidColorBrush(color);
                // Freezing makes the brush read-only and usable on threads other than the creating
                // one.
                brush.Freeze();
                _brushMap[color] = brush;
            }
            else
            {
                brush = _brushMap[color];
            }

            return brush;
        }
    }
}
