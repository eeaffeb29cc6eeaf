using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Timers;
using System.Windows;

using Nordanix.Controls;
using Nordanix.ResourceReader;
using Nordanix.Utilities;

using Apex.Device;
using Apex.Extensibility.Device;
using Apex.Remoting;

using DSSysItems = GALRARIX.CommonComponents.Config.SystemUpdaterItems;

using GALRARIX.ExceptionLogging;

using SoftMaxPro.Logger;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MultiModeRead
{
	/// <summary>
	/// Creation goes through this factory so callers depend only on IInstrumentFirmware.
	/// </summary>
	internal static class InstrumentFirmwareFactory
	{
		internal static IInstrumentFirmware Create(FluoroNG reader)
		{
			return InstrumentFirmware.Create(reader);
		}
	}

	/// <summary>
	/// Compares installed firmware, PIC, bootloader and EEPROM data with the local update file and
	/// runs the needed updates, blocking until the instrument has restarted.
	/// </summary>
	internal class InstrumentFirmware : IInstrumentFirmware, IDisposable
	{
		internal static IInstrumentFirmware Create(FluoroNG reader)
		{
			return new InstrumentFirmware(reader);
		}

		/// <summary>
		/// default timer value for waiting after a reset or update has been triggered.
		/// </summary>
		private const int c_timerDefault = 29000;

		/// <summary>
		/// Empty means the update file lists no version or file for that part, which disables that
		/// check or update.
		/// </summary>
		private string _minFW = String.Empty, _minPIC = String.Empty, _minBoot = String.Empty;
		private string _fileFW = String.Empty, _filePIC = String.Empty, _fileBoot = String.Empty, _fileEEPROM = String.Empty;
		private string _instrBoot = String.Empty;
		private bool _restarted;

		private System.Timers.Timer _startUpTimer;
		private bool _disposed;

		InstrumentFirmware(FluoroNG reader)
		{
			_Reader = reader;
			// The timer is only started by StartUpdate; its Elapsed handler ends the wait loop
			// there.
			_startUpTimer = new System.Timers.Timer(c_timerDefault);
			_startUpTimer.Elapsed += _startUpTimer_Elapsed;
		}

		/// <summary>
		/// Added as seconds to the restart wait; zero means no extra wait.
		/// </summary>
		private int ExtraSecondsForInitialization
		{
			get { return 0; }
		}

		#region internal helpers
		FluoroNG _Reader { get; set; }

		string ReaderName
		{
			get { return _Reader.Name; }
		}

		/// <summary>
		/// Takes the first row whose DeviceName matches the reader name; if none matches, the
		/// previous values stay.
		/// </summary>
		private void UpdateVersionInfo()
		{
			DSSysItems sysItems = LoadConfigFile();
			foreach (DSSysItems.UpdatePackageRow row in sysItems.UpdatePackage.Rows)
			{
				if (row.DeviceName == ReaderName)
				{
					_minFW = row.IsFWVersionNull() ? string.Empty : row.FWVersion;
					// No separator is inserted, so FWFile must itself begin with one.
					_fileFW = row.IsFWFileNull() ? string.Empty : DirectoryLookup.GetAllUsersBaseDir + "SystemUpdater" + row.FWFile;
					_minPIC = row.IsPICVersionNull() ? string.Empty : row.PICVersion;
					_filePIC = row.IsPICFileNull() ? string.Empty : DirectoryLookup.GetAllUsersBaseDir + "SystemUpdater" + row.PICFile;
					_minBoot = row.IsBootVerNull() ? string.Empty : row.BootVer;
					_fileBoot = row.IsBootFileNull() ? string.Empty : DirectoryLookup.GetAllUsersBaseDir + "SystemUpdater" + row.BootFile;
					_fileEEPROM = row.IsEEPROMFileNull() ? string.Empty : DirectoryLookup.GetAllUsersBaseDir + "SystemUpdater" + row.EEPROMFile;
					break;
				}
			}
		}

		/// <summary>
		/// Runs on a thread-pool thread; setting _restarted ends the wait loop in StartUpdate.
		/// </summary>
		void _startUpTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			_startUpTimer.Stop();
			Trace.WriteLine("StartUpTimer elapsed. Instrument initialization finished!");
			_restarted = true;
		}

		private DSSysItems LoadConfigFile()
		{
			return LoadConfigFile("SystemUpdater");
		}

		/// <summary>
		/// A missing or unreadable file yields an empty item set, so no row matches and no update
		/// is found.
		/// </summary>
		private DSSysItems LoadConfigFile(string filename)
		{
			DSSysItems systemItems = new DSSysItems();
			try
			{
				string file = string.Format("{0}{1}\\{2}.xml", DirectoryLookup.GetAllUsersBaseDir, "SystemUpdater", filename);
				if (File.Exists(file))
				{
					systemItems.ReadXml(file);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Error loading configuration file: " + ex.Message);
				ExceptionLogger.LogException(ex);
			}
			return systemItems;
		}

		/// <summary>
		/// Compares the firmware versions.
		/// </summary>
		/// <param name="currVer">The current version.</param>
		/// <param name="availVer">The available version.</param>
		private bool CompareFWVersions(string currVer, string availVer)
		{
			if (currVer == availVer)
				return false; // versions match

			double instrMM, fileMM;
			int instrBuild, fileBuild;
			DateTime instrDate, fileDate;

			try
			{
				GetVersionSubInfo(currVer, out instrMM, out instrBuild, out instrDate);
			}
			catch
			{
				return true;
			}
			GetVersionSubInfo(availVer, out fileMM, out fileBuild, out fileDate);

			// A newer file date alone also counts as an update, even when the version number is
			// lower.
			if (fileMM > instrMM ||
				instrMM == fileMM && fileBuild > instrBuild ||
				fileDate.Date > instrDate.Date)
				return true; // Update available

			return false;
		}

		/// <summary>
		/// Gets sub version info from version string.
		/// </summary>
		/// <param name="version">The version.</param>
		/// <param name="majmin">Gets version majmin.</param>
		/// <param name="build">Gets version build.</param>
		/// <param name="date">Gets version date.</param>
		private void GetVersionSubInfo(string version, out double majmin, out int build, out DateTime date)
		{
			string[] info = version.Split(new char[] { ' ' });
			try
			{
				// Parsed with en-US so the dot is always the decimal separator, whatever the
				// system culture.
				majmin = double.Parse(info[0].Substring(1),
									  new System.Globalization.CultureInfo("en-US", false));
				build = 0;
				// A second token without "b" leaves the build at 0.
				if (info[1].ToLower().Contains("b"))
					build = int.Parse(info[1].Substring(1));
				// de-DE parsing reads the date as day.month.year.
				date = DateTime.Parse(info[2],
									  new System.Globalization.CultureInfo("de-DE", false));
			}
			catch
			{
				// Any parse failure, including missing tokens, becomes this single exception type.
				throw new ArgumentException("Illegal version format");
			}
		}

		/// <summary>
		/// Checks the EEPROM against _fileEEPROM; the path is empty when the update file gives
		/// none.
		/// </summary>
		private bool CheckIfEEPROMUpdateNeeded()
		{
			FluoroNG fluoronG = this._Reader;
			Eeprom eeprom = new Eeprom(fluoronG);
			bool eepromUpdateIsNeeded = eeprom.EepromUpdateIsNeeded(new EepromArgs(_fileEEPROM));
			return eepromUpdateIsNeeded;
		}
		#endregion // internal helpers

		#region IInstrument implementation
		/// <summary>
		/// Compares the PIC versions.
		/// </summary>
		/// <param name="currVer">The current version.</param>
		/// <param name="availVer">The available version.</param>
		private bool ComparePICVersions(string currVer, string availVer)
		{
			if (currVer == availVer)
				return false; // versions match

			double instrMM, fileMM;
			int instrBuild, fileBuild;
			DateTime instrDate, fileDate;

			try
			{
				GetVersionSubInfo(currVer, out instrMM, out instrBuild, out instrDate);
			}
			catch
			{
				return true;
			}
			GetVersionSubInfo(availVer, out fileMM, out fileBuild, out fileDate);

			if (fileMM > instrMM ||
				instrMM == fileMM && fileBuild > instrBuild ||
				fileDate.Date > instrDate.Date)
				return true; // Update available

			return false;
		}

		// Shortcut
		private V2Config Config
		{
			get { return _Reader.V2Config; }
		}

		/// <summary>
		/// Only firmware older than V1.2 b32 gets its bootloader version read from the instrument;
		/// others are treated as "2_1_1".
		/// </summary>
		private bool NeedsBootCheck()
		{
			if (String.IsNullOrEmpty(_minBoot))
				return false;
			// this odd case will never happen again, but still there are some in the field ...
			if ((_minBoot == "2_1_1") && !CompareFWVersions(Config.FWVersion, "V1.2 b32 14.01.2009"))
				return false;

			// new Bootloader not supported by v1.1.x
			return CompareFWVersions(Config.FWVersion, "V1.2 b32 14.01.2009");
		}

		private void GetBootConfig()
		{
			// If reading fails, "0_0_0" stays and the bootloader update is then always offered.
			_instrBoot = "0_0_0";

			if (NeedsBootCheck())
			{
				BusyDialog dlg = new BusyDialog();
				try
				{
					dlg.DisplayText = MultiModeResources.PaadigmReader_ReadingVesion;
					String answ = _Reader.SendSimpleCmd("<BL_VERSION>", (int)CommandID.BootloaderVersionRequest, 60);
					// Nordanix sends 4 leading zeros to fill message to 32 bytes now, so we have to cut them off
					_instrBoot = answ.Split(new string[] { "V_" }, StringSplitOptions.RemoveEmptyEntries)[1];
					Thread.Sleep(1000);
				}
				catch { }
				finally
				{
					dlg.Dispose();
				}
			}
			else
				_instrBoot = "2_1_1";
		}

		/// <summary>
		/// Versions look like "major_minor_build"; "2_1_1" gives 2.1 with build 1. The minor part
		/// is scaled below 1, so "2_10" gives 2.1 and equals "2_1".
		/// </summary>
		private bool CompareBootVersions(string currVer, string availVer)
		{
			if (currVer == availVer)
				return false; // versions match

			double instrVer = 0, fileVer = 0;
			int instrBuild = 0, fileBuild = 0;

			try
			{
				string[] info = currVer.Split(new char[] { '_' });
				double factor = 0;
				if (info.Length > 1)
				{
					factor = Double.Parse(info[1]);
					while (factor >= 1.0)
						factor /= 10;
				}
				instrVer = Double.Parse(info[0]) + factor;
				if (info.Length > 2)
					instrBuild = int.Parse(info[2]);
			}
			catch
			{
				// An unparsable installed version counts as needing an update.
				return true;
			}

			try
			{
				string[] info = availVer.Split(new char[] { '_' });
				double factor = 0;
				if (info.Length > 1)
				{
					factor = Double.Parse(info[1]);
					while (factor >= 1.0)
						factor /= 10;
				}
				fileVer = Double.Parse(info[0]) + factor;
				if (info.Length > 2)
					fileBuild = int.Parse(info[2]);
			}
			catch
			{
			}

			if (fileVer > instrVer ||
				instrVer == fileVer && fileBuild > instrBuild)
				return true; // Update available

			return false;
		}

		/// <summary>
		/// Same checks as UpdateFirmware, without asking the user or changing anything.
		/// </summary>
		public bool IsUpdateNeeded()
		{
			UpdateVersionInfo();
			bool needFW = !string.IsNullOrEmpty(_minFW) && CompareFWVersions(Config.FWVersion, _minFW);
			bool needPIC = !string.IsNullOrEmpty(_minPIC) && ComparePICVersions(Config.PICVersion, _minPIC);
			bool needEeprom = CheckIfEEPROMUpdateNeeded();
			if (!needFW && !needPIC && !needEeprom)
				return false;
			return true;
		}

		/// <summary>
		/// Asks the user once for all needed parts, then runs firmware first, then PIC, reconnects,
		/// and does the EEPROM last. Cancelling disconnects the reader and returns ERROR.
		/// </summary>
		public ReaderStatus UpdateFirmware()
		{
			UpdateVersionInfo();
			bool needFW = !string.IsNullOrEmpty(_minFW) && CompareFWVersions(Config.FWVersion, _minFW);
			bool needPIC = !string.IsNullOrEmpty(_minPIC) && ComparePICVersions(Config.PICVersion, _minPIC);
			bool needEeprom = CheckIfEEPROMUpdateNeeded();

			if (!needFW && !needPIC && !needEeprom)
			{
				Trace.WriteLine("No instrument update needed. Firmware and PIC up to date.");
				return ReaderStatus.FINISHED;
			}

			// ask for update
			String updateString = String.Empty;
			if (needFW)
				updateString += Resources.Text.GetText("Instrument");
			if (needPIC)
				updateString += String.Format("{0}{1}", updateString.Length > 0 ? " and " : String.Empty, Resources.Text.GetText("PIC"));
			if (needEeprom)
				updateString += String.Format("{0}{1}", updateString.Length > 0 ? " and " : String.Empty, Resources.Text.GetText("EEPROM"));

			if (MessageBoxResult.OK != MessageBox.Show(
				String.Format(Resources.Text.GetText("InstrumentNeedsNewFirmware"), updateString),
				 Resources.Text.GetText("Update"), MessageBoxButton.OKCancel, MessageBoxImage.Information, MessageBoxResult.Cancel))
			{
				SmpLogger.Trace(TraceEventId.Update, "[Instrument] User canceled upgrade", updateString);
				_Reader.Disconnect();

				return ReaderStatus.CommunicationError;
			}
			try
			{
				if (needFW)
					UpdateFW();
				if (needPIC)
					UpdatePic();

				// Reconnecting reloads Config so later version reads show the new values.
				this._Reader.Disconnect();
				this._Reader.Connect(); // To get updated config data from unit
			}
			catch (Exception ex)
			{
				ExceptionLogger.LogException(ex);
				MessageBox.Show(ex.Message, "Error");
				_Reader.Disconnect();
				return ReaderStatus.CommunicationError;
			}

			if (needEeprom)
			{
				try
				{
					SmpLogger.Trace(TraceEventId.ConnectionStatus, "[Instrument] Paradigm needs new EEPROM Update.", "");

					FluoroNG fluoroNg = this._Reader;
					Eeprom eeprom = new Eeprom(fluoroNg);
					EepromArgs eepromArgs = new EepromArgs(_fileEEPROM);
					string result = eeprom.UpdateAllEepromUnits(eepromArgs, true);

					// Start update and wait for Instrument to reset and restart
					SmpLogger.Trace(TraceEventId.ConnectionStatus, "[Instrument] Paradigm needs new EEPROM Update.", result);

					// runUpdate false sends only a reset, because UpdateAllEepromUnits has already
					// written the data.
					StartUpdate(FWTypes.None, _fileEEPROM, c_timerDefault + ExtraSecondsForInitialization * 1000, false);
				}
				catch (Exception ex)
				{
					ExceptionLogger.LogException(ex);
				}
			}
			return ReaderStatus.FINISHED;
		}

		private void UpdatePic()
		{
			SmpLogger.Trace(TraceEventId.ConnectionStatus, "[Instrument] Paradigm needs new PIC.",
							String.Format("Current: {0}, new: {1}", Config.PICVersion, _minPIC));
			StartUpdate(FWTypes.PIC, _filePIC, c_timerDefault + ExtraSecondsForInitialization * 1000, true);
		}


		/// <summary>
		/// A needed bootloader update runs before the firmware, with a shorter 10 s wait.
		/// </summary>
		private void UpdateFW()
		{
			// Check if "Bootloader Update" needed first
			GetBootConfig();
			if (CompareBootVersions(_instrBoot, _minBoot))
			{
				SmpLogger.Trace(TraceEventId.ConnectionStatus, "[Instrument] Paradigm needs new Bootloader.",
					String.Format("Current: {0}, new: {1}", _instrBoot, _minBoot));
				StartUpdate(FWTypes.None, _fileBoot, 10000, true);
			}

			// Use FW type here to change bootloader setting and invoke install file process
			SmpLogger.Trace(TraceEventId.ConnectionStatus, "[Instrument] Paradigm needs new Firmware.",
							String.Format("Current: {0}, new: {1}", Config.FWVersion, _minFW));
			StartUpdate(FWTypes.None, _fileFW, c_timerDefault + ExtraSecondsForInitialization * 1000, true);
		}

		/// <summary>
		/// Updates one part of the controller (firmware, PIC) by calling the appropriate commands and waiting
		/// for the controller to reset itseld. If FWUpdate or ResetUpdate fail, an exception is passed through
		/// so the client has to do exception handling
		/// </summary>
		/// <param name="fwType">the firmware type to alter</param>
		/// <param name="fileName">the undated file to load flash with</param>
		private void StartUpdate(FWTypes fwType, string fileName, int timeout, bool runUpdate)
		{
			if (_Reader.CommDevice.State != DeviceStates.Offline &&
			    _Reader.CommDevice.State != DeviceStates.Online)
			{
				return;
			}

			if (!File.Exists(fileName))
			{
				return;
			}

			BusyDialog busyWindow=null;
			try
			{
				if (runUpdate)
					_Reader.FWUpdate(fwType, fileName);
				else
					_Reader.SendSimpleCmd("RES", (int)CommandID.Reset, 30);
				// Cleared after the command is sent and before the timer starts, so only this
				// wait's Elapsed ends the loop.
				_restarted = false;

				// set up a timer to remove the busy window and start initialization
				// It may be necessary to wait up to 29s, since the reset functionality is in the 
				// CPU with block number 22 and on 16bit devices it takes that long until the 
				// kopierer (the function which marches through the blocks) 
				_startUpTimer.Interval = timeout;
				_startUpTimer.Start();

				int timerTicksPerSecond = 4; // 1000ms / 250ms
				// One progress step per 250 ms poll; 29000 ms gives 116 steps.
				busyWindow = new BusyDialog((int)(_startUpTimer.Interval / (1000 / timerTicksPerSecond)), true)
				{
					DisplayText = MultiModeResources.ParadigmReader_Initializing_Instrument
				};
				do // wait till instrument restarts
				{
					// Pumps the message loop so the busy dialog stays responsive while this thread
					// waits.
					System.Windows.Forms.Application.DoEvents();
					Thread.Sleep(250);
					busyWindow.PerformStep();
				} while (!_restarted);
			}
			catch (DeviceException dEx)
			{
				_Reader.ShowError(dEx);
				ExceptionLogger.LogException(dEx);
				throw;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, MultiModeResources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
				ExceptionLogger.LogException(ex);
				throw;
			}
			finally
			{
				_startUpTimer.Stop();
				if (busyWindow != null)
				{
					busyWindow.Close();
					busyWindow.Dispose();
				}
			}
		}
		#endregion IInstrument implementation

		#region IDispose implementation

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Safe to call more than once; only the timer is released.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}

			if (disposing)
			{
				if (_startUpTimer != null)
				{
					_startUpTimer.Stop();
					_startUpTimer.Dispose();
					_startUpTimer = null;
				}
			}

			_disposed = true;
		}

		#endregion
	}
}
