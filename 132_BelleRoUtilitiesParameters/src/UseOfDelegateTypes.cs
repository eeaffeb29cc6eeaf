/*
 * Declares two delegates: one returns an error string for a value and a sibling string parameter,
 * and one takes a version error, an element and a target suite and returns a bool.
 */
using System.Xml.Linq;

namespace BelleRo.Utilities.Parameters {
  public delegate string GetErrorFunction(string value, ValueParameter<string> siblingParameter);

  public delegate bool VersionErrorHandler(string error, XElement element, ParameterSuite targetSuite);
}
