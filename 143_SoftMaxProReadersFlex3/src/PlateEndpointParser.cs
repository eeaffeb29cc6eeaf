using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.Readers;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.NaNUtility;

namespace SoftMaxPro.ReadersFlex3
{
	/// <summary>
	/// Endpoint data parser class
	/// </summary>
	public class PlateEndpointParser : EndpointParser
	{
		#region Member variable declarations

		/// <summary>
		/// Member variable RelativeStartRow.
		/// </summary>
		private int mRelativeStartRow;

		/// <summary>
		/// Member variable StartTime.
		/// </summary>
		private double mStartTime;

		#endregion

		#region Constructors
		
		/// <summary>
		/// Initializes a new instance of the PlateEndpointParser class
		/// </summary>
		/// <param name="dataSet">Represents the data read from the reader in string format</param>
		/// <param name="selectedWells">This represents the list of wells selected for read</param>
		/// <param name="startTick">This indicates the start tick at the time of read</param>
		/// <param name="relativeStartRow">Represents the start row</param>
		/// <param name="startTime">Represents the start time at the time of read</param>
		public PlateEndpointParser(string dataSet, IList<RowColumnBase> selectedWells, double startTick, int relativeStartRow, double startTime)
			: base(dataSet)
		{
			// The relative start row is reused as a column offset: ConvertRowStringToData and
			// UpdateBValueOnReadData skip this many tokens after the colon on every data line.
			this.mRelativeStartRow = relativeStartRow;
			this.mStartTime = startTime;

			this.mReadStartTick = startTick;

			// The checksum is computed on the untouched raw response before any line is consumed;
			// a failed or missing checksum is only recorded, and parsing still goes ahead.
			this.mChecksumResult = CompareChecksum(this.mRawData);

			// Parsing must run before mapping, because MapDataForSettings reads
			// mUnmappedParsedData, which is only created here.
			ParseWavelengthData();

			MapDataForSettings(selectedWells);
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Parse data from the RawData
		/// </summary>
		private void ParseWavelengthData()
		{
			// parse time, temp, plate name
			ParseTickTemperatureName();
			this.mUnmappedParsedData = new Collection<WavelengthData>();
			WavelengthData wavelengthData = null;
			string line = string.Empty;
			while (GetNextLine(ref line))
			{
				if (EndpointParser.LineStartsWithLAndColon(line))
				{
					string wavelength = EndpointParser.GetWavelengthNumber(line);

					// add this information to wavelengthData
					if (wavelength != null)
					{
						// The first "L:" line opens a block; later ones close the current block
						// only when it already holds at least one data line, so repeated headers
						// before any data keep the first wavelength name.
						if (wavelengthData == null)
						{
							wavelengthData = new WavelengthData(wavelength);
						}
						else if (wavelengthData.Count >= 1)
						{
							this.mUnmappedParsedData.Add(wavelengthData);
							wavelengthData = new WavelengthData(wavelength);
						}
					}
				}

				// if the line starts with a row number and a colon, this is a row of data values
				if (PlateEndpointParser.LineStartsWithIntegerAndColon(line))
				{
					// Data lines seen before any wavelength header are dropped.
					if (wavelengthData != null)
					{
						// Each numeric line becomes the next dataset keyed by its arrival order
						// (0, 1, 2...), not by the number printed before the colon.
						Dictionary<int, ReadData> rowData = PlateEndpointParser.ConvertRowStringToData(line, this.mRelativeStartRow, this.mStartTime);
						wavelengthData.Add(wavelengthData.Count, rowData);
					}
				}
				else if (PlateEndpointParser.LineStartsWithIntegerAndTextAndColon(line, "B"))
				{
					if (wavelengthData != null)
					{
						// A "B" line always updates the most recent dataset, so it must follow its
						// matching value line; with no dataset yet, Count - 1 is -1 and the lookup
						// throws.
						PlateEndpointParser.UpdateBValueOnReadData(line, wavelengthData[wavelengthData.Count - 1], this.mRelativeStartRow);
					}
				}
			}

			// The last block has no following header to close it, so it is added here if it has
			// data.
			if (wavelengthData != null && wavelengthData.Count >= 1)
			{
				this.mUnmappedParsedData.Add(wavelengthData);
			}
		}

		/// <summary>
		/// rearrange raw data according to selected well map our raw data according to how the reader works.
		/// and add them to the Setting
		/// </summary>
		/// <param name="wellsToRead">This represents the list of wells selected for read</param>
		private void MapDataForSettings(IList<RowColumnBase> wellsToRead)
		{
			this.mMappedData = new Collection<WavelengthData>();
			foreach (WavelengthData wavelength in this.mUnmappedParsedData)
			{
				// copy the basic info on this wavelength
				WavelengthData mappedDataWavelength = new WavelengthData(wavelength.WavelengthName);

				// initialize reading list of data
				for (int colIndex = 0; colIndex < wavelength[0].Count; colIndex++)
				{
					// The reader reports column-major: with 8 datasets, token column 1 of dataset
					// 3 maps to selected well 3 + 1 * 8 = 11.
					for (int datasetIndex = 0; datasetIndex < wavelength.Count; datasetIndex++)
					{
						// get the well to be read
						int rowIndex = datasetIndex + (colIndex * wavelength.Count);
						// Readings beyond the number of selected wells are ignored.
						if (rowIndex < wellsToRead.Count)
						{
							// Every selected well is assumed to be a RowColumn; another
							// RowColumnBase gives null here and throws on the next line.
							RowColumn well = wellsToRead[rowIndex] as RowColumn;

							// get the new index to deal with subsequent objects
							if (!mappedDataWavelength.ContainsKey(well.RowIndex))
							{
								Dictionary<int, ReadData> readOut = new Dictionary<int, ReadData>();
								mappedDataWavelength.Add(well.RowIndex, readOut);
							}

							// Assumes every dataset has at least as many tokens as the first; a
							// shorter line throws here.
							ReadData datum = wavelength[datasetIndex][colIndex];

							// A well listed twice in the selection throws because the column key
							// already exists.
							mappedDataWavelength[well.RowIndex].Add(well.ColumnIndex, datum);
						}
					}
				}

				this.mMappedData.Add(mappedDataWavelength);
			}
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Returns true if lineData startsWith Int and Ends with ':' else returns false.
		/// </summary>
		/// <param name="lineData">Represents the input string</param>
		/// <returns>True if lineData starts with Int and Ends with ':'</returns>
		protected static bool LineStartsWithIntegerAndColon(string lineData)
		{
			bool returnValue = false;
			if (!string.IsNullOrEmpty(lineData) && lineData.Contains(":"))
			{
				string[] tokens = lineData.Trim().Split(':');

				// Only the text before the first colon is tested, so a "B" line like "3B:" fails
				// IsInt and falls through to the B check.
				if (tokens.Count() >= 1 && IsInt(tokens[0]))
				{
					returnValue = true;
				}
			}

			return returnValue;
		}

		/// <summary>
		/// Returns true if lineData startsWith Int and Ends with ':' else returns false.
		/// </summary>
		/// <param name="lineData">Represents the input string</param>
		/// <param name="textToCheck">Represents the input value B</param>
		/// <returns>True if lineData starts with Int and Ends with ':'</returns>
		protected static bool LineStartsWithIntegerAndTextAndColon(string lineData, string textToCheck)
		{
			bool returnValue = false;
			if (!string.IsNullOrEmpty(lineData) && lineData.Contains(":"))
			{
				string[] tokens = lineData.Trim().Split(':');

				// Matching is by suffix only, so "BT:" time lines do not match "B".
				if (tokens.Count() >= 1 && tokens[0].EndsWith(textToCheck, StringComparison.CurrentCulture))
				{
					returnValue = true;
				}
			}

			return returnValue;
		}

		/// <summary>
		/// Used to read values from string convert them to double and add to ReadData class
		/// then add ReadData to Dictionary list of integer ReadData
		/// </summary>
		/// <param name="line">Represents data passed as string</param>
		/// <param name="start">Represents value needs to parse as double after this index</param>
		/// <param name="startTime">Represents the start Time of the read </param>
		/// <returns>Collection of ReadData</returns>
		protected static Dictionary<int, ReadData> ConvertRowStringToData(string line, int start, double startTime)
		{
			Dictionary<int, ReadData> dataList = null;
			string[] tokens = EndpointParser.GetAllTokensAfterColon(line);
			if (tokens != null && tokens.Count() >= 1)
			{
				dataList = new Dictionary<int, ReadData>();
				// Tokens before start are skipped, yet keys still begin at 0, so dictionary key 0
				// is the token at index start.
				for (int wellIndex = start; wellIndex < tokens.Length; wellIndex++)
				{
					string token = tokens[wellIndex];

					double value;
					if (!double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
					{
						// Non-numeric tokens become a coded value from the NaN utility rather than
						// failing the parse.
						value = ReasonForNaNConversionUtility.GetReasonType(token);  // for NaN
					}

					// Both times are seeded with the read start time; UpdateTimeOnReadData may
					// overwrite them later.
					dataList.Add(dataList.Count, new ReadData { Value = value, Time = startTime, TimeB = startTime });
				}
			}

			return dataList;
		}
		
		/// <summary>
		/// Update the BValue in CollectionData class
		/// </summary>
		/// <param name="line">Contains values</param>
		/// <param name="dataList">Contains the readings object</param>
		/// <param name="start">This is the column count from where we need to update</param>
		protected static void UpdateBValueOnReadData(string line, Dictionary<int, ReadData> dataList, int start)
		{
			int listIndex = 0;
			string[] tokens = EndpointParser.GetAllTokensAfterColon(line);
			if (tokens != null && tokens.Count() >= 1)
			{
				for (int wellIndex = start; wellIndex < tokens.Length; wellIndex++)
				{
					string token = tokens[wellIndex];

					double value;
					if (!double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
					{
						value = ReasonForNaNConversionUtility.GetReasonType(token);  // for NaN
					}

					// B tokens without a matching value entry are silently ignored.
					if (dataList.ContainsKey(listIndex))
					{
						dataList[listIndex].ValueB = value;
					}

					listIndex++;
				}
			}
		}

		/// <summary>
		/// Update the Time in CollectionData class
		/// </summary>
		/// <param name="line">Contains values for time</param>
		/// <param name="dataList">Contains the readings objects</param>
		/// <param name="isTimeB">check weather the reading is from Time or TimeB</param>
		/// <param name="start">This is the column count from where we need to update</param>
		protected void UpdateTimeOnReadData(string line, Dictionary<int, ReadData> dataList, bool isTimeB, int start)
		{
			int listIndex = 0;
			List<double> tokens = GetValuesFromString(line, start);
			foreach (double token in tokens)
			{
				// value to be used for setting the time on this measurement
				if (dataList.ContainsKey(listIndex))
				{
					if (isTimeB)
					{
						// Ticks are converted to seconds at 5000 ticks per second; e.g. a
						// 10000-tick difference gives 2.
						dataList[listIndex].TimeB = (token - this.mReadStartTick) / 5000;
					}
					else
					{
						dataList[listIndex].Time = (token - this.mReadStartTick) / 5000;
					}
				}

				listIndex++;
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Returns list of doubles from the values passed as string
		/// </summary>
		/// <param name="line">Contains data string</param>
		/// <param name="start">This is the column count from where we need to add to collection</param>
		/// <returns>List of double</returns>
		private static List<double> GetValuesFromString(string line, int start)
		{
			List<double> dataList = new List<double>();
			string[] tokens = EndpointParser.GetAllTokensAfterColon(line);
			if (tokens != null && tokens.Count() >= 1)
			{
				for (int wellIndex = start; wellIndex < tokens.Length; wellIndex++)
				{
					double value;
					if (!double.TryParse(tokens[wellIndex], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
					{
						// Unlike the value lines, an unparsable time token becomes plain NaN.
						value = double.NaN;
					}

					dataList.Add(value);
				}
			}

			return dataList;
		}

		/// <summary>
		/// determine whether the reader processed the command correctly (after receiving a response from the reader)
		/// </summary>
		/// <param name="data">SerialCommandResponse input</param>
		/// <returns>Returns Checksum Result value</returns>
		private static ChecksumResult CompareChecksum(string data)
		{
			int checksumStart;
			byte receivedChecksum;

			// The sum never starts before character 8, even if the success marker is earlier.
			int minimumReaderResponseLength = 8;

			byte calculatedChecksum = 0;

			// if checksum is not available return NOT_AVAILABLE
			if (!IsChecksumAvailable(ref data, out checksumStart, out receivedChecksum))
			{
				return ChecksumResult.NotAvailable;
			}

			// ASCII encoded calculation - the results should match the reader in all cases
			System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
			byte[] asciiBytes = encoding.GetBytes(data);

			// per engineering document, we start the checksum after the first OK so we can ignore the OK when calculating the checkum
			// protocol counts pass->OK, but perhaps its CR/LF we should be ignoring. so we have added 3 as the value to locate the success response string
			// to account for the >
			int successStringIndex = data.IndexOf('>') + 3;
			if (successStringIndex > minimumReaderResponseLength)
			{
				minimumReaderResponseLength = successStringIndex;
			}

			// The sum runs up to the start of the checksum digits, so the trailing blank line is
			// included except its carriage returns.
			for (int index = minimumReaderResponseLength; index < checksumStart; index++)
			{
				if (asciiBytes[index] != '\r')
				{
					// Byte addition wraps modulo 256, matching a single-byte checksum.
					calculatedChecksum += asciiBytes[index];
				}
			}

			if (calculatedChecksum != receivedChecksum)
			{
				return ChecksumResult.Fail;
			}

			return ChecksumResult.Pass;
		}

		/// <summary>
		/// Determine whether a checksum is provided(after receiving a response from the reader).
		/// if the checksum is provided, a checksum will occur after the last CRLR CRLF character pair.     
		/// </summary>
		/// <param name="data">SerialCommandResponse input</param>
		/// <param name="checksumStart">integer which represents the check sum start</param>
		/// <param name="checksumReceived">byte value of checksum received</param>
		/// <returns>True or False based on checksum is available or not</returns>
		private static bool IsChecksumAvailable(ref string data, out int checksumStart, out byte checksumReceived)
		{
			checksumStart = -1;
			checksumReceived = 0;

			int mimimumReaderResponseLength = 5;

			// Responses not beginning with "OK" are treated as carrying no checksum, not as
			// failures.
			if (data == null || data.Length < mimimumReaderResponseLength || !data.StartsWith("OK", StringComparison.CurrentCulture))
			{
				return false;
			}

			string checksumResultMarker = "\r\n\r\n";

			// The checksum is taken to follow the last blank line; this also rewinds nothing in
			// data despite ref.
			checksumStart = data.LastIndexOf(checksumResultMarker, StringComparison.CurrentCulture);

			// The marker must leave at least 5 characters after its start, room for digits and a
			// terminating carriage return.
			if (checksumStart < 0 || checksumStart > (data.Length - mimimumReaderResponseLength))
			{
				return false;
			}

			checksumStart = checksumStart + checksumResultMarker.Length;

			string checksumString = data.Substring(checksumStart);
			int index = checksumString.IndexOf("\r", StringComparison.CurrentCulture);

			// Without a carriage return after the digits the checksum is considered absent.
			if (index == -1)
			{
				return false;
			}

			checksumString = checksumString.Substring(0, index);

			// Values over 255 or non-numeric text fail the parse and count as no checksum.
			if (!byte.TryParse(checksumString, NumberStyles.Float, CultureInfo.InvariantCulture, out checksumReceived))
			{
				return false;
			}

			return true;
		}

		#endregion
	}
}
