/*
 * Declares eight dependency properties with plain CLR wrappers. Five are caption strings
 * defaulting to empty, two are Visibility values defaulting to Visible, and Settings is an untyped
 * object defaulting to null. No content is built here, so the values appear only where markup
 * binds to them.
 */
using System.Windows;
using System.Windows.Controls;

namespace BelleRo.Controls
{
	/// <summary>
	/// Holds the labels and the chart settings that a chart-settings editor shows: a title, the captions
	/// of its values/percent and show/hide choices, and the visibility of its parts.
	/// </summary>
	public class LabeledParameterChartSettings : UserControl
	{
		/// <summary>
		/// Caption strings default to string.Empty rather than null, so an unset caption reads as
		/// an empty string unless null is set explicitly.
		/// </summary>
		public static readonly DependencyProperty LabelProperty =
				DependencyProperty.Register("Label", typeof(string), typeof(LabeledParameterChartSettings), new FrameworkPropertyMetadata(string.Empty));

		public static readonly DependencyProperty ValuesLabelProperty =
				DependencyProperty.Register("ValuesLabel", typeof(string), typeof(LabeledParameterChartSettings), new FrameworkPropertyMetadata(string.Empty));

		public static readonly DependencyProperty PercentLabelProperty =
				DependencyProperty.Register("PercentLabel", typeof(string), typeof(LabeledParameterChartSettings), new FrameworkPropertyMetadata(string.Empty));

		/// <summary>
		/// EnabledLabel and DisableLabel differ in word form, so bindings must use these exact
		/// registered names.
		/// </summary>
		public static readonly DependencyProperty EnabledLabelProperty =
				DependencyProperty.Register("EnabledLabel", typeof(string), typeof(LabeledParameterChartSettings), new FrameworkPropertyMetadata(string.Empty));

		public static readonly DependencyProperty DisableLabelProperty =
				DependencyProperty.Register("DisableLabel", typeof(string), typeof(LabeledParameterChartSettings), new FrameworkPropertyMetadata(string.Empty));

		/// <summary>
		/// Both visibilities start as Visible, so every part shows until a caller collapses it.
		/// </summary>
		public static readonly DependencyProperty LabelAndEnabledVisibilityProperty =
				DependencyProperty.Register("LabelAndEnabledVisibility", typeof(Visibility), typeof(LabeledParameterChartSettings), new FrameworkPropertyMetadata(Visibility.Visible));

		public static readonly DependencyProperty ValuesVisibilityProperty =
				DependencyProperty.Register("ValuesVisibility", typeof(Visibility), typeof(LabeledParameterChartSettings), new FrameworkPropertyMetadata(Visibility.Visible));

		/// <summary>
		/// Typed object with a null default, so any settings object is stored without a type check
		/// and reads as null until bound.
		/// </summary>
		public static readonly DependencyProperty SettingsProperty =
				DependencyProperty.Register("Settings", typeof(object), typeof(LabeledParameterChartSettings), new FrameworkPropertyMetadata(null));

		public string Label
		{
			get { return (string)GetValue(LabelProperty); }
			set { SetValue(LabelProperty, value); }
		}

		public string ValuesLabel
		{
			get { return (string)GetValue(ValuesLabelProperty); }
			set { SetValue(ValuesLabelProperty, value); }
		}

		public string PercentLabel
		{
			get { return (string)GetValue(PercentLabelProperty); }
			set { SetValue(PercentLabelProperty, value); }
		}

		public string EnabledLabel
		{
			get { return (string)GetValue(EnabledLabelProperty); }
			set { SetValue(EnabledLabelProperty, value); }
		}

		public string DisableLabel
		{
			get { return (string)GetValue(DisableLabelProperty); }
			set { SetValue(DisableLabelProperty, value); }
		}

		/// <summary>
		/// WPF rejects a value of any other type at SetValue, so this cast only ever sees a
		/// Visibility.
		/// </summary>
		public Visibility LabelAndEnabledVisibility
		{
			get { return (Visibility)GetValue(LabelAndEnabledVisibilityProperty); }
			set { SetValue(LabelAndEnabledVisibilityProperty, value); }
		}

		public Visibility ValuesVisibility
		{
			get { return (Visibility)GetValue(ValuesVisibilityProperty); }
			set { SetValue(ValuesVisibilityProperty, value); }
		}

		public object Settings
		{
			get { return GetValue(SettingsProperty); }
			set { SetValue(SettingsProperty, value); }
		}
	}
}
