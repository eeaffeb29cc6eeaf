/*
 * Converts filter tags between FilterTagData and a 26-byte binary record carried as Base64, with
 * ToString_Old and FromString_Old for a colon-separated text form and ToReadableString for
 * display. ToEncodedString and FromString must mirror each other: byte 0's high nibble holds the
 * tag type, followed by a 12-bit filter id, a twelve-character name as 6-bit codes, type and
 * polarization nibbles, measuring flags, the extension byte, and three bands of transmission plus
 * 12-bit wavelength and bandwidth. Name packing relies on ConvertingHelper's character table.
 */
using System;
using System.Linq;
using System.Text;

namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    [Serializable]
    public class FilterStrTagConverter :
    IStrTagDataConverter<FilterTagData>
    {
        /// <summary>
        /// Serves both as the number of four-character name groups and as the number of bands; the
        /// fixed 26-byte layout assumes 3 for each.
        /// </summary>
        const int GroupAmount = 3;

        public static FilterStrTagConverter Generate()
        {
            return new FilterStrTagConverter();
        }

        protected FilterStrTagConverter()
        {
        }

        /// <summary>
        /// Writes the type number and '#', then id, name, type, measure type, polarization and each
        /// band's CWL, transmission and bandwidth, all ':'-separated, in the order FromString_Old
        /// reads them. Null or invalid tags give an empty string.
        /// </summary>
        public string ToString_Old(FilterTagData tag)
        {
            if (null == tag)
                return "";
            if (!tag.IsValid)
                return "";
            var sb = new StringBuilder();
            sb.Append($"{(byte) TagType.Filter}#");
            sb.Append($"{tag.FilterId}");
            sb.Append(
                $":{tag.Name}:{tag.Type}:{tag.MeasureType}:{tag.Polarization}:{tag.Band[0].CentralWavelengthOrTransition}:{tag.Band[0].Transmission}:{tag.Band[0].Bandwidth}:{tag.Band[1].CentralWavelengthOrTransition}:{tag.Band[1].Transmission}:{tag.Band[1].Bandwidth}:{tag.Band[2].CentralWavelengthOrTransition}:{tag.Band[2].Transmission}:{tag.Band[2].Bandwidth}");
            return sb.ToString();
        }

        /// <summary>
        /// Packs the tag into 26 bytes and returns them as 36 Base64 characters. Null or invalid
        /// tags give an empty string, and any exception gives a fixed string instead of
        /// propagating.
        /// </summary>
        public string ToEncodedString(FilterTagData tag)
        {
            try
            {
                if (null == tag)
                    return "";
                if (!tag.IsValid)
                    return "";
                var rawbytes = new byte[26];
                // The high nibble carries the type (2) that FromString checks; the low nibble and
                // byte 1 hold a 12-bit FilterId, e.g. 300 = 0x12C gives 0x21 and 0x2C. Ids above
                // 4095 spill into the type nibble.
                rawbytes[0] = (byte)((byte)(0x20U) | (byte)(tag.FilterId >> 8));
                rawbytes[1] = (byte)(tag.FilterId & 0xFF);

                // Overwrites the caller's tag.Name with the uppercased, space-padded form.
                tag.Name = ConvertingHelper.NormalizeTagName(tag.Name);
                // Each group packs four 6-bit codes into three bytes: code 1 plus the top 2 bits
                // of code 2, then the low 4 of code 2 with the top 4 of code 3, then the low 2 of
                // code 3 with code 4. E.g. "AB" and two spaces (0, 1, 36, 36) give 0x00, 0x19,
                // 0x24.
                for (var i = 0; i < GroupAmount; i++)
                {
                    rawbytes[(i * 3) + 2] = (byte)((byte)(ConvertingHelper.GetCharCode(tag.Name[i * 4]) << 2) | (byte)((ConvertingHelper.GetCharCode(tag.Name[(i * 4) + 1]) >> 4) & 0x3));
                    rawbytes[(i * 3) + 3] = (byte)((byte)((ConvertingHelper.GetCharCode(tag.Name[(i * 4) + 1]) & 0xF) << 4) | (byte)((ConvertingHelper.GetCharCode(tag.Name[(i * 4) + 2]) >> 2) & 0xF));
                    rawbytes[(i * 3) + 4] = (byte)((byte)((ConvertingHelper.GetCharCode(tag.Name[(i * 4) + 2]) & 0x3) << 6) | (byte)(ConvertingHelper.GetCharCode(tag.Name[(i * 4) + 3]) & 0x3F));
                }

                // The name ends at index 10, so offset 6 places the type/polarization byte at 11
                // and the bands at 14 to 25.
                var offset = 2 * 3;
                rawbytes[offset + 5] = (byte)(((tag.Type << 4) & 0xF0) | (tag.Polarization & 0xF));
                rawbytes[offset + 6] = tag.MeasureType;
                rawbytes[offset + 7] = tag.ExtensionModuleOnly;

                //first filter
                rawbytes[offset + 8] = tag.Band[0].Transmission;
                // Each band is 4 bytes: transmission, then a 12-bit CWL and a 12-bit bandwidth
                // sharing the middle byte. E.g. CWL 532 (0x214) and bandwidth 10 give 0x21, 0x40,
                // 0x0A; both values must stay within 0 to 4095.
                rawbytes[offset + 9] = (byte)(tag.Band[0].CentralWavelengthOrTransition >> 4);
                rawbytes[offset + 10] = (byte)(((tag.Band[0].CentralWavelengthOrTransition << 4) & 0xF0) | (tag.Band[0].Bandwidth >> 8));
                rawbytes[offset + 11] = (byte)(tag.Band[0].Bandwidth & 0xFF);

                //second filter
                rawbytes[offset + 12] = tag.Band[1].Transmission;
                rawbytes[offset + 13] = (byte)(tag.Band[1].CentralWavelengthOrTransition >> 4);
                rawbytes[offset + 14] = (byte)(((tag.Band[1].CentralWavelengthOrTransition << 4) & 0xF0) | (tag.Band[1].Bandwidth >> 8));
                rawbytes[offset + 15] = (byte)(tag.Band[1].Bandwidth & 0xFF);

                //third filter
                rawbytes[offset + 16] = tag.Band[2].Transmission;
                rawbytes[offset + 17] = (byte)(tag.Band[2].CentralWavelengthOrTransition >> 4);
                rawbytes[offset + 18] = (byte)(((tag.Band[2].CentralWavelengthOrTransition << 4) & 0xF0) | (tag.Band[2].Bandwidth >> 8));
                rawbytes[offset + 19] = (byte)(tag.Band[2].Bandwidth & 0xFF);

                return Convert.ToBase64String(rawbytes);
            }
            catch (Exception ex)
            {
                return "...";
            }
        }

        /// <summary>
        /// Builds one display line with type, measuring and polarization shown as ConvertingHelper
        /// labels and one " || " section per band; null or invalid tags give an empty string.
        /// </summary>
        public string ToReadableString(FilterTagData tag)
        {
            var sb = new StringBuilder();
            try
            {
                if (null == tag)
                    return "";
                if (!tag.IsValid)
                    return "";

                sb.Append($"Filter | ID:{tag.FilterId} | {tag.Name} | ChipID: {tag.Uid}");
                sb.Append(
                    $" | Type:{ConvertingHelper.GetTypeString(tag.Type)} | Meas.:{ConvertingHelper.GetMeasuringString(tag.MeasureType)} | Polar.:{ConvertingHelper.GetPolarizationString(tag.Polarization)} | Ext:{tag.ExtensionModuleOnly}");
                for (var i = 0; i < GroupAmount; i++)
                {
                    sb.Append(
                        $" || CWL/T:{tag.Band[i].CentralWavelengthOrTransition} | BW:{tag.Band[i].Bandwidth} | Tr:{tag.Band[i].Transmission}");
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                return "...";
            }
        }


        /// <summary>
        /// Parses the ToString_Old form with no catch, so a missing field or a non-numeric value
        /// throws, while a wrong type number returns an invalid tag. The last field has any NUL
        /// text removed before parsing.
        /// </summary>
        public FilterTagData FromString_Old(string strTag, string uid)
        {
            var filter = new FilterTagData(uid);
            var elements = strTag.Split('#');
            if (Convert.ToString((byte) TagType.Filter) != elements[0])
            {
                filter.IsValid = false;
                return filter;
            }

            var subelements = elements[1].Split(':');
            var subelementIndex = 0;
            filter.FilterId = int.Parse(subelements[subelementIndex++]);
            filter.Name = subelements[subelementIndex++];
            filter.Type = byte.Parse(subelements[subelementIndex++]);
            filter.MeasureType = byte.Parse(subelements[subelementIndex++]);
            filter.Polarization = byte.Parse(subelements[subelementIndex++]);
            filter.Band[0].CentralWavelengthOrTransition = short.Parse(subelements[subelementIndex++]);
            filter.Band[0].Transmission = byte.Parse(subelements[subelementIndex++]);
            filter.Band[0].Bandwidth = short.Parse(subelements[subelementIndex++]);
            filter.Band[1].CentralWavelengthOrTransition = short.Parse(subelements[subelementIndex++]);
            filter.Band[1].Transmission = byte.Parse(subelements[subelementIndex++]);
            filter.Band[1].Bandwidth = short.Parse(subelements[subelementIndex++]);
            filter.Band[2].CentralWavelengthOrTransition = short.Parse(subelements[subelementIndex++]);
            filter.Band[2].Transmission = byte.Parse(subelements[subelementIndex++]);
            filter.Band[2].Bandwidth = short.Parse(Auxiliary.RemoveZeroChars(subelements[subelementIndex]));
            filter.IsValid = true;
            return filter;
        }

        /// <summary>
        /// Reverses ToEncodedString. A wrong type nibble returns an invalid tag carrying the uid;
        /// any exception, such as from non-Base64 text, null or too few bytes, returns an invalid
        /// tag built without the uid, so ConvertStrTagData moves on to the next converter.
        /// </summary>
        public FilterTagData FromString(string strTag, string uid)
        {
            try
            {
                var filter = new FilterTagData(uid);
                var rawbytes = Convert.FromBase64String(strTag);

                var tagType = (int)rawbytes[0] >> 4;
                if ((int)TagType.Filter != tagType)
                {
                    filter.IsValid = false;
                    return filter;
                }

                // E.g. bytes 0x21 and 0x2C give (0x1 << 8) | 0x2C = 300.
                filter.FilterId = ((rawbytes[0] & 0xF) << 8) | rawbytes[1];

                var nameBuilder = new StringBuilder();
                for (var i = 0; i < GroupAmount; i++)
                {
                    // Unpacks the group's four 6-bit codes; e.g. 0x00, 0x19, 0x24 decode to 0, 1,
                    // 36, 36, that is "AB" and two spaces.
                    var ch1 = ConvertingHelper.Decode(rawbytes[(i * 3) + 2] >> 2);
                    var ch2 = ConvertingHelper.Decode(((rawbytes[(i * 3) + 2] & 0x3) << 4) | (rawbytes[(i * 3) + 3] >> 4 & 0xF));
                    var ch3 = ConvertingHelper.Decode((rawbytes[(i * 3) + 3] & 0xF) << 2 | ((rawbytes[(i * 3) + 4] >> 6) & 0x3));
                    var ch4 = ConvertingHelper.Decode(rawbytes[(i * 3) + 4] & 0x3F);
                    var chStr = new string(new[] { ch1, ch2, ch3, ch4 });
                    nameBuilder.Append(chStr);
                }

                filter.Name = nameBuilder.ToString();
                // Trim drops the padding added by NormalizeTagName.
                filter.Name = filter.Name.Trim();

                var offset = 2 * 3;

                filter.Type = (byte)((rawbytes[offset + 5] >> 4) & (byte)0xFU);
                filter.Polarization = (byte)((rawbytes[offset + 5]) & (byte)0x3U);
                filter.MeasureType = rawbytes[offset + 6];
                // Only the lowest bit of the extension byte is kept.
                filter.ExtensionModuleOnly = (byte)(rawbytes[offset + 7] & 0b00000001);

                filter.Band[0].Transmission = rawbytes[offset + 8];
                // CWL is byte 15 shifted left 4 plus the high nibble of byte 16, e.g. 0x21 and
                // 0x40 give 0x214 = 532; bandwidth is the low nibble of byte 16 followed by byte
                // 17.
                filter.Band[0].CentralWavelengthOrTransition = (short)(((rawbytes[offset + 9]) << 4) | ((rawbytes[offset + 10] >> 4) & (byte)0xFU));
                filter.Band[0].Bandwidth = (short)(((rawbytes[offset + 10] & (byte)0xFU) << 8) | (rawbytes[offset + 11]));

                filter.Band[1].Transmission = rawbytes[offset + 12];
                filter.Band[1].CentralWavelengthOrTransition = (short)(((rawbytes[offset + 13]) << 4) | ((rawbytes[offset + 14] >> 4) & (byte)0xFU));
                filter.Band[1].Bandwidth = (short)(((rawbytes[offset + 14] & (byte)0xFU) << 8) | (rawbytes[offset + 15]));

                filter.Band[2].Transmission = rawbytes[offset + 16];
                filter.Band[2].CentralWavelengthOrTransition = (short)(((rawbytes[offset + 17]) << 4) | ((rawbytes[offset + 18] >> 4)) & (byte)0xF);
                filter.Band[2].Bandwidth = (short)(((rawbytes[offset + 18] & (byte)0xF) << 8) | (rawbytes[offset + 19]));

                // Keeps the raw Base64 text next to the decoded fields.
                filter.StrTag = strTag;
                filter.IsValid = true;

                return filter;
            }
            catch (Exception ex)
            {
                return new FilterTagData
                {
                    IsValid = false
                };
            }
        }

        public void Dispose()
        {
        }
    }
}
