/*
 * Extends the ribbon text editor tool so that its bound text is written back to its source only at
 * chosen moments: when Return is pressed during editing, or when keyboard focus leaves. This works
 * because the Text binding is overridden to update explicitly. At those moments string values
 * first pass through an optional Limiter. UpdateValueWhenFocusLost and UpdateTextBindings are
 * virtual, so subclasses can change what gets written. Separately, a limit-based SizeMode is
 * narrowed to a small or medium mode from the numeric limits of the data context parameter, both
 * when SizeMode changes and when the data context changes.
 */
#define CODE_ANALYSIS
using System;
using System.Windows;
using System.Windows.Input;

using Infragistics.Windows.Editors;
using Infragistics.Windows.Ribbon;
using BelleRo.Globals;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.Controls
{
	public class MMTextEditorTool : TextEditorTool
	{
		#region Fields
		public static readonly DependencyProperty SizeModeProperty;
		public static readonly DependencyProperty LimiterProperty;

		#endregion

		#region Constructors

		/// <summary>
		/// Static constructor to set up default values for dependency properties
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This is the way you have to override the FrameworkPropertyMetadata for a base class.")]
		static MMTextEditorTool()
		{
			// Two-way by default, so a bound size mode also receives the Small or Medium mode that
			// this class computes. The change callback is what starts that computation.
			SizeModeProperty = DependencyProperty.Register(
				"SizeMode", 
				typeof (MMTextEditorSizeMode),
				typeof (MMTextEditorTool), 
				new FrameworkPropertyMetadata(MMTextEditorSizeMode.Default, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, _HandleSizeModeChanged));

			LimiterProperty = DependencyProperty.Register("Limiter",
				typeof (IParameterLimit),
				typeof (MMTextEditorTool),
				new PropertyMetadata(null));

			// Text binds two-way but reaches its source only through explicit UpdateSource calls,
			// which UpdateTextBindings makes. Without those calls, typed text would never reach
			// the bound source.
			ValueEditor.TextProperty.OverrideMetadata(
				typeof(MMTextEditorTool),
				new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
							  null, null, true, UpdateSourceTrigger.Explicit));
		}

		#endregion

		#region Initialization

		public MMTextEditorTool()
		{
			// The preview event is raised before focus actually moves, so the value is committed
			// while the tool still holds focus.
			PreviewLostKeyboardFocus += _LostFocus;
			KeyDown += _KeyDown;
			DataContextChanged += _DataContextChanged;
		}

		
		private void _KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Source is ValueEditor)
			{
				var source = (ValueEditor)e.Source;
				// Only Return during edit mode commits. The key is marked handled, edit mode is
				// ended, and then the value is committed.
				if (source.IsInEditMode && e.Key == Key.Return)
				{
					e.Handled = true;
					EndEditMode(true, true);
					UpdateValueWhenFocusLost(e.Source);
				}
			}
		}

		private void _LostFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			// Runs when focus leaves any element inside the tool. It skips the case where the tool
			// itself held focus, which NumberEditTool handles in its own preview handler.
			if (e.OldFocus != this)
			{
				UpdateValueWhenFocusLost(e.Source);
			}
        }
        /// <summary>
        /// String values with a Limiter are rewritten only when the text differs from the original
        /// value. The limited result is then stored in Value, pushed to the text binding, and made
        /// the new original so later edits compare against it. Text equal to the original pushes
        /// nothing. Any other value type, or a missing Limiter, pushes the text binding as it is.
        /// </summary>
        protected virtual void UpdateValueWhenFocusLost(object control)
        {
            if (ValueType == typeof(string) && Limiter != null)
            {
                if (Text != (string)OriginalValue)
                {
                    var limitedValue = Limiter.LimitValue(Text);
                    if ((limitedValue != OriginalValue) || (limitedValue != Value))
                    {
                        Value = limitedValue;
                        UpdateTextBindings(control);
                        InitializeOriginalValueFromValue();
                    }
                }
            }
            else
            {
                UpdateTextBindings(control);
            }
        }

        #endregion

        #region Public Properties

		public MMTextEditorSizeMode SizeMode
		{
			get { return (MMTextEditorSizeMode)GetValue(SizeModeProperty); }
			set { SetValue(SizeModeProperty, value); }
		}
		
		public IParameterLimit Limiter
		{
			get { return (IParameterLimit)GetValue(LimiterProperty); }
			set { SetValue(LimiterProperty, value); }
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Setting UseLimits leads to _ResizeBasedOnLimits, which sets SizeMode to Small or Medium.
		/// That re-enters this callback, computes the same mode and sets it again; since the value
		/// no longer changes, no further callback follows. So UseLimits, UseLimitsMediumPlus and
		/// UseLimitsLarge are replaced whenever the parameter has a fixed limiter.
		/// </summary>
		private static void _HandleSizeModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var sizeMode = (MMTextEditorSizeMode)e.NewValue;

			if (_IsLimitBasedSizeMode(sizeMode))
			{
				_ResizeBasedOnLimits(d);
			}
		}

		private static bool _IsLimitBasedSizeMode(MMTextEditorSizeMode sizeMode)
		{
			switch (sizeMode)
			{
				case MMTextEditorSizeMode.UseLimits:
				case MMTextEditorSizeMode.UseLimitsSmall:
				case MMTextEditorSizeMode.UseLimitsMedium:
				case MMTextEditorSizeMode.UseLimitsMediumPlus:
				case MMTextEditorSizeMode.UseLimitsLarge:
					return true;
			}

			return false;
		}

		/// <summary>
		/// Integer parameters are tried first. If the data context is neither parameter type, or
		/// its limiter is not a fixed limit, SizeMode keeps the value just set.
		/// </summary>
		private static void _ResizeBasedOnLimits(DependencyObject d)
		{
			var dataContext = d.GetValue(FrameworkElement.DataContextProperty);

			var intParam = dataContext as ValueParameter<int>;
			if (intParam != null && _SetIntValueWidthBasedOnLimits(intParam, d))
				return;

			var doubleParam = dataContext as ValueParameter<double>;
			if (doubleParam != null)
				_SetDoubleValueWidthBasedOnLimits(doubleParam, d);
		}

		private static bool _SetIntValueWidthBasedOnLimits(IValue parameter, DependencyObject dependencyObject)
		{
			var limiter = parameter.Limiter as FixedLimitInt;
			if (limiter != null)
			{
				// Passing the extreme ints through the limiter yields its bounds. With limits -10
				// and 50 both magnitudes are below 100, giving Small; with limits 0 and 250 the
				// result is Medium.
				var intLimitLow = (int)limiter.LimitValue(int.MinValue);
				var intLimitHigh = (int)limiter.LimitValue(int.MaxValue);
				var sizeMode = Math.Abs(intLimitLow) < 100 && Math.Abs(intLimitHigh) < 100
				               	? MMTextEditorSizeMode.UseLimitsSmall
				               	: MMTextEditorSizeMode.UseLimitsMedium;

				dependencyObject.SetValue(SizeModeProperty, sizeMode);

				return true;
			}

			return false;
		}

		private static bool _SetDoubleValueWidthBasedOnLimits(IValue parameter, DependencyObject dependencyObject)
		{
			var limiter = parameter.Limiter as FixedLimitDouble;
			if (limiter != null)
			{
				// Same rule as for ints, using the extreme doubles. Limits -0.5 and 99.9 give
				// Small; limits 0 and 100 give Medium.
				var doubleLimitLow = (double) limiter.LimitValue(double.MinValue);
				var intLimitHigh = (double) limiter.LimitValue(double.MaxValue);
				var sizeMode = Math.Abs(doubleLimitLow) < 100 && Math.Abs(intLimitHigh) < 100
				               	? MMTextEditorSizeMode.UseLimitsSmall
				               	: MMTextEditorSizeMode.UseLimitsMedium;

				dependencyObject.SetValue(SizeModeProperty, sizeMode);

				return true;
			}

			return false;
		}

		private void _DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// After a first resize the mode is Small or Medium, which still counts as limit-based,
			// so every new data context recomputes it.
			if (_IsLimitBasedSizeMode(SizeMode))
			{
				_ResizeBasedOnLimits(this);
			}
		}

        /// <summary>
        /// Needed because Text updates only explicitly. A non-Control, or an element without a Text
        /// binding, is left alone.
        /// </summary>
        protected virtual void UpdateTextBindings(object source)
        {
            var control = source as Control;

            if (control != null)
            {
                BindingExpression bindingExpression = control.GetBindingExpression(ValueEditor.TextProperty);
                if (bindingExpression != null)
                {
                    bindingExpression.UpdateSource();
                }
            }
        }

		#endregion
}

}
