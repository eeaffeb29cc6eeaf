using System;

namespace SoftMaxPro.Services
{
    /// <summary>
    /// Instrument control offered to documents and plug-ins; instrument failures are reported
    /// through InstrumentError rather than thrown.
    /// </summary>
    public interface IInstrumentService
    {
        event EventHandler ReaderStopped;

        event EventHandler<InstrumentErrorArgs> InstrumentError;

        bool IsDrawerOpen { get; }

        bool IsSimulated { get; }

        bool IsIdle { get; }

        /// <summary>
        /// True while a read is in progress; setting it locks or frees the instrument for others.
        /// </summary>
        bool InstrumentServiceLocked { get; set; }

        bool IsInstrumentServiceReadyToUse { get; }

        bool StartShake();

        void StopShake();

        string GetTemperature();

        double MinimumTemperature();

        double MaximumTemperature();

        bool SetTemperature(double temperature);

        bool StartRead(IPlateSectionPublic section);

        void StopRead();

        void InterruptRead();

        void OpenDrawer();

        void CloseDrawer();

        bool IsReadPossible(IPlateSectionPublic sectionToRead);

        bool IsReadPermitted(IPlateSectionPublic sectionToRead);
    }
}
