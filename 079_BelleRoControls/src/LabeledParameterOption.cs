/*
 * Builds its own content in code rather than in XAML: a TextBlock and a ComboBox in a DockPanel,
 * each bound back to this control as source. Label, Options and SelectedIndex drive the view, and
 * a user's choice flows back out through SelectedIndex.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BelleRo.Controls
{
	/// <summary>
	/// A label beside a drop-down list of options; SelectedIndex binds two-way by default.
	/// </summary>
	public class LabeledParameterOption : UserControl
	{
		public static readonly DependencyProperty LabelProperty =
				DependencyProperty.Register("Label", typeof(string), typeof(LabeledParameterOption), new FrameworkPropertyMetadata(string.Empty));

		public static readonly DependencyProperty OptionsProperty =
				DependencyProperty.Register("Options", typeof(object), typeof(LabeledParameterOption), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// The default of -1 is the ComboBox value for no selection, so nothing is chosen until a
		/// caller sets an index.
		/// </summary>
		public static readonly DependencyProperty SelectedIndexProperty =
				DependencyProperty.Register("SelectedIndex", typeof(int), typeof(LabeledParameterOption),
				new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		/// <summary>
		/// Whether automated UI tests may drive this control.
		/// </summary>
		public static readonly DependencyProperty IsTestableProperty =
				DependencyProperty.Register("IsTestable", typeof(bool), typeof(LabeledParameterOption), new FrameworkPropertyMetadata(true));

		public LabeledParameterOption()
		{
			var label = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 8, 0) };
			label.SetBinding(TextBlock.TextProperty, new Binding("Label") { Source = this });
			var options = new ComboBox();
			options.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Options") { Source = this });
			// This inner binding is also two-way, so a pick in the list writes its index to
			// SelectedIndex and from there on to any outer two-way binding.
			options.SetBinding(ComboBox.SelectedIndexProperty, new Binding("SelectedIndex") { Source = this, Mode = BindingMode.TwoWay });
			// The label docks left and the ComboBox is added last, so the DockPanel's default
			// last-child fill gives the list the remaining width.
			DockPanel.SetDock(label, Dock.Left);
			var panel = new DockPanel();
			panel.Children.Add(label);
			panel.Children.Add(options);
			Content = panel;
		}

		public string Label
		{
			get { return (string)GetValue(LabelProperty); }
			set { SetValue(LabelProperty, value); }
		}

		public object Options
		{
			get { return GetValue(OptionsProperty); }
			set { SetValue(OptionsProperty, value); }
		}

		public int SelectedIndex
		{
			get { return (int)GetValue(SelectedIndexProperty); }
			set { SetValue(SelectedIndexProperty, value); }
		}

		public bool IsTestable
		{
			get { return (bool)GetValue(IsTestableProperty); }
			set { SetValue(IsTestableProperty, value); }
		}
	}
}
