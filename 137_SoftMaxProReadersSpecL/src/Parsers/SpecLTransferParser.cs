/*
 * Turns the text reply of a SpecL PR (TransferRaw) command into SpecLTransferDataset objects.
 * ParseTransferResponse splits the reply into lines, checks for an OK header, and hands each line
 * that begins with a digit to ParseTransferDataset. That method reads whitespace-separated fields
 * by position, parses the signal values and flags saturation. Then, depending on the read mode and
 * read type in the builder's Settings, it sets a wave index, a kinetic time point index or a
 * dual-read P flag, and in portrait orientation it remaps row and column indexes. Settings and
 * kinetic read counts both come from the SpecLCommandBuilder given to the constructor, so that
 * builder must describe the read being parsed.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using SoftMaxPro.Logger;
using SoftMaxPro.ReadersSpecLSettings;
using SoftMaxPro.ReadersSpecLSettings.Interface;

namespace SoftMaxPro.ReadersSpecL.Parsers
{
    /// <summary>
    /// Parses SpecL firmware PR (TransferRaw) response
    /// </summary>
    public class SpecLTransferParser
    {
        /// <summary>
        /// Set at construction; when it is Portrait, ParseTransferDataset remaps each dataset's row
        /// and column indexes.
        /// </summary>
        private DrawerOrientation _mReadPlateOrientation;
        /// <summary>
        /// Source of the reader settings and of the read counts used for kinetic indexing; the
        /// parser keeps no settings of its own.
        /// </summary>
        private readonly SpecLCommandBuilder _mBuilder;

        /// <summary>
        /// Gets the Reader Settings
        /// </summary>
        private SpectraMaxLSettings Settings
        {
            get
            {
                return _mBuilder.Settings;
            }
        }

        /// <summary>
        /// Gets the hardware info
        /// </summary>
        private SpecLHardwareInfo HardwareInfo
        {
            get
            {
                return _mBuilder.HardwareInfo;
            }
        }

        /// <summary>
        /// SpecL Transfer Parser Constructor
        /// </summary>
        /// <param name="builder">A instance of SpecLCommandBuilder</param>
        /// <param name="plateOrientation">An instance of DrawerOrientation</param>
        public SpecLTransferParser(SpecLCommandBuilder builder, DrawerOrientation plateOrientation)
        {
            _mBuilder = builder;
            _mReadPlateOrientation = plateOrientation;
        }

        /// <summary>
        /// Parse the transfer response. The response is only the dataset
        /// </summary>
        /// <param name="response">The PR (TransferRaw) Response</param>
        /// <returns>A collection of SpecLTransferDataset</returns>
        public Collection<SpecLTransferDataset> ParseTransferResponse(string response)
        {
            // Both CR and LF split lines and empty entries are removed, so CRLF, LF and blank
            // lines all give the same list.
            char[] lineSeparator = { '\n', '\r' };
            string[] lines = response.Split(lineSeparator, StringSplitOptions.RemoveEmptyEntries);
            // The reply needs an OK header, matched in any case, plus at least one more line;
            // otherwise null is returned rather than an empty collection.
            if (lines.Length < 2 || !lines[0].StartsWith("OK", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            bool success = true;
            Collection<SpecLTransferDataset> dataCollection = new Collection<SpecLTransferDataset>();
            for (int ind = 1; ind < lines.Length; ind++)
            {
                string oneLine = lines[ind];

                if (LineStartsWithInteger(oneLine))
                {
                    SpecLTransferDataset data;
                    // A failed parse ends the reply only when it is not caused by saturation; a
                    // saturated dataset is still added with IsSaturated set.
                    if (!ParseTransferDataset(oneLine, out data))
                    {
                        // Saturated values are not a huge problem. We can accept and it is often used for calibration red.
                        if (data == null || !data.IsSaturated)
                        {
                            success = false;
                            break;
                        }
                    }

                    dataCollection.Add(data);
                }
                else if (oneLine.StartsWith(">", StringComparison.InvariantCulture))
                {
                    // '>' marks the end of the data block, so any lines after it are ignored.
                    break;
                }
            }

            // One bad line discards every dataset already collected and the caller gets null.
            if (!success)
                return null;

            return dataCollection;
        }

        /// <summary>
        /// Parse the transfer dataset
        /// </summary>
        /// <param name="oneLine">single spectral long form data in string format </param>
        /// <param name="dataset">SpecL Transfer Dataset</param>
        /// <param name="parseRawOnly">Only parse the analog sig and digital signal</param>
        /// <returns>true if parsing of the dataset succeeds</returns>
        public bool ParseTransferDataset(string oneLine, out SpecLTransferDataset dataset, bool parseRawOnly = false)
        {
            // Fields by position: 0 action, 1 row, 2 column, 3 detector, 4 read number, 6 analog,
            // 7 digital, 8 reference, 9 optional time read; field 5 is not read. Fewer than nine
            // fields throw, and the catch turns that into false with a null dataset.
            string[] parts = oneLine.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            int value;
            bool parseSat;

            try
            {
                dataset = new SpecLTransferDataset();
                dataset.ActionNumber = SpecLModelParser.StringToInteger(parts[0]);
                dataset.Row = SpecLModelParser.StringToInteger(parts[1]);
                dataset.Column = SpecLModelParser.StringToInteger(parts[2]);
                dataset.Detector = parts[3];
                dataset.ReadNumber = SpecLModelParser.StringToInteger(parts[4]);
                dataset.HasTag = "PL".IndexOf(parts[6].Substring(0, 1), StringComparison.InvariantCultureIgnoreCase) > -1;

                dataset.WaveNumber = 1; // always starts with index 1
                if (parts.Length > 9 && int.TryParse(parts[9], NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                {
                    dataset.TimeRead = value;
                }

                // A tag is present when the analog field starts with P or L in either case; e.g.
                // "P1234" gives tag "P" and analog "1234". The digital field's first character is
                // then dropped too, whatever it is.
                dataset.Tag = dataset.HasTag ? parts[6].Substring(0, 1) : string.Empty;

                string analog = dataset.HasTag ? parts[6].Substring(1) : parts[6];
                string digital = dataset.HasTag ? parts[7].Substring(1) : parts[7];

                // Parsing stops at the first saturated value, so later signals stay unset. A value
                // that is neither an integer nor contains SAT leaves its signal unset without
                // flagging saturation, and parsing continues.
                if (ParseIntegerValue(analog, out value, out parseSat))
                    dataset.AnalogSig = value;

                if (!parseSat && ParseIntegerValue(digital, out value, out parseSat))
                    dataset.DigitalSig = value;

                if (!parseSat && ParseIntegerValue(parts[8], out value, out parseSat))
                    dataset.ReferenceSig = value;

                dataset.IsSaturated = parseSat;
                // With parseRawOnly the index calculations and portrait remap are skipped and the
                // result only reports whether no signal was saturated.
                if (parseRawOnly)
                    return !parseSat;

                if (Settings.ReadModeSpecL == ReadModeSpecL.Absorbance)
                {
                    dataset.WaveIndex = CalculatePothosWaveIndex(dataset.Detector);
                }

                // Kinetic and dual reads get a running time point index, endpoint reads get the
                // P-read flag, and other read types get neither.
                switch (Settings.ReadTypeSpecL)
                {
                    case ReadTypeSpecL.Kinetic:
                    case ReadTypeSpecL.DualRead:
                        dataset.TimePointIndex = CalculatePothosKineticIndex(dataset.ActionNumber, dataset.ReadNumber);
                        break;
                    case ReadTypeSpecL.Endpoint:
                        dataset.IsReadPValue = IsDualReadPRead(dataset.ActionNumber, dataset.Detector);
                        break;
                }

                // Any non-portrait orientation returns true here, whatever parseSat holds.
                if (_mReadPlateOrientation != DrawerOrientation.Portrait)
                    return true;

                int rowIndex, colIndex;
                AdjustPortraitWellRowColumnIndex(dataset.RowIndex, dataset.ColumnIndex, out rowIndex, out colIndex);
                dataset.RowIndex = rowIndex;
                dataset.ColumnIndex = colIndex;

                return !parseSat;
            }
            catch (Exception e)
            {
                dataset = null;
                SmpLogger.Trace(TraceEventId.SpecLReaderUtility, e.Message,e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Uses int.TryParse with the current culture. On failure value is -1, and isSat is true
        /// only if the text contains SAT in any case.
        /// </summary>
        private static bool ParseIntegerValue(string intString, out int value, out bool isSat)
        {
            isSat = false;
            int val;
            if (int.TryParse(intString, out val))
            {
                value = val;
                return true;
            }
            if (intString.IndexOf("SAT", StringComparison.OrdinalIgnoreCase) > -1)
            {
                isSat = true;
            }
            value = -1;
            return false;
        }

        private static bool LineStartsWithInteger(string inString)
        {
            // Only the first character is tested, so a line starting with '-' or a space is not
            // data; lines are never empty here because the split removed empty entries.
            return IsInt(inString.Substring(0, 1));
        }

        private static bool IsInt(string value)
        {
            int val;
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out val);
        }

        private void AdjustPortraitWellRowColumnIndex(int rowIndex, int colIndex, out int wellRowIndex, out int wellColIndex)
        {
            // plate reader offset
            wellRowIndex = colIndex;
            // Rows become columns and columns are counted back from the last plate column; e.g.
            // with 12 columns, row 0 column 5 maps to row 5 column 11.
            wellColIndex = Settings.PlateNumberOfColumns - 1 - rowIndex;
        }

        private int CalculatePothosWaveIndex(string detectorId)
        {
            var result = 0;

            if (Settings.ReadModeSpecL != ReadModeSpecL.Absorbance)
                return result;

            // LUMIB, LUMID and LUMIF give wave index 1; every other detector, and any
            // non-absorbance mode, gives 0.
            if (detectorId.Equals("LUMIB", StringComparison.OrdinalIgnoreCase) ||
                detectorId.Equals("LUMID", StringComparison.OrdinalIgnoreCase) ||
                detectorId.Equals("LUMIF", StringComparison.OrdinalIgnoreCase))
            {
                result = 1;
            }
            return result;
        }

        private int CalculatePothosKineticIndex(int actionNo, int readNumber)
        {
            // Reads before this action plus the 1-based read number minus one gives a 0-based
            // index; e.g. 10 earlier reads and read 3 give 12.
            return _mBuilder.GetNumberOfReadsBeforeAction(actionNo) + readNumber - 1;
        }

        private bool IsDualReadPRead(int actionNo, string detectorId)
        {
            bool firstIsP;

            if (Settings.ReadModeSpecL == ReadModeSpecL.Luminescence)
            {
                // In luminescence only one action is P: action 2 when a shake comes first,
                // otherwise action 1.
                firstIsP = Settings.AutomixSettings.ShakeBeforeRead ? actionNo == 2 : actionNo == 1;
            }
            else
            {
                // Starts at action 1 and moves one later for a shake before read and one more for
                // a pre-inject with selected P injector wells; both together give 3.
                int firstP = 1;
                if (Settings.AutomixSettings.ShakeBeforeRead)
                    firstP++;
                // the first column is reserved for background read for prefill
                if (Settings.DoPreInject && Settings.InjectionSettings.PInjectorMap.SelectedRowColumns.Count > 0)
                    firstP++;
                bool isLum = detectorId.Equals("LUMIA", StringComparison.OrdinalIgnoreCase) ||
                             detectorId.Equals("LUMIC", StringComparison.OrdinalIgnoreCase) ||
                             detectorId.Equals("LUMIE", StringComparison.OrdinalIgnoreCase);
                // On the first P action only detectors other than LUMIA, LUMIC and LUMIE count as
                // P; later actions are never P and earlier ones always are.
                if (actionNo == firstP && !isLum)
                    firstIsP = true;
                else if (actionNo >= firstP)
                    firstIsP = false;
                else
                    firstIsP = true;
            }

            return firstIsP;
        }
    }
}
