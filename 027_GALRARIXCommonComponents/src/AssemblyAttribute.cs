/*
 * Reads the product name declared by AssemblyProductAttribute on the assembly that defines a given
 * type, and falls back to a fixed text when that name cannot be read.
 */
using System;
using System.Reflection;

namespace GALRARIX.CommonComponents
{
    public static class AssemblyAttribute
    {
        public static string GetProductName(Type assemblyType)
        {
            try
            {
                Type att = typeof(AssemblyProductAttribute);
                var arr = assemblyType.Assembly.GetCustomAttributes(att, false);
                // With no such attribute the array is empty and arr[0] throws; the catch below
                // swallows that, as it does for a null type, so control reaches the fallback
                // return.
                AssemblyProductAttribute aat = (AssemblyProductAttribute) arr[0];
                return aat.Product;
            }
            catch (Exception)
            {
                // ReSharper disable once EmptyGeneralCatchClause
                
            }

            return "Unknown Product";
        }
    }
}
