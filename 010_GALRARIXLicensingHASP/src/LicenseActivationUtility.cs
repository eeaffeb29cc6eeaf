/*
 * Helpers for the HASP XML used during activation: one parses feature info into a Feature, and the
 * other escapes C2V text so it can be embedded in the SOAP request.
 */
#region Using Directives

using System.Linq;
using System.Security;
using System.Xml.Linq;

#endregion

namespace GALRARIX.LicensingHASP
{
    internal static class LicenseActivationUtility
    {
        internal static Feature ProcessLicenseElementXml(string info)
        {
            // Each feature's four attributes are cast to bool, and its license children become a
            // LicenseType. A missing attribute or license element makes this throw rather than
            // return null.
            var elements = XDocument.Parse(info)
                    .Element("hasp_info")
                    .Elements("feature")
                    .Select(f => new {f, le = f.Element("license")})
                    .Select(f => new Feature(
                        (bool)f.f.Attribute("locked"),
                        (bool)f.f.Attribute("disabled"),
                        (bool)f.f.Attribute("expired"),
                        (bool)f.f.Attribute("usable"),
                        new LicenseType(
                            (string)f.le.Element("license_type"),
                            (string)f.le.Element("time_start"),
                            (string)f.le.Element("total_time"))));

            // Only the first feature marked usable is returned; with none usable the result is
            // null.
            return elements.FirstOrDefault(element => element.Usable);
        }

        /// <summary>
        /// SecurityElement.Escape replaces &lt;, &gt;, &amp;, quotes and apostrophes with XML
        /// entities.
        /// </summary>
        internal static string ProcessC2V(string c2v)
        {
            // Convert xml compatible text into a string server can handle
            return SecurityElement.Escape(c2v);
        }
    }
}
