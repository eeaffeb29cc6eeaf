/*
 * Turns numbers into display text and swaps decimal separators inside strings and DataSet cells.
 * ToViewString picks its precision from the value's size, and the ToString overloads trim trailing
 * zeros. The DataSet overload of ReplaceDecimalSeperator sets the shared static sepchange and then
 * runs the string overload on each qualifying cell. The string overload reads sepchange as it was
 * last set, or its initial comma if the DataSet overload has not run yet.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.Data;
using System.Globalization;
using Nordanix.Controls.Properties;

namespace Nordanix.Utilities
{
	/// <summary>
	/// A number formatter class for formatting naturnumbers.
	/// </summary>
	public class NaturalNumberFormatter
	{
	  /// <summary>
	  /// shortens the number and also performs formatting
	  /// </summary>
	  public static string ToViewString(double val, bool shorten)
	  {
	    // NaN and both infinities return the resource text instead of a number.
	    if (double.IsNaN(val) || double.IsInfinity(val))
	    {
	      return _nanText;
	    }
	    // Precision shrinks as the size grows: 5 gives "5.000", 42.5 gives "42.50" and 999.94
	    // gives "999.9", all in the current culture.
	    if (Math.Abs(val) < 10)
	      return val.ToString("0.000");
	    if (Math.Abs(val) < 100)
	      return val.ToString("0.00");
	    if (Math.Abs(val) < 1000)
	      return val.ToString("0.0");
	    // Without shortening, any value of 1000 or more is rounded to a whole number, so 12345.6
	    // gives "12346".
	    if (!shorten)
	    {
	      return val.ToString("0");
	    }
	    if (Math.Abs(val) < 100000)
	    {
	      // The k is literal format text, so 12345 gives "12.3k". Rounding can reach the next
	      // band: 99999 gives "100.0k".
	      return (val / 1000.0).ToString("0.0k");
	    }
	    if (Math.Abs(val) < 1000000)
	    {
	      return (val / 1000.0).ToString("0k");
	    }
	    if (Math.Abs(val) < 100000000)
	    {
	      // 12345678 gives "12.3M". From 100 million upward, whole millions are shown.
	      return (val / 1000000.0).ToString("0.0M");
	    }
	    return (val / 1000000.0).ToString("0M");
	  }


		public static string ToString(float val)
		{
			string strSep =Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			// Ten fixed decimals are trimmed of zeros, and a separator left dangling is then
			// dropped. For example, 2.5 gives "2.5000000000" and then "2.5", while 3 gives "3."
			// and then "3". The separator stops the trim, so 10 stays "10".
			string output = val.ToString("F10").TrimEnd('0');
			if(output.EndsWith(strSep))
				return output.Substring(0, output.Length-strSep.Length);
			else
				return output;
		}

		public static string ToString(float val, CultureInfo ci)
		{
			string strSep =ci.NumberFormat.NumberDecimalSeparator;
			string output = val.ToString("F10", ci).TrimEnd('0');
			if(output.EndsWith(strSep))
				return output.Substring(0, output.Length-strSep.Length);
			else
				return output;
		}

		public static string ToString(double val)
		{
			string strSep =Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			string output = val.ToString("F10").TrimEnd('0');
			if(output.EndsWith(strSep))
				return output.Substring(0, output.Length-strSep.Length);
			else
				return output;
		}

		public static string ToString(double val, CultureInfo ci)
		{
			string strSep =ci.NumberFormat.NumberDecimalSeparator;
			string output = val.ToString("F10", ci).TrimEnd('0');
			if(output.EndsWith(strSep))
				return output.Substring(0, output.Length-strSep.Length);
			else
				return output;
		}

		public static string ToString(int val)
		{			
			return val.ToString();
		}

		public static string ToString(int val, CultureInfo ci)
		{			
			return val.ToString(ci);
		}

		public static string ToName(int val)
		{
			// Only 1 to 10 map to ordinal resource texts. Zero, negatives and larger values fall
			// back to plain digits.
			switch(val)
			{
				case 1: return Resources.First;
				case 2: return Resources.Second;
				case 3: return Resources.Third;
				case 4: return Resources.Fourth;
				case 5: return Resources.Fifth;
				case 6: return Resources.Sixth;
				case 7: return Resources.Seventh;
				case 8: return Resources.Eighth;
				case 9: return Resources.Ninth;
				case 10: return Resources.Tenth;
				default: return val.ToString();
			}
		}

		/// <summary>
		/// A separator is replaced only when one of these digits follows it directly.
		/// </summary>
		static char[] numbers = new char[] {'0', '1', '2', '3', '4', '5', '6', '7', '8', '9'};
		/// <summary>
		/// This is read once, when the type is initialised, from the culture of the thread that
		/// first uses the class. Later culture changes do not alter it.
		/// </summary>
		private static string sep =Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
		private static string sepchange = ",";
		private static string _nanText = Resources.NrValue;
		public static DataSet ReplaceDecimalSeperator(DataSet dataXML)
		{						
			// Under a comma culture, dots become commas. Otherwise commas become sep, so under
			// en-US "1,5" turns into "1.5".
			sepchange = ",";
			if(sep==",")
				sepchange = ".";
			try
			{
				foreach(DataTable table in dataXML.Tables)
				{
					foreach(DataRow row in table.Rows)
					{				
						for(int i=0; i<table.Columns.Count;i++)
						{
							// Only string columns are converted, and only when their name does not
							// contain "date", "version" or "name", in any case.
							if(table.Columns[i].DataType==typeof(string) && table.Columns[i].ColumnName.ToLower().IndexOf("date")<=-1)
							{		
								if(table.Columns[i].ColumnName.ToLower().IndexOf("version")<=-1)
								{
									if(table.Columns[i].ColumnName.ToLower().IndexOf("name")<=-1)
									{
										string strTest = ReplaceDecimalSeperator(row[i].ToString());
										// A cell is written only when the conversion changed its
										// text.
										if(strTest!=row[i].ToString())
											row[i]= strTest;												
									}
								}
							}																						
						}
					}
				}
                // Commits the edits, so the converted rows no longer show as modified.
                dataXML.AcceptChanges();
			}
			catch(Exception ex)
			{
				Trace.WriteLine("NumberFormatter: ReplaceDecimalSeperator ds : "+ex.Message);
			}
			return dataXML;
		}

		public static string ReplaceDecimalSeperator(string text)
		{
			if(text==null || text==string.Empty)
				return text;

			// Text that itself contains date, version, name or height is returned unchanged.
			if(text.ToLower().IndexOf("date")>-1 ||text.ToLower().IndexOf("version")>-1 ||text.ToLower().IndexOf("name")>-1 || text.ToLower().IndexOf("height")>-1 )
				return text;

			try
			{				
				// The loop stops when no further separator is found.
				for(int i=text.IndexOf(sepchange);i>-1;i=text.IndexOf(sepchange,i+1))
				{
					// A separator in the last position has no digit after it, so the text is
					// returned as it is.
					if(text.Length-1==i) 
						return text;
					
					// "1,234,567" becomes "1.234.567" because each comma is followed by a digit,
					// while "a, b" is left as it is.
					if(text.IndexOfAny(numbers,i+1)==i+1)
					{											
						text=text.Remove(i, 1);
						text=text.Insert(i, sep);					
					}
					
				}							
			}
			catch(Exception ex)
			{
				Trace.WriteLine("Error NumberFormatter: ReplaceDecimalSeperator " + ex.Message);
			}
			return text;
		}

		public static string ReplaceToPointSeperator(string text)
		{
			if(text==null || text==string.Empty)
				return text;

			if(text.ToLower().IndexOf("date")>-1 || text.ToLower().IndexOf("version")>-1 ||text.ToLower().IndexOf("name")>-1 || text.ToLower().IndexOf("height")>-1)
				return text;

			try
			{				
				// This works the same way but always turns commas into dots, whatever the culture.
				for(int i=text.IndexOf(",");i>-1;i=text.IndexOf(",",i+1))
				{
					if(text.Length-1==i) 
						return text;
					
					if(text.IndexOfAny(numbers,i+1)==i+1)
					{											
						text=text.Remove(i, 1);
						text=text.Insert(i, ".");					
					}					
				}							
			}
			catch(Exception ex)
			{
				Trace.WriteLine("Error NumberFormatter: ReplaceToPointSeperator " + ex.Message);
			}
			
			return text;
		}

		public static void ReplaceSpecialCharactersForSaving(ref DataSet dataXML)
		{						
			try
			{
				foreach(DataTable table in dataXML.Tables)
				{
					foreach(DataRow row in table.Rows)
					{				
						for(int i=0; i<table.Columns.Count;i++)
						{							
							// Cells whose whole text is a tab character get the Keys.Tab value.
							// ReplaceSpecialCharactersForUsing reverses this by matching that
							// value's text.
							if(row[i].ToString()=="\t")
								row[i]= Keys.Tab;												
						}
					}
				}
                dataXML.AcceptChanges();
			}
			catch(Exception ex)
			{
				Trace.WriteLine("NumberFormatter: ReplaceDecimalSeperator ds : "+ex.Message);
			}			
		}

		public static void ReplaceSpecialCharactersForUsing(ref DataSet dataXML)
		{						
			try
			{
				foreach(DataTable table in dataXML.Tables)
				{
					foreach(DataRow row in table.Rows)
					{				
						for(int i=0; i<table.Columns.Count;i++)
						{							
							if(row[i].ToString()==Keys.Tab.ToString())
								row[i]= "\t";												
						}
					}
				}
                dataXML.AcceptChanges();
			}
			catch(Exception ex)
			{
				Trace.WriteLine("NumberFormatter: ReplaceDecimalSeperator ds : "+ex.Message);
			}			
		}

		/// <summary>
		/// Hours and minutes are taken off by repeated subtraction, and fractional seconds are cut
		/// off. For example, 3725.9 gives 1 h, 2 m and 5 s, which is "01:02:05", and 125 gives
		/// "02:05" because a zero hour part is left out.
		/// </summary>
		public static string ConvertToHHMMSS(double val)
		{
			int h = 0;
			int m = 0;
			int s = 0;
			while(val >= 3600)
			{
				h++; val -= 3600;
			}

			while(val >= 60)
			{
				m++; val -= 60;
			}
			s = (int)val;

			string hhmmss = string.Format("{0}:{1}", m.ToString("00"), s.ToString("00"));

			if(h > 0)
				hhmmss = string.Format("{0}:{1}", h.ToString("00"), hhmmss);

            return hhmmss;
		}
	}
}
