/*
 * Reads and writes contact-card tags in the text form
 * "4#Title:Name:Surname:Company:Phone:Email:Www". ToReadableString writes exactly the form that
 * FromString accepts, while ToEncodedString returns a fixed string.
 */
using System;

namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    [Serializable]
    public class CardStrTagConverter :
        IStrTagDataConverter<CardTagData>
        {
            public static CardStrTagConverter Generate()
            {
                return new CardStrTagConverter();
            }

            protected CardStrTagConverter()
            {
            }

            public void Dispose()
            {
            }

            public string ToEncodedString(CardTagData tag)
            {
                return "...";
            }

            public string ToReadableString(CardTagData tag)
            {
                return $"4#{tag.Title}:{tag.Name}:{tag.Surname}:{tag.Company}:{tag.Phone}:{tag.Email}:{tag.Www}";
            }


            /// <summary>
            /// Returns null for empty text, a missing "4#" prefix or fewer than seven fields. Only
            /// the text between the first and second '#' is read, and the split stops at seven
            /// parts, so Www keeps any further ':' characters while earlier fields must not contain
            /// one.
            /// </summary>
            public CardTagData FromString(string strTag, string uid)
            {
                if (string.IsNullOrWhiteSpace(strTag))
                    return null;
                if (!strTag.StartsWith("4#"))
                    return null;
                var elements = strTag.Split('#')[1].Split(new[] { ':' }, 7);
                if (elements.Length < 7)
                    return null;
                // Anything from the first NUL in Www onward is dropped.
                var www = (-1 != elements[6].IndexOf('\0')) ? elements[6].Substring(0, elements[6].IndexOf('\0')) : elements[6];
                return new CardTagData
                {
                    Title = elements[0],
                    Name = elements[1],
                    Surname = elements[2],
                    Company = elements[3],
                    Phone = elements[4],
                    Email = elements[5],
                    Www = www,
                    Uid = uid,
                    IsValid = true,
                };
            }
        }
}
