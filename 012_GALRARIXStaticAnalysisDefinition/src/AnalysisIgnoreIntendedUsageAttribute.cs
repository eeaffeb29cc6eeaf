namespace GALRARIX.StaticAnalysisDefinitions.NDepend {

  /// <summary>
  /// NDepend attribute that defines exclusion of elements from intended usage analysis
  /// </summary>
  [IsLibrary]
  public sealed class AnalysisIgnoreIntendedUsageAttribute : System.Attribute {
    /// <summary>
    /// Settable only through the constructor, so every use of this marker must supply a
    /// justification, even null.
    /// </summary>
    public string Justification { get; private set; }
    
    public AnalysisIgnoreIntendedUsageAttribute(string justification)
    {
      Justification = justification;
    }
  }
}
