/*
 * Maps certain accessor unique IDs onto replacement IDs before registration; the mapper in use can
 * be swapped through a static factory.
 */
using System;
using System.Collections.Generic;
namespace SoftMaxPro.LMBPlugIn.PellalinAccessors
{
    internal class AccessorMapper : IAccessorMapper
    {
        /// <summary>
        /// Keys match ignoring case under the current culture, and values are returned exactly as
        /// stored.
        /// </summary>
        private static readonly Dictionary<string, string> s_accessorMapper = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase)
        {
            {StringConstants.Const_TotalArea, StringConstants.Const_CoveredArea},
            {StringConstants.Const_TotalIntegratedIntensity, StringConstants.Const_ExpressionInImage},
        };

        public string TranslateUniqueID(string uniqueID)
        {
            string translatedUniquId;

            // Example: an ID equal to Const_TotalArea in any casing comes back as
            // Const_CoveredArea, and an ID not in the table is returned unchanged.
            if(s_accessorMapper.TryGetValue(uniqueID,out translatedUniquId))
            {
                return translatedUniquId;
            }

            return uniqueID;
        }
    }

    internal static class AccessorMapperFactory
    {
        private static readonly IAccessorMapper s_defaultMapper = new AccessorMapper();

        private static IAccessorMapper s_currentMapper = s_defaultMapper;

        /// <summary>
        /// Setting null is allowed; the next read puts the default mapper back and returns it.
        /// </summary>
        internal static IAccessorMapper AccessorMapper { get { if(s_currentMapper == null) { s_currentMapper = s_defaultMapper; } return s_currentMapper; } set { s_currentMapper = value; } }
    }
}
