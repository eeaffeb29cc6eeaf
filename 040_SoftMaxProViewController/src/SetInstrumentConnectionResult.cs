/*
 * Outcome of setting an instrument connection: Ok or one of three other results.
 */
namespace SoftMaxPro.ViewController
{
    public enum SetInstrumentConnectionResult
    {
        Ok,
        InvalidSetting,
        PortMissing,
        ReaderChanged
    }
}
