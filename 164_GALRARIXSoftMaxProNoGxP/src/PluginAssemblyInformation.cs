/*
 * Loads an assembly from a file path, looks for a type whose full name equals a given string, and
 * records the type's name, the assembly's location and version, a loaded flag and an error text.
 * It then loads a second assembly to read its version and to check that a named type exists there.
 * All of this happens in the constructor, and the results are exposed read-only.
 * GetInterfaceVersion runs after Process, so an interface failure replaces whatever error Process
 * stored. The URI and timing properties are plain settable values that the owning plugin fills in.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

using GALRARIX.SoftMaxProGxPInterface;

namespace GALRARIX.SoftMaxProNoGxP
{
    public class PluginAssemblyInformation : IPluginAssemblyInformation
    {
        private string mBaseName;
        private string mNameAndLocation;
        private string mInterfaceVersion;
        private string mAssemblyVersion;
        private bool mLoaded;
        private string mError;
        private readonly Assembly mAssembly;

        public PluginAssemblyInformation(string directoryPath, string type, string interfacePath, string interfaceType)
        {
            try
            {
                // The parameter named directoryPath must name the assembly file itself, because
                // LoadFrom takes a file path. SoftMaxProNoGxP passes the path of a .dll file here.
                mAssembly = Assembly.LoadFrom(directoryPath);

                // Matching uses Type.ToString(), which for a non-generic type is the
                // namespace-qualified name, for example GALRARIX.SoftMaxProNoGxP.SoftMaxProNoGxP.
                // GetTypes throws ReflectionTypeLoadException when dependent types cannot load,
                // and the first catch below handles it. The query is deferred, so it runs once for
                // Count and again for the foreach.
                var interfaceTypes = mAssembly.GetTypes().Where(item => item.ToString() == type);

                if (interfaceTypes.Count() == 0)
                {
                    // With no match, the location and version are still recorded, but the entry is
                    // marked not loaded and the error text is set.
                    mBaseName = type;
                    mLoaded = false;
                    mNameAndLocation = mAssembly.Location;
                    mAssemblyVersion = mAssembly.GetName().Version.ToString();
                    mError = Properties.Resources.Not_Found;
                }
                else
                {
                    // Each Process call overwrites every field, so if more than one type matched,
                    // the last one decides the result.
                    foreach (var pluginInterfaceType in interfaceTypes)
                        Process(pluginInterfaceType);
                }

                // An exception earlier in this try skips this call, which leaves InterfaceVersion
                // null. An interface lookup that fails here replaces a successful, empty mError
                // with InterfaceNotFound.
                var info = GetInterfaceVersion(interfacePath, interfaceType);
                mInterfaceVersion = info;
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Joins every loader exception's message, plus the fusion log for missing files,
                // into one error text with a blank line between entries.
                var builder = new StringBuilder();
                foreach (var loaderException in ex.LoaderExceptions)
                {
                    builder.AppendLine(loaderException.Message);
                    if (loaderException is FileNotFoundException)
                    {
                        var fileNotFoundException = loaderException as FileNotFoundException;
                        if (!string.IsNullOrEmpty(fileNotFoundException.FusionLog))
                            builder.AppendLine(fileNotFoundException.FusionLog);
                    }
                    builder.AppendLine();
                }

                mBaseName = type;
                mLoaded = false;
                // The location falls back to the path that was given, because the assembly may not
                // have loaded. AssemblyVersion stays null in both catch branches.
                mNameAndLocation = directoryPath;
                mError = ex.Message + " " + builder.ToString();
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
        /// Returns the interface assembly's version even when the named type is missing, and
        /// returns an empty string if loading fails. It also sets mError as a side effect.
        /// </summary>
        private string GetInterfaceVersion(string interfacePath, string interfaceType)
        {
            var info = string.Empty;

            try
            {
                var iAssembly = Assembly.LoadFrom(interfacePath);
                var types = iAssembly.GetTypes().Where(interfaceItem => interfaceItem.ToString() == interfaceType);
                // The version is read before the type check, so it is returned even when the type
                // check then records an error.
                info = iAssembly.GetName().Version.ToString();

                if (types.Count() == 0)
                    mError = Properties.Resources.InterfaceNotFound;
            }
            catch (Exception)
            {
                mError = Properties.Resources.InterfaceNotFound;
            }

            return info;
        }

        public string BaseName
        {
            get { return mBaseName; }
        }

        public string NameAndLocation
        {
            get { return mNameAndLocation; }
        }

        public string InterfaceVersion
        {
            get { return mInterfaceVersion; }
        }

        public string AssemblyVersion
        {
            get { return mAssemblyVersion; }
        }

        public bool Loaded
        {
            get { return mLoaded; }
        }

        public string Error
        {
            get { return mError; }
        }

        public string WebBaseUri { get; set; }
        public string DataBaseUri { get; set; }
        public int StayAliveTimer { get; set; }
        public int ConnectionStateTime { get; set; }
        public int PingTime { get; set; }
        public int StayAliveTime { get; set; }
        public int AuditEntryTime { get; set; }
        public int DataTime { get; set; }
        public int GeneralTime { get; set; }
        public int GetAuditTime { get; set; }
        public bool ActivateDatabaseLogging { get; set; }

        /// <summary>
        /// A matching type counts as loaded only when it is a public, non-abstract class. Otherwise
        /// the same fields are filled, but loaded is false and the error is Not_Found.
        /// </summary>
        private void Process(Type t)
        {
            // The instance must be a public and instantiable class.
            if (t.IsClass && t.IsPublic && !t.IsAbstract)
            {
                var name = t.Name;
                // The base name is the short type name, for example SoftMaxProNoGxP. The failure
                // branches in the constructor store the full type string instead.
                mBaseName = name;
                mLoaded = true;
                mNameAndLocation = mAssembly.Location;
                mAssemblyVersion = mAssembly.GetName().Version.ToString();
                mError = String.Empty;
                return;
            }

            mBaseName = t.Name;
            mLoaded = false;
            mNameAndLocation = mAssembly.Location;
            mAssemblyVersion = mAssembly.GetName().Version.ToString();
            mError = GALRARIX.SoftMaxProNoGxP.Properties.Resources.Not_Found;
        }
    }
}
