/*
 * Loads, creates or saves the configuration as an XmlDocument and exposes read-only web addresses,
 * timing integers and a database-logging switch. A caller with no file yet can start from
 * CreateEmptyConfigFile and pass the result to SaveConfigFile.
 */
using System.Xml;

namespace GALRARIX.GxPInterface
{
    public interface IConfigurationManager
    {
        XmlDocument LoadConfigFile();
        XmlDocument CreateEmptyConfigFile();
        void SaveConfigFile(XmlDocument configDocument);
        string WebAddress { get; }
        string BaseWebUrl { get; }
        string BaseDataUrl { get; }
        int StayAliveTimer { get; }
        int ConnectionStateTime { get; }
        int PingTime { get; }
        int StayAliveTime { get; }
        int AuditEntryTime { get; }
        int DataTime { get; }
        int GeneralTime { get; }
        int GetAuditTime { get; }
        bool ActivateDatabaseLogging { get; }
    }
}
