/*
 * Converts the KineticSettings run time and interval into seconds once, at construction, and
 * serves them through two getters. The text is parsed by XmlTimeSpanParser. Format and overflow
 * failures surface as ImportException, with the original exception kept as the inner exception.
 * Without a KineticSettings element, both values keep their default of 0.
 */
using System;
using System.Xml.Linq;
using GALRARIX.Import.Interfaces;
using GALRARIX.FileImport.Xml.Utilities;
using GALRARIX.FileImport.Xml.Properties;

namespace GALRARIX.FileImport.Xml.MetaData
{
	internal class TimePointMetaDataXml : ITimePointMetaData
	{
		private readonly double _runTime;
		private readonly double _interval;

		private readonly XmlTimeSpanParser _timerSpanParser;

		public TimePointMetaDataXml(XElement xElement)
		{
			var kineticSettingsElement = xElement.Element("KineticSettings");
			// The parser must be created before the two reads below, because they call
			// GetSecondsFromString.
			_timerSpanParser = new XmlTimeSpanParser();

			if (kineticSettingsElement != null)
			{
				// Reads and copies of the time setting value information and transformed into seconds saved for easy calculation
				_runTime = GetSecondsFromString(kineticSettingsElement.TryGetElementValue<string>("RunTime", true));
				_interval = GetSecondsFromString(kineticSettingsElement.TryGetElementValue<string>("KineticInterval", true));
			}
		}

		private double GetSecondsFromString(string time)
		{
			try
			{
				var timerSpan = _timerSpanParser.Parse(time);
				return timerSpan.TotalSeconds;
			}
			catch (FormatException e)
			{
				throw new ImportException(Resources.KineticTimeSettingsTimeFormatError, e);
			}
			catch (OverflowException e)
			{
				throw new ImportException(Resources.KineticTimeSettingsTimeFormatError, e);
			}
		}

		public double GetRunTimeInSeconds()
		{
			return _runTime;
		}

		public double GetTimeIntervalInSeconds()
		{
			return _interval;
		}
	}
}
