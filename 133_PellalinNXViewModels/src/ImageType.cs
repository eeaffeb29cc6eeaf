namespace Pellalin.NX.ViewModels
{
    /// <summary>
    /// Color mapping used when showing image channels.
    /// </summary>
    public enum ImagePalette
    {
        Monochrome,
        Wavelength,
        Red,
        Green,
        Blue,
        White,

        // The names the configuration and the brush converter use for the monochrome palette.
        Grayscale = Monochrome,
        Gray = Monochrome
    }
    /// <summary>
    /// Picks which of the two well images an event refers to.
    /// </summary>
    public enum ImageType
    {
        PositiveWellImage,
        NegativeWellImage,

        // The names the controls and the plug-in use for the same two images.
        Positive = PositiveWellImage,
        PositiveImage = PositiveWellImage,
        NegativeImage = NegativeWellImage
    }
}
