/*
 * Turns a parameter suite into an XML string and loads one back from an XML string, then calls
 * BroadcastAllChangeNotifications on the suite.
 */
using System.Text;
using System.Xml;
using BelleRo.Utilities.Parameters;
using System.Xml.Linq;

namespace Pellalin.NX.ViewModels
{
    public static class Helpers
    {
        public static string SuiteToXml(IXmlSerializable suite)
        {
            var stringBuilder = new StringBuilder();
            // The writer is disposed before the builder is read because XmlWriter may keep output
            // buffered until it is flushed or closed.
            using (var writer = XmlWriter.Create(stringBuilder))
            {
                suite.ToXml(writer);
            }
            return stringBuilder.ToString();
        }

        public static void SuiteFromXml(ParameterSuite suite, string xml)
        {
            suite.FromXml(XElement.Parse(xml));
            suite.BroadcastAllChangeNotifications();
        }
    }
}
