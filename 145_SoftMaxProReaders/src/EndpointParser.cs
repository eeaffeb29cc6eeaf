using SoftMaxPro.ReaderInterface;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Logic to parse Common Endpoint data and maintains state to perform the appropriate parsing
    /// </summary>
    public abstract class EndpointParser
    {
        /// <summary>
        /// Checksum object that holds the result of the Checksum
        /// </summary>
        protected ChecksumResult mChecksumResult;

        /// <summary>
        /// Raw collected data before any parsing has taken place
        /// </summary>
        protected readonly string mRawData;

        /// <summary>
        /// Parsed data - With extra info ie., time, temperature..
        /// </summary>
        protected Collection<WavelengthData> mMappedData;

        /// <summary>
        /// Temporary Dataset to hold intermediate values - without extra info
        /// </summary>
        protected Collection<WavelengthData> mUnmappedParsedData;

        /// <summary>
        /// Temporary variable holding the line that was read previously
        /// </summary>
        protected int mLastReadLine;

        /// <summary>
        /// String array of all the lines read
        /// </summary>
        protected readonly string[] mLines;

        /// <summary>
        /// Data for the TimeStamp
        /// </summary>
        protected double mReadStartTick;

        /// <summary>
        /// Data for the Temperature
        /// </summary>
        protected float mReadTemperature;

        /// <summary>
        /// Get ReadStartTick parsed from the output
        /// </summary>
        public double ReadStartTick
        {
            get
            {
                return mReadStartTick;
            }
        }

        /// <summary>
        /// Get ReadTemperature parsed from the output
        /// </summary>
        public float ReadTemperature
        {
            get
            {
                return mReadTemperature;
            }
        }

        public EndpointParser(string dataSet)
        {
            mRawData = dataSet;
            // Outer whitespace is trimmed before splitting on '\n', so a trailing newline adds no
            // empty last line. A "\r\n" line ending leaves '\r' on each line, which the parsers
            // trim away.
            mLines = mRawData.Trim().Split('\n');
        }

        /// <summary>
        /// Get Checksum
        /// </summary>
        public ChecksumResult Checksum { get { return mChecksumResult; } }

        /// <summary>
        /// Get Parsed data
        /// </summary>
        public Collection<WavelengthData> ParsedData { get { return mMappedData; } }

        /// <summary>
        /// Check if a line starts with 'L:'
        /// </summary>
        protected static bool LineStartsWithLAndColon(string lineData)
        {
            // Leading whitespace is ignored, so "  L: 405" counts as a result line.
            return lineData.Trim().StartsWith("L:", StringComparison.CurrentCulture);
        }

        /// <summary>
        /// Get the line that starts with L: and has all its read result tokens
        /// </summary>
        /// <param name="line">string that contains the result of a read-line</param>
        protected static string[] GetAllTokensAfterColon(string line)
        {
            if (!string.IsNullOrEmpty(line))
            {
                var tokens = line.Trim().Split(':');
                if (tokens.Count() > 1)
                {
                    // Only the text between the first and second colon is used; spaces and tabs
                    // both separate tokens, and empty tokens are dropped.
                    return tokens[1].Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                }
            }
            // Null means the line is empty or has no colon, which callers must tell apart from an
            // empty token array.
            return null;
        }

        /// <summary>
        /// Check if it is an integer
        /// </summary>
        protected static bool IsInt(string value)
        {
            int dummyOutput;
            var isInteger = int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out dummyOutput);
            return isInteger;
        }

        /// <summary>
        /// Get the line that starts with L: and has the wavelength number
        /// </summary>
        protected static string GetWavelengthNumber(string line)
        {
            string wavelength = null;

            var tokens = GetAllTokensAfterColon(line);

            // For "L: 405 0.1 0.2" this returns "405".
            if (tokens != null && tokens.Count() >= 1)
            {
                wavelength = tokens[0].Trim();
            }
            return wavelength;
        }


        /// <summary>
        /// Parsing the Tick-Temperature-Name data
        /// </summary>
        protected void ParseTickTemperatureName()
        {
            // Line index 2 holds the tick, a tab, and then the temperature.
            var tickTempNameData = GetLine(2);
            if (!String.IsNullOrEmpty(tickTempNameData))
            {
                var tokens = tickTempNameData.Split('\t');

                float tempValue;
                // The start tick is taken only while it is still 0, so once it is set, later calls
                // keep the first tick.
                if (mReadStartTick == 0 && tokens.Length != 0 &&
                    float.TryParse(tokens[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out tempValue))
                {
                    mReadStartTick = tempValue;
                }

                // If the temperature does not parse, the previous value is left unchanged.
                if (tokens.Length > 1
                  && float.TryParse(tokens[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out tempValue))
                {
                    mReadTemperature = tempValue;
                }
            }
        }

        /// <summary>
        /// Gets a specific line from the read-data
        /// </summary>
        protected string GetLine(int lineIndex)
        {
            // An index past the end gives an empty string instead of throwing.
            if (mLines.Length > lineIndex)
            {
                return mLines[lineIndex];
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the next line of read-data
        /// </summary>
        protected bool GetNextLine(out string nextLine)
        {
            // This moves the cursor forward, so lines are read one after another from
            // mLastReadLine, which starts at 0.
            if (mLines.Count() > mLastReadLine)
            {
                nextLine = mLines[mLastReadLine++];
                return true;
            }
            nextLine = string.Empty;
            return false;
        }
    }
}
