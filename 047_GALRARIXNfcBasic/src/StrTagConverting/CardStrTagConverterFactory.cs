/*
 * Each call returns a new card tag converter, typed as IStrTagDataConverter.
 */
namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    public class CardStrTagConverterFactory
    {
        public static IStrTagDataConverter<CardTagData> GenerateCardStrTagConverter()
        {
            return CardStrTagConverter.Generate();
        }
    }
}
