/*
 * Each call returns a new link tag converter, typed as IStrTagDataConverter.
 */
namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    public class LinkStrTagConverterFactory
    {
        public static IStrTagDataConverter<LinkTagData> GenerateLinkStrTagConverter()
        {
            return LinkStrTagConverter.Generate();
        }
    }
}
