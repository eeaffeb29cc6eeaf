using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

using BelleRo.DeviceWrapper;
using BelleRo.ErrorHandling;
using BelleRo.Hardware;
using BelleRo.PersistentStorage;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Acquisition
{
	/// <summary>
	/// Implementation of IAutoExposeRunner.
	/// </summary>
	[SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class AutoExposeRunner : ParameterSuite, IAutoExposeRunner
	{
		/// <summary>
		/// Unique identifier for the parameter suite for storing persistent preferences.
		/// </summary>
		private const string AutoExposeID = "AutoExpose";
		/// <summary>
		/// Unique identifier for AutoExpose parameters.
		/// </summary>
		private const string AutoExposeStatusID = "AutoExposeStatus";
		/// <summary>
		/// When AutoExposing the image, only consider pixels within this top percentage.
		/// </summary>
		/// <remarks>Value is used as percentage and should be between 0 and 1.0.</remarks>
		private const double _autoExposePercentOfPixel = .2;
		/// <summary>
		/// When determining when the target is achieved, allow this tolerance.
		/// </summary>
		private const double _targetTolerancePercentage = 5d;
		/// <summary>
		/// Never try to AutoExpose more than this number of times.
		/// </summary>
		private const int _maxAttempts = 5;
		/// <summary>
		/// Minimum exposure value.
		/// </summary>
		private const double _minExposure = 1d;
		/// <summary>
		/// Tells the NotificationHelper about which facility the Resource.xml is in.
		/// </summary>
		private const string ResourceFacilityName = "AutoExpose";
		/// <summary>
		/// BackgroundJobRunner for kicking off a job to acquire images to automatically
		/// determine the optimum exposure setting to maximize the range of the camera
		/// to get the best signal to noise ratio, while avoiding saturation.
		/// </summary>
		private readonly BackgroundJobRunner _autoExposeJob;
		/// <summary>
		/// Used to lock the status
		/// </summary>
		private readonly object _statusLock;
		/// <summary>
		/// Indicates whether the current status of the AutoExpose is Cancelling.
		/// </summary>
		private bool _isCancelRequested;
		/// <summary>
		/// Keep track of the data for the best exposure setting.
		/// </summary>
		private double _bestExposure;
		/// <summary>
		/// Notifies listeners to status change events.
		/// </summary>
		public event EventHandler<EventArgs> AutoExposeStatusChanged;
		/// <summary>
		/// Gets the singleton instance.
		/// </summary>
		/// <value>The auto expose.</value>
		public static AutoExposeRunner AutoExpose
		{
			get { return Singleton<AutoExposeRunner>.UniqueInstance; }
		}
		/// <summary>
		/// NotificationHelper for Errors and Warnings.
		/// </summary>
		private static readonly NotificationHelper s_notificationHelper = new NotificationHelper(ResourceFacilityName);
		/// <summary>
		/// Initializes a new instance of the <see cref="AutoExposeRunner"/> class.
		/// </summary>
		public AutoExposeRunner()
			: base(AutoExposeID)
		{
			_autoExposeJob = ThreadManager.CreateJobRunner(ResourceFacilityName);
			Status = ValueParameter<AutoExposeStatus>.Create(
				this,
				AutoExposeStatusID,
				UserStrings.AutoExposeStatusDisplayName,
				UserStrings.AutoExposeStatusDescription,
				AutoExposeStatus.Idle);
			Status.UiIsVisible = false;
			_statusLock = new object();
		}
		/// <summary>
		/// Gets the status.
		/// </summary>
		/// <value>The status.</value>
		public ValueParameter<AutoExposeStatus> Status { get; private set; }
		/// <summary>
		/// Run an auto exposure calculation in the background.
		/// </summary>
		/// <remarks>
		/// This method is asynchonous and requires local callback
		/// to take the result.
		/// </remarks>
		/// <param name="autoExposeSetting">AutoExpose setting selected by user.</param>
		public void AsynchronousAutoExpose(AutoExposeSetting autoExposeSetting)
		{
			AcquisitionStatusMonitor monitor = AcquisitionManager.Manager.AcquisitionStatusMonitor;
			if (!monitor.IsSnapAvailable)
			{
				throw new AcquisitionFailureException(
					"Cannot run AutoExpose while another acquisition is active.");
			}
			// Status is written under the lock, but the event is raised outside it.
			lock (_statusLock)
			{
				_isCancelRequested = false;
				Status.SetValue(AutoExposeStatus.Running);
			}
			// Get the exposure value from the camera parameters exposure
			// this is used if the camera snapped image is saturated since
			// it may not return intensity values so we can't calculate optimal.
			_bestExposure = _GetActiveChannelExposure();
			_RaiseAutoExposeStatusChanged(EventArgs.Empty);
			// Kick off this auto expose ... create job runner and look for completed event.
			if (!_autoExposeJob.IsBusy)
			{
				// The active channel is applied before the first snap, so measurements use that
				// channel's hardware state.
				AcquisitionManager.Manager.ProtocolManager.ApplyActiveChannelSetting();
				_autoExposeJob.BeginJob(this._HandleAutoExposeRunnerJob,
					this._HandleAutoExposeRunnerJobCompleted, autoExposeSetting);
			}
		}
		/// <summary>
		/// Determine whether the target intensity has been achieved, using our tolerance control.
		/// </summary>
		/// <param name="targetIntensity">Target intensity.</param>
		/// <param name="actualIntensity">Actual intensity.</param>
		/// <param name="tolerancePercent">Tolerance percent.</param>
		/// <returns>True if within tolerance of target, false if not.</returns>
		private static bool _IsTargetAchieved(int targetIntensity, int actualIntensity, double tolerancePercent)
		{
			// Tolerance is relative to the measured intensity, not the target. For example,
			// measured 2900 gives a band of 145, so a target of 3000 (difference 100) counts as
			// achieved.
			return Math.Abs(targetIntensity - actualIntensity) < actualIntensity * tolerancePercent / 100d;
		}
		/// <summary>
		/// Posts a warning about the calculation state to the log.
		/// </summary>
		/// <param name="successCode">
		/// State of the calculation relative to the target.
		/// </param>
		private void _PostUnachievableCalculationWarning(
			ExposureCalculationSuccessCode successCode)
		{
			int warningKey = 1004;  // General exposure unachieveable
			switch (successCode)
			{
				case ExposureCalculationSuccessCode.ExceedsExposureMax:
					warningKey = 1301;  // Exceeds exposure maximum
					break;
				case ExposureCalculationSuccessCode.ExceedsExposureMin:
					warningKey = 1302;	// Exceeds exposure minimum
					break;
				case ExposureCalculationSuccessCode.RepeatIntensities:
					warningKey = 1303;	// Exposure times same but intensities different
					break;
				case ExposureCalculationSuccessCode.Inconsistent:
					warningKey = 1304;	// Data is inconsistent
					break;
				case ExposureCalculationSuccessCode.ExceedsCameraMax:
					warningKey = 1305;	// Target achievable by camera saturated
					break;
			}
			s_notificationHelper.Warning(warningKey);
		}
		/// <summary>
		/// Determine whether the target intensity is below the camera max.
		/// </summary>
		/// <param name="cameraDevice">Camera device information.</param>
		/// <param name="setting">Target intensity setting.</param>
		/// <returns>
		/// True if the target intensity is below the camera maximum.
		/// </returns>
		private bool _IsTargetBelowCameraMaximum(
			CollectionParameter<AcquisitionClientParameter> cameraDevice,
			AutoExposeSetting setting)
		{
			bool returnVal = true;
			// Calculate camera max based on bit depth and check
			// it against the target intensity.
			if (cameraDevice.ContainsId("BitDepth"))
			{
				AcquisitionClientParameter client = cameraDevice["BitDepth"];
				if (client.Value.GetType() == typeof(int))
				{
					int bitDepth = (int)client.Value;
					// 24 and 48 bit depths are treated as three colour channels, so the
					// per-channel depth (8 or 16) sets the maximum.
					if (bitDepth == 24 || bitDepth == 48)
					{
						bitDepth /= 3;
					}
					// With 12 bits the maximum is 4096, so any target of 4096 or more is rejected
					// before any snap.
					if (setting.TargetIntensity.GetValue() >= Math.Pow(2, bitDepth))
					{
						_PostUnachievableCalculationWarning(ExposureCalculationSuccessCode.ExceedsCameraMax);
						returnVal = false;
					}
				}
			}
			return returnVal;
		}
		/// <summary>
		/// Test if the parameters are saturated.
		/// </summary>
		/// <param name="imageValues">Image values.</param>
		/// <param name="pixels">Pixel values for snapped image.</param>
		/// <param name="targetIntensity">Target intensity.</param>
		/// <returns>True is the image is saturated.</returns>
		private static bool _IsSaturated(
			AutoExposeInfo imageValues,
			BelleRo.Utilities.BaseTypes.IPixels pixels, int targetIntensity)
		{
			bool returnVal = false;
		    if (imageValues.MaxIntensity > targetIntensity)
		    {
		        // Saturation needs all three conditions: brightest value above target, more than
		        // 1% of pixels at that value, and more than 10 such pixels. On a 1000x1000 image
		        // that means over 10000 pixels.
		        if (imageValues.PixelCountAtMax > ((pixels.Width * pixels.Height) / 100))
		        {
		            if (imageValues.PixelCountAtMax > 10)
		            {
		                returnVal = true;
		            }
		        }
		    }
		    return returnVal;
		}
		/// <summary>
		/// Determines whether the initial conditions are valid. Conditions checked are:
		/// Valid setting, valid snap instance, target below camera max.
		/// </summary>
		/// <returns>True if initial conditions are valid.</returns>
		/// <param name="snap">Acquisition snap instance.</param>
		/// <param name="cameraDevice">Camera device.</param>
		/// <param name="setting">Auto expose settings.</param>
		private bool _AreInitialConditionValid(
			AcquisitionSnap snap,
			CollectionParameter<AcquisitionClientParameter> cameraDevice,
			AutoExposeSetting setting)
		{
			bool returnVal = true;
			if (setting == null)
			{
				throw new AcquisitionFailureException("AutoExpose setting is null");
			}
			if (snap == null)
			{
				throw new AcquisitionFailureException("Acquisition snap is null");
			}
			if (!_IsTargetBelowCameraMaximum(cameraDevice, setting))
			{
				returnVal = false;
			}
			return returnVal;
		}
		/// <summary>
		/// Acquire images and run an AutoExpose calculation.
		/// </summary>
		/// <remarks>
		/// This method is synchonous.
		/// </remarks>
		/// <param name="autoExposeSetting">AutoExpose settings selected by user.</param>
		/// <param name="saveSnappedImage">True to save the snapped image used for the calculation if an image is produced.</param>
		/// <returns>Best exposure achieved.</returns>
		public double AcquisitionRunAutoExpose(AutoExposeSetting autoExposeSetting, bool saveSnappedImage)
		{
			CollectionParameter<AcquisitionClientParameter> cameraParameterCollection =
				AcquisitionManager.Manager.GetCameraParameterCollection();
			AcquisitionClientParameter cameraExposureClientParameter =
				cameraParameterCollection["Exposure"];
			double lastExposure = (double)cameraExposureClientParameter.Value;
			AcquisitionSnap snap = AcquisitionManager.Manager.AcquisitionSnap;
			double closestExposure = lastExposure;
			AcquisitionData acquisitionImage = null;
		    try
			{
				// The name is inverted: true means the loop must not run, either because the
				// target exceeds the camera maximum or because a calculation reported an
				// unreachable target.
				bool areInputParamsValid = !_AreInitialConditionValid(
					snap, cameraParameterCollection, autoExposeSetting);
				Collection<ExposureInfo> attempts = new Collection<ExposureInfo>();
				bool isTargetAchieved = false;
				// Set exposure to starting value.
				double newExposure = autoExposeSetting.InitialExposure.GetValue();
				// Maximum attempts is check to prevent infinite loop
				for (int attempt = 0;
					(!(isTargetAchieved) && attempt < _maxAttempts &&
					(!(areInputParamsValid)) && (!(_isCancelRequested)));
					++attempt)
				{
					// The camera exposure is left at the last value tried, which may differ from
					// the returned exposure.
					cameraExposureClientParameter.Value = newExposure;
					// Each new snap replaces the previous reference after releasing it, and only
					// the last image is saved or released after the loop.
					if (acquisitionImage != null)
					{
						acquisitionImage.Release();
					}
					acquisitionImage = snap.InternalSnapWithoutCheckingStatus(false);
					Pixels pixels = acquisitionImage.Pixels;
					if (pixels == null)
					{
						acquisitionImage.Release();
						throw new AcquisitionFailureException("AutoExpose failed because pixel data not available");
					}
					AutoExposeInfo imageValues = PixelsProcessingOperator.CalculateAutoExposeInfo(
					pixels, _autoExposePercentOfPixel);
					// On success the exposure just snapped is returned. On any other exit the
					// returned value stays at the camera's starting exposure.
					if (_IsTargetAchieved(
						autoExposeSetting.TargetIntensity.GetValue(), imageValues.IntensityAtRank,
						_targetTolerancePercentage))
				    {
					    isTargetAchieved = true;
				        closestExposure = newExposure;
				    }
					else
					{
						bool isSaturated = _IsSaturated(
							imageValues, pixels,
							autoExposeSetting.TargetIntensity.GetValue());
						ExposureInfo exposureInfo = new ExposureInfo()
						{
							Exposure = newExposure,
							RankIntensity = imageValues.IntensityAtRank,
							Saturated = isSaturated
						};
						attempts.Add(exposureInfo);
						ExposureCalculationReturn exposureCalculationReturn =
							ExposureCalculator.CalculateNextExposure(
							attempts, autoExposeSetting.TargetIntensity.GetValue(),
							_minExposure, autoExposeSetting.MaximumExposure.GetValue());
						newExposure = exposureCalculationReturn.Exposure;
						if (exposureCalculationReturn.SuccessCode !=
							ExposureCalculationSuccessCode.Valid)
						{
							_PostUnachievableCalculationWarning(
								exposureCalculationReturn.SuccessCode);
							// Setting this flag ends the loop, so the warning is posted once and
							// the proposed exposure is never snapped.
							areInputParamsValid = true;
						}
					}
				}
			}
			catch (AcquisitionFailureException e)
			{
				ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.NonFatal);
				throw new AcquisitionFailureException("Auto expose failed", e);
			}
		    if (acquisitionImage != null)
			{
				if (saveSnappedImage)
				{
					snap.SaveAndDisplaySnapImage(acquisitionImage, UserStrings.AutoExposeFunctionName);
				}
				acquisitionImage.Release();
			}
			return closestExposure;
		}
		/// <summary>
		/// Request an AutoExpose cancellation.
		/// </summary>
		public void RequestCancel()
		{
			// This flag is reset when the next run starts.
			_isCancelRequested = true;
		}
		/// <summary>
		/// Sends an event indicating the status of AutoExpose changed.
		/// </summary>
		/// <param name="sender">Object that sent the event.</param>
		/// <param name="e">Any event arguments associated with the event.</param>
		private void _HandleAutoExposeRunnerJobCompleted(
			object sender, RunWorkerCompletedEventArgs e)
		{
			// Status returns to Idle before any error is reported, so listeners never see Running
			// stuck after a failure.
			_CompleteAutoExpose();
		    if (e.Error != null)
		    {
		        s_notificationHelper.Error(
		        1103, e.Error.ToString());
		        return;
		    }
			_SetActiveChannelExposure(_bestExposure);
		}
		/// <summary>
		/// Run Autoexpose using Autoexpose settings.
		/// </summary>
		/// <param name="sender">Object that sent the event.</param>
		/// <param name="e">Any event arguments associated with the event.</param>
		private void _HandleAutoExposeRunnerJob(object sender, DoWorkEventArgs e)
		{
			AutoExposeSetting setting = e.Argument as AutoExposeSetting;
			_bestExposure = AcquisitionRunAutoExpose(setting, true);
		}
		/// <summary>
		/// Run an auto exposure calculation.
		/// </summary>
		/// <remarks>
		/// This method is synchonous.  It returns the result of
		/// the calculation upon completion.
		/// </remarks>
		/// <param name="autoExposeSetting">AutoExpose setting selected by user.</param>
		/// <returns>
		/// Best exposure valueParameter for the image.
		/// </returns>
		public double RunAutoExpose(AutoExposeSetting autoExposeSetting)
		{
			AcquisitionStatusMonitor monitor = AcquisitionManager.Manager.AcquisitionStatusMonitor;
			if (!monitor.IsSnapAvailable)
			{
				throw new AcquisitionFailureException("Cannot acquire while another acquisition is active.");
			}
			lock (_statusLock)
			{
				_isCancelRequested = false;
				Status.SetValue(AutoExposeStatus.Running);
			}
			_RaiseAutoExposeStatusChanged(EventArgs.Empty);
			// Get the exposure value from the camera parameters exposure, this is used if the
			// camera snapped image is saturated since it may not return intensity values.
			_bestExposure = _GetActiveChannelExposure();
		    try
		    {
				// The finally block writes the exposure back even when an exception escapes, so
				// the channel then receives the value read before the run.
				AcquisitionManager.Manager.ProtocolManager.ApplyActiveChannelSetting();
		        _bestExposure = AcquisitionRunAutoExpose(autoExposeSetting, true);
		    }
		    finally
		    {
		        _CompleteAutoExpose();
		        _SetActiveChannelExposure(_bestExposure);
		    }
		    return _bestExposure;
		}
		/// <summary>
		/// Sets the exposure value in the active channel setting.
		/// </summary>
		/// <param name="bestExposure">The best exposure value.</param>
		private void _SetActiveChannelExposure(double bestExposure)
		{
			ChannelSettings channelSetting =
				AcquisitionManager.Manager.ProtocolManager.
				ActiveProtocol.ChannelSeries.ChannelSettingsCollection.SelectedParameter;
			// A channel whose exposure is not modifiable from the UI keeps its value silently.
			if (channelSetting != null && channelSetting.Exposure.UiIsModifiable)
			{
				channelSetting.Exposure.SetValue(bestExposure);
			}
		}
		/// <summary>
		/// Copies the active channel exposure in case the camera
		/// snap image is saturated, since it may not also return
		/// intensity values, and then we can't calculate optimal exposure.
		/// </summary>
		private double _GetActiveChannelExposure()
		{
			ChannelSettings channelSetting =
				AcquisitionManager.Manager.ProtocolManager.
				ActiveProtocol.ChannelSeries.ChannelSettingsCollection.SelectedParameter;
			if (channelSetting == null)
			{
				// Returns 0 when no channel is selected.
				return 0;
			}
			return channelSetting.Exposure.GetValue();
		}
		/// <summary>
		/// Completes auto expose.
		/// </summary>
		private void _CompleteAutoExpose()
		{
			lock (_statusLock)
			{
				Status.SetValue(AutoExposeStatus.Idle);
			}
			_RaiseAutoExposeStatusChanged(EventArgs.Empty);
		}
		/// <summary>
		/// Raises the auto expose status changed event.
		/// </summary>
		/// <param name="e">Any event args associated with the AutoExposeRunner.</param>
		private void _RaiseAutoExposeStatusChanged(EventArgs e)
		{
			EventHandler<EventArgs> handlers = AutoExposeStatusChanged;
			if (handlers != null)
			{
				// Listeners receive a null sender.
				handlers(null, e);
			}
		}
	}
}
