using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace GALRARIX.CommonComponents.AssemblyHelper
{
    /// <summary>
    /// Extension helpers that load every assembly file under a folder and look up assemblies
    /// already loaded in the current AppDomain.
    /// </summary>
    public static class AssemblyTools
    {
        /// <summary>
        /// Get list of assemblies in same directory as assembly
        /// </summary>
        /// <param name="assembly">assembly</param>
        /// <param name="includeSubfolders">if true, look for assemblies in any of the existing subfolders</param>
        /// <returns>collection of assemblies found in the executable directory</returns>
        public static List<Assembly> GetAssemblyList(this Assembly assembly, bool includeSubfolders = true)
        {
            var path = Path.GetDirectoryName(assembly.Location);
            return GetAssemblyList(path, includeSubfolders);
        }

        /// <summary>
        /// Get list of assemblies in same directory as assembly
        /// </summary>
        /// <param name="assembly">assembly</param>
        /// <param name="pattern">assembly filename pattern (e.g. *.dll)</param>
        /// <param name="includeSubfolders">if true, look for assemblies in any of the existing subfolders</param>
        /// <returns>collection of assemblies found in the executable directory</returns>
        public static List<Assembly> GetAssemblyListByPattern(this Assembly assembly, string pattern, bool includeSubfolders = true)
        {
            var path = Path.GetDirectoryName(assembly.Location);
            return GetAssemblyListByPattern(path, pattern, includeSubfolders);
        }

        /// <summary>
        /// Get list of assemblies in same directory as assembly
        /// </summary>
        /// <param name="path">directory to search in</param>
        /// <param name="includeSubfolders">if true, look for assemblies in any of the existing subfolders</param>
        /// <returns>collection of assemblies found in specified folder</returns>
        public static List<Assembly> GetAssemblyList(string path, bool includeSubfolders = true)
        {
            List<Assembly> assemblies = new List<Assembly>();
            // DLLs are added before EXEs. Within each group the order is not fixed, because the
            // loading runs in parallel.
            assemblies.AddRange(GetAssemblyListByPattern(path, "*.dll", includeSubfolders));
            assemblies.AddRange(GetAssemblyListByPattern(path, "*.exe", includeSubfolders));
            return assemblies;
        }

        public static bool IsLoaded(this Assembly assembly)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            // FullName includes version, culture and public key token, so another version of the
            // same name counts as not loaded. The compare ignores case.
            var loadedAssembly = assemblies.Where(x => string.Compare(x.FullName, assembly.FullName, true) == 0).FirstOrDefault();
            if (loadedAssembly != null)
                return true;

            return false;
        }

        public static Assembly GetLoadedAssembly(this Assembly assembly)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            var loadedAssembly = assemblies.Where(x => string.Compare(x.FullName, assembly.FullName, true) == 0).FirstOrDefault();
            return loadedAssembly;
        }

        /// <summary>
        /// Get list of assemblies in same directory as assembly
        /// </summary>
        /// <param name="path">directory to search in</param>
        /// <param name="pattern">assembly filename pattern (e.g. *.dll)</param>
        /// <param name="includeSubfolders">if true, look for assemblies in any of the existing subfolders</param>
        /// <returns>collection of assemblies found in specified folder</returns>
        public static List<Assembly> GetAssemblyListByPattern(string path, string pattern, bool includeSubfolders = true)
        {
            List<Assembly> assemblyList = new List<Assembly>();
            // Use LoadFile to get assembly that we can then interrogate
            DirectoryInfo di = new DirectoryInfo(path);
            // With AllDirectories every nested folder is searched. On Windows a pattern with a
            // three-letter extension such as "*.dll" also matches longer extensions starting with
            // ".dll".
            var fileArray = di.GetFiles(pattern, includeSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);

            // The list order does not follow fileArray, since the files are loaded concurrently.
            Parallel.ForEach(fileArray, file =>
            {
                // Files that are not managed assemblies, or that fail to load for any other
                // reason, are skipped without notice.
                try
                {
                    // LoadFile loads by exact path into the current AppDomain and cannot be
                    // unloaded; the same assembly at two paths is loaded twice and appears twice.
                    var assembly = Assembly.LoadFile(file.FullName);
                    if(assembly != null)
                    {
                        // List<T> is not thread-safe, so the Adds from worker threads are
                        // serialized on the list itself.
                        lock (assemblyList)
                            assemblyList.Add(assembly);
                    }
                }
                catch (Exception)
                {
                    // ReSharper disable once EmptyGeneralCatchClause
                }
            });

            return assemblyList;
        }
    }
}
