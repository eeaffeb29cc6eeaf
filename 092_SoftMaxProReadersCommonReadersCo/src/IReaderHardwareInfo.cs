/*
 * Declares read-only hardware queries for a reader, mostly keyed by an integer Pmt index.
 */
namespace SoftMaxPro.Readers.CommonReadersControls.Interface
{
    public interface IReaderHardwareInfo
    {
        bool HasPmt(int pmtIndex);
        bool AutoAperture
        {
            get;
        }

        bool HasPInjector(int pmtIndex);
        bool HasMInjector(int pmtIndex);
        string GetPmtName(int pmtIndex);
    }
}
