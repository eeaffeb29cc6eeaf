/*
 * Parses delimited text files into 256-entry color lookup tables and keeps them, together with the
 * built-in Rainbow table, in one process-wide instance created on the first Generate call. Loaded
 * tables are keyed by lower-cased file path, so loading the same file again, whether by folder or
 * singly, keeps the first successful parse. FromFolder walks a directory, while FromFile reads one
 * file row by row. Rows are skipped until one with three or four fields fixes the column count,
 * where four means a leading index column, and the file must yield exactly 256 colors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Microsoft.VisualBasic.FileIO;

namespace GALRARIX.ImageUtility.LookupTables
{
    internal class LookupTables : ILookupTables
    {
        private IList<ILookupTable> _predefinedLookUp;
        private IDictionary<string, ILookupTable> _loadedLookups;
        /// <summary>
        /// Shared by every caller of Generate, so tables loaded by one caller are seen by all.
        /// </summary>
        private static LookupTables s_lookupTables;

        internal static ILookupTables Generate()
        {
            if (s_lookupTables != null)
            {
                return s_lookupTables;
            }

            var lookupTables = new LookupTables();
            // Collections are created before the instance is stored, so no caller receives one
            // with null fields.
            lookupTables._Initialize();
            s_lookupTables = lookupTables;
            return s_lookupTables;
        }

        private void _Initialize()
        {
            _predefinedLookUp = new List<ILookupTable> { RainbowLookupTable.Generate() };
            _loadedLookups = new Dictionary<string, ILookupTable>();
        }

        public IEnumerable<ILookupTable> GetLookupTables()
        {
            // A new list is returned, so callers can't change the stored tables through it. The
            // predefined Rainbow table always comes first.
            var lookupTables = _predefinedLookUp.ToList();
            lookupTables.AddRange(_loadedLookups.Values);
            return lookupTables;
        }

        /// <summary>
        /// Failures in single files are logged and skipped inside FromFolder, and a missing folder
        /// adds nothing.
        /// </summary>
        public void LoadFolder(string fileFolder, string extention, string delimiter, System.IO.SearchOption searchOption)
        {
            var lookupTables = FromFolder(fileFolder, extention, delimiter, searchOption);
            foreach (var lut in lookupTables)
            {
                ILookupTable foundLut;
                // Lower-casing makes paths that differ only in letter case count as one file.
                var lutPath = lut.FileLocation.ToLower();
                if (!_loadedLookups.TryGetValue(lutPath, out foundLut))
                {
                    _loadedLookups.Add(lutPath, lut);
                }
            }
        }

        /// <summary>
        /// Returns at once if the path is already loaded. A missing file, a wrong color count or
        /// any other exception is swallowed, and a null result from FromFile is not stored either.
        /// </summary>
        public void LoadFile(string filePath, string delimiter)
        {
            ILookupTable lut;
            var lutPath = filePath.ToLower();
            if (_loadedLookups.TryGetValue(lutPath, out lut))
            {
                return;
            }

            try
            {
                lut = FromFile(filePath, delimiter);
                if (lut != null)
                {
                    _loadedLookups.Add(lutPath, lut);
                }
            }
            catch (Exception)
            {
            }
        }

        private IEnumerable<ILookupTable> FromFolder(string fileFolder, string extention, string delimiter, System.IO.SearchOption searchOption)
        {
            var directory = new DirectoryInfo(fileFolder);
            var lookupTables = new List<ILookupTable>();

            // A missing folder is logged when a logger is configured and yields an empty list
            // instead of an exception.
            if (!directory.Exists)
            {
                if (GALRARIX.CommonComponents.Logging.LoggerFactory.Logger != null)
                    GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Error("Loading luts: directory " + directory + " does not exist");
                return lookupTables;
            }

            // With a three-character extension such as .lut, the Windows file search behind
            // GetFiles also matches longer extensions that start with it, such as .lutx.
            foreach (var file in directory.GetFiles("*" + extention, searchOption))
            {
                try
                {
                    var custom = FromFile(file.FullName, delimiter);
                    if (custom != null)
                    {
                        lookupTables.Add(custom);
                    }
                }
                catch (Exception ex)
                {
                    // One bad file doesn't stop the rest; its exception is logged only when a
                    // logger exists.
                    if (GALRARIX.CommonComponents.Logging.LoggerFactory.Logger != null)
                        GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Error("Loading luts: thrown exception: " + ex);
                }
            }

            return lookupTables;
        }

        private ILookupTable FromFile(string filePath, string delimiter)
        {
            if (!File.Exists(filePath))
            {
                // Throwing here means callers handle a missing file through the same catch as a
                // parse failure.
                throw new FileNotFoundException("File " + filePath + " not found.");
            }

            // The base file name becomes the table's Name, which is what GetLookupTable matches
            // against.
            var name = Path.GetFileNameWithoutExtension(filePath);
            var colors = new List<IRgbColor>();
            var index = new List<byte>();
            var columnLength = 0;
            var offsetValue = 0;
            // Stays false through leading header rows; once true, the column count is locked for
            // the rest of the file.
            var parseReady = false;

            using (var reader = File.OpenText(filePath))
            {
                var parser = new TextFieldParser(reader);
                parser.SetDelimiters(delimiter);
                while (!parser.EndOfData)
                {
                    string[] rowData = parser.ReadFields();
                    if (rowData == null)
                    {
                        // A null row is ignored before the first data row but rejects the whole
                        // file after it.
                        if (!parseReady) continue;
                        return null;
                    }

                    if (!parseReady)
                    {
                        // For example, a header reading Index,Red,Green,Blue has four fields, so
                        // it too sets the width to 4. byte.Parse then fails on its text and the
                        // row is dropped, while a one-field title row is simply skipped.
                        if (rowData.Count() == 3 || rowData.Count() == 4)
                        {
                            parseReady = true;
                            columnLength = rowData.Count();
                            offsetValue = rowData.Count() == 4 ? 1 : 0;
                        }
                        else
                        {
                            continue;
                        }
                    }

                    // Once the width is fixed, a row with a different field count makes the file
                    // return null rather than throw.
                    if(rowData.Count() != columnLength)
                    {
                        return null;
                    }

                    try
                    {
                        // With four columns the color starts one field later. Colors still go into
                        // the list in row order, whatever the index says.
                        if (offsetValue == 1)
                        {
                            index.Add(byte.Parse(rowData[0]));
                        }
                        // A field that isn't a whole number from 0 to 255 throws, for example
                        // FormatException for abc or OverflowException for 256, and the catches
                        // below drop just that row.
                        var red = byte.Parse(rowData[0+offsetValue]);
                        var green = byte.Parse(rowData[1+offsetValue]);
                        var blue = byte.Parse(rowData[2+offsetValue]);
                        var color = RgbColor.Generate(red, green, blue);
                        colors.Add(color);
                    }
                    catch (FormatException)
                    {
                    }
                    catch (OverflowException)
                    {
                    }
                }
            }

            // For example, 255 good rows plus one row containing 300 end at 255 colors and throw
            // here. FromFolder logs that exception and LoadFile swallows it.
            if (colors.Count != 256)
            {
                throw new LookupParsingException();
            }

            // File tables always get an empty description.
            return CustomLookUpTable.Generate(colors, name, string.Empty, filePath);
            
        }
    }
}
