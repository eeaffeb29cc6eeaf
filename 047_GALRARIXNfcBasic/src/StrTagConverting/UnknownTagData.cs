/*
 * Holds an unrecognized tag's raw text; its converter property is excluded from XML serialization.
 */
using System.Xml.Serialization;

namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    public class UnknownTagData : TagData
    {
        [XmlIgnore]
        public IStrTagDataConverter<UnknownTagData> UnknownStrTagConverter { get; set; }

        public string ToReadableString(UnknownTagData tag)
        {
            return tag.StrTag;
        }
    }
}
