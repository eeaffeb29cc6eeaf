/*
 * Declares four dependency properties on the parameter user control and loads its XAML layout on
 * construction. The defaults are a visible caption, editable, the default size mode and a spin
 * step of 1.0. None of them has a change callback, so this class itself never reacts to new
 * values; they take effect only through whatever binds to them.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace BelleRo.Controls
{
    /// <summary>
    /// Interaction logic for ParameterControl.xaml
    /// </summary>
    public partial class ParameterControl : UserControl
    {
		public static readonly DependencyProperty CaptionVisibilityProperty;
		public static readonly DependencyProperty IsReadOnlyProperty;
		public static readonly DependencyProperty SizeModeProperty;
		public static readonly DependencyProperty SpinStepProperty;

		public Visibility CaptionVisibility
		{
			get { return (Visibility)GetValue(CaptionVisibilityProperty); }
			set { SetValue(CaptionVisibilityProperty, value); }
		}

		public bool IsReadOnly
		{
			get { return (bool)GetValue(IsReadOnlyProperty); }
			set { SetValue(IsReadOnlyProperty, value); }
		}

		public MMTextEditorSizeMode SizeMode
		{
			get { return (MMTextEditorSizeMode)GetValue(SizeModeProperty); }
			set { SetValue(SizeModeProperty, value); }
		}

		public double SpinStep
		{
			get { return (double)GetValue(SpinStepProperty); }
			set { SetValue(SpinStepProperty, value); }
		}

		public ParameterControl()
        {
            InitializeComponent();
        }

		// Register the properties with the runtime
		static ParameterControl()
		{
			CaptionVisibilityProperty = DependencyProperty.Register(
				"CaptionVisibility",
				typeof(Visibility),
				typeof(ParameterControl),
				new PropertyMetadata(Visibility.Visible));

			IsReadOnlyProperty = DependencyProperty.Register(
				"IsReadOnly",
				typeof(bool),
				typeof(ParameterControl),
                new PropertyMetadata(false));

			// Unlike the SizeMode of MMTextEditorTool, this one neither binds two-way by default
			// nor triggers any resizing when it changes.
			SizeModeProperty = DependencyProperty.Register(
				"SizeMode",
				typeof(MMTextEditorSizeMode),
				typeof(ParameterControl),
				new FrameworkPropertyMetadata(MMTextEditorSizeMode.Default));

			// The 1.0 default matches the default of NumberEditTool.SpinStep.
			SpinStepProperty = DependencyProperty.Register(
				"SpinStep",
				typeof(double),
				typeof(ParameterControl),
				new FrameworkPropertyMetadata(1.0));
		}
    }
}
