/*
 * Sealed marker attribute: applying it needs no arguments, so only its presence counts.
 */
namespace GALRARIX.StaticAnalysisDefinitions.NDepend {

  public sealed class NotMyCodeAttribute : System.Attribute {
    string Justification { get; set; }

    public NotMyCodeAttribute() { }
  }
}
