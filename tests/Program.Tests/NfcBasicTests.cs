/*
 * Checks the tag string converters in both directions. Filter and slider data are encoded and
 * decoded back through StrTagDataConverterFactory, and card, phone, link and protocol tags are
 * read from their text forms. Strings that no converter accepts come back as UnknownTagData or as
 * data with IsValid false. The last test pins ConvertingHelper's character, code and label
 * mappings and Auxiliary's cut at a zero character.
 */
using System;
using GALRARIX.Nfc.Basic;
using GALRARIX.Nfc.Basic.StrTagConverting;
using Xunit;

namespace Program.Tests
{
    public class NfcBasicTests
    {
        /// <summary>
        /// Fills bands 0 and 2 only and leaves band 1 at zeros; band 2 carries the larger values
        /// 4095 and 4000, and the name is given in lowercase.
        /// </summary>
        private static FilterTagData MakeFilter()
        {
            var filter = new FilterTagData { FilterId = 0x123, Name = "fitc 485/20", Type = 1, MeasureType = 0x05, Polarization = 2, ExtensionModuleOnly = 1, IsValid = true };
            filter.Band[0].CentralWavelengthOrTransition = 485;
            filter.Band[0].Transmission = 90;
            filter.Band[0].Bandwidth = 20;
            filter.Band[2].CentralWavelengthOrTransition = 4095;
            filter.Band[2].Bandwidth = 4000;
            return filter;
        }

        [Fact]
        public void FilterTagSurvivesEncodeAndDecode()
        {
            var encoded = FilterStrTagConverter.Generate().ToEncodedString(MakeFilter());

            // The factory picks the converter from the string itself; the second argument becomes
            // the decoded Uid.
            var decoded = (FilterTagData)StrTagDataConverterFactory.ConvertStrTagData(encoded, "UID1");

            Assert.True(decoded.IsValid);
            Assert.Equal("UID1", decoded.Uid);
            // The decoded object keeps the raw encoded string it came from.
            Assert.Equal(encoded, decoded.StrTag);
            Assert.Equal(0x123, decoded.FilterId);
            // Names come back uppercased.
            Assert.Equal("FITC 485/20", decoded.Name);
            Assert.Equal(1, decoded.Type);
            Assert.Equal(0x05, decoded.MeasureType);
            Assert.Equal(2, decoded.Polarization);
            Assert.Equal(1, decoded.ExtensionModuleOnly);
            Assert.Equal(485, decoded.Band[0].CentralWavelengthOrTransition);
            Assert.Equal(90, decoded.Band[0].Transmission);
            Assert.Equal(20, decoded.Band[0].Bandwidth);
            Assert.Equal(4095, decoded.Band[2].CentralWavelengthOrTransition);
            Assert.Equal(4000, decoded.Band[2].Bandwidth);
            // 0x123 prints as ID:291, Type 1 as BP, MeasureType 0x05 as Abs|FL and Polarization 2
            // as H; the unset band 1 and band 2's unset transmission show as 0.
            Assert.Equal("Filter | ID:291 | FITC 485/20 | ChipID: UID1 | Type:BP | Meas.:Abs|FL | Polar.:H | Ext:1 || CWL/T:485 | BW:20 | Tr:90 || CWL/T:0 | BW:0 | Tr:0 || CWL/T:4095 | BW:4000 | Tr:0",
                         decoded.ToReadableString());
        }

        [Fact]
        public void SliderTagSurvivesEncodeAndDecode()
        {
            var slider = new SliderTagData { No = 7, Name = "ex1", IsValid = true };
            slider.Filter[5].FilterId = 0xABC;
            slider.Filter[5].Type = 2;
            slider.Filter[5].Polarization = 1;
            slider.Filter[5].Band[0].CentralWavelengthOrTransition = 3000;

            // Only filter slot 5 of the slider is filled before it encodes itself.
            var decoded = (SliderTagData)StrTagDataConverterFactory.ConvertStrTagData(slider.ToEncodedString(), "UID2");

            Assert.True(decoded.IsValid);
            Assert.Equal("UID2", decoded.Uid);
            // Id was never set but decodes as 1.
            Assert.Equal(1, decoded.Id);
            Assert.Equal(7, decoded.No);
            Assert.Equal("EX1", decoded.Name);
            Assert.Equal(0xABC, decoded.Filter[5].FilterId);
            Assert.Equal(2, decoded.Filter[5].Type);
            Assert.Equal(1, decoded.Filter[5].Polarization);
            Assert.Equal(3000, decoded.Filter[5].Band[0].CentralWavelengthOrTransition);
            // Slots left untouched decode to zeros.
            Assert.Equal(0, decoded.Filter[0].FilterId);
        }

        [Fact]
        public void TextTagsDecodeToTheirTypes()
        {
            var card = new CardTagData { Title = "Dr", Name = "Ana", Surname = "Ruiz", Company = "Lab", Phone = "123", Email = "a@b.c", Www = "www.lab" };
            // A card's readable string is still accepted with trailing zero characters appended.
            var decodedCard = (CardTagData)StrTagDataConverterFactory.ConvertStrTagData(card.ToReadableString(card) + "\0\0", "C");
            Assert.Equal("Ruiz", decodedCard.Surname);
            Assert.Equal("www.lab", decodedCard.Www);

            var phone = NtagPhoneStrTagConverter.Generate().ToReadableString(new PhoneTagData { Phone = "+34 600" });
            Assert.Equal("+34 600", ((PhoneTagData)StrTagDataConverterFactory.ConvertStrTagData(phone, "P")).Phone);

            // These strings take the form number#text: 3 gives a link with the trailing zero
            // character dropped, and 5 below gives a protocol tag whose text parses as a GUID.
            Assert.Equal("http://lab", ((LinkTagData)StrTagDataConverterFactory.ConvertStrTagData("3#http://lab\0", "L")).Link);

            var guid = Guid.NewGuid();
            Assert.Equal(guid, ((ProtocolTagData)StrTagDataConverterFactory.ConvertStrTagData("5#" + guid, "R")).GuidTag);
        }

        [Fact]
        public void CardTagKeepsWebAddressAndShortCardIsUnknown()
        {
            var card = new CardTagData { Title = "Dr", Name = "Ana", Surname = "Ruiz", Company = "Lab", Phone = "123", Email = "a@b.c", Www = "http://lab" };
            Assert.Equal("http://lab", ((CardTagData)StrTagDataConverterFactory.ConvertStrTagData(card.ToReadableString(card) + "\0", "C")).Www);

            // A 4# card string with only two fields is too short to be a card and comes back as
            // UnknownTagData.
            Assert.IsType<UnknownTagData>(StrTagDataConverterFactory.ConvertStrTagData("4#Dr:Ana", "C"));
        }

        [Fact]
        public void UnreadableTagsAreRejected()
        {
            // A string no converter takes becomes UnknownTagData but keeps both the raw string and
            // the uid.
            var unknown = StrTagDataConverterFactory.ConvertStrTagData("garbage", "U");
            Assert.IsType<UnknownTagData>(unknown);
            Assert.Equal("garbage", unknown.StrTag);
            Assert.Equal("U", unknown.Uid);

            // A slider's encoding read by the filter converter, the short string AAAA and the text
            // not base64! all decode with IsValid false instead of throwing.
            var slideAsFilter = FilterStrTagConverter.Generate().FromString(new SliderTagData { IsValid = true }.ToEncodedString(), "X");
            Assert.False(slideAsFilter.IsValid);
            Assert.False(FilterStrTagConverterFactory.GenerateFilterStrTagConverter().FromString("AAAA").IsValid);
            Assert.False(SliderStrTagConverterFactory.GenerateSliderStrTagConverter().FromString("not base64!").IsValid);

            // Encoding gives an empty string for a filter left invalid by default and for a slider
            // whose name is null.
            Assert.Equal("", FilterStrTagConverter.Generate().ToEncodedString(new FilterTagData()));
            Assert.Equal("", SliderStrTagConverter.Generate().ToEncodedString(new SliderTagData { Name = null, IsValid = true }));
        }

        [Fact]
        public void HelpersMapCharactersCodesAndZeroTerminators()
        {
            // Names are uppercased and padded with spaces, and null still yields a full 12
            // characters.
            Assert.Equal("AB/.  ", ConvertingHelper.NormalizeTagName("ab/.").Substring(0, 6));
            Assert.Equal(12, ConvertingHelper.NormalizeTagName(null).Length);
            // Every letter, digit, space, slash and dot shown here round-trips through its code.
            foreach (var ch in "AZ09 /.")
                Assert.Equal(ch, ConvertingHelper.Decode(ConvertingHelper.GetCharCode(ch)));
            // '#' has no code and maps to 0, and code 39 decodes to the zero character.
            Assert.Equal(0, ConvertingHelper.GetCharCode('#'));
            Assert.Equal('\0', ConvertingHelper.Decode(39));
            // 0x1F sets the five low bits, giving one measurement label per bit in this order.
            Assert.Equal("Abs|Lum|FL|FP|TRF", ConvertingHelper.GetMeasuringString(0x1F));
            Assert.Equal("UNI", ConvertingHelper.GetTypeString(5));
            Assert.Equal("", ConvertingHelper.GetPolarizationString(3));
            // The string is cut at the first zero character; a string without one comes back as it
            // is.
            Assert.Equal("abc", Auxiliary.RemoveZeroChars("abc\0def"));
            Assert.Equal("abc", Auxiliary.RemoveZeroChars("abc"));
        }
    }
}
