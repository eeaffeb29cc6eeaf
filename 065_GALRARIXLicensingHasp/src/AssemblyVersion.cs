/*
 * Declares one version constant and applies it to both assembly and file versions.
 */
using System.Reflection;

[assembly: AssemblyFileVersion(GALRARIX.Licensing.Hasp.AssemblyVersion.Version)]
[assembly: AssemblyVersion(GALRARIX.Licensing.Hasp.AssemblyVersion.Version)]

namespace GALRARIX.Licensing.Hasp
{
    internal class AssemblyVersion
    {
        public const string Version = "2.0.96.0";
    }
}
