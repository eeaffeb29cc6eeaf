/*
 * Runs the HASP queries that need no open feature session: reading a feature's license details,
 * fetching C2V update data from the local license manager, and applying a V2C update. Each call
 * goes straight to a static Hasp method with the vendor code from VendorCodeFarm where one is
 * needed, and converts the returned status with ToIResult.
 */
namespace GALRARIX.LicensingHASP
{
    /// <summary>
    /// Separates the driver object from the singleton driver object implementation.  This is
    /// done because the singleton is necessary throughout the entire process for GetC2V and 
    /// Update operations.
    /// </summary>
    internal class HASPDriverObjectStatic : IDriverObjectStatic
    {
        /// <summary>
        /// Output format for GetFeatureInfo, which asks for the locked, expired, disabled and
        /// usable attributes, the license element and the key id of each feature under hasp_info.
        /// LicenseActivationUtility.ProcessLicenseElementXml reads exactly these names.
        /// </summary>
        private const string c_format =
            "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>" +
            "<haspformat root=\"hasp_info\">" +
            "    <feature>" +
            "       <attribute name=\"locked\" />" +
            "       <attribute name=\"expired\" />" +
            "       <attribute name=\"disabled\" />" +
            "       <attribute name=\"usable\" />" +
            "       <element name=\"license\" />" +
            "       <hasp>" +
            "           <attribute name=\"id\" />" +
            "       </hasp>" +
            "    </feature>" +
            "</haspformat>";

        public IResult GetFeatureInfo(int feature, ref string info)
        {
            // The scope limits the query to the given feature id on HASP-SL keys; for example,
            // feature 5 produces feature id="5".
            var scope = string.Format("<?xml version=\"1.0\" encoding=\"UTF-8\" ?>" +
                                      "<haspscope>" +
                                      "   <feature id=\"{0}\">" +
                                      "       <hasp type=\"HASP-SL\" />" +
                                      "   </feature>" +
                                      "</haspscope>", feature);

            var status = Aladdin.HASP.Hasp.GetInfo(scope,
                c_format,
                VendorCodeFarm.VendorCode.Code,
                ref info);

            return status.ToIResult();
        }

        public IResult GetC2VInfo(ref string info)
        {
            const string localScope = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>" +
                                      "<haspscope>" +
                                      "    <license_manager hostname=\"localhost\" />" +
                                      "</haspscope>";
            // The updateinfo format requests the C2V data; this local constant hides the
            // class-level c_format.
            const string c_format = "<haspformat format=\"updateinfo\"/>";
            var status = Aladdin.HASP.Hasp.GetInfo(
                localScope, 
                c_format,
                VendorCodeFarm.VendorCode.Code,
                ref info);

            return status.ToIResult();
        }

        public IResult Update(string updateXml, ref string acknowledgeXml)
        {
            // The acknowledge XML produced by applying the update comes back through the ref
            // parameter.
            var status = Aladdin.HASP.Hasp.Update(updateXml, ref acknowledgeXml);
            return status.ToIResult();
        }
    }
}
