using System.Diagnostics;
using System.Reflection;

namespace SoftMaxPro
{
    /// <summary>
    /// The application's version text from a file's product version, e.g. 7.1.2 gives "7.1.2"
    /// and "712"; the build part shows only when it or the private part is set, the private part
    /// only when set. The assembly version stands in when the file carries no product version.
    /// </summary>
    public static class VersionExtension
    {
        public static string GetSmpVersionFromProductInfoDot(this FileVersionInfo info, Assembly assembly)
        {
            return string.Join(".", GetParts(info, assembly));
        }

        public static string GetSmpVersionFromProductInfo(this FileVersionInfo info, Assembly assembly)
        {
            return string.Concat(GetParts(info, assembly));
        }

        private static string[] GetParts(FileVersionInfo info, Assembly assembly)
        {
            int major = info.ProductMajorPart, minor = info.ProductMinorPart, build = info.ProductBuildPart, privatePart = info.ProductPrivatePart;
            if (major == 0 && minor == 0 && build == 0 && privatePart == 0)
            {
                var version = assembly.GetName().Version;
                major = version.Major;
                minor = version.Minor;
                build = version.Build;
                privatePart = version.Revision;
            }
            if (privatePart > 0) return new[] { major.ToString(), minor.ToString(), build.ToString(), privatePart.ToString() };
            if (build > 0) return new[] { major.ToString(), minor.ToString(), build.ToString() };
            return new[] { major.ToString(), minor.ToString() };
        }
    }
}
