namespace BelleRo.Acquisition
{
	using BelleRo.Utilities.BaseTypes;

	/// <summary>
	/// An item that can be pushed from the acquisition queue into the device queue.
	/// </summary>
	public interface IAcquisitionNextStepMoveItem
	{
		/// <summary>
		/// Gets the type of the item.  This will be used to
		///	determine whether to push the item into the hardware
		/// queue (and in what order).
		/// </summary>
		ProtocolQueueItemType ItemType
		{
			// This value decides whether the item is sent to the hardware queue and in what order.
			get;
		}

		/// <summary>
		/// Push the item onto the hardware queue.
		/// </summary>
		void PushToHardwareQueue();
	}
}
