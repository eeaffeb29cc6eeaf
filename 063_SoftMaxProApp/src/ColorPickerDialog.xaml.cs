using System.Windows;
using System.Windows.Media;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace SoftMaxProApp
{
	/// <summary>
	/// Interaction logic for ColorPickerDialog.xaml
	/// </summary>
	public partial class ColorPickerDialog : CustomizableWindow
	{
		public ColorPickerDialog()
		{
			InitializeComponent();
			// Sets the Window so that the Maximize and Minimize Buttons do not show up
			ModifyWindow(SystemMenuMode.UseCustom);
		}

		/// <summary>
		/// Chains to the parameterless constructor first so the picker exists before the initial
		/// colour is assigned.
		/// </summary>
		public ColorPickerDialog(Color color) : this()
		{
			ColorPicker.SelectedColor = color;
		}

		public Color SelectedColor
		{
			get
			{
				return ColorPicker.SelectedColor;
			}
		}

		/// <summary>
		/// Handles the Click event of the OK button.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void buttonOK_Click(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult closes a window shown with ShowDialog. Callers should read
			// SelectedColor only after a true result.
			DialogResult = true;
		}

		private void ColorPicker_Loaded(object sender, RoutedEventArgs e)
		{
		}
	}
}
