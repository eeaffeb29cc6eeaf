/*
 * Plugin factory that hands out one shared IAccessorDictionary. This is normally the
 * AccessorDictionary created when the type loads, or an instance swapped in through the internal
 * setter. If the setter stored null, the next request restores the default.
 */
using GALRARIX.CommonComponents.PluginFramework;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.LMBPlugIn.PellalinAccessors
{
    [Plugin(Category = "SoftMaxPro.AccessorDictionary")]
    public static class AccessorDictionaryFactory
    {
        [PluginFactory(Metadata = "SoftMaxPro.AccessorDictionary")]
        public static IAccessorDictionary CreateAccessorDictionary()
        {
            lock (s_lock)
            {
                if(s_accessorDictionary != null)
                {
                    return s_accessorDictionary;
                }

                s_accessorDictionary = s_defaultDictionary;

                return s_accessorDictionary;
            }
        }

        private static volatile IAccessorDictionary s_accessorDictionary = new AccessorDictionary();
        /// <summary>
        /// Must stay after s_accessorDictionary: static initializers run in text order, so this
        /// captures the same instance, and placed earlier it would capture null.
        /// </summary>
        private static readonly IAccessorDictionary s_defaultDictionary = s_accessorDictionary;
        private static readonly object s_lock = new object();
        internal static IAccessorDictionary AccessorDictionary { set { s_accessorDictionary = value; } }
    }
}
