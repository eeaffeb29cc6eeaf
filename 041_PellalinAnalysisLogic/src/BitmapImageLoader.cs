using System;
using System.IO;
using System.Windows.Media.Imaging;
using BelleRo.Utilities;

namespace Pellalin.Analysis.Logic
{
    /// <summary>
    /// Loads a picture file into a frozen bitmap that keeps no hold on the file.
    /// </summary>
    internal static class BitmapImageLoader
    {
        /// <exception cref="UtilitiesFailureException">Thrown when the file cannot be read as a picture.</exception>
        public static BitmapImage Load(string filePath)
        {
            try
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = new Uri(Path.GetFullPath(filePath));
                image.EndInit();
                image.Freeze();
                return image;
            }
            catch (Exception exception) when (exception is IOException || exception is NotSupportedException || exception is UnauthorizedAccessException)
            {
                throw new UtilitiesFailureException("Cannot load the picture " + filePath, exception);
            }
        }
    }
}
