/*
 * A predicate deciding whether a given persistable is included in serialized output.
 */
using SoftMaxPro.DocumentExtensions;

namespace SoftMaxPro.Services
{
    public interface IDocumentSerializationFilter
    {
        bool IsSerializePersistable(IPersistable persistable);
    }
}
