namespace BelleRo.Acquisition
{
	/// <summary>
	/// Status of the Frap Pulse state machine.
	/// </summary>
	[Globals.AgentSmithIgnore]
	public enum FrapPulseStatus
	{
		/// <summary>
		/// Frap pulse is Idle.
		/// </summary>
		Idle = 0,

		/// <summary>
		/// Frap pulse is running.
		/// </summary>
		Running
	}
}
