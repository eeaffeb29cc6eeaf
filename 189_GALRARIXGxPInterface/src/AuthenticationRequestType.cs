namespace GALRARIX.GxPInterface
{
    /// <summary>
    /// Tells the authentication call which check is requested, so one credential path serves
    /// log-on, signing and unsigning.
    /// </summary>
    public enum AuthenticationRequestType
    {
        VerifyLogin = 0,
        VerifySigning,
        VerifyUnsigning,
        // The names the database plug-in (107) switches on, for the same three checks.
        Authentication = VerifyLogin, Sign = VerifySigning, Unsign = VerifyUnsigning
    }
}
