/*
 * Remembers which assemblies a search returned, keyed by the directory, the name pattern and the
 * recursive flag together. Every access locks the dictionary, so threads share one cache. A miss
 * returns null, which lets callers tell a search never made from one that found nothing. A hit
 * returns a new list, so callers cannot change the stored sequence through it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GALRARIX.PluginsFrameworkManager.Helpers
{
    internal class AssemblySearchCache : IAssemblySearchCache
    {
        public AssemblySearchCache()
        {
            _locationsSearched = new Dictionary<SearchPathKey, IEnumerable<Assembly>>();
        }

        public IEnumerable<Assembly> RetrieveSearchCriteriaResult(string namePattern, string assemblyPath, bool recursive = false)
        {
            lock(_locationsSearched)
            {
                SearchPathKey argument = GenerateAssemblyPathKey(assemblyPath, namePattern, recursive);

                IEnumerable<Assembly> assemblies;
                
                if (!_locationsSearched.TryGetValue(argument, out assemblies))
                    return null;
                
                return assemblies.ToList();
            }
        }

        /// <summary>
        /// Caching the same key again replaces the stored result instead of throwing.
        /// </summary>
        public void CacheSearchCriteriaResult(string namePatternIn, string assemblyPathIn, bool recursive, IEnumerable<Assembly> listtoAdd)
        {
            var lookupKey = GenerateAssemblyPathKey(assemblyPathIn, namePatternIn, recursive);

            lock(_locationsSearched)
            {
                if (_locationsSearched.ContainsKey(lookupKey))
                    _locationsSearched[lookupKey] = listtoAdd;
                else
                    _locationsSearched.Add(lookupKey, listtoAdd);
            }
        }
        
        public void ForgetAll()
        {
            lock(_locationsSearched)
            {
                _locationsSearched.Clear();
            }
        }
        
        private SearchPathKey GenerateAssemblyPathKey(string assemblyPath, string namePattern, bool recursive)
        {
            return new SearchPathKey(assemblyPath, namePattern, recursive);
        }

        /// <summary>
        /// Immutable composite key; the hash is computed once in the constructor because none of
        /// the three fields can change afterwards.
        /// </summary>
        private class SearchPathKey
        {
            public SearchPathKey(string path, string namePattern, bool isRecursive)
            {
                _path = path;
                _isRecursive = isRecursive;
                _namePattern = namePattern;

                // Overflow here is ok.

                unchecked
                {
                    int result = _path != null ? _path.GetHashCode() : 0;
                    // Mixes the fields by multiplying the running value by 397 and XOR-ing in the
                    // next hash; a null path or pattern contributes 0, and unchecked lets the
                    // multiplication wrap instead of throwing.
                    result = (result*397) ^ (_namePattern != null ? _namePattern.GetHashCode() : 0);
                    result = (result*397) ^ _isRecursive.GetHashCode();
                    _hash = result;
                }
            }

            public override int GetHashCode()
            {
                return _hash;
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                if (ReferenceEquals(this, obj)) return true;
                
                // Requires the exact same runtime type, so an instance of a derived type never
                // compares equal.
                if (obj.GetType() != GetType()) return false;
                
                return Equals((SearchPathKey) obj);
            }

            private bool Equals(SearchPathKey other)
            {
                // string.Equals is ordinal and case-sensitive here, so the paths "Plugins" and
                // "plugins" make separate entries.
                return string.Equals(_path, other._path) && string.Equals(_namePattern, other._namePattern) &&
                       _isRecursive.Equals(other._isRecursive);
            }

            private readonly string _path;
            private readonly string _namePattern;
            private readonly bool _isRecursive;

            private readonly int _hash;
        }

        private readonly Dictionary<SearchPathKey, IEnumerable<Assembly>> _locationsSearched;
    }
}
