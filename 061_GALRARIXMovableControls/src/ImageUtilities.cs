using System.Windows.Media.Imaging;
using System.IO;

namespace GALRARIX.MovableControls
{
    /// <summary>
    /// image utilities for serialization\deserialization
    /// and conversions from BitmapImage to byte[] , byte[] to BitmapImage
    /// </summary>
    public static class ImageUtilities
    {
        /// <summary>
        /// This function converts an byte array to BitmapImage
        /// </summary>
        /// <param name="value">content bytearray </param>
        public static BitmapImage ImageFromByteArray(byte[] value)
        {
            // An empty array yields null rather than a BitmapImage, so callers get no image for
            // zero-length content; a null array throws here.
            if (value.Length > 0)
            {
                var mStream = new MemoryStream(value);
                var image = new BitmapImage();
                image.BeginInit();
                // The image reads from its own MemoryStream, which ByteArrayFromImage later seeks
                // and reads back in full.
                image.StreamSource = new MemoryStream(mStream.ToArray());
                image.EndInit();
                return image;
            }

            return null;
        }

        /// <summary>
        /// This function returns byte array of an image content
        /// </summary>
        /// <param name="image">BitmapImage</param>
        /// <returns>Byte array of a BitmapImage</returns>
        public static byte[] ByteArrayFromImage(BitmapImage image)
        {
            byte[] imageByteArray = null;
            if (image != null)
            {
                // This only works for images built from a seekable StreamSource; an image loaded
                // from a URI has no stream to read.
                Stream stream = image.StreamSource;
                var br = new BinaryReader(stream);
                // Rewinds first because decoding leaves the stream positioned at its end, which
                // would make ReadBytes return nothing.
                stream.Seek(0, SeekOrigin.Begin);
                imageByteArray = br.ReadBytes((int)stream.Length);
            }

            return imageByteArray;
        }
    }
}
