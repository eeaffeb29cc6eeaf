/*
 * Shows a well's status code as small text inside a border: the change callbacks of the two
 * dependency properties copy their new values onto the border's thickness and the inner TextBlock.
 */
namespace Pellalin.NX.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Shows a well's status code inside a border of StatusBorderThickness.
    /// </summary>
    public class WellStatusDisplay : Border
    {
        public static readonly DependencyProperty StatusBorderThicknessProperty =
            DependencyProperty.Register("StatusBorderThickness", typeof(Thickness), typeof(WellStatusDisplay),
            new FrameworkPropertyMetadata(new Thickness(1), (d, e) => ((WellStatusDisplay)d).BorderThickness = (Thickness)e.NewValue));

        /// <summary>
        /// A null code clears the text; any other code is shown through ToString.
        /// </summary>
        public static readonly DependencyProperty DisplayStatusCodeProperty =
            DependencyProperty.Register("DisplayStatusCode", typeof(object), typeof(WellStatusDisplay),
            new FrameworkPropertyMetadata(null, (d, e) => ((WellStatusDisplay)d)._statusText.Text = e.NewValue == null ? string.Empty : e.NewValue.ToString()));

        private readonly TextBlock _statusText = new TextBlock { FontSize = 9 };

        public WellStatusDisplay()
        {
            // Change callbacks do not run for a default value, so the constructor copies the
            // default Thickness(1) itself; without it the border would keep Border's own zero
            // thickness until the property is set.
            BorderThickness = StatusBorderThickness;
            Child = _statusText;
        }

        public Thickness StatusBorderThickness
        {
            get { return (Thickness)GetValue(StatusBorderThicknessProperty); }
            set { SetValue(StatusBorderThicknessProperty, value); }
        }

        public object DisplayStatusCode
        {
            get { return GetValue(DisplayStatusCodeProperty); }
            set { SetValue(DisplayStatusCodeProperty, value); }
        }
    }
}
