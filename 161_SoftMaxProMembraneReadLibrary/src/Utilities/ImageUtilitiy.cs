using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Media.Imaging;
using GALRARIX.ImageUtility.BitmapSources;

namespace SoftMaxPro.MembraneReadLibrary.Utilities
{
    /// <summary>
    /// Defines an extension for which we want to find the default image from
    /// </summary>
    public class FileExtension
    {
        /// <summary>
        /// Excel File
        /// </summary>
        public static readonly FileExtension Xls = new FileExtension("xlsx");

        /// <summary>
        /// Tiff File
        /// </summary>
        public static readonly FileExtension Tif = new FileExtension("tif");

        /// <summary>
        /// Instances exist only through the static fields, because the constructor is private.
        /// </summary>
        private string mName;

        
        /// <summary>
        /// The Extension without the dot.
        /// </summary>
        public string Name
        {
            get { return mName; }
        }

        private FileExtension(string name)
        {
            mName = name;
        }             
    }
    
    /// <summary>
    /// Utitlity for displaying bitmapss. Should be merged into MD.Imageutility however the resource here are different 
    /// from the resources of the MD.Image Utility 
    /// </summary>
    public static class ImageUtilitiy
    {
        private static readonly string NO_ICON = "100percent.png";

        public static bool AreBitmapsEqual(BitmapImage bitmap1, BitmapImage bitmap2)
        {
            try
            {
                var bufferedBitmap1 = bitmap1.ToIntArray();
                var bufferedBitmap2 = bitmap2.ToIntArray();

                if (bufferedBitmap1.Length != bufferedBitmap2.Length)
                {
                    return false;
                }

                for (int i = 0; i < bufferedBitmap1.Length; i++)
                {
                    // Only pixels below 1000 in the first image are compared, and they may differ
                    // by up to 500. 800 against 1250 passes, 800 against 1400 fails. Brighter
                    // pixels are never compared.
                    if (bufferedBitmap1[i] < 1000 && (Math.Abs((long)bufferedBitmap1[i] - bufferedBitmap2[i]) > 500))
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error comparing 2 Images: " + ex.Message);
            }

            // Any exception while comparing counts as not equal.
            return false;            
        }
        
        /// <summary>
        /// Gets default Bitmap (converted to Wpf via ToBitmapImage)
        /// If the Path is null or empty will just return null
        /// </summary>
        public static BitmapImage GetBitmapForIconOfPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            if (!File.Exists(path))
            {
                return null;
            }

            var uriSource = new Uri(path);
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            // OnLoad reads the whole file at EndInit, so the file is not kept open.
            // IgnoreImageCache rereads a changed file at the same path.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            bitmap.UriSource = uriSource;
            bitmap.EndInit();

            return bitmap;
        }

        /// <summary>
        ///   Gets default Bitmap (converted to Wpf via ToBitmapImage).
        ///   Needed for Icon object with a valid HICON. If it fails it will return the 100% icon.
        /// </summary>
        public static BitmapImage GetBitmapForIconOfDefaultAppForExtension(FileExtension extension)
        {
            // RelativeOrAbsolute is needed because the result is either an absolute temp path or a
            // relative pack path.
            var uriSource = new Uri(GetFullNameOfIconForSelectedFileExtensionAssociation(extension), UriKind.RelativeOrAbsolute);
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            bitmap.UriSource = uriSource;
            bitmap.EndInit();

            return bitmap;
        }

        /// <summary>
        /// Checks whether the system has a valid Icon for the supplied extension, if yes -> returns true
        /// </summary>
        public static bool HasDefaultProgramAssociation(FileExtension extension)
        {           
            // A missing association is detected only by the fallback file name appearing in the
            // URI.
            return !(GetBitmapForIconOfDefaultAppForExtension(extension).UriSource.ToString().Contains(NO_ICON));
        }

        /// <summary>
        /// Creates the requested pictures in the temporary folder if needed and returns the full path to the
        /// destination, the default will be the XLS or TIF icon if nothing compatible can be found on the system
        /// </summary>
        public static string GetFullNameOfIconForSelectedFileExtensionAssociation(FileExtension extension)
        {
            return GetFullNameOfIconForSelectedFileExtensionAssociation(extension, "/SoftMaxProApp;component/Resources/100percent.png");
        }

        /// <summary>
        /// Creates the requested pictures in the temporary folder if needed and returns the full path to the
        /// destination, the default will be the XLS or TIF icon if nothing compatible can be found on the system
        /// </summary>
        public static string GetFullNameOfIconForSelectedFileExtensionAssociation(FileExtension extension, string defaultFullName)
        {
            try
            {
                // "tif" becomes "dummy.tif" in the temp folder. A dot is added only when the name
                // has none.
                var fullName = string.Format(CultureInfo.CurrentCulture, "{0}dummy{1}{2}", Path.GetTempPath(), extension.Name.Contains(".") ? "" : ".", extension.Name);
                
                // if the file does not exist we need to create one for the shell to pick the icon
                if (!File.Exists(fullName))
                {
                    // An empty file is enough, because only the extension decides the associated
                    // icon.
                    File.Create(fullName);
                }

                var icon = Icon.ExtractAssociatedIcon(fullName);

                if (icon == null)
                {
                    return defaultFullName;
                }

                // Every extension writes to the same default.png, so each call overwrites the
                // previous icon.
                var tempFullName = string.Format(CultureInfo.CurrentCulture, "{0}default.png", Path.GetTempPath());
                SaveImage(tempFullName, icon);

                // This path is returned even when SaveImage failed and only logged.
                return tempFullName;
            }
            catch (UnauthorizedAccessException ex)
            {
                Trace.WriteLine("GetFullNameOfIconForSelectedFileExtensionAccosiation: " + ex.Message);
            }
            catch (ArgumentException ex)
            {
                Trace.WriteLine("GetFullNameOfIconForSelectedFileExtensionAccosiation: " + ex.Message);
            }
            catch (PathTooLongException ex)
            {
                Trace.WriteLine("GetFullNameOfIconForSelectedFileExtensionAccosiation: " + ex.Message);
            }
            catch (DirectoryNotFoundException ex)
            {
                Trace.WriteLine("GetFullNameOfIconForSelectedFileExtensionAccosiation: " + ex.Message);
            }
            catch (IOException ex)
            {
                Trace.WriteLine("GetFullNameOfIconForSelectedFileExtensionAccosiation: " + ex.Message);
            }
            catch (NotSupportedException ex)
            {
                Trace.WriteLine("GetFullNameOfIconForSelectedFileExtensionAccosiation: " + ex.Message);
            }

            // Only the listed exceptions fall back to the default. Any other exception propagates.
            return defaultFullName;
        }
        
        /// <summary>
        /// Extension for all imags
        /// </summary>
        public static BitmapImage ToBitmapImage(this Bitmap value)
        {
            var ms = new MemoryStream();
            value.Save(ms, ImageFormat.Png);

            var result = new BitmapImage();
            result.BeginInit();
            // Save leaves the position at the end. Without the rewind the decoder would start
            // reading there.
            ms.Seek(0, SeekOrigin.Begin);
            // The stream is not disposed because the image reads from it as its source.
            result.StreamSource = ms;
            result.EndInit();
            
            return result;
        }

        /// <summary>
        /// Gets the file extensions icon but not the one for a specific associated application.
        /// Per definition it should only be used to gain the file icon.
        /// </summary>
        public static BitmapImage GetFileExtensionDefaulBitmap(string extension)
        {
            try
            {
                var fullName = string.Format(CultureInfo.CurrentCulture, "{0}dummy{1}{2}", Path.GetTempPath(), extension.Contains(".") ? "" : ".", extension);
                
                // if the file does not exist we need to create one for the shell to pick the icon
                if (!File.Exists(fullName))
                {
                    File.Create(fullName);
                }

                var icon = Icon.ExtractAssociatedIcon(fullName);
                // Returns null when the shell gives no icon.
                return icon == null ? null : icon.ToBitmap().ToBitmapImage();
            }
            catch (UnauthorizedAccessException ex)
            {
                Trace.WriteLine("GetFullNameOfIconForSelectedFileExtensionAccosiation: " + ex.Message);
            }
            catch (ArgumentException ex)
            {
                Trace.WriteLine("GetFullNameOfIconForSelectedFileExtensionAccosiation: " + ex.Message);
            }
            catch (PathTooLongException ex)
            {
                Trace.WriteLine("GetFullNameOfIconForSelectedFileExtensionAccosiation: " + ex.Message);
            }
            catch (DirectoryNotFoundException ex)
            {
                Trace.WriteLine("GetFullNameOfIconForSelectedFileExtensionAccosiation: " + ex.Message);
            }
            catch (IOException ex)
            {
                Trace.WriteLine("GetFullNameOfIconForSelectedFileExtensionAccosiation: " + ex.Message);
            }
            catch (NotSupportedException ex)
            {
                Trace.WriteLine("GetFullNameOfIconForSelectedFileExtensionAccosiation: " + ex.Message);
            }

            return null;
        }

        private static void SaveImage(string fullName, Icon icon)
        {
            try
            {
                // GDI+ or null errors are logged, not rethrown, and leave no file written.
                icon.ToBitmap().Save(fullName, ImageFormat.Png);
            }
            catch(System.Runtime.InteropServices.ExternalException ex)
            {
                Trace.WriteLine("GetFullNameOfIconForSelectedFileExtensionAccosiation: " + ex.Message);
            }
            catch (ArgumentNullException ex)
            {
                Trace.WriteLine("GetFullNameOfIconForSelectedFileExtensionAccosiation: " + ex.Message);
            }
        }
    }
}
