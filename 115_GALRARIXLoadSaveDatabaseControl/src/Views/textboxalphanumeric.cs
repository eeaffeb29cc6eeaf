/*
 * TextBox that, during initialization, replaces any validation rules on its Text binding with the
 * database document and path name rule. It also selects all text when it receives focus, so typing
 * overwrites the old name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace GALRARIX.LoadSaveDatabaseControl.Views
{
    public class TextboxAlphaNumeric : TextBox
    {
        protected override void OnInitialized(EventArgs e)
        {
            // This runs before base.OnInitialized, and the Text binding's rules are cleared first
            // so the name rule is the only one applied.
            var bindingExpression = BindingOperations.GetBinding(this, TextProperty);
            if (bindingExpression != null)
            {
                bindingExpression.ValidationRules.Clear();
                bindingExpression.ValidationRules.Add(new DatabaseDocumentAndPathNameValidationRule());
            }

            // This changes only a binding placed on Validation.HasError; the Text binding's
            // NotifyOnValidationError is left as declared.
            bindingExpression = BindingOperations.GetBinding(this, Validation.HasErrorProperty);
            if (bindingExpression != null)
            {
                bindingExpression.NotifyOnValidationError = true;
            }

            base.OnInitialized(e);
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            this.SelectAll();
        }
        
    }
}
