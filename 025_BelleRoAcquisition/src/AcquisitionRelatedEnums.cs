namespace BelleRo.Acquisition
{
	/// <summary>
	/// Status of the acquisition state machine.
	///
	/// The sequence of the enums should not be changed since we have constructs like
	/// acquisitionStatus >= Live to check if the state is between Live and Paused.  This is achievable
	/// because Live is followed by Snap and Snap is followed by Acquiring and so on.  If sequence is
	/// changed the state transitions will not work.
	/// </summary>
	[Globals.AgentSmithIgnore]
	public enum AcquisitionStatus
	{
		/// <summary>
		/// acquiring not available
		/// </summary>
		Unavailable,

		/// <summary>
		/// nothing going, the default status.
		/// </summary>
		Idle,

		/// <summary>
		/// doing live acquisition.
		/// </summary>
		Live,

		/// <summary>
		/// snapping (in combination with AcquisitionState.Live).
		/// </summary>
		Snap,

		/// <summary>
		/// acquiring.
		/// </summary>
		Acquiring,

		/// <summary>
		/// user has requested live be frozen.
		/// </summary>
		FreezeRequested,

		/// <summary>
		/// live acquisition has been frozen.
		/// </summary>
		Frozen,

		/// <summary>
		/// user has requested acquisition be paused.
		/// </summary>
		PauseRequested,

		/// <summary>
		/// acquisition has been paused.
		/// </summary>
		Paused,

		/// <summary>
		/// user has requested acquisition be resumed.
		/// </summary>
		ResumeRequested,

		/// <summary>
		///  acquisition has been paused since device was not available for movement.
		/// </summary>
		PausedLive,

		/// <summary>
		/// user has requested acquisition be canceled.
		/// </summary>
		CancelRequested,

		/// <summary>
		/// the camera (new acq connection) is not ready.
		/// </summary>
		CameraChanging,
	}

	/// <summary>
	/// Status of the autofocus.
	/// </summary>
	[Globals.AgentSmithIgnore]
	public enum AutofocusStatus
	{
		/// <summary>
		/// Autofocus is Idle.
		/// </summary>
		Idle = 0,

		/// <summary>
		/// Autofocus is running.
		/// </summary>
		Running
	}

	/// <summary>
	/// Status of the auto expose.
	/// </summary>
	[Globals.AgentSmithIgnore]
	public enum AutoExposeStatus
	{
		/// <summary>
		/// Auto Expose is Idle.
		/// </summary>
		Idle = 0,

		/// <summary>
		/// Auto Expose is running.
		/// </summary>
		Running
	}

	/// <summary>
	/// Status of the background correction.
	/// </summary>
	public enum BackgroundCorrectionAcquisitionState
	{
		/// <summary>
		/// Unknown state.
		/// </summary>
		Undefined = 0,

		/// <summary>
		/// Idle.
		/// </summary>
		Idle,

		/// <summary>
		/// Waiting to be acquired.
		/// </summary>
		Pending,

		/// <summary>
		/// Being acquired.
		/// </summary>
		Acquiring,

		/// <summary>
		/// Acquisition is a success.
		/// </summary>
		Success,

		/// <summary>
		/// Acquisition is a failure.
		/// </summary>
		Failure,
	}

	/// <summary>
	/// Method called when an acquisition completes or is canceled.
	/// </summary>
	/// <param name="acquisitionId">The acquisition ID.</param>
	/// <param name="wasAcquisitionCanceled">If true, the acquisition was canceled.</param>
	public delegate void AcquisitionCompleteCallback(int acquisitionId, bool wasAcquisitionCanceled);

	/// <summary>
	/// Method called during calibration callback
	/// </summary>
	/// <param name="pointIndex">index of current point being run.</param>
	public delegate void CalibrationStatusCallback(int pointIndex);

	/// <summary>
	/// Method called when getting the frap calibration establish by the user.
	/// </summary>
	/// <returns>The current laser calibration.</returns>
	public delegate FrapLaserCalibration ActiveFrapCalibrationCallback();

	/// <summary>
	/// Codes for throwing an acquisition exception
	/// </summary>
	public enum AcquisitionExceptionId
	{
		/// <summary>
		/// Catch-all reason for failure.
		/// </summary>
		Unspecified,

		/// <summary>
		/// User tried to run FRAP with no FRAP regions defined.
		/// </summary>
		FrapNoRegions,

		/// <summary>
		/// The camera could not write its images to disk (the id 081, BelleRo.NX.Logic, reports).
		/// </summary>
		CameraDiskCouldNotWrite
	}

	/// <summary>
	/// Sequences possible in an acquisition.
	/// </summary>
	public enum AcquisitionSequence
	{
		/// <summary>
		/// Loop time, then rotate through the channels within.
		/// </summary>
		TimeZChannel = 0,

		/// <summary>
		/// Rotate through the channels first, then loop time.
		/// </summary>
		TimeChannelZ = 1,
	}

	/// <summary>
	/// Callback to ask user for new point.
	/// </summary>
	public delegate void AskUserForPointCallback();
}
