namespace GALRARIX.Licensing.Hasp.Utilities
{
    using System.Text.RegularExpressions;

    internal class XmlUtilities
    {
        public string CleanInvalidXmlChars(string text)
        {
            // From xml spec valid chars: 
            // #x9 | #xA | #xD | [#x20-#xD7FF] | [#xE000-#xFFFD] | [#x10000-#x10FFFF]      
            // any Unicode character, excluding the surrogate blocks, FFFE, and FFFF.
            const string RE_XML_CHARS = @"[^" +
                                        @"\x09\x0A\x0D" +
                                        @"\x20-\uD7FF" +
                                        @"\uE000-\uFFFD" +
                                        @"]";

            // Removes every UTF-16 unit outside the listed ranges. A null text makes Regex.Replace
            // throw ArgumentNullException.
            return Regex.Replace(text, RE_XML_CHARS, "");
        }
    }
}
