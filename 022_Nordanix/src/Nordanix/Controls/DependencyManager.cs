using System;
using System.Collections.Generic;
using System.Globalization;

namespace Nordanix.Controls
{
    /// <summary>
    /// Registry of shared services (such as the user-interaction service), keyed by the service
    /// type.
    /// </summary>
    public static class DependencyManager
    {
        private static readonly Dictionary<Type, object> DependencyList = new Dictionary<Type, object>();

        /// <summary>
        /// Only the first registration for a type is kept; later ones are ignored.
        /// </summary>
        public static void SetDependency<T>(object obj)
        {
            lock (DependencyList)
            {
                if (!DependencyList.ContainsKey(typeof(T)))
                    DependencyList.Add(typeof(T), obj);
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when nothing was registered for T.
        /// </summary>
        public static T GetDependency<T>()
        {
            lock (DependencyList)
            {
                if (!DependencyList.ContainsKey(typeof(T)))
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Dependency of type {0} is not provided", typeof(T).FullName));
                return (T)DependencyList[typeof(T)];
            }
        }
    }
}
