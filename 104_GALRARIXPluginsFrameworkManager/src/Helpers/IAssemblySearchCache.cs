/*
 * Remembers which assemblies a search by name pattern, folder and recursion flag found.
 */
using System.Collections.Generic;
using System.Reflection;

namespace GALRARIX.PluginsFrameworkManager.Helpers
{
    internal interface IAssemblySearchCache
    {
        /// <summary>
        /// Callers treat null as a miss and then search the folder.
        /// </summary>
        IEnumerable<Assembly> RetrieveSearchCriteriaResult(string namePattern, string assemblyPath, bool recursive = false);
        void CacheSearchCriteriaResult(string namePatternIn, string assemblyPathIn, bool recursive, IEnumerable<Assembly> listtoAdd);
        void ForgetAll();
    }
}
