/*
 * Parses delimited text held in a byte array into a header list and a map from lower-cased key to
 * cell values, in one of two layouts chosen by Init. Column layout treats the first line as
 * headers, picks one key column, and stores each later row's other cells under that row's key.
 * Plate layout reads blocks whose header row is a label followed by whole-number column numbers.
 * It files every non-empty cell under a key made of a row letter and a column number. Both layouts
 * split lines with DeconstructLine, and Headers and Values stay null until Init has run on
 * non-empty data.
 */
#region Using

using System.Collections.Generic;
using System.Linq;
using System.IO;
using System;
using System.ComponentModel.DataAnnotations;

#endregion

namespace DalsaDex.Common.Helpers
{
	public class SemicolonCSVData
	{
		#region Fields

		byte[] data;
		/// <summary>
		/// The constructor always overwrites this, so the comma default is never used.
		/// </summary>
		char delim = ',';
		char quoterSymb = '"';
		string headerColumn;
		IDictionary<string, string> replacements;
		List<string> headers;
		Dictionary<string, List<string>> values;
		/// <summary>
		/// Maps A to Z onto 1 to 26; only its keys are used, to recognise single-letter row labels
		/// in plate layout.
		/// </summary>
		Dictionary<Char, int> alphaBetic;

		#endregion

		#region .ctor

		public SemicolonCSVData(byte[] data, char delimiter, string headerColumn = null, IDictionary<string, string> replacements = null)
		{
			this.data = data;
			delim = delimiter;
			this.headerColumn = headerColumn;
			this.replacements = replacements;
		}

		#endregion

		#region Methods

		void ColumnInit()
		{
			var stream = new StreamReader(new MemoryStream(data));
			if (!stream.EndOfStream)
			{
				headers = new List<string>();
				values = new Dictionary<string, List<string>>();
				var row = new List<string>();
				string line = stream.ReadLine();
				if (DeconstructLine(line, row))
				{
					int headerIndex = 0;
					for (int i = 0; i < row.Count(); i++)
					{
						var header = row[i].Trim();
						// The key column is the first column when no headerColumn is given,
						// otherwise the last column whose lower-cased name starts with
						// headerColumn, so headerColumn must be lower case to match. That column
						// is skipped, so headers holds one entry fewer than the header row.
						if ((string.IsNullOrEmpty(headerColumn) && i == 0) || (!string.IsNullOrEmpty(headerColumn) && header.ToLower().StartsWith(headerColumn)))
						{
							headerIndex = i;
							continue;
						}
						//some modification with names in header
						if (replacements != null)
						{
							// A header is renamed by every replacement key that is a prefix of its
							// lower-cased name, so keys must be lower case. If several keys match,
							// the last one in enumeration order wins.
							replacements.Keys.ToList().ForEach(o =>
							{
								if (header.ToLower().StartsWith(o)) { header = replacements[o]; }
							});
						}
						//clear previously added duplicated columns
						if (headers.Any(h => h.ToLower() == header.ToLower()))
						{
							// A repeated name becomes an empty placeholder so that header
							// positions stay aligned with row cells. Its values are skipped below,
							// and the placeholders are removed at the end.
							header = string.Empty;//cannot have two columns with equal names
						}
						headers.Add(header);
					}
					while (!stream.EndOfStream)
					{
						line = stream.ReadLine();
						row.Clear();
						if (DeconstructLine(line, row))
						{
							var data = new List<string>();
							string keyColumn = "";
							// Note the + 1
							for (int i = 0; i < headers.Count() + 1; i++)
							{
								// Cells past the end of the row read as empty. With the key in
								// column 0, cell i maps to headers[i - 1]; e.g. header row
								// "id;a;b" and data row "K;1;2" file "1" and "2" under "k".
								var value = i < row.Count() ? row[i].Trim() : string.Empty;
								if (i == headerIndex)
								{
									keyColumn = value.ToLower();        // We use lower case for matching
									// The list is registered before its cells are added, so a
									// later row with the same key replaces the earlier row's
									// values.
									values[keyColumn] = data;        // The list received so far is anchored here
								}
								else if (!string.IsNullOrEmpty(headers[i - 1]))
								{
									// Filter out leading semicolons
									values[keyColumn].Add(value);
								}
							}
						}
					}
					//remove missed data (empty colums)
					headers = headers.Where(h => !string.IsNullOrEmpty(h)).ToList();
				}
			}
		}

		void PlateInit()
		{
			alphaBetic = new Dictionary<char, int>();
			int cnt = 1;
			for (char c = 'A'; c <= 'Z'; c++)
			{
				alphaBetic.Add(c, cnt);
				cnt++;
			}
			var stream = new StreamReader(new MemoryStream(data));
			if (!stream.EndOfStream)
			{
				headers = new List<string>();
				values = new Dictionary<string, List<string>>();
				var row = new List<string>();
				bool isheader = true;
				var headerList = new List<string>();

				while (!stream.EndOfStream)
				{
					var line = stream.ReadLine();
					row.Clear();
					if (DeconstructLine(line, row))
					{
						var key = "";
						string firstColValue = row[0].Trim();
						// The & does not short-circuit. Once a repeated label turns isheader
						// false, every later line is ignored.
						if (!String.IsNullOrEmpty(firstColValue) & isheader)
						{
							// A single letter A to Z, in either case, marks a data row whose cells
							// are keyed by the lower-cased letter plus the column number from the
							// last header row. For example, under header "Plate;1;2;3" the row
							// "B;5;;7" adds 5 to b1 and 7 to b3. Keys do not include the block
							// label, so the same key in a later block has its value appended.
							if (firstColValue.Length == 1 && alphaBetic.ContainsKey(firstColValue.ToUpper()[0]))
							{
								for (int i = 1; i < row.Count(); i++)
								{
									key = $"{firstColValue.ToLower()}{headerList[i]}";
									var value = row[i].Trim();
									if (!string.IsNullOrEmpty(value))
									{
										if (!values.ContainsKey(key))
										{
											values[key] = new List<string>();
										}
										values[key].Add(value);
									}
								}
							}
							else
							{
								// Any other non-empty first cell starts a new block. Every cell
								// after the first must parse as a whole decimal number, and
								// anything else throws ValidationException.
								headerList.Clear();
								for (int i = 0; i < row.Count(); i++)
								{
									string cell = row[i];
									decimal newNum = 0;
									if (i > 0 && !decimal.TryParse(cell, out newNum))
									{
										throw new ValidationException(
											string.Format("Data file format"));
									}
									if (i > 0 && Math.Truncate(newNum) != newNum)
									{
										throw new ValidationException(
											string.Format("Data file format"));
									}
									headerList.Add(cell);
								}
								if (replacements != null)
								{
									replacements.Keys.ToList().ForEach(o =>
									{
										if (firstColValue.ToLower().StartsWith(o)) { firstColValue = replacements[o]; }
									});
								}
								// A label that repeats an earlier one, after replacements and
								// ignoring case, ends all further parsing.
								isheader = !headers.Any(h => h.ToLower() == firstColValue.ToLower());//cannot have two rows with equal names
								if (isheader)
								{
									headers.Add(firstColValue);
								}
							}
						}
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Must be called before Headers or Values are read; it returns this for chaining, and
		/// calling it again re-parses from scratch.
		/// </summary>
		public SemicolonCSVData Init(bool isColumnFormat = true)
		{
			if (isColumnFormat)
			{
				ColumnInit();
			}
			else
			{
				PlateInit();
			}
			return this;
		}

		#region Properties

		public List<string> Headers { get { return headers; } }
		public Dictionary<string, List<string>> Values { get { return values; } }

		#endregion

		/// <summary>
		/// Writes the cells of one line into the caller's list, overwriting existing slots and
		/// dropping extras so the list can be reused across lines. Returns false only for a null or
		/// empty line.
		/// </summary>
		public bool DeconstructLine(string lineText, List<string> row)
		{
			if (string.IsNullOrEmpty(lineText))
			{
				return false;
			}

			int pos = 0;
			int rows = 0;

			while (pos < lineText.Length)
			{
				string value;

				// A field that opens with the quote character runs to the next lone quote, keeping
				// delimiters inside, and doubled quotes are collapsed afterwards. E.g. the field
				// "a;""b"";c" yields a;"b";c.
				if (lineText[pos] == quoterSymb)
				{
					pos++;
					int start = pos;
					while (pos < lineText.Length)
					{
						// Test for quote character
						if (lineText[pos] == quoterSymb)
						{
							// Found one
							pos++;

							if ((pos >= lineText.Length) || lineText[pos] != quoterSymb)
							{
								// If !(last quote char) and next isn't a quote char, it's the end of the field
								pos--;
								break;
							}
						}
						pos++;
					}
					value = lineText.Substring(start, pos - start);
					value = value.Replace("\"\"", "\"");
				}
				else
				{
					int start = pos;
					while (pos < lineText.Length && lineText[pos] != delim)
					{
						pos++;
					}
					value = lineText.Substring(start, pos - start);
				}

				if (rows < row.Count)
				{
					row[rows] = value;
				}
				else
				{
					row.Add(value);
				}
				rows++;

				// Skips any text after a closing quote up to the next delimiter, then steps over
				// the delimiter. A trailing delimiter therefore adds no empty last cell: "a;b;"
				// gives [a, b], while "a;;b" gives [a, , b].
				while (pos < lineText.Length && lineText[pos] != delim)
				{
					pos++;
				}
				if (pos < lineText.Length)
				{
					pos++;
				}
			}
			// Drops cells left over from a longer previous line.
			while (row.Count > rows)
			{
				row.RemoveAt(rows);
			}
			return row.Count > 0;
		}
	}
}
