/*
 * Tag data holding the phone text that NtagPhoneStrTagConverter extracts.
 */
namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    public class PhoneTagData : TagData
    {
        public string Phone { get; set; }
    }
}
