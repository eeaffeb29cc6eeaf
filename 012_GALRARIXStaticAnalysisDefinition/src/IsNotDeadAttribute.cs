namespace GALRARIX.StaticAnalysisDefinitions.NDepend {

  /// <summary>
  /// NDepend attribute that defines exclusion of elements from dead code analysis
  /// </summary>
  [IsLibrary]
  public sealed class IsNotDeadAttribute : System.Attribute {
    /// <summary>
    /// Private setter means the justification comes only from the required constructor argument;
    /// null and empty strings are accepted unchecked.
    /// </summary>
    public string Justification { get; private set; }

    public IsNotDeadAttribute(string justification) {
      Justification = justification;
    }
  }
}
