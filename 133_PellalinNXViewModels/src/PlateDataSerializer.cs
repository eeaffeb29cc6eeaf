/*
 * Turns plate dataset details into an XML string and reads them back. One constructor builds the
 * wellData document from values. The other parses such a string into typed properties, using
 * defaults for any elements that are missing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Pellalin.NX.ViewModels
{
    public class PlateDataSerializer
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
        public PlateDataSerializer(string configuration, string datasetDirectory, IEnumerable<string> wellFileNames, int xSiteCount, int ySiteCount, IEnumerable<string> wellNames)
        {
            if (null == wellNames)
            {
                wellNames = new List<string>();
            }
            var xml = new XElement("wellData",
                new XElement("configuration", configuration),
                new XElement("datasetDirectory", datasetDirectory),
                new XElement("xSiteCount", xSiteCount),
                new XElement("ySiteCount", ySiteCount),
                new XElement("wellFileNames", wellFileNames.Select(w => new XElement("wellFileName", w))),
                new XElement("wellNames", wellNames.Select(w => new XElement("wellName", w)))
                );

            SerializedData = xml.ToString();
        }

        public string SerializedData { get; private set; }
        public string Configuration { get; private set; }
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public string DatasetDirectory { get; private set; }
        public IEnumerable<string> WellFileNames { get; private set; }
        public int XSiteCount { get; private set; }
        public int YSiteCount { get; private set; }
        public IEnumerable<string> WellNames { get; private set; }

        /// <summary>
        /// Each value is taken from the first matching element found at any depth. A missing
        /// configuration or directory gives an empty string.
        /// </summary>
        public PlateDataSerializer(string xmlData)
        {
            this.SerializedData = xmlData;
            XElement xml = XElement.Parse(xmlData);
            var configurationXml = xml.Descendants("configuration").FirstOrDefault();
            Configuration = (null != configurationXml) ? configurationXml.Value : string.Empty;

            var datasetDirectoryXml = xml.Descendants("datasetDirectory").FirstOrDefault();
            DatasetDirectory = (null != datasetDirectoryXml) ? datasetDirectoryXml.Value : string.Empty;

            var xSiteCountXml = xml.Descendants("xSiteCount").FirstOrDefault();
            int xSiteCount;
            // A site count that is missing or not a valid integer defaults to 1. For example,
            // "abc" or an absent element gives 1, while "3" gives 3.
            if ((null != xSiteCountXml) && int.TryParse(xSiteCountXml.Value, out xSiteCount))
            {
                XSiteCount = xSiteCount;
            }
            else
            {
                XSiteCount = 1;
            }

            var ySiteCountXml = xml.Descendants("ySiteCount").FirstOrDefault();
            int ySiteCount;
            if ((null != ySiteCountXml) && int.TryParse(ySiteCountXml.Value, out ySiteCount))
            {
                YSiteCount = ySiteCount;
            }
            else
            {
                YSiteCount = 1;
            }

            // A missing list element yields an empty list, so WellFileNames and WellNames are
            // never null after parsing. The names are copied into the list right away rather than
            // read lazily from the XML.
            var wellFileNames = new List<string>();
            var wellFileNamesXml = xml.Descendants("wellFileNames").FirstOrDefault();
            if (null != wellFileNamesXml)
            {
                IEnumerable<string> importedWellFileNames = wellFileNamesXml.Descendants("wellFileName").Select(p => p.Value);
                wellFileNames.AddRange(importedWellFileNames);
            }
            WellFileNames = wellFileNames;

            var wellNames = new List<string>();
            var wellNamesXml = xml.Descendants("wellNames").FirstOrDefault();
            if (null != wellNamesXml)
            {
                IEnumerable<string> importedWellNames = wellNamesXml.Descendants("wellName").Select(p => p.Value);
                wellNames.AddRange(importedWellNames);
            }
            WellNames = wellNames;
        }
    }
}
