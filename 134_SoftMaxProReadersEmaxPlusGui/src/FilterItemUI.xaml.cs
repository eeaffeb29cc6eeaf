/*
 * Shows one filter row bound directly to its filter item.
 */
using System.Windows.Controls;

namespace SoftMaxPro.ReadersEmaxPlusGui
{
	public partial class FilterItemUI
	{
		public FilterItemUI(IFilterItem filterItem)
		{
			InitializeComponent();
			
			DataContext = filterItem;
		}
	}
}
