using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SoftMaxPro.Readers.ReaderUI
{
    /// <summary>
    /// Compares the calibration protocol's results with the NVRAM values of the instrument and
    /// writes the corrections back. Only items the protocol marks "Out of Specification" with a
    /// usable value are written: grating offsets are added to the stored value (rounded to whole
    /// units) and the PMT coefficient multiplies it (rounded to 3 places). Bottom-read items are
    /// written only when the reader supports bottom reads.
    /// </summary>
    public class NvramUpdateViewModel : InstrumentViewModelBase
    {
        private const string constOutOfSpecification = "Out of Specification";

        /// <summary>
        /// Protocol result key, protocol value key, label in the NVRAM dump, write token, bottom
        /// item, and whether the protocol value is a factor (else an offset).
        /// </summary>
        private static readonly Tuple<string, string, string, string, bool, bool>[] Items =
        {
            Tuple.Create("ExAcc", "ExGrateVal", "ex mcal z", "exmcalz", false, false),
            Tuple.Create("EmAcc", "EmGrateVal", "em mcal z", "emmcalz", false, false),
            Tuple.Create("PMTResult", "PMTCoeff", "pmt sens", "pmtsens", false, true),
            Tuple.Create("ExAccBot", "ExGrateValBot", "ex mcal z bot", "bexmcalz", true, false),
            Tuple.Create("EmAccBot", "EmGrateValBot", "em mcal z bot", "bemmcalz", true, false)
        };

        private readonly MaxlineModel mReader;

        /// <summary>
        /// Write token with its bottom flag and the corrected value.
        /// </summary>
        private readonly List<Tuple<string, bool, double>> mCorrections = new List<Tuple<string, bool, double>>();

        public NvramUpdateViewModel(MaxlineModel reader, Dictionary<string, string> parameters)
            : base(reader)
        {
            mReader = reader;
            string revision;
            IsCorrectProtocolVersion = parameters.TryGetValue("Rev", out revision) && revision.Trim() == "B";

            var outOfSpecification = Items.Where(item => IsOutOfSpecification(parameters, item.Item1) && !double.IsNaN(GetDouble(parameters, item.Item2))).ToList();
            if (outOfSpecification.Count == 0)
            {
                return;
            }

            var command = mReader.GetNvramCommand();
            // The dump ends with a blank line.
            command.NumberOfTerminatingCharacters = 2;
            var dump = mReader.SendCommandToReader(command).Response as string;

            foreach (var item in outOfSpecification)
            {
                double stored = ParseNvramValue(dump, item.Item3);
                if (double.IsNaN(stored))
                {
                    continue;
                }
                double protocolValue = GetDouble(parameters, item.Item2);
                double corrected = item.Item6 ? Math.Round(protocolValue * stored, 3) : Math.Round(protocolValue + stored, 0);
                mCorrections.Add(Tuple.Create(item.Item4, item.Item5, corrected));
            }
        }

        public bool IsCorrectProtocolVersion { get; set; }

        public bool IsBottomReadSupported { get; set; }

        /// <summary>
        /// Sends one NVRAM command per correction, e.g. "!NVRAM pmtsens 0.867".
        /// </summary>
        public void UpdateNvram()
        {
            foreach (var correction in mCorrections.Where(correction => !correction.Item2 || IsBottomReadSupported))
            {
                var command = mReader.GetNvramCommand();
                command.CommandString += string.Format(CultureInfo.InvariantCulture, " {0} {1}", correction.Item1, correction.Item3);
                mReader.SendCommandToReader(command);
            }
        }

        private static bool IsOutOfSpecification(Dictionary<string, string> parameters, string key)
        {
            string result;
            return parameters.TryGetValue(key, out result) && result.Trim().Equals(constOutOfSpecification, StringComparison.OrdinalIgnoreCase);
        }

        private static double GetDouble(Dictionary<string, string> parameters, string key)
        {
            string text;
            double value;
            return parameters.TryGetValue(key, out text) && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : double.NaN;
        }

        /// <summary>
        /// The value after the first '=' that follows the label, up to the line end or a tab:
        /// "em mcal z = 42\r\n" gives 42. NaN when it is missing.
        /// </summary>
        private static double ParseNvramValue(string dump, string label)
        {
            int labelIndex = string.IsNullOrEmpty(dump) ? -1 : dump.IndexOf(label, StringComparison.Ordinal);
            int equalIndex = labelIndex < 0 ? -1 : dump.IndexOf('=', labelIndex + label.Length);
            if (equalIndex < 0)
            {
                return double.NaN;
            }
            int endIndex = dump.IndexOfAny(new[] { '\r', '\n', '\t' }, equalIndex);
            string text = endIndex < 0 ? dump.Substring(equalIndex + 1) : dump.Substring(equalIndex + 1, endIndex - equalIndex - 1);
            double value;
            return double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : double.NaN;
        }
    }
}
