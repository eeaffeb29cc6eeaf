/*
 * Deletes data files from plate folders by file extension. For cell or image data, it also removes
 * the folder once nothing is left in it. Each public entry point returns quietly when the folder
 * does not exist. Files are searched only at the top level of the folder, because
 * Directory.GetFiles is called without a recursive search option.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Pellalin.Analysis.Logic
{
    internal static class CleanFolder
    {
        /// <summary>
        /// Extensions removed by CleanPlateDataFolder. That method keeps the folder itself even
        /// when it ends up empty.
        /// </summary>
        private static readonly string[] s_dataFileExtensions = { ".mexp", ".dataset", ".db" };
        private static readonly string[] s_cellDataFileExtensions = { ".db" };
        private static readonly string[] s_imageDataFileExtensions = { ".tif" };

        internal static void CleanPlateDataFolder(string path)
        {
            if (!Directory.Exists(path))
            {
                return;
            }
            foreach (var ext in s_dataFileExtensions)
            {
                _DeleteFiles(path, ext);
            }
        }

        internal static void CleanPlateCellData(string path)
        {
            _CleanDataFolder(path, s_cellDataFileExtensions);
        }

        internal static void CleanPlateImageData(string path)
        {
            _CleanDataFolder(path, s_imageDataFileExtensions);
        }

        private static void _CleanDataFolder(string path, IEnumerable<string> extensions)
        {
            if (!Directory.Exists(path))
            {
                return;
            }
            foreach (var ext in extensions)
            {
                _DeleteFiles(path, ext);
            }

            // Only an empty folder is removed. Directory.Delete without the recursive flag throws
            // on a non-empty directory, so a subfolder or a file with any other extension keeps
            // the folder in place.
            if (_IsDirectoryEmpty(path))
            {
                Directory.Delete(path);
            }
            
        }

        private static bool _IsDirectoryEmpty(string path)
        {
            return !Directory.EnumerateFileSystemEntries(path).Any();
        }

        internal static void DeleteFolder(string path)
        {
            if (!Directory.Exists(path))
            {
                return;
            }
            // This is a non-recursive delete, so it throws an IOException if the folder still
            // holds any entry.
            Directory.Delete(path);
        }

        private static void _DeleteFiles(string path, string ext)
        {
            // The pattern is "*" plus the extension, for example "*.db". Directory.GetFiles
            // applies its three-letter extension rule, so "*.tif" also matches names ending in
            // ".tiff".
            var files = Directory.GetFiles(path, "*" + ext);
            foreach (var file in files)
            {
                File.Delete(file);
            }
        }
    }
}
