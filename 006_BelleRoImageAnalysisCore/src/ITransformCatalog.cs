/*
 * Declares a list of transform functions plus lookup of one by its unique-id string.
 */
#region Using Directives

using System.Collections.Generic;

#endregion

namespace BelleRo.ImageAnalysis.Core
{
    public interface ITransformCatalog
    {
        IList<ITransformFunction> Transforms { get; }
        ITransformFunction GetTransformByUniqueId(string uniqueId);
    }
}
