namespace BelleRo.Acquisition
{
	/// <summary>
	/// ID to use when calibrating.
	/// </summary>
	public enum FrapCalibrationPointId
	{
		/// <summary>
		/// Begin at no pulse.
		/// </summary>
		StartPointNoPulse = 0,

		/// <summary>
		/// Calibrate upper left.
		/// </summary>
		UpperLeft = 1,

		/// <summary>
		/// Calibrate upper center.
		/// </summary>
		UpperCenter = 2,

		/// <summary>
		/// Calibrate upper right.
		/// </summary>
		UpperRight = 3,

		/// <summary>
		/// Calibrate mid left.
		/// </summary>
		MidLeft = 4,

		/// <summary>
		/// Calibrate mid center.
		/// </summary>
		MidCenter = 5,

		/// <summary>
		/// Calibrate mid right.
		/// </summary>
		MidRight = 6,

		/// <summary>
		/// Calibrate lower left.
		/// </summary>
		LowerLeft = 7,

		/// <summary>
		/// Calibrate lower center.
		/// </summary>
		LowerCenter = 8,

		/// <summary>
		/// Calibrate lower right.
		/// </summary>
		LowerRight = 9,
	}
}
