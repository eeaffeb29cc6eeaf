namespace BelleRo.Acquisition
{
	/// <summary>
	/// The possible types of item that can be pushed onto the queue.
	/// </summary>
	public enum ProtocolQueueItemType
	{
		/// <summary>
		/// An illumination setting to be applied.
		/// </summary>
		IlluminationSetting = 0,

		/// <summary>
		/// A non-channel dependent camera setting such as exposure or resolution.
		/// </summary>
		NonPerChannelCameraSettings,

		/// <summary>
		/// A channel-dependent camera setting such as binning/offset.
		/// </summary>
		PerChannelCameraSettings,

		/// <summary>
		/// A setting involving movement of the z-axis.
		/// </summary>
		ZPositionSetting,

		/// <summary>
		/// A panning table movement.
		/// </summary>
		StagePositionSetting,

		/// <summary>
		/// A per channel device setting.
		/// </summary>
		PerChanelDeviceSettings,
	}
}
