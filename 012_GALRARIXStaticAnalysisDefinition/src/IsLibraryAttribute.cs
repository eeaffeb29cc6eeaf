namespace GALRARIX.StaticAnalysisDefinitions.NDepend {

  /// <summary>
  /// NDepend attribute that defines assembly as library where all public definitions are only _consumed_ by the rest of code 
  /// </summary>
  public sealed class IsLibraryAttribute : System.Attribute {
    /// <summary>
    /// Public setter, so a justification is optional and given as a named argument, e.g.
    /// [IsLibrary(Justification = "...")].
    /// </summary>
    public string Justification { get; set; }

    public IsLibraryAttribute() { }
  }
}
