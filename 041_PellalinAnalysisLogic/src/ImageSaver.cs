/*
 * Provides two lazily created singleton IImageSaver implementations that turn raw image bytes into
 * an image file. ImageSaverImp copies the bytes into a Pixels buffer, passes them through the
 * caller's shading processor, and adds site and wavelength metadata. It then writes the file under
 * a static lock and returns the formatter's relative path. ImageSaverNoSaveImp returns that path
 * at once when the file already exists and otherwise defers to the base class. Each class keeps
 * its own lock and instance.
 */
#pragma warning disable 1591
namespace Pellalin.Analysis.Logic
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Xml.XPath;

    using BelleRo.FileEngine;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Image;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    internal class ImageSaverImp : IImageSaver
    {
        /// <summary>
        /// Guards both the creation of the singleton and every file write in _WritePixelData, so
        /// writes from either class run one at a time.
        /// </summary>
        private static readonly object s_lock = new object();
        /// <summary>
        /// Volatile so the unlocked first check in GetImageSaver sees a fully constructed instance.
        /// </summary>
        private static volatile IImageSaver s_imageSaver = null;

        /// <summary>
        /// Protected, so outside code reaches an instance only through GetImageSaver.
        /// </summary>
        protected ImageSaverImp()
        {
        }

        /// <summary>
        /// Double-checked locking: the lock is taken only while no instance exists, and the second
        /// check stops two threads from each creating one.
        /// </summary>
        internal static IImageSaver GetImageSaver()
        {
            if (s_imageSaver == null)
            {
                lock (s_lock)
                {
                    if (s_imageSaver == null)
                    {
                        s_imageSaver = new ImageSaverImp();
                    }
                }
            }

            return s_imageSaver;
        }

        public virtual string SaveAndReturnName(
          int channel,
          int wavelength,
          byte[] image,
          int siteX,
          int siteY,
          int bitsPerPixel,
          int width,
          int height,
          IPixelsProcessor shadingProcessor,
          IImageFileNameFormatter formatter)
        {
            // Only the shading processor is null-checked here; the formatter is used directly.
            if (shadingProcessor == null)
            {
                throw new ArgumentNullException("shadingProcessor", "SaveAndReturnName requires a shading process, use the pass through process if no processing is required.");
            }

            var fullPath = formatter.ImagePath;
            // Creates the target folder when it is missing, so the write below does not fail on a
            // new directory.
            if (!Directory.Exists(Path.GetDirectoryName(fullPath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            }

            using (
              var pixels = Pixels.Factory(width, height, bitsPerPixel))
            {
                // Hold here and Release below bracket all work on the buffer.
                pixels.Hold();

                // turn the image into a pixels object
                Marshal.Copy(image, 0, pixels.PixelData, image.Length);

                // make a shading corrected image
                var correctedImage = shadingProcessor.ProcessPixels(pixels, wavelength);

                var metaData = new PlaneMetadata(new Dictionary<string, object>());
                ImageMetadata.AddPellalinMetadata(metaData, siteX, siteY, wavelength);

                // The shading-corrected image is written, not the raw copy.
                _WritePixelData(fullPath, correctedImage, metaData.Data);

                pixels.Release();
            }

            // Returns the formatter's relative path, not the full path that was written.
            return formatter.RelativeImagePath;
        }

        private void _WritePixelData(string fileName, IPixels pixel, Dictionary<string, object> metadata)
        {
            lock (s_lock)
            {
                // Wraps the corrected image's PixelData pointer with its width, height and bit
                // depth for ImageIO.
                using (var pixels = new PixelBufferNoDispose(pixel.Width, pixel.Height, pixel.BitDepth, pixel.PixelData))
                {
                    ImageIO.WritePlanePixels(fileName, pixels, metadata);

                    // The wrapper holds only a raw pointer, so the source image and wrapper are
                    // kept reachable until the write completes.
                    GC.KeepAlive(pixel);
                    GC.KeepAlive(pixels);
                    GC.KeepAlive(metadata);
                }
            }
        }
    }

    internal class ImageSaverNoSaveImp : ImageSaverImp
    {
        private static readonly object s_lock = new object();
        private static volatile IImageSaver s_imageSaver = null;

        /// <summary>
        /// Hides the base method with new: calling ImageSaverImp.GetImageSaver returns the base
        /// singleton, and calling it through this class returns this one.
        /// </summary>
        internal static new IImageSaver GetImageSaver()
        {
            if (s_imageSaver == null)
            {
                lock (s_lock)
                {
                    if (s_imageSaver == null)
                    {
                        s_imageSaver = new ImageSaverNoSaveImp();
                    }
                }
            }

            return s_imageSaver;
        }

        public override string SaveAndReturnName(
          int channel,
          int wavelength,
          byte[] image,
          int siteX,
          int siteY,
          int bitsPerPixel,
          int width,
          int height,
          IPixelsProcessor shadingProcessor,
          IImageFileNameFormatter formatter)
        {
            var fullPath = formatter.ImagePath;
            // An existing file is left untouched and its relative path is returned; the image
            // bytes and the shading processor are not checked or used in that case.
            if (File.Exists(fullPath))
            {
                return formatter.RelativeImagePath;
            }

            return base.SaveAndReturnName(channel, wavelength, image, siteX, siteY, bitsPerPixel, width, height, shadingProcessor, formatter);
        }
    }
}
#pragma warning restore 1591
