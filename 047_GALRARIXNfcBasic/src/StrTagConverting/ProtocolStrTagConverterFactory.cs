/*
 * Each call returns a new protocol tag converter, typed as IStrTagDataConverter.
 */
namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    public class ProtocolStrTagConverterFactory
    {
        public static IStrTagDataConverter<ProtocolTagData> GenerateProtocolStrTagConverter()
        {
            return ProtocolStrTagConverter.Generate();
        }
    }
}
