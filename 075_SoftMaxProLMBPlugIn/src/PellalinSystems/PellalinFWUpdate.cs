/*
 * Singleton that brings the device's firmware, bootloader and NVRAM up to date from files listed
 * in the system update package. GetLatestFwVersionAndFileInfo reads the first MiniMax row into a
 * five-item tuple, which is then passed to Update. Update loops at most ten times, querying the
 * device on each pass. It repairs the device through downloads when the info query fails,
 * downloads firmware or bootloader when the versions differ, and returns true once the NVRAM
 * update succeeds on current firmware. Failures are reported to the error handler, which is shared
 * with PellalinResponseHandler.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using Nordanix.ResourceReader;
using Hw.Communication.MiniMax;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.Hw.Communication.Fw.Interfaces;
using SoftMaxPro.LMBPlugIn.Properties;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.ParadigmPlugIn.UpdateUtility;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
	internal class PellalinFWUpdate : IPellalinFWUpdate
	{
		/// <summary>
		/// Looked for in the raw reply to a failed info query, to tell that the device is running
		/// its bootloader.
		/// </summary>
		private const string FW_BOOTLOADER = "BOOTLOADER";
		private static volatile IPellalinFWUpdate _instance;
		private static readonly object SyncRoot = new object();
		private ErrorHandlingImp _errorHandling;
		private readonly PellalinResponseHandler _pellalinResponseHandler;
		private readonly ISoftwareLog _logger = LoggerFactory.Logger;

		private PellalinFWUpdate()
		{
			_pellalinResponseHandler = PellalinResponseHandler.Instance;
		}

		/// <summary>
		/// Creation of class via singleton pattern
		/// </summary>
		internal static IPellalinFWUpdate Instance
		{
			get
			{
				if (_instance == null)
				{
					lock (SyncRoot)
					{
						if (_instance == null)
							_instance = new PellalinFWUpdate();
					}
				}
				return _instance;
			}
		}

		/// <summary>
		/// Setting this also passes the handler to PellalinResponseHandler.
		/// </summary>
		public ErrorHandlingImp ErrorHandling
		{
			get { return _errorHandling; }
			set
			{
				_errorHandling = value;
				_pellalinResponseHandler.ErrorHandling = value;
			}
		}

		/// <summary>
		/// Performs the update check and conditional update of the device.
		/// </summary>
		/// <param name="pellalinConnection">Pellalin connection for communications</param>
		/// <param name="latestFwVersionAndFileInfo">Latest firmware and file information</param>
		/// <param name="onUpdateAction">Action to perform when an update/restore is needed (optional, pass null)</param>
		/// <returns>Returns whether the update process succeeded</returns>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public bool Update(IFwConnection pellalinConnection, Tuple<string, string, string, string, string> latestFwVersionAndFileInfo, Action onUpdateAction)
		{
			// The tuple order, as built by GetLatestFwVersionAndFileInfo, is firmware version,
			// firmware path, bootloader version, bootloader path, NVRAM path.
			var latestFwVersion = latestFwVersionAndFileInfo.Item1;
			var latestFwFilePath = latestFwVersionAndFileInfo.Item2;
			var latestBootVersion = latestFwVersionAndFileInfo.Item3;
			var latestBootFilePath = latestFwVersionAndFileInfo.Item4;
			var latestNvramFilePath = latestFwVersionAndFileInfo.Item5;
			Action onUpdate = onUpdateAction;
			if (pellalinConnection == null ||
				latestFwVersion == null ||
				latestFwFilePath == null ||
				latestBootVersion == null ||
				latestBootFilePath == null ||
				latestNvramFilePath == null)
				throw new ArgumentNullException(LMBPlugIn.Properties.Resources.ExceptionArgumentNull);

			// Returns early only when both the path and the version are empty. If just one is
			// empty, the update goes ahead.
			if (latestFwFilePath.Length < 1 && latestFwVersion.Length < 1)
			{
				_logger.Warning(String.Format(CultureInfo.CurrentCulture, 
					"Unable to get latest MiniMax firmware information, not doing update"));
				return false;
			}
			if (latestBootFilePath.Length < 1 && latestBootFilePath.Length < 1)
			{
				_logger.Warning(String.Format(CultureInfo.CurrentCulture,
					"Unable to get latest MiniMax bootloader file information, not doing update"));
				return false;
			}

			// note: re-starts could lead to infinite loop if there is a fw/device problem.  Limit to 10.
			for (int ii = 10; ii > 0; --ii)
			{
				// The info command is tried at most twice, with a two-second pause between the
				// tries.
				var infoCmdTry = 2;
				IFwTypedResponse<MiniMaxHwInfo> infoResponse;
				do
				{
					infoResponse = MiniMaxCommandFactory.CreateInfoCommand().Execute(pellalinConnection.FwCommunication);
					if (!infoResponse.IsError)
						break;
					if (--infoCmdTry == 0)
						break;
					Thread.Sleep(2000);
				} while (true);

				if (infoResponse.IsError)
				{
					// onUpdate runs at most once per Update call, just before the first repair or
					// download, and is then cleared.
					if (onUpdate != null)
					{
						onUpdate();
						onUpdate = null;
					}

					// A false result ends the update. A true result re-queries the device on the
					// next pass, after a download.
					if (!ProcessError(pellalinConnection, latestFwFilePath, latestBootFilePath, infoResponse))
						return false;
					continue;
				}
				MiniMaxHwInfo installedFWInfo = infoResponse.Response;

				// If firmware is current but the NVRAM update fails, the loop runs again and ends
				// up reporting too many retries after ten passes.
				if (!IsFwUpdateNeeded(installedFWInfo, latestFwVersion))
				{
                     if (PerformNvramUpdate(pellalinConnection, latestNvramFilePath, installedFWInfo))
                    {
                       return true;
                    }
				}
				else
				{
					if (onUpdate != null)
					{
						onUpdate();
						onUpdate = null;
					}

					// An installed major below 1 gets the bootloader file first, and the next pass
					// then checks again. Example: "0.9" has major 0. An unparsable major is
					// int.MinValue, which also falls here.
					if (PellalinFwVersion.Parse(installedFWInfo.FirmwareVersion).Major < 1)
					{
						IFwTypedResponse<string> dwnldResponse = MiniMaxCommandFactory.CreateFWDownloadCommand(latestBootFilePath).Execute(pellalinConnection.FwCommunication);
						if (dwnldResponse.IsError)
						{
							// Download failures are only logged. The next pass queries the device
							// again.
							_logger.Warning(String.Format(CultureInfo.CurrentCulture, "Bootloader download failed: {0}", dwnldResponse.ErrorMessage));
						}
					}
					else
					{
						IFwTypedResponse<string> dwnldResponse = MiniMaxCommandFactory.CreateFWDownloadCommand(latestFwFilePath).Execute(pellalinConnection.FwCommunication);
						if (dwnldResponse.IsError)
						{
							_logger.Warning(String.Format(CultureInfo.CurrentCulture, "Firmware download failed: {0}", dwnldResponse.ErrorMessage));
						}
					}
				}
			}
			// Reached only after ten passes without success.
			if (_errorHandling != null)
			{
				_errorHandling.SetLastError(AcquisitionErrors.MiniMaxFWDownloadFailedWithArgs, new object[] { "Too many retries trying to update MiniMax bootloader and/or firmware" }, false);
			}
			return false;
		}

		private bool ProcessError(IFwConnection pellalinConnection, string latestFwFilePath, string latestBootFilePath, IFwTypedResponse<MiniMaxHwInfo> infoResponse)
		{
			// The checksum reset must succeed before any repair download is tried. If it fails,
			// the original info error is reported.
			bool resetSuccessful = MiniMaxCommandFwDownload.SendResetChecksumRecord(pellalinConnection.FwCommunication);
			if (!resetSuccessful)
			{
				if (_errorHandling != null)
				{
					_errorHandling.SetLastError(AcquisitionErrors.MiniMaxFWDownloadFailedWithArgs, new object[] { infoResponse.ErrorMessage }, false);
				}
				return false;
			}
			//download new fw via bootloader. 
			if (infoResponse.LastResponse.Contains(FW_BOOTLOADER))
			{
				_logger.Warning("MiniMax firmware is running bootloader.  Restarting firmware download.");
				IFwTypedResponse<string> dwnldResponse = MiniMaxCommandFactory.CreateFWDownloadCommand(latestFwFilePath).Execute(pellalinConnection.FwCommunication);
				if (dwnldResponse.IsError)
				{
					_logger.Warning(String.Format(CultureInfo.CurrentCulture, "Firmware download restart failed: {0}", dwnldResponse.ErrorMessage));
				}
				return true;
			}
			_logger.Warning("MiniMax firmware is running v1 bootloader.  Updating bootloader.");
			var response = MiniMaxCommandFactory.CreateFWDownloadCommand(latestBootFilePath).Execute(pellalinConnection.FwCommunication);
			if (response.IsError)
			{
				_logger.Warning(String.Format(CultureInfo.CurrentCulture, "Bootloader download failed: {0}", response.ErrorMessage));
			}
			return true;
		}

		private bool PerformNvramUpdate(IFwConnection pellalinConnection, string latestNvramFilePath, MiniMaxHwInfo miniMaxHwInfo)
		{
			if (PellalinNVRAMUpdater.Update(miniMaxHwInfo, latestNvramFilePath, pellalinConnection.FwCommunication))
			{
				_logger.Info("MiniMax NVRAM is up to date.");
				return true;
			}
			_logger.Error("MiniMax NVRAM update failed.");
			return false;
		}

		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long", Justification = "This is required for Pellalin file names.")]
		internal static Tuple<string, string, string, string, string> GetLatestFwVersionAndFileInfo(DSSysItems ds)
		{
			var latestFwVersion = string.Empty;
			var fileFw = string.Empty;
			var latestBootVersion = string.Empty;
			var fileBoot = string.Empty;
			var fileEEPROM = string.Empty;

			//Get latest firmware filename and version from update package
			foreach (DSSysItems.UpdatePackageRow updatePackageRow in ds.UpdatePackage.Rows)
			{
				// Only the first row named MiniMaxDeviceName is used. With no such row, every item
				// stays an empty string, and Update rejects that.
				if (updatePackageRow.DeviceName != PellalinConstants.MiniMaxDeviceName)
				{
					continue;
				}

				latestFwVersion = updatePackageRow.IsFWVersionNull() ? string.Empty : updatePackageRow.FWVersion;
				// The parts are joined with no separator inserted, so any separator must come from
				// the stored values.
				fileFw = updatePackageRow.IsFWFileNull() ? string.Empty : DirectoryLookup.GetAllUsersBaseDir + "SystemUpdater" + updatePackageRow.FWFile;

				latestBootVersion = updatePackageRow.IsBootVerNull() ? string.Empty : updatePackageRow.BootVer;
				fileBoot = updatePackageRow.IsBootFileNull() ? string.Empty : DirectoryLookup.GetAllUsersBaseDir + "SystemUpdater" + updatePackageRow.BootFile;

				fileEEPROM = updatePackageRow.IsEEPROMFileNull() ? string.Empty : DirectoryLookup.GetAllUsersBaseDir + "SystemUpdater" + updatePackageRow.EEPROMFile;

				break;
			}

			return Tuple.Create(latestFwVersion, fileFw, latestBootVersion, fileBoot, fileEEPROM);
		}

		/// <summary>
		/// Example: installed 2.3 and latest 2.5 gives true. Installed 2.6 and latest 2.5 gives
		/// false, because a higher minor is kept. Installed 3.0 and latest 2.5 gives true, because
		/// any change in major, even down, triggers an update.
		/// </summary>
		private static bool IsFwUpdateNeeded(MiniMaxHwInfo installedFWInfo, string latestFWVersion)
		{
			var latestFwVersion = PellalinFwVersion.Parse(latestFWVersion);
			var installedFwVersion = PellalinFwVersion.Parse(installedFWInfo.FirmwareVersion);

			if (installedFwVersion.Major != latestFwVersion.Major)
			{
				return true;    // Release or change to Major requires update      
			}
			if (installedFwVersion.Minor < latestFwVersion.Minor)
			{
				return true;    // Installed MINOR is less than latest file
			}
			return false;
		}
	}
}
