/*
 * Holds a major.minor.release version, built from three numbers or parsed from dotted text, and
 * writes it back as dotted text with invariant culture.
 */
using System;
using System.Globalization;

namespace BelleRo.Utilities
{
	/// <summary>
	/// A major.minor.release version, written as "1.0.0".
	/// </summary>
	public class ThreeDigitVersion
	{
		public ThreeDigitVersion(int majorVersion, int minorVersion, int releaseVersion)
		{
			MajorVersion = majorVersion;
			MinorVersion = minorVersion;
			ReleaseVersion = releaseVersion;
		}

		/// <summary>
		/// Reads "major.minor.release"; throws FormatException for any other form.
		/// </summary>
		public ThreeDigitVersion(string versionString)
		{
			string[] parts = versionString.Split('.');
			// Split keeps empty parts, so "1..2" passes this count check and then fails in
			// int.Parse, which also throws on text such as "x" or numbers beyond int range.
			if (parts.Length != 3)
			{
				throw new FormatException("A version must have the form major.minor.release: " + versionString);
			}
			MajorVersion = int.Parse(parts[0], CultureInfo.InvariantCulture);
			MinorVersion = int.Parse(parts[1], CultureInfo.InvariantCulture);
			ReleaseVersion = int.Parse(parts[2], CultureInfo.InvariantCulture);
		}

		public int MajorVersion { get; private set; }

		public int MinorVersion { get; private set; }

		public int ReleaseVersion { get; private set; }

		public string VersionString
		{
			// Parsing "01.2.3" and writing it back gives "1.2.3", since leading zeros are not
			// kept.
			get { return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", MajorVersion, MinorVersion, ReleaseVersion); }
		}
	}
}
