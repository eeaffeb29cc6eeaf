namespace BelleRo.Acquisition
{
	/// <summary>
	/// Type of acquisition to use for FRAP pulsing.
	/// </summary>
	public enum FrapMode
	{
		/// <summary>
		/// High-speed acquisition mode needed.
		/// </summary>
		HighSpeed = 0,

		/// <summary>
		/// standard timelapse acquisition
		/// </summary>
		Timelapse
	}
}
