using System.Windows;
using System.Windows.Controls;

namespace BelleRo.Controls
{
	/// <summary>
	/// Implements a RadioButton with an additional bool property, IsCheckedExtended, that is synchronized with the IsChecked property.
	/// </summary>
	/// <remarks>The IsChecked property only allows two-way data binding with the viewmodel, requiring an event handler in the view for Checked and Unchecked events.
	/// This class allows a more complete MVVM implementation without the need for event handling code in the view.  This was derived from code found here:
	/// http://stackoverflow.com/questions/6805508/why-does-my-wpf-radiobutton-two-way-is-checked-not-updating </remarks>
	public class CheckableRadioButton : RadioButton
	{
		public CheckableRadioButton()
		{
			// Both the Checked and Unchecked events are handled, so IsCheckedExtended follows the
			// button being cleared by another radio button in its group.
			AddHandler(System.Windows.Controls.Primitives.ToggleButton.CheckedEvent, new RoutedEventHandler(_IsCheckedExtendedEvent));
			AddHandler(System.Windows.Controls.Primitives.ToggleButton.UncheckedEvent, new RoutedEventHandler(_IsCheckedExtendedEvent));
		}
	
		/// <summary>
		/// Binds two-way by default, so a plain binding writes the checked state back to the view
		/// model.
		/// </summary>
		public static readonly DependencyProperty IsCheckedExtendedProperty =
				DependencyProperty.Register("IsCheckedExtended", typeof(bool),typeof(CheckableRadioButton),
				new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, _HandleIsCheckedExtendedChanged));

		public bool IsCheckedExtended
		{
			get { return (bool)GetValue(IsCheckedExtendedProperty); }
			set { SetValue(IsCheckedExtendedProperty, value); }
		}
	
		/// <summary>
		/// Copies the IsChecked value of the radio button that raised the event into
		/// IsCheckedExtended; a null (indeterminate) state is ignored.
		/// </summary>
		private void _IsCheckedExtendedEvent(object sender, RoutedEventArgs e)
		{
			RadioButton target = e.Source as RadioButton;
			if (target != null)
			{
				bool? isChecked = target.IsChecked;
				if (isChecked != null)
				{
					IsCheckedExtended = isChecked.Value;
				}
			}
		}

		private void _SetIsCheckedExtended(bool isChecked)
		{
			IsChecked = isChecked;
		}

		/// <summary>
		/// Setting IsCheckedExtended drives IsChecked, so the view model can check the button.
		/// </summary>
		private static void _HandleIsCheckedExtendedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var cb = (CheckableRadioButton)d;
			cb._SetIsCheckedExtended((bool)e.NewValue);
		}
	}
}
