/*
 * Classifies a log line by prefix: "[S" is a send, "[R" is a receive, and anything else is an
 * intermediate line that keeps its full text. Send and receive lines also get a timestamp and text
 * taken from around the first ']'.
 */
using System;
using System.Globalization;


namespace Apex.Remoting.Utilities
{
    public class LogLine
    {
        public LogLine(string lineFromLogFile)
        {
            if (lineFromLogFile.StartsWith("[S"))
            {
                this.type = LogLineTypes.SendLine;
            }
            else if (lineFromLogFile.StartsWith("[R"))
            {
                this.type = LogLineTypes.ReceiveLine;
            }
            else
            {
                this.type = LogLineTypes.IntermediateLine;
            }

            if (this.type != LogLineTypes.IntermediateLine)
            {
                ParseTimeStamp(lineFromLogFile);
                ParseText(lineFromLogFile);
            }
            else
            {
                this.text = lineFromLogFile;
            }
        }

        private void ParseText(string lineFromLogFile)
        {
            // Example: in "[Rx] OK" the ']' is at index 3, so the text starts at index 5 and is
            // "OK", skipping one separator.
            int pos = lineFromLogFile.IndexOf(']');
            if(pos  == -1)
            {
                text = lineFromLogFile;
                return;
            }

            // A line that ends right at ']' gets empty text, because pos + 2 is then past
            // the end.
            text = lineFromLogFile.Substring(Math.Min(pos + 2, lineFromLogFile.Length));
        }

        private LogLineTypes type;
        private DateTime timeStamp;
        private string text;

        private void ParseTimeStamp(string lineFromLogFile)
        {
            int pos = lineFromLogFile.IndexOf(']');
            if(pos == -1)
            {
                return;
            }

            // The timestamp is read between the prefix and ']' using de-AT culture. An empty or
            // non-date span makes DateTime.Parse throw FormatException out of the constructor.
            // Without a ']' the timestamp stays default(DateTime).
            string s = lineFromLogFile.Substring(2, pos - 2);

            IFormatProvider culture = new CultureInfo("de-AT");
            this.timeStamp = DateTime.Parse(s, culture);
        }


        public LogLineTypes LineType
        {
            get { return type; }
        }

        public DateTime TimeStamp
        {
            get { return timeStamp; }
        }

        public string Text
        {
            get { return text; }
        }
    }
}
