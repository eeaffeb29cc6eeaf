namespace BelleRo.Acquisition
{
	/// <summary>
	/// Error message IDs for client errors throughout the acquisition layer.
	/// </summary>
	internal static class ErrorMessageId
	{
		#region Acquisition Errors

		/// <summary>
		/// load error.
		/// </summary>
		public const int FailureToLoadProtocol = 1001;

		/// <summary>
		/// failure to load error.
		/// </summary>
		public const int HardwareConfigurationLoadFailure = 1002;

		/// <summary>
		/// add device failed error.
		/// </summary>
		public const int LoadDeviceFailed = 1003;

		/// <summary>
		/// move device failed error.
		/// </summary>
		public const int UnableToMoveDevice = 1004;

		/// <summary>
		/// camera failure error.
		/// </summary>
		public const int CameraDeviceFailure = 1005;

		/// <summary>
		/// set incoming images directory error.
		/// </summary>
		public const int UnableToSetIncomingImagesDirectory = 1006;

		#endregion

		#region Running Errors

		/// <summary>
		/// acquisition error.
		/// </summary>
		public const int AcquisitionFailed = 1101;

		/// <summary>
		/// snap error.
		/// </summary>
		public const int SnapFailed = 1102;

		/// <summary>
		/// auto expose error.
		/// </summary>
		public const int AutoExposeFailed = 1103;

		#endregion

		#region Image Save Queue Errors

		/// <summary>
		/// image delay error.
		/// </summary>
		public const int ImageSaveDelay = 1201;

		/// <summary>
		/// error saving images.
		/// </summary>
		public const int ImageSaveDelayTimeout = 1202;

		/// <summary>
		/// error saving images.
		/// </summary>
		public const int ErrorSavingImages = 1203;

		/// <summary>
		/// error deleting scratch file.
		/// </summary>
		public const int ScratchFileDeleteFailure = 1204;

		#endregion

		#region Auto Expose Errors

		/// <summary>
		/// error:  took too long to meet point.
		/// </summary>
		public const int AutoExposeExceedsMaxFailure = 1301;

		/// <summary>
		/// error:  took too many loops to meet intensity range.
		/// </summary>
		public const int AutoExposeMinFailure = 1302;

		/// <summary>
		/// error:  took too many loops to determine no change.
		/// </summary>
		public const int AutoExposeRepeatIntensitiesFailure = 1303;

		/// <summary>
		/// error:  exposure values are inconsistent.
		/// </summary>
		public const int AutoExposeInconsistentValuesFailure = 1304;

		/// <summary>
		/// error:  exposure exceeds the camera maximum.
		/// </summary>
		public const int AutoExposeExceedsCameraMaxFailure = 1305;

		#endregion

		#region Focus Stabilizer Errors

		/// <summary>
		/// Focus stabilizer failed.
		/// </summary>
		public const int FocusStabilizerFailed = 1401;

		/// <summary>
		/// Focus offset calculation for one shot failure.
		/// </summary>
		public const int CalculateOneShotOffsetFailed = 1402;

		/// <summary>
		/// Error setting continuous offset.
		/// </summary>
		public const int SetContinuousOffsetFailed = 1403;

		/// <summary>
		/// Error in setting continuous offset.
		/// </summary>
		public const int SettingContinuousOffsetFailed = 1404;

		/// <summary>
		/// Go to memorized position failed.
		/// </summary>
		public const int GoToMemorizedPositionFailed = 1405;

		/// <summary>
		/// Calculate memorized position offset for continuous failure.
		/// </summary>
		public const int CalculateMemorizedPositionFailure = 1406;

		/// <summary>
		/// Calculate continuous offset failed.
		/// </summary>
		public const int FindContinuousFocusOffsetFailed = 1407;

		/// <summary>
		/// Starting continuous focus failed.
		/// </summary>
		public const int StartContinuousFocusFailed = 1408;

		/// <summary>
		/// Wait for continuous to stabilize timed out.
		/// </summary>
		public const int WaitForContinuousFocusToStabilizeTimeout = 1409;

		#endregion

		#region AutoFocus Errors

		/// <summary>
		/// autofocus error.
		/// </summary>
		public const int AutofocusFailed = 1501;

		#endregion

		#region Protocol Queue Errors

		/// <summary>
		/// AddDeviceToChannelFailure
		/// </summary>
		public const int AddDeviceToChannelFailure = 1601;

		#endregion

		#region Protocol Movement Errors

		/// <summary>
		/// failed to move to position error.
		/// </summary>
		public const int FailedToMoveToPosition = 1701;

		/// <summary>
		/// failed to move focus error.
		/// </summary>
		public const int SetFocusFailure = 1702;

		#endregion

		#region High-speed Acquisition errors

		/// <summary>
		/// High-speed acquisition failed.
		/// </summary>
		public const int HighSpeedAcquisitionFailure = 1801;

		#endregion

		#region Status

		/// <summary>
		/// Currently acquiring.
		/// </summary>
		public const int HighSpeedAcquisitionProgress = 3001;

		/// <summary>
		/// Currently saving images.
		/// </summary>
		public const int HighSpeedAcquisitionSaveProgress = 3002;

		#endregion

		#region Frap errors

		/// <summary>
		/// error doing frap.
		/// </summary>
		public const int FrapPulseFailure = 3501;

		#endregion

		#region Frap Pulse Shapes
		/// <summary>
		/// pulse shapes being built.
		/// </summary>
		public const int FrapPulseShapesProgress = 3601;
		#endregion
	}
}
