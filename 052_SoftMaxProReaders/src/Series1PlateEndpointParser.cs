/*
 * Turns a tab-separated dump of 96 plate readings into one wavelength set, then keeps only the
 * wells inside the rectangle spanned by the first and last selected wells. Parsing and mapping
 * both run in the constructor, so ParsedData is ready once it returns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers
{
public class Series1PlateEndpointParser
{
private readonly string mRawData;

private Collection<WavelengthData> mMappedData;

private Collection<WavelengthData> mUnmappedParsedData;

private double mReadTime;

public Collection<WavelengthData> ParsedData
{
get { return mMappedData; }
}

public Series1PlateEndpointParser(string dataSet, IList<RowColumnBase> selectedWells, double readTime)
{
mRawData = dataSet;
mReadTime = readTime;
ParseWavelengthData();
MapDataForSettings(selectedWells);
}

/// <summary>
/// Values arrive row by row, 12 per row: row 2, column 5 is index 29. Fewer than 96 values throws
/// IndexOutOfRangeException. The result is keyed by column, then row.
/// </summary>
private void ParseWavelengthData()
{
mUnmappedParsedData = new Collection<WavelengthData>();
var singleWavelengthData = new WavelengthData("JustOne");
var orderedValues = GetValuesFromString(mRawData).ToArray();
for (var index = 0; index < 12; index++)
{
var columData = new Dictionary<int, ReadData>();
for (var rowIndex = 0; rowIndex < 8; rowIndex++)
{
var singleIndex = rowIndex * 12 + index;
columData.Add(rowIndex, new ReadData { Value = orderedValues[singleIndex], Time = mReadTime });
}

singleWavelengthData.Add(index, columData);
}

mUnmappedParsedData.Add(singleWavelengthData);
}

/// <summary>
/// Output is keyed by row, then column. Every well between the corners is copied, selected or not:
/// first well row 1 column 2 and last well row 3 column 4 give 9 wells. An empty list throws.
/// </summary>
private void MapDataForSettings(IList<RowColumnBase> wellsToRead)
{
mMappedData = new Collection<WavelengthData>();
var startCol = wellsToRead[0].ColumnIndex;
var startRow = wellsToRead[0].RowIndex;
var endCol = wellsToRead[wellsToRead.Count - 1].ColumnIndex;
var endRow = wellsToRead[wellsToRead.Count - 1].RowIndex;
foreach (var wavelengthRawData in mUnmappedParsedData)
{
var singleWavelengthData = new WavelengthData(wavelengthRawData.WavelengthName);
for (var col = startCol; col <= endCol; col++)
{
for (var row = startRow; row <= endRow; row++)
{
if (!singleWavelengthData.ContainsKey(row))
{
var columData = new Dictionary<int, ReadData>();
singleWavelengthData.Add(row, columData);
}

var readData = wavelengthRawData[col][row];
singleWavelengthData[row].Add(col, readData);
}
}

mMappedData.Add(singleWavelengthData);
}
}

/// <summary>
/// Each field is scaled down by 1000, so "1234" becomes 1.234; fields that do not parse become NaN,
/// and a null or empty line gives no values.
/// </summary>
private static IEnumerable<double> GetValuesFromString(string line)
{
var doubleValues = new List<double>();
if (!string.IsNullOrEmpty(line))
{
var splitValues = line.Split('\t');
if (splitValues.Count() > 0)
{
foreach (var value in splitValues)
{
var doubleValue = 0.0;
if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue))
{
doubleValue /= 1000.0;
}
else
{
doubleValue = double.NaN;
}

doubleValues.Add(doubleValue);
}
}
}

return doubleValues;
}
}
}
