using SoftMaxPro.Constants;
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml.Serialization;

namespace SoftMaxPro.Utilities
{
    /// <summary>
    /// This implementation of ISettingsPersistence is based on a protected serializable config file.
    /// </summary>
    public class SettingsPersistence : ISettingsPersistence
    {
        /// <summary>
        /// Name of the configuration file inside the program data folder.
        /// </summary>
        private string configFileName = "SoftMaxProExe.config";

        /// <summary>
        /// We will want to keep the XML Serializer around  so we don't have to deal with creating it 
        /// and disposing it.
        /// http://msdn.microsoft.com/en-us/library/r28c45tt.aspx
        /// </summary>
        private XmlSerializer xmlSerializer = new XmlSerializer(typeof(SerializableSmpConfiguration));

        /// <summary>
        /// Cache of the "current" settings, so that the file is only deserialized
        /// once and only serialized when changes are made.
        /// </summary>
        private SerializableSmpConfiguration mCurrentConfiguration = null;

        /// <summary>
        /// Serialize the given SerializableSmpConfiguration to the configuration file.
        /// </summary>
        /// <param name="serializableConfiguration">The object holding the settings to be persisted.</param>
        /// <returns></returns>
        public bool SerializeConfiguration(SerializableSmpConfiguration serializableConfiguration)
        {
            // The path is read outside the try. Errors from creating the folder or setting its
            // access rules are not caught here and reach the caller.
            var configFilePath = this.ConfigFile;

            try
            {
                // FileMode.Create truncates an existing file before the new content is written.
                using (var fs = new FileStream(configFilePath, FileMode.Create, FileAccess.ReadWrite))
                {
                    // The cache changes only after Serialize returns, so a failed write keeps the
                    // previous cached instance.
                    this.xmlSerializer.Serialize(fs, serializableConfiguration);
                    // Update the local cache
                    this.mCurrentConfiguration = serializableConfiguration;
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Access denied and serializer failures come back as false. Other IO exceptions
                // propagate.
                return false;
            }
            catch (InvalidOperationException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deserializes data from the config file and returns in the given SerializableSmpConfiguration object.
        /// </summary>
        /// <param name="deserializedConfiguration">The object holding the settings that where retrieved from the persistence file.</param>
        /// <returns></returns>
        public bool DeserializeConfiguration(out SerializableSmpConfiguration deserializedConfiguration)
        {
            deserializedConfiguration = null;
            string configFilePath = this.ConfigFile;
            // After the first load or save, the cached instance is returned and the file is not
            // read again. Callers get the same object, so a change they make is in the cache
            // before it is saved.
            if(null != mCurrentConfiguration)
            {
                deserializedConfiguration = mCurrentConfiguration;
                return true;
            }
            if (File.Exists(configFilePath))
            {
                using (var fs = File.OpenRead(configFilePath))
                {
                    try
                    {
                        deserializedConfiguration = this.xmlSerializer.Deserialize(fs) as SerializableSmpConfiguration;
                        this.mCurrentConfiguration = deserializedConfiguration;
                    }
                    catch (InvalidOperationException)
                    {
                        // Malformed XML gives false. Errors from OpenRead itself are not caught.
                        return false;
                    }
                }

                return true;
            }

            // A missing file gives false with a null out value.
            return false;
        }

        /// <summary>
        /// The file name and path of the application configuration file.
        /// </summary>
        public string ConfigFile
        {
            get
            {
                // The path is built on every access, so SetConfigFileName affects later reads and
                // writes. Each access may also create the folder.
                return Path.Combine(GetProgramDataFolder(), this.configFileName);
            }
        }

        /// <summary>
        /// The cached configuration is kept, so DeserializeConfiguration keeps returning what was
        /// loaded or saved before the rename.
        /// </summary>
        public void SetConfigFileName(string value)
        {
            configFileName = value;
        }

        /// <summary>
        /// Used to retrieve the folder name under the program data for SOFTMAXPRO.
        /// </summary>
        public static string GetProgramDataFolder()
        {            
            string programDataFolderPath = SMPConstants.GetSmpApplicationDataFolder();
            //See if the directory exists, if it doesn't create it.
            if (!Directory.Exists(programDataFolderPath))
            {
                // Access rules are added only when the folder is created here. An existing folder
                // keeps its permissions.
                DirectoryInfo directoryInfo = Directory.CreateDirectory(programDataFolderPath);
                // WorldSid is the Everyone group. Full control is inherited by subfolders and
                // files, so every account on the machine can write the config.
                SecurityIdentifier securityIdentifier = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                if (securityIdentifier != null)
                {
                    //Get a DirectorySecurity object that represents the current security settings.
                    DirectorySecurity directorySecurityInfo = directoryInfo.GetAccessControl();

                    // Add the FileSystemAccessRule to the security settings. 
                    directorySecurityInfo.AddAccessRule(new FileSystemAccessRule(securityIdentifier,
                    FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None, AccessControlType.Allow));

                    directoryInfo.SetAccessControl(directorySecurityInfo);
                }
            }
            return programDataFolderPath;
        }
    }
}
