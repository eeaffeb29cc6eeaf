using System;
using System.Diagnostics;
using System.Reflection;

namespace GALRARIX.GxPSMPDatabaseBasedPlugin
{
    public static class Utilities
    {
        public static string GetMachineName()
        {
            // Returns an empty string when the machine name cannot be read.
            string machineName = string.Empty;
            try
            {
                machineName = System.Environment.MachineName;
            }
            catch (System.InvalidOperationException)
            { }

            return machineName;
        }

        public static int GetTimezoneOffset()
        {
            // Only whole hours are kept, so zones with partial-hour offsets are truncated, e.g.
            // +05:30 gives 5 and -03:30 gives -3.
            return TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).Hours;
        }

        /// <summary>
        /// The fallback name is used only when there is no entry assembly, such as when hosted from
        /// unmanaged code; the executing assembly is always appended after a comma.
        /// </summary>
        public static string GetSoftwareNameAndVersion(string softwareName = "")
        {
            var entry = Assembly.GetEntryAssembly() == null ? softwareName : GetSoftwareNameAndVersion(Assembly.GetEntryAssembly());
            return entry + ", " + GetSoftwareNameAndVersion(Assembly.GetExecutingAssembly());
        }

        public static string GetSoftwareNameAndVersion(Assembly assembly)
        {
            var myFileVersionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
            return $"{myFileVersionInfo.ProductName} {myFileVersionInfo.ProductVersion}";
        }

        /// <summary>
        /// Slot 0 is the host application, not for licensing; slot 1 is this plug-in, marked for
        /// licensing.
        /// </summary>
        public static SoftwareVersion[] GetSoftwareNameAndVersionJson()
        {
            var swVersionList = new SoftwareVersion[2];
            swVersionList[0] = GetSwNameAndVersionJson(Assembly.GetEntryAssembly(), forLicensing: false);
            swVersionList[1] = GetSwNameAndVersionJson(Assembly.GetExecutingAssembly(), forLicensing: true);
            return swVersionList;
        }

        public static SoftwareVersion GetSwNameAndVersionJson(Assembly assembly, bool forLicensing)
        {
            // A null assembly yields an empty SoftwareVersion with null product and version
            // instead of throwing.
            if (assembly == null)
            {
                return new SoftwareVersion();
            }

            var myFileVersionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);

            SoftwareVersion swVersion = new SoftwareVersion();
            swVersion.product = myFileVersionInfo.ProductName;
            swVersion.version = myFileVersionInfo.ProductVersion;
            swVersion.forLicensing = forLicensing;

            return swVersion;
        }

        /// <summary>
        /// Return the software version of the currently running software,
        /// or "7.1" to as a last resort.
        /// </summary>
        public static string GetSoftwareVersion()
        {

            // Tries the entry assembly first, then the calling assembly, then the executing
            // assembly.
            Assembly assembly = null;
            // Try the assembly of the currently running application ("this" will always be us, the plug in)
            if (Assembly.GetEntryAssembly() != null)
            {
                assembly = Assembly.GetEntryAssembly();
            }
            // Next try the calling assembly
            if (assembly == null)
            {
                // Must stay inside this method, because the calling assembly depends on the direct
                // caller.
                assembly = Assembly.GetCallingAssembly();
            }
            // Next try the currently exeuting assembly
            if (assembly == null)
            {
                assembly = Assembly.GetExecutingAssembly();
            }
            if (assembly == null)
            {
                return "7.1"; // Last resort: assume the lowest version where this assembly exists.
            }

            return FileVersionInfo.GetVersionInfo(assembly.Location).ProductVersion;
        }
    }

    /// <summary>
    /// Contains product name, version, and whether the dll is also needed for licensing.
    /// </summary>
    public class SoftwareVersion
    {
        public string product { get; set; }

        public string version { get; set; }

        public string displayName => $"{product} {version}";

        public bool forLicensing { get; set; }
    }
}
