namespace BelleRo.Acquisition
{
	/// <summary>
	/// Enum of success codes for AutoExpose calcution of exposure.
	/// </summary>
	public enum ExposureCalculationSuccessCode
	{
		/// <summary>
		/// Valid.
		/// </summary>
		Valid,

		/// <summary>
		/// Exceeds exposure max.
		/// </summary>
		ExceedsExposureMax,

		/// <summary>
		/// Exceeds exposure min.
		/// </summary>
		ExceedsExposureMin,

		/// <summary>
		/// Within deadband and repeat of last state.
		/// </summary>
		RepeatIntensities,

		/// <summary>
		/// Inconsistent values.
		/// </summary>
		Inconsistent,

		/// <summary>
		/// Exceeds camera exposure max.
		/// </summary>
		ExceedsCameraMax,
	}
}
