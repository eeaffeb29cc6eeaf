using System;
using System.IO;
using System.Runtime.InteropServices;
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

        /// <summary>
        /// Points the all-users folder at a temporary one of the given name and lays the
        /// instrument skins, cartridge definitions and techniques file of the build out in its
        /// skins folder, as .ci/run and the installer do. The code spells that folder "skins" and
        /// "Skins", one folder on Windows; here, as in .ci/run, Skins links to skins (in place of a
        /// separate folder an earlier layout made).
        /// </summary>
        internal static void UseTemporaryWithSkins(string name)
        {
            UseTemporary(name);
            string skins = DirectoryLookup.GetAllUsersBaseDir + "skins";
            Directory.CreateDirectory(skins);
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "skins")))
                File.Copy(file, Path.Combine(skins, Path.GetFileName(file)), true);
            if (Environment.OSVersion.Platform != PlatformID.Unix)
                return;
            string link = DirectoryLookup.GetSkinsDir.TrimEnd(Path.DirectorySeparatorChar);
            if (Directory.Exists(link) && (File.GetAttributes(link) & FileAttributes.ReparsePoint) == 0)
                Directory.Delete(link, true);
            if (!Directory.Exists(link))
                symlink("skins", link);
        }

        [DllImport("libc")]
        private static extern int symlink(string target, string linkPath);
    }
}
