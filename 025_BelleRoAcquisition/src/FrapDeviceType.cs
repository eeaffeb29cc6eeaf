namespace BelleRo.Acquisition
{
	/// <summary>
	/// Possible types of frap pulsing devices.
	/// </summary>
	public enum FrapDeviceType
	{
		/// <summary>
		/// single point firing device
		/// </summary>
		SinglePoint,

		/// <summary>
		/// point scanner device
		/// </summary>
		PointScan,

		/// <summary>
		/// mask device
		/// </summary>
		Mask,

		/// <summary>
		/// frap dummy device
		/// </summary>
		Unknown
	}
}
