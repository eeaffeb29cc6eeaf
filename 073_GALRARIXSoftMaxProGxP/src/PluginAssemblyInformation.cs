using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GALRARIX.GxPInterface;
using GALRARIX.SoftMaxProGxP.Properties;
using GALRARIX.SoftMaxProGxPInterface;

namespace GALRARIX.SoftMaxProGxP
{
    /// <summary>
    /// Behavior class for assembly information.
    /// </summary>
    public class PluginAssemblyInformation : IPluginAssemblyInformation
    {
        #region Members
        /// <summary>
        /// BAse name of the plugin to be loaded.
        /// </summary>
        private string mBaseName;
        /// <summary>
        /// Plugin name and its absolute path.
        /// </summary>
        private string mNameAndLocation;
        /// <summary>
        /// Interface version of the plugin loaded.
        /// </summary>
        private string mInterfaceVersion;
        /// <summary>
        /// Version of the plugin loaded.
        /// </summary>
        private string mAssemblyVersion;
        /// <summary>
        /// Flag indicates whether plugin is loaded or not.
        /// </summary>
        private bool mLoaded;
        /// <summary>
        /// Error message, if any.
        /// </summary>
        private string mError;

        /// <summary>
        /// Plugin assembly.
        /// </summary>
        private readonly Assembly mAssembly;
        /// <summary>
        /// GxP interface instance.
        /// </summary>
        private IGxPInterface mGxPInterface;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="directoryPath">Directory path.</param>
        /// <param name="type">Type of plugin.</param>
        /// <param name="interfacePath">Path of the interface.</param>
        /// <param name="interfaceType">Type of the interface.</param>
        /// <param name="gxpInterface">GxP interface instance.</param>
        public PluginAssemblyInformation(string directoryPath, string type, string interfacePath, string interfaceType, IGxPInterface gxpInterface)
        {
            try
            {
                mGxPInterface = gxpInterface;
                // LoadFrom loads the assembly into this process, and it stays loaded even when the
                // expected type is not found.
                mAssembly = Assembly.LoadFrom(directoryPath);
                // The match is on the full type name as ToString returns it, with namespace, and
                // is case-sensitive.
                var types = mAssembly.GetTypes().Where(item => item.ToString() == type);

                if (types.Count() > 0)
                {
                    // When several types match, each Process call overwrites the fields, so the
                    // last match decides the result.
                    foreach (Type loadedType in types)
                    {
                        Process(loadedType);
                    }
                }
                else
                {
                    mBaseName = type;
                    mLoaded = false;
                    mNameAndLocation = mAssembly.Location;
                    mAssemblyVersion = mAssembly.GetName().Version.ToString();
                    mError = Resources.Not_Found;
                }
                // Runs after the plugin result is set, so an interface error replaces the plugin's
                // error text even when the plugin loaded.
                var version = GetInterfaceVersion(interfacePath, interfaceType);
                mInterfaceVersion = version;
                
            }
            // Fix for PMD-7829 (In .NET 4.6.1 a ReflectionTypeLoadException has been derived from TypeLoadException)
            // We need to have the property LoaderExceptions in the exception output to catch all errors while loading
            catch (ReflectionTypeLoadException ge)
            {
                StringBuilder sb = new StringBuilder();
                foreach (Exception exSub in ge.LoaderExceptions)
                {
                    sb.AppendLine(exSub.Message);
                    if (exSub is FileNotFoundException)
                    {
                        FileNotFoundException exFileNotFound = exSub as FileNotFoundException;
                        // The fusion log tells which binding attempt failed, so it is added after
                        // the message when it is present.
                        if (!string.IsNullOrEmpty(exFileNotFound.FusionLog))
                        {
                            sb.AppendLine(exFileNotFound.FusionLog);
                        }
                    }
                    sb.AppendLine();
                }
                mBaseName = type;
                mLoaded = false;
                // On failure the location is the requested path, not the assembly location, and
                // the assembly and interface versions stay null.
                mNameAndLocation = directoryPath;
                mError = ge.Message + " " + sb.ToString();
            }
            catch (Exception ex)
            {
                mBaseName = type;
                mLoaded = false;
                mNameAndLocation = directoryPath;
                mError = ex.Message;
            }
        }

        /// <summary>
        /// Gets the interface version.
        /// </summary>
        /// <param name="interfacePath">Path of the interface.</param>
        /// <param name="interfaceType">Type of the interface.</param>
        /// <returns>Interface Version.</returns>
        private string GetInterfaceVersion(string interfacePath, string interfaceType)
        {
            string version = string.Empty;


            try
            {
                Assembly interfaceAssembly = Assembly.LoadFrom(interfacePath);
                var types = interfaceAssembly.GetTypes().Where(interfaceItem => interfaceItem.ToString() == interfaceType);

                // The version is read before the type check, so it is returned even when the
                // interface type is missing.
                version = interfaceAssembly.GetName().Version.ToString();

                if (types.Count() == 0)
                {
                    // This overwrites mError, including an empty error set by a successful Process
                    // call.
                    mError = Resources.InterfaceNotFound;
                }
            }
            catch (Exception)
            {

                mError = Resources.InterfaceNotFound;
            }
            // Returns an empty string when the interface assembly could not be loaded.
            return version;
        }

        #endregion

        #region IPluginAssemblyInformation
        /// <summary>
        /// Gets the plugin to be loaded.
        /// </summary>
        public string BaseName
        {
            get
            {
                return mBaseName;
            }
        }
        /// <summary>
        /// Gets the relative nameplus path.
        /// </summary>
        public string NameAndLocation
        {
            get
            {
                return mNameAndLocation;
            }
        }
        /// <summary>
        /// Gets the Plugin Interface version.
        /// </summary>
        public string InterfaceVersion
        {
            get
            {
                return mInterfaceVersion;
            }
        }
        /// <summary>
        /// Gets the Assembly version loaded.
        /// </summary>
        public string AssemblyVersion
        {
            get
            {
                return mAssemblyVersion;
            }
        }
        /// <summary>
        /// Gets flag to indicate whether plugin is loaded or not.
        /// </summary>
        public bool Loaded
        {
            get
            {
                return mLoaded;
            }
        }
        /// <summary>
        /// Gets Error string.
        /// </summary>
        public string Error
        {
            get
            {
                return mError;
            }
        }
        /// <summary>
        /// Gets or sets an Web Uri value indicating Web Server.
        /// </summary>
        public string WebBaseUri { get; set; }
        /// <summary>
        /// Gets or sets an Uri value indicating DataBase Server.
        /// </summary>
        public string DataBaseUri { get; set; }
        /// <summary>
        /// Gets or sets an Integer value indicating Stay Alive Timer interval in milli sec.
        /// </summary>
        public int StayAliveTimer { get; set; }
        /// <summary>
        /// Gets or sets Web Server response time in seconds.
        /// </summary>
        public int ConnectionStateTime { get; set; }
        /// <summary>
        /// Gets or sets DataBase Server response time in seconds.
        /// </summary>
        public int PingTime { get; set; }
        /// <summary>
        /// Gets or sets Stay Alive Time interval in milli sec.
        /// </summary>
        public int StayAliveTime { get; set; }
        /// <summary>
        /// Gets or sets Audit Entry response time in seconds.
        /// </summary>
        public int AuditEntryTime { get; set; }
        /// <summary>
        /// Gets or sets Data read/write response time in seconds.
        /// </summary>
        public int DataTime { get; set; }
        /// <summary>
        /// Gets or sets Genera response time in seconds.
        /// </summary>
        public int GeneralTime { get; set; }
        /// <summary>
        /// Gets or sets GetAudit time out.
        /// </summary>
        public int GetAuditTime { get; set; }
        /// <summary>
        /// Gets or sets a value for checking Activation Log Database Enabling.
        /// </summary>        
        public bool ActivateDatabaseLogging { get; set; }
        #endregion

        #region Helpers

        /// <summary>
        /// Check whether the Plugin selected is Public and not abstract and Sets the Plugin Asssembly Members.
        /// </summary>
        /// <param name="t">
        /// different types of Plguin.
        /// </param>
        private void Process(Type t)
        {
            // Only public, concrete classes count as loaded; an interface or abstract type with
            // the right name is reported as not found.
            if (t.IsClass && t.IsPublic && !t.IsAbstract)
            {
                string baseName = t.Name;
                mBaseName = baseName;
                mLoaded = true;
                mNameAndLocation = mAssembly.Location;
                mAssemblyVersion = mAssembly.GetName().Version.ToString();
                mError = string.Empty;
  
            }
            else
            {
                mBaseName = t.Name;
                mLoaded = false;
                mNameAndLocation = mAssembly.Location;
                mAssemblyVersion = mAssembly.GetName().Version.ToString();
                mError = Resources.Not_Found;
            }
        }
        #endregion
    }
}
