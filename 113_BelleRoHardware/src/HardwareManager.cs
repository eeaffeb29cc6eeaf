/*
 * Runs the hardware layer as one static service. Initialize sets up a single-thread synchronizer,
 * the device queue and the list of VInput cameras, and Shutdown tears them down. Between those
 * calls, OpenHardwareProfile builds the installed devices from a DmsSession, LoadDevice and
 * UnloadDevice open and close them by category and name, and CloseHardwareProfile undoes both. One
 * camera at a time can be active; its live frames are copied into a shared buffer and posted to
 * the synchronization context captured at Initialize. LoadDevice, UnloadDevice, camera switching
 * and camera configuration suspend the device queue around their work and resume it only if they
 * were the ones that suspended it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;
using BelleRo.DeviceWrapper;
using BelleRo.ErrorHandling;
using BelleRo.Globals;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Image;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace BelleRo.Hardware
{
    /// <summary>
    /// All state is static, so every caller in the process shares one set of device lists, one
    /// session and one active camera. The lists are null before Initialize and again after
    /// Shutdown, so Initialize must run before any member that touches them.
    /// </summary>
    internal static class HardwareManager
    {
        /// <summary>
        /// Notifications raised here go through this helper under the facility name, such as 2002
        /// for an unwritable profile and 2001 for an unknown component type. The name is a const,
        /// so using it before its declaration below is valid.
        /// </summary>
        private static readonly NotificationHelper s_notification =
            new NotificationHelper(_resourceFacilityName);

        /// <summary>
        /// Logger for queue suspend and resume traces and for device close failures.
        /// </summary>
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(HardwareManager));

        /// <summary>
        /// Only files matching this pattern become cameras, and only those lying directly inside a
        /// subdirectory of the vinput folder.
        /// </summary>
        private const string VInputSearchPattern = "*.vin";
        /// <summary>
        /// Subfolder of the executable's directory that Initialize scans; the name of each child
        /// folder is passed to every CameraDevice found inside it.
        /// </summary>
        private const string VInputSubdirectoryName = "vinput";
        /// <summary>
        /// Initialize combines these file names with the temp folder to form the default profile
        /// paths; callers may replace the paths afterwards.
        /// </summary>
        private const string MasterHardwareProfileFileName = "masterhwprofile.xml";
        private const string HardwareProfileFileName = "hwprofile.xml";

        /// <summary>
        /// Devices found in the DmsSession by _ScanDmsSessionForPeripherals; the list is filled
        /// when a profile opens and cleared when it closes.
        /// </summary>
        private static List<IDevice> s_installedDevices;
        /// <summary>
        /// Subset of the installed devices that LoadDevice has opened; CloseHardwareProfile tries
        /// to close each one before clearing both lists.
        /// </summary>
        private static List<IDevice> s_loadedDevices;
        /// <summary>
        /// Cameras found by the VInput scan at Initialize; unlike the device lists, this one
        /// survives profile open and close and is only dropped by Shutdown.
        /// </summary>
        private static List<CameraDevice> s_installedCameras;

        /// <summary>
        /// Assigned in OpenHardwareProfile and nulled in the finally block of CloseHardwareProfile;
        /// the position methods below check it so they do nothing while no session exists.
        /// </summary>
        private static DmsSession s_dmsSession;
        /// <summary>
        /// One synchronizer, created in Initialize and closed in Shutdown, shared by the session
        /// and every device built from it.
        /// </summary>
        private static SingleThreadSynchronizer s_synchronizer;
        /// <summary>
        /// Captured from the thread that calls Initialize; live-frame events are posted to it, so
        /// handlers run through that context rather than directly in the wrapper callback.
        /// </summary>
        private static SynchronizationContext s_parentSynchronizationContext;
        /// <summary>
        /// Reusable copy of the latest live frame, held once when allocated and released when the
        /// frame geometry changes or at Shutdown.
        /// </summary>
        private static Pixels s_bufferedPixels;

        /// <summary>
        /// Profile name written into slot 0 of the hardware manager configuration; Initialize
        /// resets it to the same value.
        /// </summary>
        private static string s_userProfileName = "Default";

        private const string _resourceFacilityName = "HardwareManager";

        /// <summary>
        /// Initialize resets this to the temp folder on every call.
        /// </summary>
        public static string CameraConfigurationFolderPath { get; set; }
        /// <summary>
        /// Optional handler for dialogs requested by the VInput wrapper; when it is null,
        /// _VInputDialogDisplayCallback shows the dialog through QueryUser instead.
        /// </summary>
        public static CameraDisplayDialogCallback CameraDisplayDialog { get; set; }

        /// <summary>
        /// Raises an InvalidOperationException and catches it at once, handing it to the reporter
        /// with ContinueExecution so nothing escapes to the caller. OpenHardwareProfile calls this
        /// in its finally block, whether or not the open succeeded.
        /// </summary>
        private static void _ResetGenerationOfFloatingPointExceptions()
        {
            try
            {
                throw new InvalidOperationException();
            }
            catch (InvalidOperationException exception)
            {
                ExceptionReporter.Reporter.HandleException(
                    exception,
                    ExceptionStatus.ContinueExecution);
            }
        }

        /// <summary>
        /// The steps run in order. The synchronizer and SynchronizationContext are captured first,
        /// the VInput wrapper is initialized before its callbacks are attached, and the queue
        /// manager is initialized before the camera scan and resumed after it. IsInitialized is set
        /// last, so if any step throws the flag stays false.
        /// </summary>
        public static void Initialize()
        {
            s_log.Info("**** HardwareManager initialize called");

            // A second call without Shutdown is rejected rather than replacing the synchronizer
            // and lists that are already in use.
            if (IsInitialized)
            {
                throw new HardwareFailureException(
                    @"Cannot initialize the HardwareManager multiple times" +
                    @" without Shutdown.");
            }

            s_synchronizer = new SingleThreadSynchronizer("Devices");

            // Call Initialize on the thread whose context should run LiveFrameReady handlers; the
            // value is stored as it is and later used by _RaiseLiveFrameReadyEvent.
            s_parentSynchronizationContext = SynchronizationContext.Current;

            s_installedDevices = new List<IDevice>();
            s_loadedDevices = new List<IDevice>();
            s_installedCameras = new List<CameraDevice>();
            // No camera is active after Initialize; a camera becomes active only through
            // SetActiveCameraByName.
            ActiveCamera = null;

            // Create default directories and application data directories
            string defaultFolderPath = Path.GetTempPath();
            // Both profile paths default to the system temp folder: a temp folder of C:\Temp\
            // gives C:\Temp\masterhwprofile.xml and C:\Temp\hwprofile.xml. Callers set the
            // properties before opening a profile to move them.
            MasterHardwareProfilePath = Path.Combine(defaultFolderPath, MasterHardwareProfileFileName);
            UserHardwareProfilePath = Path.Combine(defaultFolderPath, HardwareProfileFileName);
            UserProfileName = "Default";
            CameraConfigurationFolderPath = defaultFolderPath;

            // The two callbacks assigned next send live-image notifications to
            // _LiveImageAcquiredCallback and dialog requests to _VInputDialogDisplayCallback;
            // Shutdown clears both before it tears down.
            VInputCallbackWrapper.Initialize();

            // Register the callback for live images
            VInputCallbackWrapper.LiveImageAcquired = _LiveImageAcquiredCallback;

            // Set the dialog display method
            VInputCallbackWrapper.DisplayDialog = _VInputDialogDisplayCallback;

            s_log.Debug("Calling DeviceQueueManager.Initialize");
            DeviceQueueManager.Initialize();

            // Scan for installed VInput cameras
            s_log.Debug("Calling _ScanForVInputDevices");
            // Only a failure to resolve the executable directory is translated here. Scan failures
            // already arrive as HardwareFailureException from _HandleScanDirectoryFailure, and a
            // missing vinput folder just yields no cameras.
            try
            {
                string baseDirectory =
                    Path.Combine(AppContext.GetAssemblyExecutableImageDirectoryName(), VInputSubdirectoryName);
                _ScanForVInputDevices(baseDirectory);
            }
            catch (UtilitiesFailureException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.RethrowNewException);
                throw new HardwareFailureException("Could not determine the location of the VInput directory", exception);
            }

            DeviceQueueManager.ResumeDeviceQueue();

            IsInitialized = true;
        }

        /// <summary>
        /// Read by InstallSystemDevices, ConfigureUserDevices and OpenHardwareProfile;
        /// _ValidateProfileInfo throws if either path is null or empty.
        /// </summary>
        public static string MasterHardwareProfilePath { get; set; }
        public static string UserHardwareProfilePath { get; set; }

        /// <summary>
        /// Guards the two dialog methods so they never build a configuration from an empty path or
        /// profile name; OpenHardwareProfile does not call it.
        /// </summary>
        private static void _ValidateProfileInfo()
        {
            if (string.IsNullOrEmpty(MasterHardwareProfilePath))
            {
                throw new HardwareFailureException("MasterHardwareProfilePath is invalid");
            }
            if (string.IsNullOrEmpty(UserHardwareProfilePath))
            {
                throw new HardwareFailureException("UserHardwareProfilePath is invalid");
            }
            if (string.IsNullOrEmpty(UserProfileName))
            {
                throw new HardwareFailureException("UserProfileName is invalid");
            }
        }

        /// <summary>
        /// The getter is private, so outside code can set the name but only this class reads it.
        /// </summary>
        public static string UserProfileName
        {
            private get
            {
                return s_userProfileName;
            }
            set
            {
                s_userProfileName = value;
            }
        }

        /// <summary>
        /// method to test whether the file is marked as writeable
        /// </summary>
        /// <param name="filePath">the path to the file</param>
        /// <returns>true if the file is marked as writeable, false otherwise</returns>
        private static bool _IsFileWriteable(string filePath)
        {
            // Tests real write access by creating and deleting a scratch file named hwprofile.test
            // next to the target, then separately refuses a target that exists with the ReadOnly
            // attribute. For example, a writable folder holding a read-only hwprofile.xml passes
            // the probe but returns false at the attribute check. Access, I/O and unsupported-path
            // errors are reported and turned into false.
            bool isTestFileCreated = false;
            string testPath = null;
            string directory;

            // attempt to create a test file in the directory of the specified file path
            try
            {
                directory = Path.GetDirectoryName(Path.GetFullPath(filePath));
                testPath = Path.Combine(directory, "hwprofile.test");

                // test path may already exist, delete it
                if (!File.Exists(testPath))
                {
                    // use the Create function to make sure we are creating a file (not a directory)
                    FileStream outStream = File.Create(testPath);
                    // Set only after the file is created, so the finally block deletes the scratch
                    // file only when this call made it.
                    isTestFileCreated = true;

                    // explicitly close the test stream, don't use using() because we still
                    // need to delete the file (can't delete if still open) in the finally block
                    outStream.Close();
                }
                else
                {
                    // When a scratch file is already there, deleting it serves as the write probe
                    // and no new file is created.
                    File.Delete(testPath);
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // if an exception is thrown for creating the file in the parent directory then the caller
                // doesn't have sufficient privileges to access the parent directory
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.ContinueExecution);
                return false;
            }
            catch (IOException ex)
            {
                // if there is an IO error creating the file then the folder is likely not writeable
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.ContinueExecution);
                return false;
            }
            catch (NotSupportedException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.ContinueExecution);
                return false;
            }
            finally
            {
                // clean up temp file
                if (isTestFileCreated && testPath != null)
                {
                    File.Delete(testPath);
                }
            }

            // Reached only when the probe did not throw; a target that does not exist yet counts
            // as writeable.
            bool exists = File.Exists(filePath);
            if (exists)
            {
                var attributes = File.GetAttributes(filePath);

                // if we already know about this file but it is marked readonly then we don't
                // want to unconditionally clobber the file with new hardware data
                if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Refused while a profile is open. After validation it makes sure the master profile's
        /// folder exists, then checks that the master profile can be written. If it cannot, the
        /// method raises notification 2002 and returns normally without showing the dialog.
        /// </summary>
        public static void InstallSystemDevices()
        {
            if (IsHardwareProfileOpen)
            {
                throw new HardwareFailureException(
                    "Cannot install system devices when devices are in use.");
            }

            _ValidateProfileInfo();

            string targetDirectory;
            try
            {
                targetDirectory = Path.GetDirectoryName(Path.GetFullPath(MasterHardwareProfilePath));
                if (!Directory.Exists(targetDirectory))
                {
                    Directory.CreateDirectory(targetDirectory);
                }
            }
            catch (Exception ex)
            {
                // Any failure while creating the folder, whatever its type, becomes a
                // HardwareFailureException that carries the caught exception as its inner
                // exception.
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.RethrowNewException);
                throw new HardwareFailureException("Could not create directory", ex);
            }

            if (!_IsFileWriteable(MasterHardwareProfilePath))
            {
                s_notification.Error(2002, MasterHardwareProfilePath);
                return;
            }

            // The configuration names the master list and one hardware profile at index 0, both as
            // absolute paths resolved against the current directory at this moment.
            var config = new HWManagerConfigurationsClass();
            config.SetMasterListConfigurationLocation(Path.GetFullPath(MasterHardwareProfilePath));

            config.SetHardwareProfileName(0, UserProfileName);
            config.SetHardwareProfileConfigurationLocation(0, Path.GetFullPath(UserHardwareProfilePath));

            var hwManagerDialogLauncher = new HWManagerDialogLauncherClass();
            try
            {
                // prepares the callback mechanism for device driver usage
                DeviceDriverWrapper.SetApplicationCallback(hwManagerDialogLauncher);

                // The launcher is registered as the driver callback before the dialog starts. Only
                // an InvalidCastException from these calls is wrapped; other exceptions pass
                // through unchanged.
                hwManagerDialogLauncher.StartInstallDialog(config);
            }
            catch (InvalidCastException e)
            {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.RethrowNewException);
                throw new HardwareFailureException(
                    "StartInstallDialog failure", e);
            }
            finally
            {
                // Runs on success and on failure: both wrapper objects are disposed and the
                // parameter notification list is refreshed even when the dialog threw.
                hwManagerDialogLauncher.Dispose();
                config.Dispose();
                DeviceQueueManager.RefreshParameterNotificationList();
            }
        }

        /// <summary>
        /// Mirrors InstallSystemDevices, but it prepares the user profile's folder, checks that the
        /// user profile can be written and opens the user settings dialog. The configuration still
        /// carries the master list location.
        /// </summary>
        public static void ConfigureUserDevices()
        {
            if (IsHardwareProfileOpen)
            {
                throw new HardwareFailureException(
                    "Cannot configure user devices when devices are in use.");
            }

            _ValidateProfileInfo();

            string targetDirectory;
            try
            {
                targetDirectory = Path.GetDirectoryName(Path.GetFullPath(UserHardwareProfilePath));
                if (!Directory.Exists(targetDirectory))
                {
                    Directory.CreateDirectory(targetDirectory);
                }
            }
            catch (Exception ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.RethrowNewException);
                throw new HardwareFailureException(
                    "Could not create directory: " + UserHardwareProfilePath,
                    ex);
            }

            if (!_IsFileWriteable(UserHardwareProfilePath))
            {
                s_notification.Error(2002, UserHardwareProfilePath);
                return;
            }

            var config = new HWManagerConfigurationsClass();
            config.SetMasterListConfigurationLocation(Path.GetFullPath(MasterHardwareProfilePath));
            config.SetHardwareProfileName(0, UserProfileName);
            config.SetHardwareProfileConfigurationLocation(0, Path.GetFullPath(UserHardwareProfilePath));

            var hwManagerDialogLauncher = new HWManagerDialogLauncherClass();
            try
            {
                // prepares the callback mechanism for device driver usage
                DeviceDriverWrapper.SetApplicationCallback(hwManagerDialogLauncher);

                hwManagerDialogLauncher.StartUserSettingsDialog(config);
            }
            catch (InvalidCastException e)
            {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.RethrowNewException);
                throw new HardwareFailureException(
                    "StartUserSettingsDialog failure", e);
            }
            finally
            {
                hwManagerDialogLauncher.Dispose();
                config.Dispose();
                DeviceQueueManager.RefreshParameterNotificationList();
            }
        }

        /// <summary>
        /// Becomes true only at the end of a successful OpenHardwareProfile and is reset in the
        /// finally block of CloseHardwareProfile, including when closing fails.
        /// </summary>
        public static bool IsHardwareProfileOpen { get; private set; }

        /// <summary>
        /// Snapshots both profile files, then, with the queue suspended, opens a DmsSession on them
        /// and builds the list of installed devices. Calling it while a profile is already open
        /// takes the snapshots again and leaves the session as it is. On any failure
        /// CloseHardwareProfile undoes the partial open and its own HardwareFailureException is
        /// swallowed so the first error reaches the caller. The queue is resumed either way.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Security",
            "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public static void OpenHardwareProfile()
        {
            bool openSucceeded = false;

            try
            {
                // Request a capture of the current hardware profile (or the default if the 
                // profile does not already exist)
                CaptureSettings.UniqueInstance.CaptureFileSnapshot(MasterHardwareProfilePath, MasterHardwareProfilePath);
                CaptureSettings.UniqueInstance.CaptureFileSnapshot(UserHardwareProfilePath, UserHardwareProfilePath);

                // Suspended while the session opens and the devices are built; the finally block
                // resumes it on every path.
                DeviceQueueManager.SuspendDeviceQueue();

                try
                {
                    if (!IsHardwareProfileOpen)
                    {
                        // The session and every device later built from it share the one
                        // synchronizer created in Initialize.
                        s_dmsSession = new DmsSession(s_synchronizer);
                        s_dmsSession.Open(MasterHardwareProfilePath, UserHardwareProfilePath);
                    }
                }
                catch (HardwareFailureException e)
                {
                    ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.RethrowException);
                    throw;
                }

                try
                {
                    // On a first open IsHardwareProfileOpen is still false here, and
                    // _ScanDmsSessionForPeripherals itself requires that before it scans.
                    if (!IsHardwareProfileOpen)
                    {
                        _ScanDmsSessionForPeripherals();
                        DeviceQueueManager.RefreshParameterNotificationList();
                    }
                }
                catch (PeripheralDeviceException e)
                {
                    ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.RethrowNewException);
                    // The PeripheralDeviceException is reported, and the HardwareFailureException
                    // thrown in its place carries no inner exception.
                    throw new HardwareFailureException("Component error while opening the hardware profile");
                }
                catch (HardwareFailureException e)
                {
                    ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.RethrowException);
                    throw;
                }

                // Both flags are set only after the scan. openSucceeded lets the finally block
                // tell success from an exception in flight without catching that exception.
                openSucceeded = true;
                IsHardwareProfileOpen = true;
            }
            finally
            {
                if (!openSucceeded)
                {
                    try
                    {
                        // Closing clears both device lists and drops the session even if unloading
                        // a device throws.
                        CloseHardwareProfile();
                    }
                    catch (HardwareFailureException ex)
                    {
                        ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.ContinueExecution);
                    }
                }
                DeviceQueueManager.ResumeDeviceQueue();

                _ResetGenerationOfFloatingPointExceptions();
            }
        }

        /// <summary>
        /// With the queue suspended, closes every loaded device, clears both device lists and
        /// closes the session. The lists are cleared and the session closed even if a device fails
        /// to close. The finally block always marks the profile closed, drops the session and
        /// resumes the queue, so a failed close still allows another OpenHardwareProfile.
        /// ExternalException and PeripheralDeviceException are rethrown as
        /// HardwareFailureException; a HardwareFailureException from unloading passes through
        /// unchanged.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Security",
            "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public static void CloseHardwareProfile()
        {
            try
            {
                DeviceQueueManager.SuspendDeviceQueue();

                // Run other specific shutdown logic
                try
                {
                    _UnloadDmsSessionComponents();
                }
                finally
                {
                    // Cleared even when unloading threw, so devices that failed to close are
                    // dropped along with the rest.
                    s_loadedDevices.Clear();
                    s_installedDevices.Clear();

                    // Close the device
                    if (s_dmsSession != null)
                    {
                        s_dmsSession.Close();
                    }
                }
            }
            catch (ExternalException e)
            {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.RethrowNewException);
                throw new HardwareFailureException(
                    "External error while opening the hardware profile", e);
            }
            catch (PeripheralDeviceException e)
            {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.RethrowNewException);
                throw new HardwareFailureException(
                    "Error while opening the hardware profile");
            }
            finally
            {
                IsHardwareProfileOpen = false;
                s_dmsSession = null;
                DeviceQueueManager.RefreshParameterNotificationList();
                DeviceQueueManager.ResumeDeviceQueue();
            }
        }

        /// <summary>
        /// This method is called from OpenHardwareProfile to populate s_installedDevices 
        /// with the available components.
        /// </summary>
        private static void _ScanDmsSessionForPeripherals()
        {
            // Runs only while a session exists and the profile is not yet flagged open;
            // OpenHardwareProfile calls it before setting the flag.
            if (!IsHardwareProfileOpen && s_dmsSession != null)
            {
                var components = s_dmsSession.GetNumberOfAvailableComponents();
                // Components are addressed by index from 0 to count minus 1. Each component's
                // interface type picks the device class, and every device gets the shared
                // synchronizer, the session, its name and its unique id. For example, a count of 3
                // where index 1 throws ExternalException yields devices for indexes 0 and 2 only.
                for (int i = 0; i < components; i++)
                {
                    PeripheralInterface peripheralInterface;
                    try
                    {
                        string name;
                        int uniqueId;
                        peripheralInterface = s_dmsSession.GetComponentInfoFromIndex(i, out name, out uniqueId);

                        switch (peripheralInterface)
                        {
                            case PeripheralInterface.Binary:
                                var binaryDevice = new BinaryDevice(s_synchronizer, s_dmsSession, name, uniqueId);
                                s_installedDevices.Add(binaryDevice);
                                break;
                            case PeripheralInterface.ContinuousBasic:
                                var continuousBasicDevice = new ContinuousBasicDevice(
                                    s_synchronizer,
                                    s_dmsSession,
                                    name,
                                    uniqueId);
                                s_installedDevices.Add(continuousBasicDevice);
                                break;
                            case PeripheralInterface.ContinuousExtended:
                                var continuousExtendedDevice = new ContinuousExtendedDevice(
                                    s_synchronizer,
                                    s_dmsSession,
                                    name,
                                    uniqueId);
                                s_installedDevices.Add(continuousExtendedDevice);
                                break;
                            case PeripheralInterface.Discrete:
                                var discreteDevice = new DiscreteDevice(s_synchronizer, s_dmsSession, name, uniqueId);
                                s_installedDevices.Add(discreteDevice);
                                break;
                            case PeripheralInterface.Generic:
                                var genericDevice = new GenericDevice(s_synchronizer, s_dmsSession, name, uniqueId);
                                s_installedDevices.Add(genericDevice);
                                break;
                            default:
                                // An interface type with no matching device class is reported as
                                // notification 2001 with the component name, and the component is
                                // skipped.
                                s_notification.Error(2001, name);
                                break;
                        }
                    }
                    catch (ExternalException e)
                    {
                        // if this fails, it probably means the component doesn't exist.
                        ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.ContinueExecution);
                    }
                }
            }
        }

        private static void _UnloadDmsSessionComponents()
        {
            // Works on a copy so that changes Close may make to s_loadedDevices do not disturb the
            // loop. Every device gets a close attempt, and a HardwareFailureException from one of
            // them sets the flag instead of stopping the loop; any other exception type ends the
            // loop at once.
            var devicesToUnload = LoadedDevices.ToList();
            bool unloadSucceeded = false;

            foreach (var device in devicesToUnload)
            {
                try
                {
                    // Close the device (this calls Unload for each open parameter in the suite)
                    device.Close();
                }
                catch (HardwareFailureException ex)
                {
                    s_log.ErrorFormat("Device failed to close: {0}", device.Name);
                    ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.ContinueExecution);
                    unloadSucceeded = true;
                }
            }

            // One exception stands for all the failed closes, whose details were already logged
            // and reported per device; the caller clears the lists regardless.
            if (unloadSucceeded)
            {
                throw new HardwareFailureException("One or more devices failed to close during UnloadDmsSessionComponents");
            }
        }

        /// <summary>
        /// Looks at all the subdirectories of the specified directory,
        /// specifically looking for .vin files.  Extracts the CameraDisplayName and
        /// registers a camera for each file found.
        /// </summary>
        [SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule", Justification="Handled in method call.")]
        private static void _ScanForVInputDevices(string baseDirectory)
        {
            // Starts empty, so a missing vinput folder leaves the loop below with nothing to do
            // and Initialize ends with no cameras.
            var directories = new List<string>();

            // ArgumentNullException is caught before ArgumentException, and
            // DirectoryNotFoundException and PathTooLongException before IOException, because each
            // derives from the later type and C# rejects a catch that an earlier one makes
            // unreachable. Every case except a missing folder ends in a HardwareFailureException.
            try
            {
                // Sorting fixes the order in which folders claim names, so duplicate display names
                // get the same suffixes on every run. For example, if folders B and A both hold a
                // camera named Cam, the one in A becomes Cam and the one in B becomes Cam-2.
                directories = Directory.GetDirectories(baseDirectory).ToList();
                directories.Sort();
            }
            catch (ArgumentNullException exception)
            {
                _HandleScanDirectoryFailure(exception);
            }
            catch (ArgumentException exception)
            {
                _HandleScanDirectoryFailure(exception);
            }
            catch (DirectoryNotFoundException exception)
            {
                // A missing vinput folder is not treated as an error: it is reported and the scan
                // finds no cameras.
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.ContinueExecution);
            }
            catch (PathTooLongException exception)
            {
                _HandleScanDirectoryFailure(exception);
            }
            catch (IOException exception)
            {
                _HandleScanDirectoryFailure(exception);
            }
            catch (UnauthorizedAccessException exception)
            {
                _HandleScanDirectoryFailure(exception);
            }

            foreach (string directory in directories)
            {
                // Only the top level of each subfolder is searched; exceptions from this call are
                // not caught here and propagate out of Initialize.
                string[] files = Directory.GetFiles(directory, VInputSearchPattern);
                foreach (string filename in files)
                {
                    // The display name is tried as it is, then with -2, -3 and so on, each
                    // candidate compared case-sensitively against the cameras already registered.
                    // For example, with Cam and Cam-2 already taken, a third file named Cam tries
                    // Cam, then Cam-2, and settles on Cam-3.
                    string initialName = _GetVInputDeviceName(directory, filename);
                    string candidateName = initialName;
                    bool nameIsValid = false;
                    int suffix = 2;

                    while (!nameIsValid)
                    {
                        string nameToSearch = candidateName;
                        var matchingInstalledCameras =
                            s_installedCameras.Where(camera => camera.Name == nameToSearch);

                        if (matchingInstalledCameras.Count() == 0)
                        {
                            nameIsValid = true;
                        }
                        else
                        {
                            candidateName = string.Format(
                                CultureInfo.InvariantCulture,
                                "{0}-{1}",
                                initialName,
                                suffix++);
                        }
                    }

                    // Each camera is built from its folder name, its .vin file name without the
                    // extension and the unique display name chosen above.
                    CameraDevice camera = new CameraDevice(
                        Path.GetFileName(directory),
                        Path.GetFileNameWithoutExtension(filename),
                        candidateName);

                    s_installedCameras.Add(camera);
                }
            }
        }

        /// <summary>
        /// Always throws, so the catch blocks that call it never fall through to the directory
        /// loop.
        /// </summary>
        private static void _HandleScanDirectoryFailure(Exception ex)
        {
            ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.RethrowNewException);
            throw new HardwareFailureException("Failure scanning vinput directories", ex);
        }

        /// <summary>
        /// Prefers the display name read from the .vin file. An empty result or an
        /// ArgumentException falls back to the file name without its extension, so a file cam1.vin
        /// with no display name becomes cam1.
        /// </summary>
        private static string _GetVInputDeviceName(string directoryName, string filename)
        {
            try
            {
                string friendly = VInputWrapper.GetCameraDisplayNameFromVinFile(directoryName, filename);
                if (!String.IsNullOrEmpty(friendly))
                    return friendly;
            }
            catch (ArgumentException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.ContinueExecution);
            }

            // If we didn't find a friendly name in the file, revert to 
            // using the filename without the extension.
            return Path.GetFileNameWithoutExtension(filename);
        }

        /// <summary>
        /// Only valid after Initialize. The wrapper callbacks are cleared first so the wrapper no
        /// longer routes frames or dialogs here, and then the profile is closed. Camera unload,
        /// queue shutdown, synchronizer close and wrapper shutdown run even if closing the profile
        /// throws. The outer finally drops all lists and the synchronizer and clears IsInitialized
        /// even when teardown fails, so Initialize can be called again.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Security",
            "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public static void Shutdown()
        {
            // Error
            if (!IsInitialized)
            {
                throw new HardwareFailureException(
                    "Cannot shutdown the HardwareManager multiple times without Initialize.\n");
            }

            try
            {
                VInputCallbackWrapper.DisplayDialog = null;
                VInputCallbackWrapper.LiveImageAcquired = null;

                if (s_bufferedPixels != null)
                {
                    // The buffer was held once when it was allocated, so this single release
                    // balances that hold.
                    s_bufferedPixels.Release();
                }

                try
                {
                    CloseHardwareProfile();
                }
                finally
                {
                    // UnloadCamera runs after the profile closes but before the queue shuts down,
                    // because switching cameras suspends and resumes the queue itself.
                    UnloadCamera();
                    DeviceQueueManager.Shutdown();
                    s_synchronizer.Close();
                    VInputCallbackWrapper.Shutdown();
                }
            }
            finally
            {
                s_installedDevices = null;
                s_loadedDevices = null;
                s_installedCameras = null;
                IsInitialized = false;
                s_synchronizer = null;
                s_bufferedPixels = null;
                DeviceParameterSuite.ClearAll();
            }
        }

        /// <summary>
        /// Undoes a partial load by closing the device if it is open and removing it from the
        /// loaded list. It then always throws a HardwareFailureException wrapping the caught error,
        /// so the LoadDevice catch blocks that call it never return normally.
        /// </summary>
        private static void _LoadDeviceErrorCleanup(Exception ex, IDevice device)
        {
            if (device != null)
            {
                // Ensure that the device is closed
                if (device.IsOpen)
                {
                    device.Close();
                }

                if (s_loadedDevices.Contains(device))
                {
                    s_loadedDevices.Remove(device);
                }
            }

            throw new HardwareFailureException(
                "HardwareManager failed to load the device.", ex);
        }

        /// <summary>
        /// Finds the one installed device in the category whose name matches case-insensitively,
        /// with both sides upper-cased in the invariant culture; zero or several matches throw. A
        /// device already in the loaded list is returned as it is; otherwise it is opened with the
        /// queue suspended and added to the list. A null name skips the search and ends in the
        /// could-not-be-loaded exception.
        /// </summary>
        public static IDevice LoadDevice(DeviceCategory category, string name)
        {
            IDevice device = null;
            if (name != null)
            {
                // Suspends, and later resumes, only when the queue was running on entry, so a
                // caller that had already suspended it keeps it suspended. UnloadDevice,
                // _SetActiveCamera and ConfigureActiveCamera use the same pattern.
                bool suspendRequired = !DeviceQueueManager.IsQueueSuspended;

                // Deferred query: each Count() and First() below runs the filter over the list
                // again.
                var possibleDevices = s_installedDevices.Where(
                        d => d.Category == category &&
                             d.Name.ToUpperInvariant() == name.ToUpperInvariant());

                if (possibleDevices.Count() == 0)
                {
                    string message =
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "The requested device [{0}] of type [{1}] does not exist.",
                            name,
                            category);

                    throw new HardwareFailureException(message);
                }
                if (possibleDevices.Count() > 1)
                {
                    string message =
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "More than one instance of the requested device [{0}] of type [{1}] exists.",
                            name,
                            category);
                    throw new HardwareFailureException(message);
                }

                if (s_loadedDevices.Contains(possibleDevices.First()))
                {
                    device = possibleDevices.First();
                }
                else
                {
                    try
                    {
                        device = possibleDevices.First();
                        if (suspendRequired)
                        {
                            DeviceQueueManager.SuspendDeviceQueue();
                            s_log.Info("Suspending the queue");
                        }
                        if (!device.IsOpen)
                        {
                            device.Open();
                            // The Contains check keeps a device from being listed twice.
                            if (!s_loadedDevices.Contains(device))
                            {
                                s_loadedDevices.Add(device);
                            }
                        }
                    }
                    catch (HardwareFailureException ex)
                    {
                        ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.RethrowNewException);
                        _LoadDeviceErrorCleanup(ex, device);
                    }
                    catch (DeviceWrapper.DeviceWrapperFailureException ex)
                    {
                        ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.RethrowNewException);
                        _LoadDeviceErrorCleanup(ex, device);
                    }
                    finally
                    {
                        if (suspendRequired)
                        {
                            // Refresh comes before resume, and both run whether the open succeeded
                            // or threw.
                            DeviceQueueManager.RefreshParameterNotificationList();
                            DeviceQueueManager.ResumeDeviceQueue();
                            s_log.Info("Resuming the queue");
                        }
                    }
                }
            }
            // device can only be null here when name was null, because every failing path above
            // throws.
            if (device == null)
            {
                string message =
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "The requested device [{0}] of type [{1}] could not be loaded.",
                        name,
                        category);
                throw new HardwareFailureException(message);
            }

            return device;
        }

        /// <summary>
        /// Counterpart of LoadDevice that searches only the loaded devices, with the same
        /// case-insensitive category and name match and the same zero-or-several checks; a null
        /// name is rejected up front. The device is closed and removed, with the queue suspended if
        /// it was running on entry, and a close failure is rethrown as a HardwareFailureException.
        /// </summary>
        public static void UnloadDevice(DeviceCategory category, string name)
        {            
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            bool suspendRequired = !DeviceQueueManager.IsQueueSuspended;

            var possibleDevices = s_loadedDevices.Where(
                    d => d.Category == category &&
                         d.Name.ToUpperInvariant() == name.ToUpperInvariant());

            if (possibleDevices.Count() == 0)
            {
                string message =
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "The requested device [{0}] of type [{1}] does not exist.",
                        name,
                        category);

                throw new HardwareFailureException(message);
            }
            if (possibleDevices.Count() > 1)
            {
                string message =
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "More than one instance of the requested device [{0}] of type [{1}] exists.",
                        name,
                        category);
                throw new HardwareFailureException(message);
            }

            if (s_loadedDevices.Contains(possibleDevices.First()))
            {
                try
                {
                    IDevice device = possibleDevices.First();
                    if (suspendRequired)
                    {
                        DeviceQueueManager.SuspendDeviceQueue();
                        s_log.Info("Suspending the queue");
                    }
                    if (device.IsOpen)
                    {
                        device.Close();
                        s_loadedDevices.Remove(device);
                    }
                }
                catch (HardwareFailureException ex)
                {
                    ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.RethrowNewException);
                    throw new HardwareFailureException("HardwareManager failed to unload the device.", ex);
                }
                finally
                {
                    if (suspendRequired)
                    {
                        DeviceQueueManager.RefreshParameterNotificationList();
                        DeviceQueueManager.ResumeDeviceQueue();
                        s_log.Info("Resuming the queue");
                    }
                }
            }
        }

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// AsReadOnly wraps the live list rather than copying it, so a collection a caller holds on
        /// to shows later loads, unloads and clears.
        /// </summary>
        public static ReadOnlyCollection<IDevice> InstalledDevices
        {
            get { return s_installedDevices.AsReadOnly(); }
        }

        public static ReadOnlyCollection<CameraDevice> InstalledCameras
        {
            get { return s_installedCameras.AsReadOnly(); }
        }

        public static ReadOnlyCollection<IDevice> LoadedDevices
        {
            get { return s_loadedDevices.AsReadOnly(); }
        }

        /// <summary>
        /// The active camera is checked first because _SetActiveCamera does not add it to the
        /// loaded list; otherwise the first loaded device with the id is returned, or null if there
        /// is none.
        /// </summary>
        public static IDevice LookupDevice(int uniqueID)
        {
            // the static active camera is only stored temporarily in the loaded devices
            // as a convenience to future queries for parameters or functions
            if (ActiveCamera != null && ActiveCamera.UniqueID == uniqueID)
            {
                return ActiveCamera;
            }
            else
            {
                return LoadedDevices.FirstOrDefault(device => device.UniqueID == uniqueID);
            }
        }

        /// <summary>
        /// Look up the device parameter by name. Does the specified device exist, and if so does
        /// it contain the specified device parameter?
        /// </summary>
        /// <param name="uniqueID">the unique id assigned to the device</param>
        /// <param name="parameterName">the human-friendly parameter name</param>
        /// <returns>the IDeviceParameter if found, otherwise null</returns>
        public static IDeviceParameter LookupDeviceParameter(int uniqueID, string parameterName)
        {
            // The device is resolved through LookupDevice, so the active camera's parameters can
            // be found too; a name that exists but belongs to a function returns null here.
            IDevice device = LookupDevice(uniqueID);
            
            if (device != null)
            {
                DeviceParameterSuite parameterSuite = DeviceParameterSuite.GetSuite(device.UniqueID);
                IDeviceParameter parameter;

                // Must be valid and not a device function
                if (parameterSuite != null &&
                    parameterSuite.TryGetValue(parameterName, out parameter) &&
                    !parameter.IsFunction)
                {
                    return parameter;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks up the specified device, and checks whether it contains the specified 
        /// device function.
        /// </summary>
        /// <param name="uniqueID">the id of the device (to uniquely identify it)</param>
        /// <param name="functionName">the parameter key name of the function</param>
        /// <returns>The device function if found, otherwise null</returns>
        public static IDeviceParameter LookupDeviceFunction(int uniqueID, string functionName)
        {
            // Mirror of LookupDeviceParameter with the IsFunction test inverted, so a plain
            // parameter of that name returns null.
            IDevice device = LookupDevice(uniqueID);
            
            if (device != null)
            {
                DeviceParameterSuite parameterSuite = DeviceParameterSuite.GetSuite(device.UniqueID);
                IDeviceParameter function;

                // Must be valid and a device function
                if (parameterSuite != null &&
                    parameterSuite.TryGetValue(functionName, out function) &&
                    function.IsFunction)
                {
                    return function;
                }
            }
            return null;
        }

        public static CameraDevice ActiveCamera { get; private set; }

        public static event EventHandler<EventArgs> ActiveCameraChanged;

        private static void _RaiseActiveCameraChanged(EventArgs e)
        {
            // The delegate is copied first so that an unsubscribe on another thread between the
            // null check and the call cannot leave a null to invoke; the sender is null because
            // the event is static.
            var handler = ActiveCameraChanged;
            if (handler != null)
                handler(null, e);
        }

        /// <summary>
        /// This method and ServicePositionUpdateTimers do nothing while the session is null, as it
        /// is before any profile has opened and after one closes.
        /// </summary>
        public static void ResolveDeferredComponentPositions()
        {
            if (s_dmsSession != null)
            {
                s_log.Info("Calling s_dmsSession.ResolveDeferredComponentPositions");
                s_dmsSession.ResolveDeferredComponentPositions();
                s_log.Debug("Returned from s_dmsSession.ResolveDeferredComponentPositions");
            }
        }

        public static void ServicePositionUpdateTimers()
        {
            if (s_dmsSession != null)
            {
                s_dmsSession.ServicePositionUpdateTimers();
            }
        }

        /// <summary>
        /// Matches the camera name exactly and case-sensitively against the installed cameras,
        /// takes the first match and activates it on the requested channel; an unknown name throws
        /// HardwareFailureException. The returned channel is the one the camera reports after
        /// opening, which may differ from the one requested.
        /// </summary>
        public static int SetActiveCameraByName(string cameraName, int channelIndex)
        {
            if (string.IsNullOrEmpty(cameraName))
            {
                throw new ArgumentException(
                    "The camera name cannot be null or empty. To unload the camera use UnloadCamera");
            }

            var matchingCameras = s_installedCameras.Where(device => device.Name == cameraName);
            if (matchingCameras.Count() > 0)
            {
                channelIndex = _SetActiveCamera(matchingCameras.First(), channelIndex);
            }
            else
            {
                throw new HardwareFailureException("Cannot make an unavailable camera active.");
            }

            return channelIndex;
        }

        /// <summary>
        /// Compares DriverName ordinally and case-insensitively and returns the display name of the
        /// first matching camera, or null when none matches.
        /// </summary>
        public static string GetCameraNameFromDriver(string driverName)
        {
            var matchingCameras = s_installedCameras.Where(
                device => string.Compare(device.DriverName, driverName, StringComparison.OrdinalIgnoreCase) == 0);

            return (matchingCameras.Count() > 0) ? matchingCameras.First().Name : null;
        }

        /// <summary>
        /// Does nothing when no camera is active; the channel argument of 0 is ignored when the
        /// camera is null.
        /// </summary>
        public static void UnloadCamera()
        {
            if (ActiveCamera != null)
            {
                _SetActiveCamera(null, 0);
            }
        }

        /// <summary>
        /// Rejects a negative channel only for a real camera, then acts only when the camera
        /// reference changes or the same camera is asked for another channel. For example, with
        /// camera A active on channel 0, a call with A and 1 closes A, sets channel 1, reopens A
        /// and returns A's resulting channel. The same call with channel 0 does nothing and returns
        /// 0.
        /// </summary>
        private static int _SetActiveCamera(CameraDevice camera, int channelIndex)
        {
            if (camera != null && channelIndex < 0)
            {
                throw new ArgumentException("Channel index for a camera must be at least 0");
            }

            if (camera != null && !s_installedCameras.Contains(camera))
            {
                throw new HardwareFailureException("Cannot make an unavailable camera active.");
            }

            // The object casts force a reference comparison and bypass any equality operator
            // CameraDevice may define.
            if ((object)camera != (object)ActiveCamera ||
                ((camera != null) && (camera.Channel != channelIndex)))
            {
                CameraDevice oldCamera = ActiveCamera;
                bool suspendRequired = !DeviceQueueManager.IsQueueSuspended;

                if (suspendRequired)
                {
                    DeviceQueueManager.SuspendDeviceQueue();
                    s_log.Info("Suspending the queue");
                }

                try
                {
                    // unload the active camera before loading a new one
                    if (ActiveCamera != null)
                    {
                        // The old camera is closed before ActiveCamera is replaced, so it is shut
                        // before the new one opens.
                        ActiveCamera.Close();
                    }

                    ActiveCamera = camera;
                    if (ActiveCamera != null)
                    {
                        ActiveCamera.SetDefaultCameraChannel(channelIndex);
                        ActiveCamera.Open();
                        channelIndex = ActiveCamera.Channel;
                    }
                }
                catch (HardwareFailureException e)
                {
                    // A camera that failed to open is not left active; the finally block then
                    // raises ActiveCameraChanged if this differs from the old camera.
                    ActiveCamera = null;
                    ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.RethrowException);
                    throw;
                }
                finally
                {
                    if (suspendRequired)
                    {
                        DeviceQueueManager.RefreshParameterNotificationList();
                        DeviceQueueManager.ResumeDeviceQueue();
                        s_log.Info("Resuming the queue");
                    }
                    // The event fires only when the camera object actually changed, not for a
                    // channel switch; when no camera remains, AppContext.FlushQueue runs after the
                    // event.
                    if ((object)oldCamera != (object)ActiveCamera)
                    {
                        _RaiseActiveCameraChanged(new EventArgs());
                        if (ActiveCamera == null)
                        {
                            AppContext.FlushQueue();
                        }
                    }
                }
            }

            return channelIndex;
        }

        public static event EventHandler<LiveFrameReadyEventArgs> LiveFrameReady;
        /// <summary>
        /// Called by the VInput wrapper for each live frame. It reads the frame id and the driver
        /// pixels, copies them into the reusable buffer, releases the driver pixels and posts
        /// LiveFrameReady. The buffer is reallocated only when width, height or bit depth changes,
        /// and a 32-bit frame throws instead of being copied. Every event carries this same buffer
        /// object, which the next frame overwrites in place, so handlers that keep pixels must copy
        /// them.
        /// </summary>
        private static void _LiveImageAcquiredCallback()
        {
            // A frame that arrives with no active camera is logged and dropped.
            if (ActiveCamera == null)
            {
                s_log.Fatal(@"ActiveCameraDevice is null in _HandleLiveImageAcquiredEvent");
                return;
            }

            int frameId = ActiveCamera.GetFrameSeed((int)DataFrame.Current);
            Pixels pixels = ActiveCamera.LivePixels;
            // Held so the driver pixels stay valid while they are copied; they are released right
            // after the copy.
            pixels.Hold();
            if (s_bufferedPixels == null ||
                s_bufferedPixels.Width != pixels.Width ||
                s_bufferedPixels.Height != pixels.Height ||
                s_bufferedPixels.BitDepth != pixels.BitDepth)
            {
                if (s_bufferedPixels != null)
                {
                    s_bufferedPixels.Release();
                    s_bufferedPixels = null;
                }

                if (pixels.BitDepth != 32)
                {
                    s_bufferedPixels = Pixels.Factory(pixels.Width, pixels.Height, pixels.BitDepth);
                    s_bufferedPixels.Hold();
                }
                else
                {
                    throw new HardwareFailureException("Invalid bit depth");
                }
            }

            // We used to keep hold of the pixels and release them after the event was raised, but that caused
            // an exception if the camera was changed while the event was being raised (or if additional live image
            // messages were queued up (The camera wrapper limits the queue to one message, but we could have an
            // unbounded number)). Although this will use more memory, we need to get the pixels out of the driver wrapper.
            s_bufferedPixels.CopyFrom(pixels);
            pixels.Release();

            _RaiseLiveFrameReadyEvent(frameId, s_bufferedPixels);
        }

        /// <summary>
        /// Runs on the captured context and reads LiveFrameReady again there, so handlers removed
        /// after posting are not called, and a frame posted while there were subscribers may find
        /// none.
        /// </summary>
        private static void _RaiseCallback(object obj)
        {
            var handler = LiveFrameReady;
            if (handler != null)
            {
                handler(null, (LiveFrameReadyEventArgs)obj);
            }
        }

        private static void _RaiseLiveFrameReadyEvent(int frameId, Pixels livePixels)
        {
            var handler = LiveFrameReady;
            if (handler != null)
            {
                // Post is asynchronous, so this returns before the handlers run; the arguments
                // capture the frame id and the shared buffer.
                s_parentSynchronizationContext.Post(_RaiseCallback, new LiveFrameReadyEventArgs(frameId, livePixels));
            }
        }

        /// <summary>
        /// Returned by ActiveCameraName when no camera is active, so callers get a name they can
        /// display instead of null.
        /// </summary>
        public const string NoActiveCamera = "No Camera";
        public static string ActiveCameraName
        {
            get { return ActiveCamera != null ? ActiveCamera.Name : NoActiveCamera; }
        }

        /// <summary>
        /// Runs the active camera's configuration, suspending the queue first if it was running;
        /// with no active camera it throws ArgumentException.
        /// </summary>
        public static void ConfigureActiveCamera()
        {
            bool suspendRequired = !DeviceQueueManager.IsQueueSuspended;
            if (ActiveCamera != null)
            {
                if (suspendRequired)
                {
                    DeviceQueueManager.SuspendDeviceQueue();
                    s_log.Info("Suspending the queue");
                }
                try
                {
                    ActiveCamera.Configure();
                }
                finally
                {
                    if (suspendRequired)
                    {
                        DeviceQueueManager.RefreshParameterNotificationList();
                        DeviceQueueManager.ResumeDeviceQueue();
                        s_log.Info("Resuming the queue");
                    }
                }
            }
            else
            {
                throw new ArgumentException("There is no active camera to configure");
            }
        }

        /// <summary>
        /// Dialogs requested by the VInput wrapper go to CameraDisplayDialog when it is set;
        /// otherwise QueryUser shows them, with DialogResult.Ok passed as the final argument.
        /// </summary>
        private static DialogResult _VInputDialogDisplayCallback(string message, string caption,
                                               DialogButtonType buttonType, DialogIconType iconType)
        {
            var dialogCallback = CameraDisplayDialog;
            if (dialogCallback != null)
            {
                return dialogCallback(message, caption, buttonType, iconType);
            }

            return QueryUser.DisplayDialog(message, caption, buttonType, iconType, DialogResult.Ok);
        }
    }
}
