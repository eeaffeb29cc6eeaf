using System.Collections.Generic;

namespace SoftMaxPro.ReaderInterface
{
    /// <summary>
    /// A plug-in's set of named measurement values (accessors) that a reader can deliver.
    /// </summary>
    public interface IAccessorDictionary
    {
        IEnumerable<IReaderAccessor> AvailableAccessors { get; }
    }
}
