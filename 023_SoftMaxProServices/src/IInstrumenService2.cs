namespace SoftMaxPro.Services
{
    /// <summary>
    /// Instrument facts added after IInstrumentService; the application's instrument service
    /// offers both.
    /// </summary>
    public interface IInstrumenService2
    {
        /// <summary>
        /// True when the connected reader has a button of its own that closes the drawer.
        /// </summary>
        bool HasExternalCloseDrawerButton { get; }
    }
}
