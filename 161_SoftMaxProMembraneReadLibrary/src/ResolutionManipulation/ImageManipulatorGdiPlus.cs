/*
 * Scales a bitmap with GDI+ by passing it through in-memory TIFF. Scale encodes the WPF bitmap as
 * uncompressed TIFF. ManipulateResolutionOfImage loads that stream into a System.Drawing image,
 * draws it enlarged with bicubic interpolation and returns a new TIFF stream. Scale then decodes
 * that stream and converts it to 16-bit gray.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GALRARIX.ImageUtility.BitmapSources;

namespace SoftMaxPro.MembraneReadLibrary.ResolutionManipulation
{
    internal class ImageManipulatorGdiPlus : IImageManipulator
    {
        #region IImageManipulator Members

        public BitmapSource Scale(BitmapSource bitmapSource, int scaleX, int scaleY)
        {
            using (var ms = new MemoryStream())
            {
                var encoder = new TiffBitmapEncoder
                                  {
                                      Compression = TiffCompressOption.None
                                  };
                encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
                encoder.Save(ms);
                // Rewound so System.Drawing reads the encoded TIFF from its first byte.
                ms.Position = 0;

                // The decoder reads the scaled image from the stream returned below; OnLoad makes it
                // finish reading at once rather than on demand.
                bitmapSource = new TiffBitmapDecoder(
                    ManipulateResolutionOfImage(scaleX, scaleY, ms),
                    BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad).Frames[0].To16BitGray();

            }

            return bitmapSource;
        }

        /// <summary>
        /// Takes the horizontal factor, then the vertical factor, then a stream positioned at the
        /// start of a TIFF image.
        /// </summary>
        protected Stream ManipulateResolutionOfImage(int duplicationFactorHorizontal, int duplicationFactorVertical, Stream stream)
        {
            using (var image = System.Drawing.Image.FromStream(stream))
            {
                // The factors multiply the pixel size: a 100×50 image with factors 2 and 8 becomes
                // 200×400.
                int newWidth = image.Width * duplicationFactorHorizontal;
                int newHeight = image.Height * duplicationFactorVertical;
                using (var bitmap = new System.Drawing.Bitmap(newWidth, newHeight))
                {
                    using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
                    {
                        // SourceCopy writes source pixels over the destination without alpha
                        // blending.
                        graphics.CompositingMode = CompositingMode.SourceCopy;
                        graphics.SmoothingMode = SmoothingMode.HighQuality;
                        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

                        ImageAttributes attributes = new ImageAttributes();
                        // TileFlipXY mirrors the image past its edges, so interpolation near the
                        // border samples mirrored pixels rather than empty background.
                        attributes.SetWrapMode(WrapMode.TileFlipXY);

                        System.Drawing.Rectangle destRec = new System.Drawing.Rectangle(0, 0, newWidth, newHeight);
                        // Stretches the full source rectangle, measured in pixels, into the
                        // enlarged destination rectangle.
                        graphics.DrawImage(image, destRec, 0, 0, image.Width, image.Height, System.Drawing.GraphicsUnit.Pixel, attributes);

                        // The scaled TIFF is written to a new stream, which is rewound so the
                        // decoder reads it from the start.
                        var result = new MemoryStream();
                        bitmap.Save(result, ImageFormat.Tiff); // here one can change the file type. (as example PNG)
                        result.Position = 0;
                        return result;
                    }
                }
            }
        }

        #endregion
    }
}
