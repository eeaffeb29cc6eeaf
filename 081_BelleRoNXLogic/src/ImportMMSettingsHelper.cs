/*
 * Finds an earlier installation through the registry and copies its hardware profiles, camera
 * files and illumination and magnification settings into this application's configuration.
 * PrepareForImport clears the current illumination and magnification lists (except entries named
 * "< None >"), closes the hardware profile and backs up the application configuration file.
 * ImportHardwareSettings is the only method here that reopens the hardware profile, in its finally
 * block. File copies go through _CopyWithBackup, which keeps a single ".bak" of each overwritten
 * file. Expected exception types are passed to ExceptionReporter as recoverable and turned into a
 * false result; the import methods return true when their input path is null and nothing is done.
 */
namespace BelleRo.NX.Logic
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using BelleRo.Acquisition;
    using BelleRo.StatusOutput;
    using BelleRo.Utilities;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;
    using Microsoft.Win32;

    /// <summary>
    /// Provides methods for importing a BelleRo.
    /// </summary>
    public static class ImportMMSettingsHelper
    {
        #region Fields
        /// <summary>
        /// These names build the registry path SOFTWARE\Universal Imaging\Meta Imaging Series under
        /// HKLM, with SOFTWARE\Wow6432Node\Universal Imaging as the fallback location.
        /// </summary>
        private const string SoftwareKey = "SOFTWARE";
        private const string Wow6432NodeKey = "Wow6432Node";
        private const string UniversalImagingKey = "Universal Imaging";
        private const string MetaImagingSeriesKey = "Meta Imaging Series";
        private const string LastRegisteredPathKey = "Last Registered Path";
        /// <summary>
        /// Search pattern for the camera files that ImportCameraSettings copies into the master
        /// hardware profile directory.
        /// </summary>
        private const string CameraIniFileMask = "*.ini";
        /// <summary>
        /// Path.ChangeExtension replaces the last extension, so a destination "profile.xml" gets
        /// the backup "profile.bak".
        /// </summary>
        private const string BackupFileExtension = "bak";

        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(ImportMMSettingsHelper));
        #endregion Fields

        #region Methods

        /// <summary>
        /// Gets the path to the BelleRo instance whose settings are to be imported.
        /// </summary>
        /// <param name="universalImagingKey">The UniversalImaging registry key.</param>
        /// <returns>the path to the BelleRo.</returns>
        private static string _GetBelleRoPathFromRegistryKey(RegistryKey universalImagingKey)
        {
            // construct path to key holding that default path
            string path = null;
            // A null key yields a null path, so callers can pass the result of OpenSubKey straight
            // in.
            if (universalImagingKey != null)
            {
                var key = universalImagingKey.OpenSubKey(MetaImagingSeriesKey);
                if (key != null)
                {
                    // The "as" cast gives null both when the value is absent and when it is stored
                    // with a non-string registry type.
                    path = key.GetValue(LastRegisteredPathKey) as String;
                }
            }

            return path;
        }

        /// <summary>
        /// Automatically detects the BelleRo installation.
        /// </summary>
        /// <returns>the path to the last selected BelleRo instance on success, else an empty string.</returns>
        public static string AutoDetectInstallation()
        {
            // Stays empty on every path that finds no usable directory, including the two caught
            // exception types.
            string autoDetectedPath = string.Empty;

            // Only ArgumentException and SecurityException are handled; other exceptions from the
            // registry calls reach the caller.
            try
            {
                // from BelleRo key get the path to the instance that was last run
                var hklm = Registry.LocalMachine.OpenSubKey(SoftwareKey);
                if (hklm != null)
                {
                    var um = hklm.OpenSubKey(UniversalImagingKey);
                    bool foundSetupInWow = false;
                    // The native key is tried first; the Wow6432Node key is consulted only when it
                    // is missing.
                    if (um == null)
                    {
                        var mm = hklm.OpenSubKey(Wow6432NodeKey);
                        if (mm != null)
                        {
                            um = mm.OpenSubKey(UniversalImagingKey);
                            // Records that the Wow6432Node key was already used, so the retry
                            // below does not read the same key twice.
                            foundSetupInWow = true;
                        }
                    }

                    if (um != null)
                    {
                        var path = _GetBelleRoPathFromRegistryKey(um);
                        // The native key exists but holds no path, so the 32-bit location is tried
                        // as a second source.
                        if (string.IsNullOrEmpty(path) && !foundSetupInWow)
                        {
                            var mm32 = hklm.OpenSubKey(Wow6432NodeKey);
                            if (mm32 != null)
                            {
                                um = mm32.OpenSubKey(UniversalImagingKey);
                                // um can be null here if the key is absent; the helper then
                                // returns null and the path stays empty.
                                path = _GetBelleRoPathFromRegistryKey(um);
                            }
                        }

                        // The stored value is a file path and only its directory is returned; for
                        // "C:\App\run.exe" the result is "C:\App", and only if that directory
                        // exists.
                        if (!string.IsNullOrEmpty(path) && Directory.Exists(Path.GetDirectoryName(path)))
                        {
                            autoDetectedPath = Path.GetDirectoryName(path);
                        }
                    }
                }
            }
            catch (ArgumentException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Recoverable);
            }
            catch (System.Security.SecurityException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Recoverable);
            }

            return autoDetectedPath;
        }

        #region Import Preperation Methods

        /// <summary>
        /// Prepares for import by deleting existing similar settings in preparation for import of
        /// all BelleRo settings thereby guaranteeing a clean import.
        /// </summary>
        /// <returns>true if the preparation was possible, false if a needful file could not be moved.</returns>
        public static bool PrepareForImport()
        {
            // clear the illumination list in prepartion for an import
            var illuminationSettings = ApplicationLogic.Acquisition.IlluminationSettings;

            // The selection is moved to index 0 before items are removed.
            illuminationSettings.SelectParameter(0);
            // Iterating a snapshot lets items be removed from the live collection without changing
            // the sequence being enumerated.
            var illuminationSettingsCopy = new System.Collections.Generic.List<IlluminationSetting>(illuminationSettings);
            foreach (var item in illuminationSettingsCopy)
            {
                // Entries named exactly "< None >" survive; the comparison is ordinal and
                // case-sensitive.
                if (item.Name.GetValue() != "< None >")
                {
                    illuminationSettings.Remove(item);
                }
            }

            // clear the magnification list in prepartion for an import
            var magnificationSettings = ApplicationLogic.Acquisition.MagnificationSettings;
            magnificationSettings.SelectParameter(0);
            var magnificationSettingsCopy = new System.Collections.Generic.List<MagnificationSetting>(magnificationSettings);
            foreach (var item in magnificationSettingsCopy)
            {
                if (item.Name.GetValue() != "< None >")
                {
                    magnificationSettings.Remove(item);
                }
            }

            // The profile is closed before the configuration file is copied;
            // ImportHardwareSettings reopens it.
            AcquisitionManager.Manager.CloseHardwareProfile();

            try
            {
                var userHwFile = ApplicationLogic.UniqueInstance.ApplicationConfigurationFile;
                // The backup sits next to the configuration file with a ".bak" extension and is
                // overwritten on each call.
                var backupUserHwFile = Path.ChangeExtension(userHwFile, BackupFileExtension);

                // copy the hardware file to user data folder (overwrite)
                File.Copy(userHwFile, backupUserHwFile, true);
            }
            catch (ArgumentException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Recoverable);
                // On false the settings lists are already cleared and the hardware profile stays
                // closed; nothing here restores them.
                return false;
            }
            catch (IOException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Recoverable);
                return false;
            }
            catch (UnauthorizedAccessException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Recoverable);
                return false;
            }

            return true;
        }

        #endregion

        #region Import Methods

        /// <summary>
        /// Imports hardware settings from given path into configuration context.
        /// </summary>
        /// <param name="hardwareProfilePath">The Hardware Profile Path.</param>
        /// <param name="masterHardwareProfilePath">The master Hardware Profile Path.</param>
        /// <returns>false if import failed, else true</returns>
        public static bool ImportHardwareSettings(ValueParameter<string> hardwareProfilePath, ValueParameter<string> masterHardwareProfilePath)
        {
            // If either path is null nothing is copied, the profile is not reopened and the method
            // still returns true.
            if (hardwareProfilePath.Value != null && masterHardwareProfilePath.Value != null)
            {
                try
                {
                    // The master profile is copied first; if that copy throws, the user profile is
                    // left untouched.
                    _CopyWithBackup(masterHardwareProfilePath.GetValue(), AcquisitionManager.MasterHardwareProfilePath);
                    _CopyWithBackup(hardwareProfilePath.GetValue(), AcquisitionManager.UserHardwareProfilePath);
                    s_log.Info("Successfully copied over hardware-settings");
                }
                catch (IOException exception)
                {
                    ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Recoverable);
                    return false;
                }
                catch (UnauthorizedAccessException exception)
                {
                    ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Recoverable);
                    return false;
                }
                catch (AcquisitionFailureException exception)
                {
                    ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Recoverable);
                    return false;
                }
                finally
                {
                    // Runs on success and on every exception, including types not caught above, so
                    // the profile closed by PrepareForImport is reopened.
                    AcquisitionManager.Manager.OpenHardwareProfile();
                }
            }

            return true;
        }

        /// <summary>
        /// Copies the specified source file to destination, creating backups for existing destination.
        /// </summary>
        /// <param name="sourceFile">The source file.</param>
        /// <param name="destinationFile">The destination file.</param>
        private static void _CopyWithBackup(string sourceFile, string destinationFile)
        {
            // Only one backup is kept: an existing ".bak" is deleted and the current destination
            // takes its place.
            if (File.Exists(destinationFile))
            {
                var destinationBackup = Path.ChangeExtension(destinationFile, BackupFileExtension);
                if (File.Exists(destinationBackup))
                {
                    File.Delete(destinationBackup);
                }

                // If the copy below then fails, the destination file is missing and only the
                // backup remains.
                File.Move(destinationFile, destinationBackup);
            }

            // File.Copy without overwrite would throw if the destination existed; the move above
            // has cleared it.
            File.Copy(sourceFile, destinationFile);
        }

        /// <summary>
        /// Imports camera settings from given path into configuration context.
        /// </summary>
        /// <param name="primaryCameraDirectory">The primary camera directory.</param>
        /// <param name="selectedCamera">driver name of camera to select</param>
        /// <returns>false if import failed, else true</returns>
        public static bool ImportCameraSettings(ValueParameter<string> primaryCameraDirectory, string selectedCamera)
        {
            if (primaryCameraDirectory.GetValue() != null)
            {
                // The active camera is unloaded before its ini files in the master profile
                // directory are replaced.
                AcquisitionManager.Manager.UnloadActiveCamera();

                try
                {
                    var masterHwDir = Path.GetDirectoryName(AcquisitionManager.MasterHardwareProfilePath);
                    var camDir = primaryCameraDirectory.GetValue();
                    // Every matching file in the source directory is copied under the same name
                    // into the directory of the master hardware profile.
                    foreach (var camFile in Directory.GetFiles(camDir, CameraIniFileMask))
                    {
                        var fileName = Path.GetFileName(camFile);
                        _CopyWithBackup(Path.Combine(camDir, fileName), Path.Combine(masterHwDir, fileName));
                    }

                    // A driver name that maps to no camera only logs a warning, and the method
                    // still returns true.
                    var camName = AcquisitionManager.GetCameraNameFromDriver(selectedCamera);
                    if (camName != null)
                    {
                        // The found camera is activated at index 0, with its errors reported as
                        // notifications.
                        ApplicationLogic.Acquisition.SetActiveCamera(camName, 0, ExceptionHandling.ReportExceptionAsNotification);
                    }
                    else
                    {
                        s_log.WarnFormat(CultureInfo.CurrentCulture, "Camera with driver name {0} could not be found - ignoring", selectedCamera);
                    }
                }
                catch (IOException exception)
                {
                    // UnauthorizedAccessException is not caught in this method, so it reaches the
                    // caller; after any failure the previously active camera stays unloaded.
                    ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Recoverable);
                    return false;
                }
                catch (AcquisitionFailureException exception)
                {
                    ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Recoverable);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Imports illumination and magnification settings from given path into configuration context.
        /// </summary>
        /// <param name="mmProcFilePath">The MM proc file path.</param>
        /// <returns>false if import failed, else true</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Proc")]
        public static bool ImportIlluminationMagnificationSettings(ValueParameter<string> mmProcFilePath)
        {
            if (mmProcFilePath.GetValue() != null)
            {
                try
                {
                    var parameterSuites = ConfigurationImporter.ParseMMProcFile(mmProcFilePath.GetValue());
                    foreach (var parameterSuite in parameterSuites)
                    {
                        // Any suite that is not a MagnificationSetting is cast to
                        // IlluminationSetting; a suite of another type throws
                        // InvalidCastException, which is not caught.
                        MagnificationSetting tempMagSetting = parameterSuite as MagnificationSetting;
                        if (tempMagSetting != null)
                        {
                            // Imported entries are added after the "< None >" entries that
                            // PrepareForImport leaves in place.
                            ApplicationLogic.Acquisition.MagnificationSettings.Add(tempMagSetting);
                        }
                        else
                        {
                            ApplicationLogic.Acquisition.IlluminationSettings.Add((IlluminationSetting)parameterSuite);
                        }
                    }
                }
                catch (ConfigurationImporterException exception)
                {
                    // Only importer exceptions are turned into false; suites added before the
                    // failure stay in the lists.
                    ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Recoverable);
                    return false;
                }
            }

            return true;
        }

        #endregion
        #endregion
    }
}
