/*
 * View model for the instrument information screen. At construction it reads the reader's EEPROM
 * version lines, parses the firmware and PIC versions recorded there, and caches the instrument
 * status. StartUpdate sends a firmware or module file to the reader, then pumps UI messages until
 * startUpTimer's Elapsed handler sets restarted. It then re-initialises the reader on the same
 * port and raises change notifications. The lock and drawer commands, like StartUpdate, first
 * check that the reader is not in injector mode.
 */
namespace SoftMaxPro.ParadigmPlugIn.UserInterface
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Globalization;
	using System.IO;
	using System.Timers;
	using System.Windows;
	using Nordanix;
	using GALRARIX.ExceptionLogging;
	using SoftMaxPro.ReaderFramework;
	using SoftMaxPro.Utilities;

	public class ParadigmInfoViewModel : InstrumentViewModelBase
	{
		/// <summary>
		/// Wait in milliseconds after an update before the reader is re-initialised. StartUpdate
		/// may change the interval, and the new value stays for later calls.
		/// </summary>
		private readonly Timer startUpTimer = new Timer(29000);
		/// <summary>
		/// "0" means no matching EEPROM entry was found, and the version properties then show
		/// "N/A".
		/// </summary>
		private string mEepromInstrumentVersion = "0";
		private string mEeprompicVersion = "0";
		private IEnumerable<string> mList = new List<string>();
		private bool restarted = false;
		private Apex.Device.InstrumentStatus mInstrumentStatus;
		private SoftMaxPro.ReaderInterface.DrawerStatus mUpperDrawerStatus = SoftMaxPro.ReaderInterface.DrawerStatus.Unknown;
		private SoftMaxPro.ReaderInterface.DrawerStatus mLowerDrawerStatus = SoftMaxPro.ReaderInterface.DrawerStatus.Unknown;
		#region Constructors...
		/// <summary>
		/// Constructor
		/// </summary>
		public ParadigmInfoViewModel(IParadigmReaderModel reader)
			: base(reader)
		{
			// Visible only when the current model name contains "i3x" and the port name is not
			// "Offline".
			AllModulsUpdateButtonVisibility = ReaderManager.Instance.CurrentReaderModelName.Contains("i3x") && ReaderManager.Instance.CurrentComPortName != "Offline" ? Visibility.Visible : Visibility.Collapsed;
			GetFirmwareAndPicVersion();
			startUpTimer.Elapsed += StartUpTimerElapsed;
		}

		public Visibility AllModulsUpdateButtonVisibility { get; set; }
		private void RefreshInstrumentState()
		{
			try
			{
				mInstrumentStatus = ReaderModel.GetInstrumentStatus();
			}
			catch (Exception)
			{
				mInstrumentStatus = Apex.Device.InstrumentStatus.UnInitialized;
			}
		}

		public string GetEepromVersionFromFile(string name, string addInfo)
		{
			int version = 0;
			try
			{
				foreach (string s in mList)
				{
					// An empty addInfo matches any line with the right prefix. For example, the
					// lines "X | 7" and "X | 9" with name "X" return "9". When nothing matches or
					// nothing parses, the method returns "0". An exception is traced and the
					// maximum found so far is returned.
					if (s.StartsWith(name) && (addInfo == "" || s.Contains(addInfo)))
					{
						string[] tmp = s.Split('|');
						if (int.TryParse(tmp[(tmp).Length - 1].Replace(" ", ""), out int res))
						{
							version = (version < res ? res : version);
						}
					}
				}

			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
			return version.ToString("0");
		}
		public bool SupportsStakMax => DeviceNumber != "145" && DeviceNumber != "146";

		public bool SupportsFilterSlides => DeviceNumber == "146";

		public string InsertedExcitationSlide { get; set; }

		public string InsertedEmissionSlide { get; set; }

		public Visibility ExcitationSlideVisible { get; set; }

		public Visibility EmissionSlideVisible { get; set; }

		public string SerialNumber => ReaderModel.GetSerialNumber();

		public string DeviceNumber => ReaderModel.DeviceType().ToString(CultureInfo.InvariantCulture);

		public string PicEepromVersion => mEeprompicVersion == "0" ? "N/A" : mEeprompicVersion;

		public string PicVersion => ReaderModel.GetPICVersion();

		public string FirmwareEepromVersion => mEepromInstrumentVersion == "0" ? "N/A" : mEepromInstrumentVersion;

		public string FirmwareVersion => string.Format("V{0}", ReaderModel.GetFirmwareVersion());

		public Visibility PicEepromUpdateSupported => Visibility.Hidden;

		public Visibility FwUpdateSupported => ReaderModel != null && ReaderModel.DeviceType() < 144 ? Visibility.Visible : Visibility.Hidden;

		public string ModelName => ReaderManager.Instance.GetConnectedReaderModelDisplayName();

		public Visibility ShowTopDrawer => ReaderModel.HasUpperCartridgeDrawer() ? Visibility.Visible : Visibility.Collapsed;

		public Visibility ShowBottomDrawer => ReaderModel.HasLowerCartridgeDrawer() ? Visibility.Visible : Visibility.Collapsed;

		#region Event Handlers...

		private void StartUpTimerElapsed(Object sender, ElapsedEventArgs e)
		{
			// Stopping the timer makes it fire only once per update, and setting restarted ends
			// the wait loop in StartUpdate.
			startUpTimer.Stop();
			Trace.WriteLine("StartUpTimer elapsed. Instrument initialization finished!");
			restarted = true;
		}

		#endregion Event Handlers...
		public void StartUpdate(Apex.Remoting.FWTypes fwType, string fileType)
		{
			// Simulated readers and readers in injector mode return without showing a dialog.
			if (ReaderModel.IsSimulated)
				return;
			if (!CanInstrumentReceiveCommands())
				return;

			string filter = string.Format("Firmware Download Files (*.{0})|*.{0}", fileType);
			if (ReaderManager.Instance.CurrentReaderModelName.Contains("i3"))
				startUpTimer.Interval = 120000;
			if (fwType == Apex.Remoting.FWTypes.Module)
			{
				// This assignment comes after the "i3" check, so module updates always wait 1000
				// ms, whatever the model.
				startUpTimer.Interval = 1000;
				filter = string.Format("Module Update Files (*.{0})|*.{0}", "update");
			}
			try
			{
				var directory = Nordanix.ResourceReader.DirectoryLookup.GetFirmwareDir;
				var filename = SoftMaxPro.Utilities.OpenSaveDialogHelper.DataPersistence.Filebased.GetFilename(null, string.Empty, directory, filter, false, string.Empty);
				if (!String.IsNullOrEmpty(filename))
				{
					FileInfo fileInfo = new FileInfo(filename);
					// The chosen folder becomes the starting directory for the next firmware
					// dialog.
					Nordanix.ResourceReader.DirectoryLookup.GetFirmwareDir = fileInfo.DirectoryName;

					ReaderModel.FWUpdate(fwType, filename);

					// Resetting restarted before starting the timer keeps a value left over from
					// an earlier update from ending the loop at once.
					restarted = false;
					startUpTimer.Start();
					// DoEvents keeps the UI processing messages while this loop spins until the
					// timer's handler sets restarted.
					do
					{
						System.Windows.Forms.Application.DoEvents();
					}
					while (!restarted);

					// The port is read before uninitialising so that the reader can be
					// re-initialised on the same connection.
					var comm = ReaderModel.CommPort;
					ReaderModel.UninitializeDevice();
					ReaderModel.Initialize(comm);

					// Tells bindings to re-read the versions that the reader now reports.
					OnPropertyChanged("FirmwareVersion");
					OnPropertyChanged("PicVersion");
				}
			}
			catch (Apex.Extensibility.Device.DeviceException x)
			{
				ShowReaderErrorAndLog(x);
				ExceptionLogger.LogException(x);
			}
			catch (Exception x)
			{
				MessageBox.Show(x.Message, Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
				ExceptionLogger.LogException(x);
			}
		}

		private bool CanInstrumentReceiveCommands()
		{
			// StartUpdate, LockInstrument and OpenCloseDrawer all return early when this is false.
			return !ReaderModel.IsInInjectorMode(true);
		}

		private void ShowReaderErrorAndLog(Apex.Extensibility.Device.DeviceException de)
		{
			var msg = ReaderModel.FormatErrorText(de);
			MessageBox.Show(msg, Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Hand);

			ExceptionLogger.LogException(de);
		}

		private void GetFirmwareAndPicVersion()
		{
			if (ReaderModel.IsConnected())
			{
				mList = ReaderModel.EEPROMVersionInfo();
				// Instrument lines are keyed as "<device type> s/n:<serial>". Because the match
				// uses StartsWith, lines beginning with "PIC " do not match this key and are read
				// only by the next call.
				mEepromInstrumentVersion = GetEepromVersionFromFile(string.Format("{0} s/n:{1}", ReaderModel.DeviceType(), ReaderModel.GetSerialNumber()), string.Empty);
				mEeprompicVersion = GetEepromVersionFromFile(string.Format("PIC {0} s/n:{1}", ReaderModel.DeviceType(), ReaderModel.GetSerialNumber()), string.Empty);
				RefreshInstrumentState();
			}
		}

		public void ShowSettingsDialog()
		{
			ReaderModel.ShowSettingsDialog();
		}

		public Visibility TransportLockVisibility => ReaderModel.CanLockPlateTransport() ? Visibility.Visible : Visibility.Hidden;
		/// <summary>
		/// These read the status cached at construction, which is refreshed only when the reader
		/// was connected then.
		/// </summary>
		public bool IsTranportUnLocked => mInstrumentStatus != Apex.Device.InstrumentStatus.TransportLocked;
		public bool IsCartridgeTranportLocked => mInstrumentStatus == Apex.Device.InstrumentStatus.CartridgesLocked;
		public bool IsCartridgeTranportUnLocked => !IsCartridgeTranportLocked;

		public void LockInstrument()
		{
			try
			{
				if (!CanInstrumentReceiveCommands())
					return;

				ReaderModel.ShowLockInstrumentDlg();

				// If the dialog left the transport locked, the device is uninitialised.
				if (ReaderModel.IsTransportLocked())
					ReaderModel.PerformUninitialize();
			}
			catch (Exception x)
			{
				Trace.WriteLine(x.Message);
			}
		}

		public void OpenCloseDrawer(bool upper)
		{
			try
			{
				if (!CanInstrumentReceiveCommands())
					return;
				if (upper)
					ReaderModel.OpenCloseUpperDrawer();
				else
					ReaderModel.OpenCloseLowerDrawer();
			}
			catch (Apex.Extensibility.Device.DeviceException x)
			{
				ShowReaderErrorAndLog(x);
				ExceptionLogger.LogException(x);
			}
			catch (Exception x)
			{
				MessageBox.Show(x.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
				ExceptionLogger.LogException(x);
			}
		}

		/// <summary>
		/// Both drawer statuses start as Unknown, and only this class or derived classes can change
		/// them.
		/// </summary>
		public SoftMaxPro.ReaderInterface.DrawerStatus UpperDrawerStatus
		{
			get => mUpperDrawerStatus;
			protected set => mUpperDrawerStatus = value;
		}

		public SoftMaxPro.ReaderInterface.DrawerStatus LowerDrawerStatus
		{
			get => mLowerDrawerStatus;
			protected set => mLowerDrawerStatus = value;
		}

		#endregion Constructors...
	}
}
