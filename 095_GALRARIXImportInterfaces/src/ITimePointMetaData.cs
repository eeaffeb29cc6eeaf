namespace GALRARIX.Import.Interfaces
{
  /// <summary>
  /// Provides all information about how often kinetic readings were performed.
  /// Only applicable if kinetic readings were performed. Check <see cref="IReadMetaData.IsKineticData" />.
  /// </summary>
  public interface ITimePointMetaData
  {
    /// <summary>
    /// The runtime of all readings in seconds.
    /// </summary>
    /// <returns>The runtime in seconds.</returns>
    double GetRunTimeInSeconds();
    /// <summary>
    /// The interval, i.e. delay between two readings in seconds.
    /// </summary>
    /// <returns>The interval in seconds.</returns>
    double GetTimeIntervalInSeconds();
  }
}
