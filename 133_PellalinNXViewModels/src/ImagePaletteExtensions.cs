using BelleRo.Globals;

namespace Pellalin.NX.ViewModels
{
    /// <summary>
    /// Extensions to map BelleRo ColorMode enumeration to ImagePalette enumeration.
    /// </summary>
    public static class ImagePaletteExtensions
    {
        /// <summary>
        /// Extension method to convert the Color Mode into an Image Palette.
        /// </summary>
        /// <param name="colorMode">Color Mode to be converted.</param>
        /// <returns>Converted ImagePallette value.</returns>
        internal static ImagePalette ToImagePalette(this ColorMode colorMode)
        {
            // Both wavelength modes map to one palette, so a round trip turns PaletteWavelength
            // into Wavelength.
            switch (colorMode)
            {
                case ColorMode.ByColorRed:
                    return ImagePalette.Red;
                case ColorMode.ByColorGreen:
                    return ImagePalette.Green;
                case ColorMode.ByColorBlue:
                    return ImagePalette.Blue;
                case ColorMode.ByWavelength:
                case ColorMode.PaletteWavelength:
                    return ImagePalette.Wavelength;
                // Any mode not listed here, None included, shows as monochrome.
                default:
                    return ImagePalette.Monochrome;
            }
        }

        /// <summary>
        /// Extension method to convert the Image Palette into a ColorMode.
        /// </summary>
        /// <param name="imagePalette">Image Palette to be converted.</param>
        /// <returns>Converted ColorMode value.</returns>
        public static ColorMode ToColorMode(this ImagePalette imagePalette)
        {
            switch (imagePalette)
            {
                case ImagePalette.Red:
                    return ColorMode.ByColorRed;
                case ImagePalette.Green:
                    return ColorMode.ByColorGreen;
                case ImagePalette.Blue:
                    return ColorMode.ByColorBlue;
                case ImagePalette.Wavelength:
                    return ColorMode.ByWavelength;
                default:
                    // Monochrome and any palette not listed here map back to None.
                    return ColorMode.Disabled;
            }
        }
    }
}
