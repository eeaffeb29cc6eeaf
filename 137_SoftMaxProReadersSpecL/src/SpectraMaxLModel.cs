using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using GALRARIX.DeviceInterface;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.Logger;
using SoftMaxPro.NaNUtility;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.CommonReadersControls.ControlsUI;
using SoftMaxPro.Readers.CommonReadersControls.Interface;
using SoftMaxPro.Readers.ConfigUI;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersSpecL.ControlsUI;
using SoftMaxPro.ReadersSpecL.Parsers;
using SoftMaxPro.ReadersSpecLSettings;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using SoftMaxPro.ReadersSpecLSettings.UiComponents;
using SoftMaxPro.Utilities;
using Application = System.Windows.Application;
using MessageBox = System.Windows.Forms.MessageBox;

namespace SoftMaxPro.ReadersSpecL
{
	/// <summary>
	///     Implements model portion of SpecL.
	/// </summary>
	public class SpectraMaxLModel : ReaderModel, IReaderOperationsControl, IReaderInjectorControl
	{
		#region Members

		/// <summary>
		/// Property values read from and written to the instrument through SpecLNvramEnum keys;
		/// created from _mHardwareInfo in GetHardwareProperties, refreshed from the instrument
		/// there, and nulled on dispose.
		/// </summary>
		private SpecLHardwareProperties _mHardwareProperties;
		/// <summary>
		/// Hardware description (PMTs, injectors, filter, aperture, firmware, serial); replaced by
		/// each hardware response that parses, or overwritten with simulated defaults by
		/// GetDefaultHardwareInfo.
		/// </summary>
		private SpecLHardwareInfo _mHardwareInfo;
		/// <summary>
		/// Built for each read in DelayedStartRead; turns each dataset's analog and digital signals
		/// into the corrected value sent with data events.
		/// </summary>
		private SpectraMaxLDataCorrection _mDataCorrection;
		/// <summary>
		/// Built from settings, hardware info, hardware properties and plate orientation, so it is
		/// rebuilt whenever those change: in Initialize, in the IsSimulated setter and at the start
		/// of every read.
		/// </summary>
		private SpecLCommandBuilder mSpecLCommandBuilder;
		/// <summary>
		/// Backing field for ControlSettings, which creates the object on first access.
		/// </summary>
		private SpecLControlSettings _mControlSettings;

		#endregion

		#region Constructors

		/// <summary>
		///     Constructor
		/// </summary>
		public SpectraMaxLModel()
		{
			// Settings must exist before the command builder below is constructed from them.
			mSettings = new SpectraMaxLSettings();
			// Registers the DeviceCommand handlers that outside callers can execute.
			ConstructExternalCommandList();
			ReadPlateOrientation = DrawerOrientation.Empty;
			// Hardware info and properties have not been loaded at this point; Initialize and the
			// IsSimulated setter construct a new builder once they have been.
			mSpecLCommandBuilder = new SpecLCommandBuilder(mSettings, _mHardwareInfo, _mHardwareProperties, ReadPlateOrientation);
			ControlSettings = new SpecLControlSettings();
			// Fills in simulated default hardware, so name, firmware and PMT count queries return
			// values before any instrument is detected.
			GetDefaultHardwareInfo();
		}

		#endregion

		#region Overrides

		public override Assembly ReaderAssembly
		{
			get { return Assembly.GetExecutingAssembly(); }
		} 

		public SpecLCommandBuilder CommandBuilder
		{
			get { return mSpecLCommandBuilder; }
			set { mSpecLCommandBuilder = value; }
		}

		private SpecLControlSettings ControlSettings
		{
			// Created lazily, so callers of this getter always receive an object.
			get { return _mControlSettings ?? (_mControlSettings = new SpecLControlSettings()); }
			set { _mControlSettings = value; }
		}

		/// <summary>
		/// Serializes traffic on the port: ComPortSendCommandEx, SendCommandsToReader,
		/// SendCommandToReader, SendStringCommand, GetInitialReaderStatus and the queue polling all
		/// take this lock, so commands sent through them are not interleaved with each other.
		/// </summary>
		protected readonly object mReaderLock = new object();
		/// <summary>
		/// Maximum simulated read time in milliseconds, stored by SetSimulatedReadRunTime.
		/// </summary>
		protected double mMaxSimulatedReadTime = 10000;
		/// <summary>
		/// Interval in milliseconds between status checks when calibration code waits for idle.
		/// </summary>
		private int _calibrationQueryInterval = 1000;
		/// <summary>
		/// Collects the raw transfer responses of the current calibration step. It is cleared
		/// before each step's commands go out and is handed over whole to
		/// ProcessTransferDataAndSendNextCalibrationCommands once the expected number of values has
		/// arrived.
		/// </summary>
		private StringBuilder CalibrationDataReceivedBuilder = new StringBuilder();
		/// <summary>
		/// Interval in milliseconds between status checks while injector operations wait for idle.
		/// </summary>
		private int _injectorOperationsQueryInterval = 1000;
		/// <summary>
		/// Starts unsignaled. ShakeWaitThread resets it and waits on it for the shake duration, and
		/// StopShake sets it to end that wait early.
		/// </summary>
		private readonly ManualResetEvent _mOperationsResetEvent = new ManualResetEvent(false);
		/// <summary>
		/// Click tracker consulted by StartShake and StopShake for the ShakeStart item; the 1000 is
		/// passed to its constructor as given.
		/// </summary>
		private readonly SpecLVirtualClicks _trackedClicks = new SpecLVirtualClicks(1000);

		/// <summary>
		/// Model name returned by GetName and DetectDeviceOnPort; TryReconnectToInstrument compares
		/// a detected name against it to decide whether the same kind of reader is still attached.
		/// </summary>
		internal const string SpecLName = "SPECTRAmax L";
		internal const string SpecLDisplayName = "SpectraMax L";
		internal const string FamilyName = "Series3";

		/// <summary>
		///     Returns the reader name.
		/// </summary>
		/// <returns></returns>
		public override string GetName()
		{
			return SpecLName;
		}

		/// <summary>
		///     Get the model name. This unified static function is intended to provide a unified interface to manage the name of
		///     the reader family.
		///     The static function is to be shared by to various plugin detection components.
		///     When changes (such as renaming) are made to the name of the reader, this is the only function one has to modify for
		///     the change to propagate.
		/// </summary>
		/// <returns></returns>
		public static string GetModelName()
		{
			return SpecLName;
		}

		/// <summary>
		///     Returns the reader display name for MPF.
		/// </summary>
		/// <returns></returns>
		public override string DisplayName()
		{
			return SpecLDisplayName;
		}

		/// <summary>
		///     Get the display name.
		/// </summary>
		/// <returns></returns>
		public static string GetDisplayName()
		{
			return SpecLDisplayName;
		}

		/// <summary>
		///     Returns the reader family name. Required by plugin framework.
		/// </summary>
		/// <returns></returns>
		public override string GetFamilyName()
		{
			return FamilyName;
		}

		public override string FirmwareVersion
		{
			get
			{
				return _mHardwareInfo.FirmwareVersionString;
			}
		}

		/// <summary>
		/// Appends this reader's settings factory to the factories supplied by the base class.
		/// </summary>
		public override IEnumerable<IReaderSettingsFactory> GetSettingsFactories()
		{
			return new List<IReaderSettingsFactory>(base.GetSettingsFactories())
			{
				new BasicReaderSettingsFactory<SpectraMaxLSettings>()
			};
		}

		/// <summary>
		///     Get Device Detection
		/// </summary>
		/// <param name="connectedDevices"></param>
		/// <returns></returns>
		public override bool IsDeviceConnected(out ConnectedDevice[] connectedDevices)
		{
		    return base.IsDeviceConnected(out connectedDevices);
        }

		/// <summary>
		/// Read the model name corresponding to a plate reader on the port.
		/// </summary>
		public override string DetectDeviceOnPort(Communication communication)
		{
			// Detection runs in a fixed order: probe, status, status parse, an abort if the
			// instrument is busy, then the hardware query; a failure at any step returns null.
			SmpLogger.Trace(TraceEventId.SpectraMaxLPlugin, String.Format("SpectraMaxLModel: DetectDeviceOnPort: start detect for {0}", communication.Name));
			// The probe comes first, so a port with nothing answering fails before the status
			// query is attempted.
			var probeCommand = SpecLCommandBuilder.GetProbeCommand();
			var detectResponse = communication.SendCommand(probeCommand) as SerialCommandResponse;
			if (detectResponse == null || detectResponse.CommandResult != CommunicationResult.Ok)
			{
				SmpLogger.Trace(TraceEventId.SpectraMaxLPlugin, "SpectraMaxLModel: DetectDeviceOnPort - failed probe");
				return null;
			}

			var statusCommand = SpecLCommandBuilder.GetStatusCommand();
			detectResponse = communication.SendCommand(statusCommand) as SerialCommandResponse;
			if (detectResponse == null || detectResponse.CommandResult != CommunicationResult.Ok)
			{
				SmpLogger.Trace(TraceEventId.SpectraMaxLPlugin, "SpectraMaxLModel: DetectDeviceOnPort - failed status");
				return null;
			}

			SpecLStatusItems specLStatusItems;
			// The status reply must parse and must contain a temperature field; a reader that
			// answers without one is rejected as a different model.
			if (!SpecLModelParser.ParseSpecLStatusResponse(detectResponse.ResponseString, out specLStatusItems) || !specLStatusItems.IsTempStatusFound)
			{ 
				SmpLogger.Trace(TraceEventId.SpectraMaxLPlugin, "SpectraMaxLModel: DetectDeviceOnPort - Maxline not SpectraMax L");
				return null;
			}

			// Cached so that later status checks and WaitForIdle start from the state seen during
			// detection.
			_specLStatusItems = specLStatusItems;
			// A busy instrument is sent an abort and given two seconds before the hardware query
			// is sent.
			if (_specLStatusItems.Status == SpecLReaderStatus.Busy)
			{
				var abortCommand = SpecLCommandBuilder.GetAbortCommand();
				detectResponse = communication.SendCommand(abortCommand) as SerialCommandResponse;
				if (detectResponse == null || detectResponse.CommandResult != CommunicationResult.Ok)
					return null;

				Thread.Sleep(2000);
			}

			// Also loads the serial number, records the port as mComPort if none is set yet, and
			// evaluates tubing support.
			bool result = GetHardwareInfo(communication);
			string logString = "SpectraMaxLModel: DetectDeviceOnPort - " + (result ? "Ok, HardwareInfo" : "failed HardwareInfo");
			SmpLogger.Trace(TraceEventId.SpectraMaxLPlugin, logString);
			// Only instrument IDs accepted by MapInstrumentIdToName yield a model name; any other
			// ID returns null even when the hardware query succeeded.
			return result ? MapInstrumentIdToName(_mHardwareInfo.InstrumentIdString) : null;
		}

		private static string MapInstrumentIdToName(string id)
		{
			// Case-insensitive substring match on three fragments; the simulated ID "lumi plus
			// only" set by GetDefaultHardwareInfo matches the first one.
			if (id.IndexOf("lumi plus", StringComparison.OrdinalIgnoreCase) > -1 || id.IndexOf("lumi only", StringComparison.OrdinalIgnoreCase) > -1 || id.IndexOf("multi mode", StringComparison.OrdinalIgnoreCase) > -1)
				return SpecLName;
			return null;
		}

		/// <summary>
		/// Apply settings to the reader to be passed to reader for execution.
		/// </summary>
		/// <param name="configUI"></param>
		/// <returns></returns>
		public override bool ApplyReaderConfig(object configUI)
		{
			// The base config is applied first; the result is false when the UI object is not a
			// MaxlineConfigUI or its commit fails.
			base.ApplyReaderConfig(configUI);
			MaxlineConfigUI config = configUI as MaxlineConfigUI;
			return config != null && config.Commit(this);
		}

		/// <summary>
		/// Set reader connected / online state corresponding image.
		/// </summary>
		/// <returns></returns>
		public override Uri GetReaderConnectedImageUri()
		{
			// The simulation image takes precedence over any reader status.
			if (IsSimulated)
				return new Uri("/SoftMaxPro.ReadersSpecL;component/Resources/Software-instrument-simulation_1.png", UriKind.RelativeOrAbsolute);
			// Running, initializing and exit-to-idle states count as connected; every other status
			// shows the offline image.
			switch (Status)
			{
				case ReaderStatus.Ok:
				case ReaderStatus.Initializing:
				case ReaderStatus.OkReadStarted:
				case ReaderStatus.ExitCommTaskToOkIdle:
					return new Uri("/SoftMaxPro.ReadersSpecL;component/Resources/Software-instrument-connected_1.png", UriKind.RelativeOrAbsolute);
				default:
					return new Uri("/SoftMaxPro.ReadersSpecL;component/Resources/Software-instrument-offline_1.png", UriKind.RelativeOrAbsolute);
			}
		}
		
		private SpectraMaxLSettings SpecLSettings
		{
			get
			{
				// The cast holds because the constructor and SetReaderSettings only ever assign
				// SpectraMaxLSettings objects to mSettings.
				return (SpectraMaxLSettings) mSettings;
			}
		}

		/// <summary>
		/// Send POLL command and parse data.
		/// </summary>
		/// <param name="comPort"></param>
		/// <param name="queryInterval"></param>
		/// <param name="timeOut"></param>
		/// <returns></returns>
		private bool GetHardwareInfo(Communication comPort, int queryInterval, int timeOut)
		{
			// In simulation this resets to the default hardware info and reports success without
			// using the port.
			if (IsSimulated)
			{
				GetDefaultHardwareInfo();
				return true;
			}
			// The instrument must reach idle within timeOut milliseconds, checked every
			// queryInterval milliseconds, before the hardware query is sent. For example, (2000,
			// 30000) allows fifteen status checks, and a result other than IsIdle skips the query.
			return WaitForIdle(queryInterval, timeOut) == WaitResult.IsIdle && GetHardwareInfo(comPort);
		}

		/// <summary>
		/// Send POLL command. 
		/// </summary>
		/// <param name="comPort"></param>
		/// <returns></returns>
		private bool GetHardwareInfo(Communication comPort)
		{
			// This overload does not wait for idle; callers that may find the instrument busy use
			// the overload above.
			var hardwareCommand = SpecLCommandBuilder.GetHardwareCommand();
			var commandResponse = comPort.SendCommand(hardwareCommand) as SerialCommandResponse;
			if (commandResponse.CommandResult != CommunicationResult.Ok)
				return false;
			SpecLHardwareInfo info;
			// A response that does not parse returns false and leaves the previous hardware info
			// in place.
			if (!SpecLModelParser.ParseHardwareResponse(commandResponse.ResponseString, out info))
				return false;

			_mHardwareInfo = info;
			// Keeps the settings' PMT count equal to the installed PMTs, so settings checks and
			// the settings UI reflect the hardware.
			if (SpecLSettings != null) 
				SpecLSettings.SpecLNumberOfPmts = _mHardwareInfo.NumberOfInstalledPmts;

			// Get instrument serial number
			_mHardwareInfo.ProcessInstrumentSerialNumberString(GetInstrumentSerialNumber(comPort));

			// The first port that yields valid hardware info becomes mComPort when none is set;
			// later calls keep the existing port.
			if(mComPort == null)
				mComPort = comPort;
			// Runs after mComPort is assigned because the injector version queries it makes go out
			// through ComPortSendCommandEx, which uses mComPort.
			CheckInjectorTubingSupported();
			
			return true;
		}

		private string GetInstrumentSerialNumber(Communication comPort)
		{
			// Returns an empty string when no SerialCommandResponse comes back; otherwise it
			// returns the raw reply, which ProcessInstrumentSerialNumberString interprets.
			var hardwareSerialCommand = SpecLCommandBuilder.SerialNumberCommand();
			var serialNumberResponse = comPort.SendCommand(hardwareSerialCommand) as SerialCommandResponse;
			if (serialNumberResponse == null)
				return "";
			return serialNumberResponse.ResponseString;
		}

		private void CheckInjectorTubingSupported()
		{
			// Starts false and becomes true only when some installed PMT has a P or M injector
			// reporting version 1.1.2 or later; hardware flagged IsPreVersion10400 stays false.
			_mHardwareInfo.IsInjectorTubingSupported = false;
			if (_mHardwareInfo.IsPreVersion10400)
				return;

			// Six PMT slots are checked in order. The P injector is tried before the M injector,
			// and the first match ends the search.
			for (int x = 0; x < 6; x++)
			{
				if (!_mHardwareInfo.HasPmt(x))
					continue;
				if (_mHardwareInfo.HasPInjector(x) && InjectorVersionSupportsTubing(GetInjectorVersion(x, "p"), 1, 1, 2))
				{
					_mHardwareInfo.IsInjectorTubingSupported = true;
					break;
				}
				if (_mHardwareInfo.HasMInjector(x) && InjectorVersionSupportsTubing(GetInjectorVersion(x, "m"), 1, 1, 2))
				{
					_mHardwareInfo.IsInjectorTubingSupported = true;
					break;
				}
			}
		}

		public string GetInjectorVersion(int pmtIndex, string injType)
		{
			string pmtName = _mHardwareInfo.GetPmtName(pmtIndex);
			// The version query appends " inj p <pmtName>" or " inj m <pmtName>" to the version
			// command, and the PMT name comes from the hardware info.
			return GetVersionInformation(string.Format(" inj {0} {1}", injType, pmtName));
		}

		private bool InjectorVersionSupportsTubing(string injVersion, int major, int minor, int update)
		{
			try
			{
				// Takes the first three runs of one to three digits as major, minor and update.
				// For example, "1.1.2" gives (1,1,2) and meets a 1.1.2 minimum, "1.0.9" fails on
				// minor 0 < 1, "1.10.0" passes on minor 10 > 1, and a string with fewer than three
				// numbers returns false.
				var regex = new Regex(@"\d{1,3}", 0);
				Match match = regex.Match(injVersion);
				if (!match.Success) return false;
				int majorVersion = SpecLModelParser.StringToInteger(match.Value);
				match = match.NextMatch();

				if (!match.Success) return false;
				int minorVersion = SpecLModelParser.StringToInteger(match.Value);
				match = match.NextMatch();

				if (!match.Success) return false;
				int updateVersion = SpecLModelParser.StringToInteger(match.Value);

				// Compared part by part: a higher major or minor decides at once, and only equal
				// major and minor fall through to the update comparison.
				if (majorVersion > major) return true;
				if (majorVersion < major) return false;

				if (minorVersion > minor) return true;
				if (minorVersion < minor) return false;

				return updateVersion >= update;
			}
			catch (FormatException)
			{
			}

			return false;
		}

		private void GetDefaultHardwareInfo()
		{
			// An existing object is reused and overwritten in place, so code that already holds
			// this reference, such as a command builder, sees the new defaults.
			if (_mHardwareInfo == null)
			{
				SmpLogger.Trace(TraceEventId.ReaderHardware, "SpectraMaxLModel: HardwareInfo was null, creating a new one");
				_mHardwareInfo = new SpecLHardwareInfo();
			}

			if (ControlSettings == null)
			{
				SmpLogger.Trace(TraceEventId.ReaderHardware, "SpectraMaxLModel: ControlSettings was null, creating a new one");
				ControlSettings = new SpecLControlSettings();
			}

			// Fixed simulated identity: the ID passes MapInstrumentIdToName and the firmware
			// string is marked as simulated.
			_mHardwareInfo.InstrumentIdString = "lumi plus only";
			_mHardwareInfo.FirmwareVersionString = "1.7.2 (Simulated)\t";
			_mHardwareInfo.SetApertureString("LUMIAperture Auto 96\t\r\n");

			int numberOfInstalledPmts;
			bool isLowLight96Supported;
			bool isInjectorSupported, isFilterSupported, isBarcodeReaderSupported;
			string injType, filterType;

			// The PMT count and the optional components come from ControlSettings, which the
			// default-components dialog edits.
			ControlSettings.GetDefaultReaderComponents(out numberOfInstalledPmts, out isInjectorSupported, out isFilterSupported, out injType, out filterType, out isBarcodeReaderSupported, out isLowLight96Supported);

			_mHardwareInfo.NumberOfInstalledPmts = numberOfInstalledPmts;
			// One PMT gets the single-detector string, and any other count gets the two-detector
			// string.
			string lumiString = numberOfInstalledPmts == 1 ? "LUMI Auto lumic \t\r\n" : "LUMI Auto lumie lumif \t\r\n";
			_mHardwareInfo.SetLumiString(lumiString);

			// With injectors, the low-light-96 option shortens the two-PMT injector list; without
			// injectors every PMT count gets the no-injector string.
			string injString = isLowLight96Supported ? "LUMIINJ lumiem lumiep \t\r\n" : "LUMIINJ lumiem lumiep lumifm lumifp \t\r\n";
			string infoInjectorsString = isInjectorSupported
				? (numberOfInstalledPmts == 1 ? "LUMIINJ lumicm lumicp \t\r\n" : injString)
				: "LUMIINJ no \t\r\n";
			_mHardwareInfo.SetInjectorsString(infoInjectorsString);

			string filterString = isFilterSupported
				? (numberOfInstalledPmts == 1 ? "LUMIFilter lumic \t" : "LUMIFilter lumie lumif \t")
				: "LUMIFilter NONE \t";
			_mHardwareInfo.SetFilterString(filterString);

			_mHardwareInfo.HasBarcodeReader = isBarcodeReaderSupported;
			// In simulation, tubing support follows injector presence instead of version queries.
			_mHardwareInfo.IsInjectorTubingSupported = isInjectorSupported;
			// Fixed simulated serial number; GetRunTimeParameters passes it on to reads as the
			// instrument serial.
			_mHardwareInfo.InstrumentSerialNumber = "Sim000123";
		}

		private bool GetPlateOrientation()
		{
			// Closes the drawer, then checks status up to ten times, one second apart, until the
			// instrument is neither moving nor reporting the Operational (open) drawer state.
			// After ten tries the last status is used anyway, and a failed status query returns
			// false at once.
			int retryCount = 10;
			CloseDrawer();
			while (retryCount > 0)
			{
				CommunicationResult commandResult = GetSpecLInstrumentStatus();
				if (!VerifyCommunicationResult(commandResult))
					return false;

				if (_specLStatusItems.Status != SpecLReaderStatus.Moving && _specLStatusItems.DrawerStatus != DrawerOrientation.Operational)
					break;
				retryCount--;
				Thread.Sleep(1000);
			}

			// The drawer status doubles as the detected plate orientation, which the command
			// builder and the transfer parser use for reads.
			ReadPlateOrientation = _specLStatusItems.DrawerStatus;

			// Only Portrait or Landscape count as a plate being present; any other drawer state
			// returns false.
			return ReadPlateOrientation == DrawerOrientation.Portrait || ReadPlateOrientation == DrawerOrientation.Landscape;
		}

		public DrawerOrientation ReadPlateOrientation { get; set; }

		private bool CheckAperture(SpectraMaxLSettings settings, SpecLHardwareInfo hardwareInfo, out string message)
		{
			message = String.Empty;

			// Simulated readers skip all aperture handling.
			if (IsSimulated)
				return true;

			// With an automatic aperture the hardware is moved to match the settings; with a
			// manual one, a mismatch produces a message asking the user to change it.
			if (hardwareInfo.AutoAperture)
			{
				// Change the hardware info to match settings and set again.
				switch (settings.MoreSettings.Aperture)
				{
					// Small maps to the 384 aperture and Large to the 96 aperture. The recorded
					// aperture changes only when ChangeAperture succeeds, and this branch returns
					// true whether or not it did.
					case ApertureType.Small:
						if (hardwareInfo.Aperture != SpecLApertureType.LumiAper384)
							if (ChangeAperture(SpecLApertureType.LumiAper384, out message, 2))
								hardwareInfo.Aperture = SpecLApertureType.LumiAper384;
						break;
					case ApertureType.Large:
						if (hardwareInfo.Aperture != SpecLApertureType.LumiAper96)
							if (ChangeAperture(SpecLApertureType.LumiAper96, out message, 2))
								hardwareInfo.Aperture = SpecLApertureType.LumiAper96;
						break;
					// Any other aperture choice is derived from the plate by
					// CheckApertureCompatibility.
					default:
						if (!CheckApertureCompatibility(settings, hardwareInfo, out message))
							return false;
						break;
				}
			}
			else
			{
				switch (settings.MoreSettings.Aperture)
				{
					case ApertureType.Small:
						if (hardwareInfo.Aperture != SpecLApertureType.LumiAper384)
						{
							message =
							                                                                                                    SoftMaxPro.ReadersSpecL.Properties.Resources.
								ErrorApertureDoesNotMatchPlateSettings_ChangeToSmall;
							return false;
						}
						break;
					case ApertureType.Large:
						if (hardwareInfo.Aperture != SpecLApertureType.LumiAper96)
						{
							message =
							                                                                                                    SoftMaxPro.ReadersSpecL.Properties.Resources.
								ErrorApertureDoesNotMatchPlateSettings_ChangeToLarge;
							return false;
						}
						break;
					default:
						if (!CheckApertureCompatibility(settings, hardwareInfo, out message))
							return false;
						break;
				}
			}
			return true;
		}

		private bool CheckInjectionCompatibility(SpectraMaxLSettings settings, SpecLHardwareInfo hardwareInfo, out string message)
		{
			int readPmt;
			// With at most one PMT the LUMIC position is used; otherwise the helper picks the
			// primary PMT from the settings.
			if (hardwareInfo.NumberOfInstalledPmts <= 1)
				readPmt = hardwareInfo.GetPmtPosition("LUMIC"); //Set the read Pmt to primary
			else
				SpecLReadHelper.GetPrimaryPmt(settings, hardwareInfo, out readPmt);

			bool canInject = true;
			var builder = new StringBuilder();
			// A missing P injector and a missing M injector are both reported, each on its own
			// line, followed by a general line, and the method returns false.
			if (settings.DoPreInject && !hardwareInfo.HasPInjector(readPmt))
			{
				canInject = false;
				builder.AppendLine(SoftMaxPro.ReadersSpecL.Properties.Resources.ErrorReaderDoesNotHaveRequiredPInjector);
			}

			if (settings.DoMeasureInject && !hardwareInfo.HasMInjector(readPmt))
			{
				canInject = false;
				builder.AppendLine(SoftMaxPro.ReadersSpecL.Properties.Resources.ErrorReaderDoesNotHaveRequiredMInjector);
			}

			if (canInject)
			{
				message = String.Empty;
				return true;
			}
			builder.AppendLine(SoftMaxPro.ReadersSpecL.Properties.Resources.ErrorReaderDoesNotHaveRequiredInjector);
			message = builder.ToString();
			return false;
		}

		//Auto-mode: Microplate is known and Aperture is detectable 
		private bool CheckApertureCompatibility(SpectraMaxLSettings settings, SpecLHardwareInfo hardwareInfo, out string message)
		{
			PlateDescriptor plate = settings.Plate;

			// With an automatic aperture, plates of 384 wells or microplate ID "5001" are moved to
			// the 384 aperture, and a 96-well plate with ID "5000" to the 96 aperture. Other
			// plates leave the aperture as it is.
			if (hardwareInfo.AutoAperture)
			{
				// Change the hardware info to match settings and set again.
				if (plate.NumberOfWells == 384 || plate.Microplate.MicroplateID.Equals("5001"))
				{
					if (hardwareInfo.Aperture != SpecLApertureType.LumiAper384)
						if (ChangeAperture(SpecLApertureType.LumiAper384, out message, 2))
							hardwareInfo.Aperture = SpecLApertureType.LumiAper384;
				}
				else if (plate.NumberOfWells == 96 && plate.Microplate.MicroplateID.Equals("5000"))
				{
					if (hardwareInfo.Aperture != SpecLApertureType.LumiAper96)
						if (ChangeAperture(SpecLApertureType.LumiAper96, out message, 2))
							hardwareInfo.Aperture = SpecLApertureType.LumiAper96;
				}
			}
			// not dummy aperture, or not un-known plate
			if (hardwareInfo.Aperture != SpecLApertureType.LumiAper96 && hardwareInfo.Aperture != SpecLApertureType.LumiAper384)
			{
				message = SoftMaxPro.ReadersSpecL.Properties.Resources.ErrorUnknownApertureType;
				return false;
			}

			// check compatibility
			bool isCompatible = false;
			// Compatible when the 384 aperture meets a 384-well or "5001" plate, the 96 aperture
			// meets a "5000" plate, or a manual aperture meets a "5001" plate. For example, a
			// 96-well plate with any other ID is incompatible with both apertures.
			if ((hardwareInfo.Aperture == SpecLApertureType.LumiAper384
				&& (plate.NumberOfWells == 384 || plate.Microplate.MicroplateID.Equals("5001")))
				|| (hardwareInfo.Aperture == SpecLApertureType.LumiAper96 && plate.Microplate.MicroplateID.Equals("5000"))
				|| (!hardwareInfo.AutoAperture && plate.Microplate.MicroplateID.Equals("5001")))
			{
				isCompatible = true;
			}

			message = isCompatible ? String.Empty : SoftMaxPro.ReadersSpecL.Properties.Resources.ErrorApertureIncompatibleWithMicroplate;
			return isCompatible;
		}

		private bool ChangeAperture(SpecLApertureType aperture, out string message, int retries)
		{
			message = String.Empty;
			// Only the two real aperture positions can be requested; anything else returns false
			// with an empty message.
			if (aperture != SpecLApertureType.LumiAper96 && aperture != SpecLApertureType.LumiAper384)
				return false;

			int count = 0;
			// The aperture command gets " 96" or " 384" appended.
			string inString = aperture == SpecLApertureType.LumiAper96 ? "96" : "384";
			var command = SpecLCommandBuilder.ApertureCommand();
			command.CommandString += string.Format(" {0}", inString);
			// Each attempt sends the command, reloads hardware info (status checked every 2 s for
			// up to 120 s) and succeeds when the reported aperture matches. Between attempts a
			// reset is sent and the instrument gets up to 30 s to go idle, so retries = 2 means at
			// most two attempts and one reset.
			while (true)
			{
				var commResponse = ComPortSendCommandEx(command);
				// A communication failure on the aperture or reset command aborts without further
				// attempts and puts the result code in the message.
				if (commResponse.CommandResult != CommunicationResult.Ok)
				{
					message = string.Format("{0} {1}", SoftMaxPro.ReadersSpecL.Properties.Resources.CommunicationsErrorLabel, commResponse.CommandResult);
					return false;
				}
				if (GetHardwareInfo(mComPort, 2000, 120000) && _mHardwareInfo.Aperture == aperture)
					return true;

				if (++count >= retries)
					break;

				var resetCommand = SpecLCommandBuilder.ResetCommand();
				commResponse = ComPortSendCommandEx(resetCommand);
				if (commResponse.CommandResult != CommunicationResult.Ok)
				{
					message = string.Format("{0} {1}", SoftMaxPro.ReadersSpecL.Properties.Resources.CommunicationsErrorLabel, commResponse.CommandResult);
					return false;
				}
				WaitForIdle(1000, 30000);
			}

			message = string.Format("{0} {1}", SoftMaxPro.ReadersSpecL.Properties.Resources.ErrorCannotChangeToAperturePosition, inString);
			return false;
		}

		/// <summary>
		/// When setting IsSimulated value, need to reset command builder as well.
		/// </summary>
		public override bool IsSimulated
		{
			get { return base.IsSimulated; }
			set
			{
				// Only switching simulation on rebuilds state; switching it off leaves the builder
				// and hardware info as they are.
				base.IsSimulated = value;
				if (base.IsSimulated)
				{
					// Properties are loaded (with the simulated hardware info) before the builder
					// that depends on them is rebuilt.
					GetHardwareProperties();

					mSpecLCommandBuilder = new SpecLCommandBuilder(mSettings, _mHardwareInfo, _mHardwareProperties, ReadPlateOrientation);
					// The shake button may have been disabled when components were missing;
					// simulation turns it back on.
					if (_mShakeInternalCommand != null)
						_mShakeInternalCommand.IsEnabled = true;
				}
			}
		}

		protected override SimulatedComPort NewSimulatedComPort()
		{
			return new SimulatedSpecLComPort();
		}

		protected override void GetInitialReaderStatus()
		{
			// Holding the lock keeps the probe and status exchange from interleaving with other
			// port traffic.
			lock (mReaderLock)
			{
				var probeCommand = SpecLCommandBuilder.GetProbeCommand();
				SerialCommandResponse response = ComPortSendCommand(probeCommand);
				if (response.CommandResult != CommunicationResult.Ok)
				{
					// Only a probe timeout marks the reader Exiting; other probe failures leave
					// the status unchanged.
					if (response.CommandResult == CommunicationResult.Timeout)
						Status = ReaderStatus.Exiting;
					return;
				}
				var statusCommand = SpecLCommandBuilder.GetStatusCommand();
				response = ComPortSendCommand(statusCommand);
				if (IsCommandTimeoutOrFail(response, true, "STATUS"))
					return;
                if (!VerifyCommunicationResult(response.CommandResult)) return;

				SpecLStatusItems statusItems;
				// The reader status is updated only when the status reply parses; a fatal
				// instrument state is answered with a reset.
				if (SpecLModelParser.ParseSpecLStatusResponse(response.ResponseString, out statusItems))
					Status = MapToSpecLReaderStatus(statusItems.Status);
				if (statusItems.Status == SpecLReaderStatus.Fatal)
					SendResetCommand();
			}
		}

		/// <summary>
		///     Returns whether or not the provided settings are compatible for read with the current reader.
		/// </summary>
		/// <param name="readerSettings">reader settings to be validated</param>
		/// <returns>Compatibility result. <br/>True if settings are compatible for read, otherwise false.</returns>
		public override bool IsReaderSettingsCompatibleForRead(ReaderSettingsBase readerSettings)
		{
			// Cuvette settings are never compatible with this reader.
			if (readerSettings.SettingsType == SettingsType.Cuvette)
				return false;
			// A new settings object receives the installed PMT count before the comparison, so
			// compatibility reflects the connected hardware.
			var settings = NewReaderSettings(SettingsType.Plate) as SpectraMaxLSettings;
			if (settings != null && _mHardwareInfo != null)
				settings.SpecLNumberOfPmts = _mHardwareInfo.NumberOfInstalledPmts;
			if (settings == null)
				return false;
			return settings.IsCompatibleWith(readerSettings);
		}

		/// <summary>
		///     Returns new reader settings compatible with the current reader.
		/// </summary>
		/// <param name="settingsType">Specify plate or cuvette settings</param>
		/// <returns>New settings object which implements ISettingsEditor to return to caller.</returns>
		public override ReaderSettingsBase NewReaderSettings(SettingsType settingsType)
		{
			// Plate settings are returned whatever settings type is requested.
			return new SpectraMaxLSettings();
		}

		/// <summary>
		///     Set the reader settings.
		/// </summary>
		/// <param name="inReaderSettings"></param>
		public override void SetReaderSettings(ReaderSettingsBase inReaderSettings)
		{
			// Call the Max line settings copy constructor, if we are setting MaxLine settings objects...
			if (inReaderSettings.GetType() == typeof (SpectraMaxLSettings))
			{
				// The copy constructor path keeps the PMT count carried by the incoming settings
				// and returns without applying the hardware count.
				mSettings = new SpectraMaxLSettings((SpectraMaxLSettings) inReaderSettings);
				return;
			}

			// Other settings types are copied into a new object, and the PMT count is then taken
			// from the hardware.
			mSettings = (SpectraMaxLSettings) NewReaderSettings(SettingsType.Plate);
			mSettings.CopyFrom(inReaderSettings);
			if (SpecLSettings != null && _mHardwareInfo != null)
				SpecLSettings.SpecLNumberOfPmts = _mHardwareInfo.NumberOfInstalledPmts;
		}

		/// <summary>
		/// Returns the reader cal config UI.
		/// </summary>
		/// <returns></returns>
		public override object GetReaderConfigUI()
		{
			// Created through reflection with this model as its only constructor argument; the
			// instance is also kept in mReaderConfigUI.
			mReaderConfigUI =
			    (MaxlineConfigUI) (typeof (MaxlineConfigUI).Assembly.CreateInstance(typeof (MaxlineConfigUI).FullName,
				false, BindingFlags.CreateInstance, null, new object[] {
					this }, null, null));
			return mReaderConfigUI;
		}

		/// <summary>
		///     Creates a new reader using the information.
		/// </summary>
		protected override void Initialize()
		{
		}

		/// <summary>
		///     Creates a new reader using the comm port.
		/// </summary>
		/// <param name="communication"></param>
		/// <returns></returns>
		public override bool Initialize(Communication communication)
		{
			// Base initialization must succeed first; GetHardwareProperties then talks to the
			// instrument through mComPort.
			if (!base.Initialize(communication))
				return false;

			GetHardwareProperties();

			mSpecLCommandBuilder = new SpecLCommandBuilder(mSettings, _mHardwareInfo, _mHardwareProperties, ReadPlateOrientation);
			// A new connection starts with calibration marked as not running, so the polling
			// thread uses the read and operation queue path rather than calibration fetches.
			IsCalibrationRunning = false;
			return true;
		}

		/// <summary>
		///     Creates a new reader using the string name of the comm port.
		/// </summary>
		/// <param name="communicationName"></param>
		/// <returns></returns>
		public override bool Initialize(string communicationName)
		{
			bool result = base.Initialize(communicationName);
			if (result) 
			{
				GetHardwareProperties();

				mSpecLCommandBuilder = new SpecLCommandBuilder(mSettings, _mHardwareInfo, _mHardwareProperties, ReadPlateOrientation);
				IsCalibrationRunning = false;
			}
			return result;
		}

		private void GetHardwareProperties()
		{
			// When no hardware info exists yet, the hardware query is tried up to twice, each time
			// waiting up to 30 s for idle.
			if (_mHardwareInfo == null && !GetHardwareInfo(mComPort, 2000, 30000))
				GetHardwareInfo(mComPort, 2000, 30000);
			// Properties wrap the hardware info and are created only once; later calls refresh
			// their values from the instrument.
			if (_mHardwareProperties == null)
				_mHardwareProperties = new SpecLHardwareProperties(_mHardwareInfo);
			// Returns quietly when the property read fails.
			if (!_mHardwareProperties.GetHardwarePropertiesFromInstrument(mComPort)) return;

			//These two messages can coincide, so show description about more important error - bad kinst led bit first, 
			//While displaying descriptions for bad kinst led message , also output OUS error message if such event occurs.

			if (!_mHardwareProperties.HasBadKinstLedValue)
				return;
			string pmtsAboutBadKinstLedValue = _mHardwareProperties.GetPmtsWithBadKinstLedValues();
			HandleAndDisplayBadKinstLedValue(pmtsAboutBadKinstLedValue);

			string overusedTubings;
			if (_mHardwareInfo.IsInjectorTubingSupported && _mHardwareProperties.IsAnyInjectorTubingOutOfLife(out overusedTubings))
				HandleAndDisplayOverUsedInjectorTubings(overusedTubings);
		}

		private void HandleAndDisplayBadKinstLedValue(string pmtName)
		{
				// Both the message and the caption are formatted with the PMT name.
				DisplayMessageWithOkButton(string.Format(SoftMaxPro.ReadersSpecL.Properties.Resources.BadKinstLedMessageFormat, pmtName), string.Format(SoftMaxPro.ReadersSpecL.Properties.Resources.BadKinstLedCaptionFormat, pmtName));
		}

		private void HandleAndDisplayOverUsedInjectorTubings(string pmtList)
		{
			DisplayMessageWithOkButton(string.Format(SoftMaxPro.ReadersSpecL.Properties.Resources.InjectorMaintenanceAlertMessageFormat, pmtList), 
				SoftMaxPro.ReadersSpecL.Properties.Resources.InjectorMaintenanceAlertCaption);
		}

		private string ReadPlateBarcode()
		{
			double firstScanCornerX, firstScanCornerY, scanWidth, scanHeight;
			// The scan area comes from the stored hardware properties; without it no barcode is
			// read and an empty string is returned.
			if (!_mHardwareProperties.GetBarcodeScanPositions(out firstScanCornerX, out firstScanCornerY, out scanWidth, out scanHeight))
				return String.Empty;

			var movePlate = CommandBuilder.GetBarcodeCommand();
			// Four values with four decimals are appended after " READ"; for example, 10.5 becomes
			// "10.5000".
			var parameterString = string.Format(" READ {0:F4} {1:F4} {2:F4} {3:F4}", firstScanCornerX, firstScanCornerY, scanWidth, scanHeight);
			movePlate.CommandString += parameterString;
			var commandResponse = ComPortSendCommandEx(movePlate);
			if (IsCommandTimeoutOrFail(commandResponse, false))
				return String.Empty;
			// The scan move must finish before the second barcode command, sent without
			// parameters, asks for the decoded text.
			WaitForIdle(1000, 30000);

			var barCodeInquiry = CommandBuilder.GetBarcodeCommand();
			commandResponse = ComPortSendCommandEx(barCodeInquiry);
			// Returns an empty string on timeout or a FAIL reply, otherwise the parsed text.
			return IsCommandTimeoutOrFail(commandResponse, false) ? String.Empty: SpecLModelParser.ParseStringResponse(commandResponse.ResponseString);
		}

		/// <summary>
		///     Gets a reader's temperature limit.
		/// </summary>
		/// <returns>Minimum allowed temperature.</returns>
		public override double GetMinimumTemperature()
		{
			//Temp control on the instrument does not really understand 0 and below.
			return 15.0;
		}

		/// <summary>
		///     Gets a reader's temperature limit.
		/// </summary>
		/// <returns>Maximum allowed temperature.</returns>
		public override double GetMaximumTemperature()
		{
			return 45.0;
		}

		private static Type SettingsPaneClassType
		{
			get { return typeof(SpectraMaxLSettingsWindow); }
		}

		/// <summary>
		///     Returns a new ReaderSettings UI based on specified readerSettings object.
		/// </summary>
		/// <param name="readerSettingsToModify"></param>
		/// <returns></returns>
		public override ReaderSettingsUIWrapper GetReaderSettingsUI(ReaderSettingsBase readerSettingsToModify)
		{
			// Values from the settings being edited are copied into a new object.
			// Hardware-dependent flags (PMT count, filter availability, barcode reader) are then
			// set from the hardware info.
			var sampleSettings = (SpectraMaxLSettings)NewReaderSettings(SettingsType.Plate).ExtractValuesFromExistingReaderSettings(readerSettingsToModify);
			sampleSettings.SpecLNumberOfPmts = _mHardwareInfo.NumberOfInstalledPmts;
			sampleSettings.SpecL2WAvailable = _mHardwareInfo.HasFilter();
			sampleSettings.MoreSettings.IsBarcodeAvailable = _mHardwareInfo.HasBarcodeReader;
			// The settings window is created through reflection with the settings and the hardware
			// info as constructor arguments.
			return new ReaderSettingsUIWrapper((ISettingsEditor)SettingsPaneClassType.Assembly.CreateInstance(SettingsPaneClassType.FullName,
			     false, BindingFlags.CreateInstance, null, new object[] { sampleSettings, _mHardwareInfo }, null, null));
		}

		/// <summary>
		///     Sets the max time in milliseconds for a simulated read run.
		/// </summary>
		/// <param name="runTimeInMilliseconds">Max runtime for a simulated read.</param>
		public override void SetSimulatedReadRunTime(int runTimeInMilliseconds)
		{
			mMaxSimulatedReadTime = runTimeInMilliseconds;
		}

		protected override void UpdateSimulatedPollingDelayFromCurrentSettings()
		{
		}

		protected override WaitResult WaitForIdle(int queryInterval, int timeout)
		{
			// Each pass refreshes the status; a failed status query or the model's dispose event
			// ends with Disposed. The remaining time shrinks by queryInterval per pass, so (1000,
			// 30000) allows about thirty checks and (500, 5000) ten, and the final test tells
			// IsIdle from NotIdle.
			int timeOut = timeout;
			while (timeOut > 0)
			{
				if (GetSpecLInstrumentStatus() != CommunicationResult.Ok)
					return WaitResult.Disposed;
				if (IsReaderAtIdle())
					break;

				timeOut -= queryInterval;
				// The wait on the dispose event also serves as the pause between checks, so
				// disposing the model interrupts the wait at once.
				if (mSyncEvents.DisposeReaderModelEvent.WaitOne(queryInterval, false))
					return WaitResult.Disposed;
			}
			if(!IsReaderAtIdle())
				return WaitResult.NotIdle;
			return WaitResult.IsIdle;
		}

		private bool IsReaderAtIdle()
		{
			// Returns false until a status reply has been parsed and whenever the cached state is
			// anything but Idle.
			return _specLStatusItems != null && _specLStatusItems.Status == SpecLReaderStatus.Idle;
		}

		#endregion

		#region Overloaded Internal methods
		/// <summary>
		///     Create list of commands not accessible through MPFCommandExecutor 
		///     but accessible through DataAcquisition->Setup Readers dialog.
		/// </summary>
		protected override void CreateInternalCommandsList()
		{
			// Every command is created first and then added in the fixed order at the end of this
			// method.
			var separator1 = new InternalReaderSeparator("Separator1")
			{
				CommandPosition = 0,
				Group = CommandGroup.Default
			};

			InternalReaderCommandsList.AddInternalCommand(separator1);

			// Internal commands to manage temperature
			var internalCommandSetTemperature = CreateNewReaderCommand("Incubator",
				SoftMaxPro.ReadersSpecL.Properties.Resources.Temperature,
				ButtonSize.Large,
				new CommandExecutor { Execute = TemperatureControl },
				null,
				null,
				1, 90, "/SoftMaxPro.ReadersCommon;component/Resources/Incubator.png", "/SoftMaxPro.ReadersCommon;component/Resources/Incubator.png");
			internalCommandSetTemperature.Group = CommandGroup.Default;

			internalCommandSetTemperature.ToolTip = new CommandToolTip(
				SoftMaxPro.ReadersSpecL.Properties.Resources.Temperature,
				SoftMaxPro.ReadersSpecL.Properties.Resources.TemperatureToolTips
			);

			InternalReaderCommandsList.AddInternalCommand(internalCommandSetTemperature);

			// Shake gets separate start and stop executors (StartShake, StopShake) instead of a
			// single Execute.
			var shakeCommand = CreateNewReaderCommand("InternalShake",
			                                          SoftMaxPro.ReadersSpecL.Properties.Resources.Shake,
				ButtonSize.Large,
				null,
				new CommandExecutor { Execute = StartShake },
				new CommandExecutor { Execute = StopShake },
				0, 90, "/SoftMaxPro.ReadersCommon;component/Resources/Shake.png", "/SoftMaxPro.ReadersCommon;component/Resources/Shake.png"
				);
			shakeCommand.Group = CommandGroup.Default;
			shakeCommand.ToolTip = new CommandToolTip(
				SoftMaxPro.ReadersSpecL.Properties.Resources.Shake,
				SoftMaxPro.ReadersSpecL.Properties.Resources.ShakeToolTips
			);
			// F8 is the shortcut; StartActionForShortcut ignores repeated F8 starts until the key
			// action ends.
			shakeCommand.Shortcut = Key.F8.ToString();
			shakeCommand.SuppressSetAllIsEnabled = true;
			// The button is enabled in simulation or whenever components were detected.
			shakeCommand.IsEnabled = IsSimulated || !(Status == ReaderStatus.ComponentsNotDetected);
			// Kept so the IsSimulated setter can enable the button later.
			_mShakeInternalCommand = shakeCommand;

			var openCloseCommand = CreateNewReaderCommand("InternalDrawer",
				SoftMaxPro.ReadersSpecL.Properties.Resources.OpenClose,
				ButtonSize.Large,
				new CommandExecutor { Execute = OpenOrCloseDrawer },
				null,
				null,
				0, 90, "/SoftMaxPro.ReadersCommon;component/Resources/Open-Close.png", "/SoftMaxPro.ReadersCommon;component/Resources/Open-Close.png");
			openCloseCommand.Group = CommandGroup.Default;
			openCloseCommand.ToolTip = new CommandToolTip(
				SoftMaxPro.ReadersSpecL.Properties.Resources.OpenClose,
				SoftMaxPro.ReadersSpecL.Properties.Resources.OpenOrCloseDrawerToolTips
			);

			var washInjCommand = CreateNewReaderCommand("WashInjectors",
				SoftMaxPro.ReadersSpecL.Properties.Resources.WashInjectors,
				ButtonSize.Large,
				new CommandExecutor { Execute = WashInjectors },
				null,
				null,
				0, 0, "/SoftMaxPro.ReadersSpecL;component/Resources/Software-wash-injectors_2.png", "/SoftMaxPro.ReadersSpecL;component/Resources/Software-wash-injectors_2.png"); 
			washInjCommand.Group = CommandGroup.Tertiary;
			washInjCommand.ToolTip = new CommandToolTip(
				SoftMaxPro.ReadersSpecL.Properties.Resources.WashInjectors,
				SoftMaxPro.ReadersSpecL.Properties.Resources.WashInjectorsToolTips
			);

			var shakePlateCommand = CreateNewReaderCommand("ShakePlate",
				SoftMaxPro.ReadersSpecL.Properties.Resources.ShakeSettings,
				ButtonSize.Large,
				new CommandExecutor { Execute = ShakePlateSettings },
				null,
				null,
				0, 0, "/SoftMaxPro.ReadersSpecL;component/Resources/Settings_gears.png", "/SoftMaxPro.ReadersSpecL;component/Resources/Settings_gears.png"); 
			shakePlateCommand.Group = CommandGroup.Tertiary;
			shakePlateCommand.ToolTip = new CommandToolTip(
				SoftMaxPro.ReadersSpecL.Properties.Resources.ShakeSettings,
				SoftMaxPro.ReadersSpecL.Properties.Resources.ShakeSettingsToolTips
			);

			var primeInjCommand = CreateNewReaderCommand("PrimeInjectors",
				SoftMaxPro.ReadersSpecL.Properties.Resources.PrimeInjectors,
				ButtonSize.Large,
				new CommandExecutor { Execute = PrimeInjectors },
				null,
				null,
				0, 0, "/SoftMaxPro.ReadersSpecL;component/Resources/Prime.png", "/SoftMaxPro.ReadersSpecL;component/Resources/Prime.png"); 
			primeInjCommand.Group = CommandGroup.Tertiary;
			primeInjCommand.ToolTip = new CommandToolTip(
				SoftMaxPro.ReadersSpecL.Properties.Resources.PrimeInjectors,
				SoftMaxPro.ReadersSpecL.Properties.Resources.PrimeInjectorsToolTips
			);

			var changeApertureCommand = CreateNewReaderCommand("ChangeAperture",
				SoftMaxPro.ReadersSpecL.Properties.Resources.ChangeAperture,
				ButtonSize.Large,
				new CommandExecutor {Execute = ChangeAperture},
				null,
				null,
				0, 0, "/SoftMaxPro.ReadersSpecL;component/Resources/Software-change-aperture_1.png", "/SoftMaxPro.ReadersSpecL;component/Resources/Software-change-aperture_1.png"); 
			changeApertureCommand.Group = CommandGroup.Tertiary;
			changeApertureCommand.ToolTip = new CommandToolTip(
				SoftMaxPro.ReadersSpecL.Properties.Resources.ChangeAperture,
				SoftMaxPro.ReadersSpecL.Properties.Resources.ChangeApertureToolTips
			); 
			
			var internalCommandRevInjectors = CreateNewReaderCommand("ReverseInjectors",
				SoftMaxPro.ReadersSpecL.Properties.Resources.ReverseInjectors,
				ButtonSize.Large,
				new CommandExecutor { Execute = ReverseInjectors },
				null, 
				null,
				0, 0, "/SoftMaxPro.ReadersSpecL;component/Resources/Prime_reverse.png", "/SoftMaxPro.ReadersSpecL;component/Resources/Prime_reverse.png");
			internalCommandRevInjectors.Group = CommandGroup.Tertiary;
			internalCommandRevInjectors.ToolTip = new CommandToolTip(
				SoftMaxPro.ReadersSpecL.Properties.Resources.ReverseInjectors,
				SoftMaxPro.ReadersSpecL.Properties.Resources.ReverseInjectorsToolTips                              
			);

			var internalCommandCal = CreateNewReaderCommand("Calibration",
				SoftMaxPro.ReadersSpecL.Properties.Resources.Calibration,
				ButtonSize.Custom,
				new CommandExecutor { Execute = InstrumentCalibration }, 
				null,
				null,
				3, 0,
				"/SoftMaxPro.ReadersSpecL;component/Resources/Calibration.png", "/SoftMaxPro.ReadersSpecL;component/Resources/Calibration.png");
			internalCommandCal.ToolTip = new CommandToolTip(
				SoftMaxPro.ReadersSpecL.Properties.Resources.Calibration,
				SoftMaxPro.ReadersSpecL.Properties.Resources.CalibrationToolTipContent
			);

			var internalCommandTubing = CreateNewReaderCommand("InjectorsTubing",
				SoftMaxPro.ReadersSpecL.Properties.Resources.InjectorTubing,
				ButtonSize.Large,
				new CommandExecutor {Execute = InjectorsTubing},
				null,
				null,
				3, 0,
				"/SoftMaxPro.ReadersSpecL;component/Resources/Tubing_new.png", "/SoftMaxPro.ReadersSpecL;component/Resources/Tubing_new.png");
			internalCommandTubing.ToolTip =
				new CommandToolTip(
					SoftMaxPro.ReadersSpecL.Properties.Resources.InjectorTubing,
					SoftMaxPro.ReadersSpecL.Properties.Resources.InjectorTubingToolTips
				);
			
			var internalCommandInstCfg = CreateNewReaderCommand("InstrumentConfig",
				SoftMaxPro.ReadersSpecL.Properties.Resources.InstrumentConfiguration,
				ButtonSize.Large,
				new CommandExecutor { Execute = InstrumentConfig }, 
				null,
				null,
				0, 0,"/SoftMaxPro.ReadersSpecL;component/Resources/Software-instrument-configuration_1.png", "/SoftMaxPro.ReadersSpecL;component/Resources/Software-instrument-configuration_1.png");
			internalCommandInstCfg.ToolTip = new CommandToolTip(
				SoftMaxPro.ReadersSpecL.Properties.Resources.InstrumentConfiguration,
				SoftMaxPro.ReadersSpecL.Properties.Resources.InstrumentConfigurationToolTips
			);
			internalCommandInstCfg.Group = CommandGroup.Default;

			var internalCommandDefault = CreateNewReaderCommand("DefaultComponents",
				SoftMaxPro.ReadersSpecL.Properties.Resources.SimulatorConfiguration,
				ButtonSize.Large,
				new CommandExecutor { Execute = DefaultReaderComponents },
				null,
				null,
				0, 0,"/SoftMaxPro.ReadersSpecL;component/Resources/Software-instrument-simulation_1-none.png", "/SoftMaxPro.ReadersSpecL;component/Resources/Software-instrument-simulation_1-none.png"); 
			internalCommandDefault.Group = CommandGroup.Default;
			internalCommandDefault.ToolTip = new CommandToolTip(
				SoftMaxPro.ReadersSpecL.Properties.Resources.SimulatorConfiguration,
				SoftMaxPro.ReadersSpecL.Properties.Resources.SimulatorConfigurationToolTips
			);
			internalCommandDefault.SuppressSetAllIsEnabled = true;

			// cannot execute while a read is going on.
			InternalReaderCommandsList.AddInternalCommand(washInjCommand);
			// The tubing command is listed only when the hardware info reports tubing support (see
			// CheckInjectorTubingSupported).
			if (_mHardwareInfo.IsInjectorTubingSupported)
				InternalReaderCommandsList.AddInternalCommand(internalCommandTubing);
			InternalReaderCommandsList.AddInternalCommand(primeInjCommand);
			InternalReaderCommandsList.AddInternalCommand(changeApertureCommand);
			InternalReaderCommandsList.AddInternalCommand(internalCommandRevInjectors);
			InternalReaderCommandsList.AddInternalCommand(internalCommandCal);
			InternalReaderCommandsList.AddInternalCommand(shakePlateCommand);
			InternalReaderCommandsList.AddInternalCommand(shakeCommand);
			InternalReaderCommandsList.AddInternalCommand(openCloseCommand);

			// The two conditions below are complementary: a real reader with detected components
			// gets the instrument configuration command, while simulation or missing components
			// gets the simulator default-components command instead.
			if (!IsSimulated && Status != ReaderStatus.ComponentsNotDetected)
				InternalReaderCommandsList.AddInternalCommand(internalCommandInstCfg);
			if (IsSimulated || Status == ReaderStatus.ComponentsNotDetected)
				InternalReaderCommandsList.AddInternalCommand(internalCommandDefault);

			// Applies the current status to the enabled state of the commands.
			SetCommandsState(Status);
		}

		private SoftMaxPro.ReaderInterface.CommandResponse DefaultReaderComponents(object arg)
		{
			// The dialog is given ControlSettings, whose values GetDefaultHardwareInfo reads.
			var view = new DefaultComponentsDialog(ControlSettings)
		   	{
				Owner = Application.Current.MainWindow,
				WindowStartupLocation = WindowStartupLocation.CenterOwner
		   	};
			bool? dialogResult = view.ShowDialog();
			if (dialogResult == true)
			{
				// New defaults take effect only in simulation or when no components were detected;
				// on a detected reader, confirming the dialog changes nothing here.
				if (IsSimulated || Status == ReaderStatus.ComponentsNotDetected)
				{
					GetDefaultHardwareInfo();
					if (SpecLSettings != null)
						SpecLSettings.SpecLNumberOfPmts = _mHardwareInfo.NumberOfInstalledPmts;
					// With a simulated port, properties are rebuilt from the new hardware info and
					// loaded again.
					if (IsSimulated && mComPort != null)
					{
						_mHardwareProperties = new SpecLHardwareProperties(_mHardwareInfo);
						GetHardwareProperties();
					}
				}
			}
			view.Dispose();
			return new SoftMaxPro.ReaderInterface.CommandResponse {Result = CommandResult.Success};
		}

		private SoftMaxPro.ReaderInterface.CommandResponse InstrumentConfig(object parameters)
		{
			//The instrument might have been just turned on and it could be at initializing state and might need some time.
			GetHardwareInfo(mComPort, 1000, 10000);
			var view = new InstrumentConfigDialog(_mHardwareInfo, this)
			{
				Owner = Application.Current.MainWindow,
				WindowStartupLocation = WindowStartupLocation.CenterOwner
			};
			view.ShowDialog();

			view.Dispose();
			return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success };
		}

		private SoftMaxPro.ReaderInterface.CommandResponse InjectorsTubing(object parameters)
		{
			// Tubing data are refused on hardware flagged IsPreVersion10400; the user is told and
			// the command reports Failed.
			if (_mHardwareInfo.IsPreVersion10400)
			{
				DisplayMessageWithOkButton(SoftMaxPro.ReadersSpecL.Properties.Resources.FeatureNotSupportedByFirmwareVersion, SoftMaxPro.ReadersSpecL.Properties.Resources.InjectorTubing);
				return new SoftMaxPro.ReaderInterface.CommandResponse {Result = CommandResult.Failed};
			}
			// Values are read from the instrument again before the dialog opens, so it shows
			// current usage.
			RefreshInjectorTubingInfo();
			var tubingInfo = GetInjectorTubingInfo();
			InjectorTubingDialog view = new InjectorTubingDialog(tubingInfo, _mHardwareInfo)
			{
				Owner = Application.Current.MainWindow,
				WindowStartupLocation = WindowStartupLocation.CenterOwner
			};
			bool? dialogResult = view.ShowDialog();
			// Only an OK result writes the edited values back.
			if (dialogResult == true)
				SaveInjectorTubingInfo(tubingInfo);

			view.Dispose();
			return new SoftMaxPro.ReaderInterface.CommandResponse {Result = CommandResult.Success};
		}

		private void RefreshInjectorTubingInfo()
		{
			_mHardwareProperties?.GetInjectorTubingInfoFromInstrument(mComPort);
		}

		private void SaveInjectorTubingInfo(InjectorTubingInfo[,] tubingInfo)
		{
			// For each installed PMT's injectors, writes the step-per-microliter and total-used
			// values; column 0 of the array holds P injector data and column 1 M, as
			// GetInjectorTubingInfo lays them out. The tube change value is not written back.
			for (int i = 0; i < 6; i++)
			{
				if (_mHardwareInfo.HasPmt(i) && _mHardwareInfo.HasPInjector(i))
				{
					var curTubingInfo = tubingInfo[i, 0];
					_mHardwareProperties.SetInjPropertyValue(SpecLNvramEnum.stepul, i, "p", curTubingInfo.TubeStepPerMicroLiter);
					_mHardwareProperties.SetInjPropertyValue(SpecLNvramEnum.ultot, i, "p", curTubingInfo.TubeUsedTotal);
				}
				if(_mHardwareInfo.HasPmt(i) && _mHardwareInfo.HasMInjector(i))
				{
					var curTubingInfo = tubingInfo[i, 1];
					_mHardwareProperties.SetInjPropertyValue(SpecLNvramEnum.stepul, i, "m", curTubingInfo.TubeStepPerMicroLiter);
					_mHardwareProperties.SetInjPropertyValue(SpecLNvramEnum.ultot, i, "m", curTubingInfo.TubeUsedTotal);	
				}
			}

			// A single save sends all updated values to the instrument.
			_mHardwareProperties?.SaveInjectorTubingInfoToInstrument(mComPort);
		}

		private InjectorTubingInfo[,] GetInjectorTubingInfo()
		{
			// A 6×2 grid of PMT slots by injector (0 = P, 1 = M). Every cell gets an object so the
			// dialog can index any slot, but only installed injectors are filled from the
			// properties.
			var result = new InjectorTubingInfo[6, 2];
			for (int pmtIndex = 0; pmtIndex < 6; pmtIndex++)
			{
				result[pmtIndex, 0] = new InjectorTubingInfo();
				result[pmtIndex, 1] = new InjectorTubingInfo();
				if (!_mHardwareInfo.HasPmt(pmtIndex))
					continue;

				if (_mHardwareInfo.HasPInjector(pmtIndex))
				{
					result[pmtIndex, 0].TubeChangeInMicroLiter = (int)_mHardwareProperties.GetInjPropertyValue(SpecLNvramEnum.ultubechange, pmtIndex, "p");
					result[pmtIndex, 0].TubeStepPerMicroLiter = _mHardwareProperties.GetInjPropertyValue(SpecLNvramEnum.stepul, pmtIndex, "p");
					result[pmtIndex, 0].TubeUsedTotal = (int)_mHardwareProperties.GetInjPropertyValue(SpecLNvramEnum.ultot, pmtIndex, "p");
				}

				if (_mHardwareInfo.HasMInjector(pmtIndex))
				{
					result[pmtIndex, 1].TubeChangeInMicroLiter = (int)_mHardwareProperties.GetInjPropertyValue(SpecLNvramEnum.ultubechange, pmtIndex, "m");
					result[pmtIndex, 1].TubeStepPerMicroLiter = _mHardwareProperties.GetInjPropertyValue(SpecLNvramEnum.stepul, pmtIndex, "m");
					result[pmtIndex, 1].TubeUsedTotal = (int)_mHardwareProperties.GetInjPropertyValue(SpecLNvramEnum.ultot, pmtIndex, "m");
				}
			}

			return result;
		}

		private SoftMaxPro.ReaderInterface.CommandResponse InstrumentCalibration(object parameters)
		{
			double lowLightCalTime, highLightCalTime;
			// Reads the two stored calibration times (user numbers 0 and 1) for the dialog.
			GetCalibrationTime(out lowLightCalTime, out highLightCalTime);
			var view = new CalibrationDialog(this, _mHardwareInfo, _mHardwareProperties, lowLightCalTime, highLightCalTime)
			{
				Owner = Application.Current.MainWindow,
				WindowStartupLocation = WindowStartupLocation.CenterOwner
			};
			view.ShowDialog();
			view.Dispose();
			return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success };
		}

		public void GetCalibrationTime(out double usernum0, out double usernum1)
		{
			// User number 0 holds the standard calibration time and user number 1 the custom
			// calibration time, as RegisterCalibrationTime writes them.
			usernum0 = GetCalibrationTime(0);
			usernum1 = GetCalibrationTime(1);
		}

		private SoftMaxPro.ReaderInterface.CommandResponse WashInjectors(object arg)
		{
			var view = new WashInjectorsDialog(this, _mHardwareInfo)
			{
				Owner = Application.Current.MainWindow,
				WindowStartupLocation = WindowStartupLocation.CenterOwner
			};

			bool? dialogResult = view.ShowDialog();
			if (dialogResult == true)
			{
				var dummy = view.ViewModel.InjectorsSelections.IsAutoSelection;
			}
			view.Dispose();
			return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success };
		}

		private SoftMaxPro.ReaderInterface.CommandResponse PrimeInjectors(object arg)
		{
			var view = new PrimeInjectorsDialog(this, _mHardwareInfo)
			{
				Owner = Application.Current.MainWindow,
				WindowStartupLocation = WindowStartupLocation.CenterOwner
			};

			bool? dialogResult = view.ShowDialog();
			if (dialogResult == true)
			{
				var dummy = view.ViewModel.InjectorsSelections.IsAutoSelection;
			}
			view.Dispose();
			return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success };
		}

		private SoftMaxPro.ReaderInterface.CommandResponse ReverseInjectors(object arg)
		{
			var view = new ReverseInjectorsDialog(this, _mHardwareInfo)
			{
				Owner = Application.Current.MainWindow,
				WindowStartupLocation = WindowStartupLocation.CenterOwner
			};

			bool? dialogResult = view.ShowDialog();
			if (dialogResult == true)
			{
				var dummy = view.ViewModel.InjectorsSelections.IsAutoSelection;
			}
			view.Dispose();
			return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success };
		}

		private SoftMaxPro.ReaderInterface.CommandResponse ShakePlateSettings(object arg)
		{
			var view = new ShakePlateDialog(this)
			           	{
							Owner = Application.Current.MainWindow,
							WindowStartupLocation = WindowStartupLocation.CenterOwner
						};
			view.ShowDialog();

			view.Dispose();
			return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success };
		}

		private SoftMaxPro.ReaderInterface.CommandResponse ChangeAperture(object arg)
		{
			// Hardware info is refreshed, waiting up to 30 s for idle, so the prompt reflects the
			// current aperture; a failure shows an error and returns Failed.
			if (!GetHardwareInfo(mComPort, 2000, 30000))
			{
				string msg = SoftMaxPro.ReadersSpecL.Properties.Resources.ErrorCannotRetrieveHardwareConfiguration;
				DisplayMessageWithOkButton(msg, SoftMaxPro.ReadersSpecL.Properties.Resources.ChangeAperture);
				return new SoftMaxPro.ReaderInterface.CommandResponse {Result = CommandResult.Failed};
			}

			string message;
			// The message names the current aperture and the other one: 96 gives 96 → 384, and any
			// other aperture is described as 384 → 96.
			if (_mHardwareInfo.Aperture == SpecLApertureType.LumiAper96)
			{
				message = string.Format(SoftMaxPro.ReadersSpecL.Properties.Resources.ApertureChangeMessageFormat, 96,
										384);
			}
			else
			{
				message = string.Format(SoftMaxPro.ReadersSpecL.Properties.Resources.ApertureChangeMessageFormat, 384,
										96);
			}
			var view = new ChangeApertureDialog(this, _mHardwareInfo, message, IsSimulated)
			{
				Owner = Application.Current.MainWindow,
				WindowStartupLocation = WindowStartupLocation.CenterOwner
			};
			view.ShowDialog();
			// The result comes from the dialog.
			return view.ChangeApertureResults;
		}

		public SoftMaxPro.ReaderInterface.CommandResponse ChangeAperture(OperationCallback doneCallback)
		{
			// The callback is kept for InvokeApertureDoneCallBack; the change runs on a new
			// thread, so this returns Success before the change is done.
			_changeApertureDoneCallback = doneCallback;
			_changeApertureThread = new Thread(ChangeApertureOperationThread);
			_changeApertureThread.Start();

			return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success };
		}

		private void ChangeApertureOperationThread()
		{
			// A manual aperture is only positioned for the user to swap by hand; the callback
			// reports Success whatever DoManualChangeAperture returned.
			if (!_mHardwareInfo.AutoAperture)
			{
				DoManualChangeAperture(null);
				InvokeApertureDoneCallBack(new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success });
				return;
			}
			if (IsSimulated)
				Thread.Sleep(3000);

			// Toggles: 96 goes to 384, and anything else goes to 96.
			var aperture = _mHardwareInfo.Aperture == SpecLApertureType.LumiAper96 ? SpecLApertureType.LumiAper384 : SpecLApertureType.LumiAper96;
			SoftMaxPro.ReaderInterface.CommandResponse cmdResponse = new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success };
			string message;
			cmdResponse.Result = ChangeAperture(aperture, out message, 2) ? CommandResult.Success : CommandResult.Failed;
			InvokeApertureDoneCallBack(cmdResponse);
		}

		private void InvokeApertureDoneCallBack(SoftMaxPro.ReaderInterface.CommandResponse commandResult)
		{
			// The callback and thread references are cleared after the callback runs, so the next
			// change starts with neither set.
			if (_changeApertureDoneCallback != null)
				_changeApertureDoneCallback(commandResult);
			_changeApertureDoneCallback = null;
			_changeApertureThread = null;
		}

		private SoftMaxPro.ReaderInterface.CommandResponse DoManualChangeAperture(object arg)
		{
			var resultResponse = new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Failed };

			string promptMessage = SoftMaxPro.ReadersSpecL.Properties.Resources.RemoveMicroplateMessage;
			string promptTitle = SoftMaxPro.ReadersSpecL.Properties.Resources.DrawerShouldBeEmptyCaption;
			// The drawer must be empty; the user can retry after the drawer opens, or cancel,
			// which returns Failed.
			if (!CheckAndEnsurePlateIsPresentOrAbsent(false, promptMessage, promptTitle))
				return resultResponse;

			// Send command to the reader move x and y axes to known positions.
			double apertureY = _mHardwareProperties.GetPropertyValue(SpecLNvramEnum.aperturey);
			var moveYCommand = SpecLCommandBuilder.EmptyCommand();
			// The stored position is multiplied by 1000 and printed without decimals; for example,
			// 12.345 gives "movepos y 12345".
			moveYCommand.CommandString = string.Format("movepos y {0:#.}", apertureY * 1000);
			if(ComPortSendCommandEx(moveYCommand).CommandResult != CommunicationResult.Ok)
				return resultResponse;

			// Four seconds are allowed for the Y move and two for the X move before the next step;
			// disposing the model during either wait returns Failed.
			if (mSyncEvents.DisposeReaderModelEvent.WaitOne(4000, false))
				return resultResponse;

			double apertureX = _mHardwareProperties.GetPropertyValue(SpecLNvramEnum.aperturex);
			var moveXCommand = SpecLCommandBuilder.EmptyCommand();
			moveXCommand.CommandString = string.Format("movepos x {0:#.}", apertureX * 1000);
			if (ComPortSendCommandEx(moveXCommand).CommandResult != CommunicationResult.Ok)
				return resultResponse;

			if (mSyncEvents.DisposeReaderModelEvent.WaitOne(2000, false))
				return resultResponse;

			string promptCaption = SoftMaxPro.ReadersSpecL.Properties.Resources.ChangeAperture;
			promptMessage = SoftMaxPro.ReadersSpecL.Properties.Resources.SafeToManuallyChangeApertureMessage;
			// The final prompt uses the information icon instead of the default error icon.
			DisplayMessageWithOkButton(promptMessage, promptCaption, MessageBoxIcon.Information);

			return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success };
		}

		#region DarkAdapt Methods

		private bool IsDarkAdaptRunning { get; set; }

		private bool StartDarkAdapt(int darkAdaptTimeInSeconds, System.Timers.ElapsedEventHandler handler)
		{
			// A countdown already running blocks a new one. The status goes to OkReadStarted
			// before any delay, and a zero delay runs the handler at once on the calling thread.
			if (IsDarkAdaptRunning)
				return false;
			Status = ReaderStatus.OkReadStarted;
			if (darkAdaptTimeInSeconds == 0)
			{
				if (handler != null)
					handler(null, null);
				return true;
			}
			// The one-second timer is created once and reused for later countdowns; its handler
			// runs on a timer thread.
			if (_darkAdaptTickTimer == null)
			{
				_darkAdaptTickTimer = new System.Timers.Timer(1000);
				_darkAdaptTickTimer.Elapsed += DarkAdaptTicks;
			}
			_darkAdaptCountdownInSeconds = darkAdaptTimeInSeconds;
			_onDarkAdaptElapsedHandler = handler;
			_darkAdaptTickTimer.Start();
			IsDarkAdaptRunning = true;
			return true;
		}

		private void StopDarkAdapt()
		{
			_darkAdaptTickTimer.Stop();
			IsDarkAdaptRunning = false;
		}

		private void DarkAdaptTicks(object sender, EventArgs e)
		{
			// Each tick lowers the count by one and publishes the time left. With 3 s, the first
			// two ticks show 2 s and 1 s remaining, and the third stops the timer and runs the
			// handler.
			if (_darkAdaptCountdownInSeconds <= 0)
			{
				StopDarkAdapt();
				return;
			}
			_darkAdaptCountdownInSeconds--;
			if (_darkAdaptCountdownInSeconds > 0)
			{
				string statusFormat = SoftMaxPro.ReadersSpecL.Properties.Resources.DarkAdaptCountDownFormat;
				TimeSpan countText = new TimeSpan(0, 0, _darkAdaptCountdownInSeconds);
				OnStatusChanged(new StatusChangedEventArgs(Status, Status) { ReadStatusString = string.Format(statusFormat, countText) });
				return;
			}
			StopDarkAdapt();
			if (_onDarkAdaptElapsedHandler != null)
				_onDarkAdaptElapsedHandler(null, null);
			// The handler is cleared so it runs only once per countdown.
			_onDarkAdaptElapsedHandler = null;
		}

		#endregion

		private SpecLCalibrationHelper CalibrationHelper { get; set; }

		private bool IsCustomCalibration { get; set; }

		/// <summary>
		/// Calibration always starts through a dark-adapt countdown; DelayedStartCalibration runs
		/// when it ends, at once for a zero delay.
		/// </summary>
		public void DoCalibration(bool isCustomCal, int customCalNumber, int darkAdaptInSeconds, OperationCallback doneCallback)
		{
			IsCustomCalibration = isCustomCal;
			_calCustomCalibrationNumber = customCalNumber;
			_calibrationDoneCallback = doneCallback;
			StartDarkAdapt(darkAdaptInSeconds, DelayedStartCalibration);
		}

		public bool PreCalibrateCheck(bool isCustomCalibration)
		{
			// Refused while a calibration or a dark adapt is running. Custom calibration needs a
			// landscape plate; standard calibration needs the 96 aperture and confirmation when a
			// plate is in the drawer.
			if (IsCalibrationRunning || IsDarkAdaptRunning)
				return false;
			if (isCustomCalibration)
				return PreCalibrateKcustCheck();

			return CheckApertureForCalibration() && CheckDrawerforCalibration();
		}

		public void StopCalibration()
		{
			// During dark adapt only the countdown is stopped, so the pending calibration start
			// never runs; otherwise the instrument is aborted and given up to 30 s to go idle.
			if (IsDarkAdaptRunning)
			{
				StopDarkAdapt();
				return;
			}
			SendAbortCommand();
			WaitForIdle(1000, 30000);
			IsCalibrationRunning = false;
		}

		private void DelayedStartCalibration(object sender, EventArgs e)
		{
			// A new helper is built for each run from the current hardware info and properties.
			CalibrationHelper = new SpecLCalibrationHelper(_mHardwareInfo, _mHardwareProperties);
			// Once this flag is set, the polling thread fetches calibration data instead of read
			// data.
			IsCalibrationRunning = true;
			if (IsCustomCalibration)
			{
				StartCustomCalibration();
				return;
			}
			StartCalibration();
		}

		private void StartCustomCalibration()
		{
			const string callerId = "StartCustomCalibration";
			CalibrationDataReceivedBuilder.Clear();
			// Values expected = PMTs × reads per calibration × 4; for example, 2 PMTs with 10
			// reads expect 80 values before the data are processed.
			int calledNumReads = (int)_mHardwareProperties.GetPropertyValue(SpecLNvramEnum.callednumreads);
			int sourcePmtPosition = _mHardwareInfo.GetCalBasedPmtIndex();
			var installedPmts = _mHardwareInfo.NumberOfInstalledPmts;
			var commands = CommandBuilder.GetCustomCalibrationCommands(sourcePmtPosition, installedPmts, calledNumReads);

			_calNumberOfReads = installedPmts * calledNumReads * 4;
			_mExpectedNumberOfReadValues = _calNumberOfReads;
			_mReceivedNumberOfReadValues = 0;
			// A failed send only logs the caller id; the calibration flag stays set.
			if (!SendCommandsToReaderAndExecute(commands, callerId))
				SmpLogger.Trace(TraceEventId.SpectraMaxLPlugin, callerId);
		}

		private void StartCalibration()
		{
			// PMT number 0 means none is selected, so SendCalibrationCommands first picks the
			// lowest installed PMT. Bad-LED retries are counted over the whole run, not per PMT.
			_calCurrentPmtNumber = 0;
			_calBadKinstLedRetries = 0;
			_mReceivedNumberOfReadValues = 0;
			SendCalibrationCommands();
		}

		#region Kinst Calibration
		private bool IsCalibrationRunning { get; set; }

		//Calibration steps
		// step 1: dark current offset (1 step)
		// step 2-5: plateau voltage (4 steps)
		// step 6-9: low voltage (4 steps)

		private bool IsDarkCountCurrentOffsetStep { get { return _calCurrentCalibrationStep == 1; } }
		/// <summary>
		/// Plateau steps 2–5 map to LEDs 1–4, and low-voltage steps 6–9 map to LEDs 1–4 again.
		/// </summary>
		private bool IsPlateauVoltageCalibrateSteps { get { return _calCurrentCalibrationStep >= 2 && _calCurrentCalibrationStep <= 5; } }
		private bool IsLowVoltageCalibrateSteps { get { return _calCurrentCalibrationStep >= 6 && _calCurrentCalibrationStep <= 9; } }

		private void InitializeToCalibrateNewPmt()
		{
			// Step 0, so the next SendCalibrationCommands moves to step 1, the dark offset step,
			// for this PMT.
			_calCurrentCalibrationStep = 0;
			InitializeCalibrationStepsDisplay();
		}

		private void SendCalibrationCommands()
		{
			// Data from the previous step are discarded before new commands go out.
			CalibrationDataReceivedBuilder.Clear();
			if (!IsCalibrationRunning)
				return;
			// PMT numbers are 1-based (1–6) and 0 means none; when no installed PMT remains,
			// nothing is sent.
			if (_calCurrentPmtNumber <= 0)
			{
				_calCurrentLedNumber = 0;
				GetNextCalPmtNumber();
				if (_calCurrentPmtNumber <= 0)
					return;
			}

			// Advances one step per call. The intensity sweep within a plateau step goes through
			// SendNextLedIntensityCommand and keeps the step number.
			_calCurrentCalibrationStep++;
			// The reads per step are taken again from the stored callednumreads property for every
			// step.
			_calNumberOfReads = (int) _mHardwareProperties.GetPropertyValue(SpecLNvramEnum.callednumreads);
			string callerId = String.Format("Calibration Step{0}", _calCurrentCalibrationStep);
			Collection<ReaderCommand> commands = null;
			if (IsDarkCountCurrentOffsetStep)
				commands = CommandBuilder.GetKinstDarkCurrentOffsetCommands(_calCurrentPmtNumber - 1, _calNumberOfReads);
			else if (IsPlateauVoltageCalibrateSteps)
			{
				_calCurrentLedNumber = _calCurrentCalibrationStep - 2 + 1; // _calCurrentCalibrationStep is in range 2 - 5 for PlateauVoltage
				// Each plateau LED starts at 695;
				// ProcessTransferDataAndSendNextCalibrationCommands raises the intensity by 100
				// per read, up to 4095.
				_calCurrentLedIntensity = StartLedIntensity;
				commands = CommandBuilder.GetKinstLedDarkCurrentCommands(_calCurrentPmtNumber - 1, _calNumberOfReads, _calCurrentLedNumber, _calCurrentLedIntensity);
			}
			else if (IsLowVoltageCalibrateSteps)
			{
				_calCurrentLedNumber = _calCurrentCalibrationStep - 6 + 1; // _calCurrentCalibrationStep is in range 6 - 9 for LowVoltage
				// The low-voltage builder takes a 0-based LED index, while the plateau builder
				// takes the 1-based LED number.
				commands = CommandBuilder.GetKinstLedLowVoltageCommands(_calCurrentPmtNumber - 1, _calNumberOfReads, _calCurrentLedNumber - 1);
			}
			// A failed send logs the step and stops the calibration.
			if (!SendCommandsToReaderAndExecute(commands, callerId))
			{
				SmpLogger.Trace(TraceEventId.SpectraMaxLPlugin, callerId);
				StopCalibration();
			}
			// Set after the commands are sent; the polling thread compares the received count
			// against it.
			_mExpectedNumberOfReadValues = _calNumberOfReads;
		}

		private void SendNextLedIntensityCommand(int ledNumber, int ledIntensity)
		{
			CalibrationDataReceivedBuilder.Clear();
			// Same step and LED at the next intensity: only the intensity commands go out, and the
			// same number of reads is expected.
			var commands = CommandBuilder.GetLedIntensityCommands(ledNumber, ledIntensity);
			SendCommandsToReaderAndExecute(commands, String.Format("Calibration Step{0}-LED{1},{2}", _calCurrentCalibrationStep, ledNumber, ledIntensity));
			_mExpectedNumberOfReadValues = _calNumberOfReads;
		}

		private void ProcessTransferDataAndSendNextCalibrationCommands(string transferDataSets)
		{
			if (IsCustomCalibration)
			{
				ProcessCustomCalibrationTransferData(transferDataSets);
				return;
			}
			// Counts processed transfers for the progress text. A PMT takes 145 of them: 1 dark
			// step, 4 LEDs × 35 intensities (695 to 4095 in steps of 100), and 4 low-voltage
			// steps.
			_calibrationCurrentStep++;

			UpdateStatusCurrentCalibrationSteps(_calibrationPmtName, _calibrationCurrentStep, _calibrationTotalSteps);
			// The dark offset results are stored, then step 2 begins.
			if (IsDarkCountCurrentOffsetStep)
			{
				ProcessDarkCountCurrentOffsetCalibrationTransferData(transferDataSets);
				SendCalibrationCommands();
				return;
			}
			if (IsPlateauVoltageCalibrateSteps)
			{
				ProcessPlateauVoltageCalibrationTransferData(transferDataSets);
				// The same LED is read at the next intensity until 4095 has been read: 695, 795,
				// …, 4095 gives 35 reads per LED.
				_calCurrentLedIntensity += StepLedIntensity;
				if (_calCurrentLedIntensity <= StopLedIntensity)
				{
					SendNextLedIntensityCommand(_calCurrentLedNumber, _calCurrentLedIntensity);
					return;
				}
				// LEDs 1–3 go on to the next plateau step; after LED 4 the plateau results are
				// evaluated and written.
				if (_calCurrentLedNumber < 4)
				{
					SendCalibrationCommands();
					return;
				}
				_calBadKinstLedValue = false;
				ProcessPlateauVoltageDataAndUpdateNvrams();
				// A slope or ratio below 1e-7 marks bad LED data; the PMT then restarts at step 1
				// after a pause and a wait for idle. On the third bad result in a run, calibration
				// stops, the drawer opens and the user is told which PMT failed.
				if (_calBadKinstLedValue)
				{
					_calBadKinstLedRetries++;
					if (_calBadKinstLedRetries >= 3)
					{
						StopCalibration();
						OpenDrawer(false);
						string pm = _mHardwareInfo.GetPmtName(_calCurrentPmtNumber - 1);
						HandleAndDisplayBadCalibratedKinstLedValue(pm);
						return;
					}
					InitializeToCalibrateNewPmt();
					Thread.Sleep(2000);
					WaitForIdle(_calibrationQueryInterval, 30000);
				}
				SendCalibrationCommands();
				return;
			}
			// Anything else is a low-voltage step (6–9).
			ProcessLowVoltageCalibrationTransferData(transferDataSets);
			if (_calCurrentCalibrationStep < 9)
			{
				SendCalibrationCommands();
				return;
			}
			// After step 9 the next installed PMT starts; GetNextCalPmtNumber resets the step
			// counter and the progress display.
			if (GetNextCalPmtNumber())
			{
				Thread.Sleep(2000);
				WaitForIdle(_calibrationQueryInterval, 30000);
				SendCalibrationCommands();
				return;
			}

			// Calibration was successfully completed. 
			GetHardwareProperties();
			OpenDrawer(false);
			WaitForIdle(_calibrationQueryInterval, 30000);
			RegisterCalibrationTime(0); // User number 0 for Low Light Detection
			IsCalibrationRunning = false;
			if (_calibrationDoneCallback != null)
				_calibrationDoneCallback(null);
			_calibrationDoneCallback = null;
		}

		private void HandleAndDisplayBadCalibratedKinstLedValue(string pmtName)
		{
			DisplayMessageWithOkButton(string.Format(SoftMaxPro.ReadersSpecL.Properties.Resources.BadCalibratedKinstLedMessageFormat, pmtName), string.Format(SoftMaxPro.ReadersSpecL.Properties.Resources.BadKinstLedCaptionFormat, pmtName));
		}

		private void ProcessCustomCalibrationTransferData(string accDataSets)
		{
			int numInstalledPmts = _mHardwareInfo.NumberOfInstalledPmts;
			string errMessage;

			// A processing failure stops the calibration and shows the message; the done callback
			// is still invoked, with null, so the caller is released.
			if (!CalibrationHelper.ProcessCustomCalibrationData(accDataSets, numInstalledPmts, _calNumberOfReads, out errMessage))
			{
				StopCalibration();
				DisplayMessageWithOkButton(errMessage, SoftMaxPro.ReadersSpecL.Properties.Resources.CustomCalibrationAborted);
				if (_calibrationDoneCallback != null)
					_calibrationDoneCallback(null);
				_calibrationDoneCallback = null;
				return;
			}

			// Custom calibration number 1 writes the first custom coefficient set; any other
			// number writes the second.
			SpecLNvramEnum nvramType = _calCustomCalibrationNumber == 1 ? SpecLNvramEnum.DetKCust1Cal : SpecLNvramEnum.DetKCust2Cal;

			for (int i = 0; i < 6; i++)
			{
				// It does not hurt setting the value for Pmt that does not exist on the reader. We do not send NVRAM command with CalVal for this Pmt though.
				double pmtCoefficient = CalibrationHelper.GetCustomPmtCoefficient(i);
				string pmtName = _mHardwareInfo.GetPmtName(i);
				// Sends " Kcust<pmtName><n> <value>" with up to twelve decimals and no trailing
				// zeros, then mirrors the value in the cached properties.
				SendNvramCommandWithCalibratedValue(string.Format(" Kcust{0}{1} {2:#0.############}", pmtName, _calCustomCalibrationNumber, pmtCoefficient));
				_mHardwareProperties.SetPmtPropertyValue(nvramType, i, pmtCoefficient);
			}
			// After all six slots are written: abort, open the drawer, wait up to 30 s for idle,
			// reset, then record the time as user number 1.
			SendAbortCommand();
			OpenDrawer(false);
			WaitForIdle(500, 30000);
			SendResetCommand();
			RegisterCalibrationTime(1); // User number for custom calibration 1
			IsCalibrationRunning = false;
			if (_calibrationDoneCallback != null)
				_calibrationDoneCallback(null);
			_calibrationDoneCallback = null;
		}

		private void RegisterCalibrationTime(int userNumber)
		{
			// The current time is converted to a number by the helper and written, with no
			// decimals, to the given user number.
			double counts = SpecLCalibrationHelper.GetUserNumberFromDateTime(DateTime.Now, true);
			var rtcCommand = SpecLCommandBuilder.UserNumCommand();
			rtcCommand.CommandString += String.Format(" {0} {1:#0}", userNumber, counts);
			SendCommandsToReader(new Collection<ReaderCommand> { rtcCommand });
		}

		private double GetCalibrationTime(int userNumber)
		{
			var readCommand = SpecLCommandBuilder.UserNumCommand();
			readCommand.CommandString += String.Format(" {0}", userNumber);
			var commandResponse = ComPortSendCommandEx(readCommand);
			// Returns NaN on timeout or a FAIL reply, otherwise the parsed number.
			return IsCommandTimeoutOrFail(commandResponse, false) ? double.NaN : SpecLModelParser.ParseDoubleResponse(commandResponse.ResponseString);
		}

		private void ProcessDarkCountCurrentOffsetCalibrationTransferData(string accDataSets)
		{
			string errMessage;
			// On failure the user sees the message and nothing is written for this step.
			if (!CalibrationHelper.ProcessDarkReadCalibrationData(accDataSets, _calNumberOfReads, out errMessage))
			{
				HandleCalibrationFailure(errMessage);
				return;
			}

			int pmtIndex = _calCurrentPmtNumber - 1;
			string pmtName = _mHardwareInfo.GetPmtName(pmtIndex);

			double detDarkCounts = CalibrationHelper.CalDigital;
			// Dark counts are written for this PMT and mirrored in the cached properties, where
			// later steps read them.
			SendNvramCommandWithCalibratedValue(string.Format(" det {0} darkcounts {1:#0.##########}", pmtName, detDarkCounts));
			_mHardwareProperties.SetPmtPropertyValue(SpecLNvramEnum.DetDarkCounts, pmtIndex, detDarkCounts);

			// The dark offset value is written only when the hardware is not flagged
			// IsPreVersion10400.
			if (!_mHardwareInfo.IsPreVersion10400)
			{
				double detDarkCountsOffset = CalibrationHelper.CalDarkCountOffset;
				SendNvramCommandWithCalibratedValue(string.Format(" det {0} darkoffadd {1:#0.##########}", pmtName, detDarkCountsOffset));
				_mHardwareProperties.SetPmtPropertyValue(SpecLNvramEnum.DetDarkOffAdd, pmtIndex, detDarkCountsOffset);
			}

			// The detector's values are saved before the dark reference is written.
			SendNvramCommandWithCalibratedValue(string.Format(" det {0} save", pmtName));
			
			double calDarkReferenceReading = CalibrationHelper.CalReference;
			// The dark reference is one value, not per PMT; CalibrateLedConstants and
			// ProcessLowVoltageCalibrationTransferData read it back from the properties.
			SendNvramCommandWithCalibratedValue(string.Format(" calleddark {0:#0.##########}", calDarkReferenceReading));
			_mHardwareProperties.SetPropertyValue(SpecLNvramEnum.calleddark, calDarkReferenceReading);
		}

		private void ProcessPlateauVoltageCalibrationTransferData(string accDataSets)
		{
			string errMessage;
			// Adds one intensity's data for the current PMT and 0-based LED; a failure stops the
			// calibration, resets the instrument and shows the message.
			if (!CalibrationHelper.ProcessDarkCurrentPlateCalibrationData(accDataSets, _calNumberOfReads, _calCurrentPmtNumber - 1, _calCurrentLedNumber - 1, _calCurrentLedIntensity, out errMessage))
			{
				StopCalibration();
				SendResetCommand();
				HandleCalibrationFailure(errMessage);
			}
		}

		private void ProcessPlateauVoltageDataAndUpdateNvrams()
		{
			// Order matters: CalibrateLedConstants reads the plateau dark current that
			// CalibrateKinstDarkCurrentPlate has just stored in the properties.
			CalibrateKinstDarkCurrentPlate();
			CalibrateLedConstants();
		}

		private void CalibrateKinstDarkCurrentPlate()
		{
			var pmtIndex = _calCurrentPmtNumber - 1;
			string pmtName = _mHardwareInfo.GetPmtName(pmtIndex);

			double dmtDarkCurrentPlate = CalibrationHelper.GetDarkCurrentPlat(pmtIndex);
			SendNvramCommandWithCalibratedValue(string.Format(" det {0} darkcurrentplat {1:#0.##########}", pmtName, dmtDarkCurrentPlate));
			_mHardwareProperties.SetPmtPropertyValue(SpecLNvramEnum.DetDarkCurrentPlat, pmtIndex, dmtDarkCurrentPlate);

			// The low-voltage dark current is set equal to the plateau value; the low-voltage
			// steps later read it back.
			double dmtDarkCurrentLow = dmtDarkCurrentPlate;
			SendNvramCommandWithCalibratedValue(string.Format(" det {0} darkcurrentlow {1:#0.##########}", pmtName, dmtDarkCurrentLow));
			_mHardwareProperties.SetPmtPropertyValue(SpecLNvramEnum.DetDarkCurrentLow, pmtIndex, dmtDarkCurrentLow);

			SendNvramCommandWithCalibratedValue(string.Format(" det {0} save", pmtName));
		}

		private void CalibrateLedConstants()
		{
			int pmtIndex = _calCurrentPmtNumber - 1;
			string pmtName = _mHardwareInfo.GetPmtName(pmtIndex);

			for (int index = 0; index < 4; index++)
			{
				// LEDs with no closest intensity skip the intensity write but still get slope and
				// ratio values in the second loop.
				if (CalibrationHelper.GetClosestLedIntensityIndex(index) == -1)
					continue;
				int ledIntensityFactor = CalibrationHelper.GetClosestLedIntensity(index);
				SendNvramCommandWithCalibratedValue(string.Format(" intensled{0}lumi {1}", index + 1, ledIntensityFactor));
				_mHardwareProperties.SetLedPropertyValue(SpecLNvramEnum.intensLedLumi, pmtIndex, index, ledIntensityFactor);
			}

			double detDarkCurrentPlat = _mHardwareProperties.GetPmtPropertyValue(SpecLNvramEnum.DetDarkCurrentPlat, pmtIndex);
			double calledDarkRef = _mHardwareProperties.GetPropertyValue(SpecLNvramEnum.calleddark);

			for (int index = 0; index < 4; index++)
			{
				// Readings are measured against the stored dark values. For example, analog 2.1
				// with plateau dark 0.1 gives 2.0, reference 0.5 with dark reference 0.1 gives
				// 0.4, and the ratio ledNorm is then 0.2.
				double deltaReading = CalibrationHelper.GetClosestRawAnalog(index) - detDarkCurrentPlat;
				double deltaRefReading = CalibrationHelper.GetClosestRawReference(index) - calledDarkRef;

				//Find slope of line joining dark current points only...
				Collection<double> refs, digs;
				double ledSlope = CalibrationHelper.GetSlopeOfRawRefAgainstDigitalCount(index, out refs, out digs);
				// A slope below 1e-7 flags the LED data as bad, which triggers the per-PMT retry.
				if (ledSlope < 1e-7)
					_calBadKinstLedValue = true;
				// The same slope is written under both the 96 and the 384 keys.
				SendNvramCommandWithCalibratedValue(string.Format(" kinstled{0}dig96{1} {2:#0.##########}", index + 1, pmtName, ledSlope));
				SendNvramCommandWithCalibratedValue(string.Format(" kinstled{0}dig384{1} {2:#0.##########}", index + 1, pmtName, ledSlope));

				//Find ratio of observed to diluted readings
				double ledNorm = deltaRefReading / deltaReading;
				if (ledNorm < 1e-7)
					_calBadKinstLedValue = true;
				SendNvramCommandWithCalibratedValue(string.Format(" kinstled{0}anaplat96{1} {2:#0.##########}", index + 1, pmtName, ledNorm));
				SendNvramCommandWithCalibratedValue(string.Format(" kinstled{0}anaplat384{1} {2:#0.##########}", index + 1, pmtName, ledNorm));
			}
		}

		private void SendNvramCommandWithCalibratedValue(string param)
		{
			// The parameter text is appended to the NVRAM command, which is sent on its own.
			var saveCommand = CommandBuilder.GetNvramCommand();
			saveCommand.CommandString += param;
			SendCommandsToReader(new Collection<ReaderCommand> { saveCommand });
		}

		public void SavePmtNvramValueToInstrument(int pmtIndex, SpecLNvramEnum nvramType, double value)
		{
			// Does nothing when the properties were never loaded.
			_mHardwareProperties?.SavePmtNvramValueToInstrument(mComPort, pmtIndex, nvramType, value);
		}


		public string GetVersionInformation(string versionType)
		{
			var command = CommandBuilder.GetVersionCommand();
			// The query text, such as the injector string from GetInjectorVersion, is appended to
			// the version command; the result is empty on timeout or a FAIL reply.
			command.CommandString += versionType;
			var commandResponse = ComPortSendCommandEx(command);
			return IsCommandTimeoutOrFail(commandResponse, false) ? string.Empty : SpecLModelParser.ParseStringResponse(commandResponse.ResponseString);
		}

		#region Check if calibration succeeded

		private void ProcessLowVoltageCalibrationTransferData(string accDataSets)
		{
			int pmtIndex = _calCurrentPmtNumber - 1;
			string pmtName = _mHardwareInfo.GetPmtName(pmtIndex);
			string errMessage;
			
			if(!CalibrationHelper.ProcessLowPmtCalibrationData(accDataSets, _calNumberOfReads, out errMessage))
			{
				HandleCalibrationFailure(errMessage);
				return;
			}

			double detDarkCurrentLow = _mHardwareProperties.GetPmtPropertyValue(SpecLNvramEnum.DetDarkCurrentLow, pmtIndex);
			double calledDarkRef = _mHardwareProperties.GetPropertyValue(SpecLNvramEnum.calleddark);
			// The same ratio as in the plateau steps, taken against the low-voltage dark current.
			// For example, reference 0.5 − 0.1 = 0.4 over analog 2.1 − 0.1 = 2.0 gives 0.2,
			// written with up to twelve decimals under both the 96 and 384 keys.
			double deltaAnalog = CalibrationHelper.CalAnalog - detDarkCurrentLow;
			double deltaReference = CalibrationHelper.CalReference - calledDarkRef;
			double ledNorm = deltaReference / deltaAnalog;
			if (ledNorm < 1e-7)
				_calBadKinstLedValue = true;
			SendNvramCommandWithCalibratedValue(string.Format(" kinstled{0}analow96{1} {2:#0.############}", _calCurrentLedNumber, pmtName, ledNorm));
			SendNvramCommandWithCalibratedValue(string.Format(" kinstled{0}analow384{1} {2:#0.############}", _calCurrentLedNumber, pmtName, ledNorm));
		}
		#endregion

		private void HandleCalibrationFailure(string errMessage)
		{
			DisplayMessageWithOkButton(errMessage, "Calibration");
		}

		private void UpdateStatusCurrentCalibrationSteps(string pmtName, int curStep, int totalSteps)
		{
			// The progress text travels in a status event whose old and new status are the same.
			OnStatusChanged(new StatusChangedEventArgs(Status, Status)
			                {
			                	ReadStatusString = string.Format(Properties.Resources.CalibrationStepsFormat, pmtName, curStep, totalSteps)
			                });
		}

		private void InitializeCalibrationStepsDisplay()
		{
			_calibrationPmtName = _mHardwareInfo.GetPmtName(_calCurrentPmtNumber - 1);
			// 140 plateau transfers plus 5 other steps gives 145 per PMT, matching the counting in
			// ProcessTransferDataAndSendNextCalibrationCommands; the display starts at step 1.
			_calibrationTotalSteps = 140;
			_calibrationTotalSteps += 5;
			_calibrationCurrentStep = 0;
			UpdateStatusCurrentCalibrationSteps(_calibrationPmtName, 1, _calibrationTotalSteps);
		}

		private bool GetNextCalPmtNumber()
		{
			// Searches the slots after the current one, with PMT number = slot index + 1. For
			// example, with slots 0 and 2 installed, starting from 0 picks 1, then 3, then resets
			// to 0 and returns false.
			for (int nextPmt = _calCurrentPmtNumber + 1; nextPmt <= 6; nextPmt++)
			{
				if (!_mHardwareInfo.HasPmt(nextPmt - 1))
					continue;

				_calCurrentPmtNumber = nextPmt;
				InitializeToCalibrateNewPmt();
				return true;
			}
			_calCurrentPmtNumber = 0;
			return false;
		}

		private bool PreCalibrateKcustCheck()
		{
			string message = SoftMaxPro.ReadersSpecL.Properties.Resources.CustomCalibrationPlateRequiredMessage;
			string caption = SoftMaxPro.ReadersSpecL.Properties.Resources.CustomCalibrationPlateRequiredCaption;
			// Cancel at the first prompt aborts. Each later round checks orientation, opens the
			// drawer again unless a landscape plate is found, and asks again.
			if (MessageBox.Show(message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.Cancel)
				return false;
			do
			{
				// GetPlateOrientation closes the drawer before checking.
				GetPlateOrientation();
				if (ReadPlateOrientation == DrawerOrientation.Landscape)
					return true;
				OpenDrawer(false);
			} while (MessageBox.Show(message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Information) != DialogResult.Cancel);
			return false;
		}

		private bool CheckDrawerforCalibration()
		{
			// When a plate is detected the user must confirm, and a cancel fails the check; with
			// no plate the check passes. A drawer still open is closed and must reach idle within
			// 30 s.
			if (GetPlateOrientation())
			{
				string message = SoftMaxPro.ReadersSpecL.Properties.Resources.PlateDetectedCalibrationMessage;
				string caption = SoftMaxPro.ReadersSpecL.Properties.Resources.PlateDetectedCalibrationCaption;
				if (MessageBox.Show(message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.Cancel)
					return false;

				CommunicationResult commandResult = GetSpecLInstrumentStatus();
				if (!VerifyCommunicationResult(commandResult))
					return false;
				if (_specLStatusItems.DrawerStatus != DrawerOrientation.Operational)
					return true;

				CloseDrawer();
				if (WaitForIdle(_calibrationQueryInterval, 30000) != WaitResult.IsIdle)
					return false;
			}
			return true;
		}

		private bool CheckApertureForCalibration()
		{
			// Calibration needs the 96 aperture. A manual aperture must be changed by the user, so
			// the check fails; an automatic one is changed here after the user is told.
			if (_mHardwareInfo.Aperture == SpecLApertureType.LumiAper96)
				return true;
			if (!_mHardwareInfo.AutoAperture)
			{
				DisplayMessageWithOkButton(SoftMaxPro.ReadersSpecL.Properties.Resources.CalibrationManualChangeTo96WellsApertureMessage, SoftMaxPro.ReadersSpecL.Properties.Resources.CalibrationChangeTo96WellsApertureCaption);
				return false;
			}
			DisplayMessageWithOkButton(SoftMaxPro.ReadersSpecL.Properties.Resources.CalibrationAutoChangeTo96WellsApertureMessage, SoftMaxPro.ReadersSpecL.Properties.Resources.CalibrationChangeTo96WellsApertureCaption);
			string message;
			return ChangeAperture(SpecLApertureType.LumiAper96, out message, 2);
		}

		#endregion

		protected override double GetTemperatureSetPoint()
		{
			// Status is queried only when none is cached; the result is 0 when status is
			// unavailable or temperature control is off.
			if (_specLStatusItems == null && GetSpecLInstrumentStatus() != CommunicationResult.Ok)
				return 0;
			if ((_specLStatusItems == null) || (!_specLStatusItems.TemperatureOn))
				return 0;

			return _specLStatusItems.TemperatureSetPoint;
		}

		private SoftMaxPro.ReaderInterface.CommandResponse TemperatureControl(object arg)
		{
			var view = new TemperatureControlDialog(this) {Owner = Application.Current.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner};
			view.ShowDialog();
			view.Dispose();
			return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success };
		}

		public SoftMaxPro.ReaderInterface.CommandResponse SetTemperature(object arg)
		{
			var setPoint = (double) arg;
			// Zero turns control off with " 1 0"; any other set point gets one decimal, so 37
			// gives " 1 37.0". Listeners are notified before the command is sent.
			string parameterString = (setPoint == 0 ? " 1 0" : string.Format(" 1 {0:#.0}", setPoint));
			var setPointCommand = CommandBuilder.GetTemperatureCommand();
			setPointCommand.CommandString += parameterString;
			OnTemperatureControlChanged(new TemperatureControlChangedEventArgs(setPoint != 0, setPoint));
			return SendCommandToReader(setPointCommand);
		}

		public SoftMaxPro.ReaderInterface.CommandResponse GetTemperature(object arg)
		{
			if (_specLStatusItems == null && GetSpecLInstrumentStatus() != CommunicationResult.Ok)
				return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Failed };

			if (_specLStatusItems == null)
				return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Failed };
			// Builds a reply shaped like a raw instrument response from the cached status, with
			// the current temperature twice. For example, set point 37 and temperature 36.8 give
			// "OK\t\r\n>\r\n37\t 36.8\t 36.8\r\n>".
			string retValue = string.Format(CultureInfo.InvariantCulture, "OK\t\r\n>\r\n{0}\t {1}\t {2}\r\n>", _specLStatusItems.TemperatureSetPoint, _specLStatusItems.Temperature, 
				_specLStatusItems.Temperature);
			return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success, Response = retValue};
		}
		#endregion

		#region IReaderInjectorControl Methods

		public SoftMaxPro.ReaderInterface.CommandResponse PerformInjectorOperation(InjectorOperations operation, bool[] pInjectors, 
			bool[] mInjectors, int numberOfInjections, int injSpeed, bool useWash, bool emptyLines, OperationCallback doneCallback)
		{
			// The parameters are packaged for a worker thread; the caller receives Success at
			// once, and the real result arrives through the callback.
			SpecLInjectorOpParameters parameters = new SpecLInjectorOpParameters(operation, pInjectors, mInjectors, 
				numberOfInjections, injSpeed, useWash, emptyLines);
			_injectorDoneCallback = doneCallback;
			_injOperationThread = new Thread(InjectorOperationThread);
			_injOperationThread.Start(parameters);

			return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success };
		}

		public void StopInjectorOperations()
		{
			// Abort, allow up to 30 s for idle, then clear the running flag.
			SendAbortCommand();
			WaitForIdle(1000, 30000);
			InjectorOperationRunning = false;
		}

		private void InjectorOperationThread(object data)
		{
			// Simulation waits 8 s and reports success without using the parameters.
			if (IsSimulated)
			{
				Thread.Sleep(8000);
				InjectorOperationCompleted(true);
				return;
			}

			SpecLInjectorOpParameters parameter = data as SpecLInjectorOpParameters;
			if (parameter == null)
			{
				InjectorOperationCompleted(false);
				return;
			}

			SoftMaxPro.ReaderInterface.CommandResponse cmdResponse;
			// Wash and Prime are matched explicitly; any other operation value runs Reverse.
			switch (parameter.Operation)
			{
				case InjectorOperations.Wash:
					cmdResponse = WashInjector(parameter.PInjectors, parameter.MInjectors, parameter.NumberOfInjections, parameter.UseWash, parameter.EmptyLines);
					break;
				case InjectorOperations.Prime:
					cmdResponse = PrimeInjector(parameter.PInjectors, parameter.MInjectors, parameter.NumberOfInjections, parameter.InjSpeed);
					break;
				default:
					cmdResponse = ReverseInjector(parameter.PInjectors, parameter.MInjectors, parameter.NumberOfInjections);
					break;
			}
			InjectorOperationCompleted(cmdResponse.Result == CommandResult.Success);
		}

		private void InjectorOperationCompleted(bool result)
		{
			// Reports the result, then clears the callback, the thread reference and the running
			// flag.
			_injectorDoneCallback(result);
			_injectorDoneCallback = null;
			_injOperationThread = null;
			InjectorOperationRunning = false;
		}

		private SoftMaxPro.ReaderInterface.CommandResponse WashInjector(bool[] pInjectors, bool[] mInjectors, int numberOfInjections, bool useWash, bool emptyLines)
		{
			SoftMaxPro.ReaderInterface.CommandResponse cmdResponse = new SoftMaxPro.ReaderInterface.CommandResponse{Result=CommandResult.Failed};
			var msgWhenPlateInDrawer = SoftMaxPro.ReadersSpecL.Properties.Resources.WashOperationRequiresEmptyCarriageMessage;
			var captionWhenPlateInDrawer = SoftMaxPro.ReadersSpecL.Properties.Resources.PlateDrawerShouldBeEmpty;
			// The drawer must be empty; the user can retry after the drawer opens, or cancel.
			if (!CheckAndEnsurePlateIsPresentOrAbsent(false, msgWhenPlateInDrawer, captionWhenPlateInDrawer))
				return cmdResponse;
			
				if (!CheckApertureForPrimeAndWash())
				{
					MessageBox.Show(SoftMaxPro.ReadersSpecL.Properties.Resources.ErrorCannotChangeApertureTo96, SoftMaxPro.ReadersSpecL.Properties.Resources.WashInjectors, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return cmdResponse;
				}
			
			// The flag is set only after all checks pass. It also raises OperationRunning, which
			// makes the polling thread check the queue.
			InjectorOperationRunning = true;
			// M injectors run before P injectors, and a failure in the M group skips the P group.
			if (!SendWashInjectorCommands(SpecLConfigType.InjM, mInjectors, numberOfInjections, useWash, emptyLines))
				return cmdResponse;
			if (!SendWashInjectorCommands(SpecLConfigType.InjP, pInjectors, numberOfInjections, useWash, emptyLines))
				return cmdResponse;
			return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success};
		}

		private bool SendWashInjectorCommands(SpecLConfigType enMapType, bool[] injectors, int numberOfInjections, bool useWash, bool emptyLines)
		{
			// A group with no selected injector counts as success without sending anything.
			if (!injectors.Any(washInjector => washInjector))
				return true;
			var commands = mSpecLCommandBuilder.GetWashInjectorCommands(enMapType, injectors, numberOfInjections, useWash, emptyLines);
			LogCommandsToSend(commands);
			if (!SendCommandsToReaderAndExecute(commands, "WashInjector"))
				return false;
			// One-second pause, then up to ten minutes (600000 ms, checked every second) for the
			// operation to finish.
			Thread.Sleep(1000);
			return WaitForIdle(_injectorOperationsQueryInterval, 600000) == WaitResult.IsIdle;
		}

		private SoftMaxPro.ReaderInterface.CommandResponse PrimeInjector(bool[] pInjectors, bool[] mInjectors, int numberOfInjections, int injSpeed)
		{
			SoftMaxPro.ReaderInterface.CommandResponse cmdResponse = new SoftMaxPro.ReaderInterface.CommandResponse(){Result=CommandResult.Failed};
			
			var msgWhenPlateInDrawer = SoftMaxPro.ReadersSpecL.Properties.Resources.WashOperationRequiresEmptyCarriageMessage;
			var captionWhenPlateInDrawer = SoftMaxPro.ReadersSpecL.Properties.Resources.PlateDrawerShouldBeEmpty;
			if (!CheckAndEnsurePlateIsPresentOrAbsent(false, msgWhenPlateInDrawer, captionWhenPlateInDrawer))
				return cmdResponse;

			if (!CheckApertureForPrimeAndWash())
			{
				MessageBox.Show(SoftMaxPro.ReadersSpecL.Properties.Resources.ErrorCannotChangeApertureTo96, SoftMaxPro.ReadersSpecL.Properties.Resources.PrimeInjectors, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return cmdResponse;
			}

			
			InjectorOperationRunning = true;
			if (!SendPrimeInjectorCommands(SpecLConfigType.InjM, mInjectors, numberOfInjections, injSpeed))
				return cmdResponse;
			if (!SendPrimeInjectorCommands(SpecLConfigType.InjP, pInjectors, numberOfInjections, injSpeed))
				return cmdResponse;

			return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success};
		}

		private bool SendPrimeInjectorCommands(SpecLConfigType emMapType, bool[] injectors, int numberOfInjections, int injSpeed)
		{
			if (!injectors.Any(primeInjector => primeInjector))
				return true;
			// A speed of zero or below falls back to 40.
			if (injSpeed <= 0)
				injSpeed = 40;
			var commands = mSpecLCommandBuilder.GetPrimeInjectorCommands(emMapType, injectors, numberOfInjections, injSpeed);
			LogCommandsToSend(commands);
			if (!SendCommandsToReaderAndExecute(commands, "PrimeInjector"))
				return false;
			Thread.Sleep(1000);
			return WaitForIdle(_injectorOperationsQueryInterval, 600000) == WaitResult.IsIdle;
		}

		private SoftMaxPro.ReaderInterface.CommandResponse ReverseInjector(bool[] pInjectors, bool[] mInjectors, int numberOfInjections)
		{
			SoftMaxPro.ReaderInterface.CommandResponse cmdResponse = new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Failed };
			// Reverse closes the drawer instead of requiring it empty, then waits up to 30 s for
			// idle before starting.
			CloseDrawer();
			if (WaitForIdle(_injectorOperationsQueryInterval, 30000) != WaitResult.IsIdle)
				return cmdResponse;
			InjectorOperationRunning = true;
			if (!SendReverseInjectorCommands(SpecLConfigType.InjM, mInjectors, numberOfInjections))
				return cmdResponse;

			if (!SendReverseInjectorCommands(SpecLConfigType.InjP, pInjectors, numberOfInjections))
				return cmdResponse;
			
			return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success};
		}

		private bool SendReverseInjectorCommands(SpecLConfigType emMapType, bool[] injectors, int numberOfInjections)
		{
			if (!injectors.Any(revInjector => revInjector))
				return true;
			var commands = mSpecLCommandBuilder.GetReverseInjectorCommands(emMapType, injectors, numberOfInjections);
			LogCommandsToSend(commands);
			if (!SendCommandsToReaderAndExecute(commands, "PrimeInjector"))
				return false;
			Thread.Sleep(1000);
			return WaitForIdle(_injectorOperationsQueryInterval, 600000) == WaitResult.IsIdle;
		}

		private bool SendCommandsToReaderAndExecute(Collection<ReaderCommand> commands, string callerId)
		{
			// A null or empty list fails without sending anything. The commands are loaded, the
			// instrument gets up to 30 s to go idle, and the execute command then starts them; a
			// busy instrument is logged and false is returned.
			if (commands == null || commands.Count == 0)
				return false;
			SendCommandsToReader(commands);
			if (WaitForIdle(1000, 30000) == WaitResult.IsIdle)
			{
				// send execute
				var executeCommand = SpecLCommandBuilder.GetExecuteCommand();
				SendCommandsToReader(new Collection<ReaderCommand> {executeCommand});
				return true;
			}
			string logMessage = string.Format("[SpectraMaxLReader:{0}] Unable to send EXECUTE command", callerId);
			const string logCause = "Instrument is too busy";
			SmpLogger.Trace(TraceEventId.ReaderRead, logMessage, logCause);
			return false;
		}

		private bool CheckApertureForPrimeAndWash()
		{
			// Refreshes the aperture. Only an aperture that is neither 96 nor 384 triggers a
			// change to 96, so a 384 aperture passes as it is.
			GetHardwareInfo(mComPort, 2000, 30000);
			string message;
			if (_mHardwareInfo.Aperture != SpecLApertureType.LumiAper96)
			{
				if (_mHardwareInfo.Aperture != SpecLApertureType.LumiAper384)
				{
					if(!ChangeAperture(SpecLApertureType.LumiAper96, out message, 2))
						return false;
				}
			}
			return true;
		}

		private bool CheckAndEnsurePlateIsPresentOrAbsent(bool isPresent, string message, string caption)
		{
			// Simulation always passes. Each round compares plate presence (through
			// GetPlateOrientation, which closes the drawer) with the wanted state; a mismatch
			// opens the drawer and offers Retry or Cancel.
			if(IsSimulated)
				return true;
			do
			{
				if (GetPlateOrientation() == isPresent)
					return true;
				OpenDrawer(false);
			} while (MessageBox.Show(message, caption, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1) == DialogResult.Retry);
			return false;
		}

		#endregion
	    
        #region IReaderOperationsControl Members

        public bool GetShakeSettings(out bool shakeWithDrawerClosed, out AutomixType mixType, out double duration, out int diameter, out int speed)
		{
			return ControlSettings.GetShakeSettings(out shakeWithDrawerClosed, out mixType, out duration, out diameter, out speed);
		}

		public bool SetShakeSettings(bool shakeWithDrawerClosed, AutomixType mixType, double duration, int diameter, int speed)
		{
			return ControlSettings.SetShakeSettings(shakeWithDrawerClosed, mixType, duration, diameter, speed);
		}

		#endregion

		#region IReaderOperationControl Members
		public SoftMaxPro.ReaderInterface.CommandResponse PerformShake(AutomixType mixType, bool shakeWithOpenDrawer, OperationCallback doneCallback, double duration, int diameter, int speed)
		{
			// On failure the running flag is cleared here, since DrawerShake's early returns leave
			// it set.
			SoftMaxPro.ReaderInterface.CommandResponse cmdResponse = DrawerShake(mixType, shakeWithOpenDrawer, doneCallback, duration, diameter, speed, true);
			if (cmdResponse.Result != CommandResult.Success)
				ShakeOperationRunning = false;
			return cmdResponse;
		}

		private bool InjectorOperationRunning
		{
			get
			{
				return _injectorOperationRunning;
			}
			set
			{
				_injectorOperationRunning = value;
				// Every change recomputes OperationRunning from both flags, so it stays true while
				// either shake or injector work is running.
				SetAllOperationRunning();
			}
		}

		private bool ShakeOperationRunning
		{
			get
			{
				return _shakeOperationRunning;
			}
			set
			{
				_shakeOperationRunning = value;
				SetAllOperationRunning();
			}
		}

		private void SetAllOperationRunning()
		{
			OperationRunning = _shakeOperationRunning || _injectorOperationRunning;
		}

		public SoftMaxPro.ReaderInterface.CommandResponse DrawerShake(AutomixType mixType, bool shakeWithOpenDrawer, OperationCallback doneCallback, double duration, int diameter, int speed, bool zeroPlateXy = true)
		{
			// Set first, so polling treats the reader as busy; callers clear it when the result is
			// not Success.
			ShakeOperationRunning = true;
			SoftMaxPro.ReaderInterface.CommandResponse cmdResponse = new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Failed };
			if (GetSpecLInstrumentStatus() != CommunicationResult.Ok)
				return cmdResponse;
			// The drawer is matched to the request: opened for an open-drawer shake, closed
			// otherwise.
			if (shakeWithOpenDrawer && _specLStatusItems.DrawerStatus != DrawerOrientation.Operational)
				OpenDrawer(false);
			else if (!shakeWithOpenDrawer && _specLStatusItems.DrawerStatus == DrawerOrientation.Operational)
				CloseDrawer();
			if (WaitForIdle(1000, 30000) != WaitResult.IsIdle)
				return cmdResponse;

			//send clear command
			var clearAllCommands = SpecLCommandBuilder.GetClearAllCommands();
			// Pending instrument commands are cleared before the shake commands are loaded.
			SendCommandsToReader(clearAllCommands);
			if (GetSpecLInstrumentStatus() != CommunicationResult.Ok)
				return cmdResponse;

			if (shakeWithOpenDrawer)
			{
				// send clamp command
				var clampCommand = CommandBuilder.GetReaderCommand(ReaderCommandEnum.Open);
				// With the drawer open, the plate is clamped before shaking.
				clampCommand.CommandString += " CLAMP";
				clearAllCommands = new Collection<ReaderCommand> {clampCommand};
				SendCommandsToReader(clearAllCommands);
				if (WaitForIdle(1000, 30000) != WaitResult.IsIdle)
					return cmdResponse;
			}

			var shakeCommands = CommandBuilder.GetPerformShakeCommands(mixType, duration, diameter, speed, zeroPlateXy);
			if (!SendCommandsToReaderAndExecute(shakeCommands, "PerformShake"))
				return cmdResponse;

			// Stored for ShakeWaitThread, which ends the shake and runs the callback.
			_mShakeWithOpenDrawer = shakeWithOpenDrawer;
			_mShakeDuration = duration;
			_shakeDoneCallback = doneCallback;

			var waitThread = new Thread(ShakeWaitThread);
			waitThread.Start();

			return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success };
		}

		private void ShakeWaitThread()
		{
			if (IsSimulated)
			{
				Thread.Sleep(3000);
				SendCommandsToReader(new Collection<ReaderCommand> { SpecLCommandBuilder.GetAbortCommand() });
				if (_shakeDoneCallback != null)
					_shakeDoneCallback(null);
				_shakeDoneCallback = null;
				ShakeOperationRunning = false;
				return;
			}
			// The duration is converted from seconds to milliseconds, so 30 becomes 30000;
			// StopShake ends the wait early.
			int waitDuration = (int) (_mShakeDuration * 1000);
			_mOperationsResetEvent.Reset();
			_mOperationsResetEvent.WaitOne(waitDuration, false);

			// Shaking continues until this abort; the callback runs before the drawer is reopened.
			SendCommandsToReader(new Collection<ReaderCommand> { SpecLCommandBuilder.GetAbortCommand() });
			ShakeOperationRunning = false;
			if (_shakeDoneCallback != null)
				_shakeDoneCallback(null);
			_shakeDoneCallback = null;
			// An open-drawer shake ends with the drawer opened again once the instrument is idle.
			if (_mShakeWithOpenDrawer)
			{
				if (WaitForIdle(1000, 30000) != WaitResult.IsIdle)
					return;
				OpenDrawer(false);
			}

			if (WaitForIdle(1000, 30000) == WaitResult.IsIdle)
				Status = ReaderStatus.Ok;
		}

		public SoftMaxPro.ReaderInterface.CommandResponse StopShake()
		{
			// Only signals ShakeWaitThread, which then sends the abort and cleans up.
			_mOperationsResetEvent.Set();
			return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success };
		}

		#endregion

		#region External Command execution
		private SoftMaxPro.ReaderInterface.CommandResponse StartShake(object arg)
		{
			// Refused when components were not detected, unless simulated.
			if (!IsSimulated && Status == ReaderStatus.ComponentsNotDetected)
				return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Failed };
			if (_trackedClicks.IsTrackedItemClicked(TrackingItem.ShakeStart))
				return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success };
			// A start while already shaking stops the shake instead.
			if (ShakeOperationRunning)
				return StopShake(arg);
			if (GetSpecLInstrumentStatus() != CommunicationResult.Ok)
				return new SoftMaxPro.ReaderInterface.CommandResponse {Result = CommandResult.Failed};
			// Shakes with the drawer open when the drawer is open now.
			var plateIsInDrawer = _specLStatusItems.DrawerStatus == DrawerOrientation.Open;
            // Orbital, 30 s, diameter 10, speed 30, without plate XY zeroing.
            if (DrawerShake(AutomixType.Orbital, plateIsInDrawer, null, 30, 10, 30, false).Result != CommandResult.Success)
				ShakeOperationRunning = false;
			_trackedClicks.MouseButtonDown(TrackingItem.ShakeStart);
			return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success };
		}

		private SoftMaxPro.ReaderInterface.CommandResponse StopShake(object arg)
		{
			// Nothing to stop when no shake is running, or when the click tracker reports the
			// start item as clicked.
			if (_trackedClicks.IsTrackedItemClicked(TrackingItem.ShakeStart) || !ShakeOperationRunning)
				return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success};
			return StopShake();
		}

		private SoftMaxPro.ReaderInterface.CommandResponse OpenOrCloseDrawer(object arg)
		{
			// Decides from mDrawerStatus, which the polling thread updates.
			if (mDrawerStatus == DrawerStatus.Open)
				CloseDrawer();
			else
				OpenDrawer(false);
			return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success };
		}

		private SoftMaxPro.ReaderInterface.CommandResponse OpenDrawer(object arg)
		{
			// Waiting is on unless the argument is the boolean false.
			bool waitOnCancel = arg == null || arg.GetType() != typeof(bool) || (bool)arg;
			if (mDrawerStatus != DrawerStatus.Open)
				OpenDrawer(waitOnCancel);
			return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success };
		}

		private SoftMaxPro.ReaderInterface.CommandResponse CloseDrawer(object arg)
		{
			if (mDrawerStatus != DrawerStatus.Closed)
				CloseDrawer();
			return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success };
		}

		private void OpenDrawer(bool waitOnCancel)
		{
			if (!CanSendNextDrawerCommand() || Status == ReaderStatus.Exiting)
				return;

			WaitResult waitResult = WaitResult.IsIdle;
			// With waiting on, the instrument gets up to 5 s (checked every 500 ms) to go idle,
			// then a 2.5 s pause on real hardware; a reader still not idle gets no open command.
			if (waitOnCancel && mOpenDrawerDelayInMS > 0)
			{
                waitResult = WaitForIdle(500, 5000);
                if (!IsSimulated)
                    System.Threading.Thread.Sleep(mOpenDrawerDelayInMS);
			}
			if (waitResult != WaitResult.IsIdle)
				return;
			SendCommandToReader(CommandBuilder.GetReaderCommand(ReaderCommandEnum.Open));
		}

		public void CloseDrawer()
		{
			if (!CanSendNextDrawerCommand() || Status == ReaderStatus.Exiting)
				return;
			SendCommandToReader(CommandBuilder.GetReaderCommand(ReaderCommandEnum.Close));
		}

		private bool CanSendNextDrawerCommand()
		{
			// Gate for drawer commands. After each accepted command the event stays reset for
			// mOpenDrawerDelayInMS, so the next command waits about 2.5 s, and a further one
			// arriving during that wait is dropped (returns false).
			if (++mDelayedDrawerCommandCount > 1)
				return false;
			mDrawerOperationDoneEvent.WaitOne();
			mDrawerOperationDoneEvent.Reset();
			mDelayedDrawerCommandCount = 0;
			StartTimerToSetDrawerOperationEvent();
			return true;
		}

		private void StartTimerToSetDrawerOperationEvent()
		{
			// One-shot timer that receives itself as state; SetDrawerDoneProc disposes it and
			// reopens the gate.
			System.Threading.Timer setDrawerDoneTimer = new System.Threading.Timer(SetDrawerDoneProc);
			setDrawerDoneTimer.Change(mOpenDrawerDelayInMS, 0);
		}

		private void SetDrawerDoneProc(object state)
		{
			((System.Threading.Timer)state).Dispose();
			// After dispose the event has been closed and nulled, so it is not set.
			if (!_disposed)
				mDrawerOperationDoneEvent?.Set();
		}

		private void ConstructExternalCommandList()
		{
			// Clears the table and registers each DeviceCommand with its handler; SetTemperature
			// also gets a parameter validator.
			SupportedCommands.Clear();
			SupportedCommands.Add(DeviceCommand.SendString, new SoftMaxPro.ReaderInterface.CommandExecutor { Execute = SendStringCommand });
			SupportedCommands.Add(DeviceCommand.StartRead, new SoftMaxPro.ReaderInterface.CommandExecutor { Execute = StartRead });
			SupportedCommands.Add(DeviceCommand.StartRefRead, new SoftMaxPro.ReaderInterface.CommandExecutor { Execute = StartRefRead });
			SupportedCommands.Add(DeviceCommand.StopRead, new SoftMaxPro.ReaderInterface.CommandExecutor { Execute = StopRead });
			SupportedCommands.Add(DeviceCommand.StartShake, new SoftMaxPro.ReaderInterface.CommandExecutor { Execute = StartShake });
			SupportedCommands.Add(DeviceCommand.StopShake, new SoftMaxPro.ReaderInterface.CommandExecutor { Execute = StopShake });
			SupportedCommands.Add(DeviceCommand.OpenCloseDrawer, new SoftMaxPro.ReaderInterface.CommandExecutor { Execute = OpenOrCloseDrawer });
			SupportedCommands.Add(DeviceCommand.GoOffline, new SoftMaxPro.ReaderInterface.CommandExecutor { Execute = GoOffline });
			SupportedCommands.Add(DeviceCommand.SetTemperature, new SoftMaxPro.ReaderInterface.CommandExecutor { Execute = SetTemperature, CheckParameters = ValidateSetTemperatureParameters });
			SupportedCommands.Add(DeviceCommand.GetTemperature, new SoftMaxPro.ReaderInterface.CommandExecutor { Execute = GetTemperature });
			SupportedCommands.Add(DeviceCommand.OpenDrawer, new SoftMaxPro.ReaderInterface.CommandExecutor { Execute = OpenDrawer });
			SupportedCommands.Add(DeviceCommand.CloseDrawer, new SoftMaxPro.ReaderInterface.CommandExecutor { Execute = CloseDrawer });
			SupportedCommands.Add(DeviceCommand.GetCanReadCuvette, new SoftMaxPro.ReaderInterface.CommandExecutor { Execute = GetCanReadCuvette });
		}
		#endregion

		#region Read 
		private bool StartReadPreChecks(SpectraMaxLSettings settings)
		{
			string message;

			// Checks run in order: hardware info within 30 s, settings against hardware, plate
			// presence, aperture (which may be moved), injectors. The first failure logs, shows a
			// message and returns false.
			if (!GetHardwareInfo(mComPort, 1000, 30000))
			{
				message = SoftMaxPro.ReadersSpecL.Properties.Resources.ErrorCannotRetrieveHardwareConfiguration;
				SmpLogger.Trace(TraceEventId.ReaderRead, "[SpectraMaxLModel] StartPreCheck Failed", message);
				// DisplayMessageWithOkButton always returns false, so each of these returns
				// reports failure after the message.
				return DisplayMessageWithOkButton(message, SoftMaxPro.ReadersSpecL.Properties.Resources.ReadCannotBeStarted);
			}

			if (!SpecLReadHelper.CheckSettingsAndHardwareForRead(settings, _mHardwareInfo, _mHardwareProperties, ref _mYesToLumiWithFilter, out message))
			{
				SmpLogger.Trace(TraceEventId.ReaderRead, "[SpectraMaxLModel] StartPreCheck Failed", message);
				return DisplayMessageWithOkButton(message, SoftMaxPro.ReadersSpecL.Properties.Resources.ReadCannotBeStarted);
			}

			if (!GetPlateOrientation())
			{
				message = SoftMaxPro.ReadersSpecL.Properties.Resources.ErrorRequiredPlateNotDetected;
				SmpLogger.Trace(TraceEventId.ReaderRead, "[SpectraMaxLModel] StartPreCheck Failed", message);
				return DisplayMessageWithOkButton(message, SoftMaxPro.ReadersSpecL.Properties.Resources.ReadCannotBeStarted);
			}

			if (!CheckAperture(settings, _mHardwareInfo, out message))
			{
				SmpLogger.Trace(TraceEventId.ReaderRead, "[SpectraMaxLModel] StartPreCheck Failed", message);
				return DisplayMessageWithOkButton(message, SoftMaxPro.ReadersSpecL.Properties.Resources.ReadCannotBeStarted);
			}

			if (!CheckInjectionCompatibility(settings, _mHardwareInfo, out message))
			{
				SmpLogger.Trace(TraceEventId.ReaderRead, "[SpectraMaxLModel] StartPreCheck Failed", message);
				return DisplayMessageWithOkButton(message, SoftMaxPro.ReadersSpecL.Properties.Resources.ReadCannotBeStarted);
			}
			return true;
		}

		private bool DisplayMessageWithOkButton(string message, string caption, MessageBoxIcon icon = MessageBoxIcon.Error)
		{
			MessageBox.Show(message, caption, MessageBoxButtons.OK, icon);
			return false;
		}

		protected override SoftMaxPro.ReaderInterface.CommandResponse StartRead()
		{
			SmpLogger.Trace(TraceEventId.ReaderRead, "[SpectraMaxLModel] Start read received");
			// Reset this state, so that it does not get stuck in NoPlateDetected
			Status = ReaderStatus.Initializing;

			var settings = (SpectraMaxLSettings) mSettings;
			
			if (!StartReadPreChecks(settings))
			{
				// A one-second pause, then the read is reported completed with a Failed result.
				Thread.Sleep(1000);
				SmpLogger.Trace(TraceEventId.ReaderRead, "[SpectraMaxLModel] Start read - failed pre-checking");
				OnReadCompleted(null);
				return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Failed };
			}
			// Dark adapt postpones the read, so this Success only means the countdown started.
			if (settings.MoreSettings.DarkAdaptOn && settings.MoreSettings.DarkAdaptDelayInSeconds > 0)
			{
				StartDarkAdapt(settings.MoreSettings.DarkAdaptDelayInSeconds, DelayedStartRead);
				return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success };
			}
			// Without dark adapt the read starts synchronously, and its outcome is read from
			// _delayedStartResult.
			DelayedStartRead(null, null);
			if (!_delayedStartResult)
				return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Failed };
			return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success };
		}

		private void DelayedStartRead(object sender, EventArgs e)
		{
			Status = ReaderStatus.Initializing;
			// Time stamp passed with the start event; the orientation is appended below.
			string calStampString = DateTime.Now.ToShortTimeString() + " " + DateTime.Now.ToShortDateString();
			double temperatureSetting = GetTemperatureSetPoint();
			string barcode = "";

			var settings = (SpectraMaxLSettings) mSettings;
			// A barcode is read only when the hardware has a barcode reader and a barcode option
			// is on; a non-empty barcode asks listeners to rename the section or document.
			if (_mHardwareInfo.HasBarcodeReader)
			{
				if (settings.MoreSettings.AppendBarcodeToSectionName || settings.MoreSettings.BarcodeFileNameOptionSelected)
				{
					barcode = ReadPlateBarcode();
					if (!string.IsNullOrEmpty(barcode))
					{
						var changeNameEvent =
							new ChangeNameEventMessage("ChangeName:BarcodeOptions")
							{
								Name = barcode,
								AppendToSectionName = settings.MoreSettings.AppendBarcodeToSectionName,
								AppendToDocumentName = settings.MoreSettings.BarcodeFileNameOptionSelected && settings.MoreSettings.AppendBarcodeToFileName,
								RenameDocument = settings.MoreSettings.BarcodeFileNameOptionSelected && !settings.MoreSettings.AppendBarcodeToFileName
							};
						OnReaderMessage(changeNameEvent);
					}	
				}
			}
			var runTimeParams = GetRunTimeParameters();
			// The barcode is passed as a runtime parameter even when empty.
			runTimeParams.Add("!Barcode", barcode);
			if (settings != null)
			{
				settings.UpdateRunTimeParameters(runTimeParams);
			}

			// Any orientation other than Portrait is labeled Landscape.
			calStampString += (ReadPlateOrientation == DrawerOrientation.Portrait ? " (Portrait)" : " (Landscape)");
			OnReaderStarted(StartReadEventArgs.CreateStartReadEventArgs("Initializing", calStampString, temperatureSetting, null));
			FirstStatusChangedFromReadInitializing = true; // For immediate message from first status message..

			// Builder, parser and data correction are rebuilt with the current settings and
			// orientation, because read commands and data mapping depend on them.
			CommandBuilder = new SpecLCommandBuilder(settings, _mHardwareInfo, _mHardwareProperties, ReadPlateOrientation);
			_mTransferParser = new SpecLTransferParser(CommandBuilder, ReadPlateOrientation);
			_mDataCorrection = new SpectraMaxLDataCorrection(settings, _mHardwareInfo, _mHardwareProperties);


			try
			{
				_mProcessedNumberOfReadValues = 0;
				_mReceivedNumberOfReadValues = 0;
				// This expected count decides when ProcessSpecLDataThread declares the read
				// complete.
				_mExpectedNumberOfReadValues = settings.GetNumberOfExpectedReadValues();
				var readCommands = CommandBuilder.GetReadCommands();
				if (!SendCommandsToReader(readCommands))
				{
					SmpLogger.Trace(TraceEventId.ReaderRead, "[SpectraMaxLModel.SendStartReadCommands] Send read failed", string.Empty);
					OnReadCompleted(null);
					return;
				}
				// The execute command is sent only after the loaded read commands leave the
				// instrument idle within 30 s.
				if (WaitForIdle(1000, 30000) == WaitResult.IsIdle)
				{
					// send execute
					var executeCommand = SpecLCommandBuilder.GetExecuteCommand();
					if (!SendCommandsToReader(new Collection<ReaderCommand> { executeCommand }))
					{
						SmpLogger.Trace(TraceEventId.ReaderRead, "[SpectraMaxLModel.SendStartReadCommands] Send read failed", string.Empty);
						OnReadCompleted(null);
						return;
					}
				}
				else
				{
					SmpLogger.Trace(TraceEventId.ReaderRead, "[SpectraMaxLModel] Unable to send EXECUTE command", "Instrument is too busy");
					_delayedStartResult = false;
					return;
				}
            }
			catch (InvalidDataException exception)
			{
                SmpLogger.Trace(TraceEventId.ReaderRead, "[SpectraMaxLModel] Start Read Exception", exception.Message);
				_delayedStartResult = false;
				return;
			}

			// Endpoint injection pairs two values per well, so a buffer holds halves waiting for
			// their partner.
			if (SpecLSettings.ReadTypeSpecL == ReadTypeSpecL.EndpointInjection)
				_mPartialMeasurements = new Dictionary<string, ReadData>();

			// Both events are reset before the data thread starts, so signals from an earlier read
			// do not reach it.
			mSyncEvents.DataReadyEvent.Reset();
			mSyncEvents.StopReadEvent.Reset();
			mProcessDataThread = new Thread(ProcessSpecLDataThread);
			mProcessDataThread.Start();

			ReadInProgress = true; // do this at the end, otherwise the GetInitialReaderStatus will not work.
			SmpLogger.Trace(TraceEventId.ReaderRead, "[SpectraMaxLModel] Start read successful");
			_delayedStartResult = true;
		}

		private Dictionary<string, string> GetRunTimeParameters()
		{
			return new Dictionary<string, string>
			       {
			       	{ "!InstrumentSerial", _mHardwareInfo.InstrumentSerialNumber }
			       };
		}

		private static void LogCommandsToSend(IEnumerable<ReaderCommand> commands)
		{
		}

		private SoftMaxPro.ReaderInterface.CommandResponse StopRead(object arg)
		{
			SmpLogger.Trace(TraceEventId.ReaderStopRead, "[SpectraMaxLModel] Stop read received");
			if (IsDarkAdaptRunning)
			{
				StopDarkAdapt();
				SmpLogger.Trace(TraceEventId.ReaderStopRead, "[SpectraMaxLModel] Stopped dark adapt, Stop read done");
				return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success };
			}

			mExpectedNumberOfDataSets = 0; // do not wait for queued data
			Status = ReaderStatus.ExitCommTaskToOkIdle;
			// Abort the instrument, signal the data thread to stop, and report completion.
			SendAbortCommand();
			mSyncEvents.StopReadEvent.Set();
			OnReadCompleted(null);
			SmpLogger.Trace(TraceEventId.ReaderStopRead, "[SpectraMaxLModel] Stop read done");
			return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success };
		}

		private void SendAbortCommand()
		{
			var commands = new Collection<ReaderCommand>();
			var abortCommand = SpecLCommandBuilder.GetAbortCommand();
			commands.Add(abortCommand);
			SendCommandsToReader(commands);
		}

		private void SendResetCommand()
		{
			var resetCommand = SpecLCommandBuilder.ResetCommand();
			SendCommandsToReader(new Collection<ReaderCommand> { resetCommand });
		}

		private static SoftMaxPro.ReaderInterface.CommandResponse GetCanReadCuvette(object arg)
		{
			// Always reports that cuvettes cannot be read.
			return new SoftMaxPro.ReaderInterface.CommandResponse { Response = false, Result = CommandResult.Failed };
		}

		#endregion

		#region Command Processing
		/// <summary>
		///     Sends a command to the reader such as READ.
		/// </summary>
		/// <param name="commandString"></param>
		/// <returns></returns>
		protected SoftMaxPro.ReaderInterface.CommandResponse SendStringCommand(object commandString)
		{
			lock (mReaderLock)
			{
				// Without a port this fails with an offline message; otherwise the reader is
				// detected again before the user's string is sent, all under the reader lock.
				if (mComPort == null)
					return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Failed, Response = SoftMaxPro.Readers.Properties.Resources.OfflineNoCommandSupport};

				// Verify reader presence first
				if (DetectDeviceOnPort(mComPort) == null)
					return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Failed, Response = SoftMaxPro.Readers.Properties.Resources.NoReaderOnPort };

				var str = commandString as string;
				var internalCommand = new ReaderCommand(str, 100);
				// Commands starting with "baud " (any case) get a command timeout of 5000.
				if(str.StartsWith("baud ", StringComparison.CurrentCultureIgnoreCase))
					internalCommand.CommandTimeout = 5000;
				
				var response = ComPortSendCommandEx(internalCommand);
				// A non-Ok result returns the whole response object as Response, while success
				// returns only the text.
				if (response.CommandResult != CommunicationResult.Ok)
					return new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Failed, Response = response };
				return new SoftMaxPro.ReaderInterface.CommandResponse
				{ Result = CommandResult.Success, Response = response.ResponseString };
			}
		}

		private int GetPollintInterval()
		{
			// Simulation 250 ms, reads 1000 ms, calibration or operations 1000 ms, idle 2500 ms.
			if (IsSimulated)
				return constSimulationPollingInterval;
			if (ReadInProgress)
				return constReadingPollingInterval;
			if (IsCalibrationRunning || OperationRunning)
				return constCalibrationPollingInterval;
			return constDefaultPollingInterval;
		}

		public override void InstrumentPollingThread()
		{
			while (true)
			{
				// Recomputed on every pass, so the interval follows state changes.
				mPollingIntervalInMS = GetPollintInterval();
				if (mSyncEvents.DisposeReaderModelEvent.WaitOne(mPollingIntervalInMS, false))
					break;

				CommunicationResult statusResult = GetSpecLInstrumentStatus();
				// An unparsable status reply ends the polling thread; other failures go through
				// VerifyCommunicationResult, and the loop continues.
				if (statusResult == CommunicationResult.InvalidResponce)
					break;
				if (!VerifyCommunicationResult(statusResult)) continue;

				// A fatal status during a read or calibration resets the instrument and stops the
				// read.
				if (FatalErrorDuringRead())
				{
					SendResetCommand();
					StopRead(null);
				}
				
				ProcessTemperatureFromSpecLStatusItems(_specLStatusItems);
				ProcessDrawerStatusFromSpecLStatusItems(_specLStatusItems);
				ProcessReaderStatusFromSpecLStatusItems(_specLStatusItems);
				
				//Polling when read and operation and calibration are all false
				if (!ReadInProgress && !OperationRunning && !IsCalibrationRunning)
				{
					// When nothing should be running but the instrument reports busy, the read is
					// stopped and the drawer opened.
					if (_specLStatusItems.Status == SpecLReaderStatus.Busy)
					{
						StopRead(null);
						OpenDrawer(true);
					}
					continue;
				}

				// response of the calibration command is too big (32k). Cannot use POLL. Use our own queue read solution
				if (IsCalibrationRunning)
				{
					GetCalibrationDataSetsFromReader();
					continue;
				}

				// POLLING when STARTREAD or OPERATIONS are running. On each poll, we need to process all the datasets in the queue
				// we only process bases on how many times we do the QUEUE command...
				var queueCheckCount = 0;
				// Up to five queue checks 800 ms apart without new data (about 4 s) before
				// returning to the status check. Finding data resets the count, so a steady flow
				// keeps this loop going.
				while (queueCheckCount < MaximumQueuePollingCount)
				{
					queueCheckCount++;
					if (AllExpectedDataValuesHaveBeenReceived())
						break;
					int pollingMs = IsSimulated ? constSimulationPollingInterval : QueuePollingIntervalInMs;
					if (mSyncEvents.DisposeReaderModelEvent.WaitOne(pollingMs, false))
						break;

					lock (mReaderLock)
					{
						int datasetsInQueue;
						// A failed queue check still counts toward the five.
						if (!SendCheckQueueCommand(out datasetsInQueue))
							continue;
						if (datasetsInQueue > 0)
						{
							if (!AllExpectedDataValuesHaveBeenReceived())
								RetrieveTransferDatasetInQueue(datasetsInQueue);
							AllExpectedDataValuesHaveBeenReceived();
							queueCheckCount = 0;
						}
					}
				}
			}
		}

		private void GetCalibrationDataSetsFromReader()
		{
			// A fatal status is answered with a reset, and nothing is fetched on that pass.
			if (_specLStatusItems.Status == SpecLReaderStatus.Fatal)
			{
				SendResetCommand();
				return;
			}
			lock (mReaderLock)
			{
				int datasetsInQueue;
				if (!SendCheckQueueCommand(out datasetsInQueue))
					return;
				if (datasetsInQueue > 0)
				{
					if (!AllExpectedDataValuesHaveBeenReceived())
						RetrieveCalibrationDatasetInQueue(datasetsInQueue);
					// Once every expected value has arrived, the expected count is zeroed first,
					// because processing sets the next step's count; the received count is reset
					// afterwards.
					if (AllExpectedDataValuesHaveBeenReceived())
					{
						_mExpectedNumberOfReadValues = 0;
						ProcessTransferDataAndSendNextCalibrationCommands(CalibrationDataReceivedBuilder.ToString());
						if(IsCalibrationRunning)
							Thread.Sleep(100);
						_mReceivedNumberOfReadValues = 0;
					}
				}
			}
		}

		private void RetrieveCalibrationDatasetInQueue(int datasetsInQueue)
		{
			StatusChangedFromBusyToIdle = false;
			int numberOfDatasetsToRetrieve = datasetsInQueue;
			while (true)
			{
				int n = 1;
				var command = SpecLCommandBuilder.TransferCommand();
				// Newer firmware fetches up to 128 datasets per command, so 300 gives 128, 128 and
				// 44. Hardware flagged IsPreVersion10400 fetches one per command without a count.
				if (!_mHardwareInfo.IsPreVersion10400)
				{
					n = numberOfDatasetsToRetrieve > 128 ? 128 : numberOfDatasetsToRetrieve;
					command.CommandString += string.Format(" {0}", n);
				}
				numberOfDatasetsToRetrieve -= n;
				var commandResponse = ComPortSendCommandEx(command);
				if (commandResponse.CommandResult == CommunicationResult.Ok)
				{
					CalibrationDataReceivedBuilder.Append(commandResponse.ResponseString);
					// Counts the datasets requested, not parsed ones.
					_mReceivedNumberOfReadValues += n;
				}
				else if (!HandleSendCommandFailure(commandResponse))
					break;
				if (numberOfDatasetsToRetrieve <= 0)
					break;
				Thread.Sleep(100);
			}
		}

		private bool AllExpectedDataValuesHaveBeenReceived()
		{
			// With 80 expected, true once 80 or more have arrived; also true whenever the expected
			// count is 0.
			return _mReceivedNumberOfReadValues >= _mExpectedNumberOfReadValues;
		}

		private void ProcessReaderStatusFromSpecLStatusItems(SpecLStatusItems statusItems)
		{
			ReaderStatus newStatus = MapToSpecLReaderStatus(statusItems.Status);
			// During calibration or dark adapt the status stays OkReadStarted whatever the
			// instrument reports.
			Status = IsCalibrationRunning || IsDarkAdaptRunning ? ReaderStatus.OkReadStarted : newStatus;
		}

		private void ProcessTemperatureFromSpecLStatusItems(SpecLStatusItems statusItems)
		{
			// Temperature events are raised only when the status includes temperature and control
			// is on; the value is formatted with one decimal.
			if (!statusItems.IsTempStatusFound || !statusItems.TemperatureOn)
				return;
			var curTemp = statusItems.Temperature;
			var eventArgs = new TemperatureChangedEventArgs(string.Format("{0:#0.0}", curTemp));
			OnTemperatureChanged(eventArgs);
		}

		private void ProcessDrawerStatusFromSpecLStatusItems(SpecLStatusItems statusItems)
		{
			// Only the Operational drawer state counts as open.
			mDrawerStatus = statusItems.DrawerStatus == DrawerOrientation.Operational ? DrawerStatus.Open : DrawerStatus.Closed;
		}

		private bool FatalErrorDuringRead()
		{
			// A fatal status matters here only while reading or calibrating.
			if (!ReadInProgress && !IsCalibrationRunning)
				return false;
			return _specLStatusItems.Status == SpecLReaderStatus.Fatal;
		}

		protected override void HandleFatalErrorDuringRead()
		{
			// A reset is always sent, but completion is reported only for a read in progress.
			SendResetCommand();
			if (!ReadInProgress)
				return;
			SmpLogger.Trace(TraceEventId.ReaderRead, "[ReaderModel.HandleFatalErrorDuringRead] Send read completed", string.Empty);
			OnReadCompleted(null);
		}

		#region SpecL Specific Status

		private CommunicationResult GetSpecLInstrumentStatus()
		{
			var statusCommand = SpecLCommandBuilder.GetStatusCommand();
			SerialCommandResponse response = ComPortSendCommandEx(statusCommand);
			if (response.CommandResult != CommunicationResult.Ok)
				return response.CommandResult;
			SpecLStatusItems statusItems;
			// An unparsable reply returns InvalidResponce, which ends InstrumentPollingThread.
			if (!SpecLModelParser.ParseSpecLStatusResponse(response.ResponseString, out statusItems))
				return CommunicationResult.InvalidResponce;
			_specLStatusItems = statusItems;

			// One reset per fatal episode: the flag is set on the first fatal status and cleared
			// once Idle or Warning returns, so a lasting fatal state does not resend the reset on
			// every poll.
			if (statusItems.Status == SpecLReaderStatus.Idle || statusItems.Status == SpecLReaderStatus.Warning)
                _resetHasBeenSentOnFatalStatus = false;
            else if(statusItems.Status == SpecLReaderStatus.Fatal && !_resetHasBeenSentOnFatalStatus)
            {
                _resetHasBeenSentOnFatalStatus = true;
				SendResetCommand();
				string errorMessage = SoftMaxPro.ReadersSpecL.Properties.Resources.InstrumentResetRequired;
                OnReaderMessage(new ReaderMessageEventArgs(errorMessage));
            }

            return response.CommandResult;
		}

		private ReaderStatus MapToSpecLReaderStatus(SpecLReaderStatus specLStatus)
		{
			ReaderStatus mappedStatus;
			switch (specLStatus)
			{
				case SpecLReaderStatus.Measuring:
					mappedStatus = ReaderStatus.OkReadStarted;
					break;
				case SpecLReaderStatus.Busy:
					mappedStatus = ReaderStatus.OkReadStarted;
					break;
				case SpecLReaderStatus.Moving:
				    // Moving counts as reading during a read; otherwise the current status is
				    // kept.
				    mappedStatus = ReadInProgress ? ReaderStatus.OkReadStarted : Status;
				    break;
				case SpecLReaderStatus.Fatal:
					mappedStatus = ReaderStatus.Failed;
					break;
				default://Idle, Warning
					mappedStatus = ReaderStatus.Ok;
					break;
			}
			return mappedStatus;
		}

		/// <summary>
		/// Guards the direct status update below.
		/// </summary>
		private readonly object mStatusLock = new object();
		public override ReaderStatus Status
		{
			get 
			{
				return mStatus;
			}
			protected set
			{
				//There is a special condition right when dark adapt or and low light or high light calibration and before turning on of the plate reader. 
				// Showing OkReadStarted as reading is not really started yet. Should show Initializing...
				if (value == ReaderStatus.OkReadStarted && ! ReadInProgress)
				{
					if (IsDarkAdaptRunning || IsCalibrationRunning)
					{
						lock (mStatusLock)
						{
							// Changes the status and raises the event only when it differs,
							// bypassing base.Status.
							if (mStatus != value)
							{
								ReaderStatus mPreCallStatus = mStatus;
								mStatus = value;
								var e = new StatusChangedEventArgs(mStatus, mPreCallStatus);
								OnStatusChanged(e);
							}
						}
						return;
					}

				}
				base.Status = value;
			}
		}
		#endregion SpecL Specific Status.

        #region Go Offline
        public SoftMaxPro.ReaderInterface.CommandResponse GoOffline(object parameters)
        {
            // Default hardware info replaces the detected info before the base goes offline.
            GetDefaultHardwareInfo();
            return base.GoOffline(parameters);
        }
		#endregion

		protected override void OnTemperatureControlChanged(TemperatureControlChangedEventArgs e)
		{
			base.OnTemperatureControlChanged(e);
		}

		internal void FireOnCalibrationComplete(CalibrationCompleteEventArgs e)
		{
			OnCalibrationComplete(e);
		}

		protected override void OnCalibrationComplete(CalibrationCompleteEventArgs e)
		{
			base.OnCalibrationComplete(e);
		}

		protected override void OnStatusChanged(StatusChangedEventArgs e)
		{
			base.OnStatusChanged(e);
			// Command enabled states follow every status change.
			SetCommandsState(e.NewReaderStatus);
		}

		/// <summary>
		/// Sends the command to the reader returning whether or not it was successful.
		/// </summary>
		/// <param name="numberOfDatasets"></param>
		/// <returns>Returns true if the command was successful, otherwise false.</returns>
		private bool SendCheckQueueCommand(out int numberOfDatasets)
		{
			// Zero datasets on failure. After a timeout or FAIL reply the read is reported
			// completed unless the status is Exiting; IsCommandTimeoutOrFail sets Exiting on a
			// timeout just before this check.
			numberOfDatasets = 0;
			var queueCommand = SpecLCommandBuilder.GetQueueCommand();
			var queueResponse = ComPortSendCommandEx(queueCommand);
			if (IsCommandTimeoutOrFail(queueResponse, false))
			{
				if(mStatus != ReaderStatus.Exiting)	// it was an exit query command timeout;
				{
					SmpLogger.Trace(TraceEventId.ReaderRead, "[SpectraMaxLModel.Polling1] Send read completed", string.Empty);
					OnReadCompleted(null);
				}
				return false;
			}
			numberOfDatasets = SpecLModelParser.ParseQueueResponse(queueResponse.ResponseString);
			return true;
		}

		private void EnqueueTransferResponseFromReader(string responseString)
		{
			// Locks the queue's SyncRoot, which ProcessSpecLDataThread also holds while draining,
			// then signals that data are ready.
			lock (((ICollection) mReceivedDataQueue).SyncRoot)
			{
				var readQueueData = new ReadQueueData {Data = responseString};
				SmpLogger.Trace(TraceEventId.ReaderDataProcessing, "[SpectraMaxLModel] Data received");
                mReceivedDataQueue.Enqueue(readQueueData);
				mSyncEvents.DataReadyEvent.Set();
			}
		}

		/// <summary>
		/// Common handler for checking and logging timed out commands and failed commands.
		/// </summary>
		/// <param name="commandResponse"></param>
		/// <param name="notifyOnTimeout"></param>
		/// <param name="commandString"></param>
		/// <returns></returns>
		protected bool IsCommandTimeoutOrFail(SerialCommandResponse commandResponse, bool notifyOnTimeout, string commandString = "")
		{

			bool isCommandTimedOutOrFailed = false;
			// A timeout sets Exiting and raises a message only when asked. A FAIL anywhere in the
			// reply (any case) always raises a message, with the parsed error id when there is
			// one. Other non-Ok results return false here; callers check CommandResult separately.
			if (commandResponse.CommandResult == CommunicationResult.Timeout)
			{
				Status = ReaderStatus.Exiting;
				if (notifyOnTimeout)
				{
					string logStringHeader = string.IsNullOrEmpty(commandString) ? "" : string.Format("[{0}] ", commandString);
					string messageError = logStringHeader + SoftMaxPro.Readers.Properties.Resources.ErrorSendCommandTimeout;
					OnReaderMessage(new ReaderMessageEventArgs(messageError));
				}
				isCommandTimedOutOrFailed = true;
			}
			else if (commandResponse.ResponseString.IndexOf("FAIL", StringComparison.OrdinalIgnoreCase) > -1)
			{
				string errorId = SpecLModelParser.ParseFailResponseForErrorId(commandResponse.ResponseString);
				string logStringHeader = string.IsNullOrEmpty(commandString) ? "" : string.Format("[{0}] ", commandString);
				if (string.IsNullOrEmpty(errorId))
					logStringHeader += SoftMaxPro.Readers.Properties.Resources.ErrorSendCommandFail;
				else
				{
					logStringHeader += string.Format(CultureInfo.InvariantCulture, SoftMaxPro.Readers.Properties.Resources.ErrorSendCommandFailWithCode, errorId.Trim());
				}
				OnReaderMessage(new ReaderMessageEventArgs(logStringHeader));
				isCommandTimedOutOrFailed = true;
			}
			return isCommandTimedOutOrFailed;
		}

		private void RetrieveTransferDatasetInQueue(int numberOfDatasets)
		{
			StatusChangedFromBusyToIdle = false;
			int numberOfDatasetsToRetrieve = numberOfDatasets;
			while (true)
			{
				int n = 1;
				var command = SpecLCommandBuilder.TransferCommand();
				if (!_mHardwareInfo.IsPreVersion10400)
				{
					// Same batching as calibration retrieval: up to 128 datasets per command on
					// newer firmware, one otherwise, and each batch is enqueued for the data
					// thread.
					n = numberOfDatasetsToRetrieve > 128 ? 128 : numberOfDatasetsToRetrieve;
					command.CommandString += string.Format(" {0}", n);
				}
				numberOfDatasetsToRetrieve -= n;
				var commandResponse = ComPortSendCommandEx(command);
				if (commandResponse.CommandResult == CommunicationResult.Ok)
				{
					EnqueueTransferResponseFromReader(commandResponse.ResponseString);
					_mReceivedNumberOfReadValues += n;
				}
				else if (!HandleSendCommandFailure(commandResponse))
					break;
				if (numberOfDatasetsToRetrieve <= 0)
					break;
				Thread.Sleep(1);
			}
		}

		private bool HandleSendCommandFailure(SerialCommandResponse response)
		{
			// Returns false, which stops fetching, on a timeout or FAIL reply, and reports the
			// read completed unless exiting; other errors return true so fetching continues.
			if (IsCommandTimeoutOrFail(response, false))
			{
				if (mStatus != ReaderStatus.Exiting)	// it was an exit query command timeout;
				{
					SmpLogger.Trace(TraceEventId.ReaderRead, "[SpectraMaxLModel.Polling] Command failure, send read completed", string.Empty);
					OnReadCompleted(null);
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Checks the command result and sets the internal status, if necessary.
		/// </summary>
		/// <param name="commandResult">The result returned by the command.</param>
		/// <returns>True if the command was processed and the next step can continue, or false if the command failed.</returns>
		private bool VerifyCommunicationResult(CommunicationResult commandResult)
		{
			// PortNotOpen, Timeout and InvalidResponce set Exiting, and CommReturnedError sets
			// Failed; any other non-Ok result returns false without a status change.
			bool commandSucceeded = false;
			switch (commandResult)
			{
				case CommunicationResult.Ok:
					commandSucceeded = true;
					break;
				case CommunicationResult.PortNotOpen:
				case CommunicationResult.Timeout:
				case CommunicationResult.InvalidResponce:
					Status = ReaderStatus.Exiting;
					break;
				case CommunicationResult.CommReturnedError:
					Status = ReaderStatus.Failed;
					break;
			}
			return commandSucceeded;
		}

		/// <summary>
		///     This function (thread) works to check the read progress, parses data and generates datapoints and reset time
		///     stamp, exiting when all is done.
		/// </summary>
		private void ProcessSpecLDataThread()
		{
			const string errId = "[SpectraMaxLModel.ProcessSpecLDataThread]";

			SmpLogger.Trace(TraceEventId.ReaderDataProcessing, errId + " Starting thread");
			// Starts with an empty data queue.
			ClearDataQueue();
			// Continues while WaitAny returns index 2 of the base's event array; any other
			// signaled handle ends the thread without reporting completion.
			while (WaitHandle.WaitAny(mSyncEvents.ProcessDataThreadEvents) == 2)
			{
				// Reset before draining, so data enqueued during the drain signal again.
				mSyncEvents.DataReadyEvent.Reset();
				lock (((ICollection) mReceivedDataQueue).SyncRoot)
				{
					while (mReceivedDataQueue.Count > 0)
					{
						ReadQueueData receivedData = mReceivedDataQueue.Dequeue();
						// A batch that fails to parse is logged and skipped; the loop goes on with
						// the next one.
						if (!ProcessQueuedSpecLDataString(receivedData))
						{
							SmpLogger.Trace(TraceEventId.ReaderDataProcessing, errId + " Processing failed");
							SmpLogger.Trace(TraceEventId.ReaderDataProcessing, errId + " Data", receivedData.Data);
						}
					}
				}

				// The read is done once processed values reach the expected count.
				if (IsAllExpectedDataProcessed())
				{
					// Wait till we are really at idle before anouncing that we are done.
					// If not the reader might refuse some commands
					if (IsSimulated)
						ChangeStatusToIdleInternally();
					else
					{
                        // On real hardware the flag is held while waiting up to 30 s for idle; the
                        // status then moves through ExitCommTaskToOkIdle to Ok, with a 100 ms gap.
                        mBlockStatusChangeToIdle = true;

						var waitResult = WaitForIdle(500, 30000).ToString();
						SmpLogger.Trace(TraceEventId.ReaderRead, errId + " WaitForIdle", waitResult);

                        Status = ReaderStatus.ExitCommTaskToOkIdle;
                        Thread.Sleep(100);
						mBlockStatusChangeToIdle = false;

                        Status = ReaderStatus.Ok;
                    }
                    SmpLogger.Trace(TraceEventId.ReaderDataProcessing, errId + " Send OnReadCompleted()", string.Empty);
					OnReadCompleted(null);
					break;
				}
			}
			SmpLogger.Trace(TraceEventId.ReaderDataProcessing, errId + " Exiting");
		}

		//This routine will be called by ProcessQueuedMaxLData Thread; do not call any methods which could result in deadlock. 
		protected override void OnReadCompleted(EventArgs e)
		{
			((SpectraMaxLSettings)mSettings)?.ReleaseDataAccess();

			// During calibration this only clears the calibration flag and opens the drawer; the
			// base completion is not raised.
			if (IsCalibrationRunning)
			{
				IsCalibrationRunning = false;
				OpenDrawer(false);
				return;
			}
			base.OnReadCompleted(e);
			// For endpoint injection, the buffer of unpaired halves is discarded.
			if(SpecLSettings != null && SpecLSettings.ReadTypeSpecL == ReadTypeSpecL.EndpointInjection)
			{
				if (_mPartialMeasurements != null)
					_mPartialMeasurements.Clear();
				_mPartialMeasurements = null;
			}
		}

		/// <summary>
		/// Returns whether or not there are more datapoints to parse and send to the DataProcessingWindow..
		/// </summary>
		/// <param name="queueData"></param>
		/// <returns></returns>
		private bool ProcessQueuedSpecLDataString(ReadQueueData queueData)
		{
			// A null parse returns false, and the caller logs the raw data.
			Collection<SpecLTransferDataset> transDatasets = _mTransferParser.ParseTransferResponse(queueData.Data);
			if (transDatasets == null)
				return false;

			var settings = (SpectraMaxLSettings) mSettings;
			// Single mode or non-kinetic reads send one value per event; kinetic reads in other
			// modes send grouped values.
			if(settings.ReadModeSpecL == ReadModeSpecL.Single ||  settings.ReadTypeSpecL != ReadTypeSpecL.Kinetic)
				return ProcessQueuedDataAndSendSingleValues(transDatasets);

			return ProcessQueuedDataAndSendGroupedValues(transDatasets);
		}

		private bool ProcessQueuedDataAndSendGroupedValues(Collection<SpecLTransferDataset> transDatasets)
		{
			// An empty batch returns false.
			if (transDatasets.Count == 0)
				return false;
			Collection<WavelengthData> wavelengthDataList = null;
			int rowIndex = 0, colIndex = 0;
			int previousTime = -1, previousWave = -1;
			foreach (var dataset in transDatasets)
			{
				// Consecutive datasets with the same time point and wavelength merge into one
				// event, and a change of either flushes the group; time points 0, 0, 1 give two
				// events.
				if (previousTime != dataset.TimePointIndex || previousWave != dataset.WaveIndex)
				{
					if (wavelengthDataList != null)
						RaiseOnDataReadyEvent(wavelengthDataList, rowIndex, colIndex, previousTime, previousWave);
					// Each group holds one WavelengthData created with "111" as given.
					wavelengthDataList = new Collection<WavelengthData> { new WavelengthData("111") };
					previousTime = dataset.TimePointIndex;
					previousWave = dataset.WaveIndex;
				}
				
				rowIndex = dataset.RowIndex;
				colIndex = dataset.ColumnIndex;

				// The list holds a single entry for the current wavelength. The event carries the
				// wavelength index as its starting index.
				WavelengthData currentWavelengthData = wavelengthDataList[0];
				
				// Saturated readings become the "#SAT" NaN code; the rest are corrected using the
				// detector's PMT position.
				double correctedValue = dataset.IsSaturated ? GetNanValue("#SAT") :
					_mDataCorrection.DoDataCorrection(dataset.ActionNumber, dataset.Tag, dataset.AnalogSig, dataset.DigitalSig, _mHardwareInfo.GetPmtPosition(dataset.Detector));
                // Kinetic reads use interval × time index, so 30 s × 4 gives 120 s; other read
                // types use the main measurement time instead.
                double readTime = (SpecLSettings.ReadTypeSpecL == ReadTypeSpecL.Kinetic ?
					mSettings.TimeBasedSettings.TimeIntervalInSeconds : ((SpectraMaxLTimeBasedSettings)mSettings.TimeBasedSettings).MainMeasurementTimeInSeconds) * previousTime;

				if (!currentWavelengthData.ContainsKey(rowIndex))
					currentWavelengthData.Add(rowIndex, new Dictionary<int, ReadData>());
				Dictionary<int, ReadData> curWellData = currentWavelengthData[rowIndex];
				if (curWellData.ContainsKey(colIndex))
				{
					// A well repeated within a group overwrites its earlier value.
					curWellData[colIndex].Value = correctedValue;
					curWellData[colIndex].Time = readTime;
				}
				else
					curWellData.Add(colIndex, new ReadData {Value = correctedValue, Time = readTime});
				_mProcessedNumberOfReadValues++;
			}
			// Flushes the last group; the last row and column only label the progress text.
			RaiseOnDataReadyEvent(wavelengthDataList, rowIndex, colIndex, previousTime, previousWave);
			return true;
		}

		private double GetNanValue(string valString)
		{
			return ReasonForNaNConversionUtility.GetReasonType(valString);
		}

		private void RaiseOnDataReadyEvent(Collection<WavelengthData> wavelengthDataList, int rowIndex, int colIndex, int timeIndex, int wavelengthIndex)
		{
			const ChecksumResult checksumResult = ChecksumResult.NotAvailable;
			// The temperature comes from the latest cached status, not from the dataset.
			var temperature = (float)_specLStatusItems.Temperature;
			string readAt = GetReadIndexString(rowIndex, colIndex, timeIndex);
			var readEvent = new DataReadyEventArgs(new SpecLReadEventData(wavelengthDataList, timeIndex, temperature, checksumResult, SettingsType.Plate, readAt) {StartingWavelengthIndex = wavelengthIndex});
			OnDataReady(readEvent);
		}

		private bool ProcessQueuedDataAndSendSingleValues(Collection<SpecLTransferDataset> transDatasets)
		{
			foreach (var dataset in transDatasets)
			{
				ReadData currentReadData;
				double correctedValue = dataset.IsSaturated ? GetNanValue("#SAT") :
					_mDataCorrection.DoDataCorrection(dataset.ActionNumber, dataset.Tag, dataset.AnalogSig, dataset.DigitalSig, _mHardwareInfo.GetPmtPosition(dataset.Detector));

				int rowIndex = dataset.RowIndex;
				int colIndex = dataset.ColumnIndex;
				int timeIndex = dataset.TimePointIndex;
				double readTime = (SpecLSettings.ReadTypeSpecL == ReadTypeSpecL.Kinetic ?
					mSettings.TimeBasedSettings.TimeIntervalInSeconds : ((SpectraMaxLTimeBasedSettings)mSettings.TimeBasedSettings).MainMeasurementTimeInSeconds) * timeIndex;
				
				if (SpecLSettings.ReadTypeSpecL == ReadTypeSpecL.EndpointInjection)
				{
					// Key such as "r1:c2:w0:t3". The P read fills Value and Time, and the other
					// read fills ValueB and TimeB.
					string partialReadkey = string.Format("r{0}:c{1}:w{2}:t{3}", rowIndex, colIndex, dataset.WaveIndex, timeIndex);
					if (_mPartialMeasurements.ContainsKey(partialReadkey))
						currentReadData = _mPartialMeasurements[partialReadkey];
					else
					{
						currentReadData = new ReadData();
						_mPartialMeasurements.Add(partialReadkey, currentReadData);
					}
					if (dataset.IsReadPValue)
					{
						currentReadData.Value = correctedValue;
						currentReadData.Time = readTime;
					}
					else
					{
						currentReadData.ValueB = correctedValue;
						currentReadData.TimeB = readTime;
					}
					// While either half still has a NaN time, only the processed count advances;
					// once both are present the entry is removed and one event carries both.
					if (double.IsNaN(currentReadData.Time)
					    || double.IsNaN(currentReadData.TimeB))
					{
						_mProcessedNumberOfReadValues++;
						continue;
					}
					_mPartialMeasurements.Remove(partialReadkey);
				}
				else
				{
					currentReadData = new ReadData { Value = correctedValue, Time = readTime };
				}

				// Each value goes out in its own event holding a single well.
				var wavelengthData = new WavelengthData("");
				wavelengthData.Add(rowIndex, new Dictionary<int, ReadData>());
				wavelengthData[rowIndex].Add(colIndex, currentReadData);
				var wavelengthDataList = new Collection<WavelengthData> { wavelengthData };

				const ChecksumResult checksumResult = ChecksumResult.NotAvailable;
				var temperature = (float) _specLStatusItems.Temperature;
				string readAt = GetReadIndexString(rowIndex, colIndex, timeIndex);
				var readEvent = new DataReadyEventArgs(new SpecLReadEventData(wavelengthDataList, timeIndex, temperature, checksumResult, SettingsType.Plate, readAt) { StartingWavelengthIndex = dataset.WaveIndex });
				OnDataReady(readEvent);
				_mProcessedNumberOfReadValues++;
			}
			return true;
		}

		private string GetReadIndexString(int rowIndex, int colIndex, int timeIndex)
		{
			string readAt = string.Empty;
            ReadTypeSpecL currentReadType = SpecLSettings.ReadTypeSpecL;
            // Kinetic labels add the time point out of the total: row 1, column 2, time 4 of 10
            // gives "<label> B3:5/10", and time indexes past the last read are clamped to it.
            // Other reads give "<label> B3".
            if ((currentReadType == ReadTypeSpecL.Kinetic) || (currentReadType == ReadTypeSpecL.AutomixKinetic))
            {
                int numberofReads = SpecLSettings.CalculateSpecLNumberOfReads(false);
                if (timeIndex >= numberofReads)
                    timeIndex = numberofReads - 1;
                readAt = string.Format("{0} {1}{2}:{3}/{4}", SoftMaxPro.ReadersSpecL.Properties.Resources.ReadingLabel, _mRowLabels[rowIndex], colIndex + 1, timeIndex + 1, numberofReads);
            }
            else
            {
                readAt = string.Format("{0} {1}{2}", SoftMaxPro.ReadersSpecL.Properties.Resources.ReadingLabel, _mRowLabels[rowIndex], colIndex + 1);
            }
            return readAt;
		}

		private bool IsAllExpectedDataProcessed()
		{
			// Completion test used by ProcessSpecLDataThread.
			return _mProcessedNumberOfReadValues >= _mExpectedNumberOfReadValues;
		}
		#endregion

		#region Send Commands to Reader
		private SoftMaxPro.ReaderInterface.CommandResponse SendCommandToReader(SerialCommandBase readerCommand)
		{
			// The reply text is attached whenever a response exists, and the result is Failed only
			// on a timeout or FAIL reply.
			lock (mReaderLock)
			{
				var response = ComPortSendCommandEx(readerCommand);
				var responseResult = new SoftMaxPro.ReaderInterface.CommandResponse { Result = CommandResult.Success };
				if (response != null)
				{
					responseResult.Response = response.ResponseString;
					if (IsCommandTimeoutOrFail(response, true))
						responseResult.Result = CommandResult.Failed; // Not resetting plate reader ui. 
				}
				return responseResult;
			}
		}

		private bool SendCommandsToReader(IEnumerable<ReaderCommand> readerCommands)
		{
			// Stops at the first command that times out, gets a FAIL reply, returns a non-Ok
			// result (setting Failed), or is rejected by its ResponseHandler; later commands in
			// the list are not sent.
			bool commandSuccess = true;
			lock (mReaderLock)
			{
				foreach (var readerCommand in readerCommands)
				{
					var commandResponse = ComPortSendCommand(readerCommand);
					if (IsCommandTimeoutOrFail(commandResponse, true, readerCommand.CommandString))
					{
						commandSuccess = false;
						LogCommandDetails("SendCommandsToReader.TimeoutOrFail", readerCommand, commandResponse);
						break;
					}
					if (commandResponse.CommandResult != CommunicationResult.Ok)
					{
						commandSuccess = false;
						Status = ReaderStatus.Failed;
						LogCommandDetails("SendCommandsToReader.NotOk", readerCommand, commandResponse);
						break;
					}
					if (readerCommand.ResponseHandler != null && !readerCommand.ResponseHandler(commandResponse.ResponseString))
					{
						commandSuccess = false;
						LogCommandDetails("SendCommandsToReader.ResponseHandler", readerCommand, commandResponse);
						break;
					}
				}
			}
			return commandSuccess;
		}

		private static void LogCommandDetails(string reason, SerialCommandBase command, SerialCommandResponse response)
		{
			SmpLogger.Trace(TraceEventId.SpectraMaxLPlugin, "[SpectraMaxLModel.LogCommandsDetails] " + reason, command.CommandString);
			SmpLogger.Trace(TraceEventId.SpectraMaxLPlugin, response.ResponseString, response.CommandResult.ToString());
		}

		private SerialCommandResponse ComPortSendCommandEx(SerialCommandBase command)
		{
			// With components not detected this returns a synthetic timeout without touching the
			// port.
			if (!CheckAndLogOfflineStatus(command))
				return new SerialCommandResponse{CommandResult = CommunicationResult.Timeout};

			var response = new SerialCommandResponse();
			lock (mReaderLock)
			{
				// An exiting reader must reconnect first; if it cannot, an empty timeout response
				// is returned.
				if (Status == ReaderStatus.Exiting && !TryReconnectToInstrument())
				{
					response.CommandResult = CommunicationResult.Timeout;
					response.ResponseString = string.Empty;
					return response;
				}
				
				if (mComPort != null)
					response = mComPort.SendCommand(command) as SerialCommandResponse;
				
				// Timed-out commands are logged with their text and any partial reply.
				if (response.CommandResult == CommunicationResult.Timeout)
					SmpLogger.Trace(TraceEventId.SpectraMaxLPlugin, "Command that timed out: " + command.CommandString, "Response received: " + response.ResponseString);
			}
			return response;
		}

		private bool CheckAndLogOfflineStatus(SerialCommandBase command)
		{
			if (Status != ReaderStatus.ComponentsNotDetected)
				return true;
			SmpLogger.Trace(TraceEventId.SpectraMaxLPlugin, "[SpecLPlugin] ComPortSendCommandEx", command.CommandString);
			SmpLogger.Trace(TraceEventId.SpectraMaxLPlugin, "The reader is offline");
			return false;
		}

		private bool TryReconnectToInstrument()
		{
			// Probe, then full detection. The same model name returns true, while a different or
			// null name raises ReaderModelChanged and returns false.
			var probeCommand = SpecLCommandBuilder.GetProbeCommand();
			var probeResponse = mComPort.SendCommand(probeCommand) as SerialCommandResponse;
			if (probeResponse == null || probeResponse.CommandResult != CommunicationResult.Ok)
				return false; 

			string readerModelName = DetectDeviceOnPort(mComPort);
			if (GetName().Equals(readerModelName))
				return true; //reconnected to the same reader;
			var modelChangedEventArgs = new ReaderModelChangedEventArgs(readerModelName, mComPort.Name);
			OnReaderModelChanged(modelChangedEventArgs);
			return false;
		}

		/// <summary>
		/// Unlike ComPortSendCommandEx, this neither locks nor reconnects; SendCommandsToReader and
		/// GetInitialReaderStatus call it while holding mReaderLock. A port access exception
		/// becomes a timeout.
		/// </summary>
		private SerialCommandResponse ComPortSendCommand(SerialCommandBase command)
		{
			if (!CheckAndLogOfflineStatus(command))
				return new SerialCommandResponse { CommandResult = CommunicationResult.Timeout };
			try
			{
				var response = new SerialCommandResponse();
				if (mComPort == null)
					response.ResponseString = SoftMaxPro.Readers.Properties.Resources.OfflineNoCommandSupport;
				else
					response = mComPort.SendCommand(command) as SerialCommandResponse;
				return response;
			}
			catch (UnauthorizedAccessException)
			{
				var response = new SerialCommandResponse { ResponseString = "" };
				response.CommandResult = CommunicationResult.Timeout;
				return response;
			}
		}
		#endregion
		#region IReaderConfigConverter
		public override ReaderSettingsBase ConvertFromReaderSettings5X(IReaderSettings5x settings5X)
		{
			// Cuvette settings and failed conversions both return null.
			if (settings5X.IsForCuvetteRead())
				return null;
			var legacyReaderSettings = new SoftMaxPro.Readers.ReaderSettings5XConverter.Legacy5XReaderSettings(settings5X);

			var plateReaderSettings = new SpectraMaxLSettings();
			return plateReaderSettings.ConvertFrom5XReaderSettings(legacyReaderSettings) ? plateReaderSettings : null;
		}
		#endregion

		protected override void StartActionForShortcut(string shortcut)
		{
			// Once an F8 start has been handled, further F8 starts are ignored until
			// EndActionForShortcut clears the flag.
			bool isF8Key = shortcut.StartsWith("F8", StringComparison.OrdinalIgnoreCase);
			if (isF8Key && _f8KeyDownProcessed)
				return;
			_f8KeyDownProcessed = isF8Key;
			base.StartActionForShortcut(shortcut);
		}

		protected override void EndActionForShortcut(string shortcut)
		{
			_f8KeyDownProcessed = false;
			base.EndActionForShortcut(shortcut);
		}

		#region private members
		
		private MaxlineConfigUI mReaderConfigUI;
		private InternalReaderCommand _mShakeInternalCommand;
		private OperationCallback _changeApertureDoneCallback;
		private Thread _changeApertureThread;
		private System.Timers.ElapsedEventHandler _onDarkAdaptElapsedHandler;
		private System.Timers.Timer _darkAdaptTickTimer;
		private int _darkAdaptCountdownInSeconds;
		private int _calCustomCalibrationNumber;
		private OperationCallback _calibrationDoneCallback;
		private bool _calBadKinstLedValue;
		private int _calBadKinstLedRetries;
		private int _calNumberOfReads;
		private int _calCurrentCalibrationStep;
		private int _calCurrentPmtNumber;
		private int _calCurrentLedNumber;
		private int _calCurrentLedIntensity;

		/// <summary>
		/// Plateau sweep from 695 to 4095 in steps of 100, which is 35 intensities per LED.
		/// </summary>
		private const int StartLedIntensity = 695;
		private const int StopLedIntensity = 4095;
		private const int StepLedIntensity = 100;
		private int _calibrationTotalSteps;
		private int _calibrationCurrentStep;
		private string _calibrationPmtName;
		private OperationCallback _injectorDoneCallback;
		private Thread _injOperationThread;
		private bool _injectorOperationRunning;
		private bool _shakeOperationRunning;

		private OperationCallback _shakeDoneCallback;
		private bool _mShakeWithOpenDrawer;
		private double _mShakeDuration;

		private int mDelayedDrawerCommandCount;

		private bool _mYesToLumiWithFilter;
		private SpecLTransferParser _mTransferParser;
		private bool _delayedStartResult;

		/// <summary>
		/// Polling intervals in milliseconds, chosen by GetPollintInterval; the simulation interval
		/// is 250.
		/// </summary>
		private const int constDefaultPollingInterval = 2500;
		private const int constSimulationPollingInterval = 1000 / 4;
		private const int constCalibrationPollingInterval = 1000;
		private const int constReadingPollingInterval = 1000;
		private const int QueuePollingIntervalInMs = 800;

		private const int MaximumQueuePollingCount = 5; // When polling for queue during READ, try polling this number of time before giving up. 
        private bool _resetHasBeenSentOnFatalStatus;
		#endregion
		/// <summary>
		/// Set per read or calibration step; compared with the processed count for reads and with
		/// the received count during queue fetching.
		/// </summary>
		private int _mExpectedNumberOfReadValues;
		private int _mProcessedNumberOfReadValues;
		private int _mReceivedNumberOfReadValues;
		/// <summary>
		/// Pending halves of endpoint-injection pairs, keyed by row, column, wavelength and time.
		/// </summary>
		private Dictionary<string, ReadData> _mPartialMeasurements;
		private bool _f8KeyDownProcessed;
		private bool _disposed;
		/// <summary>
		/// Starts signaled, so the first drawer command passes CanSendNextDrawerCommand without
		/// waiting.
		/// </summary>
		private ManualResetEvent mDrawerOperationDoneEvent = new ManualResetEvent(true);
		/// <summary>
		/// Serves both as the drawer gate's reopen delay and as the pause before an open command.
		/// </summary>
		private int mOpenDrawerDelayInMS = 2500;
		private int mPollingIntervalInMS = 2500;

		/// <summary>
		/// Latest parsed status, replaced only when a reply parses; starts as an empty object.
		/// </summary>
		private SpecLStatusItems _specLStatusItems = new SpecLStatusItems();
		/// <summary>
		/// Sixteen row labels, A to P, used in the progress text.
		/// </summary>
		private readonly string[] _mRowLabels = new[] {"A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P"};

		// StartRead and InstrumentPollingThread are overridden with the SpecL read flow (commands
		// from SpecLCommandBuilder, data from SpecLTransferParser), so the base queue-based steps are unused.
		public override object GetReaderCalibrationUI() { return null; }
		protected override bool PerformPreReadOperation() { return true; }
		protected override void EnqueueStartReadCommands() { }
		protected override void SendStartReadCommands() { }
		protected override Collection<WavelengthData> ParseQueueData(string dataString, out ChecksumResult result, out float readTemperature, double startTime)
		{
			result = ChecksumResult.NotAvailable;
			readTemperature = 0;
			return null;
		}

		protected override void Dispose(bool disposing)
		{
			// Runs only once; later calls return at once.
			if (_disposed)
				return;
			try
			{
				if (disposing)
				{
					// The drawer event is closed and nulled; SetDrawerDoneProc checks _disposed
					// before using it.
					mDrawerOperationDoneEvent.Close();
					mDrawerOperationDoneEvent = null;

					_mHardwareProperties = null;
					_mHardwareInfo = null;

					// The dark-adapt timer is stopped, unhooked from DarkAdaptTicks and disposed.
					if (_darkAdaptTickTimer != null)
					{
						StopDarkAdapt();
						_darkAdaptTickTimer.Elapsed -= DarkAdaptTicks;
						_darkAdaptTickTimer.Dispose();
						_darkAdaptTickTimer = null;
					}
				}
				_disposed = true;
			}
			finally
			{
				// Call base class Dispose().
				base.Dispose(disposing);
			}
		}
	}
}
