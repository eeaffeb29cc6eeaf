/*
 * Read-only pair of strings, set once in the constructor, holding a formula and the name to
 * display for it.
 */
namespace SoftMaxPro.Reduction.ViewModel
{
	public class DataSourceItem
	{
        private string mFormula = string.Empty;
        private string mDisplayName = string.Empty;

		public DataSourceItem(string formula, string displayName)
		{
			mFormula = formula;
			mDisplayName = displayName;
		}

		public string Formula
		{
			get{ return mFormula; }
		}

		public string DisplayName
		{
			get{ return mDisplayName; }
		}
	}
}
