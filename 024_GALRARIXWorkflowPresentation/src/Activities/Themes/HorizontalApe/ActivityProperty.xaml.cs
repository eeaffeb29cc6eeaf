/*
 * Code-behind that only loads the paired XAML markup for this theme.
 */
using System.Windows;
using System.Windows.Controls;

namespace GALRARIX.Workflow.Presentation.Activities.Themes.HorizontalApe
{
	public partial class ActivityProperty
	{
		public ActivityProperty()
		{
			this.InitializeComponent();
		}
	}
}
