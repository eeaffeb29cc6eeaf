using System;
using GALRARIX.MultiModeDeviceWrapper.DataHandling;

namespace GALRARIX.MultiModeDeviceWrapper
{
    /// <summary>
    /// A single read on a reader; results reach listeners through the DataReady event of the
    /// handler passed to StartRead.
    /// </summary>
    public interface IMultiModeRead
    {
        /// <summary>
        /// True if the read is running or not.
        /// </summary>
        bool IsRunning { get; }

        /// <summary>
        /// Takes in a data handler implementation to handle 
        /// progress calls to the reader.  DataReady will be used
        /// to proxy results to everyone else.
        /// </summary>
        /// <param name="dataHandler">Class responsible for handling
        /// progressive reads from the reader.</param>
        void StartRead(IReadDataHandler dataHandler);

        /// <summary>
        /// Stops a current read.  Request comes from the
        /// command server wishing to abort a read.
        /// </summary>
        void StopRead();

        /// <summary>
        /// Event fired when the read has completed.  If the read
        /// was unsuccessful or was cancelled then ReadCompleted will
        /// not be triggered and ReadFailed will be triggered.
        /// </summary>
        event EventHandler ReadCompleted;

        /// <summary>
        /// Event fired when the read encounters an error other than a cancellation.
        /// </summary>
        event EventHandler<RunErrorEventArgs> ReadFailed;
    }
}
