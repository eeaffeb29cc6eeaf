/*
 * Loads an assembly from a file path and collects its public types that carry MDWCFKnownType with
 * a ContractName equal to the given text, ignoring case. Null or empty arguments, a null assembly,
 * or an assembly with no public types give null. An assembly that has public types but no matching
 * ones gives an empty collection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace GALRARIX.AutomationUtility
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum, AllowMultiple = false, Inherited = false)]
    public sealed class MDWCFKnownType : Attribute
    {
        public string ContractName { get; set; }
    }

    public static class WCFKnownTypesHelper
    {
        public static System.Collections.Generic.ICollection<Type> LoadKnownTypes(string assemblyPath, string interfaceDescription)
        {
            // Null or empty input returns null rather than an empty collection.
            if (string.IsNullOrEmpty(assemblyPath) || string.IsNullOrEmpty(interfaceDescription)) return null;

            // Assembly.LoadFile needs a fully qualified path and throws if the file is missing or
            // is not an assembly.
            Assembly assembly = Assembly.LoadFile(assemblyPath);

            // Both sides are upper-cased with the current culture, so "Orders" matches "ORDERS".
            var desc = interfaceDescription.ToUpper();
            if (assembly != null)
            {
                Type[] types = assembly.GetExportedTypes();

                if (types.Length == 0)
                    return null;

                System.Collections.ObjectModel.Collection<Type> collection =
                    new System.Collections.ObjectModel.Collection<Type>();

                foreach (Type type in types)
                {
                    // The inherit argument is true, but the attribute is declared with Inherited
                    // set to false, so only attributes placed on the type itself are found.
                    object[] attributes = type.GetCustomAttributes(typeof(MDWCFKnownType), true);

                    foreach (object attribute in attributes)
                    {
                        MDWCFKnownType serviceAttribute = attribute as MDWCFKnownType;
                        // AllowMultiple is false, so each type has at most one attribute and is
                        // added at most once. Types whose ContractName is null are skipped.
                        if (serviceAttribute != null && serviceAttribute.ContractName != null)
                        {
                            if (serviceAttribute.ContractName.ToUpper() == desc)
                            {
                                collection.Add(type);
                            }
                        }
                    }
                }
                return collection;
            }
            return null;
        }
    }
}
