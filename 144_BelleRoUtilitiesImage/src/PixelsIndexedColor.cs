/*
 * Pairs an 8-bit image with a WPF BitmapPalette, so each byte value serves as an index into the
 * palette's colours.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BelleRo.Utilities.Image
{
    public class PixelsIndexedColor : Pixels8
    {
        public BitmapPalette Palette { get; set; }

        public PixelsIndexedColor(int width, int height)
            : base(width, height)
        {
            // Starts with the 256-entry grayscale palette until SetPalette replaces it.
            Palette = BitmapPalettes.Gray256;
        }

        public void SetPalette(ColorMap colorMap)
        {
            // A null colour map leaves the current palette unchanged.
            if (colorMap != null)
            {
                Palette = new BitmapPalette(colorMap.ConvertToListOfColor());
            }
        }

        /// <summary>
        /// Reads through Palette, so it always reflects the palette currently set.
        /// </summary>
        public IList<Color> Colors { get { return Palette.Colors; } }
    }
}
