using System.Windows;
using System.Windows.Controls;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Provide an attached property named DataContext, which absent in the ContextMenu class.
    /// </summary>    
    public static class ContextMenuServiceExtensions
    {
        /// <summary>
        /// An attached property representing the DataContext property of a ContextMenu object.
        /// </summary>        
        public static readonly DependencyProperty DataContextProperty = DependencyProperty.RegisterAttached(
                "DataContext",
                typeof(object),
                typeof(ContextMenuServiceExtensions),
                new UIPropertyMetadata(DataContextChanged));

        /// <summary>
        /// Get the value of the ContextMenu.DataContext attached property.
        /// </summary>        
        public static object GetDataContext(FrameworkElement obj)
        {
            return obj.GetValue(DataContextProperty);
        }

        /// <summary>
        /// Set the value of the ContextMenu.DataContext attached property.
        /// </summary>        
        public static void SetDataContext(FrameworkElement obj, object value)
        {
            obj.SetValue(DataContextProperty, value);
        }

        /// <summary>
        /// Handler of ContextMenu.DataContext attached property changed event.
        /// </summary>        
        static void DataContextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Values set on other object types are ignored, since only a FrameworkElement carries
            // a ContextMenu.
            FrameworkElement element = d as FrameworkElement;
            if (element == null) return;

            // A ContextMenu is not in the visual tree of its owner, so it does not inherit the
            // DataContext; this pushes the value across once.
            if (element.ContextMenu != null)
                element.ContextMenu.DataContext = GetDataContext(element);
        }
    }
}
