/*
 * Serialization filter that lets a persistable through only when HasInstanceData reports that it
 * holds instance data.
 */
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Services;

namespace SoftMaxPro.ViewController.Services
{
    internal class DataFileSerializer : IDocumentSerializationFilter
    {
        public bool IsSerializePersistable(IPersistable persistable)
        {
            return persistable.HasInstanceData();
        }
    }
}
