/*
 * Gathers an XML plate element's metadata behind IImportMetaData by reading it once in the
 * constructor and then only handing back stored values. The InstrumentSettings child is required
 * and is shared by the read, well scan, time point and spectrum metadata objects, each of which
 * parses its own part of it. Free-form Metadata entries become key/value pairs, and formula system
 * values are always empty.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using GALRARIX.Import.Interfaces;
using GALRARIX.FileImport.Xml.Utilities;

namespace GALRARIX.FileImport.Xml.MetaData
{
	/// <summary>
	/// Provides access to metadata in the XML import format, that doesn't exist in the binary import format.
	/// </summary>
	internal class MetaDataXml : IImportMetaData
	{
		private readonly string _sourceName;
		private readonly ReadMetaDataXml _readMetaData;
		private readonly WellScanMetaDataXml _wellScanMetaData;
		private readonly TimePointMetaDataXml _timePointMetaData;
		private readonly SpectrumMetaData _spectrumMetaData;
		private readonly IEnumerable<KeyValuePair<string, string>> _nameValuePairs;
        private readonly string _plateName;

		public MetaDataXml(XElement element, string sourceName)
		{
			_sourceName = sourceName;
            // The Name attribute is read from the element passed in, not from InstrumentSettings;
            // when it is absent the string default, null, is stored and later returned by
            // GetDataContainerName.
            _plateName = element.TryGetAttributeValue<string>(SmpXml.InstrumentSettings.PlateNameAttributeName, false); //May or may not exist, ok if it doesn't
            // Throws ImportException when InstrumentSettings is missing, so construction fails
            // before any sub-metadata is built.
            var instrumentSettings = element.TryGetElement(SmpXml.InstrumentSettings.InstrumentSettingsName);
			_readMetaData = new ReadMetaDataXml(instrumentSettings);
			_wellScanMetaData = new WellScanMetaDataXml(instrumentSettings);
			_timePointMetaData = new TimePointMetaDataXml(instrumentSettings);
			_spectrumMetaData = new SpectrumMetaData(instrumentSettings);

			var metaData = element.Element(SmpXml.Metadata.RootElementName);

			// The Entry list is taken now, but Key and Value are read lazily on each enumeration,
			// so an entry lacking either attribute throws ImportException from the caller's loop
			// rather than here.
			_nameValuePairs = metaData == null 
                                    ? new Collection<KeyValuePair<string, string>>() 
                                    : (from e in metaData.TryGetElements(SmpXml.Metadata.EntryElementName)
                                        select new KeyValuePair<string, string>(e.TryGetAttributeValue<string>(SmpXml.Metadata.KeyAttributeName), 
                                                                                e.TryGetAttributeValue<string>(SmpXml.Metadata.ValueAttributeName)));
		}

		public string GetSourceInformation()
		{
			return _sourceName;
		}

		public string GetDataContainerName()
		{
			return _plateName;
		}

		public IReadMetaData GetReadMetaData()
		{
			return _readMetaData;
		}

		public ITimePointMetaData GetTimePointMetaData()
		{
			return _timePointMetaData;
		}

		public IWavelengthMetaData GetWavelengthMetaData()
		{
			return _spectrumMetaData;
		}

		public IWellScanMetaData GetWellScanMetaData()
		{
			return _wellScanMetaData;
		}

		public IEnumerable<KeyValuePair<string, string>> GetNameValuePairs()
		{
			return _nameValuePairs;
		}

		public IEnumerable<KeyValuePair<string, string>> GetFormulaSystemValues()
		{
			// A new empty collection each call; nothing is read from the XML for these values.
			return new Collection<KeyValuePair<string, string>>();
		}
	}
}
