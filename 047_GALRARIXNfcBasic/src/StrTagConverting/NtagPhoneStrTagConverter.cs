/*
 * Reads and writes phone tags as the phone text followed by a fixed closing mark. ToReadableString
 * builds that form, FromString recovers the text in front of the mark, and ToEncodedString returns
 * a fixed string.
 */
using System;

namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    [Serializable]
    public class NtagPhoneStrTagConverter :
        IStrTagDataConverter<PhoneTagData>
    {
        public static NtagPhoneStrTagConverter Generate()
        {
            return new NtagPhoneStrTagConverter();
        }

        protected NtagPhoneStrTagConverter()
        {
        }

        public void Dispose()
        {
        }

        public string ToEncodedString(PhoneTagData tag)
        {
            return "...";
        }

        public string ToReadableString(PhoneTagData tag)
        {
            const string Left = "";
            const string Right = "?" + "\u0010\u0012";
            return $"{Left}{tag.Phone}{Right}";
        }


        /// <summary>
        /// Returns null for empty text or for text that lacks the closing mark.
        /// </summary>
        public PhoneTagData FromString(string strTag, string uid)
        {
            const string Left = "";
            const string Right = "?" + "\u0010\u0012";

            if (string.IsNullOrWhiteSpace(strTag))
                return null;
            // Left is empty, so the closing mark alone tells a phone tag from the others.
            if (!strTag.StartsWith(Left) || -1 == strTag.IndexOf(Right, StringComparison.Ordinal))
                return null;
            // IndexOf of an empty string is 0, so trim1 is the whole input and Phone becomes
            // everything before the first closing mark; e.g. "12345" followed by the mark gives
            // "12345".
            var trim1 = strTag.Substring(strTag.IndexOf(Left, StringComparison.Ordinal) + Left.Length);
            var trim2 = trim1.Substring(0, trim1.IndexOf(Right, StringComparison.Ordinal));
            return new PhoneTagData
            {
                Phone = trim2,
                Uid = uid,
                IsValid = true,
            };
        }
    }
}
