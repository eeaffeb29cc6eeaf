/*
 * Builds the camera configuration file path by joining the directory that SmmDirectoryFinder
 * reports with a fixed file name, and exposes the default configuration namespace.
 */
using System.IO;
using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;

namespace Pellalin.CameraDevice
{
    public static class ProjectConfig
    {
        private const string _CameraConfigFileName = "MiniMaxCameraDriverConfig.cfg";

        public const string CameraDefaultNamespace = "MiniMaxCameraDriver";

        public static string GetCameraConfigPath()
        {
            var mdProgramDataPath = SmmDirectoryFinder.Get().MiniMaxDirectory;
            return Path.Combine(mdProgramDataPath, _CameraConfigFileName);
        }
    }
}
