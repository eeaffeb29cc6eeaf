/*
 * Exposes the MiniMax calibration to the rest of the program through a replaceable singleton
 * implementing ISmmCalibrationFactory. Its calibration, wavelength and shading-correction
 * accessors all return the same cached SmmCalibrationV10 object from
 * MiniMaxCalibrationDataFactory, seen through different interfaces. The public instance methods
 * reuse the cache, while the internal static overloads force a reload from disk. The class also
 * builds default calibrations for simulation and for the SMM200 wavelength set.
 */
using System;
using System.IO;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
    public class SmmCalibrationFactory : ISmmCalibrationFactory
    {
        /// <summary>
        /// Volatile for the lock-free first check in Instance; the private setters below can swap
        /// in a test double, which Instance then returns.
        /// </summary>
        private static volatile ISmmCalibrationFactory _instance;

        private SmmCalibrationFactory() {}

        public static ISmmCalibrationFactory Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }
                // Uses this class's own SingletonLock, which is separate from the one shared by
                // the calibration data factories.
                lock (SingletonLock)
                {
                    if (_instance == null)
                    {
                        _instance = new SmmCalibrationFactory();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Set a mock object for testing without a MiniMax reader
        /// </summary>
        /// <param name="mockInstance"></param>
        private static void SetMockInstance(ISmmCalibrationFactory mockInstance)
        {
            lock (SingletonLock)
            {
                _instance = mockInstance;
            }
        }

        /// <summary>
        /// Used by unit tests to make the mock instance go away, if already set
        /// to the singleton instance for normal operation
        /// </summary>
        private static void ClearMockInstance()
        {
            lock (SingletonLock)
            {
                _instance = null;
            }
        }

        /// <summary>
        /// Builds a new object from the SMM200 defaults on every call; nothing is read from disk or
        /// cached.
        /// </summary>
        public ISmmWavelengths GetV0SMM200Wavelengths()
        {
            return new SmmCalibrationV10(MiniMaxCalXMLv0.CreateDefaultSMM200(), null);
        }

        /// <summary>
        /// Writes a default SMM300 calibration to MiniMaxDirectory\SMM00000, where
        /// GetCacheDirName(0) gives "SMM" plus five zero-padded digits. It writes only if
        /// MiniMax.cal is not already there, so an existing file is kept.
        /// </summary>
        public int CreateSimulationCalibrationFiles(ISmmDirectoryFinder smmDirFinder)
        {
            if (smmDirFinder == null)
            {
                throw new ArgumentNullException("smmDirFinder");
            }
            var cal = new SmmCalibrationV10(MiniMaxCalXMLv0.CreateDefaultSMM300(), null);
            string serialNumber = SmmFileNameConstants.GetCacheDirName(0);
            var miniMaxDir = new DirectoryInfo(smmDirFinder.MiniMaxDirectory);
            string serialNumberDir = Path.Combine(miniMaxDir.FullName, serialNumber);
            var dirInfo = new DirectoryInfo(serialNumberDir);
            MiniMaxCalibrationDataFactory<SmmCalibrationV10>.SaveMiniMaxCalibrationIfItDoesNotExist(dirInfo, cal);

            return 0;
        }

        /// <summary>
        /// Passes reload false, so the first call loads from disk and later calls return the cached
        /// object until ClearMiniMaxCalibration runs.
        /// </summary>
        public ISmmCalibration GetMiniMaxCal()
        {
            return MiniMaxCalibrationDataFactory<SmmCalibrationV10>.GetMiniMaxCalibrationData(
                SmmDirectoryFinder.Get(), false);
        }

        public ISmmWavelengths GetWavelengths()
        {
            return MiniMaxCalibrationDataFactory<SmmCalibrationV10>.GetMiniMaxCalibrationData(
                SmmDirectoryFinder.Get(), false);
        }

        public ISmmShadingCorrection GetShadingCorrection()
        {
            return MiniMaxCalibrationDataFactory<SmmCalibrationV10>.GetMiniMaxCalibrationData(
                SmmDirectoryFinder.Get(), false);
        }

        public void ClearMiniMaxCalibration()
        {
            MiniMaxCalibrationDataFactory<SmmCalibrationV10>.ClearMiniMaxCalibration();
        }

        /// <summary>
        /// Passes reload true, so each call rereads MiniMax.cal through the given finder and
        /// replaces the cached object that the public accessors return.
        /// </summary>
        internal static ISmmCalibration GetMiniMaxCal(ISmmDirectoryFinder directoryFinder)
        {
            return MiniMaxCalibrationDataFactory<SmmCalibrationV10>.GetMiniMaxCalibrationData(directoryFinder,
                                                                                                      true);
        }

        internal static ISmmWavelengths GetWavelengths(ISmmDirectoryFinder directoryFinder)
        {
            return MiniMaxCalibrationDataFactory<SmmCalibrationV10>.GetMiniMaxCalibrationData(directoryFinder,
                                                                                                      true);
        }

        internal static ISmmShadingCorrection GetShadingCorrection(ISmmDirectoryFinder directoryFinder)
        {
            return MiniMaxCalibrationDataFactory<SmmCalibrationV10>.GetMiniMaxCalibrationData(directoryFinder,
                                                                                                      true);
        }

        internal static void UpgradeCalibrationFileVersion(DirectoryInfo dir)
        {
            MiniMaxCalibrationDataFactory<SmmCalibrationV10>.UpgradeCalibrationFileVersionToLatest(dir);
        }

        protected static readonly object SingletonLock = new object();
    }
}
