using System.Windows.Controls;

namespace GALRARIX.Workflow.SoftMaxPro.RunningLog
{
	/// <summary>
	/// Interaction logic for RunningLogView.xaml
	/// </summary>
	public partial class RunningLogView : UserControl
	{
		/// <summary>
		/// The view has no code behind beyond loading its XAML.
		/// </summary>
		public RunningLogView()
		{
			InitializeComponent();
		}
	}
}
