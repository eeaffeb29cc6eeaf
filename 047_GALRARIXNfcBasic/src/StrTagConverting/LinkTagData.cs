/*
 * Tag data holding the link text that LinkStrTagConverter parses.
 */
namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    public class LinkTagData : TagData
    {
        public string Link { get; set; }
    }
}
