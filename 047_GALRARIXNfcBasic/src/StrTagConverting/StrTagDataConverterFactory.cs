/*
 * Identifies a raw tag string by trying each specific converter in a fixed order and returning the
 * first valid result, or an UnknownTagData holding the raw string when none fits. The private
 * helpers only forward to the per-type factories, so each attempt gets a new converter that is
 * disposed when the attempt ends.
 */
namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    public class StrTagDataConverterFactory
    {
        static IStrTagDataConverter<FilterTagData> GenerateFilterStrTagConverter()
        {
            return FilterStrTagConverterFactory.GenerateFilterStrTagConverter();
        }

        static IStrTagDataConverter<SliderTagData> GenerateSlideStrTagConverter()
        {
            return SliderStrTagConverterFactory.GenerateSliderStrTagConverter();
        }

        static IStrTagDataConverter<LinkTagData> GenerateLinkStrTagConverter()
        {
            return LinkStrTagConverterFactory.GenerateLinkStrTagConverter();
        }

        static IStrTagDataConverter<ProtocolTagData> GenerateProtocolStrTagConverter()
        {
            return ProtocolStrTagConverterFactory.GenerateProtocolStrTagConverter();
        }

        static IStrTagDataConverter<CardTagData> GenerateCardStrTagConverter()
        {
            return CardStrTagConverterFactory.GenerateCardStrTagConverter();
        }

        static IStrTagDataConverter<PhoneTagData> GenerateNtagPhoneStrTagConverter()
        {
            return NtagPhoneStrTagConverterFactory.GeneratePhoneStrTagConverter();
        }

        /// <summary>
        /// Order matters: the Base64 filter and slider decoders go first and yield invalid tags for
        /// text such as "3#..." because '#' is not a Base64 character; phone comes before card and
        /// link, so any string containing the phone closing mark is taken as a phone tag. A "5#"
        /// string whose GUID does not parse throws out of this method.
        /// </summary>
        public static TagData ConvertStrTagData(string strTag, string uid)
        {
            TagData tagData;

            using (IStrTagDataConverter<FilterTagData> filterTagDataConverter = GenerateFilterStrTagConverter())
            {
                tagData = filterTagDataConverter.FromString(strTag, uid);
                // Filter and slider return invalid objects instead of null on a mismatch, while
                // the other converters return null; both cases fall through to the next converter.
                if (null != tagData)
                {
                    if (tagData.IsValid)
                        return tagData;
                }
            }

            using (IStrTagDataConverter<SliderTagData> sliderTagDataConverter =
                GenerateSlideStrTagConverter())
            {
                tagData = sliderTagDataConverter.FromString(strTag, uid);
                if (null != tagData)
                {
                    if (tagData.IsValid)
                        return tagData;
                }
            }

            using (IStrTagDataConverter<PhoneTagData> ntagPhoneStrTagConverter =
                GenerateNtagPhoneStrTagConverter())
            {
                tagData = ntagPhoneStrTagConverter.FromString(strTag, uid);
                if (null != tagData)
                {
                    if (tagData.IsValid)
                        return tagData;
                }
            }

            using (IStrTagDataConverter<CardTagData> cardCardTagDataConverter =
                GenerateCardStrTagConverter())
            {
                tagData = cardCardTagDataConverter.FromString(strTag, uid);
                if (null != tagData)
                {
                    if (tagData.IsValid)
                        return tagData;
                }
            }

            using (IStrTagDataConverter<LinkTagData> linkTagDataConverter =
                GenerateLinkStrTagConverter())
            {
                tagData = linkTagDataConverter.FromString(strTag, uid);
                if (null != tagData)
                {
                    if (tagData.IsValid)
                        return tagData;
                }
            }

            using (IStrTagDataConverter<ProtocolTagData> protocolStrTagConverter =
                GenerateProtocolStrTagConverter())
            {
                tagData = protocolStrTagConverter.FromString(strTag, uid);
                if (null != tagData)
                {
                    if (tagData.IsValid)
                        return tagData;
                }
            }

            // No converter matched; the uid and raw text are kept, and
            // UnknownTagData.ToReadableString returns that text.
            tagData = new UnknownTagData
            {
                Uid = uid,
                StrTag = strTag
            };
            return tagData;
        }

    }
}
