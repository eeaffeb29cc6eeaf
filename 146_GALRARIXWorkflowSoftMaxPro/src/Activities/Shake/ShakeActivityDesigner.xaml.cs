using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;
using GALRARIX.Workflow.SoftMaxPro.Properties;
using TextBox = System.Windows.Controls.TextBox;

namespace GALRARIX.Workflow.SoftMaxPro.Activities.Shake
{
    /// <summary>
    /// Interaction logic for ShakeActivityDesigner.xaml
    /// </summary>
    public partial class ShakeActivityDesigner
    {
        public ShakeActivityDesigner()
        {
            InitializeComponent();
            DisplayName = SoftMaxPro.Properties.Resources.ShakeActivity_DisplayName;
            ShakeTitle.Text = SoftMaxPro.Properties.Resources.ShakeActivity_DisplayName;
            ToolTip = SoftMaxPro.Properties.Resources.ShakeActivity_ToolTip;
        }

        /// <summary>
        /// Validate if entered shake value is valid on TextChanged
        /// </summary>
        private void ShakeTimeValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            //Get user selected activity object
            var activity = ModelItem.GetCurrentValue() as ShakePauseActivity;
            if (activity == null)
                return;
            // Any invalid text replaces the stored value with "0.0", so the run is rejected at
            // validation until a valid number is typed.
            var res = activity.ValidateShakeValue(ShakeTimeValue.Text);
            if (!res)
            {
                ShakeTimeValue.ToolTip = SoftMaxPro.Properties.Resources.ShakeActivity_ErrorToolTip;
                activity.ShakeTimeToSet = "0.0";
            }
        }


        /// <summary>
        /// Returns true when the text holds any non-digit, so a true result blocks the input.
        /// </summary>
        private static bool IsTextNumeric(string str)
        {
            var reg = new Regex("[^0-9]"); //regex that matches disallowed text
            return reg.IsMatch(str);
        }

        /// <summary>
        /// Validates user input
        /// </summary>
        private void ShakeTimeValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Blocks any non-digit typed character; pasted text does not pass through this
            // handler.
            e.Handled = IsTextNumeric(e.Text);

            if (sender.GetType() != typeof(TextBox)) return;

            //Do not allow more than five numerical characters.
            var txt = (TextBox)sender;
            // A fifth typed character is refused unless it replaces a selection, so the box holds
            // at most five characters.
            if (txt.Text.Length > 4 && txt.SelectionLength == 0)
            {
                e.Handled = true;
            }
        }

        private void ShakeTimeValue_KeyDown(object sender, KeyEventArgs e)
        {
            // Space is blocked here because it does not raise PreviewTextInput.
            switch (e.Key)
            {
                case Key.Space:
                    e.Handled = true;
                    break;
                case Key.Decimal:
                case Key.OemComma:
                case Key.OemPeriod:
                    //If user enters more than one decimal point.
                    if (ShakeTimeValue.Text.Split(new[] { '.' }).Length >= 2)
                    {
                        e.Handled = true;
                    }
                    //if the starting character is decimal point
                    else if (string.IsNullOrEmpty(ShakeTimeValue.Text))
                    {
                        e.Handled = true;
                    }
                    break;
            }
        }
    }
}
