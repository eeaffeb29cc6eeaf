/*
 * Marker attribute whose presence alone carries meaning, since it takes no arguments.
 */
using System;

namespace GALRARIX.StaticAnalysisDefinitions.NDepend {
  public sealed class ExposedToTestAttribute : Attribute {

    string Justification { get; set; }
    
    public ExposedToTestAttribute() {}
  }
}
