/*
 * Declares the target side of a dependency pair between reference types: a target exposes its
 * sources and lets callers add or remove them, while IDependencySource mirrors this from the
 * source side.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.Utilities.Parameters
{
  public interface IDependencyTarget<T> where T : class
  {
    [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
    IEnumerable<IDependencySource<T>> DependencySources { get; }
    void AddDependencyOn(IDependencySource<T> dependencySource);
    void RemoveDependencyOn(IDependencySource<T> dependencySource);
  }
}
