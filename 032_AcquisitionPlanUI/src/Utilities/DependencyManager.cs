/*
 * Keeps a process-wide registry of objects keyed by the full name of a type parameter, so one part
 * of the UI can register an instance and another fetch it by type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace AcquisitionPlanUI.Utilities
{
    internal static class DependencyManager
    {
        private static readonly Dictionary<string, object> DependencyList = new Dictionary<string, object>();

        internal static void SetDependency<T>(object obj)
        {
            // The first registration wins: a later call with the same T is ignored rather than
            // replacing the stored object.
            if (DependencyList.ContainsKey(typeof(T).FullName))
                return;

            DependencyList.Add(typeof(T).FullName, obj);
        }

        internal static T GetDependency<T>()
        {
            // Asking for a type that was never registered throws instead of returning null.
            if (!DependencyList.ContainsKey(typeof(T).FullName))
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Dependency of type {0} is not provided", typeof(T).FullName));

            return (T)DependencyList[typeof(T).FullName];
        }
    }
}
