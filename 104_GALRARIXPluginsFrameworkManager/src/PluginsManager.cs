using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.PluginsFrameworkManager.Helpers;
using System.Linq;

namespace GALRARIX.PluginsFrameworkManager
{
    /// <summary>
    /// Centralized access to all the plugins registered on the application, after lookup and filtering if requested
    /// </summary>
    internal class PluginsManager<T> : IPluginsManager<T>
        where T : class
    {
        /// <summary>
        /// Holds plugins loaded
        /// </summary>
        private readonly IPluginStore _pluginStore;

        private readonly IAssemblySearchCache _assemblySearchCache;

        /// <summary>
        /// Internal plugin error event.
        /// </summary>
        public event EventHandler<ErrorEventArgs> InternalErrorEvent;

        /// <summary>
        /// Initializes a new instance of the <see cref="PluginsManager{T}"/> class.
        /// </summary>
        /// <remarks>
        /// Internal constructor - only used from <see cref="PluginFactory"/>.
        /// </remarks>
        internal PluginsManager(IPluginStore pluginStore, IAssemblySearchCache searchCache)
        {
            _pluginStore = pluginStore;
            _assemblySearchCache = searchCache;
        }

        /// <summary>
        /// Loads all plugins that implement IPlugin and which can be found via the plugin 
        /// search characteristics given the information provided in <see cref="PluginLoadArgs"/>
        /// </summary>
        /// <param name="pluginLoadArgs">The plugin load arguments.</param>
        public IEnumerable<IPluginFactory<T>> LoadPlugins(PluginLoadArgs pluginLoadArgs)
        {
            IEnumerable<IPluginFactory<T>> list = null;

            if (pluginLoadArgs == null)
            {
                throw new ArgumentNullException("pluginLoadArgs");
            }

            IEnumerable<Assembly> assemblyList = null;
            if (!string.IsNullOrEmpty(pluginLoadArgs.PathIn))
            {
                assemblyList = GetListAssemblies(pluginLoadArgs.NamePattern, pluginLoadArgs.PathIn, pluginLoadArgs.AssemblyResolvePaths, pluginLoadArgs.SearchRecursive);
            }
            else
            {
                //Get the directory location of the assembly that is calling 
                string callingassemblypath = Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);

                assemblyList = GetListAssemblies(pluginLoadArgs.NamePattern, callingassemblypath, pluginLoadArgs.AssemblyResolvePaths, pluginLoadArgs.SearchRecursive);
            }


            if (!string.IsNullOrEmpty(pluginLoadArgs.PluginCategory))
            {
                list = FindPluginWithCategory(pluginLoadArgs.PluginCategory, assemblyList, pluginLoadArgs.AssemblyResolvePaths);
            }
            else
            {
                list = FindAllPlugins(assemblyList, pluginLoadArgs.AssemblyResolvePaths);
            }
            return list;
        }

        /// <summary>
        /// Loads all plugins that implement IPlugin and which can be found on the specified path,
        /// filtered by the provided plugin category
        /// </summary>
        /// <param name="pluginCategory">The plugin category.</param>
        /// <param name="pathIn">The path to search. If ommited, searches on the calling assembly path.</param>
        /// <param name="namePattern">Filter for the name of the assemblies to search. Default is *.*</param>
        /// <param name="searchRecursive">True, if subfolder search is desired. False for current folder.</param>
        public IEnumerable<IPluginFactory<T>> LoadPlugins(string pluginCategory, string pathIn, string namePattern, bool searchRecursive = false)
        {
            // Unlike the PluginLoadArgs overload, an empty pathIn is passed straight to the search
            // here without falling back to the calling assembly's folder.
            var i = GetListAssemblies(namePattern, pathIn, Enumerable.Empty<string>(), searchRecursive);
            return FindPluginWithCategory(pluginCategory, i, Enumerable.Empty<string>());
        }

        /// <summary>
        /// Loads all plugins that implement IPlugin and which can be found on same location as the assembly calling the method, 
        /// filtered by the provided plugin category
        /// </summary>
        /// <param name="namePattern">Filter for the name of the assemblies to search.</param>
        /// <param name="searchRecursive">True, if subfolder search is desired. False for current folder.</param>
        public IEnumerable<IPluginFactory<T>> LoadPluginsFromAssemblyLocation(string namePattern, bool searchRecursive = false)
        {
            //Get the directory location of the assembly that is calling 
            string callingassemblypath = Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);

            // This resolves to the overload taking pathIn and namePattern, so only the calling
            // assembly's folder is searched and no category filter is applied.
            return this.LoadPlugins(callingassemblypath, namePattern, searchRecursive);
        }

        /// <summary>
        /// Loads all plugins that implement IPlugin and which can be found on the specified path
        /// </summary>
        /// <param name="pathIn">The path to search. If ommited, searches on the calling assembly path.</param>
        /// <param name="namePattern">Filter for the name of the assemblies to search. Default is *.*</param>
        /// <param name="searchRecursive">True, if subfolder search is desired. False for current folder.</param>
        public IEnumerable<IPluginFactory<T>> LoadPlugins(string pathIn, string namePattern, bool searchRecursive = false)
        {
            // GetAssembliesGivenPath rejects a null or empty path, so this overload has no
            // calling-assembly fallback; a relative path is resolved against the folder of the
            // assembly that called this method.
            var i = GetAssembliesGivenPath(pathIn, Assembly.GetCallingAssembly(), namePattern, searchRecursive);
            return FindAllPlugins(i, Enumerable.Empty<string>());
        }

        /// <summary>
        /// Gets all plugins
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IPluginFactory<T>> GetPlugins()
        {
            return _pluginStore.GetPluginsOf<T>();
        }

        /// <summary>
        /// Gets all plugins that match the given 'pluginMetadata'
        /// </summary>
        /// <param name="pluginMetadata">Plugin metadata for filtering.</param>
        /// <returns>Returns all plugins that match the criteria or empty. </returns>
        /// <remarks>If no plugins match the criteria, empy list returned</remarks>
        public IEnumerable<IPluginFactory<T>> GetPlugins(string pluginMetadata)
        {
            return GetPlugins().Where(p => string.Equals(p.Metadata, pluginMetadata));
        }

        /// <summary>
        /// Gets all plugins that match the given 'pluginMetadata' and 'pluginCategory'
        /// </summary>
        /// <param name="pluginMetadata">Plugin Metadata.</param>
        /// <param name="pluginCategory">The plugin category.</param>
        /// <returns>
        /// Returns all plugins that match the criteria or empty.
        /// </returns>
        /// <remarks>
        /// If no plugins match the criteria, empy list returned
        /// </remarks>
        public IEnumerable<IPluginFactory<T>> GetPlugins(string pluginMetadata, string pluginCategory)
        {
            return GetPlugins(pluginMetadata).Where(r => string.Equals(r.Category, pluginCategory));
        }

        /// <summary>
        /// Relative paths are resolved against the directory of the given calling assembly, and the
        /// folder must exist before any search runs.
        /// </summary>
        private IEnumerable<Assembly> GetAssembliesGivenPath(string pathIn, Assembly callingAssembly, string namePattern, bool searchRecursive)
        {
            if (string.IsNullOrEmpty(pathIn))
            {
                throw new ArgumentNullException("pathIn");
            }

            var path = pathIn;
            if (!Path.IsPathRooted(path)) // if not rooted, make it based on the calling assembly path
            {
                //Get the directory location of the assembly that is calling 
                var callingassemblypath = Path.GetDirectoryName(callingAssembly.Location);
                if (callingassemblypath == null)
                {
                    throw new InvalidOperationException("Could not generate full location from relative location, given current assembly");
                }

                path = Path.Combine(callingassemblypath, pathIn);
            }

            if (!Directory.Exists(path))
            {
                throw new DirectoryNotFoundException(path + " does not exists");
            }

            return GetListAssemblies(namePattern, path, Enumerable.Empty<string>(), searchRecursive);
        }

        /// <summary>
        /// Searches the specified path for assemblies with plugins that match the specified category
        /// </summary>
        /// <param name="category">The plugin category.</param>
        /// <param name="assemblylist">The path.</param>
        /// <param name="assemblyResolvePaths"></param>
        /// <returns></returns>
        private IEnumerable<IPluginFactory<T>> FindPluginWithCategory(string category, IEnumerable<Assembly> assemblylist, IEnumerable<string> assemblyResolvePaths)
        {
            return FindPlugins(assemblylist, new PluginCompareToTypeAndPluginCategory<T>(category), assemblyResolvePaths);
        }

        /// <summary>
        /// Searches the specified path for assemblies with all plugins types (non category filtered)
        /// </summary>
        /// <param name="assemblylist"></param>
        /// <param name="assemblyResolvePaths"></param>
        /// <returns></returns>
        private IEnumerable<IPluginFactory<T>> FindAllPlugins(IEnumerable<Assembly> assemblylist, IEnumerable<string> assemblyResolvePaths)
        {
            return FindPlugins(assemblylist, new PluginCompareToType<T>(), assemblyResolvePaths);
        }

        /// <summary>
        /// Gets the list of assemblies matching the name pattern in the given path, using the search cache when possible
        /// </summary>
        /// <param name="namePattern">Filter for the name of the assemblies to search.</param>
        /// <param name="assemblyPath">The path to search.</param>
        /// <param name="asemblyResolvePaths"></param>
        /// <param name="recursive">True, if subfolder search is desired.</param>
        /// <returns></returns>
        private IEnumerable<Assembly> GetListAssemblies(string namePattern, string assemblyPath, IEnumerable<string> asemblyResolvePaths, bool recursive = false)
        {
            // The cache is keyed on pattern, path and recursion only, so a second call with
            // different resolve paths reuses the first result unchanged.
            var cached = _assemblySearchCache.RetrieveSearchCriteriaResult(namePattern, assemblyPath, recursive);
            if (cached != null)
            {
                return cached;
            }

            var result = new List<Assembly>();

            // A pattern that already ends in .dll or .exe is used as is; anything else, including
            // empty, gets both extensions appended, so "Foo*" searches "Foo*.dll" and "Foo*.exe".
            if (!string.IsNullOrEmpty(namePattern) && (namePattern.EndsWith(".dll") || namePattern.EndsWith(".exe")))
            {
                result.AddRange(GetAssemblyListByPattern(assemblyPath, namePattern, asemblyResolvePaths, recursive));
            }
            else
            {
                //no extension given, look for both libraries and executables
                var pattern = string.IsNullOrEmpty(namePattern) ? "*" : namePattern;
                result.AddRange(GetAssemblyListByPattern(assemblyPath, pattern + ".dll", asemblyResolvePaths, recursive));
                result.AddRange(GetAssemblyListByPattern(assemblyPath, pattern + ".exe", asemblyResolvePaths, recursive));
            }

            // The raw namePattern is cached, not the expanded one, so later lookups must pass the
            // same original string to hit the cache.
            _assemblySearchCache.CacheSearchCriteriaResult(namePattern, assemblyPath, recursive, result);
            return result;
        }

        /// <summary>
        /// Generic function for searching for assemblies
        /// </summary>
        /// <param name="assemblylist"></param>
        /// <param name="compareFunc"></param>
        /// <param name="assemblyResolvePaths"></param>
        /// <returns></returns>
        private IEnumerable<IPluginFactory<T>> FindPlugins(IEnumerable<Assembly> assemblylist, IPluginCompare<T> compareFunc, IEnumerable<string> assemblyResolvePaths)
        {
            var result = new List<IPluginFactory<T>>();

            foreach (var assemblyItem in assemblylist)
            {
                //look for all plugins on every assembly, it might have several
                if (assemblyItem != null)
                {
                    // Assemblies already scanned are served from the store; reflection runs only
                    // when the store has nothing of type T for this assembly.
                    var allPluginFactories = _pluginStore.GetPluginsByAssembly<T>(assemblyItem).ToList();

                    // An assembly whose factories were stored but none assignable to T comes back
                    // empty here, so it is reflected again on every search for T.
                    if (!allPluginFactories.Any())
                    {
                        allPluginFactories = GetAllPluginFactoriesFromAssembly(assemblyItem, assemblyResolvePaths).ToList();
                    }

                    if (allPluginFactories.Any())
                    {
                        // The filter is deferred but AddRange enumerates it at once, so
                        // compareFunc runs once per factory during this call.
                        var categoryFilteredPlugins = allPluginFactories.Where(x => compareFunc.Compare(x));

                        result.AddRange(categoryFilteredPlugins);
                    }
                }
            }
            return result;
        }

        private IEnumerable<IPluginFactoryWithAssembly<T>> GetAllPluginFactoriesFromAssembly(Assembly assembly, IEnumerable<string> assemblyResolvePaths)
        {
            var pluginFactories = GetAssemblyPlugins(assembly, assemblyResolvePaths);

            var listResult = new List<IPluginFactoryWithAssembly<T>>();

            if (pluginFactories != null)
            {
                foreach (var factory in pluginFactories)
                {
                    // Only factories whose return type is assignable to T are returned, yet every
                    // factory is stored so later searches for other types can find it.
                    if (typeof (T).IsAssignableFrom(factory.PluginFactoryReturnType))
                    {
                        listResult.Add((IPluginFactoryWithAssembly<T>)factory);
                    }

                    // AddPlugin runs on every rescan of the same assembly, so any deduplication
                    // depends on the store.
                    _pluginStore.AddPlugin(factory);
                }
            }
            return listResult;
        }

        /// <summary>
        /// Gets all plugins that are valid in an assembly
        /// </summary>
        /// <returns></returns>
        private IEnumerable<Tuple<Type, IList<string>>> GetPluginsFromAssembly(Assembly assembly)
        {
            //get all types used in given assembly
            var types = assembly.GetTypes();

            var result = new List<Tuple<Type, IList<string>>>();

            //find all plugins on this assembly
            foreach (var type in types)
            {
                // A type may carry several PluginAttribute entries, one per category; each
                // category later yields its own factory.
                var pluginCategories = type.GetCustomAttributes(false).OfType<PluginAttribute>().Select(x => x.Category).ToList();

                if (pluginCategories.Any())
                {
                    result.Add(new Tuple<Type, IList<string>>(type, pluginCategories));
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the already loaded assembly with the given full name, or null if none is loaded.
        /// </summary>
        /// <param name="assemblyfullName"></param>
        /// <returns></returns>
        private static Assembly GetLoadedAssembly(string assemblyfullName)
        {
            // Full names are compared ignoring case so an assembly already in the AppDomain is
            // reused rather than loaded a second time.
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => string.Equals(x.GetName().FullName, assemblyfullName, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Retrieves the full pluginfo collection of CommonComponents.PluginAttribute.
        /// </summary>
        /// <param name="assembly">The assembly to retrieve plugins for.</param>
        /// <param name="assemblyResolvePaths">The assembly resolve paths.</param>
        /// <returns>
        /// Reflected plugin information.
        /// </returns>
        private IEnumerable<IPluginFactoryWithAssembly<object>> GetAssemblyPlugins(Assembly assembly, IEnumerable<string> assemblyResolvePaths)
        {
            //Define our array placehodler for the return values
            var result = new List<IPluginFactoryWithAssembly<object>>();

            // The resolver must be stopped in the finally block so its hook never outlives this
            // scan, even when reflection throws.
            var resolver = new AssemblyLoadResolver();

            try
            {
                //This should be done, as some assemblies read .config for assemblies to load, 
                //not in the path but somewhere in another location (event log, for example).
                resolver.StartResolving(new[] { Path.GetDirectoryName(assembly.Location)}.Concat(assemblyResolvePaths ?? Enumerable.Empty<string>()));

                //We are good to go, the assembly we care for has its dependencies configured correctly to be loaded
                Assembly assemblyLoaded = assembly;

                //Get all plugins structured as [,]
                var pluginTypes = GetPluginsFromAssembly(assemblyLoaded).ToList();

                // Returning inside try still runs the finally block, so the resolver is stopped on
                // this path too.
                if (!pluginTypes.Any())
                {
                    return result;
                }

                foreach (var type in pluginTypes)
                {
                    var currentType = type;

                    var tempResult = new List<IPluginFactoryWithAssembly<object>>();

                    // Constructors and methods are both scanned; a type whose members yield no
                    // factory is reported through the error event but does not stop the scan.
                    tempResult.AddRange(currentType.Item1.GetConstructors().SelectMany(m => CreateMethodsPlugins(assemblyLoaded, currentType, m)));
                    tempResult.AddRange(currentType.Item1.GetMethods().SelectMany(m => CreateMethodsPlugins(assemblyLoaded, currentType, m)));

                    if (!tempResult.Any())
                    {
                        //signal an error
                        RaiseInternalErrorEvent(new InvalidPluginDefinitionException(currentType.Item1));
                    }

                    result.AddRange(tempResult);
                }
            }
            catch (ReflectionTypeLoadException ex)
            {
                ReportReflectionTypeLoadException(ex);
            }
            catch (Exception ex)
            {
                RaiseInternalErrorEvent(ex);
            }
            finally
            {
                resolver.StopResolving();
            }
            return result;
        }

        /// <summary>
        /// Fusion logs are appended when present because they show where the runtime probed for a
        /// missing file.
        /// </summary>
        private void ReportReflectionTypeLoadException(ReflectionTypeLoadException ex)
        {
            var message = new StringBuilder();

            foreach (var loaderException in ex.LoaderExceptions)
            {
                message.AppendLine(loaderException.Message);

                var fileNotFoundException = loaderException as FileNotFoundException;
                if (fileNotFoundException != null)
                {
                    if (!string.IsNullOrEmpty(fileNotFoundException.FusionLog))
                    {
                        message.AppendLine("Fusion Log:");
                        message.AppendLine(fileNotFoundException.FusionLog);
                    }
                }

                message.AppendLine();
            }
            RaiseInternalErrorEvent(new PluginAssemblyLoadException(message.ToString()));
        }

        /// <summary>
        /// Looks for constructors (all constructors available define a plugin) that are annotated as plugins. Given a valid PluginInfo object,
        /// that class is annotated as a plugin;
        /// </summary>
        /// <param name="assemblyLoaded">The assembly loaded.</param>
        /// <param name="type">The type to process.</param>
        /// <param name="method">The constructor.</param>
        private IEnumerable<IPluginFactoryWithAssembly<object>> CreateMethodsPlugins(Assembly assemblyLoaded, Tuple<Type, IList<string>> type, ConstructorInfo method)
        {
            //Strategy: find CommonComponents.PluginAttribute annotations
            var attributes = method.GetCustomAttributes(false);

            // The check is the reverse of the usual direction, so it matches
            // PluginFactoryAttribute itself and its base types, not its subclasses.
            var pluginFactory = attributes.Where(a => a.GetType().IsAssignableFrom(typeof(PluginFactoryAttribute))).Select(a => (PluginFactoryAttribute)a).ToList();

            // ensure there is at least one factory method annotated with PluginFactoryAttribute AND there are no parameters (we only use parameterless constructors)
            if (!pluginFactory.Any() || method.GetParameters().Any())
            {
                return new List<IPluginFactoryWithAssembly<object>>();
            }

            // Each factory attribute is paired with each type category, so two attributes and
            // three categories give six factories, less any whose metadata is empty.
            var plugins = pluginFactory.SelectMany(discoverableDeviceActivator => type.Item2, (discoverableDeviceActivator, discoverableType) => CreateAssemblyPlugin(assemblyLoaded, type.Item1, discoverableDeviceActivator, discoverableType)).Where(plugin => plugin != null).ToList();

            return plugins;
        }

        /// <summary>
        /// Copying the delegate first avoids a race where the last handler unsubscribes between the
        /// null check and the call.
        /// </summary>
        private void RaiseInternalErrorEvent(Exception exception)
        {
            var handler = InternalErrorEvent;
            if (handler != null)
            {
                handler(this, new ErrorEventArgs(exception));
            }
        }

        private IEnumerable<IPluginFactoryWithAssembly<object>> CreateMethodsPlugins(Assembly assembly, Tuple<Type, IList<string>> type, MethodInfo method)
        {
            // Unlike constructors, methods are not checked for parameters or for being static, so
            // any annotated method becomes a candidate.
            var pluginAttributes = (PluginFactoryAttribute[])method.GetCustomAttributes(typeof(PluginFactoryAttribute), false);

            if (!pluginAttributes.Any())
            {
                return new List<IPluginFactoryWithAssembly<object>>();
            }

            var plugins = pluginAttributes.SelectMany(discoverableDeviceActivator => type.Item2, (discoverableDeviceActivator, discoverableType) => CreateAssemblyPlugin(assembly, method, discoverableDeviceActivator, discoverableType)).Where(plugin => plugin != null).ToList();

            return plugins;
        }

        /// <summary>
        /// Creates a plugin information.
        /// </summary>
        /// <param name="assembly">The assembly.</param>
        /// <param name="method">The method.</param>
        /// <param name="attribute">The discoverable device activator.</param>
        /// <param name="pluginCategory"></param>
        /// <remarks>
        /// </remarks>
        private IPluginFactoryWithAssembly<object> CreateAssemblyPlugin(Assembly assembly, MethodInfo method, PluginFactoryAttribute attribute, string pluginCategory)
        {
            if (attribute == null)
            {
                return null;
            }

            var pluginMetadata = attribute.Metadata;
            // A factory without metadata is dropped silently, since GetPlugins filters on metadata
            // and could never match it.
            if (string.IsNullOrEmpty(pluginMetadata))
            {
                return null;
            }

            // For factory methods the plugin type is the declared return type, not the type that
            // declares the method.
            var returnType = method.ReturnType;

            var newPlugin = BuildGenericPluginFactory(returnType, pluginCategory, pluginMetadata);

            newPlugin.PluginFactoryMethod = method;
            newPlugin.UsesConstructor = false;
            newPlugin.Assembly = assembly;

            return newPlugin;
        }

        /// <summary>
        /// Creates a plugin information.
        /// </summary>
        /// <param name="assembly">The assembly.</param>
        /// <param name="type">The type.</param>
        /// <param name="attribute">The discoverable device activator.</param>
        /// <param name="pluginCategory"></param>
        /// <remarks>
        /// </remarks>
        private IPluginFactoryWithAssembly<object> CreateAssemblyPlugin(Assembly assembly, Type type, PluginFactoryAttribute attribute, string pluginCategory)
        {
            if (attribute == null)
            {
                return null;
            }

            var pluginMetadata = attribute.Metadata;
            if (string.IsNullOrEmpty(pluginMetadata))
            {
                return null;
            }

            var newPlugin = BuildGenericPluginFactory(type, pluginCategory, pluginMetadata);
            newPlugin.UsesConstructor = true;
            newPlugin.Assembly = assembly;
            // For constructors the constructed type is both the generic argument and the recorded
            // return type.
            newPlugin.PluginFactoryReturnType = type;
                       
            return newPlugin;
        }

        private IPluginFactoryWithAssembly<object> BuildGenericPluginFactory(Type factoryType, string category, string metadata)
        {
            //build a generic class that will be able to handle any type returned by the plugin constructor or factory method
            var classType = typeof(PluginFactory<>);
            // Closing PluginFactory<> over the concrete type lets the result be cast to
            // IPluginFactoryWithAssembly<object> through covariance; value-type returns would fail
            // that cast.
            var pluginClassType = classType.MakeGenericType(factoryType);

            // The closed type must have a public constructor taking category then metadata, in
            // that order, or CreateInstance throws.
            var plugin = Activator.CreateInstance(pluginClassType, category, metadata);

            var result = (IPluginFactoryWithAssembly<object>)plugin;
            result.PluginFactoryReturnType = factoryType;

            return result;
        }

        /// <summary>
        /// Gets the list of assemblies in a given folder path
        /// </summary>
        /// <param name="path">path to look for assemblies</param>
        /// <param name="pattern">type of files to get, en example *.dll - to get all files</param>
        /// <param name="assemblyResolvePaths"></param>
        /// <param name="includeSubfolders">Should include subfolders?</param>
        private IEnumerable<Assembly> GetAssemblyListByPattern(string path, string pattern, IEnumerable<string> assemblyResolvePaths, bool includeSubfolders = true)
        {
            var info = new DirectoryInfo(path);

            var filesInDir = info.GetFiles(pattern, includeSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);

            // Files that fail the check come back null and are dropped, so a folder with no valid
            // assemblies gives an empty list, not an error.
            return filesInDir.Select(@file=>GetAssemblyFromFilePath(@file, assemblyResolvePaths)).Where(a => a != null).ToList();
        }

        private Assembly GetAssemblyFromFilePath(FileInfo @file, IEnumerable<string> assemblyResolvePaths)
        {
            Assembly assembly = null;
            var resolver = new AssemblyLoadResolver();
            try
            {
                //This loader is to allow us loading an assembly in a diferent appdomain just to make sure this assembly is .net and has plugins, 
                //and also, that all assemblies it needs to run are loadable in the current appdomain.
                var separateLoader = new SeparateAppDomainAssemblyLoader(file, assemblyResolvePaths);

                if (separateLoader.ContainsPlugins)
                {
                    //When load from go this far, we already know CLR can load assembly in current AppDomain.

                    var loadedAssemblies = GetLoadedAssembly(separateLoader.AssemblyName.FullName);

                    if (loadedAssemblies == null)
                    {
                        //we gotta load it ourselves with some magic
                        resolver.StartResolving(new[] { file.FullName }.Concat(assemblyResolvePaths ?? Enumerable.Empty<string>()));

                        loadedAssemblies = Assembly.LoadFrom(file.FullName);
                    }

                    if (loadedAssemblies != null)
                        assembly = loadedAssemblies;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including from the separate-domain check, is reported and turns
                // into a null assembly, so one bad file does not stop the search.
                RaiseInternalErrorEvent(ex);
            }
            finally
            {
                resolver.StopResolving();
            }
            return assembly;
        }
    }
}
