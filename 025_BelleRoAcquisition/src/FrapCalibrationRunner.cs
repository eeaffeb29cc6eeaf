/*
 * Runs a targeted-illumination calibration on a background job. A reference image is snapped with
 * no pulse; then, for each later calibration point, the laser is pulsed, a new image is snapped,
 * and the previous image is subtracted so that only the newest spot remains. A caller-supplied
 * search locates that spot; if the search fails, the job blocks while the UI asks the user, who
 * answers through ResumeCalibration. Found device/image position pairs collect in a dictionary,
 * and after the last point they become a laser calibration that the user must accept.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;

using BelleRo.Hardware;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Parameters;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace BelleRo.Acquisition
{
	public class FrapCalibrationRunner
	{
		/// <summary>
		/// Temporary flag so that we can pass the calibration process in applications for those with
		/// no galvos.
		/// </summary>
		public static Boolean AlwaysPassCalibration{get;set;}

		#region Private Members

		/// <summary>
		/// Pairs the snapped image for one point with where the pulse was aimed on the device.
		/// </summary>
		private struct PointRawData
		{
			public AcquisitionData AcquisitionData { get; set; }
			/// <summary>
			/// This is a value from 0.0 to 1.0 describing our position across the device in X and Y.
			/// </summary>
			public Point DevicePosition { get; set; }
		}

		/// <summary>
		/// Argument handed to the background job: the settings and the point to start from.
		/// </summary>
		private struct CalibrationInputs
		{
			public FrapCalibrationSettings Settings { get; set; }
			public FrapCalibrationPointId PointId {	get; set; }
		}

		/// <summary>
		/// Job result: CalibrationSuccessful stays false and FrapLaserCalibration stays null unless
		/// the user keeps a calibration.
		/// </summary>
		private struct CalibrationEnd
		{
			public bool CalibrationSuccessful { get; set; }
			public FrapLaserCalibration FrapLaserCalibration { get; set; }
		}

		private readonly BackgroundJobRunner _calibrateJob;

		/// <summary>
		/// Keyed by point id, so a user answer in ResumeCalibration overwrites the automatic entry
		/// for the same point while keeping its device fraction; cleared after a job completes
		/// without error.
		/// </summary>
		private readonly Dictionary<FrapCalibrationPointId, CalibrationPointPair> _foundPoints;

		/// <summary>
		/// Set once in the constructor, which rejects null.
		/// </summary>
		private readonly FindPointInImage _findPointInImageCallback;
		private FrapCalibrationRunner.CalibrationStatusCallback _calibrationStatusCallback;
		private FrapCalibrationRunner.CalibrationCompleteCallback _calibrationCompleteCallback;
		private FrapCalibrationRunner.AskUserForPointCallback _askForPointCallback;
		/// <summary>
		/// Shared between the job thread and ResumeCalibration, which uses it to find the entry to
		/// overwrite.
		/// </summary>
		private FrapCalibrationPointId _currentPointBeingCalibrated;
		/// <summary>
		/// Baseline for subtraction; replaced by each new image so that every difference shows only
		/// the latest pulse.
		/// </summary>
		private Pixels _previousImage;
		/// <summary>
		/// Set by the job before it asks the user and cleared by ResumeCalibration; the job polls
		/// it while waiting.
		/// </summary>
		private bool _waitingForUserInput;
		#endregion

		internal Boolean IsBusy
		{
			// While most aspects of the calibration engine are busy, we also want a way to detect
			// if the acquisition manager is performing a calibration. In the alternate controls
			// we detect busy using FrapCalibrationRunner so the GUI correctly disables active frap
			// buttons/display events/etc. when this method is called.
			get { AcquisitionStatusMonitor asm = AcquisitionManager.Manager.AcquisitionStatusMonitor;
				return _calibrateJob.IsBusy || !asm.IsStatusInactive; }
		} 

		/// <summary>
		/// This method will perform frap calibration if called with a vanilla
		/// <see cref="FrapCalibrationRunner"/>.
		/// </summary>
		public FrapCalibrationRunner(FindPointInImage findPointInImageCallback)
		{
			if (findPointInImageCallback == null)
			{
				throw new ArgumentNullException("findPointInImageCallback");
			}
			_foundPoints = new Dictionary<FrapCalibrationPointId, CalibrationPointPair>();
			_calibrateJob = ThreadManager.CreateJobRunner("Run Alignment Calibration");
			_findPointInImageCallback = findPointInImageCallback;
		}

		private static void _SubtractImage(IPixels collectedImage, IPixels imageFromPreviousPulse, IPixels subtractedImage)
		{
			// Find what frap mode we are using. Masks on mosaic scopes run slightly differently and we need to
			// adjust our calculations based on which mode we run in.
			IPixels targetPixels = imageFromPreviousPulse;
			IPixels previousPixels = collectedImage;
			FrapPulseRunnerBase runner = AcquisitionManager.Manager.Frap.TryGetFrapRunner();
			// The operands are swapped only when the active runner is a MaskPulseRunner and
			// IsMosaicWithoutScope is set; otherwise the previous image is the first operand.
			Boolean reverse = MaskPulseRunner.IsMosaicWithoutScope && runner is MaskPulseRunner;
			if (reverse)
			{
				targetPixels = collectedImage;
				previousPixels = imageFromPreviousPulse;
			}
			// The result goes into subtractedImage, which the caller allocates at the collected
			// image's size with 16 bits.
			PixelOperations.PerformArithmeticOperation(targetPixels, previousPixels, 0d,
													   subtractedImage, ImageArithmeticOperationType.SubtractImage, false);
		}

		private void _HandleCalibrateJobStarted(Object sender, DoWorkEventArgs e)
		{
			// Runs on the job thread; an argument of the wrong type throws before any status is
			// changed.
			if (!(e.Argument is CalibrationInputs))
			{
				throw new ArgumentException("calibration job arguments must be CalibrationPointInputs","e");
			}
			AcquisitionStatusMonitor asm = AcquisitionManager.Manager.AcquisitionStatusMonitor;
			// Single snap mode stays set for the whole job and is cleared in the completion
			// handler's finally block, whether the loop returns or throws.
			asm.SetSingleSnapModeStatus(true);
			e.Result = _RunCalibrationLoop((CalibrationInputs)e.Argument);
		}

		private void _HandleCalibrateJobCompleted(Object sender, RunWorkerCompletedEventArgs e)
		{
			try
			{
				if (e.Error != null)
				{
					// An exception thrown on the job arrives here as e.Error and is reported as a
					// failure with no calibration.
					_calibrationCompleteCallback(e.Error, false, null);
				}
				else
				{
					CalibrationEnd results = (CalibrationEnd)e.Result;
					_calibrationCompleteCallback(null, results.CalibrationSuccessful, results.FrapLaserCalibration);
					// Resets the point id, clears the found points and frees the last image, after
					// the callback has already seen the result.
					_CalibrationCleanup();
				}
			}
			finally
			{
				AcquisitionStatusMonitor asm = AcquisitionManager.Manager.AcquisitionStatusMonitor;
				asm.SetSingleSnapModeStatus(false);
			}
		}

		private AcquisitionData _SnapImageForCalibration(FrapCalibrationSettings calibrationSettings)
		{
			// Before snapping, set the exposure time.

			CollectionParameter<AcquisitionClientParameter> cameraParameters = 
				AcquisitionManager.Manager.GetCameraParameterCollection();
			// Exposure is set only if the camera has a parameter with this name.
			AcquisitionClientParameter deviceParameter = cameraParameters["Exposure"];
			if (deviceParameter != null)
			{
				deviceParameter.Value = calibrationSettings.Exposure.GetValue(); 
			}

			IlluminationSetting viz = _GetIlluminationSetting(calibrationSettings.ImageIlluminationSettingName.GetValue());
			AcquisitionManager.Manager.RoiToFullChip();

			AcquisitionSnap snapEngine = AcquisitionManager.Manager.AcquisitionSnap;
			// we can skip the status check here (via calling InternalSnap..) because the job in which we
			// are running SHOULD guarantee that the manager is snapReady...
			AcquisitionData image = snapEngine.InternalSnapWithoutCheckingStatus(viz, false);

			// Intermediate images are shown only when ShowAllImages is set.
			if (calibrationSettings.ShowAllImages.GetValue())
			{
				snapEngine.SaveAndDisplaySnapImage(image, "FrapCalibration");
			}
			return image;
		}

		private PointRawData _CollectPointImage(FrapCalibrationSettings settings, FrapCalibrationPointId pointId)
		{
			if (settings == null)
			{
				throw new ArgumentException("calibration settings can not be null when trying to calibrate");
			}
			// The no-pulse start point fires no pulse, so its device position stays (0, 0).
			Point devicePosition = new Point(0, 0);
			if (pointId !=  FrapCalibrationPointId.StartPointNoPulse)
			{
				String pulseIlluminationName = settings.PulseIlluminationSettingName.GetValue();
				IlluminationSetting setting = _GetIlluminationSetting( pulseIlluminationName );
				// The pulse illumination is queued and its shutters are opened only around the
				// pulse; the finally block closes them even if the pulse throws.
				setting.AddToQueue();
				try
				{
					setting.OpenAllActiveShutters();
					devicePosition = _RunPulse( settings, pointId );
				}
				finally
				{
					setting.CloseAllActiveShutters();
				}
			}
			AcquisitionData image = _SnapImageForCalibration(settings);
			// Status is posted with BeginInvoke and the point id cast to an integer, so the job
			// does not wait for the UI.
			AppContext.BeginInvoke(_calibrationStatusCallback, new Object[] { (Int32)pointId });
			return new PointRawData() { AcquisitionData = image, DevicePosition = devicePosition };
		}

		/// <summary>
		/// Finds the current id's position in Enum.GetValues and casts position + 1 back to the
		/// enum. Returns false and leaves the id unchanged when the current id is the last value
		/// (the index equals Length) or is not found (the index stays -1).
		/// </summary>
		private Boolean _GetNextPointId(ref FrapCalibrationPointId currentPointId)
		{
			Int32 nextPointIndex = -1;
			Array allPointIds = Enum.GetValues(typeof (FrapCalibrationPointId));
			for (Int32 i = 0; i < allPointIds.Length; i++)
			{
				if (currentPointId == (FrapCalibrationPointId)allPointIds.GetValue(i))
				{
					nextPointIndex = i + 1;
				}
			}
			if (nextPointIndex < allPointIds.Length && nextPointIndex >= 0)
			{
				currentPointId = (FrapCalibrationPointId)nextPointIndex;
				return true;
			}
			return false;
		}

		private Boolean _FindPointInImage(Pixels image, ref Point point)
		{
			if (AlwaysPassCalibration)
			{
				// Path with no search: the device fraction is scaled, so (0.25, 0.5) becomes (100,
				// 200), and it always counts as found.
				point.X = point.X * 400;
				point.Y = point.Y * 400;
				return true;
			}
			Point output;
			// Otherwise the callback's output replaces the incoming device position, even when it
			// reports that no point was found.
			Boolean result = _findPointInImageCallback(image, out output);
			point = output;
			return result;
		}

		private CalibrationEnd _RunCalibrationLoop(CalibrationInputs inputs)
		{
			AcquisitionSnap snapEngine = AcquisitionManager.Manager.AcquisitionSnap;
			_currentPointBeingCalibrated = inputs.PointId;
			Boolean collectionComplete = false;
			// Snaps the no-pulse baseline and advances past the start point, so the loop begins at
			// the first pulsed point; the aggregate is sized from this baseline.
			_CollectReferenceImage(inputs);
			Pixels aggregatePixels = Pixels.Factory(_previousImage.Width, _previousImage.Height, 16);
			Dictionary<String, Object> genericMetadata = null;
			PixelOperations.ZeroPixels(aggregatePixels);
			// The increment runs only after a full pass, and it ends the loop when no next id
			// exists. Any break leaves collectionComplete false, and then no calibration is built.
			for ( ; !collectionComplete && !_CheckForCancel();
				collectionComplete = !_GetNextPointId(ref _currentPointBeingCalibrated))
			{
				// Central idea here is that we collect an image, do a subtraction against the image from the
				// start of each pulse to determine where pulses occured on the image, send the image to the
				// host for processing, collect results, show status...
				PointRawData collected = _CollectPointImage(inputs.Settings, _currentPointBeingCalibrated);
				genericMetadata = collected.AcquisitionData.Metadata;
				// We need to check for cancel _immediately_ as the last bit of this block should send an external
				// cancel when the user presses the point 'continue' button.
				if (_CheckForCancel())
				{
					break;
				}
				Pixels image = collected.AcquisitionData.Pixels;
				Pixels subtractedImage = Pixels.Factory(image.Width, image.Height, 16);
				_SubtractImage( image, _previousImage, subtractedImage );
				_previousImage = image;
				// A per-pixel maximum folds each difference into one image that holds every spot
				// so far; it starts from zeroed pixels.
				PixelOperations.PerformArithmeticOperation(aggregatePixels, subtractedImage, 0d,
														   aggregatePixels, ImageArithmeticOperationType.MaxImage, false);
				if (_CheckForCancel())
				{
					break;
				}
				Point point = new Point(collected.DevicePosition.X, collected.DevicePosition.Y);
				Boolean pointFound = _FindPointInImage(subtractedImage, ref point);
				if (_CheckForCancel())
				{
					break;
				}
				// A failed search always shows the difference image so that the user can pick the
				// point.
				if (!pointFound || inputs.Settings.ShowAllImages.GetValue())
				{
					AcquisitionData displayData = new AcquisitionData(subtractedImage, genericMetadata);
					snapEngine.SaveAndDisplaySnapImage(displayData, "FrapCalibration");
				}
				if (_CheckForCancel())
				{
					break;
				}
				// Stored before the user is asked, so ResumeCalibration finds this entry and keeps
				// its device fraction.
				_foundPoints[_currentPointBeingCalibrated] = new CalibrationPointPair()
				                                               {DevicePositionAsFraction = collected.DevicePosition, ImagePosition = point};
				if (!pointFound)
				{
					_RequestPointFromUser();
					if (_CheckForCancel())
					{
						break;
					}
				}
			}
			// The aggregate is shown after a full run, or after a cancelled run when ShowAllImages
			// is set.
			if (collectionComplete || inputs.Settings.ShowAllImages.GetValue())
			{
				AcquisitionData displayData = new AcquisitionData(aggregatePixels, genericMetadata);
				snapEngine.SaveAndDisplaySnapImage(displayData, "FrapCalibrationAggregate");
			}
			CalibrationEnd calibrationEnd = new CalibrationEnd();
			if (collectionComplete && !_CheckForCancel())
			{
				// The user is asked only when a calibration could be built; declining leaves the
				// result unsuccessful.
				FrapLaserCalibration laserCalibration = FrapLaserCalibration.CreateLaserCalibration( _foundPoints );
				if ((laserCalibration != null) &&
					(QueryUser.DisplayYesNoDialog(UserStrings.FrapCalibrationQueryKeep,
				                                                        DialogResult.Yes) == DialogResult.Yes))
				{
					calibrationEnd.CalibrationSuccessful = true;
					calibrationEnd.FrapLaserCalibration = laserCalibration;
				}
			}
			return calibrationEnd;
		}

		/// <summary>
		/// Called between the loop's steps; each call also reports the job as alive.
		/// </summary>
		private Boolean _CheckForCancel()
		{
			_calibrateJob.ReportAlive();
			Boolean cancelSent = _calibrateJob.CancellationPending;
			return cancelSent;
		}

		private void _RequestPointFromUser()
		{
			try
			{
				_waitingForUserInput = true;
				// Invoke is synchronous, so the prompt is raised before polling starts. The job
				// then waits in 100 ms steps until ResumeCalibration clears the flag or a cancel
				// is pending.
				AppContext.Invoke(_askForPointCallback, new Object[0]);
				while (_waitingForUserInput && !_calibrateJob.CancellationPending)
				{
					_calibrateJob.ReportAlive();
					Thread.Sleep(100);
				}
			}
			finally
			{
				// Cleared on every exit, including cancel, so a late ResumeCalibration returns
				// without changing anything.
				_waitingForUserInput = false;
			}
		}

		private void _CollectReferenceImage(CalibrationInputs inputs)
		{
			// Acts only at the start point, where RunCalibration always begins.
			if (_currentPointBeingCalibrated == FrapCalibrationPointId.StartPointNoPulse)
			{
				PointRawData raw = _CollectPointImage(inputs.Settings, _currentPointBeingCalibrated);
				_previousImage = raw.AcquisitionData.Pixels;
				_GetNextPointId(ref _currentPointBeingCalibrated);
			}
		}

		private IlluminationSetting _GetIlluminationSetting(String illuminationName)
		{
			IlluminationSetting illuminationSetting = null;
			var illuminations = AcquisitionManager.Manager.IlluminationSettingCollection;
			// If several settings share the name, the last match is used; if none matches,
			// AcquisitionFailureException is thrown.
			foreach (var s in from s in illuminations
			                   where illuminationName == s.Name.GetValue() select s)
			{
				illuminationSetting = s;
			}
			if (illuminationSetting == null)
			{
				var message = String.Format(CultureInfo.InvariantCulture,
				              "'{0}' illumination setting that is required for Targeted Illumination calibration not found.", illuminationName);
				throw new AcquisitionFailureException(message);
			}
			return illuminationSetting;
		}
		
		private Point _RunPulse(FrapCalibrationSettings settings, FrapCalibrationPointId pointId)
		{
			FrapPulseRunnerBase pulseRunner = AcquisitionManager.Manager.Frap.TryGetFrapRunner();
			if (pulseRunner == null)
			{
				throw new AcquisitionFailureException("Pulse runner not available to run settings");
			}
			// We can not assume that the pulse settings we are going to run are currently in the controller
			// (for instance, if we were viz'ing and pulsing earlier...) so we blindly resend the settings.
			// N.B. - SendParameterToDevice will abort if our parameter image != device image.
			pulseRunner.SendParameterToDevice(settings.PulseSettings);
			// PulseSpanPercent is a percentage: 50 gives a fraction of 0.5.
			Double pulseFraction = settings.PulseSpanPercent.GetValue() / 100.0;
			// The returned point becomes the point's device position, a 0.0 to 1.0 fraction in X
			// and Y.
			return pulseRunner.CalibrationPulse(settings.PulseSettings, pointId, pulseFraction);
		}

		public void RunCalibration(FrapCalibrationSettings settings,
						 AskUserForPointCallback askPointCallback,
						 CalibrationStatusCallback calibrationStatusCallback,
						 CalibrationCompleteCallback calibrationCompleteCallback)
		{
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}
			if (askPointCallback == null)
			{
				throw new ArgumentNullException("askPointCallback");
			}
			if (calibrationStatusCallback == null)
			{
				throw new ArgumentNullException("calibrationStatusCallback");
			}
			if (calibrationCompleteCallback == null)
			{
				throw new ArgumentNullException("calibrationCompleteCallback");
			}

			AcquisitionStatusMonitor asm = AcquisitionManager.Manager.AcquisitionStatusMonitor;
			// Refuses to start while another acquisition holds snapping; a call made while the job
			// already runs returns silently.
			if (!asm.IsSnapAvailable)
			{
				throw new AcquisitionFailureException("Cannot run calibration while another acquisition is active.");
			}
			if (_calibrateJob.IsBusy)
			{
				return;
			}
			_waitingForUserInput = false;
			_askForPointCallback = askPointCallback;
			_calibrationStatusCallback = calibrationStatusCallback;
			// Callbacks are kept in fields because the job and the completion handler use them
			// after this method returns.
			_calibrationCompleteCallback = calibrationCompleteCallback;
			CalibrationInputs inputs = new CalibrationInputs()
			                 {
			                 	Settings = settings,
			                 	PointId = FrapCalibrationPointId.StartPointNoPulse
			                 };
			// Starts at the no-pulse point so that a reference image exists before any
			// subtraction.
			_calibrateJob.BeginJob( _HandleCalibrateJobStarted, _HandleCalibrateJobCompleted, inputs );
		}

		public void ResumeCalibration(Point pointSelectedByUser)
		{
			// The requesting method must call this ResumeCalibration on the same thread as was used
			// to call RunCalibration...
			if (!_calibrateJob.IsBusy)
			{
				throw new AcquisitionFailureException("Attempting to resume calibration when no calibration is running");
			}
			// The job stores this entry before waiting, so a missing entry means no point is
			// awaiting input.
			if (!_foundPoints.ContainsKey(_currentPointBeingCalibrated))
			{
				throw new AcquisitionFailureException("Attempted to resume a calibration, but the expected data " +
				                                                  "is not present");
			}
			// Not waiting means the job has moved on or was cancelled, so the answer is ignored.
			if (!_waitingForUserInput)
			{
				return;
			}
			Point pointAsFraction = _foundPoints[_currentPointBeingCalibrated].DevicePositionAsFraction;
			_foundPoints[_currentPointBeingCalibrated] = new CalibrationPointPair()
			                                               {
			                                               	DevicePositionAsFraction = pointAsFraction, ImagePosition = pointSelectedByUser
			                                               };
			// Clearing the flag releases the job's polling loop in _RequestPointFromUser.
			_waitingForUserInput = false;
		}

		public Boolean CancelCalibration()
		{
			// The loop and the user-input wait both poll CancellationPending, which is how a
			// cancel reaches the job.
			Boolean jobStopped = _calibrateJob.CancelAndForceRunnerShutdown( 5000 );
			return !jobStopped;
		}

		private void _CalibrationCleanup()
		{
			_currentPointBeingCalibrated = FrapCalibrationPointId.StartPointNoPulse;
			_foundPoints.Clear();
			if (_previousImage != null)
			{
				_previousImage.Dispose();
				_previousImage = null;
			}
		}

		public delegate void AskUserForPointCallback();

		/// <summary>
		/// Returns whether the spot was found; the out point is stored as the image position either
		/// way.
		/// </summary>
		public delegate Boolean FindPointInImage(Pixels image, out Point point);
		
		/// <summary>
		/// Receives the point id cast to an integer, posted after each point's image is snapped.
		/// </summary>
		public delegate void CalibrationStatusCallback(Int32 pointId);

		/// <summary>
		/// Called once per job: with the job's exception and false, or with null, the outcome and
		/// the calibration (null unless kept).
		/// </summary>
		public delegate void CalibrationCompleteCallback(Exception ex,
		                                                 Boolean success,
		                                                 FrapLaserCalibration frapLaserCalibration);
	}
}
