namespace BelleRo.Acquisition
{
	using BelleRo.Utilities.BaseTypes;

	/// <summary>
	/// Internal interface used to send messages between protocol series levels.
	/// </summary>
	internal interface IProtocolSeriesInternal
	{
		/// <summary>
		/// Move to a specific position within a series.
		/// </summary>
		/// <param name="position">The location to move to.</param>
		void MoveToPosition(PlaneLocation position);

		/// <summary>
		/// Send a notification that the acquisition is complete.
		/// </summary>
		void AcquisitionComplete();
	}
}
