namespace Pellalin.Analysis.Logic
{
  /// <summary>
  /// Specifies the general type of summary statistic.
  /// </summary>
  public enum SummaryStatisticType
  {
    /// <summary>
    /// Represents a sum summary statistic.
    /// </summary>
    Sum = 0,

    /// <summary>
    /// Represents an average summary statistic.
    /// </summary>
    Average = 1,

    /// <summary>
    /// Represents a minimum summary statistic.
    /// </summary>
    Min = 2,

    /// <summary>
    /// Represents a maximum summary statistic.
    /// </summary>
    Max = 3,

    /// <summary>
    /// Represents a count summary statistic.
    /// </summary>
    Count = 4
  }
}
