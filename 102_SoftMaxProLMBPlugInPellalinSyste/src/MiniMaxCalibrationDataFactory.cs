/*
 * Loads, caches, upgrades and saves the MiniMax.cal calibration for one calibration type T.
 * GetMiniMaxCalibrationData first tries to read the file from the current calibration directory as
 * T. If that yields nothing, it runs the file in the MiniMax directory through the version chain,
 * writes the upgraded result back and caches it. The cached object and the default empty instance
 * are held per T, while the lock, logger and version chain live in the non-generic base and are
 * shared by every T.
 */
using System;
using System.IO;
using GALRARIX.CommonComponents.Logging;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
    /// <summary>
    /// A base factory class for providing MiniMax cal data.
    /// </summary>
    internal class MiniMaxCalibrationFactoryBase
    {
        /// <summary>
        /// If you add a new cal version, add it at the end of the array.
        /// </summary>
        protected static readonly ISmmCalibrationUpgrade[] _versionChain =
            {
                new SmmCalibrationV00(), 
                new SmmCalibrationV10()
            };

        protected static readonly ISoftwareLog Logger = LoggerFactory.Logger;

        /// <summary>
        /// Because it is static in the non-generic base, this one lock guards the loading, clearing
        /// and save-if-missing paths for every T.
        /// </summary>
        protected static readonly object SingletonLock = new object();
    }

    internal partial class MiniMaxCalibrationDataFactory<T> : MiniMaxCalibrationFactoryBase
        where T : class, ISmmCalibrationUpgrade, ISmmCalibration, new()
    {
        /// <summary>
        /// This object is both the one Deserialize is called on and the fallback returned when an
        /// upgrade fails, so callers may get this same shared object back.
        /// </summary>
        private static readonly T _emptyCalibration = new T();
        /// <summary>
        /// Volatile so that the unlocked first check in GetMiniMaxCalibrationData sees a fully
        /// published value written under the lock.
        /// </summary>
        private static volatile T _instance;

        /// <summary>
        /// Get the MiniMax calibration data
        /// </summary>
        /// <param name="directoryFinder">Must not be null</param>
        /// <param name="reload">true to reload the calibrations from disk, false to load previously loaded calibrations</param>
        /// <returns></returns>
        internal static T GetMiniMaxCalibrationData(ISmmDirectoryFinder directoryFinder, bool reload)
        {
            if (directoryFinder == null)
            {
                throw new ArgumentNullException("directoryFinder");
            }
            // A fast path without the lock; the check is repeated inside the lock because another
            // thread may have loaded the file in between. With reload true, both checks are
            // skipped and the file is always read again.
            if (_instance != null && !reload)
            {
                return _instance;
            }
            lock (SingletonLock)
            {
                if (_instance != null && !reload)
                {
                    return _instance;
                }
                T c = LoadCalibrationFile(directoryFinder);
                if (c != null)
                {
                    _instance = c;
                    return c;
                }
                // The fallback reads from MiniMaxDirectory, not the CurrentMiniMaxCalDirectory
                // used above. Whatever comes back, including the empty default after a failed
                // upgrade, becomes the cached instance.
                var miniMaxCalDir = new DirectoryInfo(directoryFinder.MiniMaxDirectory);
                T upgradedCal = UpgradeCalibrationFileVersionToLatest(miniMaxCalDir);
                _instance = upgradedCal;
                return upgradedCal;
            }
        }

        internal static void ClearMiniMaxCalibration()
        {
            lock (SingletonLock)
            {
                _instance = null;
            }
        }

        /// <summary>
        /// Without a directory finder, the global SmmDirectoryFinder is used; saving goes to
        /// MiniMaxDirectory itself, and no lock is taken here.
        /// </summary>
        internal static bool SaveMiniMaxCalibration(ISmmDirectoryFinder smmDirs = null, T cal = null)
        {
            if (smmDirs == null)
            {
                smmDirs = SmmDirectoryFinder.Get();
            }
            var miniMaxDir = new DirectoryInfo(smmDirs.MiniMaxDirectory);
            return SaveMiniMaxCalibration(miniMaxDir, cal);
        }

        internal static bool SaveMiniMaxCalibrationIfItDoesNotExist(DirectoryInfo dirInfo, T cal = null)
        {
            lock (SingletonLock)
            {
                // Returns true without writing when MiniMax.cal already exists, so this method
                // never overwrites an existing calibration. The check and the write share the
                // lock, so two callers cannot both see the file as missing.
                FileInfo miniMaxCal = GetCalFileInfo(dirInfo);
                if (miniMaxCal.Exists)
                {
                    return true;
                }
                return SaveMiniMaxCalibration(dirInfo, cal);
            }
        }

        private static FileInfo GetCalFileInfo(DirectoryInfo dir)
        {
            return new FileInfo(Path.Combine(dir.FullName, "MiniMax.cal"));
        }

        /// <summary>
        /// Returns null and logs a warning when the directory cannot be resolved, or when
        /// Deserialize returns null or throws. A deserialized object that is not a T also gives
        /// null through the as cast, and a null result sends the caller to the upgrade path.
        /// </summary>
        private static T LoadCalibrationFile(ISmmDirectoryFinder smmDirFinder)
        {
            FileInfo miniMaxCal;
            try
            {
                var miniMaxDir = new DirectoryInfo(smmDirFinder.CurrentMiniMaxCalDirectory);
                miniMaxCal = GetCalFileInfo(miniMaxDir);
            }
            catch (Exception e)
            {
                Logger.Warning(string.Format("MiniMaxCalibration: using default calibration: " +
                                   "unable to find {0} in directory {1}: {2}",
                                   "MiniMax.cal",
                                   smmDirFinder.CurrentMiniMaxCalDirectory, e.Message));
                return null;
            }

            try
            {
                ISmmCalibrationUpgrade serializedCalDeserializedFromXml = _emptyCalibration.Deserialize(miniMaxCal, smmDirFinder);
                if (serializedCalDeserializedFromXml == null)
                {
                    Logger.Warning(string.Format("MiniMaxCalibration: unable to deserialize {0}", miniMaxCal.FullName));
                    return null;
                }

                Logger.Info(string.Format("MiniMaxCalibration: loaded calibration from {0}", miniMaxCal.FullName));

                return serializedCalDeserializedFromXml as T;
            }
            catch (Exception e)
            {
                Logger.Warning(string.Format("MiniMaxCalibration: using default calibration: " +
                                   "unable to load MiniMax calibration file {0}: {1}", miniMaxCal.Name,
                                   e.Message));
            }
            return null;
        }

        /// <summary>
        /// For a V00 file, SmmCalibrationV00 deserializes it and SmmCalibrationV10 upgrades that
        /// object. The result's Version then matches the empty V10's, and the file is rewritten.
        /// Entries are tried for deserialization until one succeeds, and every later entry upgrades
        /// the result. Any failure is logged and returns the shared empty calibration instead of
        /// throwing.
        /// </summary>
        internal static T UpgradeCalibrationFileVersionToLatest(DirectoryInfo dir)
        {
            FileInfo miniMaxCal = null;

            try
            {
                miniMaxCal = GetCalFileInfo(dir);

                if (miniMaxCal == null)
                {
                    Logger.Error("MiniMax calibration file update failed: unable to get cal file information");
                    return _emptyCalibration;
                }

                ISmmCalibrationUpgrade latestCalibration = null;

                foreach (var cal in _versionChain)
                {
                    if (latestCalibration == null)
                    {
                        latestCalibration = cal.Deserialize(miniMaxCal, null);
                    }
                    else
                    {
                        latestCalibration = cal.UpgradeFromOtherCalVersion(latestCalibration);
                        if (latestCalibration == null)
                        {
                            Logger.Error(
                                string.Format(
                                    "MiniMax calibration file update failed {0}: programming error, the version chain is broken",
                                    miniMaxCal.Name));
                            return _emptyCalibration;
                        }
                    }
                }

                if (latestCalibration == null)
                {
                    Logger.Error(
                        string.Format(
                            "MiniMax calibration file update failed {0}: no cal versions able to parse cal file information",
                            miniMaxCal.Name));
                    return _emptyCalibration;
                }

                if (!latestCalibration.Version.Equals(_emptyCalibration.Version))
                {
                    Logger.Error(
                        string.Format(
                            "MiniMax calibration file update failed {0}: at end of version chain but versions still don't match: {1} != {2} expected",
                            miniMaxCal.Name, latestCalibration.Version, _emptyCalibration.Version));
                    return _emptyCalibration;
                }

                // Overwrites the same MiniMax.cal that was read, now in the latest format.
                latestCalibration.Serialize(miniMaxCal);

                return latestCalibration as T;
            }
            catch (Exception e)
            {
                Logger.Error(string.Format("MiniMaxCalibration: " +
                                   "unable to update MiniMax calibration file {0}: {1}",
                                   miniMaxCal == null ? "" : miniMaxCal.Name,
                                   e.Message));
            }
            return _emptyCalibration;
        }
    }
}
