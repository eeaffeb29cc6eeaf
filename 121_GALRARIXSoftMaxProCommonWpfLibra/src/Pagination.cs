using System;
using System.Windows;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Attached dependency property that is used to denote the top or bottom location of a page.
    /// Only used when trying to fit a control (such as a chart) within one page. You can also
    /// specify that you never want a certain control to split across two pages.
    /// </summary>
    public static class Pagination
    {
        #region properties
        /// <summary>
        /// The default value of the enum type is used when the property is not set, so GetLocation
        /// always returns a value.
        /// </summary>
        public static readonly DependencyProperty LocationProperty = DependencyProperty.RegisterAttached(
            "Location", typeof(PaginationLocation), typeof(Pagination));
        #endregion

        #region functions
        public static PaginationLocation GetLocation(DependencyObject element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            // The null checks above guard this call so that XAML and code get a clear argument
            // exception.
            return (PaginationLocation)element.GetValue(LocationProperty);
        }

        public static void SetLocation(DependencyObject element, PaginationLocation value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(LocationProperty, value);
        }
        #endregion
    }
}
