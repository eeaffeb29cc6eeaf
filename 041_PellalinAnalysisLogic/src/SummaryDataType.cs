using System;

namespace Pellalin.Analysis.Logic
{
  /// <summary>
  /// Specifies the simple data type of a measurement (not necessarily the output) in an object level analysis summary.
  /// </summary>
  /// <remarks>
  /// The value of the enum is explicitly labeled and matches the Integer/Double FieldValueType enum.
  /// </remarks>
  public enum SummaryDataType
  {
    /// <summary>
    /// Represents a double (float/decimal) type of summary.
    /// </summary>
    Double = 0,

    /// <summary>
    /// Represents an integer type of summary.
    /// </summary>
    Integer = 1
  }
}
