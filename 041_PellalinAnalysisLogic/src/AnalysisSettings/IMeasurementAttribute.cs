using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.Parameters;

namespace Pellalin.Analysis.Logic.AnalysisSettings
{
  /// <summary>
  /// An interface that provides an UI representation and an unique ID 
  /// for a particular <see cref="ValueParameter"/>.  
  /// </summary>
  [SuppressMessage("Microsoft.Naming", "CA1711:Attribute")]
  public interface IMeasurementAttribute
  {
    /// <summary>
    /// Gets the name of the measurement attribute.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets the unique ID of the measurement attribute.
    /// </summary>
    string UniqueID { get; }
  }
}
