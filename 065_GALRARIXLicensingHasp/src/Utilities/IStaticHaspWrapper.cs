/*
 * Abstraction over the static HASP API calls and over creating per-entitlement instances.
 */
using Aladdin.HASP;

namespace GALRARIX.Licensing.Hasp.Utilities
{
	internal interface IStaticHaspWrapper
	{
		HaspStatus GetInfo(string scope, string haspformatFormatUpdateinfo, string vendorCodeString, out string info);
		HaspStatus ReadFromSecureFile(out string content);
		HaspStatus Update(string updateXml, out string acknowledgeXml);
		IHaspInstanceWrapper FromEntitlement(int entitlementId);
	}
}
