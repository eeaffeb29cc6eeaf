/*
 * Serialization filter that skips any persistable whose HasInstanceData extension reports true,
 * keeping only the others.
 */
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Services;

namespace SoftMaxPro.ViewController.Services
{
    class ProtocolFileSerializer : IDocumentSerializationFilter
    {
        public bool IsSerializePersistable(IPersistable persistable)
        {
            return !persistable.HasInstanceData();
        }
    }
}
