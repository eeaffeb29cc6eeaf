using BelleRo.Globals;

namespace BelleRo.Acquisition
{
	/// <summary>
	/// The device usages an illumination setting tells apart, as the integer values its items'
	/// usage parameters hold.
	/// </summary>
	internal static class IlluminationUsage
	{
		public const int Shutter = (int)DeviceUsage.Shutter;
	}
}
