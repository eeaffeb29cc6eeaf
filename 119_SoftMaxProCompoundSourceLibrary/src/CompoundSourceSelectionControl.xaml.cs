using System.Windows.Controls;


namespace SoftMaxPro.CompoundSourceLibrary
{
	/// <summary>
	/// Interaction logic for CompoundSourceSelectionControl.xaml
	/// </summary>
	public partial class CompoundSourceSelectionControl : UserControl
	{
		public CompoundSourceSelectionControl()
		{
			InitializeComponent();
		}
	}
}
