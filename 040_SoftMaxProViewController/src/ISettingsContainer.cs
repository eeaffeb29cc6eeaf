/*
 * Holds the current reader settings, which are replaced through a setter that also takes a
 * recalculate-check flag.
 */
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ViewController
{
    public interface ISettingsContainer
    {
        ReaderSettingsBase CurrentReaderSettings { get; }

        void SetCurrentReaderSettings(ReaderSettingsBase value, bool isCheckRecalculateNeeded);
    }
}
