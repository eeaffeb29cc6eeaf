/*
 * Exports a plate's membrane TIFF to a file the caller chooses, applying inversion and a lookup
 * table from the display options. Convert drives the work: CreateTempImage either writes a 16-bit
 * TIFF straight to the target or renders a temporary BMP. LoadSourceImage reads that BMP back, and
 * SaveTargetImage re-encodes it in the format given by the target's extension. Convert's finally
 * block removes the temporary file through DeleteImage. Failures while deleting, loading or saving
 * are logged with the path and rethrown.
 */
using GALRARIX.CommonComponents.Logging;
using GALRARIX.ImageUtility.BitmapSources;
using SoftMaxPro.MembraneReadLibrary;
using SoftMaxPro.MembraneReadLibrary.DisplayOptions;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using WrapSystemImage = System.Windows.Media.Imaging.BitmapSource;

namespace SoftMaxPro.MembraneImageControlPlugIn.Operations
{
    public class TifConverter : ITifConverter
    {
        internal static ITifConverter Generate()
        {
            return new TifConverter();
        }

        private TifConverter()
        {
        }

        public void Convert(string newImageFullPath, SoftMaxPro.ReaderInterface.IPlateInfo plateInfo, IMembraneImageDisplayOptions displayOptions)
        {
            // Starts empty so the finally block can always call DeleteImage, which returns at once
            // for an empty path.
            string tempImage = string.Empty;

            try
            {
                // Create New Image
                tempImage = CreateTempImage(newImageFullPath, plateInfo, displayOptions);
                // An empty result means the source TIFF could not be loaded, or the 16-bit TIFF
                // was already written to the target, so nothing is left to copy.
                if (string.IsNullOrEmpty(tempImage))
                {
                    return;
                }


                // Copy Image
                SaveTargetImage(newImageFullPath, LoadSourceImage(tempImage), GetImageFormatFromExtension(newImageFullPath));
            }
            finally
            {
                // Clean up for when there is an exception
                // or there is nothing to clean up in the case of return
                DeleteImage(tempImage);
            }
        }

        /// <summary>
        /// An empty path or a file that does not exist returns without error, so this can be called
        /// whether or not a file was ever created.
        /// </summary>
        public void DeleteImage(string fullImagePath)
        {
            if (string.IsNullOrEmpty(fullImagePath) || !File.Exists(fullImagePath))
            {
                return;
            }

            // Each of the listed File.Delete exceptions is logged with the path and then rethrown,
            // so callers still get the original exception.
            try
            {
                File.Delete(fullImagePath);
            }
            catch (UnauthorizedAccessException ex)
            {
                LoggerFactory.Logger.Error("TifConverter::DeleteTempImage::TempImage: " + fullImagePath, ex);
                throw;
            }
            catch (ArgumentException ex)
            {
                LoggerFactory.Logger.Error("TifConverter::DeleteTempImage::TempImage: " + fullImagePath, ex);
                throw;
            }
            catch (PathTooLongException ex)
            {
                LoggerFactory.Logger.Error("TifConverter::DeleteTempImage::TempImage: " + fullImagePath, ex);
                throw;
            }
            catch (DirectoryNotFoundException ex)
            {
                LoggerFactory.Logger.Error("TifConverter::DeleteTempImage::TempImage: " + fullImagePath, ex);
                throw;
            }
            catch (IOException ex)
            {
                LoggerFactory.Logger.Error("TifConverter::DeleteTempImage::TempImage: " + fullImagePath, ex);
                throw;
            }
            catch (NotSupportedException ex)
            {
                LoggerFactory.Logger.Error("TifConverter::DeleteTempImage::TempImage: " + fullImagePath, ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the path of a temporary BMP holding the processed image, or an empty string when
        /// loading fails or the target was written directly.
        /// </summary>
        private string CreateTempImage(string targetImageFullPath, SoftMaxPro.ReaderInterface.IPlateInfo plateInfo, IMembraneImageDisplayOptions displayOptions)
        {
            WrapSystemImage tiffImage = BitmapSourceHelper.LoadTiffImage(MembraneDataFolderUtility.GetImagePathAndPrepareFolder(plateInfo));
            if (tiffImage == null)
            {
                return string.Empty;
            }

            IBitmapSourceOperations operations = BitmapSourceOperationsFactory.Create(tiffImage, displayOptions.Invert);
            operations.ApplyLookupTable(displayOptions.LookupTable);

            // Path.GetTempFileName creates an empty file on disk at once, which is why the
            // direct-TIFF branch has to delete it.
            FileInfo tmpFile = new FileInfo(Path.GetTempFileName());

            // Only a processed image still in Gray16 with a .tif or .tiff target takes this
            // branch, and it saves the unprocessed tiffImage uncompressed. A .png target, for
            // example, is rendered to BMP first.
            if ((operations.GetBitmapSource().Format == System.Windows.Media.PixelFormats.Gray16) && (GetImageFormatFromExtension(targetImageFullPath) == ImageFormat.Tiff))
            {
                // If the image requested is tif, save as 16 bit tif
                // Else save it out as color image of the type specified by the user
                BitmapSourceHelper.SaveAsTiffUncompressed(tiffImage, targetImageFullPath);
                DeleteImage(tmpFile.FullName);
                return string.Empty; // nothing left for the caller to copy or delete
            }
            else
            {
                BitmapSourceHelper.SaveAsBMP(operations.GetBitmapSource(), tmpFile.FullName);
            }

            return tmpFile.FullName;
        }

        /// <summary>
        /// Matches the extension without regard to case; an unknown or missing extension, such as
        /// "out.dat", falls back to Bmp.
        /// </summary>
        private ImageFormat GetImageFormatFromExtension(string path)
        {
            FileInfo fileInfo = new FileInfo(path);
            switch (fileInfo.Extension.ToLower())
            {
                case ".emf":
                    return ImageFormat.Emf;
                case ".gif":
                    return ImageFormat.Gif;
                case ".ico":
                    return ImageFormat.Icon;
                case ".jpg":
                case ".jpeg":
                    return ImageFormat.Jpeg;
                case ".png":
                    return ImageFormat.Png;
                case ".tif":
                case ".tiff":
                    return ImageFormat.Tiff;
                case ".wmf":
                    return ImageFormat.Wmf;
                default:
                    return ImageFormat.Bmp;
            }
        }

        /// <summary>
        /// The bitmap passed in is disposed in the finally block whether or not the save succeeds.
        /// </summary>
        private void SaveTargetImage(string path, Bitmap bitmap, ImageFormat imageFormat)
        {
            if (bitmap == null)
            {
                return;
            }

            try
            {
                // Cloning to 32bpp ARGB gives the encoder one fixed pixel format, whatever format
                // the loaded BMP has.
                Bitmap tmpImage = bitmap.Clone(new Rectangle(0, 0, bitmap.Width, bitmap.Height), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                tmpImage.Save(path, imageFormat);
                tmpImage.Dispose();
            }
            catch (ArgumentNullException ex)
            {
                LoggerFactory.Logger.Error("TifConverter::SaveTargetImage::TargetPath: " + path, ex);
                throw;
            }
            catch (ExternalException ex)
            {
                LoggerFactory.Logger.Error("TifConverter::SaveTargetImage::TargetPath: " + path, ex);
                throw;
            }
            finally
            {
                // Always dispose
                bitmap.Dispose();
            }
        }

        /// <summary>
        /// Only FileNotFoundException is logged here; any other exception propagates without
        /// logging.
        /// </summary>
        private Bitmap LoadSourceImage(string sourceFile)
        {
            try
            {
                return new Bitmap(sourceFile);
            }
            catch (FileNotFoundException ex)
            {
                LoggerFactory.Logger.Error("TifConverter::LoadSourceImage::SourceFile: " + sourceFile, ex);
                throw;
            }
        }
    }

    /// <summary>
    /// Public way to get a converter, because TifConverter's constructor is private and its own
    /// Generate is internal.
    /// </summary>
    public class TifConverterFactory
    {
        public static ITifConverter Generate()
        {
            return TifConverter.Generate();
        }
    }
}
