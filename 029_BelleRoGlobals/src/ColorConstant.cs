/*
 * Shared WPF colors. FromRgb and Colors.Orange give full alpha and the rest set A to 255, so every
 * color here is opaque. Each highlight raises every channel of its base: Category1 goes from
 * 180,60,20 to 255,100,40, Category2 from 20,169,169 to 40,255,255, and Excluded from 100,120,140
 * to 160,180,200.
 */
using System.Windows.Media;

namespace BelleRo.Globals
{
    public static class ColorConstant
    {
        public readonly static Color Red = Color.FromRgb(255, 0, 0);
        public readonly static Color Green = Color.FromRgb(0, 255, 0);
        public readonly static Color Blue = Color.FromRgb(0, 0, 255);
        public readonly static Color White = Color.FromRgb(255, 255, 255);
        public readonly static Color Black = Color.FromRgb(0, 0, 0);

        public readonly static Color SingleClassSelectionColor = Colors.Orange;
        public readonly static Color Category1Color = new Color() { A = 255, R = 180, G = 60, B = 20 };
        public readonly static Color Category1HighlightColor = new Color() { A = 255, R = 255, G = 100, B = 40 };
        public readonly static Color Category2Color = new Color() { A = 255, R = 20, G = 169, B = 169 };
        public readonly static Color Category2HighlightColor = new Color() { A = 255, R = 40, G = 255, B = 255 };
        public readonly static Color ExcludedColor = new Color() { A = 255, R = 100, G = 120, B = 140 };
        public readonly static Color ExcludedHighlightColor = new Color() { A = 255, R = 160, G = 180, B = 200 };
    }
}
