/*
 * Refreshes the calibration files for one instrument serial number through three directories: the
 * USB drive whose volume name matches that serial, a per-serial cache under the MiniMax directory,
 * and the current calibration directory from which SmmCalibrationV10 builds its shading and dark
 * image paths. LoadFiles first clears the factory's calibration and empties the current directory.
 * It then drops the cache if its version GUID differs from the drive's, and fills the cache from
 * the drive when the cache is missing. Finally it runs the factory's version upgrade on the cache
 * and copies the cache into the current directory. Calibration files are the .cal, Shading* and
 * DarkImage* files.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GALRARIX.CommonComponents.Logging;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
    public static class SmmProgramDataFileLoader
    {
        private static readonly ISoftwareLog _logger = LoggerFactory.Logger;

		/// <summary>
		/// Parameters left null fall back to the process-wide directory finder and to a USB finder
		/// for the serial. Exceptions from deleting files or reading the cache directory's state
		/// propagate to the caller; other failures are logged and end the method early.
		/// </summary>
		public static void LoadFiles(int serialNumber, ISmmDirectoryFinder smmDirFinder = null, ISmmUsbFinder smmUsbDirFinder = null)
        {
			if (smmDirFinder == null)
			{
				smmDirFinder = SmmDirectoryFinder.Get();
			}

            string cacheDirName = SmmFileNameConstants.GetCacheDirName(serialNumber);

            var miniMaxDir = new DirectoryInfo(smmDirFinder.MiniMaxDirectory);
            string cacheDirPath = Path.Combine(miniMaxDir.FullName, cacheDirName);
            var cacheDir = new DirectoryInfo(cacheDirPath);

            _logger.Debug(string.Format("MiniMaxCalibration: LoadFiles(serialNumber:{0}) cacheDir:{1}", serialNumber, cacheDirPath));

            SmmCalibrationFactory.Instance.ClearMiniMaxCalibration();

            var curMiniMaxCalDir = new DirectoryInfo(smmDirFinder.CurrentMiniMaxCalDirectory);

            // clear out the 'current MiniMax calibration' directory
            // If this step does not occur then a stale calibration could conceivably be
            // loaded from this location.
			DeleteCalibrationFilesAndDirectory(curMiniMaxCalDir.FullName);

			if (smmUsbDirFinder == null)
			{
				smmUsbDirFinder = SmmUsbFinder.GetMiniMaxUsbFinder(serialNumber);
			}

			// A mismatch deletes the cache so the block below refills it from the drive. A missing
			// drive or an unreadable version file counts as a match, so the cache is kept.
			if (cacheDir.Exists && !CalCacheAndUsbVersionGUIDsMatch(smmUsbDirFinder, cacheDir))
            {
                // the version GUID is different or cant be read, dump the cache
                _logger.Debug("MiniMaxCalibration: clearing out stale cache directory");
                DeleteCalibrationFilesAndDirectory(cacheDir.FullName);
            }

            try
            {
                // DirectoryInfo caches its Exists state from the first read, which happened above,
                // so Refresh is needed to see the deletion just made.
                cacheDir.Refresh();
            }
            catch(Exception e)
            {
                _logger.Warning(string.Format("MiniMaxCalibration: unable to get directory state for {0}: {1}", cacheDirPath, e.Message));
                throw;
            }

            if (!cacheDir.Exists)
            {
                // load files from the flash drive
                // The cache directory does not exist, therefore
                // go to flash drive to update it from USB
				var usbMiniMaxDir = smmUsbDirFinder.MiniMaxUsbDirInfo;
                // With no drive and no cache there is nothing to load, and the current directory
                // stays empty.
                if (usbMiniMaxDir == null)
                {
                    return;
                }

                FileInfo[] filesFromUsbDrive = GetCalibrationFiles(usbMiniMaxDir.FullName);
                if (filesFromUsbDrive.Length < 1)
                {
                    _logger.Warning(string.Format("MiniMaxCalibration: no calibration files found in {0}", cacheDirPath));
                    return;
                }

                // The cache is filled only here. On failure the method returns before any upgrade
                // or copy into the current directory.
                if (!CopyCalibrationFiles(filesFromUsbDrive, cacheDirPath))
                {
                    return;
                }
            }

            // load from cache
            FileInfo[] filesFromCache = GetCalibrationFiles(cacheDirPath);
            if (filesFromCache.Length < 1)
            {
                _logger.Warning(string.Format("MiniMaxCalibration: no calibration files found in {0}", cacheDirPath));
                return;
            }

            // The upgrade runs on the cache before the copy. The copy uses the file list read
            // before the upgrade, so only those file names reach the current directory.
            SmmCalibrationFactory.UpgradeCalibrationFileVersion(cacheDir);

            CopyCalibrationFiles(filesFromCache, curMiniMaxCalDir.FullName);
        }


        /// <summary>
        /// Returns the .cal, Shading* and DarkImage* files concatenated in that order, so a name
        /// matching two patterns, such as "Shading.cal", appears twice. A missing directory gives
        /// an empty array, and so does any listing error, which is also logged.
        /// </summary>
        private static FileInfo[] GetCalibrationFiles(string srcPath)
        {
            try
            {
                var dirInfo = new DirectoryInfo(srcPath);

                if (!dirInfo.Exists)
                {
                    return new FileInfo[0];
                }

                FileInfo[] calFiles = dirInfo.GetFiles("*.cal");
                FileInfo[] shadingFiles = dirInfo.GetFiles("Shading*.*");
                FileInfo[] darkImageFiles = dirInfo.GetFiles("DarkImage*.*");

                var allFiles = new List<FileInfo>();
                foreach (var f in calFiles)
                {
                    allFiles.Add(f);
                }
                foreach (var f in shadingFiles)
                {
                    allFiles.Add(f);
                }
                foreach (var f in darkImageFiles)
                {
                    allFiles.Add(f);
                }

                return allFiles.ToArray();
            }
            catch (Exception e)
            {
                _logger.Warning(string.Format("MiniMaxCalibration: unable to get list of calibratipon files on {0}: {1}", srcPath, e.Message));
            }
            return new FileInfo[0];
        }


        /// <summary>
        /// Deletes the listed calibration files first, then deletes the directory and everything
        /// left in it recursively. Failures are logged and rethrown, so a locked file stops the
        /// whole deletion.
        /// </summary>
        private static void DeleteCalibrationFilesAndDirectory(string dirPath)
        {
            FileInfo[] calFiles = GetCalibrationFiles(dirPath);
            foreach (FileInfo f in calFiles)
            {
                try
                {
                    f.Delete();
                }
                catch (Exception e)
                {
                    _logger.Warning(string.Format("MiniMaxCalibration: unable to delete calibration file {0}: {1}", f.FullName, e.Message));
                    throw;
                }
            }

            try
            {
                if (Directory.Exists(dirPath))
                {
                    Directory.Delete(dirPath, true);
                }
            }
            catch (Exception e)
            {
                _logger.Warning(string.Format("MiniMaxCalibration: unable to delete calibration directory {0}: {1}", dirPath, e.Message));
                throw;
            }
        }


        /// <summary>
        /// Empties and recreates the destination, then copies each file under its own name,
        /// overwriting. Any failure returns false, including one thrown while emptying the
        /// destination. Files copied before a failure stay in place.
        /// </summary>
        private static bool CopyCalibrationFiles(FileInfo[] files, string dstPath)
        {
            try
            {
                // Create the directory if it doesnt exist
                var dir = new DirectoryInfo(dstPath);

                if (dir.Exists)
                {
                    DeleteCalibrationFilesAndDirectory(dstPath);
                }

                try
                {
                    Directory.CreateDirectory(dstPath);
                }
                catch(Exception e)
                {
                    _logger.Warning(string.Format("MiniMaxCalibration: unable to create {0} directory: {1}", dstPath, e.Message));
                    return false;
                }

                foreach (FileInfo srcFile in files)
                {
                    // do a copy operation from the input path to the cache path
                    string dstFilePath = Path.Combine(dir.FullName, srcFile.Name);
                    srcFile.CopyTo(dstFilePath, true);
                }
                return true;
            }
            catch (Exception e)
            {
                _logger.Warning(string.Format("MiniMaxCalibration: unable to copy files to {0}: {1}", dstPath, e.Message));
            }
            return false;
        }

        /// <summary>
        /// Decides whether the cache may be kept. It returns true when the drive is absent, when
        /// the drive lacks exactly one version file, when either version file is empty, or when any
        /// read fails. It returns false when the cache directory is missing or lacks exactly one
        /// version file. Otherwise the trimmed first lines are compared ordinally, so " 1A " and
        /// "1A" match but "1a" does not.
        /// </summary>
        private static bool CalCacheAndUsbVersionGUIDsMatch(ISmmUsbFinder usbFinder, DirectoryInfo cacheDir)
        {
			try
			{
				if (!cacheDir.Exists)
				{
					return false;
				}

				var miniMaxUsbDirInfo = usbFinder.MiniMaxUsbDirInfo;

				// if the flash drive is not currently connected, assume that 
				// the cache dir versioning matches.  If the USB is removed we don't
				// want to blow out the cache files.
				if (miniMaxUsbDirInfo == null)
				{
					return true;
				}

				miniMaxUsbDirInfo.Refresh();
				FileInfo[] usbDriveVersionFileInfo = miniMaxUsbDirInfo.GetFiles(SmmFileNameConstants.GetCalibrationVersionFileName());
				if (usbDriveVersionFileInfo.Length != 1)
				{
					return true;
				}

				string usbDriveVersionGuid = string.Empty;
				using (var reader = new StreamReader(usbDriveVersionFileInfo[0].FullName))
				{
					string line = reader.ReadLine();
					if (line == null)
					{
						return true;
					}
					usbDriveVersionGuid = line.Trim();
				}

				FileInfo[] cacheDirVersionFileInfo = cacheDir.GetFiles(SmmFileNameConstants.GetCalibrationVersionFileName());
				if (cacheDirVersionFileInfo.Length != 1)
				{
					return false;
				}

				string cacheDirVersionGuid;
				using (var reader = new StreamReader(cacheDirVersionFileInfo[0].FullName))
				{
					string line = reader.ReadLine();
					if (line == null)
					{
						return true;
					}
					cacheDirVersionGuid = line.Trim();
				}

				return cacheDirVersionGuid.Equals(usbDriveVersionGuid);
			}
			catch (Exception e)
			{
				_logger.Warning(string.Format("MiniMaxCalibration: unable to read calibration version file: {0}", e.Message));
			}

			// assume that if the files cannot be read that the cache dir still matches
			return true;
        }
    }
}
