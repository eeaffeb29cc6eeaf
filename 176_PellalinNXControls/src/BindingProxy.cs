namespace Pellalin.NX.Controls
{
    using System.Windows;

    /// <summary>
    /// Class used to pass DataContext as an Object to a ItemsSource and avoid Binding error.
    /// </summary>
    public class BindingProxy : Freezable
    {
        /// <summary>
        /// Dependency property that holds the "DataContext" of the Data.
        /// </summary>
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        /// <summary>
        /// Returns a new <see cref="BindingProxy" /> instance.
        /// </summary>
        /// <returns>
        /// The new instanced Freezable.
        /// </returns>
        protected override Freezable CreateInstanceCore()
        {
            // Freezable requires this override so clones create the right type.
            return new BindingProxy();
        }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public object Data
        {
            // Deriving from Freezable lets this proxy pick up the inherited DataContext when
            // declared as a resource.
            get { return this.GetValue(DataProperty); }
            set { this.SetValue(DataProperty, value); }
        }
    }
}
