using System.Collections.Generic;

namespace Pellalin.ImageProcessingClientTestApp
{
    /// <summary>
    /// Represent a set of utility methods for arrays and enumerable data types.
    /// </summary>
    public static class ArrayHelper
    {
        /// <summary>
        /// Include many default values in a list of custom type elements.
        /// </summary>
        /// <typeparam name="T">any convenient type</typeparam>
        /// <param name="source">source</param>
        /// <param name="defaultValue">default value for the new elements</param>
        /// <param name="size">number of new elements</param>
        public static void Initialize<T>(this IList<T> source, T defaultValue, int size)
        {
            // A null source is replaced only locally, so the caller never sees the new list and
            // its elements are lost.
            if (source == null)
            {
                source = new List<T>(size);
            }

            for (int i = 0; i < size; i++)
            {
                // The same defaultValue is added each time, so for a reference type every new slot
                // holds one shared instance.
                source.Add(defaultValue);
            }
        }
    }
}
