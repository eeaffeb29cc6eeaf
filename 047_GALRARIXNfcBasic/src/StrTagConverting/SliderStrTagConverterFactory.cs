/*
 * Each call returns a new slider tag converter, typed as IStrTagDataConverter.
 */
namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    public class SliderStrTagConverterFactory
    {
        public static IStrTagDataConverter<SliderTagData> GenerateSliderStrTagConverter()
        {
            return SliderStrTagConverter.Generate();
        }
    }
}
