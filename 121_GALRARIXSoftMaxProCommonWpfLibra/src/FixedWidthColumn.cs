using System.Windows;
using System.Windows.Controls;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// It represent a class intended for creating a column in GridView with a fixed width.
    /// </summary>    
    public class FixedWidthColumn : GridViewColumn
    {
        /// <summary>
        /// Identify the <see cref="FixedWidth"/> dependency property.
        /// </summary>        
        public static readonly DependencyProperty FixedWidthProperty;

        /// <summary>
        /// Performs the FixedWidthColumn class's one-time initialization.
        /// </summary>        
        static FixedWidthColumn()
        {
            // NaN by default, so a column with no FixedWidth set is coerced to NaN, the auto-size
            // width.
            FixedWidthProperty = DependencyProperty.Register("FixedWidth", typeof(double), typeof(FixedWidthColumn), new FrameworkPropertyMetadata(double.NaN, new PropertyChangedCallback(OnFixedWidthChanged)));

            //coercion of the original Width property
            WidthProperty.OverrideMetadata(typeof(FixedWidthColumn), new FrameworkPropertyMetadata(null, new CoerceValueCallback(OnCoerceWidth)));
        }

        static object OnCoerceWidth(DependencyObject o, object baseValue)
        {
            FixedWidthColumn cFixedWidthColumn = o as FixedWidthColumn;
            if (cFixedWidthColumn != null)
            {
                return cFixedWidthColumn.FixedWidth;
            }

            return 0d;
        }

        /// <summary>
        /// Gets or sets Width property of GridView column.
        /// </summary>        
        public double FixedWidth
        {
            get { return (double)GetValue(FixedWidthProperty); }
            set { SetValue(FixedWidthProperty, value); }
        }

        static void OnFixedWidthChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            FixedWidthColumn cFixedWidthColumn = o as FixedWidthColumn;
            // Without this recoercion Width would keep the old value until something else set it.
            if (cFixedWidthColumn != null) cFixedWidthColumn.CoerceValue(WidthProperty);
        }
    }
}
