/*
 * Two string-check callbacks; the validity check also returns a message through an out parameter.
 */
namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    public delegate bool IsNameAlreadyExist(string value);
    public delegate bool IsNameValid(string value, out string message);
}
