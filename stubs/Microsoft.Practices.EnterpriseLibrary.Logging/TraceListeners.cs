// Stands in for the trace listeners of the Enterprise Library logging block
// (Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners): the rolling flat file, the base
// of listeners a program adds through configuration, and the expansion of environment variables
// in file names.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;

namespace Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners
{
    public enum RollFileExistsBehavior
    {
        /// <summary>
        /// An archive file of the same name is replaced.
        /// </summary>
        Overwrite
    }

    public enum RollInterval
    {
        /// <summary>
        /// The file rolls by size only.
        /// </summary>
        None
    }

    public static class EnvironmentHelper
    {
        public static string ReplaceEnvironmentVariables(string fileName)
        {
            return Environment.ExpandEnvironmentVariables(fileName);
        }
    }

    /// <summary>
    /// Appends each entry, formatted and framed by the header and footer lines, to a file. Before
    /// an entry is written to a file of rollSizeKB or more, the file is moved aside to
    /// "name.timestamp.ext" (timestamp in timeStampPattern) and a new one is started.
    /// </summary>
    public class RollingFlatFileTraceListener : TraceListener
    {
        readonly string _fileName;
        readonly string _header;
        readonly string _footer;
        readonly ILogFormatter _formatter;
        readonly long _rollSizeInBytes;
        readonly string _timeStampPattern;
        readonly object _lock = new object();

        public RollingFlatFileTraceListener(string fileName, string header, string footer, ILogFormatter formatter,
                                            int rollSizeKB, string timeStampPattern,
                                            RollFileExistsBehavior rollFileExistsBehavior, RollInterval rollInterval)
        {
            // A relative name is taken from the application's folder, as the block does.
            _fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                                     EnvironmentHelper.ReplaceEnvironmentVariables(fileName));
            Directory.CreateDirectory(Path.GetDirectoryName(_fileName));
            _header = header;
            _footer = footer;
            _formatter = formatter;
            _rollSizeInBytes = rollSizeKB * 1024L;
            _timeStampPattern = timeStampPattern;
        }

        public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data)
        {
            var entry = data as LogEntry;
            string text = entry != null && _formatter != null ? _formatter.Format(entry) : data.ToString();
            lock (_lock)
            {
                RollIfDue();
                if (_header.Length > 0)
                {
                    WriteLine(_header);
                }
                WriteLine(text);
                if (_footer.Length > 0)
                {
                    WriteLine(_footer);
                }
            }
        }

        public override void Write(string message)
        {
            lock (_lock)
            {
                File.AppendAllText(_fileName, message);
            }
        }

        public override void WriteLine(string message)
        {
            Write(message + Environment.NewLine);
        }

        void RollIfDue()
        {
            var file = new FileInfo(_fileName);
            if (_rollSizeInBytes <= 0 || !file.Exists || file.Length < _rollSizeInBytes)
            {
                return;
            }

            string archiveName = Path.Combine(file.DirectoryName,
                                              Path.GetFileNameWithoutExtension(_fileName) + "." +
                                              DateTime.Now.ToString(_timeStampPattern, CultureInfo.InvariantCulture) +
                                              file.Extension);
            File.Delete(archiveName);
            File.Move(_fileName, archiveName);
        }
    }

    /// <summary>
    /// Base of a listener named in the logging configuration; the block hands it the configured
    /// formatter.
    /// </summary>
    public abstract class CustomTraceListener : TraceListener
    {
        public ILogFormatter Formatter { get; set; }
    }
}
