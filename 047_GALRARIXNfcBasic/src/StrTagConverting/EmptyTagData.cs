/*
 * TagData subclass that declares no members of its own.
 */
namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    public class EmptyTagData : TagData
    {
    }
}
