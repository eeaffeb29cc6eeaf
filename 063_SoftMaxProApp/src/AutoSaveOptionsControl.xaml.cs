using System.Windows.Controls;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxProApp
{
	/// <summary>
	/// Interaction logic for AutoSaveOptionsControl.xaml
	/// </summary>
	public partial class AutoSaveOptionsControl : UserControl
	{
		/// <summary>
		/// initializes a new instance of the AutoSaveOptionsControl class.
		/// </summary>
		/// <param name="autoSaveOptionsViewModel">Viewmodel that contains information how to auto save</param>
		public AutoSaveOptionsControl(AutoSaveOptionsViewModel autoSaveOptionsViewModel)
		{
			InitializeComponent();
			// The view model is the binding source for the whole control.
			DataContext = autoSaveOptionsViewModel;
		}

		/// <summary>
		/// Disposes the instance
		/// </summary>
		public void Dispose()
		{
		}
	}
}
