/*
 * Finds one instrument's USB drive by matching volume labels against the name SmmFileNameConstants
 * gives for its serial number. The drive list is scanned anew on each MiniMaxUsbDirInfo read, so
 * the result follows drives being plugged in or removed; when no drive matches, the property gives
 * null.
 */
using System;
using GALRARIX.CommonComponents.Logging;
using System.IO;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
    public class SmmUsbFinder : ISmmUsbFinder
    {
		private readonly int _serialNumber;

		private static readonly ISoftwareLog _logger = LoggerFactory.Logger;

        public static ISmmUsbFinder GetMiniMaxUsbFinder(int serialNumber)
        {
			return new SmmUsbFinder(serialNumber);
        }

		private SmmUsbFinder()
		{
		}

        private SmmUsbFinder(int serialNumber)
        {
            _serialNumber = serialNumber;
        }

        private static DriveInfo GetUsbDriveInfo(int serialNumber)
        {
            DriveInfo[] allDrives;
            try
            {
                allDrives = DriveInfo.GetDrives();
            }
            catch (Exception e)
            {
                _logger.Warning(string.Format("iLumeCalibration: Unable to get list of drives: {0}", e.Message));
                return null;
            }

            if (allDrives.Length < 1)
            {
                _logger.Warning("iLumeCalibration: no drives found");
                return null;
            }

            DriveInfo miniMaxUsbDriveInfo = null;
            string errors = string.Empty;

            string volumeName = SmmFileNameConstants.GetFlashDriveVolumeName(serialNumber);

            // Ready drives are checked in the order DriveInfo.GetDrives returns them, and the
            // first whose label equals the expected name exactly, case included, wins. An error on
            // one drive is collected rather than stopping the scan.
            foreach (DriveInfo driveInfo in allDrives)
            {
                try
                {
                    if (!driveInfo.IsReady)
                    {
                        continue;
                    }

                    string volLabel = driveInfo.VolumeLabel;
                    if(!volLabel.Equals(volumeName))
                    {
                        continue;
                    }

                    miniMaxUsbDriveInfo = driveInfo;  // this is the drive we want!
                    break;
                }
                catch (Exception e)
                {
                    // The first error is prefixed with ":" and later ones with ",". Two failures
                    // therefore append ": E:\: msg, F:\: msg" to the warning text.
                    errors += string.Format("{0} {1}: {2}", (errors.Length == 0) ? ":" : ",", driveInfo.Name, e.Message);
                    continue;
                }
            }
            // The collected errors are logged only when no drive matched.
            if (miniMaxUsbDriveInfo == null)
            {
                _logger.Warning(string.Format("iLumeCalibration: Unable to find iLume USB drive{0}", errors));
            }
            return miniMaxUsbDriveInfo;
        }

        public DirectoryInfo MiniMaxUsbDirInfo
        {
            get
            {
                DriveInfo usbDrive = GetUsbDriveInfo(_serialNumber);
                if (usbDrive == null)
                {
                    return null;
                }

                return usbDrive.RootDirectory;
            }
        }
    }
}
