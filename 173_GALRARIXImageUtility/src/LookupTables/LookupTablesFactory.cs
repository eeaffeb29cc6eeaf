/*
 * Gives other assemblies access to the internal shared LookupTables instance through its public
 * interface.
 */
namespace GALRARIX.ImageUtility.LookupTables
{
    public static class LookupTablesFactory
    {
        public static ILookupTables Generate()
        {
            return LookupTables.Generate();
        }
    }
}
