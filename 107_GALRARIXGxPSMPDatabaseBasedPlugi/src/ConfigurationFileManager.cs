/*
 * Reads service endpoints and timer values from an XML file and exposes them as properties and two
 * base URLs. The path-taking constructor calls LoadConfigFile at once. It loads the file if it
 * exists; if that yields no root element, it builds a default document and saves it to the same
 * path. Each setting is then read from /Configurations/Configuration/<element>, with the
 * property's current value as the fallback. SaveConfigFile writes a caller-supplied document back
 * to that path and does not refresh the properties.
 */
using System;
using System.IO;
using System.Xml;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.GxPInterface;


namespace GALRARIX.GxPSMPDatabaseBasedPlugin
{
    public class ConfigurationFileManager : IConfigurationManager
    {
        /// <summary>
        /// Used by LoadConfigFile, CreateEmptyConfigFile and SaveConfigFile. It is only set by the
        /// path-taking constructor.
        /// </summary>
        private string mConfigFilePath;

        /// <summary>
        /// These host names serve as the initializer default, the reset value in
        /// ParseDocumentAndSetProperties and the attribute written by CreateEmptyConfigFile.
        /// </summary>
        private static string WebDefaultHostName  = "localhost";
        private static string DataDefaultHostName = "localhost";
        public string WebAddress { get; private set; } = WebDefaultHostName;
        private string DataAddress { get; set; } = DataDefaultHostName;
        private string WebPort { get; set; } = "8210";
        private string DataPort { get; set; } = "8211";
        private string WebType { get; set; } = "https";
        private string DataType { get; set; } = "http";

        /// <summary>
        /// The timer values are plain integers as read from the file. Their unit is not fixed by
        /// this class.
        /// </summary>
        public int StayAliveTimer { get; set; }       = 15000;
        public int ConnectionStateTime { get; set; }  = 5000;
        public int PingTime { get; set; }             = 5000;
        public int StayAliveTime { get; set; }        = 5000;
        public int AuditEntryTime { get; set; }       = 10000;
        public int DataTime { get; set; }             = 30000;
        public int GeneralTime { get; set; }          = 20000;
        public int GetAuditTime { get; set; }         = 30000;
        public bool ActivateDatabaseLogging { get; set; } = false;

        public ConfigurationFileManager(string configFilePath)
        {
            mConfigFilePath = configFilePath;
            LoadConfigFile();
        }

        /// <summary>
        /// Sets no path and loads nothing, so every property keeps its initializer value.
        /// </summary>
        public ConfigurationFileManager()
        {
        }

        public XmlDocument LoadConfigFile()
        {
            var xmlDocument = new XmlDocument();
            // A missing file leaves the document empty. A file that exists but is malformed makes
            // Load throw an XmlException, and that exception is not caught here.
            if (File.Exists(mConfigFilePath))
            {
                xmlDocument.Load(mConfigFilePath);
            }

            // An empty document, whether the file was missing or had no root element, is replaced
            // by a default one that CreateEmptyConfigFile also writes to disk.
            if (xmlDocument.DocumentElement == null)
            { 
                xmlDocument = CreateEmptyConfigFile();
            }

            // Parsing runs on the loaded or freshly created document, so the properties always
            // reflect what was just read or written.
            ParseDocumentAndSetProperties(xmlDocument);
            return xmlDocument;
        }

        private void ParseDocumentAndSetProperties(XmlDocument xmlDocument)
        { 
            // A null document resets every property to the same literals as the initializers.
            if (xmlDocument == null)
            {
                WebAddress             = WebDefaultHostName;
                WebPort                = "8210";
                DataAddress            = DataDefaultHostName;
                DataPort               = "8211";
                WebType                = "https";
                DataType               = "http";
                StayAliveTimer         = 15000;
                PingTime               = 5000;
                StayAliveTime          = 5000;
                AuditEntryTime         = 10000;
                DataTime               = 30000;
                GeneralTime            = 20000;
                ConnectionStateTime    = 5000;
                GetAuditTime           = 30000;
                ActivateDatabaseLogging = false;
            }
            else
            {
                // Each current value is passed as the fallback, so on a repeat load a missing or
                // empty element keeps the value already held rather than the initializer value.
                WebAddress             = GetSetting(xmlDocument, "IPAddressWebService", "IP", WebAddress);
                WebPort                = GetSetting(xmlDocument, "WebPortNumber", "Port", WebPort);
                DataAddress            = GetSetting(xmlDocument, "IPAddressDataService", "IP", DataAddress);
                DataPort               = GetSetting(xmlDocument, "DataPortNumber", "Port", DataPort);
                WebType                = GetSetting(xmlDocument, "ServiceWebType", "Name", WebType);
                DataType               = GetSetting(xmlDocument, "ServiceDataType", "Name", DataType);
                StayAliveTimer         = GetSetting(xmlDocument, "StayAliveTimer", "Time", StayAliveTimer);
                PingTime               = GetSetting(xmlDocument, "PingTime", "Time", PingTime);
                StayAliveTime          = GetSetting(xmlDocument, "StayAliveTime", "Time", StayAliveTime);
                AuditEntryTime         = GetSetting(xmlDocument, "AuditEntryTime", "Time", AuditEntryTime);
                DataTime               = GetSetting(xmlDocument, "DataTime", "Time", DataTime);
                GeneralTime            = GetSetting(xmlDocument, "GeneralTime", "Time", GeneralTime);
                ConnectionStateTime    = GetSetting(xmlDocument, "ConnectionStateTime", "Time", ConnectionStateTime);
                GetAuditTime           = GetSetting(xmlDocument, "GetAuditTime", "Time", GetAuditTime);
                // ActivateDatabaseLogging has no element in the default file, so on a freshly
                // created file it falls back to its current value.
                ActivateDatabaseLogging = GetSetting(xmlDocument, "ActivateDatabaseLogging", "Bool", ActivateDatabaseLogging);
            }
        }

        public string BaseWebUrl
        {
            get { return $"{WebType}://{WebAddress}:{WebPort}/api"; }
        }
        
        public string BaseDataUrl
        {
            get { return $"{DataType}://{DataAddress}:{DataPort}/api"; }
        }

        private string GetSetting(XmlDocument xmlDocument, string nodeName, string attributeName, string defaultValue)
        {
            // SelectSingleNode returns only the first matching element, so duplicate elements
            // after the first are ignored.
            XmlNode xmlNode = xmlDocument.SelectSingleNode("/Configurations/Configuration/" + nodeName);
            // The default is returned when the element is missing, the attribute is missing, or
            // the attribute value is empty.
            if (xmlNode != null && xmlNode.Attributes.GetNamedItem(attributeName) != null && !string.IsNullOrEmpty(xmlNode.Attributes.GetNamedItem(attributeName).Value))
            {
                return xmlNode.Attributes.GetNamedItem(attributeName).Value;
            }
            else
            {
                return defaultValue;
            }
        }

        private int GetSetting(XmlDocument xmlDocument, string nodeName, string attributeName, int defaultValue)
        {
            // The default goes through the string overload as text and is parsed back. For
            // example, with default 5000 and Time="abc", the string "abc" fails TryParse and 5000
            // is returned.
            string value = GetSetting(xmlDocument, nodeName, attributeName, defaultValue.ToString());
            int result;
            if (int.TryParse(value, out result))
                return result;
            return defaultValue;
        }

        private bool GetSetting(XmlDocument xmlDocument, string nodeName, string attributeName, bool defaultValue)
        {
            string value = GetSetting(xmlDocument, nodeName, attributeName, defaultValue.ToString());
            // bool.TryParse accepts "true" or "false" in any letter case, so "True" parses while
            // "1" or "yes" fails and yields the default.
            bool result = defaultValue;
            if (bool.TryParse(value, out result))
                return result;
            return defaultValue;
        }

        /// <summary>
        /// The address, port and type attributes use fixed literals, but the timer attributes use
        /// the current property values. The document is saved before it is returned, replacing any
        /// file at that path.
        /// </summary>
        public XmlDocument CreateEmptyConfigFile()
        {
            XmlDocument xmlDocument = new XmlDocument();

            XmlNode xmlNode = xmlDocument.CreateElement("Configurations");
            xmlDocument.AppendChild(xmlNode);
            XmlNode childNode = xmlDocument.CreateElement("Configuration");
            xmlNode.AppendChild(childNode);

            XmlElement webIp = xmlDocument.CreateElement("IPAddressWebService");
            webIp.SetAttribute("IP", WebDefaultHostName);
            childNode.AppendChild(webIp);
            XmlElement webPort = xmlDocument.CreateElement("WebPortNumber");
            webPort.SetAttribute("Port", "8210");
            childNode.AppendChild(webPort);

            XmlElement dataIp = xmlDocument.CreateElement("IPAddressDataService");
            dataIp.SetAttribute("IP", DataDefaultHostName);
            childNode.AppendChild(dataIp);
            XmlElement dataPort = xmlDocument.CreateElement("DataPortNumber");
            dataPort.SetAttribute("Port", "8211");
            childNode.AppendChild(dataPort);

            XmlElement webType = xmlDocument.CreateElement("ServiceWebType");
            webType.SetAttribute("Name", "https");
            childNode.AppendChild(webType);
            XmlElement dataType = xmlDocument.CreateElement("ServiceDataType");
            dataType.SetAttribute("Name", "http");
            childNode.AppendChild(dataType);

            XmlElement staleAliveTimer = xmlDocument.CreateElement("StayAliveTimer");
            staleAliveTimer.SetAttribute("Time", StayAliveTimer.ToString());
            childNode.AppendChild(staleAliveTimer);
            XmlElement pingTimer = xmlDocument.CreateElement("PingTime");
            pingTimer.SetAttribute("Time", PingTime.ToString());
            childNode.AppendChild(pingTimer);
            XmlElement stayAlive = xmlDocument.CreateElement("StayAliveTime");
            stayAlive.SetAttribute("Time", StayAliveTime.ToString());
            childNode.AppendChild(stayAlive);
            XmlElement auditEntryTime = xmlDocument.CreateElement("AuditEntryTime");
            auditEntryTime.SetAttribute("Time", AuditEntryTime.ToString());
            childNode.AppendChild(auditEntryTime);
            XmlElement dataTime = xmlDocument.CreateElement("DataTime");
            dataTime.SetAttribute("Time", DataTime.ToString());
            childNode.AppendChild(dataTime);
            XmlElement generalTime = xmlDocument.CreateElement("GeneralTime");
            generalTime.SetAttribute("Time", GeneralTime.ToString());
            childNode.AppendChild(generalTime);
            XmlElement connectionStateTime = xmlDocument.CreateElement("ConnectionStateTime");
            connectionStateTime.SetAttribute("Time", ConnectionStateTime.ToString());
            childNode.AppendChild(connectionStateTime);
            XmlElement getAuditTime = xmlDocument.CreateElement("GetAuditTime");
            getAuditTime.SetAttribute("Time", GetAuditTime.ToString());
            childNode.AppendChild(getAuditTime);

            // FileInfo gives the parent folder, which is created if absent so that Save does not
            // fail for a missing directory.
            var fileInfo = new FileInfo(mConfigFilePath);
            if(!Directory.Exists(fileInfo.DirectoryName))
                Directory.CreateDirectory(fileInfo.DirectoryName);
                
            xmlDocument.Save(mConfigFilePath);
            return xmlDocument;
        }

        /// <summary>
        /// Writes the given document as-is to the configured path. The properties are not
        /// re-parsed, so LoadConfigFile must be called again for changes to take effect.
        /// </summary>
        public void SaveConfigFile(XmlDocument configDocument)
        {
            try
            {
                configDocument.Save(mConfigFilePath);
            }
            catch (Exception e)
            {
                // The error is logged only when a logger is set. The bare throw then rethrows the
                // original exception with its stack trace intact.
                if (LoggerFactory.Logger != null) LoggerFactory.Logger.Error("Failed to Save config file " + e.Message);
                throw;
            }
        }
    }
}
