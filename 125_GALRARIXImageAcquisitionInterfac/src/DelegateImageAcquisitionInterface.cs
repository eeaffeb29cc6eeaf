/*
 * Handler signatures that receive an ImageReadyEventArgs describing an acquired image.
 */
namespace GALRARIX.ImageAcquisitionInterface
{
    public delegate void ImageReady(object sender, ImageReadyEventArgs e);

    public delegate void SingleImageReady(object sender, ImageReadyEventArgs e);
}
