/*
 * A ListBoxItem with three dependency properties: IsCheckable, IsChecked and HeaderTitle. Each
 * property has a change callback that casts the sender to ExpandableListItem and writes the new
 * value back into that same property. Templates and bindings in XAML read these properties.
 */
using System.Windows;
using System.Windows.Controls;

namespace BelleRo.Controls
{
	/// <summary>
	/// A child of a ListBox that can expand to reveal children and is checkable.
	/// </summary>
	public class ExpandableListItem : ListBoxItem
	{
		#region IsCheckable
		/// <summary>
		/// Unlike IsChecked, this property binds one-way by default.
		/// </summary>
		public static readonly DependencyProperty IsCheckableProperty =
			DependencyProperty.Register("IsCheckable", typeof(bool), typeof(ExpandableListItem),
			new FrameworkPropertyMetadata(false, _HandleIsCheckableChanged));

		public bool IsCheckable
		{
			get { return (bool)GetValue(IsCheckableProperty); }
			set { SetValue(IsCheckableProperty, value); }
		}

		private void _SetIsCheckable(bool isCheckable)
		{
			IsCheckable = isCheckable;
		}

		/// <summary>
		/// The callback stores e.NewValue, which already equals the current value, so no second
		/// change notification follows and the chain stops after one call.
		/// </summary>
		private static void _HandleIsCheckableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var elt = (ExpandableListItem)d;
			elt._SetIsCheckable((bool)e.NewValue);
		}
		#endregion

		#region IsChecked
		/// <summary>
		/// Two-way by default, so a binding to IsChecked sends the item's check state back to its
		/// source without Mode=TwoWay.
		/// </summary>
		public static readonly DependencyProperty IsCheckedProperty =
				DependencyProperty.Register("IsChecked", typeof(bool), typeof(ExpandableListItem),
				new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, _HandleIsCheckedChanged));

		public bool IsChecked
		{
			get { return (bool)GetValue(IsCheckedProperty); }
			set { SetValue(IsCheckedProperty, value); }
		}
		private void _SetIsChecked(bool isChecked)
		{
			IsChecked = isChecked;
		}

		private static void _HandleIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var elt = (ExpandableListItem)d;
			elt._SetIsChecked((bool)e.NewValue);
		}
		#endregion

		#region HeaderTitle
		public static readonly DependencyProperty HeaderTitleProperty =
			DependencyProperty.Register("HeaderTitle", typeof(string), typeof(ExpandableListItem),
			new FrameworkPropertyMetadata(string.Empty, _HandleHeaderTitleChanged));

		public string HeaderTitle
		{
			get { return (string)GetValue(HeaderTitleProperty); }
			set { SetValue(HeaderTitleProperty, value); }
		}

		private void _SetHeaderTitle(string headerTitle)
		{
			HeaderTitle = headerTitle;
		}

		/// <summary>
		/// HeaderTitle defaults to an empty string; a null set later passes through the cast
		/// unchanged.
		/// </summary>
		private static void _HandleHeaderTitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var elt = (ExpandableListItem)d;
			elt._SetHeaderTitle((string)e.NewValue);
		}
		#endregion
	}
}
