using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using BelleRo.ErrorHandling;
using BelleRo.Globals;
using BelleRo.Hardware;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using ParameterFacet = BelleRo.Utilities.Parameters.Facets;

namespace BelleRo.Acquisition
{
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public abstract class AcquisitionProtocolBase : ParameterSuite, IAcquisitionProtocol
	{
		internal readonly PlaneLocation _locationReadyForSnap = new PlaneLocation(0, 0, 0, 0);
		private const string FrapModeId = "FrapMode";
		private const string FrapPulseTimePointId = "FrapPulseTimePoint";
		/// <summary>
		///    Ensure that time spent between the protocol checking for pause or freeze is minimal compared to sleep interval.
		/// </summary>
		private const int _pauseActivityCheckIntervalMs = 50;
		private const int _protocolPollingIntervalMs = 1;
		private const int _saveImagesSleepTimeMs = 2;
		private const int _deviceQueueTimeoutMs = 10000;

		private const string ResourceFacilityName = "AcquisitionProtocol";

		private static int s_protocolIdCounter;
		private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(AcquisitionProtocolBase));
		private static readonly NotificationHelper s_notificationHelper = new NotificationHelper(ResourceFacilityName);
		private readonly AcquisitionStatusMonitor _acquisitionStatusMonitor;
		private readonly Stopwatch _protocolTimeStepStopwatch = new Stopwatch();
		private readonly int _protocolId;
		private readonly BackgroundJobRunner _protocolJob;
		private readonly SaveImagesManager _saveImagesManager;

		private int _acquisitionID;
		private AcquisitionSequence _acquisitionSequence;

		/// <summary>Metadata we care about that we can get easily from hardware.</summary>
		private Dictionary<IDeviceParameter, string> _metadataDeviceParameters;

		/// <summary>The center focus position from autofocus.</summary>
		private double _imageAutofocusCenter;

		/// <summary>The amount of shift in the z (um) that the required autofocus offset was from the current image plane.</summary>
		/// <remarks> Every time autofocus is run, the autofocus sets the z position before running autofocus.  If the running
		/// the autofocus overshoots slightly, the image plane shifts from the plane in focus and the required autofocus offset.
		/// This is the difference. The default value should be zero.</remarks>
		private double _imageFocusShift;

		/// <remarks>Only used (temporarily) by 3.0 FSh code to check to see if in one-shot mode.</remarks>
		private bool _isOneShotLaserStabilizerAvailable;
		private readonly AcquisitionCompleteCallback _acquisitionCompleteCallback;
		private IFocusStabilizerRunnerAcquisition _focusStabilizerRunner;
		private bool _isProtocolActive;

		[CLSCompliant(false)]
		[SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
		protected AcquisitionProtocolBase(
			string acquisitionProtocolId,
			BackgroundJobRunner runProtocolJob,
			SaveImagesManager saveImagesManager,
			AcquisitionCompleteCallback acquisitionCompleteCallback,
			AcquisitionStatusMonitor monitor,
			IAutofocusRunner autofocusRunner,
			IFocusStabilizerRunnerAcquisition focusStabilizerRunner)
			: base(acquisitionProtocolId)
		{
			if (null == runProtocolJob)
			{
				throw new ArgumentNullException("runProtocolJob");
			}
			if (null == saveImagesManager)
			{
				throw new ArgumentNullException("saveImagesManager");
			}
			if (null == acquisitionCompleteCallback)
			{
				throw new ArgumentNullException("acquisitionCompleteCallback");
			}
			// Protocol ids come from a static counter that is read and then incremented as two
			// steps, so each instance built in sequence gets the next integer starting at zero;
			// this is not atomic across threads.
			_protocolId = s_protocolIdCounter;
			s_protocolIdCounter++;
			_acquisitionStatusMonitor = monitor;
			AcquisitionRunningState = new AcquisitionRunningState();

			ProtocolActionsSetting = new ProtocolActionsSetting();
			AddParameter(ProtocolActionsSetting);
			AcquisitionActionRunner = new AcquisitionActionRunner();

			FrapPulseSettings = new FrapPulseSettings();
			AddParameter(FrapPulseSettings);

			ProtocolQueue = new ProtocolNextStepMoveQueue();

			SetAutofocusRunner(autofocusRunner);

			SetAutoExposeRunner(new AutoExposeRunner());

			SetFocusStabilizerRunner(focusStabilizerRunner);

			SecondsUntilNextAcquisition = ValueParameter<double>.Create(this, "SecondsUntilNextAcquisition", UserStrings.SecondsUntilNextAcquisitionDisplayName, UserStrings.SecondsUntilNextAcquisitionDescription, ParameterFacet.Visible | ParameterFacet.DeviceRelated, 0.0);

			TimeSeries = new TimeSeries(this);
			AddParameter(TimeSeries);

			ChannelSeries = new ChannelSeries(ProtocolQueue, GetType() == typeof(InteractiveProtocol), true);
			AddParameter(ChannelSeries);

			ZSeries = new ZSeries(this);
			AddParameter(ZSeries);

			StageSeries = new StageSeries(this);
			AddParameter(StageSeries);

			// This causes the collection to sort.
			// If we don't do this, the collection doesn't get sorted at all.
			StageSeries.StagePositions.GetDefaultCollectionView();

			IsDisplayUpdateDisabled = ValueParameter<bool>.Create(this, "IsUpdateDisplayEnabled", UserStrings.AcquisitionIsDisplayUpdateDisabledName, UserStrings.AcquisitionIsDisplayUpdateDisabledDescription, ParameterFacet.Visible | ParameterFacet.Persistent, defaultValue: false);

			var values =
				new[]
				{
					UserStrings.FrapModeHighSpeedText, // must match value of below as it is used to initially set the value.
					UserStrings.FrapModeTimelapseText // must match index/value of above
				};
			FrapAcquisitionMode = FixedEnumParameter<FrapMode>.Create(this, FrapModeId, string.Empty, string.Empty,
				ParameterFacet.None, defaultValue: (int) FrapMode.Timelapse, setValueAction: null, valueLabels: values);
			FrapAcquisitionMode.ValuePropertyChanged += _HandleFrapModeChanged;

			FrapPulseTimePoint = ValueParameter<int>.Create(this, FrapPulseTimePointId, UserStrings.FrapPulseTimePointDisplayName, UserStrings.FrapPulseTimePointDescription, ParameterFacet.Persistent | ParameterFacet.Visible, defaultValue:0, limiter:new FixedLimitInt(0, Int32.MaxValue));

			_DoUpdateAcquisitionSequence();

			_protocolJob = runProtocolJob;
			_saveImagesManager = saveImagesManager;
			_acquisitionCompleteCallback = acquisitionCompleteCallback;

			AcquisitionManager sys = AcquisitionManager.Manager;
			sys.IlluminationSettingCollection.PropertyChanged += _HandleImport;
			sys.IlluminationSettingCollection.CollectionChanged += _HandleIlluminationSettingsChange;
			_DummyParameter = ValueParameter<bool>.Create(null, "dummy", string.Empty, string.Empty, false);

			foreach (IlluminationSetting illuminationSetting in sys.IlluminationSettingCollection)
			{
				_DummyParameter.AddDependencyOn(illuminationSetting.Name, _HandleIlluminationSettingNameChanged);
			}

			ZSeries.ZNestedWithinChannel.PropertyChanged += _HandleZNestedWithinChannelChanged;

			ChannelSeries.ZEnabledStateAccess.AddModifiableDependencyOn(ZSeries.EnableStateAccess);
			ChannelSeries.ZConnectedStateAccess.AddModifiableDependencyOn(sys.ZSeriesZMotor.ClientConnectedStateAccess);
			_ConnectStageSeriesToSetting();
			_HandleFocusStabilizerAccessChanged(ParameterFacet.Modifiable);
			_HandleFocusStabilizerSettingStateAccessChanged(ParameterFacet.Available);
		}

		public AcquisitionActionRunner AcquisitionActionRunner { get; private set; }

		private ValueParameter<bool> _DummyParameter { get; set; }

		public AcquisitionRunningState AcquisitionRunningState { get; private set; }

		public FrapPulseSettings FrapPulseSettings { get; private set; }

		/// <summary>
		/// During an import the collection-change handler is detached so the bulk changes do not
		/// fire it per item; the names are checked once when the import ends.
		/// </summary>
		private void _HandleImport(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "ImportStarted")
			{
				AcquisitionManager.Manager.IlluminationSettingCollection.CollectionChanged -= _HandleIlluminationSettingsChange;
			}
			else if (e.PropertyName == "ImportEnded")
			{
				AcquisitionManager.Manager.IlluminationSettingCollection.CollectionChanged += _HandleIlluminationSettingsChange;
				ChannelSeries.VerifyIlluminationSettingName();
			}
		}

		/// <summary>
		/// Only for FrapProtocol: high-speed mode forces the first time segment's interval to 0 and
		/// locks it, and timelapse mode unlocks it but keeps the current value.
		/// </summary>
		private void _HandleFrapModeChanged(object sender, ValuePropertyChangedEventArgs e)
		{
			if (GetType() == typeof(FrapProtocol))
			{
				var frapMode = (FrapMode) e.NewValue;
				switch (frapMode)
				{
					case FrapMode.Timelapse:
						TimeSeries.Segments[0].Interval.UiIsModifiable = true;
						break;
					default:
						TimeSeries.Segments[0].Interval.ForceSetValue(0);
						TimeSeries.Segments[0].Interval.UiIsModifiable = false;
						break;
				}
			}
		}

		private void _ConnectStageSeriesToSetting()
		{
			_DisconnectStageSeriesFromSetting();

			FocusStabilizerSetting setting = ProtocolFocusStabilizerSetting.FocusStabilizerSetting;

			if (StageSeries != null)
			{
				// Note ordering here, the autofocus should be the thing that prevents use of the Memorized setting in the stage series.
				StageSeries.FocusStabilizerStateAccess.AddDependencyOn(ProtocolFocusStabilizerSetting.IsAutofocusUsed, _HandleFocusStabilizerAccessChanged);
				StageSeries.FocusStabilizerStateAccess.AddDependencyOn(setting.FocusStabilizerStateAccess, _HandleFocusStabilizerAccessChanged);
				StageSeries.FocusStabilizerStateAccess.AddDependencyOn(setting.IsHardwareEnabled, _HandleIsFocusStabilizerHardwareEnabled);

				StageSeries.MemorizedPositionStateAccess.AddDependencyOn(setting.OneShotStateAccess, _HandleFocusStabilizerSettingStateAccessChanged);
				StageSeries.MemorizedPositionStateAccess.AddDependencyOn(setting.MemorizedPosition, _HandleFocusStabilizerSettingStateAccessChanged);
				// A little strange, the Stage Series also has a "MemorizedPositionStateAccess", but this determiens if the values are valid (see stage series for state access
				// in the stage series applied to the stagepositon items).
				StageSeries.MemorizedPositionStateAccess.AddModifiableDependencyOn(setting.MemorizedPosition);
			}
		}

		private void _DisconnectStageSeriesFromSetting()
		{
			if (StageSeries != null)
			{
				StageSeries.MemorizedPositionStateAccess.ClearAllDependencies();
				StageSeries.FocusStabilizerStateAccess.ClearAllDependencies();
			}
		}

		internal void SetAutoExposeRunner(IAutoExposeRunner autoExposeRunner)
		{
			AutoExposeRunner = autoExposeRunner;
		}

		/// <summary>
		/// Replaces the autofocus setting parameter, so only one autofocus setting is registered
		/// with the suite at a time; a null runner throws at AutofocusSetting.
		/// </summary>
		internal void SetAutofocusRunner(IAutofocusRunner autofocusRunner)
		{
			if (ProtocolAutofocusSetting != null)
			{
				RemoveParameter(ProtocolAutofocusSetting.ID);
			}
			AutofocusRunner = autofocusRunner;
			ProtocolAutofocusSetting = new ProtocolAutofocusSetting(AutofocusRunner.AutofocusSetting);
			AddParameter(ProtocolAutofocusSetting);
		}

		/// <summary>
		/// Stage-series dependencies are rebuilt afterwards because they refer to the setting
		/// instance that was just replaced.
		/// </summary>
		internal void SetFocusStabilizerRunner(IFocusStabilizerRunnerAcquisition focusStabilizerRunner)
		{
			if (ProtocolFocusStabilizerSetting != null)
			{
				RemoveParameter(ProtocolFocusStabilizerSetting.ID);
			}
			_focusStabilizerRunner = focusStabilizerRunner;
			ProtocolFocusStabilizerSetting = new ProtocolFocusStabilizerSetting(FocusStabilizerRunner.FocusStabilizerSetting);
			AddParameter(ProtocolFocusStabilizerSetting);
			// Needs to be done after the protocol is set up.
			_ConnectStageSeriesToSetting();
		}

		private void _HandleIsFocusStabilizerHardwareEnabled(Facets obj)
		{
			// Note that the focus stabilizer access has the "hardware" (wholly or partial) in it,
			// and also is a summary of the focus stabilizer online and connected states.
			// So the IsHardwareEnabeld also needs to be checked in order to update the accessiblity.
			FocusStabilizerSetting setting = ProtocolFocusStabilizerSetting.FocusStabilizerSetting;
			if (setting.FocusStabilizerStateAccess.GetIsAvailable() && setting.IsHardwareEnabled.GetIsAvailable())
			{
				StageSeries.FocusStabilizerStateAccess.SetIsAvailable(setting.IsHardwareEnabled.GetValue());
			}
		}

		private void _HandleIlluminationSettingNameChanged(Facets obj)
		{
			ChannelSeries.UpdateChannelNames();
		}

		/// <summary>
		/// Memorized positions are offered only when one-shot mode is unavailable and a memorized
		/// position exists.
		/// </summary>
		private void _HandleFocusStabilizerSettingStateAccessChanged(Facets facets)
		{
			if (facets == ParameterFacet.Available)
			{
				FocusStabilizerSetting setting = ProtocolFocusStabilizerSetting.FocusStabilizerSetting;

				if (setting.OneShotStateAccess.GetIsAvailable() == false && setting.MemorizedPosition.GetIsAvailable())
				{
					StageSeries.MemorizedPositionStateAccess.SetIsAvailable(true);
				}
				else
				{
					StageSeries.MemorizedPositionStateAccess.SetIsAvailable(false);
				}
			}
		}

		/// <summary>
		/// The stage series' stabilizer controls follow the stabilizer access, but only while
		/// autofocus by the stabilizer is enabled.
		/// </summary>
		private void _HandleFocusStabilizerAccessChanged(Facets facets)
		{
			if (facets == ParameterFacet.Modifiable || facets == ParameterFacet.Available)
			{
				FocusStabilizerSetting setting = ProtocolFocusStabilizerSetting.FocusStabilizerSetting;
				ValueParameter<bool> isAutofocusUsed = ProtocolFocusStabilizerSetting.IsAutofocusUsed;
				StateAccessParameter fsStateAccess = setting.FocusStabilizerStateAccess;

				StageSeries.FocusStabilizerStateAccess.SetIsAvailable(isAutofocusUsed.GetValue() && fsStateAccess.GetIsAvailable());
				StageSeries.FocusStabilizerStateAccess.SetIsModifiable(isAutofocusUsed.GetValue() && fsStateAccess.GetIsModifiable());
			}
		}

		private void _HandleProtocolRunnerJobComplete(object sender, RunWorkerCompletedEventArgs e)
		{
			ProtocolActionsSetting.PerformActions(_locationReadyForSnap, AcquisitionActionTriggerStep.OnProtocolEnd);
			if (e.Error != null)
			{
				s_notificationHelper.Error((int) AcquisitionProtocolErrorCode.ProtocolError, e.Error.ToString());
			}
			_acquisitionCompleteCallback(_acquisitionID, _CancelIsPending());
		}

		public void SetCameraChanged()
		{
			ChannelSeries.SetCameraChanged();
		}

		public ChannelSettings ActiveChannel
		{
			get { return ChannelSeries.ChannelSettingsCollection.SelectedParameter; }
		}

		public IAutofocusRunner AutofocusRunner { get; private set; }

		/// <summary>
		/// Returns null if the runner does not also implement IFocusStabilizerRunner, even when one
		/// was supplied.
		/// </summary>
		public IFocusStabilizerRunner FocusStabilizerRunner
		{
			get { return _focusStabilizerRunner as IFocusStabilizerRunner; }
		}

		public IAutoExposeRunner AutoExposeRunner { get; private set; }

		public ChannelSeries ChannelSeries { get; private set; }

		public TimeSeries TimeSeries { get; private set; }

		public ZSeries ZSeries { get; private set; }

		public StageSeries StageSeries { get; private set; }

		public ProtocolActionsSetting ProtocolActionsSetting { get; private set; }

		public ProtocolAutofocusSetting ProtocolAutofocusSetting { get; private set; }

		public ProtocolFocusStabilizerSetting ProtocolFocusStabilizerSetting { get; private set; }

		public ValueParameter<bool> IsDisplayUpdateDisabled { get; private set; }
		public FixedEnumParameter<FrapMode> FrapAcquisitionMode { get; private set; }
		public ValueParameter<int> FrapPulseTimePoint { get; private set; }

		public virtual void PrepareForAcquire()
		{
		}

		public abstract string ProtocolFileExtension { get; }

		public string ProtocolFileFilter
		{
			get
			{
				return string.Format(CultureInfo.CurrentCulture, ProtocolFileFilterName, ProtocolFileExtension);
			}
		}

		protected abstract string ProtocolFileFilterName { get; }

		public ValueParameter<double> SecondsUntilNextAcquisition { get; private set; }

		/// <remarks>If there are inner with 0 or -1, then the number is not counted.</remarks>
		public int NumberOfImagesToBeAcquired
		{
			get
			{
				ProtocolSeriesBase seriesObject = TimeSeries;
				int result = 1;
				while (seriesObject != null)
				{
					int seriesRepetitions = 0;
					if (seriesObject.IsSeriesUsed.GetValue() && seriesObject.IsSeriesUsed.GetIsAvailable())
					{
						seriesRepetitions = seriesObject.NumberOfSteps.GetValue();
					}
					if (seriesRepetitions > 0)
					{
						result *= seriesRepetitions;
					}
					seriesObject = seriesObject.InnerSeries;
				}
				return result;
			}
		}

		private void _UpdateSecondsUntilNextAcquisition(double value)
		{
			// Rounds to one decimal, so the UI dispatch is posted only when the tenths value
			// changes rather than on every millisecond poll; for example 4.96 and 4.951 both
			// become 5.0 and post once.
			double newValue = Math.Round(value, 1);
			if (newValue != SecondsUntilNextAcquisition.GetValue())
			{
				AppContext.BeginInvoke(new Action(() => SecondsUntilNextAcquisition.SetValue(newValue)));
			}
		}

		/// <summary>
		/// Same product as NumberOfImagesToBeAcquired, except that the time series counts as 1,
		/// giving the images in one time step; for example 3 positions times 2 channels times 5
		/// planes gives 30.
		/// </summary>
		private int _NumberOfImagesPerTimeStep
		{
			get
			{
				ProtocolSeriesBase seriesObject = TimeSeries;
				int result = 1;
				while (seriesObject != null)
				{
					int seriesRepetitions = 0;
					if (seriesObject.IsSeriesUsed.GetValue() && seriesObject.IsSeriesUsed.GetIsAvailable())
					{
						seriesRepetitions = seriesObject.NumberOfSteps.GetValue();
						if (seriesObject is TimeSeries)
						{
							seriesRepetitions = 1;
						}
					}
					if (seriesRepetitions > 0)
					{
						result *= seriesRepetitions;
					}
					seriesObject = seriesObject.InnerSeries;
				}
				return result;
			}
		}

		public IProtocolQueue ProtocolQueue { get; private set; }

		private bool _CancelIsPending()
		{
			return (_acquisitionStatusMonitor.PendingRequest == ProtocolControlRequest.Cancel);
		}

		private void _UpdateStagePositionsFromAutofocus()
		{
			if (
				(StageSeries.IsSeriesUsed.GetValue() && ProtocolAutofocusSetting.IsAutofocusUsed.GetValue() &&
				 ProtocolAutofocusSetting.IsAutofocusUsed.GetIsAvailable()) ||
				(ProtocolFocusStabilizerSetting.IsAutofocusUsed.GetValue() && ProtocolFocusStabilizerSetting.IsAutofocusUsed.GetIsAvailable()))
			{
				foreach (StagePosition stagePosition in StageSeries.StagePositions)
				{
					AppContext.BeginInvoke(new Action(stagePosition.PopFromRunTimeValues));
				}
			}
		}

		/// <summary>
		/// Keeps a name dependency on each illumination setting so that renames update the channel
		/// names; a Reset drops all of these dependencies and adds none back.
		/// </summary>
		private void _HandleIlluminationSettingsChange(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Reset:
					_DummyParameter.ClearAllDependencies();
					break;
				case NotifyCollectionChangedAction.Add:
				case NotifyCollectionChangedAction.Remove:
				case NotifyCollectionChangedAction.Replace:
					if (e.NewItems != null)
					{
						foreach (IlluminationSetting illuminationSetting in e.NewItems)
						{
							_DummyParameter.AddDependencyOn(illuminationSetting.Name, _HandleIlluminationSettingNameChanged);
						}
					}
					if (e.OldItems != null)
					{
						foreach (IlluminationSetting illuminationSetting in e.OldItems)
						{
							_DummyParameter.RemoveDependencyOn(illuminationSetting.Name);
						}
					}
					break;
			}

			// ChannelSeries is null only when the illumination settings are 'imported' from startup
			// file.
			if (ChannelSeries != null)
			{
				ChannelSeries.VerifyIlluminationSettingName();
			}
		}

		/// <summary>
		/// Ignored while a run is still busy; a second start request during an acquisition is
		/// dropped silently.
		/// </summary>
		public void BeginAcquire(int acquisitionId)
		{
			ChannelSeries.ChannelSettingsCollection.SelectParameter(null);
			AcquisitionActionRunner.NumberOfTimeSteps = TimeSeries.NumberOfSteps.GetValue();
			if (!_protocolJob.IsBusy)
			{
				_protocolJob.BeginJob(_HandleProtocolRunnerJob, _HandleProtocolRunnerJobComplete, acquisitionId);
			}
		}

		public void RefreshCameraConnection()
		{
			if (_isProtocolActive)
			{
				ChannelSeries.RefreshCameraConnection();
				ChannelSeries.SelectActiveChannelApplyCameraParametersWithoutMovingDevice();
				ChannelSeries.ConnectCameraParameters();
			}
		}

		public void MakeProtocolInactive()
		{
			ChannelSeries.DisconnectCameraParameters();
			_isProtocolActive = false;
		}

		public void MakeProtocolActive()
		{
			_isProtocolActive = true;
			RefreshCameraConnection();
		}

		protected void ConfigureParameters(bool isFrequencyParameterPermitted)
		{
			_UpdateParameterState(ProtocolFocusStabilizerSetting.AutofocusRate, isFrequencyParameterPermitted);
			_UpdateParameterState(ProtocolFocusStabilizerSetting.AutofocusFrequency, isFrequencyParameterPermitted);
			_UpdateParameterState(ProtocolAutofocusSetting.AutofocusFrequency, isFrequencyParameterPermitted);
			_UpdateParameterState(ProtocolAutofocusSetting.AutofocusRate, isFrequencyParameterPermitted);
			_UpdateParameterState(IsDisplayUpdateDisabled, isFrequencyParameterPermitted);
			foreach (ChannelSettings channelSettings in ChannelSeries.ChannelSettingsCollection)
			{
				_UpdateParameterState(channelSettings.AutoExposeFrequency, isFrequencyParameterPermitted);
				_UpdateParameterState(channelSettings.AutoExposeRate, isFrequencyParameterPermitted);
				_UpdateParameterState(channelSettings.CenterOnly, isFrequencyParameterPermitted);
				_UpdateParameterState(channelSettings.AcquisitionFrequency, isFrequencyParameterPermitted);
				_UpdateParameterState(channelSettings.AcquisitionRate, isFrequencyParameterPermitted);
			}
		}

		private static void _UpdateParameterState(ParameterBase parameter, bool isModifiable)
		{
			parameter.SetIsAvailable(isModifiable);
			parameter.SetIsModifiable(isModifiable);
			parameter.SetIsVisible(isModifiable);
		}

		[SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
		public static bool ValidatePulseRegions(FrapCameraInfo frapCameraInfo, IList<Collection<Point>> polygonPoints, IList<Collection<Point>> polylinePoints)
		{
			bool isValid = false;
			if ((frapCameraInfo != null && polygonPoints != null && polygonPoints.Count > 0) || (polylinePoints != null && polylinePoints.Count > 0) )
			{
				isValid = true;
			}
			if (!isValid)
			{
				throw new AcquisitionFailureException(UserStrings.NoValidRegionForPulseErrorMessage, AcquisitionExceptionId.FrapNoRegions);
			}
			return true;
		}

		private void _HandleProtocolRunnerJob(object sender, DoWorkEventArgs e)
		{
			ProtocolQueue.PlaneLocation.Initialize(0, 0, 0, 0);
			_locationReadyForSnap.Initialize(0, 0, 0, 0);
			_imageFocusShift = 0.0;

			// do not throw exception in a background thread.
			_saveImagesManager.NotifyOnDelay = true;
			_saveImagesManager.NotifyOnTimeout = true;

			AcquisitionRunningState.ClearAllStatus();

			ProtocolActionsSetting.PerformActions(ProtocolQueue.PlaneLocation, AcquisitionActionTriggerStep.OnProtocolStart);

			AcquisitionManager.Manager.SetPollingAllowable(false);
			TimeSeries protocolTimeSeries = TimeSeries;

			try
			{
				_acquisitionID = (int) e.Argument;
				_metadataDeviceParameters = AcquisitionSnap.GetMetadataDeviceParameters();

				if (ProtocolAutofocusSetting.IsAutofocusUsed.GetValue() && ProtocolAutofocusSetting.IsAutofocusUsed.GetIsAvailable())
				{
					_imageAutofocusCenter = (double) AcquisitionManager.Manager.AutofocusZMotor.Value;
				}

				// Read once per run, so a mode change during the acquisition does not take effect
				// until the next run.
				_isOneShotLaserStabilizerAvailable = FocusStabilizerRunner.FocusStabilizerSetting.OneShotStateAccess.GetIsAvailable();

				// we need to turn off the focus stabilizer if it is running, or it messes some things up.
				// we need to check the setting since we are testing if the runner was running before the acquisition by the parameter of the setting,
				// and only the setting is set up as an actual acquisition setting.
				if (FocusStabilizerRunner.FocusStabilizerSetting.ContinuousStateAccess.GetIsAvailable() &&
					ProtocolFocusStabilizerSetting.FocusStabilizerSetting.FocusStabilizerStateAccess.GetIsAvailable() &&
					ProtocolFocusStabilizerSetting.IsAutofocusUsed.GetValue() &&
					FocusStabilizerRunner.ContinuousIsOn.GetValue())
				{
					_focusStabilizerRunner.DoEnableContinuous(null, false);
				}

				// The time series starts at its first position; the loop below advances until it
				// reaches a plane where something has to be pushed to hardware. If it runs off the
				// end, nothing is acquired at all and the acquisition is completed at once.
				protocolTimeSeries.MoveToInitialPosition();
				// this handles the case where an action is run initially with the protocol.
				while (!_IfPushToHardwareQueueActionOccurAtPlaneLocation(ProtocolQueue.PlaneLocation))
				{
					if (protocolTimeSeries.MoveToNextPosition())
					{
						// Reached the end of the sequence because nothing is to be done at this point.
						((IProtocolSeriesInternal) TimeSeries).AcquisitionComplete();
						return;
					}
				}
				if (TimeSeries.IsSeriesUsed.GetValue())
				{
					ProtocolActionsSetting.PerformActions(ProtocolQueue.PlaneLocation, AcquisitionActionTriggerStep.BeforePushToHardwareQueue);
				}
				// The first plane's peripherals and camera settings are pushed before the main
				// loop, so the loop always snaps _locationReadyForSnap while the queue already
				// holds the next plane.
				ProtocolQueue.PushPeripheralItemsToHardwareQueue(ProtocolActionsSetting, AcquisitionRunningState);
				AcquisitionRunningState.ClearAllStatus();

				ProtocolQueue.PushCameraSettingsToHardwareQueue();
				_protocolTimeStepStopwatch.Reset();
				_protocolTimeStepStopwatch.Start();
				s_log.LogAtLevel(LogLevel.Debug, "Timing: Acquisition start time {0}", DateTime.Now);
				_locationReadyForSnap.CopyValuesFrom(ProtocolQueue.PlaneLocation);

				// MoveToNextPosition returns true once the sequence is exhausted, so this loop
				// ends on completion or on cancel; each pass handles freeze and save-queue
				// backpressure before it looks at the new plane.
				while (!_CancelIsPending() && (!protocolTimeSeries.MoveToNextPosition()))
				{
					_CheckForAndHandleFreeze();
					_WaitForSaveQueueToEmpty();
					if (_CancelIsPending())
					{
						break;
					}
					if (_IfPushToHardwareQueueActionOccurAtPlaneLocation(ProtocolQueue.PlaneLocation))
					{
						s_log.LogAtLevel(LogLevel.Debug, "Timing: Snapping plane - {0}, moving devices to - {1}", _locationReadyForSnap, ProtocolQueue.PlaneLocation);
						_RunAutoActionSynchronous();
						// A plane may need hardware set up only for autofocus or auto-expose
						// without being snapped; then its peripherals are pushed and it becomes
						// the ready location without taking an image.
						if (_IfSnapActionOccurAtPlaneLocation(_locationReadyForSnap))
						{
							_ProtocolSnap();
						}
						else
						{
							ProtocolQueue.PushPeripheralItemsToHardwareQueue(ProtocolActionsSetting, AcquisitionRunningState);
							_locationReadyForSnap.CopyValuesFrom(ProtocolQueue.PlaneLocation);
						}
						AcquisitionRunningState.ClearAllStatus();
					}
				}

				if (_CancelIsPending())
				{
					_saveImagesManager.RequestCancel();
					_CleanupDevicesAfterCancel();
					ProtocolActionsSetting.PerformActions(ProtocolQueue.PlaneLocation, AcquisitionActionTriggerStep.OnCancel);
					ChannelSeries.ChannelSettingsCollection.SelectParameter(0);
				}
				else
				{
					// The last ready plane is still unsnapped when the loop ends; the location is
					// set to -1 so that _ProtocolSnap treats it as a time transition with no
					// further plane, and nothing more is queued after it.
					_RunAutoActionSynchronous();
					ProtocolQueue.Clear();
					ProtocolQueue.PlaneLocation.Initialize(-1, -1, -1, -1);
					_ProtocolSnap();
					_protocolJob.ReportAlive();
					_RestoreInitialZPosition();
					ChannelSeries.ChannelSettingsCollection.SelectParameter(0);
				}

				// Blocks until the device queue is idle and no images are still queued for saving,
				// so the completion callback fires only after all data has been handed off.
				while (_ThereIsPendingProtocolWork())
				{
					_protocolJob.ReportAlive();
					Thread.Sleep(_saveImagesSleepTimeMs);
				}
				_protocolJob.ReportAlive();
			}
			catch (AcquisitionFailureException failure)
			{
				ExceptionReporter.Reporter.HandleException(failure, ExceptionStatus.Program);
				throw new AcquisitionFailureException("Protocol acquisition failed", failure);
			}
			finally
			{
				((IProtocolSeriesInternal) TimeSeries).AcquisitionComplete();
				AcquisitionManager.Manager.SetPollingAllowable(true);

				// always post the Z values after 'doing' both standard auto focus and memorized focus.
				Action postUpdateStages = _UpdateStagePositionsFromAutofocus;
				AppContext.BeginInvoke(postUpdateStages);
			}
		}

		/// <summary>
		/// Waits for all queued peripheral moves so that autofocus measures with the stage and
		/// devices already at the ready plane; the stabilizer has to run before image autofocus
		/// because it sets _imageAutofocusCenter and _imageFocusShift, which image autofocus uses.
		/// </summary>
		private void _RunAutoActionSynchronous()
		{
			// guarantee that nothing should run that affects the notion of "upstream" vs "downstream" that the 
			// autofocus dependds upon.
			DeviceQueueManager.PushWaitForAllPeripheralOperations();
			DeviceQueueManager.WaitForQueueIdle(_deviceQueueTimeoutMs);

			// patch this in here because we really should have a dedicated concept to update the current pos for the stage
			// or z motor peripherals.
			if (StageSeries.IsSeriesUsed.GetValue())
			{
				// With a stage series, the autofocus start point comes from the stored Z of the
				// position about to be snapped, not from the motor's last value.
				double autofocusStagePositionZ, iamgeAutofocusOffset;
				StageSeries.StagePositions[_locationReadyForSnap.StageStep].GetZPositionFromAutofocus(out autofocusStagePositionZ, out iamgeAutofocusOffset);
				_imageAutofocusCenter = StageSeries.GetAutofocusCenter(autofocusStagePositionZ, iamgeAutofocusOffset);
			}

			// At this point all required upstream synchronous hardware
			// devices are at their correct position 
			// Order is important here, we need autofocus stabilizer to complete and run the image autofocus
			_AcquisitionFocusStabilizer();
			_AcquisitionAutoExpose();
			_AcquisitionImageAutofocus();
		}

		private bool _ThereIsPendingProtocolWork()
		{
			// If not true, we have a problem in the protocol somewhere, b/c the queue shouldn't be running.  
			// if it is either, image saving is way behind, or the queue is paused, or there is a bug in the queue.
			// OR, the save image queue somehow has images without a new save queued or events queued for it.  Assume it hit a dead-end.
			bool result = DeviceQueueManager.WaitForQueueIdle(0) == false || _saveImagesManager.AreImagesQueued();
			return result;
		}

		private bool _ThereIsPendingProtocolWorkExceptSavingImages()
		{
			bool result = DeviceQueueManager.WaitForQueueIdle(0) == false || _saveImagesManager.AreImagesWaitingForTransfer();
			return result;
		}

		/// <summary>
		/// Returns at once unless a freeze was requested; otherwise it heartbeats every 50 ms until
		/// the freeze ends or another request such as cancel or pause arrives, and always thaws on
		/// exit.
		/// </summary>
		private void _CheckForAndHandleFreeze()
		{
			// Check if user requested to freeze the protocol
			if (_acquisitionStatusMonitor.SetProtocolStatusToFreeze() == false)
			{
				return;
			}
			try
			{
				while (_acquisitionStatusMonitor.IsProtocolFrozen && _acquisitionStatusMonitor.PendingRequest == ProtocolControlRequest.None)
				{
					_protocolJob.ReportAlive(); // while frozen we heart beat
					Thread.Sleep(_pauseActivityCheckIntervalMs);
				}
			}
			finally
			{
				_acquisitionStatusMonitor.Thaw();
			}
		}
		

		/// <summary>
		/// Drains hardware work first, but not image saving, then idles in the paused state; on
		/// resume it moves the series back to the paused plane, restores the saved camera ROI and
		/// waits for the devices. ProtocolPauseComplete is always signalled, even if cancel arrives
		/// during the pause.
		/// </summary>
		private void _HandlePause()
		{
			try
			{
				while (_ThereIsPendingProtocolWorkExceptSavingImages())
				{
					// keep logging alive while waiting for acquisitions to finish
					_protocolJob.ReportAlive();
					Thread.Sleep(_saveImagesSleepTimeMs);
				}
				PlaneLocation pausedLocation = new PlaneLocation(0, 0, 0, 0);
				pausedLocation.CopyValuesFrom(ProtocolQueue.PlaneLocation);
				// The ROI is captured before pausing because the user may change it while paused;
				// a null ROI is treated as a failure because it could not be restored.
				Rectangle priorRoi = AcquisitionManager.Manager.CameraRoi;
				if (priorRoi == null)
				{
					throw new AcquisitionFailureException("Camera region is null");
				}
				ProtocolActionsSetting.PerformActions(pausedLocation, AcquisitionActionTriggerStep.OnPause);
				// by the time we're here, the snap queue has probably run a number of snaps, so we're probably long past "locationReadyForSnap"
				// hence we just re-issue what we need to be at the _next_ available set-up guy.

				AcquisitionManager.Manager.SetPollingAllowable(true);

				_acquisitionStatusMonitor.SetProtocolStatusToPaused();

				ChannelSeries.ChannelSettingsCollection.SelectParameter(0);

				// Wait for to request to become other than Pause
				while (true)
				{
					_protocolJob.ReportAlive();
					if (_acquisitionStatusMonitor.PendingRequest != ProtocolControlRequest.None)
					{
						break;
					}

					Thread.Sleep(_pauseActivityCheckIntervalMs);
				}

				// check if Cancel (could have been requested while we were Paused).
				if (_acquisitionStatusMonitor.PendingRequest != ProtocolControlRequest.Cancel)
				{
					AcquisitionActionRunner.NumberOfTimeSteps = TimeSeries.NumberOfSteps.GetValue();
					ProtocolActionsSetting.PerformActions(pausedLocation, AcquisitionActionTriggerStep.OnResume);

					AcquisitionManager.Manager.SetPollingAllowable(false);

					// Moves through the series interface rather than ProtocolQueue, so series
					// rebuilt while paused are taken into account.
					IProtocolSeriesInternal protocolTimeSeriesInternal = TimeSeries;

					ProtocolActionsSetting.PerformActions(pausedLocation, AcquisitionActionTriggerStep.BeforePushToHardwareQueue);

					// can't use ProtocolQueue in here, because it doesn't know about new protocols we create on the fly.

					protocolTimeSeriesInternal.MoveToPosition(pausedLocation);

					AcquisitionManager.Manager.SetRoi(priorRoi.X, priorRoi.Y, priorRoi.Width, priorRoi.Height);

					AcquisitionManager.Manager.WaitForDeviceMovementsCompletion(_deviceQueueTimeoutMs);
				}
			}
			finally
			{
				_acquisitionStatusMonitor.ProtocolPauseComplete();
			}
		}

		/// <summary>
		/// A pause request is honoured only at a time or stage-position boundary, never in the
		/// middle of a Z stack or a channel set.
		/// </summary>
		private bool _DoesPauseOccurNow()
		{
			return _acquisitionStatusMonitor.PendingRequest == ProtocolControlRequest.Pause && (_AtTimePointTransition() || _AtStagePointTransition());
		}

		private bool _AtTimePointTransition()
		{
			return !(_locationReadyForSnap.TimeStep == ProtocolQueue.PlaneLocation.TimeStep);
		}

		private bool _AtStagePointTransition()
		{
			return !(_locationReadyForSnap.StageStep == ProtocolQueue.PlaneLocation.StageStep);
		}

		private void _RestoreInitialZPosition()
		{
			if (AcquisitionManager.Manager.ZSeriesZMotor.IsConnected)
			{
				if (ZSeries.IsSeriesUsed.GetValue())
				{
					AcquisitionClientParameter zPosition = AcquisitionManager.Manager.ZSeriesZMotor.ClientParameter;
					// need to check for modifiable as it's possible we disabled the z motor, and that
					// don't want to overwrite that or cause the protoocl to throw.
					if (zPosition.UiIsModifiable)
					{
						zPosition.Value = ProtocolQueue.CenterZ;
					}
				}
			}
		}

		/// <summary>
		/// Focus actions run only on the first channel step of a plane, and only when the
		/// time-frequency rule matches.
		/// </summary>
		private bool _IsFocusActionOccurredAtTimeStep(PlaneLocation planeLocation, TimeFrequency frequency, int rate)
		{
			return (AcquisitionActionRunner.IsActionAtTimeStep(planeLocation, frequency, 0, rate) && planeLocation.ChannelStep == 0);
		}

		/// <summary>
		/// Decides whether hardware must be set up for a plane. Normally only the Z center plane
		/// counts when CenterOnly is set; if autofocus, auto-expose or the stabilizer is due at
		/// this time step, every Z plane counts instead, so their frames are captured.
		/// </summary>
		private bool _IfPushToHardwareQueueActionOccurAtPlaneLocation(PlaneLocation planeLocation)
		{
			ChannelSettings channelSettings = ChannelSeries.ChannelSettingsCollection[planeLocation.ChannelStep];
			ZFrequency zFrequency = ZFrequency.NoZAction;
			if (ZSeries.EnableStateAccess.GetIsModifiable() && channelSettings.CenterOnly.GetValue())
			{
				zFrequency = ZFrequency.AtCorrectedZCenter;
			}
			bool focusActionOccurredAtTimeStepFromStabilizer = _IsFocusActionOccurredAtTimeStep(
				planeLocation,
				(TimeFrequency) ProtocolFocusStabilizerSetting.AutofocusFrequency.GetValue(),
				ProtocolFocusStabilizerSetting.AutofocusRate.GetValue());
			bool capturingFrameForFocusStabilizer = ProtocolFocusStabilizerSetting.IsAutofocusUsed.GetValue() && ProtocolFocusStabilizerSetting.IsAutofocusUsed.GetIsAvailable();
			bool focusActionOccurredAtTimeStepFromAutofocus = _IsFocusActionOccurredAtTimeStep(
				planeLocation,
				(TimeFrequency) ProtocolAutofocusSetting.AutofocusFrequency.GetValue(),
				ProtocolAutofocusSetting.AutofocusRate.GetValue());
			bool capturingFrameForAutofocus = ProtocolAutofocusSetting.IsAutofocusUsed.GetValue() && ProtocolAutofocusSetting.IsAutofocusUsed.GetIsAvailable();
			bool autoExposeActionOccurredAtTimeStep = AcquisitionActionRunner.IsActionAtTimeStep(
				planeLocation,
				(TimeFrequency) channelSettings.AutoExposeFrequency.GetValue(),
				0,
				channelSettings.AutoExposeRate.GetValue());
			
			if ((capturingFrameForAutofocus && focusActionOccurredAtTimeStepFromAutofocus) ||
				(channelSettings.IsAutoExposeUsed.GetValue() && autoExposeActionOccurredAtTimeStep) ||
				(focusActionOccurredAtTimeStepFromStabilizer && capturingFrameForFocusStabilizer))
			{
				if (ZSeries.EnableStateAccess.GetIsModifiable() && ZSeries.IsSeriesUsed.GetValue() && channelSettings.CenterOnly.GetValue())
				{
					zFrequency = ZFrequency.AllPlanes;
				}
			}
			bool result = AcquisitionActionRunner.DoesActionOccurNow(
				planeLocation,
				(TimeFrequency) channelSettings.AcquisitionFrequency.GetValue(),
				0,
				channelSettings.AcquisitionRate.GetValue(),
				zFrequency,
				planeLocation.ZStep,
				ChannelFrequency.Always,
				planeLocation.ChannelStep);
			return result;
		}

		/// <summary>
		/// Uses the ready plane's channel step for the channel check, unlike the push test, which
		/// uses the channel step of the plane it is given.
		/// </summary>
		private bool _IfSnapActionOccurAtPlaneLocation(PlaneLocation planeLocation)
		{
			ChannelSettings channelSettings = ChannelSeries.ChannelSettingsCollection[planeLocation.ChannelStep];
			ZFrequency zFrequency = ZFrequency.NoZAction;
			if (ZSeries.EnableStateAccess.GetIsModifiable() && channelSettings.CenterOnly.GetValue())
			{
				zFrequency = ZFrequency.AtCorrectedZCenter;
			}
			
			bool result = AcquisitionActionRunner.DoesActionOccurNow(
				planeLocation,
				(TimeFrequency) channelSettings.AcquisitionFrequency.GetValue(),
				0,
				channelSettings.AcquisitionRate.GetValue(),
				zFrequency,
				planeLocation.ZStep,
				ChannelFrequency.Always,
				_locationReadyForSnap.ChannelStep);
			return result;
		}

		private static void _CleanupDevicesAfterCancel()
		{
			DeviceQueueManager.SuspendDeviceQueue();
			AcquisitionManager acquisitionManager = AcquisitionManager.Manager;
			foreach (IlluminationSetting illuminationSetting in acquisitionManager.IlluminationSettingCollection)
			{
				illuminationSetting.CloseAllActiveShutters();
			}
			DeviceQueueManager.ResumeDeviceQueue();
			DeviceQueueManager.WaitForQueueIdle(_deviceQueueTimeoutMs);
		}

		/// <summary>
		/// Step indices are added only while a protocol is running; a plain snap gets only the
		/// basic metadata.
		/// </summary>
		private Dictionary<string, object> _GetMetadataForSnap()
		{
			Dictionary<string, object> result = AcquisitionSnap.CreateSnapMetadata();
			if (_acquisitionStatusMonitor.IsProtocolActive)
			{
				result.Add("ZStep", _locationReadyForSnap.ZStep);
				result.Add("TStep", _locationReadyForSnap.TimeStep);
				result.Add("ChannelStep", _locationReadyForSnap.ChannelStep);
				result.Add("StagePositionStep", _locationReadyForSnap.StageStep);
			}
			return result;
		}

		private void _WaitForSaveQueueToEmpty()
		{
			// We don't want to check this for each plane; that would cost too much time.
			// Just wait until the save queue has room for the number (and size) of images
			// that would be saved in a full time step.
			if (_AtTimePointTransition())
			{
				// Called only at time-step boundaries, so the save queue is checked once per time
				// point for room for a whole time step of images rather than once per plane.
				_saveImagesManager.WaitForSpaceInSaveQueueByTimeStepSize(_NumberOfImagesPerTimeStep);
			}
		}

		private void _DoEndOfLoopAction(AcquisitionActionTriggerStep acquisitionStep, PlaneLocation location, ref bool isWaitForTransferPushed, Dictionary<string, object> metadata)
		{
			if (ProtocolActionsSetting.AreAnyActionsTriggeredAt(location, acquisitionStep))
			{
				if (!isWaitForTransferPushed)
				{
					_PushWaitForTransferDone(metadata);
					isWaitForTransferPushed = true;
				}
				ProtocolActionsSetting.PerformActions(location, acquisitionStep);
			}
		}

		private void _PushWaitForTransferDone(Dictionary<string, object> metadata)
		{
			AcquiredPlaneReadyEventArgs protocolAcquiredPlaneReadyEventArgs = _GetProtocolAcquiredPlaneReadyEventArgs();
			DeviceQueueManager.PushWaitForTransferDone(
				id => _saveImagesManager.QueueSaveImageData(id, protocolAcquiredPlaneReadyEventArgs),
				metadata,
				delegate(DeviceQueueCallbackArgs a)
				{
					if (a.Message == DeviceQueueMessage.EndTransfer)
					{
						_saveImagesManager.QueueSaveIncomingImage(a);
					}
				});
		}

		/// <summary>
		///   <para>This method Snaps and pushes pixel data onto the save queue.</para>
		///   <para>It keeps the locationReadyForSnap member updated.</para>
		///   <para>It should be called only when a regular snap is to be done.</para>
		///   <para>This method gets called once per newly-interesting plane.</para>
		/// </summary>
		private void _ProtocolSnap()

		{
			s_log.LogAtLevel(LogLevel.Debug, "Timing: {0}: ProtocolSnap called ", _protocolId);
			try
			{
				ProtocolActionsSetting.PerformActions(_locationReadyForSnap, AcquisitionActionTriggerStep.OnProtocolOneStepBegin);

				PerformPulse(_locationReadyForSnap);

				Dictionary<string, object> metadata = _GetMetadataForSnap();
				AcquisitionSnap.ExposeForSnap(metadata, _metadataDeviceParameters);
				if (_CancelIsPending())
				{
					return;
				}

				bool isWaitForTransferPushed = false;
				_DoEndOfLoopAction(AcquisitionActionTriggerStep.OnProtocolTriggerTime, _locationReadyForSnap, ref isWaitForTransferPushed, metadata);

				// A negative Z step means the plane has no Z, such as the -1 final marker, so Z
				// end actions are skipped.
				if (AcquisitionRunningState.IsAtEndOfZ && _locationReadyForSnap.ZStep >= 0)
				{
					_DoEndOfLoopAction(AcquisitionActionTriggerStep.OnProtocolTriggerZ, _locationReadyForSnap, ref isWaitForTransferPushed, metadata);
				}

				if (AcquisitionRunningState.IsAtEndOfStagePosition)
				{
					_DoEndOfLoopAction(AcquisitionActionTriggerStep.OnProtocolTriggerStagePosition, _locationReadyForSnap, ref isWaitForTransferPushed, metadata);
				}

				if (_AtTimePointTransition() && TimeSeries.IsSeriesUsed.GetValue())
				{
					_DoEndOfLoopAction(AcquisitionActionTriggerStep.AfterProtocolTimeStep, _locationReadyForSnap, ref isWaitForTransferPushed, metadata);
				}

				TimeSpan wait = _GetTimeSpanForNextProtocolSnap();
				// True only at a time-step transition whose interval has not yet elapsed since the
				// stopwatch was last restarted; within a time step the wait is TimeSpan.MinValue
				// and this is always false.
				bool needToWaitForProtocolStep = wait > _protocolTimeStepStopwatch.Elapsed;
				var doesPauseOccurNow = _DoesPauseOccurNow();
				
				// Without a wait or pause, the next peripherals and camera settings are pushed
				// immediately so the hardware queue stays busy, and the stopwatch restarts only
				// when crossing into a new time step.
				if (!needToWaitForProtocolStep && !doesPauseOccurNow)
				{
					// Do these only if we are not going to idle. If we idle, then there are diff Actions than below.
					if (_AtTimePointTransition() && ProtocolQueue.PlaneLocation.TimeStep != -1 && TimeSeries.IsSeriesUsed.GetValue())
					{
						_DoEndOfLoopAction(AcquisitionActionTriggerStep.BeforePushToHardwareQueue, ProtocolQueue.PlaneLocation, ref isWaitForTransferPushed, metadata);
					}
					ProtocolQueue.PushPeripheralItemsToHardwareQueue(ProtocolActionsSetting, AcquisitionRunningState);
					if (_AtTimePointTransition())
					{
						// assume this is so short it can be ignored when compared to "0.0"
						_protocolTimeStepStopwatch.Reset();
						_protocolTimeStepStopwatch.Start();
					}
				}

				if (needToWaitForProtocolStep && !doesPauseOccurNow)
				{
					s_log.LogAtLevel(LogLevel.Debug, "Timing: Protocol: need to wait: time for next Snap: {0}", DateTime.Now + wait);
				}

				// The transfer-done wait is pushed at most once per snap; an end-of-loop action
				// above may already have pushed it, and pushing it twice would queue the same
				// image for saving twice.
				if (!isWaitForTransferPushed)
				{
					_PushWaitForTransferDone(metadata);
				}

				if (!needToWaitForProtocolStep && !doesPauseOccurNow)
				{
					ProtocolQueue.PushCameraSettingsToHardwareQueue(); // single snap or no delay - immediate further action
				}
				else
				{
					if (doesPauseOccurNow)
					{
						_HandlePause();
					}
					else
					{
						s_log.LogAtLevel(LogLevel.Debug, "Timing: Waiting for time to expire for next point [wait is {0}]", (wait - _protocolTimeStepStopwatch.Elapsed));
					}
					try
					{
						// Polls every millisecond until the interval has passed, keeping the job
						// alive, refreshing the countdown and still honouring freeze, pause and
						// cancel during the wait.
						while (_protocolTimeStepStopwatch.Elapsed < wait)
						{
							_protocolJob.ReportAlive();
							TimeSpan deltaBeforeNextAcquisition = wait - _protocolTimeStepStopwatch.Elapsed;
							_UpdateSecondsUntilNextAcquisition(deltaBeforeNextAcquisition.TotalSeconds);
							Thread.Sleep(_protocolPollingIntervalMs);
							_CheckForAndHandleFreeze();
							bool stillNeedToPause = _DoesPauseOccurNow();
							if (stillNeedToPause)
							{
								_HandlePause();
							}
							if (_CancelIsPending())
							{
								// Returning here skips updating _locationReadyForSnap and pushing
								// further hardware work, so the outer loop sees the cancel and
								// runs the cancel cleanup.
								return; // cancel was pending, so let's not enqueue any more stuff, just cancel it all.
							}
						}
					}
					finally
					{
						// Resets the displayed countdown to zero on every exit from the wait,
						// including the cancel return and exceptions.
						_UpdateSecondsUntilNextAcquisition(0.0);
					}
					_protocolJob.ReportAlive();
					s_log.LogAtLevel(LogLevel.Debug, "Timing: Waiting done");

					// WARNING: that this is two "copies" of the same thing for a reason: it applies the actions sequentially performed by the command
					// queue and by the hardware queue.   If you need time to have elapsed before issuing a hardware queue command, do so well prior
					// to needing the command, as the command queue may not run until the hardware queue has completed its work.
					if (TimeSeries.IsSeriesUsed.GetValue())
					{
						ProtocolActionsSetting.PerformActions(ProtocolQueue.PlaneLocation, AcquisitionActionTriggerStep.BeforePushToHardwareQueue);
					}
					ProtocolQueue.PushPeripheralItemsToHardwareQueue(ProtocolActionsSetting, AcquisitionRunningState);

					ProtocolQueue.PushCameraSettingsToHardwareQueue(); // not snapping every plane, but something is done when the time is right.
					s_log.LogAtLevel(LogLevel.Debug, "Timing: Protocol waiting push to hardware queue");

					_protocolTimeStepStopwatch.Reset();
					_protocolTimeStepStopwatch.Start();
				}
				// From here on, the plane just pushed to hardware becomes the one the next snap
				// will record; metadata and transition checks compare against this value.
				_locationReadyForSnap.CopyValuesFrom(ProtocolQueue.PlaneLocation);
			}
			catch (AcquisitionFailureException failure)
			{
				ExceptionReporter.Reporter.HandleException(failure, ExceptionStatus.Program);
				throw new AcquisitionFailureException("ProtocolSnap Failed", failure);
			}
		}

		protected virtual void PerformPulse(PlaneLocation locationReadyForSnap)
		{
		}

		private void _AcquisitionAutoExpose()
		{
			ChannelSettings channelSettings = ChannelSeries.ChannelSettingsCollection[_locationReadyForSnap.ChannelStep];

			if (channelSettings.IsAutoExposeUsed.GetValue())
			{
				channelSettings.InitializeRunTimeExposure(_locationReadyForSnap.StageStep);

				double exposure;
				channelSettings.GetRunTimeExposure(_locationReadyForSnap.StageStep, out exposure);
				CollectionParameter<AcquisitionClientParameter> acquisitionSystemParameters = AcquisitionManager.Manager.GetCameraParameterCollection();
				acquisitionSystemParameters["Exposure"].Value = exposure;

				ZFrequency zFrequency = ZFrequency.NoZAction;
				if (ZSeries.EnableStateAccess.GetIsModifiable() && ZSeries.IsSeriesUsed.GetValue())
				{
					zFrequency = ZFrequency.AtCorrectedZCenter;
				}
				bool isAutoExposeAction = AcquisitionActionRunner.DoesActionOccurNow(
					_locationReadyForSnap,
					(TimeFrequency) channelSettings.AutoExposeFrequency.GetValue(),
					0,
					channelSettings.AutoExposeRate.GetValue(),
					zFrequency,
					_locationReadyForSnap.ZStep,
					ChannelFrequency.Always,
					0);

				if (isAutoExposeAction)
				{
					if (AutoExposeRunner == null)
					{
						throw new AcquisitionFailureException("Auto expose is null");
					}
					double autoExposeExposure = AutoExposeRunner.AcquisitionRunAutoExpose(channelSettings.AutoExposeSetting, false);
					channelSettings.SetRunTimeExposureFromAutoExposure(_locationReadyForSnap.StageStep, autoExposeExposure);
					acquisitionSystemParameters["Exposure"].Value = autoExposeExposure;
				}
			}
		}

		/// <summary>
		/// Chooses the stabilizer offset in priority order: one-shot, then memorized, then
		/// continuous. With a stage series, the stored value for the current position overrides
		/// that choice. The resulting focus then sets the stage Z and the Z center of the queued
		/// plane.
		/// </summary>
		private void _AcquisitionFocusStabilizer()
		{
			if (ProtocolFocusStabilizerSetting.IsAutofocusUsed.GetValue() && ProtocolFocusStabilizerSetting.IsAutofocusUsed.GetIsAvailable())
			{
				ZFrequency zFrequency = ZFrequency.NoZAction;
				if (ZSeries.EnableStateAccess.GetIsModifiable() && ZSeries.IsSeriesUsed.GetValue())
				{
					zFrequency = ZFrequency.AtCorrectedZCenter;
				}
				bool isAutofocusAction = AcquisitionActionRunner.DoesActionOccurNow(
					_locationReadyForSnap,
					(TimeFrequency) ProtocolFocusStabilizerSetting.AutofocusFrequency.GetValue(),
					0,
					ProtocolFocusStabilizerSetting.AutofocusRate.GetValue(),
					zFrequency,
					_locationReadyForSnap.ZStep,
					ChannelFrequency.FirstUsedChannel,
					0);

				if (isAutofocusAction)
				{
					if (AcquisitionManager.Manager.AutofocusZMotor == null)
					{
						throw new AcquisitionFailureException("Autofocus Z motor is unknown");
					}

					if (!AcquisitionManager.Manager.AutofocusZMotor.IsConnected)
					{
						throw new AcquisitionFailureException("Autofocus Z motor is not connected");
					}

					if (FocusStabilizerRunner == null)
					{
						throw new AcquisitionFailureException("Focus stabilizer runner is null");
					}

					ProtocolActionsSetting.PerformActions(_locationReadyForSnap, AcquisitionActionTriggerStep.BeforeProtocolFocusStabilizer);

					object offset;
					if (_isOneShotLaserStabilizerAvailable)
					{
						offset = ProtocolFocusStabilizerSetting.FocusStabilizerSetting.OneShotOffset.GetValue();
					}
					else if (StageSeries.MemorizedPositionStateAccess.GetIsAvailable())
					{
						offset = ProtocolFocusStabilizerSetting.FocusStabilizerSetting.MemorizedPosition.GetValue();
					}
					else if (ProtocolFocusStabilizerSetting.FocusStabilizerSetting.ContinuousOffset.GetIsAvailable())
					{
						offset = ProtocolFocusStabilizerSetting.FocusStabilizerSetting.ContinuousOffset.GetValue();
					}
					else
					{
						offset = null;
					}

					// this is applied in both depths of code path that handle digital/electronic/analog focus stabilizer.
					// set the offset before snapping the image, which then places itself onto its saved thread with the 
					// assigned stage position metadata.
					if (StageSeries.IsSeriesUsed.GetValue())
					{
						StagePosition stagePosition = StageSeries.StagePositions[_locationReadyForSnap.StageStep];
						if (StageSeries.MemorizedPositionStateAccess.GetIsAvailable())
						{
							offset = stagePosition.MemorizedFocusStabilizerIdentifier.GetValue();
						}
						else if (ProtocolFocusStabilizerSetting.FocusStabilizerSetting.ContinuousOffset.GetIsAvailable()
								 || ProtocolFocusStabilizerSetting.FocusStabilizerSetting.OneShotOffset.GetIsAvailable())
						{
							offset = stagePosition.FocusStabilizerOffset.GetValue();
						}
						else
						{
							offset = null; // this arguably should be an error
						}

						_imageFocusShift = stagePosition.GetImageFocusShift();
					}

					// 3.0 FSh code.
					if (_isOneShotLaserStabilizerAvailable)
					{
						if (offset == null)
						{
							throw new AcquisitionFailureException("Invalid focus stabilizer offset");
						}

						// One-shot mode needs a numeric offset; the cast to double fails for any
						// other boxed type.
						_imageAutofocusCenter = _focusStabilizerRunner.DoRunOneShot((double)offset + _imageFocusShift);
					}
						// 2.* FSH code.
					else
					{
						try
						{
							string stringValue = offset as string;
							// A string offset is applied only when it is not empty; any other
							// value is applied and then continuous mode is switched off again,
							// leaving the collected offset in place.
							if (stringValue != null)
							{
								if (!String.IsNullOrEmpty(stringValue))
								{
									_focusStabilizerRunner.DoEnableContinuous(offset, true);
								}
							}
							else
							{
								// first we set it to the local offset with the new setting to set the offset, then we set it again to actually
								// apply the real, collected offset.
								_focusStabilizerRunner.DoEnableContinuous(offset, true);
								_focusStabilizerRunner.DoEnableContinuous(null, false);
							}

							// now that we have applied the focus stabilizer offset, update
							// the position for the autofocus motor
							AcquisitionClientParameter autofocusZPosition = AcquisitionManager.Manager.AutofocusZMotor.ClientParameter;
							// Reads the actual motor position after stabilization, then adds the
							// last image-autofocus shift, so the image plane keeps the offset
							// found by image autofocus.
							double positionAfterApplyingFocusStabilizerOffset = (double) autofocusZPosition.SynchronousGetValue(_deviceQueueTimeoutMs);
							_imageAutofocusCenter = positionAfterApplyingFocusStabilizerOffset + _imageFocusShift;
							autofocusZPosition.Value = _imageAutofocusCenter;


							// this is to ensure the AF device value gets set as seen by the pump loop.
							DeviceQueueManager.PushWaitForAllPeripheralOperations();
							// And we have to document internally what the expectations are when we use the push-wait operation, so that future modifications don't miss them.
							DeviceQueueManager.WaitForQueueIdle(_deviceQueueTimeoutMs);
						}
						catch (AcquisitionFailureException e)
						{
							ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Hardware);
							throw new AcquisitionFailureException("Enable/disable continuous focus stabilizer failed", e);
						}
					}

					if (StageSeries.IsSeriesUsed.GetValue())
					{
						StageSeries.SetStageZPositionFromAutofocus(_locationReadyForSnap.StageStep, _imageAutofocusCenter);
						// The queued plane's stage step must be a valid index before it is used; a
						// -1 final marker or an out-of-range index stops the acquisition.
						if (ProtocolQueue.PlaneLocation.StageStep < 0 ||
							ProtocolQueue.PlaneLocation.StageStep >= StageSeries.StagePositions.Count)
						{
							throw new AcquisitionFailureException("Incorrect stage step");
						}
						double currentStagePositionZ, imageAutofocusOffset;
						StageSeries.StagePositions[ProtocolQueue.PlaneLocation.StageStep].GetZPositionFromAutofocus(out currentStagePositionZ, out imageAutofocusOffset);

						// elaborate, but this way I don't have to guess if currentStagePosition is the new Stage Position value or the starting point.
						// and the method invoked here will have the if-then-else logic already determined.
						ProtocolQueue.CenterZ = StageSeries.GetCenterZ(currentStagePositionZ, imageAutofocusOffset);
					}
					else
					{
						// Without a stage series, the Z center is updated only when Z series and
						// autofocus use the same motor; otherwise the focus result would move the
						// wrong axis.
						if (AcquisitionManager.Manager.ZSeriesZMotor.DeviceName == AcquisitionManager.Manager.AutofocusZMotor.DeviceName)
						{
							ProtocolQueue.CenterZ = _imageAutofocusCenter;
						}
					}
				}
			}
		}

		private void _AcquisitionImageAutofocus()
		{
			if (ProtocolAutofocusSetting.IsAutofocusUsed.GetValue() && ProtocolAutofocusSetting.IsAutofocusUsed.GetIsAvailable())
			{
				ZFrequency zFrequency = ZFrequency.NoZAction;
				if (ZSeries.EnableStateAccess.GetIsModifiable() && ZSeries.IsSeriesUsed.GetValue())
				{
					zFrequency = ZFrequency.AtCorrectedZCenter;
				}
				bool isAutofocusAction = AcquisitionActionRunner.DoesActionOccurNow(
					_locationReadyForSnap,
					(TimeFrequency) ProtocolAutofocusSetting.AutofocusFrequency.GetValue(),
					0,
					ProtocolAutofocusSetting.AutofocusRate.GetValue(),
					zFrequency,
					_locationReadyForSnap.ZStep,
					ChannelFrequency.FirstUsedChannel,
					0);

				if (isAutofocusAction)
				{
					if (AcquisitionManager.Manager.AutofocusZMotor == null)
					{
						throw new AcquisitionFailureException("Autofocus Z motor is unknown");
					}

					if (!AcquisitionManager.Manager.AutofocusZMotor.IsConnected)
					{
						throw new AcquisitionFailureException("Autofocus Z motor is not connected");
					}

					DeviceQueueManager.PushWaitForAllPeripheralOperations();
					DeviceQueueManager.WaitForQueueIdle(_deviceQueueTimeoutMs);
					if (AutofocusRunner == null)
					{
						throw new AcquisitionFailureException("Autofocus is null");
					}
					bool shouldShowProgress = IsDisplayUpdateDisabled.GetIsAvailable() && !IsDisplayUpdateDisabled.GetValue();
					ProtocolActionsSetting.PerformActions(_locationReadyForSnap, AcquisitionActionTriggerStep.BeforeProtocolAutofocus);
					double imageAutofocusPosition = AutofocusRunner.AcquisitionRunAutofocus(_imageAutofocusCenter, shouldShowProgress);
					
					_protocolJob.ReportAlive();

					// the shift is used after memorized focus has completed to compute the correct stage position z (due to breaking the nexus between image AF and and memorized FSH
					// because of message channel based events that could be arbitratily delayed).
					_imageFocusShift = imageAutofocusPosition - _imageAutofocusCenter;
					if (StageSeries.IsSeriesUsed.GetValue())
					{
						// update current stage Z position with the autofocus center position
						StageSeries.SetStageZPositionFromAutofocus(_locationReadyForSnap.StageStep, imageAutofocusPosition);
						StageSeries.StagePositions[_locationReadyForSnap.StageStep].SetImageFocusShift(_imageFocusShift);
						if (ProtocolQueue.PlaneLocation.StageStep < 0 ||
							ProtocolQueue.PlaneLocation.StageStep >= StageSeries.StagePositions.Count)
						{
							throw new AcquisitionFailureException("Incorrect stage step");
						}
						double currentStagePositionZ, imageAutofocusOffset;
						StageSeries.StagePositions[ProtocolQueue.PlaneLocation.StageStep].GetZPositionFromAutofocus(out currentStagePositionZ, out imageAutofocusOffset);

						// elaborate, but this way I don't have to guess if currentStagePosition is the new Stage Position value or the starting point.
						// and the method invoked here will have the if-then-else logic already determined.
						ProtocolQueue.CenterZ = StageSeries.GetCenterZ(currentStagePositionZ, imageAutofocusOffset);
					}
					else
					{
						// the focus autofocus used the image at Z Motor, so the compensation for the middle of Z position is the autofocus center (start point of autofocus stabilizer or image autofocus, which is same as motor Z position.
						_imageAutofocusCenter = imageAutofocusPosition;
						if (AcquisitionManager.Manager.ZSeriesZMotor.DeviceName == AcquisitionManager.Manager.AutofocusZMotor.DeviceName)
						{
							ProtocolQueue.CenterZ = _imageAutofocusCenter;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns TimeSpan.MinValue when the next queued plane is in the same time step, so the
		/// caller's "wait &gt; Elapsed" test is false and no waiting happens between planes of one
		/// time point.
		/// </summary>
		private TimeSpan _GetTimeSpanForNextProtocolSnap()
		{
			TimeSpan result = TimeSpan.MinValue;

			int currentTimeStep = ProtocolQueue.PlaneLocation.TimeStep;
			if (currentTimeStep != _locationReadyForSnap.TimeStep)
			{
				result = TimeSeries.GetIntervalBetweenTwoSteps(currentTimeStep, _locationReadyForSnap.TimeStep);
				s_log.LogAtLevel(LogLevel.Debug, "Timing: Protocol: Snap: Time change, ready plane: {0}, next plane: {1}", _locationReadyForSnap, currentTimeStep);
				s_log.LogAtLevel(LogLevel.Debug, "Timing: Protocol: Snap: Time change, lastTime: {0},  interval: {1}", DateTime.Now - _protocolTimeStepStopwatch.Elapsed, result);
			}
			return result;
		}

		private AcquiredPlaneReadyEventArgs _GetProtocolAcquiredPlaneReadyEventArgs()
		{
			PlaneLocation planeLocation = new PlaneLocation(_locationReadyForSnap.ZStep, _locationReadyForSnap.TimeStep, _locationReadyForSnap.ChannelStep, _locationReadyForSnap.StageStep);
			AcquiredPlaneReadyEventArgs planeReadyEventArgs = new AcquiredPlaneReadyEventArgs(_acquisitionID, planeLocation, ChannelSeries.NumberOfSteps.GetValue());
			planeReadyEventArgs.StageStepCompleted = _AtStagePointTransition();
			planeReadyEventArgs.TimeStepCompleted = _AtTimePointTransition();
			planeReadyEventArgs.IsForDisplay = IsDisplayUpdateDisabled.GetValue() == false;
			return planeReadyEventArgs;
		}

		private void _HandleZNestedWithinChannelChanged(object sender, PropertyChangedEventArgs args)
		{
			_DoUpdateAcquisitionSequence();
		}

		private void _DoUpdateAcquisitionSequence()
		{
			// ZNestedWithinChannel orders the loops as time, stage, channel, Z; otherwise the
			// order is time, stage, Z, channel. Every link is cleared first so that no stale inner
			// series leaves a cycle.
			_acquisitionSequence = ZSeries.ZNestedWithinChannel.GetValue() ? AcquisitionSequence.TimeChannelZ : AcquisitionSequence.TimeZChannel;

			switch (_acquisitionSequence)
			{
				case AcquisitionSequence.TimeChannelZ:
					TimeSeries.InnerSeries = null;
					ZSeries.InnerSeries = null;
					ChannelSeries.InnerSeries = null;
					TimeSeries.InnerSeries = StageSeries;
					StageSeries.InnerSeries = ChannelSeries;
					ChannelSeries.InnerSeries = ZSeries;
					break;
				case AcquisitionSequence.TimeZChannel:
					TimeSeries.InnerSeries = null;
					ZSeries.InnerSeries = null;
					ChannelSeries.InnerSeries = null;
					TimeSeries.InnerSeries = StageSeries;
					StageSeries.InnerSeries = ZSeries;
					ZSeries.InnerSeries = ChannelSeries;
					break;
			}
		}

		/// <summary>
		/// Requests cancel and busy-waits up to 10 seconds for pending work, then detaches all
		/// dependencies and handlers whether or not the work finished.
		/// </summary>
		public void Shutdown()
		{
			if (_acquisitionStatusMonitor.IsProtocolActive)
			{
				_acquisitionStatusMonitor.RequestCancel();
				DateTime timeout = DateTime.Now.AddSeconds(10.0); // Don't wait forever
				while (_ThereIsPendingProtocolWork())
				{
					if (DateTime.Now > timeout)
					{
						s_log.Debug("Timeout while attempting to terminate acquisition protocol during shutdown");
						break;
					}
				}
			}

			ChannelSeries.ZConnectedStateAccess.ClearAllDependencies();
			ChannelSeries.ZEnabledStateAccess.ClearAllDependencies();

			_DisconnectStageSeriesFromSetting();
			_DummyParameter.ClearAllDependencies();
			ChannelSeries.Shutdown();
			TimeSeries.Shutdown();
			ZSeries.Shutdown();
			StageSeries.Shutdown();
			ProtocolActionsSetting.Shutdown();
			ProtocolAutofocusSetting.Shutdown();
			ProtocolFocusStabilizerSetting.Shutdown();
			ZSeries.ZNestedWithinChannel.PropertyChanged -= _HandleZNestedWithinChannelChanged;
			AcquisitionManager.Manager.IlluminationSettingCollection.CollectionChanged -= _HandleIlluminationSettingsChange;
			AcquisitionManager.Manager.IlluminationSettingCollection.PropertyChanged -= _HandleImport;
			ProtocolQueue = null;
		}

		/// <summary>
		/// Channel selection events are unsubscribed while parameters load and always resubscribed.
		/// The loop order and the dependencies that depend on loaded settings are rebuilt
		/// afterwards.
		/// </summary>
		public override void FromXml(XElement xmlElement)
		{
			try
			{
				ChannelSeries.RefreshCameraConnection();
				ChannelSeries.ChannelSettingsCollection.SelectParameter(null);
				ChannelSeries.UnsubscribeSelectChannelEvent();

				FromXmlPrologue(xmlElement, "suite");
				FromXmlBody(xmlElement);
				_DoUpdateAcquisitionSequence();

				ChannelSeries.ZEnabledStateAccess.AddModifiableDependencyOn(ZSeries.EnableStateAccess);
				ChannelSeries.ZConnectedStateAccess.AddModifiableDependencyOn(AcquisitionManager.Manager.ZSeriesZMotor.ClientConnectedStateAccess);
				StageSeries.FocusStabilizerStateAccess.AddDependencyOn(ProtocolFocusStabilizerSetting.IsAutofocusUsed, _HandleFocusStabilizerAccessChanged);
				StageSeries.MemorizedPositionStateAccess.AddModifiableDependencyOn(ProtocolFocusStabilizerSetting.FocusStabilizerSetting.MemorizedPosition);
				_HandleFocusStabilizerAccessChanged(ParameterFacet.Modifiable);
			}
			finally
			{
				ChannelSeries.SubscribeSelectChannelEvent();
			}
		}
	}
}
