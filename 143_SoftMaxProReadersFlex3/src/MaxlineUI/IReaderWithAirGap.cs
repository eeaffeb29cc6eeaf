/*
 * Exposes a reader's air gap as a readable, writable integer.
 */
namespace SoftMaxPro.ReadersFlex3.MaxlineUI
{
    public interface IReaderWithAirGap
    {
        int AirGap { get; set; }
    }
}
