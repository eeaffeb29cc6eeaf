/*
 * A dialog window that shows one filter's details by binding to the view model it is given; its
 * only button closes the window.
 */
using System.Windows;

using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace SoftMaxPro.FilterMaxPlugIn.UserInterface
{
	/// <summary>
	/// Interaction logic for FilterInfo.xaml
	/// </summary>
	public partial class FilterInfo : CustomizableWindow
	{
		private FilterInfoViewModel mCartInfo;

		public FilterInfo()
		{
			InitializeComponent();
		}

		public FilterInfo(FilterInfoViewModel cartInfo)
			: this()
		{
			mCartInfo = cartInfo;
			this.DataContext = mCartInfo;
		}

		private void button1_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}
