using BelleRo.Utilities.Parameters;

namespace Pellalin.Analysis.Logic
{
  /// <summary>
  /// A template object for any measurement to be used when calculating an object level analysis summary.
  /// </summary>
  public interface ISummaryMeasurement
  {
    /// <summary>
    /// The method used to calculate the summary measurement for a level of detail.
    /// </summary>
    /// <param name="callback">
    /// A callback providing measurement and image attribute data.
    /// </param>
    /// <returns>
    /// Returns the object level analysis summary value.
    /// </returns>
    ValueParameter CalculateValue(ISourceValueCallback callback);
  }
}
