namespace Apex.Extensibility.Utils
{
	using System;
	using System.IO;
	using System.Collections;
	using System.Diagnostics;
	using System.Globalization;
	using Apex.Extensibility.Data;
    using Apex.Extensibility.Interfaces;
	using Nordanix.Utilities;
	using Nordanix.ResourceReader;
	using static Nordanix.ResourceReader.Resources;

	public class FileWriter
	{
		private readonly StreamWriter mSw;
		private readonly string mPathFilename;
		private readonly string mDelimiter = "\t";

		public FileWriter(string pathFilename)
		{
			try
			{
				mSw = File.CreateText(pathFilename);
			}
			catch (Exception e)
			{
				throw new Exception(Text.GetText("FileWriter_Cannot_create_output_file") +
					pathFilename + Text.GetText("FileWriter_Seperator") + e.Message);
			}

			mPathFilename = pathFilename;

			// Overrides the tab default from settings; a multi-character value is written whole
			// between fields.
			mDelimiter = AppSetting.All.System["DataFileDelimiter","\t"].ToString();
		}


		public void WriteTextToFile(string text)
		{
			WriteToFile(text);
		}

		public void WriteTextLineToFile(string text)
		{
			try
			{
				mSw.WriteLine(text);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Error SaveToFile " + ex.Message);
				throw new Exception(Text.GetText("FileWriter_Cannot_write_to_output_file")
					+ mPathFilename + Text.GetText("FileWriter_Seperator") + ex.Message);
			}
		}


		public void WriteDataToFile(ResultData resData)
		{

			string[] layerNames = resData.GetLayerNames;
			
			foreach (string layerName in layerNames)
			{
				if (string.IsNullOrEmpty(layerName))
					continue;

				// Layers with a null or empty name are skipped and write nothing.
				string[] s = (string[]) resData[layerName].SaveToText(mDelimiter).ToArray(typeof(string));
				foreach(string line in s)
				{
					// Lines end with a bare carriage return, not CR LF.
					WriteToFile(line + "\r");
				}
			}

			// Closes the stream, so each writer holds one data write; later writes on this
			// instance throw.
			Dispose();
		}

		public void WriteDataToFile(int rows, int columns, RawDataContainer rdc, string methName, int sequenceNr)
		{
			string[] s = (string[]) rdc.SaveToText(mDelimiter, methName, sequenceNr).ToArray(typeof(string));
			foreach(string line in s)
			{
				WriteToFile(line + "\r");
			}
			Dispose();
		}


		private void WriteToFile(char text)
		{
			WriteToFile(System.Convert.ToString(text));
		}


		private void WriteToFile(string text)
		{
			try
			{
				mSw.Write(text);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Error SaveToFile " + ex.Message);
				throw new Exception(Text.GetText("FileWriter_Cannot_write_to_output_file")
					+ mPathFilename + Text.GetText("FileWriter_Seperator") + ex.Message);
			}
		}

		public void Dispose()
		{
			mSw.Close();
		}
	}

	public class FileReader
	{
		private readonly StreamReader mSr;
		private readonly string mPathFilename;
		private readonly bool mReplDecSep;
		private readonly bool mSetToPoint;
		private readonly char mDelimiter = '\t';

		public FileReader(string pathFilename, bool replaceDecimalSeperator, bool setToPoint)
		{
			mReplDecSep = replaceDecimalSeperator;
			mSetToPoint = setToPoint;

			if (!File.Exists(pathFilename))
			{
				throw new Exception(Text.GetText("FileWriter_File") +
					pathFilename + Text.GetText("FileWriter_does_not_exist"));
			}
			try
			{
				mSr = File.OpenText(pathFilename);
			}
			catch (Exception e)
			{
				throw new Exception(Text.GetText("FileWriter_Cannot_open_file") +
					pathFilename + Text.GetText("FileWriter_for_reading") + e.Message);
			}

			mPathFilename = pathFilename;

			// Only the first character of the setting is used, so a multi-character delimiter is
			// cut to one character.
			mDelimiter = AppSetting.All.System["DataFileDelimiter","\t"].ToString()[0];
		}

		public RawDataContainer LoadDataContainer()
		{
			return LoadDataContainer(1, 12, 8, 1, 1, MeasureTech.Absorbance, MeasureTypes.Monochromatic, false);
		}

		public RawDataContainer LoadDataContainer(int iCycles, int iCols, int iRows, int iX, int iY, MeasureTech mtech, MeasureTypes type)
		{
			return LoadDataContainer(iCycles, iCols, iRows, iX, iY, mtech, type, true);
		}


		/// <summary>
		/// This method loads a dataset from a (tab delimited) textfile and returns a rawdatacontainer.
		/// If you want the container to have certain dimensions set parameter useDimensions true 
		/// and provide a valid value for iCycles, iCols, iRows, iX, and iY.
		/// If parameter useDimensions is set false make sure the first line of the textfile
		/// has the information about the number of cycles, and number of rows and columns
		/// and read and scan points in the last columns.
		/// </summary>
		/// <param name="iCycles">Number of cycles or layers</param>
		/// <param name="iCols">Number of columns of the plate</param>
		/// <param name="iRows">Number of rows of the plate</param>
		/// <param name="iX">Number of read points in x direction</param>
		/// <param name="iY">Number of read points in y direction</param>
		/// <param name="useDimensions">False will use the 'first line' in the textfile for the before mentioned parameters</param>
		/// <returns></returns>
		public RawDataContainer LoadDataContainer(int iCycles, int iCols, int iRows, int iX, int iY, MeasureTech mtech, MeasureTypes type, bool useDimensions)
		{
			// A persisted counter is bumped on every load, so the Nth load in the same instrument
			// settings picks the Nth "Temperature" block of the file.
			int iCount = int.Parse(AppSetting.All.Instrument["RawDataContainerCount", "0"].ToString());
			iCount++;
			AppSetting.All.Instrument["RawDataContainerCount"] = iCount;
			Trace.WriteLine("RawDataCount: " + iCount.ToString(CultureInfo.InvariantCulture));

			string line = null;
			int offset = 1;
			ArrayList saveData = new ArrayList(97);
			int iRows1 = 12;
			int iCols1 = 8;
			int iX1 = 1;
			int iY1 = 1;
			bool correctSerialNr = false;
			bool bScan = false;
			int iTemp = 0;

			string decSep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			string swapDecSep = decSep == "." ? ",": ".";
	
			#region get dataset from textfile
			while ((line = ReadFromFile()) != null)
			{
                // count the number of temperature lines
                // use the correct one
                if (line.StartsWith("Temperature"))
                {
                    iTemp++;
                    // Lines starting "Temperature" but not "Temperatures" always switch capture
                    // on; a "Temperatures" line switches it on only when it is the block matching
                    // the counter and capture is off.
                    if ((iTemp == iCount) && !bScan ||
                        !line.StartsWith("Temperatures")) 
                    {
                        bScan = true;
                    }
                    else
                        bScan = false;
                }

                if (saveData.Count == saveData.Capacity)
                {
                    // Grows the list in steps of 96, one plate of wells at a time.
                    saveData.Capacity += 96;
                }
				if (bScan)
				{
					line = line.Replace(swapDecSep, decSep);
					saveData.Add(line);
				}
			}
			#endregion

			string[] s = (string[]) saveData.ToArray(typeof(string));

			#region set up datacontainer
			//get first temperature and see if there is a 'CycleTime' included

			string[] temp1 = s[1].Split(mDelimiter, '\t');
			// skip 'CycleTime' when using older format
			if (temp1[0] != "CycleTime")
			{
				// Older files have no CycleTime line, so every later line index shifts down by
				// one.
				offset = 0;
			}
			
			// get the rows and cols of the plate
			string[] temp2 = s[1+offset].Split(mDelimiter, '\t');
			// Column count comes from field 1 and row count from field 2 of the dimensions line.
			iCols1 = System.Convert.ToInt32(temp2[1]);
			iRows1 = System.Convert.ToInt32(temp2[2]);

			//get number of scan points
			string[] wellDataFirstLine = s[2+offset].Trim().Split(mDelimiter, '\t');
			// Read points per line are the field count minus the leading well name.
			iY1 = wellDataFirstLine.Length - 1;

			// Looks for the first line whose number of fields matches the first well line and that
			// starts with "2", and takes its distance from the first well line as the X read-point
			// count; X stays 1 if none is found.
			for (int i = (2+offset); i < iCols1; i++)
			{
				if (s[i].Trim().Split(mDelimiter, '\t').Length == (iY1 + 1))//fill up last well
				{
					if (s[i].StartsWith("2"))
					{
						iX1 = (i - (2+offset));//length - rows - temperature row and wells (if more scan points)
						break;
					}
				}
			}

			//check for a valid serial number which is next to the first temperature
			string[] temp = s[0].Split(mDelimiter, '\t');
			// The header is taken to carry a valid serial number only when the file has more than
			// 50 lines beyond the expected count; for 1 cycle on 8x12 with one read point that is
			// 3+1+96+50 = 150.
			if ((3 + (temp.Length - 1) + ((temp.Length - 1) * iCols1 * iX1 * iRows1) + 50) < s.Length)
			{
				correctSerialNr = true;
			}

			if (mtech == MeasureTech.Undefined)
			{
				mtech = MeasureTech.Absorbance;
			}
			RawDataContainer rdc;
			
			//create container
			if (useDimensions)
			{
				rdc = new RawDataContainer(iCycles, iRows, iCols, iY, iX, correctSerialNr, type, mtech, 0);
			}
			else
			{
				// The cycle count is the number of temperature fields after the label.
				rdc = new RawDataContainer(temp.Length - 1, iCols1, iRows1, iX1, iY1, correctSerialNr, type, mtech, 0);
			}
			
			// fill in temperatures
			for (int i = 0; i < rdc.Cycles; i++)
			{
				Trace.WriteLine("temperature value: " + temp[i + 1]);
				// Temperature i sits in field i+1 because field 0 is the label.
				rdc.CycleDataArray[i].Temperature = System.Convert.ToDouble(temp[i + 1]);
                if (offset > 0)
                {
                    Trace.WriteLine("cycle time value: " + temp1[i + 1]);
                    rdc.CycleDataArray[i].CycleTime = System.Convert.ToDouble(temp1[i + 1]);
                }
                else
                {
                    // Older format has no cycle times, so they are set to 0.
                    rdc.CycleDataArray[i].CycleTime = 0;
                }
			}
			#endregion

			#region parse data
			// get the data for the wells
			int line_nr = 2 + offset;
			for (int z = 0; z < rdc.Cycles; z++)
			{
				for (int x = 0; x < iCols1; x++)
				{
                    for (int y = 0; y < iRows1; y++)
					{
                        for (int x1 = 0; x1 < rdc.CycleDataArray[z].WellArray[x, y].Rows; x1++)
						{
							// Field 0 is the well name, so values start at field 1.
							temp = s[line_nr].Split(mDelimiter, '\t');
							line_nr++;
							
                            for (int y1 = 0; y1 < rdc.CycleDataArray[z].WellArray[x, y].Columns; y1++)
							{
								//first temp is wellname and then data of wells
                                rdc.CycleDataArray[z].WellArray[x, y].put(x1, y1, Convert.ToDouble(temp[y1 + 1]));
                                rdc.CycleDataArray[z].WellArray[x, y].putStatus(x1, y1, WellStatus.OK);
							}
						}
					}
				}
				// read the empty line in betweem cycles
				line_nr++;
			}
			#endregion

			return rdc;
		}

		public string ReadFromFile()
		{
			string line;
			try
			{
				line = mSr.ReadLine();
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Error Reading From File " + ex.Message);
				throw new Exception(Text.GetText("FileWriter_Cannot_read_from_input_file") +
					mPathFilename + Text.GetText("FileWriter_Seperator") + ex.Message);
			}

			// No decimal separator swap when the delimiter is a comma, since commas there split
			// fields.
			if (mReplDecSep && mDelimiter != ',')
			{
				return NaturalNumberFormatter.ReplaceDecimalSeperator(line);
			}
			else if (mSetToPoint)
			{
				return NaturalNumberFormatter.ReplaceToPointSeperator(line);
			}
			else
			{
				return line;
			}

		}

		public void Dispose()
		{
			mSr.Close();
		}
	}
}
