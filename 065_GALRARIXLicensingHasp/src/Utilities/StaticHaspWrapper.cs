/*
 * Thin pass-through to the static HASP API. Each out string starts empty and is filled by
 * reference. The status is returned to the caller unchecked, except inside ReadFromSecureFile.
 * FromEntitlement creates a HaspInstanceWrapper for the given id.
 */
using Aladdin.HASP;

namespace GALRARIX.Licensing.Hasp.Utilities
{
	internal class StaticHaspWrapper : IStaticHaspWrapper
	{
		public HaspStatus GetInfo(string scope, string haspformatFormatUpdateinfo, string vendorCodeString, out string info)
		{
			info = string.Empty;
			return global::Aladdin.HASP.Hasp.GetInfo(scope, haspformatFormatUpdateinfo, vendorCodeString, ref info);
		}

		public HaspStatus ReadFromSecureFile(out string content)
		{
			content = string.Empty;
			var hasp = new global::Aladdin.HASP.Hasp(HaspFeature.Default);
			// A login failure goes through Validate with context text before any file access is
			// attempted.
			hasp.Login(Vendor.Code).Validate("While logging into default hasp instance");
			HaspStatus status;
			// The file handle is disposed before logout. The read status, not the logout status,
			// is what gets returned.
			using (HaspFile haspFile = hasp.GetFile(HaspFileId.ReadWrite))
			{
				status = haspFile.Read(ref content);
			}
			hasp.Logout();
			return status;
		}

		public HaspStatus Update(string updateXml, out string acknowledgeXml)
		{
			acknowledgeXml = string.Empty;
			return global::Aladdin.HASP.Hasp.Update(updateXml, ref acknowledgeXml);
		}

		public IHaspInstanceWrapper FromEntitlement(int entitlementId)
		{
			return new HaspInstanceWrapper(entitlementId);
		}
	}
}
