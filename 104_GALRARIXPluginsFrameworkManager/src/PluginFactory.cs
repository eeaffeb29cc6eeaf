/*
 * Describes one plugin and creates instances of it, either through the return type's parameterless
 * constructor or through a factory method. The category and metadata are fixed at construction,
 * while the assembly, return type, method and UsesConstructor flag are set afterwards. Before
 * CreatePluginInstance, PluginFactoryReturnType must be filled in when UsesConstructor is true and
 * PluginFactoryMethod otherwise. PluginExtensions performs the two kinds of activation.
 */
using System;
using System.Reflection;
using GALRARIX.PluginsFrameworkManager.Helpers;

namespace GALRARIX.PluginsFrameworkManager
{
    internal sealed class PluginFactory<T> : IPluginFactoryWithAssembly<T>, IPluginFactory<T>, IPluginAssembly where T : class
    {
        public PluginFactory(string category, string metadata)
        {
            Category = category;
            Metadata = metadata;
        }

        /// <summary>
        /// The assembly in which the plugin resides.
        /// </summary>
        public Assembly Assembly { get; set; }

        /// <summary>
        /// This flag is set, at the time of discovery, if we find an attribue named PluginFactoryConstructorAttribute
        /// </summary>
        public bool UsesConstructor { get; set; }

        /// <summary>
        /// Category of the plugin being sought.
        /// </summary>
        public string Category { get; private set; }

        /// <summary>
        /// Metadata that could be used to search the plugin being sought.
        /// </summary>
        public string Metadata { get; private set; }

        public Type PluginFactoryReturnType { get; set; }

        public T CreatePluginInstance()
        {
            // instance starts as null on every call, so an instance factory method runs on a
            // freshly created object of its declaring type each time.
            object instance = null;
            
            return UsesConstructor 
                ? PluginFactoryReturnType.ActivatePlugin<T>() 
                : PluginFactoryMethod.ActivatePlugin<T>(ref instance);
        }

        public MethodInfo PluginFactoryMethod { get; set; }

        /// <summary>
        /// For category "Imaging" and metadata "png" this yields "Category:Imaging Metadata:png".
        /// </summary>
        public override string ToString()
        {
            return "Category:" + Category + " Metadata:" + Metadata;
        }
    }
}

namespace GALRARIX.PluginsFrameworkManager.Helpers
{
    internal static class PluginExtensions
    {
        internal static T ActivatePlugin<T>(this MethodInfo methodInfo, ref object instance)
        {
            object result;
            if (!methodInfo.IsStatic)
            {
                if (instance == null)
                {
                    Type declaringType = methodInfo.DeclaringType;
                    if (declaringType == null)
                        return default(T);

                    // Needs a parameterless constructor on the declaring type; the created object
                    // is handed back through the ref parameter so a caller could reuse it.
                    instance = Activator.CreateInstance(declaringType);
                }

                result = methodInfo.Invoke(instance, null);
            }
            else
                result = methodInfo.Invoke(null, null);

            // A null return gives default(T); any other result of the wrong type throws
            // InvalidCastException on the cast.
            if (result == null)
                return default(T);

            var typedResult = (T)result;
            return typedResult;
        }

        internal static T ActivatePlugin<T>(this Type type)
        {
            object instance = Activator.CreateInstance(type);
            var typedResult = (T)instance;

            return typedResult;
        }
    }
}
