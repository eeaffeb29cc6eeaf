namespace DalsaDex.Shared.Models.ExperimentTemplate
{
  using DalsaDex.Shared.Models.Experiment;

  /// <summary>
  /// Visibility level of a template; order matters wherever values are stored or compared as
  /// numbers.
  /// </summary>
  public enum AccessType
  {
    System,
    Public,
    User,
    /// <summary>
    /// Only visible to User. Not stored on device.
    /// </summary>
    Private,
  }

  /// <summary>
  /// Marks whether an entry is a template or a protocol.
  /// </summary>
  public enum ExperimentStatus
  {
    Template,
    Protocol,
  }

  /// <summary>
  /// Place at the first or last end.
  /// </summary>
  public enum TlOrderEnum
  {
    First,
    Last,
  }

  /// <summary>
  /// Keep members aligned with AnalysisMode, which has the same names and order.
  /// </summary>
  [System.Serializable]
  public enum AcquisitionMode
  {
    /// <summary>
    /// Custom position(s)
    /// </summary>
    Custom,
    
    /// <summary>
    /// System defined position and number of images per field.
    /// </summary>
    Centered
  }

  [System.Serializable]
  public enum AnalysisMode
  {
    /// <summary>
    /// Custom position(s)
    /// </summary>
    Custom,

    /// <summary>
    /// System defined position and number of images per field.
    /// </summary>
    Centered
  }
}
