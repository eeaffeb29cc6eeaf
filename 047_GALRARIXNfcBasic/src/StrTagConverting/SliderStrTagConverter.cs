/*
 * Converts slider tags between SliderTagData and a 29-byte binary record carried as Base64, with
 * ToString_Old and FromString_Old for a '#', ':' and ','-separated text form and ToReadableString
 * for display. The record holds a 12-bit slider number under a type nibble, a four-character name
 * as 6-bit codes, and six 4-byte filter slots, each with a 12-bit filter id, band 0's 12-bit CWL,
 * and type and polarization nibbles. ToEncodedString and FromString must keep the same byte
 * layout.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    [Serializable]
    public class SliderStrTagConverter :
    IStrTagDataConverter<SliderTagData>
    {
        public static SliderStrTagConverter Generate()
        {
            return new SliderStrTagConverter();
        }

        protected SliderStrTagConverter()
        {
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Produces "&lt;type&gt;#&lt;No&gt;:&lt;Name&gt;#" followed by six "id:typepol:cwl"
        /// entries joined by commas, where typepol puts type in the high nibble and polarization in
        /// the low one; only band 0 is written.
        /// </summary>
        public string ToString_Old(SliderTagData tag)
        {
            if (null == tag)
                return "";
            if (!tag.IsValid)
                return "";
            var sb = new StringBuilder();
            sb.Append($"{Convert.ToByte(TagType.Slide)}#");
            sb.Append($"{tag.No}:{tag.Name}#");
            for (var i = 0; i < 6; i++)
            {
                var filter = tag.Filter[i];
                sb.Append($"{filter.FilterId}");
                var typepol = (byte)(((filter.Type << 4) & 0xf0) | filter.Polarization);
                sb.Append($":{typepol}");
                for (var j = 0; j < 1; j++)
                {
                    sb.Append($":{filter.Band[j].CentralWavelengthOrTransition}");
                }
                if (i < 5)
                    sb.Append(",");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Null tags, null names, invalid tags and any exception all give an empty string;
        /// otherwise the 29 bytes become 40 Base64 characters.
        /// </summary>
        public string ToEncodedString(SliderTagData tag)
        {
            try
            {
                if (null == tag)
                    return "";
                if (null == tag.Name)
                    return "";
                if (!tag.IsValid)
                    return "";
                var rawbytes = new byte[29];
                // The high nibble is the slide type (1) that FromString checks; the low nibble and
                // byte 1 carry the 12-bit No.
                rawbytes[0] = (byte)((byte)(0x10U) | (byte)(tag.No >> 8));
                rawbytes[1] = (byte)(tag.No & 0xFF);

                // Overwrites the caller's tag.Name with the padded uppercase form; only its first
                // four characters are packed, into bytes 2 to 4, exactly like one filter name
                // group.
                tag.Name = ConvertingHelper.NormalizeTagName(tag.Name);
                rawbytes[2] = (byte)((byte)(ConvertingHelper.GetCharCode(tag.Name[0]) << 2) | (byte)(ConvertingHelper.GetCharCode(tag.Name[1]) >> 4) & 0x3);
                rawbytes[3] = (byte)((byte)((ConvertingHelper.GetCharCode(tag.Name[1]) & 0xF) << 4) | (ConvertingHelper.GetCharCode(tag.Name[2]) >> 2) & 0xF);
                rawbytes[4] = (byte)((byte)((ConvertingHelper.GetCharCode(tag.Name[2]) & 0x3) << 6) | ConvertingHelper.GetCharCode(tag.Name[3]) & 0x3F);

                int offset = 5;
                for (var i = 0; i < 6; i++)
                {
                    var filter = tag.Filter[i];

                    // Slot i starts at 5 + 4i: id high 8 bits, id low 4 bits with CWL high 4, CWL
                    // low 8, then type and polarization. E.g. id 300 (0x12C) and CWL 532 (0x214)
                    // give 0x12, 0xC2, 0x14.
                    rawbytes[(i * 4) + offset + 0] = (byte)(filter.FilterId >> 4);
                    rawbytes[(i * 4) + offset + 1] = (byte)((byte)((filter.FilterId & 0xFU) << 4) | (byte)(filter.Band[0].CentralWavelengthOrTransition >> 8));
                    rawbytes[(i * 4) + offset + 2] = (byte)(filter.Band[0].CentralWavelengthOrTransition & 0xFF);
                    rawbytes[(i * 4) + offset + 3] = (byte)((filter.Type << 4) | (filter.Polarization));
                }

                return Convert.ToBase64String(rawbytes);
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Builds a display line with Id, No and name, then for each slot the filter id,
        /// ConvertingHelper labels and band 0's CWL; null or invalid tags give an empty string and
        /// an exception gives a fixed string.
        /// </summary>
        public string ToReadableString(SliderTagData tag)
        {
            try
            {
                if (null == tag)
                    return "";
                if (!tag.IsValid)
                    return "";
                var sb = new StringBuilder();
                sb.Append($"Slider | Id:{tag.Id} | No:{tag.No} | {tag.Name}");
                for (var i = 0; i < 6; i++)
                {
                    var filter = tag.Filter[i];
                    sb.Append(
                        $" || 1 | ID:{filter.FilterId} | Type:{ConvertingHelper.GetTypeString(filter.Type)} | Meas.:{ConvertingHelper.GetMeasuringString(filter.MeasureType)} | Polar:{ConvertingHelper.GetPolarizationString(filter.Polarization)}");
                    for (var j = 0; j < 1; j++)
                    {
                        sb.Append(
                            $" || 1 | CWL/T:{filter.Band[j].CentralWavelengthOrTransition}");
                    }
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                return "...";
            }
        }


        /// <summary>
        /// Parses the ToString_Old form with no catch, so malformed text throws, while a wrong type
        /// number returns an invalid slider. Six comma-separated slots are required, and NUL text
        /// is cut only from the last slot's CWL.
        /// </summary>
        public SliderTagData FromString_Old(string strTag, string uid)
        {
            var slider = new SliderTagData(uid);
            var elements = strTag.Split('#');
            if (Convert.ToString((byte) TagType.Slide) != elements[0])
            {
                slider.IsValid = false;
                return slider;
            }

            var subelements = elements[1].Split(':');
            var subelementIndex = 0;
            slider.No = byte.Parse(subelements[subelementIndex++]);
            slider.Name = subelements[subelementIndex++];
            var strFiltersElement = elements[2].Split(',');
            for (var i = 0; i < 6; i++)
            {
                var subelement = strFiltersElement[i].Split(':');
                var elementIndex = 0;
                var filter = slider.Filter[i];
                filter.FilterId = int.Parse(subelement[elementIndex++]);
                var typepol = byte.Parse(subelement[elementIndex++]);
                // typepol splits back into type from the high nibble and polarization from the low
                // nibble.
                filter.Type = (byte) (typepol >> 4);
                filter.Polarization = (byte) (typepol & 0xf);
                for (var j = 0; j < 1; j++)
                {
                    if (i < 5)
                        filter.Band[j].CentralWavelengthOrTransition =
                            short.Parse(subelement[elementIndex++]);
                    else
                        filter.Band[j].CentralWavelengthOrTransition =
                            short.Parse(Auxiliary.RemoveZeroChars(subelement[elementIndex]));
                }
            }
            slider.IsValid = true;
            return slider;
        }

        /// <summary>
        /// Reverses ToEncodedString; a wrong type nibble returns an invalid slider carrying the
        /// uid, while any exception is traced and returns an invalid slider built without it.
        /// </summary>
        public SliderTagData FromString(string strTag, string uid)
        {
            try
            {
                var slider = new SliderTagData(uid);
                var rawbytes = Convert.FromBase64String(strTag);

                var tagType = (int)rawbytes[0] >> 4;
                if ((int)TagType.Slide != tagType)
                {
                    slider.IsValid = false;
                    return slider;
                }

                // Id is not stored in the bytes; every decoded slider gets 1.
                slider.Id = 1;

                slider.No = (byte)(((rawbytes[0] & 0xF) << 8) | rawbytes[1]);

                var ch1 = ConvertingHelper.Decode(rawbytes[2] >> 2);
                var ch2 = ConvertingHelper.Decode(((rawbytes[2] & 0x3) << 4) | (rawbytes[3] >> 4 & 0xF));
                var ch3 = ConvertingHelper.Decode((rawbytes[3] & 0xF) << 2 | ((rawbytes[4] >> 6) & 0x3));
                var ch4 = ConvertingHelper.Decode(rawbytes[4] & 0x3F);
                var chStr = new string(new[] { ch1, ch2, ch3, ch4 });

                slider.Name = chStr;
                // Trim removes the padding added by NormalizeTagName.
                slider.Name = slider.Name.Trim();

                for (var i = 0; i < 6; i++)
                {
                    var filter = slider.Filter[i];
                    // E.g. slot bytes 0x12 and 0xC2 give (0x12 << 4) | 0xC = 300.
                    filter.FilterId = (rawbytes[(i * 4) + 5] << 4) |
                                      ((rawbytes[(i * 4) + 6] >> 4) & 0x0F);
                    // The type and polarization byte is the slot's fourth byte, at 8 + 4i.
                    filter.Type = (byte)((rawbytes[(i * 4) + 8] >> 4) & (byte)0xFU);
                    filter.Polarization = (byte)((rawbytes[(i * 4) + 8]) & (byte)0xFU);
                    for (var j = 0; j < 1; j++)
                    {
                        // With j fixed at 0, CWL is the low nibble of byte 6 + 4i followed by byte
                        // 7 + 4i, e.g. 0xC2 and 0x14 give 0x214 = 532.
                        filter.Band[j].CentralWavelengthOrTransition =
                            (short) (((rawbytes[(j * 2) + ((i * 4) + 6)] & 0x0F) << 8) |
                                    rawbytes[(j * 2) + ((i * 4) + 7)]);
                    }
                }

                slider.StrTag = strTag;
                slider.IsValid = true;

                return slider;
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"SliderStrTagConverter::FromString(): {ex.Message} - {ex.InnerException?.Message}");
                return new SliderTagData
                {
                    IsValid = false
                };
            }
        }
    }
}
