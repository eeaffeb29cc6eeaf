using System.Globalization;
using System.IO;
using System.Resources;
using Nordanix.ResourceReader;

namespace Nordanix.Controls
{
	/// <summary>
	/// Looks up the user interface texts by key in the "Apex" resource files of the 'resources'
	/// folder below the application. A key with no text, or no resource file at all, gives the
	/// key itself, so untranslated labels keep their own text.
	/// </summary>
	public static class PropertieClass
	{
		private static ResourceManager _texts;

		public static string GetText(string key)
		{
			if (_texts == null)
				_texts = ResourceManager.CreateFileBasedResourceManager("Apex", DirectoryLookup.GetBaseDir + "resources" + Path.DirectorySeparatorChar, null);
			string text = null;
			try
			{
				text = _texts.GetString(key, CultureInfo.CurrentUICulture);
			}
			catch (MissingManifestResourceException)
			{
			}
			return string.IsNullOrEmpty(text) ? key : text;
		}
	}
}
