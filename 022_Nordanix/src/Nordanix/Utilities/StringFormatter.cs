/*
 * Static text helpers that check and truncate file names, and swap decimal separators inside
 * numbers in strings and in chosen DataSet columns. Others turn a zero-based index into a
 * column-style letter code, and read or search words in text. All the separator methods funnel
 * into ParseCol, which changes a separator only when a digit follows it.
 */
using System;
using System.Diagnostics;
using System.Data;
using System.Globalization;
using System.IO;

namespace Nordanix.Utilities
{
	public class StringFormatter
	{
		public static string ToFileName(string name, int maxLength)
		{
			string str = ToFileName(name);
			if (  (str!= null) && (str.Length > maxLength))
			 return str.Substring(0, maxLength);
			return str;
		}

		public static string ToFileName(string name)
		{
			if (name == null || name == string.Empty)
			{
				return String.Empty;
			}
			
			try
			{
				// The FileInfo is built only so that its constructor rejects an unusable name. An
				// ArgumentException turns the name into an empty string; any other exception is
				// traced and the name is returned unchanged.
				FileInfo fi = new FileInfo(name);
			}
			catch (ArgumentException ex )
			{
				Trace.WriteLine(string.Format("X {0} {1}",ex.Source, ex.Message));
				return string.Empty;
			}
			catch (Exception ex)
			{
				Trace.WriteLine(string.Format("Y{0} {1}",ex.Source, ex.Message));
			}
			
			return name;
		}

		/// <summary>
		/// Replaces a comma decimal separator by a point in the formula, value and
		/// parameter columns of the given dataset.
		/// </summary>
		/// <param name="ds">The dataset that should changed</param>
		public static void SetPointSeperator(ref DataSet ds)
		{
            SetSeperator(ref ds, ",", ".");
		}
		/// <summary>
		/// Replaces a point decimal separator by a comma in the formula, value and
		/// parameter columns of the given dataset.
		/// </summary>
		/// <param name="ds"></param>
		public static void SetCommaSeperator(ref DataSet ds)
		{
              SetSeperator(ref ds, ".", ",");
		}
		/// <summary>
		/// Replaces the decimal separator in the formula, value and parameter columns
		/// of the given dataset by the decimal separator of the current culture.
		/// </summary>
		/// <param name="ds"></param>
		public static void SetCurrentCultureSeperator(ref DataSet ds)
		{
			string seperatorToRemove = ".";
			string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			// With a point culture the comma is replaced; otherwise the point is replaced by the
			// culture's separator. For example, "1.5" becomes "1,5" under a comma culture.
			if(sep==".")
				seperatorToRemove = ",";
			SetSeperator (ref ds, seperatorToRemove, sep);
		}

		public static string SetCurrentCultureSeperator(string str)
		{
			string seperatorToRemove = ".";
			string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			if(sep==".")
				seperatorToRemove = ",";
			return ParseCol(str, seperatorToRemove, sep, 0);
		}

		private static string ParseCol (string formula, string oldSep, string newSep, int startindex)
		{
			int ind = formula.IndexOf(oldSep, startindex);
			if(ind == formula.Length-1 || ind==-1)
				return formula;
			// Only a separator followed by a digit from 0 to 9 is changed. With oldSep "." and
			// newSep ",", the text "a.b 1.5" becomes "a.b 1,5". A separator at the end of the text
			// stops the scan, and each occurrence costs one recursive call.
			if((formula[ind+1] > '/') && (formula[ind+1] <':'))
			{
				formula = formula.Remove(ind , 1);
				formula = formula.Insert(ind , newSep);
			}
			formula = ParseCol (formula, oldSep, newSep, ind+1);
			return formula;
		}

        private static void SetSeperator(ref DataSet ds, string oldSep, string newSep)
        {
            foreach (DataTable table in ds.Tables)
            {
                foreach (DataColumn column in table.Columns)
                {
                    if (column.DataType != typeof(string))
                        continue;
                    // Only string columns whose lower-cased name contains formula, value or
                    // parameter are touched, for example MaxValue.
                    if ((column.ColumnName.ToLower().IndexOf("formula") == -1) &&
                         (column.ColumnName.ToLower().IndexOf("value") == -1) &&
                        (column.ColumnName.ToLower().IndexOf("parameter") == -1))
                        continue;
                    foreach (DataRow row in table.Rows)
                    {
						// A DBNull cell converts to an empty string and is written back as one.
						row[column] = ParseCol(row[column].ToString(), oldSep, newSep, 0);
                    }
                }
            }
            // Marks every row unchanged, so the rewrites do not show up as pending modifications.
            ds.AcceptChanges();
        }

		public static string ToCharacter(int index)
		{
			int level = 0;
			int ind = index;
			// Example: 0 gives A, 25 gives Z, 26 gives AA, 52 gives BA and 701 gives ZZ. The level
			// letter stays within A to Z only up to index 701.
			while (ind > 25)
			{
				level ++;
				ind -= 26;
			}
			if (level > 0)
			{
				return string.Format("{0}{1}", (char)(level + 64), (char)(ind + 65));
			}
			return string.Format("{0}", (char)(ind + 65));
		}

		public static string ToCharacter2(int index)
		{
			int level = 0;
			int ind = index;
			while (ind > 25)
			{
				level ++;
				ind -= 26;
			}
			if (level > 0)
			{
				int lv = level;
				String prefix = "";
				// The level letter is repeated once for each started block of 26 levels, so up to
				// index 701 the result matches ToCharacter.
				while (lv > 0)
				{
					lv -= 26;
					prefix += ((char)(level + 64)).ToString();
				}
				return string.Format("{0}{1}", prefix, (char)(ind + 65));
			}
			return string.Format("{0}", (char)(ind + 65));
		}

		public static string  GetWord(string text, int startIndex, bool allowPointInWord)
		{
			if (text == null)
			{
				return String.Empty;
			}
			string item = string.Empty;
			// Collects letters, digits and punctuation from startIndex, so "abc.def ghi" read from
			// 0 gives "abc.def". A start at or past the end gives an empty string.
			while(startIndex < text.Length && (Char.IsLetterOrDigit(text[startIndex]) || Char.IsPunctuation(text[startIndex])))
			{
				item += text[startIndex++];
			}
			return item;

		}
	
		private static bool HasWord(string text, string word, ref int startIndex)
		{
			if (text == null || text == string.Empty)
				return false;

			// The search ignores case. A hit counts only when no letter touches it on either side,
			// so digits and symbols act as boundaries.
			startIndex = text.ToUpper().IndexOf(word.ToUpper(), startIndex);
			if (startIndex == -1)
				return false;

			if ((startIndex == 0 || !Char.IsLetter(text[startIndex -1])))
			{
				if (startIndex + word.Length >= text.Length)
				{
					return true;
				}

				if (startIndex + word.Length < text.Length && !Char.IsLetter(text[startIndex + word.Length]))
				{
					return true;
				}
			}
			// Otherwise the search retries one position after the rejected hit. For example, "sin"
			// is skipped inside "Sinus" but found in "x+sin(2)".
			startIndex++;
			return HasWord(text, word, ref startIndex);
		}

		public static bool HasWord(string text, string word)
		{
			int startIndex = 0;
			return HasWord(text, word, ref startIndex);

		}
	}
}
