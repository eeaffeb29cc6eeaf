/*
 * Mapped terminal reply: whether it was a known status text, that status, and the raw reply text.
 */
using GALRARIX.Nfc.Common.TagConnecting;
namespace GALRARIX.Nfc.Common.StrTagManipulator
{
    public class MapResponseToStatusCodeData
    {
        public bool Success { get; set; }
        public NfcResponseStatus StatusCode { get; set; }
        public string Result { get; set; }
    }
}
