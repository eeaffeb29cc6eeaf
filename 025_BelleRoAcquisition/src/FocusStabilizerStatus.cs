namespace BelleRo.Acquisition
{
	/// <summary>
	/// Possible states the FocusStabilizerRunner can be in
	/// </summary>
	public enum FocusStabilizerStatus
	{
		/// <summary>
		/// No focus stabilization command currently running.
		/// </summary>
		Idle = 0,

		/// <summary>
		/// Focus stabilization currently running.
		/// </summary>
		Running
	}
}
