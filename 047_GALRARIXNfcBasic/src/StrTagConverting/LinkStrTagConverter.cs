/*
 * Reads and writes link tags in the form "3#<link>": ToReadableString writes that form and
 * FromString parses it, while ToEncodedString returns a fixed string.
 */
using System;

namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    [Serializable]
    public class LinkStrTagConverter :
        IStrTagDataConverter<LinkTagData>
    {
        public static LinkStrTagConverter Generate()
        {
            return new LinkStrTagConverter();
        }

        protected LinkStrTagConverter()
        {
        }

        public void Dispose()
        {
        }

        public string ToEncodedString(LinkTagData tag)
        {
            return "...";
        }

        public string ToReadableString(LinkTagData tag)
        {
            return $"3#{tag.Link}";
        }



        /// <summary>
        /// Returns null for empty text or a missing "3#" prefix. The link is the text between the
        /// first and second '#', so a '#' inside a link ends it, and it is cut at its first NUL.
        /// </summary>
        public LinkTagData FromString(string strTag, string uid)
        {
            if (string.IsNullOrWhiteSpace(strTag))
                return null;
            if (!strTag.StartsWith("3#"))
                return null;
            var elements = strTag.Split('#');
            var link = (-1 != elements[1].IndexOf('\0')) ? elements[1].Substring(0, elements[1].IndexOf('\0')) : elements[1];
            return new LinkTagData
            {
                Link = link,
                Uid = uid,
                IsValid = true,
            };
        }
    }
}
