using System;
using System.Linq;
using GALRARIX.Import.Interfaces;
using GALRARIX.FileImport.Xml.Properties;

namespace GALRARIX.FileImport.Xml.Utilities
{
	internal class XmlTimeSpanParser
	{
		/// <summary>
		/// Parse a time span from a string. Only supports limited format (see implementation below).
		/// </summary>
		public TimeSpan Parse(string time)
		{
			// A part that is not an integer makes int.Parse throw FormatException, not
			// ImportException; a null input throws NullReferenceException.
			var parts = time.Split(':').Select(int.Parse).ToList();

			// Time Formats:  SS, MM:SS, HH:MM:SS
			switch (parts.Count())
			{
				// Examples: "90" gives 1:30, "2:05" gives 2:05, and "1:00:00" gives one hour.
				// Values beyond 59 are accepted and carried over.
				case 1:
					return new TimeSpan(0, 0, parts[0]);
				case 2:
					return new TimeSpan(0, parts[0], parts[1]);
				case 3:
					return new TimeSpan(parts[0], parts[1], parts[2]);
			}

			// This is reached for four or more parts, such as "1:2:3:4".
			throw new ImportException(string.Format(Resources.KineticTimeSettingsFormatError, time));
		}
	}
}
