/*
 * Three type converters for Int32, Double and UInt16 turn a failed parse of a string into an
 * ArgumentException with a localized message. Values that are not strings pass to the base
 * converter. EnumLocalizer pairs a value with its localized text and fills list controls through
 * shared static state. BeginInit sets the shared list, each one-argument constructor appends to
 * it, and EndInit binds it and sets the selection. Since the list and flag are static, one
 * BeginInit…EndInit sequence must finish before another starts.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Nordanix.Utilities
{
    public class CustomInt32Converter : System.ComponentModel.Int32Converter
	{

		public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)    
			{
			
			try
			{
				// Parses with the thread's current culture; the culture argument is not used here.
				return int.Parse((string)value);
			}
			catch
			{
				// Any failure, whether bad format or overflow, becomes an ArgumentException whose
				// resource message is formatted with the rejected text.
				throw new ArgumentException (string.Format(Nordanix.Controls.Properties.Resources.ConvertorIllegalInt,value));
			}
			}    
			return base.ConvertFrom(context, culture, value);
		}    
	}
	
	public class CustomDoubleConverter : System.ComponentModel.DoubleConverter
	{

		public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)    
			{
			
			try
			{
				return double.Parse((string)value);
			}
			catch
			{
				throw new ArgumentException(string.Format(Nordanix.Controls.Properties.Resources.ConvertorIllegalDouble,value));
			}
			}    
			return base.ConvertFrom(context, culture, value);
		}    
	}


	public class CustomUInt16Converter : System.ComponentModel.UInt16Converter
	{

		public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)    
			{
			
			try
			{
				// Accepts only 0–65535, so "-1" or "70000" fail and are reported with the int
				// message.
				return ushort.Parse((string)value);
			}
			catch
			{
				throw new ArgumentException( string.Format
					(Nordanix.Controls.Properties.Resources.ConvertorIllegalInt,value));
			}
			}    
			return base.ConvertFrom(context, culture, value);
		}    
	}

    public class EnumLocalizer
    {
        public EnumLocalizer()
        {
        }

        /// <summary>
        /// Shared by every instance. The one-argument constructor appends to whichever list
        /// BeginInit last installed.
        /// </summary>
        private static ArrayList _arl = new ArrayList();
        private string _localizedName;
        /// <summary>
        /// Set when an item has gone straight into a CheckedListBox, so that EndInit does not also
        /// bind _arl as DataSource.
        /// </summary>
        private static bool _added;
        private object _enumName;

        public EnumLocalizer( object strEnumName)
        {
            _enumName = strEnumName;
            // Captured once at construction, so LocalizedName keeps this text while ToString looks
            // it up again on each call.
            _localizedName = ToString();
            _arl.Add(this);
        }

        /// <summary>
        /// Adds the item to the CheckedListBox instead of the shared list, and flags the batch as
        /// added.
        /// </summary>
        public EnumLocalizer( object strEnumName,  CheckedListBox clb, bool checkState)
        {
            _added = true;
            _enumName = strEnumName;
            _localizedName = ToString();
            clb.Items.Add(this, checkState);
        }

        /// <summary>
        /// Number of item's in the EnumLocalizer
        /// </summary>
        public static int Count
        {
            get
            {
                return _arl.Count;
            }
        }

        /// <summary>
        /// Get the local enum name
        /// </summary>
        public object EnumName
        {
            get
            {
                return _enumName;
            }
        }


        public string LocalizedName
        {
            get
            {
                return _localizedName;
            }
        }

        public override string ToString()
        {
            return ResourceReader.Resources.Text.GetText(_enumName.ToString());
        }

        /// <summary>
        /// Adopts the caller's ArrayList as the shared list and clears it, so anything already in
        /// it is lost.
        /// </summary>
        public static void BeginInit( ArrayList arl)
        {
            _arl = arl;
            _arl.Clear();
            _added = false;
        }

        /// <summary>
        /// Binds the shared list unless items went directly into a CheckedListBox. DisplayMember
        /// shows LocalizedName. Selection by EnumName happens only for a non-null selectedEntry,
        /// and any exception is only traced.
        /// </summary>
        public static void EndInit(ListControl lc, object selectedEntry)
        {
            if (!_added)
                lc.DataSource = _arl;


            try
            {
                lc.DisplayMember = "LocalizedName";
                if (selectedEntry != null)
                {
                    lc.ValueMember = "EnumName";
                    lc.SelectedValue = selectedEntry;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Error setting Display/ValueMember " + ex.Message);
            }
        }

        /// <summary>
        /// A ListBox argument binds to this overload rather than the ListControl one. Each item
        /// whose EnumName text occurs anywhere in selectedEntry.ToString() is selected and the rest
        /// are cleared. For example, "Red, Blue" selects Red and Blue, and it would also select an
        /// item named "Re".
        /// </summary>
        public static void EndInit(ListBox lc, object selectedEntry)
        {
            if (!_added)
                lc.DataSource = _arl;

            try
            {
                lc.DisplayMember = "LocalizedName";
                if (selectedEntry != null)
                {
                    lc.ValueMember = "EnumName";

                    // do it manually because ListBox does not suport SelectedValue
                    // as SelectedItem is not the name of one of our items
                    for (int i = 0; i < lc.Items.Count; i++)
                    {
                        // init the new list with selected names
                        if (selectedEntry.ToString().IndexOf(((EnumLocalizer)lc.Items[i]).EnumName.ToString()) != -1)
                            lc.SetSelected(i, true);
                        else
                            lc.SetSelected(i, false);

                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Error setting Display/ValueMember " + ex.Message);
            }

        }
    }
}
