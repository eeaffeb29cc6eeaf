/*
 * Text boxes that reject typed input character by character. Each OnPreviewTextInput marks the
 * event handled when NumericValidator refuses the new text, so that text is never inserted. Only
 * the incoming text is checked, not the resulting contents.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    public class IntegerTextBox : TextBox
    {
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // Only digits are let through; signs, separators and exponent letters are refused.
            e.Handled = !(NumericValidator.AreAllValidNumericChars(e.Text, true, false, false));
            base.OnPreviewTextInput(e);
        }

        /// <summary>
        /// This overridding function prevents the spacebar from being pressed.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                // Space Bar Pressed. 
                e.Handled = true;
            }
        }
    }

    public class DoubleTextBox : TextBox
    {
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // Accepts signs, the current decimal separator and E or e as well as digits.
            e.Handled = !(NumericValidator.AreAllValidNumericChars(e.Text, false, false, false));
            base.OnPreviewTextInput(e);
        }
    }

    public class DoubleNumericWithoutPlusMinusTextBox : TextBox
    {
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // Trimming turns whitespace-only input into an empty string, which the validator
            // accepts, so the space key is blocked separately in OnPreviewKeyDown.
            e.Handled = !(NumericValidator.AreAllValidNumericChars(e.Text.Trim(), false, true, false));
            base.OnPreviewTextInput(e);
        }

        /// <summary>
        /// This overridding function prevents the spacebar from being pressed.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                // Space Bar Pressed. 
                e.Handled = true;
            }
        }
    }

    public class IntegerWithPlusMinusTextBox : TextBox
    {
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // Signs pass at any position, so text like "5-" can be typed.
            e.Handled = !(NumericValidator.AreAllValidNumericChars(e.Text, true, false, true));
            base.OnPreviewTextInput(e);
        }
    }
}
