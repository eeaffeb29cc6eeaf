using System.IO;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
    internal partial class MiniMaxCalibrationDataFactory<T>
    {
        /// <summary>
        /// Writes MiniMax.cal into the directory; with no calibration given, the loaded one (or the
        /// empty default) is written.
        /// </summary>
        internal static bool SaveMiniMaxCalibration(DirectoryInfo dirInfo, T cal = null)
        {
            lock (SingletonLock)
            {
                return (cal ?? _instance ?? _emptyCalibration).Serialize(GetCalFileInfo(dirInfo));
            }
        }
    }
}
