/*
 * Lists the image color palettes, and which well image, positive or negative, is meant.
 */
namespace Pellalin.NX.ViewModels
{
    public enum ImagePalette
    {
        Monochrome,
        Wavelength,
        Red,
        Green,
        Blue,
        White
    }
    public enum ImageType
    {
        PositiveWellImage,
        NegativeWellImage
    }
}
