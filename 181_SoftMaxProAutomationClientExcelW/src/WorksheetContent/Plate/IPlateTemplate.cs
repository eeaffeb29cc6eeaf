namespace SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Plate
{
  /// <summary>
  /// Describes a plate layout. Row and column names are used for the plate format, and a separate
  /// list of columns is used for the list format.
  /// </summary>
  public interface IPlateTemplate
  {
    /// <summary>
    /// returns the array of column letter/names used for the plate.
    /// </summary>
    string[] GetPlateFormatColumns();

    /// <summary>
    /// returns the array of row letter/names used for the plate.
    /// </summary>
    string[] GetPlateFormatRows();
    
    /// <summary>
    /// returns the array of values used for list format columns.
    /// </summary>
    string[] GetListFormatColumns();

    /// <summary>
    /// Gets the maximum count of a single data point that can be read for this plate template's list format.
    /// </summary>
    int GetMaxSingleDataPointCount();
  }
}
