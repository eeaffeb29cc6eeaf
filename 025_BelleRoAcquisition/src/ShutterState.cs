namespace BelleRo.Acquisition
{
	/// <summary>
	/// Some devices think of the shutter as Active open/closed to handle shutters with door states.
	/// </summary>
	public enum ShutterState
	{
		/// <summary>
		/// Closed
		/// </summary>
		Close,

		/// <summary>
		/// Open
		/// </summary>
		Open,

		/// <summary>
		/// Active open/closed (for devices with a door and lamp shutter).
		/// </summary>
		Active
	}
}
