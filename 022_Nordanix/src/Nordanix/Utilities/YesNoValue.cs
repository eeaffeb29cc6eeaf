/*
 * Gives YES/NO settings a drop-down in the property grid. EditValue shows a ListBox with YES above
 * NO and selects the current value. It closes the drop-down as soon as the user clicks an item and
 * returns the clicked value.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Nordanix.Utilities
{
    /// <summary>
    /// A yes/no value shown in a property grid.
    /// </summary>
    public enum YesNoValue
    {
        /// <summary>
        /// NO is 0 and YES is 1, as the enum numbers them by default.
        /// </summary>
        NO,
        YES
    }

    /// <summary>
    /// Property-grid editor of a YesNoValue: a drop-down list of the two values.
    /// </summary>
    public class YesNoEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (service == null)
                return value;

            ListBox list = new ListBox { BorderStyle = BorderStyle.None };
            list.Items.Add(YesNoValue.YES);
            list.Items.Add(YesNoValue.NO);
            list.SelectedItem = value;
            list.Click += delegate { service.CloseDropDown(); };
            service.DropDownControl(list);
            // When nothing is selected, for instance for a value outside the two, the old value is
            // returned.
            return list.SelectedItem ?? value;
        }
    }
}
