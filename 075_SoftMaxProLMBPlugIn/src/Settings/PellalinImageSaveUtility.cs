/*
 * Writes captured image pixels to disk with row, column and emission metadata, and can subsample
 * them first. The CapturedImageInfo overloads build the plane metadata and pass the pixels to the
 * core SaveImage. The core SaveImage deletes any old file, creates the folder, subsamples when the
 * ratio is below 1 and writes through ImageIO. Exceptions inside the core save are logged and not
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using BelleRo.FileEngine;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image.Arithmetic;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using Pellalin.Analysis.Logic;
using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;

namespace SoftMaxPro.LMBPlugIn.Settings
{
    internal static class PellalinImageSaveUtility
    {
        internal static string ImageFileName(string imageFolder, string imageFileName)
        {
            // Plain concatenation, so the folder must already end with a separator: "out\" +
            // "a.tif" gives "out\a.tif".
            return imageFolder + imageFileName;
        }

        internal static string ImageFileName(string imageFolder, string imageFileName, int channelNumber,
            string extension)
        {
            // The channel number goes between name and extension: "out\" + "plate" + 2 + ".tif"
            // gives "out\plate2.tif".
            return imageFolder + imageFileName + channelNumber + extension;

        }
        private static PlaneMetadata _CreateMetadata(CapturedImageInfo capturedImageInfo)
        {
            PlaneMetadata colors = new PlaneMetadata(new Dictionary<string, object>());

            // The emission wavelength is cast to int, so any fraction is cut off in the metadata.
            ImageMetadata.AddPellalinMetadata(colors, capturedImageInfo.SiteInfo.RowIndex, capturedImageInfo.SiteInfo.ColumnIndex,
                (int)capturedImageInfo.EmissionWavelength);

            return colors;

        }
        public static void SaveImage(CapturedImageInfo capturedImageInfo, string imageFile)
        {
            // Full-size save: a ratio of 1.0 skips subsampling.
            SaveImage(capturedImageInfo, imageFile, 1.0);
        }

        public static void SaveImage(CapturedImageInfo capturedImageInfo, string imageFile, double ratio)
        {
            // A null capture is ignored and no file is touched.
            if (capturedImageInfo != null)
            {
                
                var pixels = capturedImageInfo.ImagePixels;
                var planeData = _CreateMetadata(capturedImageInfo);
                SaveImage(pixels, imageFile, planeData, ratio);
            }
        }

        public static void SaveImage(BelleRo.Utilities.Image.Pixels imagePixels, string imageFile, PlaneMetadata metadata,
            double ratio)
        {
            try
            {
                //Delete any existing file.
                if (File.Exists(imageFile))
                {
                    // The old file is removed before the null-pixel check, so null pixels or a
                    // later failure leave no file at all.
                    File.Delete(imageFile);
                }

                if (imagePixels != null)
                {
                    string filePath = Path.GetDirectoryName(imageFile);
                    // A bare file name has no directory part, so no folder is created.
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        if (!Directory.Exists(filePath))
                        {
                            Directory.CreateDirectory(filePath);
                        }
                    }

                    var tempPixels = imagePixels;
                    // Only ratios below 1 are subsampled: 0.5 goes to SubsamplePixels, while 1.0
                    // or 2.0 writes the original pixels.
                    if (ratio < 1)
                    {
                        tempPixels =
                            PixelOperations.SubsamplePixels(imagePixels, ratio) as BelleRo.Utilities.Image.Pixels;
                        if (tempPixels == null)
                        {
                            // Thrown inside the try, so it ends up in the log like any other
                            // failure.
                            throw new DataException("Unable to subsample pixels properly");
                        }
                    }

                    using (var buffer = new PixelBufferNoDispose(tempPixels.Width, tempPixels.Height,
                        tempPixels.BitDepth, tempPixels.PixelData))
                    {
                        if (metadata == null)
                        {
                            // Missing metadata is replaced by an empty dictionary so the writer
                            // always gets a data object.
                            metadata = new PlaneMetadata(new Dictionary<string, object>());
                        }
                        ImageIO.WritePlanePixels(imageFile, buffer, metadata.Data);
                    }

                    // Keeps the pixel object reachable until after the write, because the buffer
                    // was given only its dimensions and pixel data.
                    GC.KeepAlive(tempPixels);

                }
            }
            catch (Exception ex)
            {
                // Message and stack trace are logged as two entries, and the method then returns
                // normally.
                LoggerHelper.Error(ex.Message, true);
                LoggerHelper.Error(ex.StackTrace, true);
            }
        }

        public static void SaveImage(BelleRo.Utilities.Image.Pixels imagePixels, string imageFile, PlaneMetadata metadata)
        {
            // Full-size save with the given metadata.
            SaveImage(imagePixels, imageFile, metadata, 1.0);
        }
    }
}
