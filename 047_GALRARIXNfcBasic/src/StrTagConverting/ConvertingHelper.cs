/*
 * Maps tag names to and from the 6-bit character codes that the filter and slider converters pack
 * into bytes, and turns packed filter fields into short labels for readable output. Names are
 * uppercased and padded to twelve characters before encoding, and each supported character gets a
 * code from 0 to 38.
 */
using System.Text;

namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    public static class ConvertingHelper
    {
        /// <summary>
        /// Twelve characters fill the filter encoder's 3 groups of four codes; the slider encoder
        /// packs only the first four.
        /// </summary>
        const int MaxNameLength = 12;
        /// <summary>
        /// Null gives twelve spaces and shorter names are padded, e.g. "ab" becomes "AB" plus ten
        /// spaces; longer names are uppercased but not cut, so encoders read only indexes 0 to 11.
        /// </summary>
        public static string NormalizeTagName(string name)
        {
            string normalizedName;
            int proceedLength = 0;
            if (name == null)
            {
                normalizedName = string.Empty;
                proceedLength = 0;
            }
            else
            {
                normalizedName = name.ToUpper();
                proceedLength = (name.Length <= MaxNameLength) ? name.Length : MaxNameLength;
            }

            for (int i = 0; i < MaxNameLength - proceedLength; i++)
                normalizedName = normalizedName + " ";

            return normalizedName;
        }

        /// <summary>
        /// Letters map to 0–25, digits to 26–35 ('0' is 48, minus 22 gives 26), and space, '/' and
        /// '.' to 36–38; any other character, lowercase included, returns 0, the code of 'A'.
        /// </summary>
        public static byte GetCharCode(char ch)
        {
            byte code = 0;
            if ((ch >= 'A') && (ch <= 'Z'))
            {
                code = (byte) (ch - 'A');
                return code;
            }
            if ((ch >= '0') && (ch <= '9'))
            {
                code = (byte) (ch - 22);
                return code;
            }

            if (' ' == ch)
            {
                code = 36;
                return code;
            }
            if ('/' == ch)
            {
                code = 37;
                return code;
            }
            if ('.' == ch)
            {
                code = 38;
                return code;
            }
            return code;
        }

        /// <summary>
        /// Inverse of GetCharCode for 0–38; any other code, such as a 6-bit value from 39 to 63,
        /// gives a NUL character.
        /// </summary>
        public static char Decode(int code)
        {
            var ch = '\0';

            if ((code >= 0) && (code <= 25))
            {
                ch = (char) ('A' + code);
                return ch;
            }
            if ((code >= 26) && (code <= 35))
            {
                ch = (char) ('0' + code - 26);
                return ch;
            }

            if (36 == code)
            {
                ch = ' ';
                return ch;
            }
            if (37 == code)
            {
                ch = '/';
                return ch;
            }
            if (38 == code)
            {
                ch = '.';
                return ch;
            }

            return ch;
        }

        /// <summary>
        /// 0, 1 and 2 map to "/", "V" and "H"; other values give an empty string.
        /// </summary>
        public static string GetPolarizationString(byte code)
        {
            var sPol = "";
            switch (code)
            {
                case 0:
                    sPol = "/";
                    break;

                case 1:
                    sPol = "V";
                    break;

                case 2:
                    sPol = "H";
                    break;
            }
            return sPol;
        }

        /// <summary>
        /// Codes 1–5 map to type labels; 0 and values above 5 give an empty string.
        /// </summary>
        public static string GetTypeString(byte code)
        {
            var sType = "";
            switch (code)
            {
                case 1:
                    sType = "BP";
                    break;

                case 2:
                    sType = "LP";
                    break;

                case 3:
                    sType = "SP";
                    break;

                case 4:
                    sType = "DL";
                    break;

                case 5:
                    sType = "UNI";
                    break;
            }
            return sType;
        }

        /// <summary>
        /// Each of the low five bits adds one label in bit order, joined by '|', e.g. 0b00101 gives
        /// "Abs|FL"; 0 gives an empty string.
        /// </summary>
        public static string GetMeasuringString(byte code)
        {
            var sb = new StringBuilder();
            if (1 == (code & 0x01))
                sb.Append((0 == sb.Length) ? "Abs" : "|Abs");
            if (1 == ((code >> 1) & 0x01))
                sb.Append((0 == sb.Length) ? "Lum" : "|Lum");
            if (1 == ((code >> 2) & 0x01))
                sb.Append((0 == sb.Length) ? "FL" : "|FL");
            if (1 == ((code >> 3) & 0x01))
                sb.Append((0 == sb.Length) ? "FP" : "|FP");
            if (1 == ((code >> 4) & 0x01))
                sb.Append((0 == sb.Length) ? "TRF" : "|TRF");
            return sb.ToString();
        }
    }
}
