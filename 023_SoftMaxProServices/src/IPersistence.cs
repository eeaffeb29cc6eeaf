/*
 * Document persistence: persistables register themselves, and state is written and read as string
 * key/value pairs.
 */
using System.Collections.Generic;
using SoftMaxPro.DocumentExtensions;

namespace SoftMaxPro.Services
{
    public interface IPersistence
    {
        void Register(IPersistable persistable);
        IEnumerable<KeyValuePair<string,string>> Serialize(IDocumentSerializationFilter serializationFilter);
        void Deserialize(IEnumerable<KeyValuePair<string,string>> data);
        /// <summary>
        /// Reports whether at least one registered persistable holds unsaved changes.
        /// </summary>
        bool IsAnyPersistableDirty { get; }
    }
}
