#define CODE_ANALYSIS
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Pellalin.Analysis.Logic
{
    /// <summary>
    /// Represents a collection of key/value pairs of object ID/selection value that are in the MM gallery
    /// for a dataset.
    /// </summary>
    /// <remarks>
    /// A class that inherits <see cref="Dictionary{TKey,TValue}"/> is used to ease deep-copy requirements.
    /// </remarks>
    [SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable")]
    public class ObjectSelectionDictionary : Dictionary<int, int>
    {
    }
}
