/*
 * Contact fields of a card tag, on top of the chip id and raw string from TagData.
 */
namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    public class CardTagData : TagData
    {
        public string Title { get; set; }

        public string Name { get; set; }

        public string Surname { get; set; }

        public string Company { get; set; }

        public string Phone { get; set; }

        public string Email { get; set; }

        public string Www { get; set; }

        /// <summary>
        /// Formats the tag passed in, not this instance.
        /// </summary>
        public string ToReadableString(CardTagData tag)
        {
            return CardStrTagConverter.Generate().ToReadableString(tag);
        }
    }
}
