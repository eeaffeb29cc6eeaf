/*
 * Parses protocol tags of the form "5#<guid>" into ProtocolTagData. ToString_Old writes that form,
 * while ToEncodedString and ToReadableString return empty strings.
 */
using System;

namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    [Serializable]
    public class ProtocolStrTagConverter :
        IStrTagDataConverter<ProtocolTagData>
    {
        public static ProtocolStrTagConverter Generate()
        {
            return new ProtocolStrTagConverter();
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Returns null for empty text or a missing "5#" prefix. The GUID text is cut at its first
        /// NUL; if it is still not a valid GUID, the Guid constructor throws FormatException, which
        /// nothing in this class catches.
        /// </summary>
        public ProtocolTagData FromString(string strTag, string uid)
        {
            if (string.IsNullOrWhiteSpace(strTag))
                return null;
            if (!strTag.StartsWith("5#"))
                return null;
            var elements = strTag.Split('#');
            var guidStr = (-1 != elements[1].IndexOf('\0')) ? elements[1].Substring(0, elements[1].IndexOf('\0')) : elements[1];
            return new ProtocolTagData
            {
                GuidTag = new Guid(guidStr),
                Uid = uid,
                IsValid = true,
            };
        }

        public string ToString_Old(ProtocolTagData tag)
        {
            return $"5#{tag.GuidTag}";
        }

        public string ToEncodedString(ProtocolTagData tag)
        {
            return "";
        }

        public string ToReadableString(ProtocolTagData tag)
        {
            return "";
        }
    }
}
