/*
 * Provides a numeric ribbon editor that holds an int or a double. The value can be stepped by
 * SpinStep from a side popup of plus and minus buttons, from the Up and Down keys, or from the
 * mouse wheel while focus is inside. Every change, stepped or typed, goes through the Limiter and
 * then the MinValue to MaxValue range. The result is then stored, pushed to the Text and Value
 * bindings, and made the new original value. Typed text is parsed on Return or when focus leaves,
 * and text that fails to parse turns the foreground maroon. The popup and the tool each close the
 * popup on mouse leave unless the mouse is over the other.
 */
#define CODE_ANALYSIS
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Ribbon;
using Key = System.Windows.Input.Key;
using BelleRo.Globals;
using BelleRo.Utilities.BaseTypes;
using static BelleRo.Utilities.ExceptionReporter;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Controls
{

	/// <summary>
	/// Holds two repeat buttons that call back into the creating tool, so holding one steps the
	/// value repeatedly. Neither the popup nor the buttons can take focus, so clicking them leaves
	/// keyboard focus in the editor.
	/// </summary>
	public class NumberEditPopup : Popup
	{
		private readonly NumberEditTool _creator;
		private readonly RoutedEventHandler _up;
		private readonly RoutedEventHandler _down;

		public RepeatButton IncrementButton { get; private set; }
		public RepeatButton DecrementButton { get; private set; }


		/// <summary>
		/// spinSize sets both the width and the height of each button; NumberEditTool passes 20.
		/// </summary>
		public NumberEditPopup(NumberEditTool creator, int spinSize)
		{
			_creator = creator;

			Focusable = false;
			IsOpen = false;

			_up = _HandleUpClick;
			_down = _HandleDownClick;

			IncrementButton = new RepeatButton
			                  	{
			                  		Width = spinSize,
			                  		Height = spinSize,
			                  		Background = Brushes.LightBlue,
			                  		Focusable = false
			                  	};
			IncrementButton.Background = Brushes.LightBlue;
			IncrementButton.Content = "+";
			IncrementButton.AddHandler(ButtonBase.ClickEvent, _up);

			DecrementButton = new RepeatButton
			                  	{
			                  		Width = spinSize,
			                  		Height = spinSize,
			                  		Background = Brushes.LightBlue,
			                  		Content = "-",
			                  		Focusable = false
			                  	};
			DecrementButton.AddHandler(ButtonBase.ClickEvent, _down);

			var panel = new StackPanel
			            	{
			            		Background = Brushes.AliceBlue,
			            		Orientation = Orientation.Vertical
			            	};
			panel.Children.Add(IncrementButton);
			panel.Children.Add(DecrementButton);

			// StaysOpen keeps the popup up when clicking outside it. Closing is left to the
			// mouse-leave handlers here and in NumberEditTool.
			StaysOpen = true;
			Child = panel;
		}

		private void _HandleUpClick(object sender, RoutedEventArgs e)
		{
			if (_creator != null)
			{
				_creator.Increment();
			}
		}

		private void _HandleDownClick(object sender, RoutedEventArgs e)
		{
			if (_creator != null)
			{
				_creator.Decrement();
			}
		}

		/// <summary>
		/// Closes only if the mouse has not moved back onto the tool, so moving from the popup to
		/// the tool keeps the buttons available.
		/// </summary>
		protected override void OnMouseLeave(MouseEventArgs e)
		{
			if (!_creator.IsMouseOver)
			{
				IsOpen = false;
			}
		}
	}



	[SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
	public class NumberEditTool : MMTextEditorTool
	{
		#region Fields

		public static readonly DependencyProperty SpinStepProperty;
		public static readonly DependencyProperty MinValueProperty;
		public static readonly DependencyProperty MaxValueProperty;

		#endregion

		#region Public Properties

		public NumberEditPopup SpinPopup { get; private set; }
		public double SpinStep
		{
			get { return (double) GetValue(SpinStepProperty); }
			set { SetValue(SpinStepProperty, value); }
		}

		public double MinValue
		{
			get { return (double) GetValue(MinValueProperty); }
			set { SetValue(MinValueProperty, value); }
		}

		public double MaxValue
		{
			get { return (double) GetValue(MaxValueProperty); }
			set { SetValue(MaxValueProperty, value); }
		}

		#endregion

		#region Construction

		/// <summary>
		/// Static constructor to set up default values for dependency properties
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This is the way you have to override the FrameworkPropertyMetadata for a base class.")]
		static NumberEditTool()
		{
			SpinStepProperty = DependencyProperty.Register("SpinStep", typeof (double), typeof (NumberEditTool),
			                                               new PropertyMetadata(1.0));

			// Unbounded by default, so only the Limiter constrains the value until a range is set.
			MinValueProperty = DependencyProperty.Register("MinValue", typeof(double), typeof(NumberEditTool),
			                                               new PropertyMetadata(double.NegativeInfinity));

			MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double), typeof(NumberEditTool),
			                                               new PropertyMetadata(double.PositiveInfinity));

			// Value, like Text in the base class, reaches its source only through explicit
			// UpdateSource calls. Its default 0 is a boxed int, so an unbound tool holds an int.
			ValueEditor.ValueProperty.OverrideMetadata(
				typeof(NumberEditTool), 
				new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
							  null, null, true, UpdateSourceTrigger.Explicit));
		}

		public NumberEditTool()
		{
			// The popup sits to the right of the tool, raised by 10 units.
			SpinPopup = new NumberEditPopup(this, 20)
			            	{
			            		Placement = PlacementMode.Right,
			            		VerticalOffset = -10,
			            		PlacementTarget = this
			            	};

			// Runs alongside the base class's own preview handler. This one acts only when the
			// tool itself held focus, which is the case the base handler skips.
			PreviewLostKeyboardFocus += _HandlePreviewLostKeyboardFocus;
		}

		#endregion

		#region Overrides

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);
			// A click puts the tool straight into edit mode.
			IsInEditMode = true;
		}

		private void _HandlePreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			if (e.OldFocus == this)
			{
				var newFocus = e.NewFocus as Control;
				// When focus moves from the tool into one of its own child controls, mouse wheel
				// capture starts. A handler added to that child ends the capture when the child
				// loses focus.
				if (newFocus != null && newFocus.IsDescendantOf(this))
				{
					MouseWheelManager.TryCaptureMouseWheel(_HandleMouseWheelMove);
					newFocus.LostKeyboardFocus += _HandleChildLostFocus;
				}
			}
		}

		private void _HandleChildLostFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			var control = e.Source as Control;
			if (control != null)
			{
				MouseWheelManager.ReleaseMouseWheel(_HandleMouseWheelMove);
				// Unsubscribing keeps one handler per focus entry, so repeated entries do not
				// stack up releases.
				control.LostKeyboardFocus -= _HandleChildLostFocus;
			}
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			if (Value != null)
			{
				// Shows the current value once the template exists; a null Value leaves Text as it
				// is.
				Text = Value.ToString();
			}
		}

		private object _ConstrainWithLimiter(object value)
		{
			return Limiter == null
			       	? value
			       	: Limiter.LimitValue(value);
		}

		/// <summary>
		/// The Limiter runs first, then the range, with the minimum applied last. For example, 12.5
		/// with MaxValue 10 gives 10, and with MinValue 5 above MaxValue 3 the result is 5. The
		/// value is stored when it differs from either the original or the current value, and the
		/// original is then reset to it.
		/// </summary>
		private void _SetValueConstrainedDouble(double value)
		{
			double limitedValue = (double)_ConstrainWithLimiter(value);

			limitedValue = Math.Min(limitedValue, MaxValue);
			limitedValue = Math.Max(limitedValue, MinValue);

			if (limitedValue != (double) OriginalValue || limitedValue != (double) (Value))
			{
				Value = limitedValue;
				UpdateTextBindings(this);
				InitializeOriginalValueFromValue();
			}
		}

		private void _SetValueConstrainedInt(int value)
		{
			// Casting an infinite or out-of-range double to int gives no usable bound, so limits
			// beyond the int range are replaced by int.MinValue and int.MaxValue. The default
			// infinities therefore become the full int range.
			var maxValue = (int) MaxValue;
			if (MaxValue > int.MaxValue) maxValue = int.MaxValue;

			var minValue = (int) MinValue;
			if (MinValue < int.MinValue) minValue = int.MinValue;

			// The Limiter must return a boxed int here, or the unboxing cast throws.
			var limitedValue = (int)_ConstrainWithLimiter(value);
			
			limitedValue = Math.Min(limitedValue, maxValue);
			limitedValue = Math.Max(limitedValue, minValue);

			if (limitedValue != (int)OriginalValue || limitedValue != (int) Value)
			{
				Value = limitedValue;
				UpdateTextBindings(this);
				InitializeOriginalValueFromValue();
			}
		}

		public void Increment()
		{
			if (ValueType == typeof (double))
			{
				// Rounding to the step's decimals removes floating drift; a step of 0.25 gives
				// 2 digits, 0.05 gives 2.
				int significantDigits = _GetSignificantDigits(SpinStep);
				// Example: 0.2 + 0.1 gives 0.30000000000000004; with a step of 0.1 this rounds to
				// 1 digit, giving 0.3.
				_SetValueConstrainedDouble(Math.Round((double) Value + SpinStep, significantDigits));
			}
			else if (ValueType == typeof (int))
			{
				// SpinStep is truncated for ints: a step of 2.7 moves by 2, and any step below 1
				// moves by 0.
				_SetValueConstrainedInt((int) Value + (int) SpinStep);
			}
			else
			{
				throw new ArgumentException("Invalid value type in NumberEditTool. Only double and int types are allowed");
			}
		}

		/// <summary>
		/// Counts the decimal places of the step's fraction by multiplying by 10 until it is whole.
		/// For example, 0.25 becomes 2.5 and then 25, giving 2. Converting to decimal first lets
		/// 0.1 end after one step, and a whole step gives 0.
		/// </summary>
		private int _GetSignificantDigits(double spinStep)
		{
			// Try and get rid of any decimal places that might exist because of the 
			// rounding necessary to compensate for math imprecision (e.g. 49+8 = 57.00000000000000001)
			var integerPart = Math.Truncate(spinStep);
			int significantDigits;

			if ((SpinStep - integerPart) <= double.Epsilon)
			{
				significantDigits = 0;
			}
			else
			{
				var fraction = (decimal)(spinStep - integerPart);
				significantDigits = 0;
				while (fraction != decimal.Truncate(fraction))
				{
					fraction *= 10;
					significantDigits++;
				}
			}
			return significantDigits;
		}

		public void Decrement()
		{
			// Unlike Increment, this tests the runtime type of Value, so a null Value reaches the
			// exception.
			if (Value is double)
			{
				int significantDigits = _GetSignificantDigits(SpinStep);
				_SetValueConstrainedDouble(Math.Round((double)Value - SpinStep, significantDigits));
			}
			else if (Value is int)
			{
				_SetValueConstrainedInt((int)Value - (int)SpinStep);
			}
			else
			{
				throw new ArgumentException("Invalid value type in NumberEditTool. Only double and int types are allowed");
			}
		}

		protected override void OnMouseEnter(MouseEventArgs e)
		{
			if (IsEnabled && !IsReadOnly)
			{
				// Shows the spin buttons on hover only when the value can be changed.
				SpinPopup.IsOpen = true;
			}
		}

		protected override void OnMouseLeave(MouseEventArgs e)
		{
			// Leaving toward the popup keeps it open; the popup's own mouse-leave handler closes
			// it later.
			if (!SpinPopup.IsMouseOver)
			{
				SpinPopup.IsOpen = false;
			}
		}

		private void _HandleMouseWheelMove(double change)
		{
			// Acts only while focus is inside the tool. The sign of the wheel change picks the
			// direction, and zero does nothing.
			if (IsEnabled && IsFocusWithin && !IsReadOnly)
			{
				if (change > 0.0)
				{
					Increment();
				}
				else if (change < 0.0)
				{
					Decrement();
				}
			}
		}

		/// <summary>
		/// Internal utility function used by _ParseTextToValue to convert a string input to a requested type.
		/// </summary>
		/// <remarks>Not sure this would work for types other than int and double.</remarks>
		/// <typeparam name="T">The type to parse into.</typeparam>
		/// <param name="input">The input string.</param>
		/// <param name="value">The value that was parsed.</param>
		/// <returns>Returns true if the parse succeeds.</returns>
		private static bool _TryParseToType<T>(string input, ref T value)
		{
			// Parse errors are reported at debug level and return false with value untouched. A
			// type other than double or int also returns false.
			bool success = false;

			try
			{
				if (typeof(T) == typeof(double))
				{
					// NumberStyles.Number in the current culture accepts group separators, a sign
					// and surrounding spaces, but no exponent. For int, "12.00" parses as 12,
					// while "12.5" raises OverflowException and so fails.
					value = (T)(object)double.Parse(input, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.CurrentCulture);
					success = true;
				}
				else if (typeof(T) == typeof(int))
				{
					value = (T)(object)int.Parse(input, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.CurrentCulture);
					success = true;
				}
			}
			catch (ArgumentNullException ex)
			{
				Reporter.HandleException(ex, ExceptionStatus.Debug);
			}
			catch (FormatException ex)
			{
				Reporter.HandleException(ex, ExceptionStatus.Debug);
			}
			catch (OverflowException ex)
			{
				Reporter.HandleException(ex, ExceptionStatus.Debug);
			}

			return success;
		}

		private void _ParseTextToValue()
		{
			// Black is restored before parsing, so the maroon left by an earlier failure clears
			// once the text parses. A null Value matches neither branch and parses nothing.
			Foreground = Brushes.Black;

			if (Value is double)
			{
				var parsedVal = 0.0;

				if (_TryParseToType(Text, ref parsedVal))
				{
					_SetValueConstrainedDouble(parsedVal);
				}
				else
				{
					Foreground = Brushes.Maroon;
				}
			}

			if (Value is int)
			{
				var parsedVal = 0;
				if (_TryParseToType(Text, ref parsedVal))
				{
					_SetValueConstrainedInt(parsedVal);
				}
				else
				{
					Foreground = Brushes.Maroon;
				}
			}
		}

        /// <summary>
        /// Replaces the base class's string limiter path with numeric parsing. The base class calls
        /// it on Return during edit mode and when focus leaves a child.
        /// </summary>
        protected override void UpdateValueWhenFocusLost(object control)
		{
			_ParseTextToValue();
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);

			if (!IsEnabled || IsReadOnly) return;

			switch (e.Key)
			{
				case Key.Return:
					// Return also parses on key up, while the Up and Down arrows step the value.
					_ParseTextToValue();
					break;

				case Key.Up:
					Increment();
					break;

				case Key.Down:
					Decrement();
					break;
			}
		}

        /// <summary>
        /// Pushes Text through the base class, then the Value binding. If that binding's data item
        /// is another NumberEditTool, that tool's bindings are pushed too, so a chain of tools
        /// bound to one another passes the change along.
        /// </summary>
        protected override void UpdateTextBindings(object source)
		{
            base.UpdateTextBindings(source);

            var control = source as Control;
            if (control != null)
            {
                BindingExpression bindingExpression = control.GetBindingExpression(ValueEditor.ValueProperty);
                if (bindingExpression != null)
                {
                    bindingExpression.UpdateSource();

                    var tool = bindingExpression.DataItem as NumberEditTool;

                    if (tool != null)
                    {
                        tool.UpdateTextBindings(tool);
                    }
                }
            }
        }


        #endregion
    }
}
