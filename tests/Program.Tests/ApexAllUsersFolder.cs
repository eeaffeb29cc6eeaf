using System.IO;
using Nordanix.ResourceReader;

namespace Program.Tests
{
    /// <summary>
    /// Apex layouts read their well identifier types from Templates\Analysis.XML below the
    /// all-users folder. A class of its own, without a static constructor, so that a test class
    /// calling it sets no other class's folder.
    /// </summary>
    internal static class ApexAllUsersFolder
    {
        /// <summary>
        /// Points the all-users folder at a writable temporary one of the given name.
        /// </summary>
        internal static void UseTemporary(string name)
        {
            string baseDir = Path.Combine(Path.GetTempPath(), name);
            Directory.CreateDirectory(Path.Combine(baseDir, "Templates"));
            DirectoryLookup.VersionSubFolder = baseDir;
        }
    }
}
