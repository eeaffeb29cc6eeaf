namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
	/// <summary>
	/// Strings used in UsbSn search for MiniMax device and descriptor.
	/// </summary>
	internal static class PellalinConstants
	{
		public const string MiniMaxDeviceName = "SpectraMax MiniMax";
		/// <summary>
		/// This is used as a fallback device ID in SmmDeviceIds.
		/// </summary>
		public const string UsbSnDefaultFtdi = "B";
        public const string UsbSnSmm = "008F0000B";

		/// <summary>
		/// Alternate device names we accept; we want the first one available.
		/// </summary>
        public static readonly string[] SmmDeviceIds = new[] { UsbSnSmm, UsbSnDefaultFtdi };
	}
}
