/*
 * Creates a new FilterMaxReader per call; the two methods differ only in the constructor flag,
 * false or true.
 */
namespace SoftMaxPro.FilterMaxPlugIn
{
    internal static class FilterMaxReaderFactory
    {
        public static IFilterMaxReader GetFilterMaxReader()
        {
            return new FilterMaxReader(false);
        }

        public static IFilterMaxReader GetAutomatedFilterMaxReader()
        {
            return new FilterMaxReader(true);
        }
    }
}
