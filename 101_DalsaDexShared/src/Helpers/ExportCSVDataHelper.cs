using System.Collections.Generic;
using System.Linq;

namespace DalsaDex.Shared.Helpers
{
    public static class ExportCSVDataHelper
    {
        // Retuns Http headers that for
        // 1. Content-Disposition
        public static Dictionary<string, string> GetHeaders(string filename)
        {
            // The filename is inserted unquoted, so names with spaces or semicolons reach the
            // header as-is.
            var headers = new Dictionary<string, string>
            {
                {
                    "Content-Disposition", "attachment; filename=" + filename
                }
            };
            return headers;
        }

        // 1.	The data for each cell will be surrounded by quotes e.g. “Header 1″,”Header 2″. This is very handy if you are exporting text and do not want it to break over in to the next cell Excel cell for example sometimes if you have line returns in the text it can. Note, to allow quotes to print in the text they must be written as two double quotes “”
        // 2.	Each cell will be comma delimited
        // 3.	Each line will be split out with a cariage return and new line. This allows the data to break out in to a new line each time the carriage return is processed
        public static string GetCsvFormatRow(IEnumerable<string> stringRowData)
        {
            // A null element throws in Replace, so callers must pass empty strings instead of
            // null.
            IEnumerable<string> values = stringRowData.Select(GetCsvFormatString);
            // Rows end with Environment.NewLine, which is CRLF on Windows.
            return string.Join(",", values) + System.Environment.NewLine;
        }

        public static string GetCsvFormatString(string rawString)
        {
            // Doubling inner quotes keeps commas and line breaks inside one cell: a"b becomes
            // "a""b".
            return $"\"{rawString.Replace("\"", "\"\"")}\"";
        }
    }
}
