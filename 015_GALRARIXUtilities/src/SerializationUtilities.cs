using System.Reflection;

namespace GALRARIX.Utilities
{
    public static class SerializationUtilities
    {
        /// <summary>
        /// Computes a version number
        /// </summary>
        /// <param name="assembly">Instance of an assembly from which is extracted the version number</param>
        /// <returns>a version number</returns>
        public static int VersionNumber( Assembly assembly )
        {
            var version = assembly.GetName().Version;
            var versionNumber = version.Major * 10000 +   // up to 999
                                version.Minor *   100 +   // up to 99
                                version.Build *    10 +   // up to 9
                                version.Revision;         // unlimited
            return versionNumber;
        }
    }
}
