/*
 * Declares the source side of a dependency pair between reference types: a source exposes its
 * targets and lets callers add or remove them, while IDependencyTarget mirrors this from the
 * target side.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.Utilities.Parameters
{
  public interface IDependencySource<T> where T : class
  {
    [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
    IEnumerable<IDependencyTarget<T>> DependencyTargets { get; }
    void AddDependent(IDependencyTarget<T> dependencyTarget);
    void RemoveDependent(IDependencyTarget<T> dependencyTarget);
  }
}
