// Stands in for the configuration data of the Enterprise Library logging block
// (Microsoft.Practices.EnterpriseLibrary.Logging.Configuration). The section is looked up under
// "loggingConfiguration"; its content (listeners, formatters, category sources) is not read by this
// stand-in: this program ships no logging configuration and builds its writer in code.
using System.Collections.Generic;
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Configuration
{
    public class LoggingSettings : ConfigurationSection
    {
        public const string SectionName = "loggingConfiguration";

        public LoggingSettings()
        {
            TraceListeners = new List<TraceListenerData>();
        }

        /// <summary>
        /// Null when the source has no logging section.
        /// </summary>
        public static LoggingSettings GetLoggingSettings(IConfigurationSource configurationSource)
        {
            return configurationSource.GetSection(SectionName) as LoggingSettings;
        }

        public IList<TraceListenerData> TraceListeners { get; private set; }
    }

    public class TraceListenerData : ConfigurationElement
    {
    }

    public class FlatFileTraceListenerData : TraceListenerData
    {
        public string FileName { get; set; }
    }

    public class RollingFlatFileTraceListenerData : TraceListenerData
    {
        public string FileName { get; set; }
    }

    public class CustomTraceListenerData : TraceListenerData
    {
    }
}
