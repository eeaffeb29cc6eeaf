namespace Gimli.JsonObjects.Parameter
{
  /// <summary>
  /// A typed protocol parameter.
  /// </summary>
  public interface IParameter
  {
    /// <summary>
    /// 
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// 
    /// </summary>
    object Value { get; set; }

    /// <summary>
    /// 
    /// </summary>
    bool IsUsed { get; set; }

    /// <summary>
    /// 
    /// </summary>
    bool IsEnabled { get; set; }

    /// <summary>
    /// 
    /// </summary>
    string Units { get; set; }
  }
}
