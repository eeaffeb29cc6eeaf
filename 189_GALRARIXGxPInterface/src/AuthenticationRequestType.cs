/*
 * Lists the three kinds of user check, starting at VerifyLogin = 0.
 */
namespace GALRARIX.GxPInterface
{
    public enum AuthenticationRequestType
    {
        VerifyLogin = 0,
        VerifySigning,
        VerifyUnsigning
    }
}
