using System;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ParadigmPlugIn
{
    /// <summary>
    /// Lifecycle states of a read; the numeric values are explicit and may be stored or compared,
    /// so keep them stable.
    /// </summary>
    public enum ReadStatus
    {
        NotStarted = 0,
        Started = 1,
        Failed = 2,
        Stopping = 3,
        Completed = 4,
        Initializing = 5,
        // Names the FilterMax plug-in (096) uses.
        Aborted = 6,
        Computing = 7,
        Loading = 8,
        Reading = 9
    }

    /// <summary>
    /// Receives each status change together with a message.
    /// </summary>
    public delegate void ReadStatusChangedHandler(ReadStatus status, string message);

    public interface IPlateRead : IDisposable
    {

        /// <summary>
        /// Must be called before StartRead so the read knows its method, labware and layout.
        /// </summary>
        void SetupProtocol(Apex.Extensibility.Interfaces.IDetectMethod method, Apex.Extensibility.Interfaces.ILabware labw,
                           Apex.Extensibility.Interfaces.ILayout layout);

        /// <summary>Start a read operation.</summary>
        /// <param name="readArgsBase">An object that provies communication infrastructure and error messages.</param>
        /// <returns>False if the read is stopped early.</returns>
        bool StartRead(IReadArgsBase readArgsBase);

        /// <summary>
        /// Asks a running read to stop, after which StartRead returns false.
        /// </summary>
        void StopRead();

        void OnReadCompleted();

        event ReadStatusChangedHandler ReadStatusChanged;

        event EventHandler<TemperatureChangedEventArgs> TemperatureChanged;

        /// <summary>
        /// Number of data events a caller should expect before the read is complete.
        /// </summary>
        int GetNumberOfExpectedEvents();

        float GetTemperatureSetPoint();
    }
}
