/*
 * Holds six independent string values as auto-properties on a NotifyPropertyChanged base; their
 * setters only store the value.
 */
namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
	using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

	public class TextBoxSource : NotifyPropertyChanged
	{
		public TextBoxSource()
		{
		}

		public string UserValue1 { get; set; }

		public string UserValue2 { get; set; }

		public string UserValue3 { get; set; }

		public string UserValue4 { get; set; }

		public string UserValue5 { get; set; }

		public string UserValue6 { get; set; }
	}
}
