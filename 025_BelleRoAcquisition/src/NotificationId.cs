namespace BelleRo.Acquisition
{
	/// <summary>
	/// The message IDs the protocol manager and focus stabilizer post, under the names they use;
	/// each is the matching <see cref="ErrorMessageId"/>.
	/// </summary>
	internal static class NotificationId
	{
		public const int FailedToLoadProtocol = ErrorMessageId.FailureToLoadProtocol;

		public const int OnFailureToSetIncomingImagesDirectory = ErrorMessageId.UnableToSetIncomingImagesDirectory;

		public const int FileWriteFailureDuringAcquisition = ErrorMessageId.ErrorSavingImages;

		public const int PreviousFileCouldNotBeDeleted = ErrorMessageId.ScratchFileDeleteFailure;

		public const int FocusStabilizerOneShotFailed = ErrorMessageId.FocusStabilizerFailed;

		public const int FocusStabilizerOneShotCalculationFailed = ErrorMessageId.CalculateOneShotOffsetFailed;

		public const int StabilizerContinuousOffsetFailed = ErrorMessageId.SetContinuousOffsetFailed;

		public const int MemorizedContinuousOffsetFailed = ErrorMessageId.SettingContinuousOffsetFailed;

		public const int FocusStabilizerMemorizedPositionGoToFailed = ErrorMessageId.GoToMemorizedPositionFailed;

		public const int FocusStabilizerMemorizedPositionCalculationFailed = ErrorMessageId.CalculateMemorizedPositionFailure;

		public const int FindContinuousFocusOffsetFailed = ErrorMessageId.FindContinuousFocusOffsetFailed;

		public const int EnableFocusStabilizerContinuousFailed = ErrorMessageId.StartContinuousFocusFailed;

		public const int AutofocusContinousIsStillSearchingAfterDelay = ErrorMessageId.WaitForContinuousFocusToStabilizeTimeout;
	}

	/// <summary>
	/// The message ID the autofocus runner posts.
	/// </summary>
	internal static class NotificationCode
	{
		public const int AutofocusRunnerJobError = ErrorMessageId.AutofocusFailed;
	}

	/// <summary>
	/// The message IDs the save-images manager posts.
	/// </summary>
	internal enum NotificationIdentifier
	{
		AcquisitionSaveManagerFull = ErrorMessageId.ImageSaveDelay,

		AcquisitionSaveManagerTimeout = ErrorMessageId.ImageSaveDelayTimeout,
	}

	/// <summary>
	/// The message ID an acquisition protocol posts when its run fails.
	/// </summary>
	internal enum AcquisitionProtocolErrorCode
	{
		ProtocolError = ErrorMessageId.AcquisitionFailed,
	}
}
