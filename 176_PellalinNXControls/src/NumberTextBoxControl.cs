/*
 * Two text boxes built on a shared number-text base that screen typed text before the base sees
 * it. Each passes the text of every preview input event to a UserInputFilters predicate, integer
 * or fixed-point, and marks rejected input as handled instead of forwarding it.
 */
using Pellalin.NX.ViewModels;
using System.Windows;
using System.Windows.Input;


namespace Pellalin.NX.Controls
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Simple extensions of the base")]
    public class IntegerTextBox : NumberTextControlBase
    {
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (UserInputFilters.IntegerInputTextFilter(e.Text))
            {
                base.OnPreviewTextInput(e);
            }
            else
            {
                // Marking the event handled stops the rejected characters being inserted.
                e.Handled = true;  // do not call the base function
            }
        }
    }


    public class FixedPointTextBox : NumberTextControlBase
    {
        protected  override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // Same pattern as the integer box, but with the fixed-point filter deciding what may
            // be typed.
            if (UserInputFilters.FixedPointInputTextFilter(e.Text))
            {
                base.OnPreviewTextInput(e);
            }
            else
            {
                e.Handled = true;   // do not call the base function
            }
        }
    }
}
