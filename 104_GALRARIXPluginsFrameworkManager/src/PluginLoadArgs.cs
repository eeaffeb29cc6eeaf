using System.Collections.Generic;

namespace GALRARIX.PluginsFrameworkManager
{
    /// <summary>
    /// Search criteria arguments.
    /// </summary>
    public class PluginLoadArgs
    {
        /// <summary>
        /// Set only in the constructor, so these arguments do not change after creation.
        /// </summary>
        private readonly string _pathIn;
        private readonly string _namePattern;
        private readonly bool _searchRecursive;
        private readonly string _pluginCategory;
        private readonly IEnumerable<string> _assemblyResolvePaths;

        /// <summary>
        /// Parameterized Constructor
        /// </summary>
        /// <param name="pathIn">Path to search for plugins</param>
        /// <param name="namePattern">Plugin's name to be searched</param>
        /// <param name="searchRecursive">A flag indicating if a directory search we be recursive.</param>
        /// <param name="pluginCategory">Plugin's category</param>
        /// <param name="assemblyResolvePaths">Additional paths to search for referenced assemblies.</param>
        public PluginLoadArgs(string pathIn, string namePattern, bool searchRecursive, string pluginCategory, IEnumerable<string> assemblyResolvePaths)
        {
            // No argument is checked, and null values are kept as passed.
            _pathIn = pathIn;
            _namePattern = namePattern;
            _searchRecursive = searchRecursive;
            _pluginCategory = pluginCategory;
            // The resolve-path sequence is stored as given, not copied, so later changes by the
            // caller show through.
            _assemblyResolvePaths = assemblyResolvePaths;
        }

        /// <summary>
        /// Gets the path to search for plugins
        /// </summary>
        public string PathIn
        {
            get { return _pathIn; }
        }

        /// <summary>
        /// Gets the plugin's Name
        /// </summary>
        public string NamePattern
        {
            get { return _namePattern; }
        }

        /// <summary>
        /// Gets a flag indicating if a directory search we be recursive.
        /// </summary>
        public bool SearchRecursive
        {
            get { return _searchRecursive; }
        }
        
        /// <summary>
        /// Gets the plugin's category
        /// </summary>
        public string PluginCategory
        {
            get { return _pluginCategory; }
        }

        /// <summary>
        /// Additional paths to search for referenced assemblies.
        /// </summary>
        public IEnumerable<string> AssemblyResolvePaths
        {
            // Returns the same sequence instance the constructor received, which may be null.
            get { return _assemblyResolvePaths; }
        }
    }
}
