using System.Xml.Linq;
using GALRARIX.Import.Interfaces;
using GALRARIX.FileImport.Xml.Utilities;

namespace GALRARIX.FileImport.Xml.MetaData
{
	/// <summary>
	/// Metadata specific to the Well Scan features, extracted from an XML import file.
	/// </summary>
	/// <remarks>
	/// This class is supposed to have the same contract as the binary version to make it seamless for taking in
	/// a file format.
	/// </remarks>
	internal class WellScanMetaDataXml : IWellScanMetaData
	{
		private readonly string _wellScanPattern;
		private readonly int _wellPointDensity;

		/// <summary>
		/// The element must be non-null, since Element is called on it directly.
		/// </summary>
		public WellScanMetaDataXml(XElement xElement)
		{
			var wellScanSettings = xElement.Element(SmpXml.InstrumentSettings.WellScanSettingsElementName);

			// With no well-scan settings element, density stays 0 and the pattern stays null; no
			// error is raised.
			if (wellScanSettings == null)
				return;

			// If the child element is missing, the call throws an ImportException instead of
			// returning a default.
			_wellPointDensity = wellScanSettings.TryGetElementValue<int>(SmpXml.InstrumentSettings.WellScanDensityElementName, true);
			_wellScanPattern = wellScanSettings.TryGetElementValue<string>(SmpXml.InstrumentSettings.WellScanPatternElementName, true);
		}

		public int GetWellPointsDensity()
		{
			return _wellPointDensity;
		}

		public string GetWellScanPattern()
		{
			return _wellScanPattern;
		}
	}
}
