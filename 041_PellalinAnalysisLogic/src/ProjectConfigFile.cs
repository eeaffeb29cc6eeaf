/*
 * Returns the same PellalinConfigFile instance on every call, created once when the class
 * initializes.
 */
namespace Pellalin.Analysis.Logic
{
    internal static class ProjectConfigFile
    {
        public static IConfigFile GetConfigFile()
        {
            return _configFile;
        }
        
        private static readonly IConfigFile _configFile = new PellalinConfigFile();
    }
}
