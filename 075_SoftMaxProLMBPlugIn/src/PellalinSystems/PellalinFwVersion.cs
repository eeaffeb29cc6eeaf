/*
 * Splits a dotted version string into Major, Minor and Build. A missing or non-numeric part leaves
 * Major or Minor at int.MinValue and Build empty, so "1.x" gives Major 1 and Minor int.MinValue.
 * Parse needs a non-null string.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
	internal class PellalinFwVersion
	{
		internal static PellalinFwVersion Parse (string version)
		{
			return new PellalinFwVersion (version.Split ('.'));
		}

		private PellalinFwVersion ()
		{
			Major = int.MinValue;
			Minor = int.MinValue;
			Build = "";
		}

		private PellalinFwVersion (string[] version) : this ()
		{
			if (version == null)
				return;
			int ver;
			if (version.Length >= 1 && int.TryParse (version [0], out ver))
				Major = ver;
			if (version.Length >= 2 && int.TryParse (version [1], out ver))
				Minor = ver;
			if (version.Length >= 3)
				Build = version [2].Trim ();
		}

		internal int Major { get; private set; }

		internal int Minor { get; private set; }

		internal string Build { get; private set; }
	}
}
