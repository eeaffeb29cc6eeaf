using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GALRARIX.Import.FileBased.Interfaces;
using GALRARIX.Import.Interfaces;
using Properties = GALRARIX.FileImport.PlateFormat.Properties;

namespace GALRARIX.FileImport.PlateFormat
{
    /// <summary>
    /// Parser that reads SoftMax .SPP files.
    /// </summary>
    public class PlateFormatFileParser : IFileParser
    {
        private string mImportFilePath;
        /// <summary>
        /// Parsed plates collect here across calls, and the list is never cleared, so one parser
        /// instance should parse only one file.
        /// </summary>
        private readonly List<ISmpPlateImportData> _smpPlateImportedData = new List<ISmpPlateImportData>();

        /// <summary>
        /// Gets the string array of lines read from the import file.
        /// </summary>
        protected string[] mInputTextLines;

        /// <summary>
        /// Gets the index for the line currently being parsed.
        /// </summary>
        private int mCurrentLineIndex;

        /// <summary>
        /// Gets or sets a value indicating whether the plate read data block
        /// was found in the file.
        /// </summary>
        public bool PlateReadDataFound { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the block start line
        /// was found in the file.
        /// </summary>
        public bool BlockStartFound { get; set; }

        public IEnumerable<ISmpPlateImportData> ImportedPlates => _smpPlateImportedData;

        /// <inheritdoc />
        public IEnumerable<IImportData> ParseFile(string importFilePath)
        {
            // get all lines from input file and store in array
            mInputTextLines = GetInputTextLines(importFilePath);
            // parse the input file data
            ParseImportText();
            // A file that has a block start but no "Plate:" section with data gives no plates.
            // That is reported as an error rather than returned as an empty result.
            if (!ImportedPlates.Any())
                throw new ImportException(Properties.Resources.ImportTextDoesNotMatchPlateSettings);

            // This is a deferred projection, so a new wrapper object is built each time the result
            // is enumerated.
            return ImportedPlates.Select(importedPlateData => new PlateFormatImportedData(importedPlateData));
        }
        
        /// <summary>
        /// Reads split input text to capture as much information as possible from the file.
        /// </summary>
        protected void ParseImportText()
        {
            // Check that at least 3 lines have been read
            if (mInputTextLines.Length < 3)
                throw new ImportException(Properties.Resources.ImportTextContainsUnsupportedExportFormats);

            // Look for the start of the first block
            BlockStartFound = false;
            // Lines are checked with StartsWith ignoring case, so any line beginning "##BLOCK"
            // counts as a block start, including one with a suffix.
            mCurrentLineIndex = LookForBlockStartMarker(mInputTextLines, 0);

            // This search stops at the end of the lines when no block start is found. The flag,
            // not the index, shows whether it was found.
            if(!BlockStartFound)
                throw new ImportException(Properties.Resources.MissingStartOrEndOfBlock);

            // move on to first line of block data
            mCurrentLineIndex++;

            // make sure we haven't reached the end of the data
            if (mCurrentLineIndex >= mInputTextLines.Length)
                throw new ImportException(Properties.Resources.ImportTextDoesNotMatchPlateSettings);

            // Loop through the blocks until we hit the end of the data
            while (mCurrentLineIndex < mInputTextLines.Length)
            {
                // The flag is reset before each search. If no further "Plate:" line is found, the
                // index reaches the end and the loop stops.
                PlateReadDataFound = false;
                mCurrentLineIndex = LookForPlateReadDataBlock(mInputTextLines, mCurrentLineIndex);
                if (PlateReadDataFound)
                    ParsePlateReadDataBlock();
            }
        }

        /// <summary>
        /// Parses the plate read data block.
        /// </summary>
        private void ParsePlateReadDataBlock()
        {
            // mImportFilePath must already be set by GetInputTextLines, since each plate records
            // the path it came from.
            var smpPlateImporter = new SmpPlateImporter(mImportFilePath, mInputTextLines);
            // The importer returns the index of the line after the plate it read, which moves the
            // outer loop forward. If it returned the same index, the loop would never end.
            mCurrentLineIndex = smpPlateImporter.ParsePlateDataFromSmpPlateFormat(mCurrentLineIndex);
            
            // Ensure the file we are reading is raw data from the get go
            ValidateImportedData(smpPlateImporter); 
            // A plate is added only after it passes validation. The first plate that fails stops
            // the whole import with an exception.
            _smpPlateImportedData.Add(smpPlateImporter);
        }

        /// <summary>
        /// Opens the specified file and creates a list of all the lines in the file.  This
        /// becomes the source of lines that are next parsed into blocks - scans and assays.
        /// </summary>
        /// <param name="importFilePath">Path to the import file</param>
        /// <returns>The string array of all lines in the import file.</returns>
        private string[] GetInputTextLines(string importFilePath)
        {
            mImportFilePath = importFilePath;
            try
            {
                var textReader = File.OpenText(mImportFilePath);
                var NonTrimmedTextInput = textReader.ReadToEnd();
                textReader.Close();
                // Trailing whitespace is trimmed first so blank lines at the end do not become
                // empty entries. All three newline styles are split on, so files from any platform
                // split the same way.
                return NonTrimmedTextInput
                    .TrimEnd()
                    .Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
            }
            catch (Exception exception)
            {
                // Any error while reading, such as a missing file or denied access, is turned into
                // an ImportException that keeps only the message.
                throw new ImportException(exception.Message);
            }
        }

        /// <summary>
        /// Parse input text to look for the block start markers indicating a new block.
        /// </summary>
        /// <param name="dataLines">the string list of all lines in the import file</param>
        /// <param name="currentLine">the index of the line to start looking for the block start and end</param>
        /// <returns>The index of the next line to be parsed.</returns>
        private int LookForBlockStartMarker(IList<string> dataLines, int currentLine)
        {
            var lineIndex = currentLine;
            while (lineIndex < dataLines.Count)
            {
                if (dataLines[lineIndex].StartsWith("##BLOCK", StringComparison.OrdinalIgnoreCase))
                {
                    BlockStartFound = true;
                    break;
                }
                lineIndex++;
            }

            return lineIndex;
        }

        /// <summary>
        /// Parse input text to look for the plate read data block start marker indicating a new block.
        /// </summary>
        /// <param name="dataLines">the string list of all lines in the import file</param>
        /// <param name="currentLine">the index of the line to start looking for the block start and end</param>
        /// <returns>The index of the next line to be parsed.</returns>
        private int LookForPlateReadDataBlock(IList<string> dataLines, int currentLine)
        {
            var lineIndex = currentLine;
            while (lineIndex < dataLines.Count)
            {
                // The plate section header is matched by its "Plate:" prefix, ignoring case.
                if (dataLines[lineIndex].StartsWith("Plate:", StringComparison.OrdinalIgnoreCase))
                {
                    PlateReadDataFound = true;
                    break;
                }
                lineIndex++;
            }

            return lineIndex;
        }

        /// <summary>
        /// Validates that the imported data is raw data and that the read type is supported.
        /// </summary>
        /// <param name="smpPlateImporter">a .spp plate format file importer</param>
        private void ValidateImportedData(SmpPlateImporter smpPlateImporter)
        {
            // Only raw data is accepted, compared without regard to case. Reduced exports are
            // rejected.
            if (!smpPlateImporter.DataTypeString.Equals("Raw", StringComparison.OrdinalIgnoreCase))
                throw new ImportException(Properties.Resources.ImportTextOnlyContainsReduced);

            var readType = ReadType.Unknown;
            // try parsing the read type raise exception if it fails
            if(!Enum.TryParse(smpPlateImporter.ReadTypeString, true, out readType))
                throw new ImportException(Properties.Resources.ImportTextContainsUnsupportedReadTypes);

            // Each read type has its own limit check: the available points must not exceed the
            // count in the plate settings.
            switch (readType)
            {
                case ReadType.Endpoint:
                case ReadType.Kinetic:
                    if (smpPlateImporter.AvailableTimePoints > smpPlateImporter.KineticTimePoints)
                        throw new ImportException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.MoreDataPointsThanKineticSettings, smpPlateImporter.AvailableTimePoints, smpPlateImporter.KineticTimePoints));
                    break;
                case ReadType.Spectrum:
                    if (smpPlateImporter.AvailableSpectralPoints > smpPlateImporter.NumberOfWavelengths)
                        throw new ImportException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.MoreDataPointsThanSpectralSettings, smpPlateImporter.AvailableSpectralPoints, smpPlateImporter.NumberOfWavelengths));
                    break;
                case ReadType.WellScan:
                    if (smpPlateImporter.AvailableWellPoints > smpPlateImporter.WellScanPoints)
                        throw new ImportException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.MoreDataPointsThanWellScanSettings, smpPlateImporter.AvailableWellPoints, smpPlateImporter.WellScanPoints));
                    break;
                // Read type names that parse but are not handled above, such as Unknown, are
                // rejected here.
                default:
                    throw new ImportException(Properties.Resources.ImportTextContainsUnsupportedReadTypes);
            }

            // The time point limit is checked for every read type, so spectrum and well scan
            // plates are also rejected when they hold more time points than the kinetic settings
            // allow.
            if (smpPlateImporter.AvailableTimePoints > smpPlateImporter.KineticTimePoints)
                throw new ImportException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.MoreDataPointsThanKineticSettings, smpPlateImporter.AvailableTimePoints, smpPlateImporter.KineticTimePoints));
        }

    }
}
