/*
 * Each call returns a new phone tag converter, typed as IStrTagDataConverter.
 */
namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    public class NtagPhoneStrTagConverterFactory
    {
        public static IStrTagDataConverter<PhoneTagData> GeneratePhoneStrTagConverter()
        {
            return NtagPhoneStrTagConverter.Generate();
        }
    }
}
