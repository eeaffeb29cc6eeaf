/*
 * Declares the enumerations shared across the hardware layer: calling styles for moves, the
 * message kinds of the device queue, numbered error and progress-text identifiers, and kinds of
 * peripheral interface.
 */
namespace BelleRo.Hardware
{
	internal enum MoveStyle
	{
		/// <summary>
		/// With no explicit values, these members are numbered 0 to 3 in declaration order, so
		/// reordering them changes their numeric values.
		/// </summary>
		AsynchronousDeferred,
		AsynchronousImmediate,
		SynchronousDeferred,
		SynchronousImmediate
	}

	public enum DeviceQueueMessage
	{
		Error,
		BeginWaitForAll,
		EndWaitForAll,
		BeginTransfer,
		EndTransfer,
		BeginExpose,
		EndExpose,
		RaiseUserEvent,
		StreamAcquireSetup,
		StreamAcquireStarted,
		StreamAcquireComplete,
		StreamHalt,
		StreamEnd,
		StreamImageReady,
		EndSetParameter,
		EndExecuteFunction
	}

	/// <summary>
	/// The codes are grouped by thousands: 2000 general, 3000 snap, 4000 calibration, 5000 camera
	/// and 6000 a timestamp warning. A new camera code would therefore be 5011.
	/// </summary>
	internal enum ErrorHandlingMessageId
	{
		// General
		GeneralFailure = 2000,
		FailedToOpenPeripheral = 2001,
		ProfileNotAvailable = 2002,

		//	SNAP
		SnapFailedGeneral = 3000,
		SnapProcessingUnavailable = 3001,
		SnapInvalidCalibration = 3002,
		SnapBackgroundImageUnavailable = 3003,
		SnapLightIntensityUnavailable = 3004,
		SnapBackgroundImageSizeError = 3005,

		//  AUTO CALIBRATION
		CalibrationFailedGeneral = 4000,
		CalibrationInProgress = 4001,
		CalibrationImageSizeError = 4002,
		CalibrationNoImage = 4003,
		CalibrationTransformationNotFound = 4004,
		CalibrationUnavailable = 4005,
		CalibrationHaltedByUser = 4006,

		//  CAMERAS
		CameraGeneral = 5000,
		CameraAllocateMemory = 5001,
		CameraIncompatibleChannel = 5002,
		CameraTimeout = 5003,
		CameraAllocateMemory256MB = 5004,
		CameraExceedMaxFrameSize = 5005,
		CameraBusy = 5006,
		CameraProcess = 5007,
		CameraUserAborted = 5008,
		CameraCircBufferFull = 5009,
		CameraStreamSetupInvalidFrameCount = 5010,

		CameraTimestampWarning = 6000
	}

	internal enum PeripheralInterface
	{
		Binary,
		ContinuousBasic,
		ContinuousExtended,
		Discrete,
		Generic,
		Unsupported
	}

	internal enum TextMessageId
	{
		/// <summary>
		/// These start at 1000, below the lowest error code of 2000, so the two sets of identifiers
		/// never share a number.
		/// </summary>
		CalibratingProgressText = 1000,
		CollectingBackgroundsProgressText = 1001
	}
}
