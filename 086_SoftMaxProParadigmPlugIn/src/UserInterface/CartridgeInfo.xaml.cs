/*
 * Window code-behind that shows a CartridgeInfoViewModel through data binding and closes itself
 * when its button is clicked.
 */
namespace SoftMaxPro.ParadigmPlugIn.UserInterface
{
	using System.Diagnostics.CodeAnalysis;
	using System.Windows;
	using System.Windows.Controls;
	using GALRARIX.SoftMaxPro.CommonWpfLibrary;

	/// <summary>
	/// Interaction logic for CartridgeInfo.xaml
	/// </summary>
	public partial class CartridgeInfo
	{
		#region Data
		private readonly CartridgeInfoViewModel mCartInfo;
		#endregion Data

		#region Constructors...

		public CartridgeInfo()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Chains to the parameterless constructor so that InitializeComponent runs before the
		/// DataContext is set to the supplied view model.
		/// </summary>
		public CartridgeInfo(CartridgeInfoViewModel cartInfo)
			: this()
		{
			mCartInfo = cartInfo;
			DataContext = mCartInfo;
		}

		#endregion Constructors...

		private void button1_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}
