using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Pellalin.Analysis.Logic.AnalysisSettings
{
  /// <summary>
  /// An interface that provides the ability to get secondary mapping objects
  /// into a collection of ISettingsAttribute objects.
  /// </summary>
  [SuppressMessage("Microsoft.Naming", "CA1711:Attribute")]
  public interface ISettingsAttribute : IMeasurementAttribute
  {
    /// <summary>
    /// Gets a collection of secondary-based objects that are related to the IValueAttribute.
    /// </summary>
    /// <returns>
    /// A collection of secondary ISettingsAttribute objects.
    /// </returns>
    IEnumerable<ISettingsAttribute> SubAttributes();

    /// <summary>
    /// Gets an object that stores the value of the ISettingsAttribute.
    /// </summary>
    IAttributeValue ValueAttribute { get; }
  }
}
