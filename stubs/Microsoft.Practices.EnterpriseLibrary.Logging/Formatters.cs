// Stands in for the text formatter of the Enterprise Library logging block
// (Microsoft.Practices.EnterpriseLibrary.Logging.Formatters): a template whose {tokens} are
// replaced by the entry's values.
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Formatters
{
    public interface ILogFormatter
    {
        string Format(LogEntry log);
    }

    /// <summary>
    /// Tokens: {timestamp} (UTC), {timestamp(local)}, {timestamp(local:format)}, {timestamp(format)},
    /// {message}, {category}, {priority}, {eventid}, {severity}, {title}, {newline}, {tab}. Other
    /// text, unknown tokens too, is kept as it is.
    /// </summary>
    public class TextFormatter : ILogFormatter
    {
        /// <summary>
        /// The library's default template continues with machine, app domain, process, thread and
        /// extended-property lines; this one stops after the title.
        /// </summary>
        const string DefaultTemplate =
            "Timestamp: {timestamp}{newline}Message: {message}{newline}Category: {category}{newline}" +
            "Priority: {priority}{newline}EventId: {eventid}{newline}Severity: {severity}{newline}Title:{title}{newline}";

        static readonly Regex s_token = new Regex(@"\{(\w+)(?:\(([^)]*)\))?\}");

        readonly string _template;

        public TextFormatter()
            : this(DefaultTemplate)
        {
        }

        public TextFormatter(string template)
        {
            _template = template;
        }

        public string Format(LogEntry log)
        {
            return s_token.Replace(_template, match => FormatToken(log, match.Groups[1].Value, match.Groups[2].Value) ?? match.Value);
        }

        /// <summary>
        /// The library also fills tokens such as {machine}, {processId}, {threadName} and
        /// {dictionary(...)}; this stub leaves them as they are.
        /// </summary>
        static string FormatToken(LogEntry log, string token, string argument)
        {
            switch (token)
            {
                case "timestamp":
                    return FormatTimeStamp(log.TimeStamp, argument);
                case "message":
                    return log.Message;
                case "category":
                    return string.Join(", ", log.Categories);
                case "priority":
                    return log.Priority.ToString(CultureInfo.CurrentCulture);
                case "eventid":
                    return log.EventId.ToString(CultureInfo.CurrentCulture);
                case "severity":
                    return log.Severity.ToString();
                case "title":
                    return log.Title;
                case "newline":
                    return Environment.NewLine;
                case "tab":
                    return "\t";
                default:
                    return null;
            }
        }

        static string FormatTimeStamp(DateTime timeStamp, string argument)
        {
            const string localPrefix = "local";
            if (argument.StartsWith(localPrefix, StringComparison.Ordinal))
            {
                timeStamp = timeStamp.ToLocalTime();
                argument = argument.Substring(localPrefix.Length).TrimStart(':');
            }

            return argument.Length == 0
                       ? timeStamp.ToString(CultureInfo.CurrentCulture)
                       : timeStamp.ToString(argument, CultureInfo.CurrentCulture);
        }
    }
}
