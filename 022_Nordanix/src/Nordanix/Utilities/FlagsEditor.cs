/*
 * Lets a property grid edit a combined flags value with check boxes. EditValue fills a
 * CheckedListBox from the enum's values, and DropDownControl blocks until the drop-down closes.
 * The checked items are then ORed back into the value.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Nordanix.Utilities
{
    /// <summary>
    /// Property-grid editor of a [Flags] enum: a drop-down list with one check box per non-zero
    /// flag; the value is the OR of the checked flags.
    /// </summary>
    public class FlagsEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (service == null || value == null)
                return value;

            Type enumType = value.GetType();
            long current = Convert.ToInt64(value);
            CheckedListBox list = new CheckedListBox { CheckOnClick = true, BorderStyle = BorderStyle.None };
            foreach (object flag in Enum.GetValues(enumType))
            {
                long bits = Convert.ToInt64(flag);
                // Zero is skipped, since it would always test as set; with Read=1, Write=2,
                // ReadWrite=3 and current 1, only Read starts checked.
                if (bits != 0)
                    list.Items.Add(flag, (current & bits) == bits);
            }
            service.DropDownControl(list);

            // Unchecking every box gives 0; checking only ReadWrite still gives 3.
            long result = 0;
            foreach (object flag in list.CheckedItems)
                result |= Convert.ToInt64(flag);
            return Enum.ToObject(enumType, result);
        }
    }
}
