/*
 * Vendor code string used for the HASP login and info calls shown.
 */
namespace GALRARIX.Licensing.Hasp.Utilities
{
	internal static class Vendor
	{
		internal const string Code = "YOUR_HASP_VENDOR_CODE";
	}
}
