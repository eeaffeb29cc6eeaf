namespace BelleRo.Acquisition
{
	/// <summary>
	/// Types of thread-to-thread control requests that can be issued
	/// as part of an acquire loop.
	/// </summary>
	internal enum ProtocolControlRequest
	{
		/// <summary>
		/// No user request is pending.
		/// </summary>
		None,

		/// <summary>
		/// The user has requested that live mode be frozen.
		/// </summary>
		Freeze,

		/// <summary>
		/// The user has requested cancel.
		/// </summary>
		Cancel,

		/// <summary>
		/// The user has requested pause.
		/// </summary>
		Pause,

		/// <summary>
		/// The user has requested resume.
		/// </summary>
		Resume,
	}
}
