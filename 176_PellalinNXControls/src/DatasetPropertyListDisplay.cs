namespace Pellalin.NX.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Lists the dataset properties of its data context; PropertyScope names the wells whose
    /// properties it covers (e.g. "SelectedWellsOnly").
    /// </summary>
    public class DatasetPropertyListDisplay : ItemsControl
    {
        public static readonly DependencyProperty PropertyScopeProperty =
            DependencyProperty.Register("PropertyScope", typeof(string), typeof(DatasetPropertyListDisplay),
            new FrameworkPropertyMetadata(string.Empty));

        public string PropertyScope
        {
            get { return (string)GetValue(PropertyScopeProperty); }
            set { SetValue(PropertyScopeProperty, value); }
        }
    }
}
