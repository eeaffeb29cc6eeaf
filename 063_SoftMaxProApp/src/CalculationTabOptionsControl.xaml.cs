using SoftMaxPro.ViewController.ViewModel;


namespace SoftMaxProApp
{
	/// <summary>
	/// Interaction logic for CalculationTabOptionsControl.xaml.
	/// </summary>
	public partial class CalculationTabOptionsControl
	{
		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CalculationTabOptionsControl"/> class.
		/// </summary>
		/// <param name="tabOptionsViewModel">
		/// The tab Options View Model.
		/// </param>
		public CalculationTabOptionsControl(CalculationOptionsViewModel tabOptionsViewModel)
		{
			this.InitializeComponent();
			// Every binding in the panel reads from this view model, so it must not be null.
			this.DataContext = tabOptionsViewModel;
		}

		#endregion
	}
}
