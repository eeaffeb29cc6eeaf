namespace BelleRo.Acquisition
{
	/// <summary>
	/// State of current calibration
	/// </summary>
	public enum CalibrationState
	{
		/// <summary>
		/// unknown state.  Not measured yet.
		/// </summary>
		Unknown,

		/// <summary>
		/// calibration valid
		/// </summary>
		Valid,

		/// <summary>
		/// calibration invalid
		/// </summary>
		Invalid
	}
}
