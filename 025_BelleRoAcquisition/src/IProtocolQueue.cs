namespace BelleRo.Acquisition
{
	using BelleRo.Utilities.BaseTypes;

	/// <summary>
	/// Mm2 queue
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage(@"Microsoft.Naming", @"CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
	public interface IProtocolQueue
	{
		/// <summary>
		/// Gets the PlaneLocation object that constitutes the location of the next image to
		/// be snapped.
		/// </summary>
		PlaneLocation PlaneLocation
		{
			// The returned object is changed in place by the series to record the next plane's
			// indices.
			get;
		}

		/// <summary>
		/// Gets or sets the Center Z as set in set reference.
		/// </summary>
		double CenterZ
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets the travel offset to apply to the center z.
		/// </summary>
		double TravelOffset
		{
			// TravelOffset is held apart from the Z offset that SetZOffset sets.
			get; set;
		}

		/// <summary>
		/// Push a new position item onto the end of the queue.
		/// </summary>
		/// <param name="item">The item to add.</param>
		void Push(IAcquisitionNextStepMoveItem item);

		/// <summary>
		/// clears the queue.
		/// </summary>
		void Clear();

		/// <summary>
		/// Push all current queue items onto the hardware queue.
		/// </summary>
		void PushAllToHardwareQueue();

		/// <summary>
		/// Pushes the items that need to be set in the hardware device queue in preparation for
		/// the next acquisition.
		/// </summary>
		/// <param name="settings">A ProtocolActionSettings object that contains all the peipheral items that need to be enabled or disabled.</param>
		/// <param name="acquisitionRunningState">The AcquisitionRunningState object that contains information about the current state of the acquisition run.</param>
		void PushPeripheralItemsToHardwareQueue(ProtocolActionsSetting settings, AcquisitionRunningState acquisitionRunningState);

		/// <summary>
		/// Pushes the items that need to be set in the hardware device queue in preparation for
		/// the next acquisition.
		/// </summary>
		void PushCameraSettingsToHardwareQueue();

		/// <summary>
		/// Calculates the value of the z position, taking into account the CenterZ value
		/// </summary>
		/// <returns>The new value of the z position, taking into account the CenterZ value.</returns>
		double CalculateZPosition();

		/// <summary>
		/// Set the base z offset
		/// </summary>
		/// <param name="zOffset">The new value of the z offset</param>
		void SetZOffset(double zOffset);

		/// <summary>
		/// Sets the incremental z offset.
		/// </summary>
		/// <param name="zRelative">New z value</param>
		void SetZRelative(double zRelative);
	}
}
