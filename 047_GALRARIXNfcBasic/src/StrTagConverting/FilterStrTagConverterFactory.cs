/*
 * Each call returns a new filter tag converter, typed as IStrTagDataConverter.
 */
namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    public class FilterStrTagConverterFactory
    {
        public static IStrTagDataConverter<FilterTagData> GenerateFilterStrTagConverter()
        {
            return FilterStrTagConverter.Generate();
        }
    }
}
