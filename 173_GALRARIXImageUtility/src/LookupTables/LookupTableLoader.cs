/*
 * Loads lookup tables once, when the class is first used, from a Luts folder beside the entry
 * assembly and serves them by name. The static constructor runs the shared loader over that folder
 * and keeps its result, which always includes the built-in Rainbow table plus any files that
 * parsed. Name lookups ignore case, and LutNames lists the names sorted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace GALRARIX.ImageUtility.LookupTables
{
    public static class LookupTableLoader
    {
        private static IEnumerable<ILookupTable> _lutTables;
        /// <summary>
        /// Only a name: GetLookupTable returns null for it unless a file whose base name is Grays
        /// loaded.
        /// </summary>
        public static readonly string DefaultLut;

        static LookupTableLoader()
        {
            DefaultLut = "Grays";
            LoadLuts();
        }

        public static List<string> LutNames
        {
            // Rebuilt and sorted on every read; duplicate names from different files both appear.
            get { return _lutTables.Select(x => x.Name).OrderBy(it => it).ToList(); }
        }

        /// <summary>
        /// Returns null when no table matches. If two files share a base name, whichever comes
        /// first in the collection wins.
        /// </summary>
        public static ILookupTable GetLookupTable(string lutName)
        {
            return _lutTables.FirstOrDefault(it => String.Equals(it.Name, lutName, StringComparison.CurrentCultureIgnoreCase));
        }

        private static void LoadLuts()
        {
            //Assembly.GetEntryAssembly returns only an executable assembly
            //  for web applications it returns null.
            //Hence we cannot use the Assembly.GetEntryAssembly().Location
            var assembly = Assembly.GetEntryAssembly();

            // GetDirectoryName strips the last segment. For the fixed fallback that segment is
            // Luts itself, so combining Luts below gives the same folder back. For the assembly it
            // strips the file name, giving the executable's folder plus Luts.
            var directoryName = Path.GetDirectoryName((assembly == null) 
            ? @"\Projects\ThunderdomePlatform\Thunderdome\Source\Output\bin\Release\Luts"
            : assembly.Location);

            var lutFileDirectory = Path.Combine(directoryName, @"Luts");

            var lookupTables = LookupTablesFactory.Generate();
            // The .lut files are scanned twice, once tab-delimited and once comma-delimited. With
            // the wrong delimiter every row has one field, the file parses no colors and is logged
            // and skipped, so the other pass can load it. Path keys keep only the first success.
            lookupTables.LoadFolder(lutFileDirectory, ".lut", "\t", SearchOption.AllDirectories);
            lookupTables.LoadFolder(lutFileDirectory, ".lut", ",", SearchOption.AllDirectories);
            lookupTables.LoadFolder(lutFileDirectory, ".txt", "\t", SearchOption.AllDirectories);
            lookupTables.LoadFolder(lutFileDirectory, ".csv", ",", SearchOption.AllDirectories);
            _lutTables = lookupTables.GetLookupTables();
        }
    }
}
