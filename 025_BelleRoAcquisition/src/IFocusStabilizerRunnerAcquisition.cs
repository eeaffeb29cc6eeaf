namespace BelleRo.Acquisition
{
	/// <summary>
	/// Provides access to focus stabilizer related methods for the acquisition protocol.
	/// </summary>
	public interface IFocusStabilizerRunnerAcquisition
	{
		/// <summary>
		/// Run one-shot focus
		/// </summary>
		/// <param name="offset">offset from current plane position to use when focusing.</param>
		/// <returns>Returns actual position where it ended up focusing.</returns>
		double DoRunOneShot(double offset);

		/// <summary>
		/// Enables continuous on the current thread.
		/// </summary>
		/// <param name="offset">The offset needed to force focus stabilizer into continuous mode.</param>
		/// <param name="enable">if set to <c>true</c> [enable].</param>
		void DoEnableContinuous(object offset, bool enable);
	}
}
