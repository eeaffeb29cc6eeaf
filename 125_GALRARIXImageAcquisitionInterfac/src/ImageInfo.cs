using System.Windows.Media;

namespace GALRARIX.ImageAcquisitionInterface
{
    /// <summary>
    /// One captured image: its pixel bytes, size, row stride and pixel format.
    /// </summary>
    public class ImageInfo
    {
        public ImageInfo(byte[] image, int width, int height, int stride, PixelFormat format)
        {
            Image = image;
            Width = width;
            Height = height;
            Stride = stride;
            Format = format;
        }

        public byte[] Image { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public int Stride { get; private set; }

        public PixelFormat Format { get; private set; }

        /// <summary>
        /// Drops the pixel buffer once the image has been consumed; size and format stay.
        /// </summary>
        public void ReleasePixelData()
        {
            Image = null;
        }
    }
}
