/*
 * Backs a dialog that edits up to six filter wavelengths as text. The constructor copies the range
 * and the first six entries of the FilterConfiguration into the text properties, the
 * IDataErrorInfo indexer validates each field as it is edited, and AcceptValues replaces the
 * configuration's list with six integers parsed from the text. Blank, unparseable or out-of-range
 * entries are written back as 0.
 */
using System.ComponentModel;
using System.Globalization;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace SoftMaxPro.Readers
{
public class Series1FilterConfigViewModel : NotifyPropertyChanged, IDataErrorInfo
{
private readonly FilterConfiguration mFilterConfiguration;

private bool mIsOkButtonEnabled;

private bool mIsError;

/// <summary>
/// The configuration's FilterList must hold at least six entries, since Initialize indexes 0
/// through 5.
/// </summary>
public Series1FilterConfigViewModel(FilterConfiguration filterConfiguration)
{
mFilterConfiguration = filterConfiguration;
MaximumNumberOfFilters = mFilterConfiguration.MaximumFilters;

Initialize();
}

/// <summary>
/// Setting an error disables the OK button and clearing it enables it again.
/// </summary>
public bool IsError
{
get { return mIsError; }
set
{
mIsError = value;
IsOkButtonEnabled = !mIsError;
}
}

public bool IsOkButtonEnabled
{
get { return mIsOkButtonEnabled; }
set
{
mIsOkButtonEnabled = value;
OnPropertyChanged("IsOkButtonEnabled");
}
}
public int MaximumNumberOfFilters { get; set; }

public int MinimumFilterWavelength { get; set; }

public int MaximumFilterWavelength { get; set; }

private string mFilterWavelength1;

public string FilterWavelength1
{
get
{
return mFilterWavelength1;
}
set
{
mFilterWavelength1 = value;

OnPropertyChanged("FilterWavelength1");
}
}

private string mFilterWavelength2;
public string FilterWavelength2
{
get
{
return mFilterWavelength2;
}
set
{
mFilterWavelength2 = value;
OnPropertyChanged("FilterWavelength2");
}
}

private string mFilterWavelength3;
public string FilterWavelength3
{
get
{
return mFilterWavelength3;
}
set
{
mFilterWavelength3 = value;
OnPropertyChanged("FilterWavelength3");
}
}

private string mFilterWavelength4;
public string FilterWavelength4
{
get
{
return mFilterWavelength4;
}
set
{
mFilterWavelength4 = value;
OnPropertyChanged("FilterWavelength4");
}
}

private string mFilterWavelength5;
public string FilterWavelength5
{
get
{
return mFilterWavelength5;
}
set
{
mFilterWavelength5 = value;
OnPropertyChanged("FilterWavelength5");
}
}

private string mFilterWavelength6;
public string FilterWavelength6
{
get
{
return mFilterWavelength6;
}
set
{
mFilterWavelength6 = value;
OnPropertyChanged("FilterWavelength6");
}
}

private void Initialize()
{
this.MinimumFilterWavelength = mFilterConfiguration.MinimumFilterWavelength;
this.MaximumFilterWavelength = mFilterConfiguration.MaximumFilterWavelength;
this.FilterWavelength1 = GetTextFromValue(mFilterConfiguration.FilterList[0]);
this.FilterWavelength2 = GetTextFromValue(mFilterConfiguration.FilterList[1]);
this.FilterWavelength3 = GetTextFromValue(mFilterConfiguration.FilterList[2]);
this.FilterWavelength4 = GetTextFromValue(mFilterConfiguration.FilterList[3]);
this.FilterWavelength5 = GetTextFromValue(mFilterConfiguration.FilterList[4]);
this.FilterWavelength6 = GetTextFromValue(mFilterConfiguration.FilterList[5]);

IsOkButtonEnabled = true;
}

/// <summary>
/// Zero shows as a blank box; other values are truncated, so 405.7 becomes "405".
/// </summary>
private static string GetTextFromValue(double value)
{
if (value == 0)
{
return string.Empty; // Clear the text if wavelength value is zero
}

return ((int)value).ToString(System.Globalization.CultureInfo.CurrentCulture);
}

/// <summary>
/// Always writes exactly six entries, in field order, after clearing the list.
/// </summary>
public void AcceptValues()
{
mFilterConfiguration.FilterList.Clear();

mFilterConfiguration.FilterList.Add(GetValueFromText(FilterWavelength1));
mFilterConfiguration.FilterList.Add(GetValueFromText(FilterWavelength2));
mFilterConfiguration.FilterList.Add(GetValueFromText(FilterWavelength3));
mFilterConfiguration.FilterList.Add(GetValueFromText(FilterWavelength4));
mFilterConfiguration.FilterList.Add(GetValueFromText(FilterWavelength5));
mFilterConfiguration.FilterList.Add(GetValueFromText(FilterWavelength6));
}

/// <summary>
/// With a range of 400 to 700, "450" gives 450 while "750", "abc" and an empty box all give 0, the
/// same value that Initialize shows as an empty box.
/// </summary>
private int GetValueFromText(string text)
{
int intValue = 0;
if (!string.IsNullOrEmpty(text))
{
if (int.TryParse(text, System.Globalization.NumberStyles.Float, CultureInfo.CurrentCulture, out intValue))
{
if ((intValue < MinimumFilterWavelength) || (intValue > MaximumFilterWavelength))
{
intValue = 0;
}
}
}

return intValue;
}

/// <summary>
/// No whole-object error is reported; validation is per field through the indexer.
/// </summary>
public string Error
{
get { return string.Empty; }
}

/// <summary>
/// Names other than the six wavelength properties get an empty message, meaning valid.
/// </summary>
public string this[string columnName]
{
get
{
var validationMessage = string.Empty;
switch (columnName)
{
case "FilterWavelength1":
validationMessage = GetIntegerRangeValidationMessage(mFilterWavelength1);
break;
case "FilterWavelength2":
validationMessage = GetIntegerRangeValidationMessage(mFilterWavelength2);
break;
case "FilterWavelength3":
validationMessage = GetIntegerRangeValidationMessage(mFilterWavelength3);
break;
case "FilterWavelength4":
validationMessage = GetIntegerRangeValidationMessage(mFilterWavelength4);
break;
case "FilterWavelength5":
validationMessage = GetIntegerRangeValidationMessage(mFilterWavelength5);
break;
case "FilterWavelength6":
validationMessage = GetIntegerRangeValidationMessage(mFilterWavelength6);
break;
}

return validationMessage;
}
}

/// <summary>
/// Empty text is valid, text that is not a whole number gets the integer message, and 0 passes even
/// though it is below the minimum; with a range of 400 to 700, "300" and "750" get the range
/// message.
/// </summary>
private string GetIntegerRangeValidationMessage(string parameter)
{
var message = string.Empty;
if (!string.IsNullOrEmpty(parameter))
{
int intValue;
if (int.TryParse(parameter, System.Globalization.NumberStyles.Float, CultureInfo.CurrentCulture, out intValue))
{
// Make sure the entry is either 0 or within the defined range
if (((intValue != 0) && (intValue < MinimumFilterWavelength)) || (intValue > MaximumFilterWavelength))
{
message = string.Format(CultureInfo.CurrentCulture, XamlResourceHelper.GetString("ValidationRangeError"), MinimumFilterWavelength, MaximumFilterWavelength);
}
}
else
{
message = XamlResourceHelper.GetString("OnlyIntegers");
}
}

return message;
}
}
}
