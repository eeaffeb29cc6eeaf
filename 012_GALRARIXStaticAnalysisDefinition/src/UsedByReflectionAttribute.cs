/*
 * Sealed marker attribute with only a parameterless constructor, so applying it takes no
 * arguments.
 */
namespace GALRARIX.StaticAnalysisDefinitions.NDepend {
  public sealed class UsedByReflectionAttribute : System.Attribute {
    private string Justification { get; set; }
    public UsedByReflectionAttribute() {
    }
  }
}
