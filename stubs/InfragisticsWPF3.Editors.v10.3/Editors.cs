// Stands in for the value editors of the outside Infragistics WPF library (Infragistics.Windows.Editors
// in InfragisticsWPF3.Editors.v10.3), which is not served here, and for the ribbon's text editor tool
// (Infragistics.Windows.Ribbon.TextEditorTool) that derives from them. A value editor is a plain
// Control that keeps its text, value, value type and the value it had when editing began; ending
// edit mode with accepted changes parses the text into the value type.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.Editors
{
    public class ValueEditor : Control
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(ValueEditor), new FrameworkPropertyMetadata(string.Empty));

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(ValueEditor), new FrameworkPropertyMetadata(null));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public Type ValueType { get; set; }

        public object OriginalValue { get; private set; }

        public bool IsInEditMode { get; set; }

        public bool IsReadOnly { get; set; }

        public bool IsFocusWithin { get { return IsKeyboardFocusWithin; } }

        public void InitializeOriginalValueFromValue()
        {
            OriginalValue = Value;
        }

        public void EndEditMode(bool acceptChanges, bool force)
        {
            if (acceptChanges && ValueType != null)
            {
                Value = Convert.ChangeType(Text, ValueType, CultureInfo.CurrentCulture);
            }
            IsInEditMode = false;
        }
    }

    public class XamTextEditor : ValueEditor
    {
    }
}

namespace Infragistics.Windows.Ribbon
{
    public class TextEditorTool : Infragistics.Windows.Editors.XamTextEditor
    {
    }
}
