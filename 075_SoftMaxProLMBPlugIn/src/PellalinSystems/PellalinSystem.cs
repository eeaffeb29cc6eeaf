using System;
using System.Globalization;
using System.IO;
using Apex.Device;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.Hw.Communication.Fw.Interfaces;
using GALRARIX.ImagingSystemInterface;
using BelleRo.Utilities;
using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.ReaderInterface;
using GALRARIX.CommonComponents.Logging;
using SoftMaxPro.Constants;
using SoftMaxPro.ParadigmPlugIn.UpdateUtility;
using Hw.Communication.MiniMax;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
	/// <summary>
	/// Implements connection and commands as required by Apex to read plates using the Pellalin controlled
	/// MiniMax system
	/// </summary>
	class PellalinSystem : ErrorHandlingImplDisposable, IZStageSystem, IErrorHandling
	{
		/// <summary>
		/// Raised only when the currently hooked command completes without error; an error
		/// completion runs the cleanup path instead.
		/// </summary>
		public event VoidCommand OnDone;
		private readonly IFwConnection _pellalinConnection;
		private IFwCommand _currentPellalinCommand;
		private readonly IPellalinConnector _pellalinConnector;
		private readonly ISoftwareLog _logger;
		private readonly IPellalinResponseHandler _pellalinResponseHandler;
		private bool _isInitialized;

		/// <summary>
		/// Reset to null while Initialize reads instrument info, so SerialNumber reports 0 until an
		/// info response has been stored.
		/// </summary>
		private MiniMaxHwInfo _miniMaxHwInfo = new MiniMaxHwInfo();

		/// <summary>
		/// Constructor
		/// </summary>
		protected internal PellalinSystem()
		{
			LMBErrorRegistration.RegisterErrors();
			// Errors are recorded through SetLastError and reported by return value rather than
			// thrown, so callers must check the bool results.
			IsThrowException = false;

			_logger = LoggerFactory.Logger;

			var pellalinConnectionFactory = new MiniMaxFwConnectionFactory(_logger);
			_pellalinConnection = pellalinConnectionFactory.GetInstance();

			_pellalinConnector = (PellalinConnector.Instance);
			_pellalinConnector.ErrorHandling = this;
			_pellalinResponseHandler = PellalinResponseHandler.Instance;
			_pellalinResponseHandler.ErrorHandling = this;
		}

		#region IZStageSystem implementation

		/// <summary>
		/// Order matters: the instrument is initialized, then every image command is sent, then the
		/// protocol command starts the read. Any false return stops the sequence.
		/// </summary>
		public bool StartPlateRead(IZPlateReadSettings readSettings)
		{
			try
			{
				_logger.Debug("Pellalin starting plate read.");

				// An empty parameter list is rejected before any instrument traffic, so nothing is
				// sent for a read that has no channels.
				if (readSettings.ImageAcquisitionParametersList.Count < 1)
				{
					UnhookEvents();

					SetLastError(AcquisitionErrors.IncorrectParameterWithArgs, new object[] { "No excitation or emission wavelengths specified." });
					return false;
				}

				if (!Initialize())
				{
					return false;
				}

				if (!SendImageCommands(readSettings))
				{
					return false;
				}

				return SendProtocolCommand(readSettings);
			}
			catch (Exception ex)
			{
				SetLastError(AcquisitionErrors.PellalinPlateReadFailed, ex);
				return false;
			}
		}

		/// <summary>
		/// Only the protocol command runs asynchronously; its completion handler is hooked before
		/// execution so the completion cannot be missed.
		/// </summary>
		private bool SendProtocolCommand(IZPlateReadSettings readSettings)
		{

			var hardStopTimeoutMs = TimeoutCalculator.GetWorstCaseSingleSiteAcquisitionTimeMs();

			var protocolCommand = MiniMaxCommandFactory.CreateProtocolCommand(readSettings.NumberOfImagesPerSite,
				readSettings.WellBottomThickness_um,
				AutoFocusMode.Adaptive,
				readSettings.SiteColumnCount,
				readSettings.SiteRowCount,
				readSettings.PlateColumnCount,
				readSettings.WellPlateMap,
				hardStopTimeoutMs);

			// This is the single command whose completion is tracked; Stop, UnhookEvents and the
			// completion handler all detach from it.
			_currentPellalinCommand = protocolCommand;
			_currentPellalinCommand.CommandCompletedEventHandler += PellalinCommandCompletedEventHandler;

			if (!_pellalinResponseHandler.HandlePellalinCommandResponse(protocolCommand.ExecuteAsync(_pellalinConnection.FwCommunication)))
			{
				return false;
			}

			_logger.Debug("Pellalin started plate read successfully.");

			return true;
		}

		/// <summary>
		/// Image commands are numbered from 1 in list order, so the first parameter set becomes
		/// image 1, the second image 2, and so on. They run synchronously and stop at the first
		/// failed response.
		/// </summary>
		private bool SendImageCommands(IZPlateReadSettings readSettings)
		{
			var cal = SmmCalibrationFactory.Instance.GetMiniMaxCal();

			var imageParamsList = readSettings.ImageAcquisitionParametersList;
			for (var i = 0; i < imageParamsList.Count; ++i)
			{
				var imageParams = imageParamsList[i];

				var exEmWavelengthPair = imageParams.ExcitationEmissionWavelengthPair;

				if (AcquireRedInPlaceOfGreen(ref exEmWavelengthPair))
				{
					_logger.Warning($"ACQUIRING RED CHANNEL IN PLACE OF GREEN!!!!!");
				}

				var smmExWavelength = exEmWavelengthPair.ExcitationWavelength;
				var smmEmWavelength = exEmWavelengthPair.EmissionWavelength;

				// The excitation power comes from the calibration LED for the chosen wavelength,
				// after any red-for-green substitution.
				var exPower = cal.GetExcitationLED(smmExWavelength).Power;

				var imageCommand = MiniMaxCommandFactory.CreateImageCommand(i + 1,
					PellalinCalibrationHelper.GetFocusOffsetUM(imageParams.FineFocusUM, smmEmWavelength, readSettings.WellBottomThickness_um),
					cal.GetFocusOffsetTemperatureC(smmEmWavelength),
					ExcitationWavelengthToChannel(smmExWavelength).Value,
					EmissionWavelengthToFilterPosition(smmEmWavelength).Value,
					exPower,
					imageParams.ExposureMS);

				if (!_pellalinResponseHandler.HandlePellalinCommandResponse(imageCommand.Execute(_pellalinConnection.FwCommunication)))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The substitution only happens when the excitation is in the FITC range, the marker file
		/// exists under the application data MiniMax folder, and the calibration has both CY5
		/// wavelengths; otherwise the pair is left unchanged.
		/// </summary>
		private static bool AcquireRedInPlaceOfGreen(ref ExcitationEmissionSmmWavelengthPair exEmWavelengthPair)
		{
			if (!WavelengthRangeBasedDyeLogic.FITC.IsExcitationWavelength(exEmWavelengthPair.ExcitationWavelength.CenterWavelengthNM))
			{
				return false;
			}

			const string DELETE_ME_WHEN_DONE_FILE_NAME = @"DeleteMeWhenDone.AcquireRedInPlaceOfGreen";
			const string CONFIGURATION_SUB_DIR = "MiniMax";
			var file = Path.Combine(SMPConstants.GetSmpApplicationDataFolder(),
				CONFIGURATION_SUB_DIR,
				DELETE_ME_WHEN_DONE_FILE_NAME);
			if (!File.Exists(file))
			{
				return false;
			}

			// Try to find CY5 wavelength pair in calibration
			var newWavelengthPair = FindCy5WavelengthPairInCalibration();
			if(newWavelengthPair != null)
			{
				exEmWavelengthPair = newWavelengthPair;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Takes the first calibrated excitation and the first emission wavelength in the CY5
		/// ranges. Returns null unless both are found.
		/// </summary>
		private static ExcitationEmissionSmmWavelengthPair FindCy5WavelengthPairInCalibration()
		{
			ISmmWavelength cy5Ex = null;
			ISmmWavelength cy5Em = null;
			var smmWavelengths = SmmCalibrationFactory.Instance.GetWavelengths();
			foreach (var ex in smmWavelengths.ExcitationWavelengths)
			{
				if (WavelengthRangeBasedDyeLogic.CY5.IsExcitationWavelength(ex.CenterWavelengthNM))
				{
					cy5Ex = ex;
					break;
				}
			}

			foreach (var em in smmWavelengths.EmissionWavelengths)
			{
				if (WavelengthRangeBasedDyeLogic.CY5.IsEmissionWavelength(em.CenterWavelengthNM))
				{
					cy5Em = em;
					break;
				}
			}

			if (cy5Ex == null || cy5Em == null)
			{
				return null;
			}
			var inPlaceOfGreen = new ExcitationEmissionSmmWavelengthPair(cy5Ex, cy5Em);
			return inPlaceOfGreen;
		}

		private static ExcitationChannel ExcitationWavelengthToChannel(ISmmWavelength exWavelength)
		{
			var led = SmmCalibrationFactory.Instance.GetMiniMaxCal().GetExcitationLED(exWavelength);
			return led?.Channel;
		}

		private static FilterPosition EmissionWavelengthToFilterPosition(ISmmWavelength emWavelength)
		{
			var filter = SmmCalibrationFactory.Instance.GetMiniMaxCal().GetEmissionFilter(emWavelength);
			return filter?.Position;
		}

		public void Disconnect()
		{
			_logger.Debug("Pellalin system disconnect started.");

			UnhookEvents();

			// _isInitialized is cleared after disconnecting, so the next Initialize reconnects and
			// resends the init and info commands.
			_pellalinConnector.Disconnect(_pellalinConnection);

			_isInitialized = false;
		}

		public void Stop()
		{
			UnhookCurrentPellalinCommandEventHandler();
		}

		/// <summary>
		/// Firmware update readiness does not depend on fluoroLmb; Initialize updates firmware
		/// whenever ds is given.
		/// </summary>
		public bool InitializeConnection(DSSysItems ds, FluoroLmb fluoroLmb, Action onFirmwareUpdateAction)
		{
			// 14.2 RC7: For the MiniMax, InitializeConnection happens when an experiment is started or
			// the carrier status is queried. We want the firmware update (if needed) to occur when
			// an experiment is started, even if the user queries the carrier status before
			// that. Therefore, we do not use fluoroLmb as the indicator for firmware update readiness.
			// See SMDEV-21081.
			return Initialize(ds, onFirmwareUpdateAction, true);
		}

		public int SerialNumber => _miniMaxHwInfo?.SerialNumber ?? 0;

		private void CleanUp()
		{
			Disconnect();
		}

		/// <summary>
		/// When already initialized, the state is kept only if the stop command succeeds; otherwise
		/// the connection is dropped and rebuilt from scratch.
		/// </summary>
		private bool Initialize(DSSysItems ds = null, Action onFirmwareUpdateAction = null, bool logOnly = false)
		{
			if (_isInitialized)
			{
				_logger.Info("MiniMax already initialized, skipping initialization.");

				// If our vars tell us that we are initialized, check that the PellalinResponseHandler didn't tell us to reset
				if (StopPendingCommandAndLogPellalinErrorHistory())
				{
					return true;
				}
				Disconnect();
			}

			_logger.Info("MiniMax initialization starting.");

			if (!_pellalinConnection.IsOpen())
			{
				if (!_pellalinConnector.Connect(_pellalinConnection, logOnly))
				{
					_logger.Error("Pellalin initialization failed: could not connect to MiniMax");
					return false;
				}
			}

			// 15.2 RC11: SMDEV-21081: Let's pass the firmware update into the PellalinSystem in order to support custom Pellalin calibration
			// Move firmware update before Init, since Init is setting the firmware version.
			if (ds != null)
			{
				var latestFwInfo = PellalinFWUpdate.GetLatestFwVersionAndFileInfo(ds);

				if (!PellalinFWUpdate.Instance.Update(_pellalinConnection, latestFwInfo, onFirmwareUpdateAction))
				{
					_logger.Warning("Failure during MiniMax firmware update");
					return false;
				}
			}

			UnhookEvents();

			// This clears some common pending states that we do not need to see the error history for
			StopPendingCommandAndLogPellalinErrorHistory();

			var initCommand = MiniMaxCommandFactory.CreateInitCommand();

			var initResponses = initCommand.Execute(_pellalinConnection.FwCommunication);

			if (!_pellalinResponseHandler.HandlePellalinCommandResponse(initResponses, logOnly))
			{
				_logger.Error("Pellalin initialization failed.");
				return false;
			}

			// Init the instrument data
			_miniMaxHwInfo = null;

			var infoCommand = MiniMaxCommandFactory.CreateInfoCommand();
			var infoResponses = infoCommand.Execute(_pellalinConnection.FwCommunication);

			if (!_pellalinResponseHandler.HandlePellalinCommandResponse(infoResponses, logOnly))
			{
				_logger.Error("Pellalin initialization failed.");
				return false;
			}

			_miniMaxHwInfo = infoResponses.Response;

			try
			{
				// The program data files are keyed by the serial number, so they can only be
				// loaded after the info response has been stored.
				SmmProgramDataFileLoader.LoadFiles(SerialNumber, null, null);
			}
			catch (Exception ex)
			{
				_logger.Error(
					String.Format(CultureInfo.InvariantCulture, "Pellalin initialization failed: {0}", ex)
					);
				return false;
			}

			_isInitialized = true;
			_logger.Info("Pellalin initialization completed successfully.");

			return true;
		}

		/// <summary>
		/// The handler detaches itself whichever way the command ends, so each completion is
		/// handled once.
		/// </summary>
		private void PellalinCommandCompletedEventHandler(object command, EventArgs e)
		{
			var pellalinCommand = (IFwCommand)command;

			if (pellalinCommand.RawResponse.IsError)
			{
				_logger.Warning("Pellalin command \"" + pellalinCommand.CommandString + "\" completed with error: " + pellalinCommand.RawResponse.ErrorMessage);

				// A completion error tears down the connection, so the next plate read has to
				// initialize again.
				_pellalinResponseHandler.HandlePellalinCommandResponse(pellalinCommand.RawResponse);

				// Do any cleanup necessary on error.
				OnErrorCleanUp();
			}
			else
			{
				_logger.Info("Pellalin command \"" + pellalinCommand.CommandString + "\" completed successfully");

				if (OnDone != null)
				{
					OnDone();
				}
			}

			pellalinCommand.CommandCompletedEventHandler -= PellalinCommandCompletedEventHandler;

			UnhookEvents();
		}

		protected override void OnErrorCleanUp()
		{
			CleanUp();
		}

		protected override void UnhookEvents()
		{
			UnhookCurrentPellalinCommandEventHandler();
		}

		private void UnhookCurrentPellalinCommandEventHandler()
		{
			if (_currentPellalinCommand != null)
			{
				_currentPellalinCommand.CommandCompletedEventHandler -= PellalinCommandCompletedEventHandler;
			}

			_currentPellalinCommand = null;
		}

		/// <summary>
		/// Discard any pending commands and check error history
		/// </summary>
		private bool StopPendingCommandAndLogPellalinErrorHistory()
		{
			// Only the stop result is returned; the error query and error reset do not affect the
			// outcome.
			bool startFinished = false;

			UnhookCurrentPellalinCommandEventHandler();

			// The DISCARD command returns after a finite period of time, so we should gracefully
			// wait for a finite period of time to verify that we have cleared the state
			for (int retries = 3; retries > 0; --retries)
			{
				bool isSuccessful = _pellalinResponseHandler.HandlePellalinCommandResponse(
					MiniMaxCommandFactory.CreateStopCommand().Execute(_pellalinConnection.FwCommunication), true);

				if (isSuccessful)
				{
					startFinished = true;
					break;
				}
			}

			// We've stopped and hopefully cleared the state, so now let's see if there was an error.
			for (int retries = 3; retries > 0; --retries)
			{
				bool isSuccessful = _pellalinResponseHandler.HandlePellalinCommandResponse(
					MiniMaxCommandFactory.CreateErrGetCommand().Execute(_pellalinConnection.FwCommunication), true);

				if (isSuccessful)
				{
					break;
				}
			}

			// Even without checking the error (see SMADEV-15074), its a good practice to reset to the machine after its value has been taken
			// since the PMT is at risk of damage if the doors are open.
			_pellalinResponseHandler.HandlePellalinCommandResponse(
				MiniMaxCommandFactory.CreateErrResetCommand().Execute(_pellalinConnection.FwCommunication), true);

			return startFinished;
		}

		#region IErrorHandling Members
		int IErrorHandling.SetLastError(IComponentError eError)
		{
			return SetLastError(eError);
		}

		#endregion
	}

	#endregion
}
