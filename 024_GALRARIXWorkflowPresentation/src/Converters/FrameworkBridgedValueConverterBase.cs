/*
 * Gives value converters a bindable ActivityDesignerMetadatas dependency property by deriving them
 * from FrameworkElement, so XAML can bind designer metadata onto a converter instance. A change
 * callback copies each new value into the protected DesignerMetadata property, which subclasses
 * read inside Convert. Convert and ConvertBack are left abstract.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;

namespace GALRARIX.Workflow.Presentation.Converters
{
    public abstract class FrameworkBridgedValueConverterBase : FrameworkElement, IValueConverter
    {
        /// <summary>
        /// Defaults to null, so the change callback does not run until a value is actually set or
        /// bound.
        /// </summary>
        public static readonly DependencyProperty ActivityDesignerMetadatasProperty =
            DependencyProperty.Register("ActivityDesignerMetadatas", typeof(IEnumerable<IActivityDesignerMetadata>),
                typeof(FrameworkBridgedValueConverterBase), new PropertyMetadata(null, PropertyChangedCallback));

        /// <summary>
        /// Uses an as-cast, so a value of any other type leaves DesignerMetadata null instead of
        /// throwing.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            ((FrameworkBridgedValueConverterBase)dependencyObject).DesignerMetadata = dependencyPropertyChangedEventArgs.NewValue as IEnumerable<IActivityDesignerMetadata>;
        }

        public IEnumerable<IActivityDesignerMetadata> ActivityDesignerMetadatas
        {
            get
            {
                return (IEnumerable<IActivityDesignerMetadata>)this.GetValue(ActivityDesignerMetadatasProperty);
            }
            set
            {
                this.SetValue(ActivityDesignerMetadatasProperty, value);
            }
        }

        /// <summary>
        /// Stays null until the dependency property changes, and subclasses treat that null as "no
        /// metadata yet".
        /// </summary>
        protected IEnumerable<IActivityDesignerMetadata> DesignerMetadata { get; private set; }

        public abstract object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);
        public abstract object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);
    }
}
