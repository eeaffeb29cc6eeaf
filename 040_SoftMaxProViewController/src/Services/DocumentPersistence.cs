/*
 * Stores and restores per-document data as id and string pairs. Serialize yields the id and data
 * of each registered persistable that the filter accepts. Deserialize hands each pair to the first
 * registered persistable with that id, and parks pairs with no owner in a cache, so a persistable
 * that registers later still receives its data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Services;

namespace SoftMaxPro.ViewController.Services
{
    internal class DocumentPersistence : IPersistence
    {
        private readonly List<IPersistable> _persistables;
        
        /// <summary>
        /// Data read before its persistable registered; Register consumes and removes each entry,
        /// so it is delivered at most once.
        /// </summary>
        private readonly Dictionary<string, string> _cachedPersistedData;

        public DocumentPersistence()
        {
            _persistables = new List<IPersistable>();
            _cachedPersistedData = new Dictionary<string, string>();
        }

        public void Register(IPersistable persistable)
        {
            if (persistable == null) throw new ArgumentNullException("persistable");
            _persistables.Add(persistable);

            var id = persistable.Id;
            if (_cachedPersistedData.ContainsKey(id))
            {
                persistable.SetData(_cachedPersistedData[id]);
                _cachedPersistedData.Remove(id);
            }
        }

        public IEnumerable<KeyValuePair<string, string>> Serialize(IDocumentSerializationFilter serializationFilter)
        {
            // Lazy: the filter and GetData run only when the result is enumerated, against the
            // list as it stands then.
            return _persistables.Where<IPersistable>(serializationFilter.IsSerializePersistable)
                .Select(persistable => new KeyValuePair<string, string>(persistable.Id, persistable.GetData()));
        }

        public void Deserialize(IEnumerable<KeyValuePair<string, string>> data)
        {
            foreach (var dataPair in data)
            {
                var dataPairTarget = _persistables.FirstOrDefault(persistable => persistable.Id == dataPair.Key);
                if (dataPairTarget != null)
                {
                    dataPairTarget.SetData(dataPair.Value);
                }
                else
                {
                    // Dictionary.Add throws if the same unclaimed id arrives a second time before
                    // a persistable with that id registers.
                    _cachedPersistedData.Add(dataPair.Key, dataPair.Value);
                }
            }
        }

        public bool IsAnyPersistableDirty => _persistables.Any(persistable => persistable.IsDirty);
    }
}
