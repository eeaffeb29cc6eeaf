using System.Windows;
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ViewController;

namespace SoftMaxProApp
{
	/// <summary>
	/// Interaction logic for BarGraphAppearance.xaml
	/// </summary>
	public partial class BarGraphAppearance : UserControl
	{
		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="BarGraphAppearance"/> class.
		/// </summary>
		public BarGraphAppearance()
		{
			// Its settings are defined only in the XAML; nothing is set from code.
			this.InitializeComponent();
		}

		#endregion
	}
}
