// Stands in for the grid column of the outside Infragistics WPF library
// (Infragistics.Windows.DataPresenter.Field, UnboundField and FieldLength in
// InfragisticsWPF3.DataPresenter.v10.3), which is not served here. The resolved cell width is the
// width set on the field.
using System;
using System.Windows;
using System.Windows.Data;

namespace Infragistics.Windows.DataPresenter
{
    public struct FieldLength
    {
        public FieldLength(double value)
            : this()
        {
            Value = value;
        }

        public double Value { get; private set; }
    }

    public class Field : DependencyObjectNotifier
    {
        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register("Name", typeof(string), typeof(Field));

        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(object), typeof(Field));

        public static readonly DependencyProperty ToolTipProperty =
            DependencyProperty.Register("ToolTip", typeof(object), typeof(Field));

        public static readonly DependencyProperty VisibilityProperty =
            DependencyProperty.Register("Visibility", typeof(Visibility), typeof(Field), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(Field), new PropertyMetadata(false));

        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(FieldLength?), typeof(Field), new PropertyMetadata(null, OnWidthChanged));

        internal FieldCollection Owner { get; set; }

        /// <summary>
        /// Position in the owning collection, or -1 when the field is in none.
        /// </summary>
        public int Index
        {
            get { return Owner == null ? -1 : Owner.IndexOf(this); }
        }

        public FieldLength? Width
        {
            get { return (FieldLength?)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        /// <summary>
        /// With no Width set this stub gives 0, whereas the real grid works out the width from the
        /// field layout. A set Width is passed through as it is.
        /// </summary>
        public double CellWidthResolved
        {
            get { return Width.HasValue ? Width.Value.Value : 0; }
        }

        public object Tag { get; set; }

        public FieldSettings Settings { get; } = new FieldSettings();

        public Type DataType { get; set; }

        private static void OnWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Field)d).RaisePropertyChangedEvent("CellWidthResolved");
        }
    }

    public class UnboundField : Field
    {
        public static readonly DependencyProperty BindingPathProperty =
            DependencyProperty.Register("BindingPath", typeof(PropertyPath), typeof(UnboundField));

        public BindingMode BindingMode { get; set; }
    }
}
