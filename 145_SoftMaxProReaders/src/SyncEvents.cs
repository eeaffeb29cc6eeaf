/*
 * Owns the three manual-reset events that coordinate reader threads and groups them into the wait
 * arrays for the data-processing and simulation threads. The public constants are positions in
 * those arrays, so an index returned by WaitHandle.WaitAny on them can be compared with
 * DisposeReaderModel, StopRead or DataReady. The simulation array holds only the dispose and stop
 * events. Dispose closes all three events, which also leaves both arrays holding disposed handles,
 * since they share the same instances.
 */
using System;
using System.Threading;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Encapsulates the different SyncEvents and their indices
    /// </summary>
    public class SyncEvents : IDisposable
    {
        /// <summary>
        /// The order matters: WaitHandle.WaitAny reports the lowest signaled index, so dispose wins
        /// over stop, and stop wins over data ready.
        /// </summary>
        public const int DisposeReaderModel = 0;
        public const int StopRead = 1;
        public const int DataReady = 2;

        /// <summary>
        /// Manual-reset events stay signaled until they are reset, so one Set releases every
        /// waiter.
        /// </summary>
        private readonly ManualResetEvent mDataReadyEvent;
        private readonly ManualResetEvent mDisposeReaderModelEvent;
        private readonly ManualResetEvent mStopReadEvent;
        private readonly WaitHandle[] mProcessDataThreadEvents;
        private readonly WaitHandle[] mSimulationDataThreadEvents;



        private bool _disposed = false;

        public SyncEvents()
        {
            mDataReadyEvent = new ManualResetEvent(false);
            mDisposeReaderModelEvent = new ManualResetEvent(false);
            mStopReadEvent = new ManualResetEvent(false);
            mProcessDataThreadEvents = new WaitHandle[3];
            mProcessDataThreadEvents[0] = mDisposeReaderModelEvent;
            mProcessDataThreadEvents[1] = mStopReadEvent;
            mProcessDataThreadEvents[2] = mDataReadyEvent;
            mSimulationDataThreadEvents = new WaitHandle[2];
            mSimulationDataThreadEvents[0] = mDisposeReaderModelEvent;
            mSimulationDataThreadEvents[1] = mStopReadEvent;
        }

        public ManualResetEvent DisposeReaderModelEvent
        {
            get { return mDisposeReaderModelEvent; }
        }

        public ManualResetEvent StopReadEvent
        {
            get { return mStopReadEvent; }
        }

        public ManualResetEvent DataReadyEvent
        {
            get { return mDataReadyEvent; }
        }

        public WaitHandle[] ProcessDataThreadEvents
        {
            get { return mProcessDataThreadEvents; }
        }

        public WaitHandle[] SimulationDataThreadEvents
        {
            get { return mSimulationDataThreadEvents; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                mDataReadyEvent.Dispose();
                mDisposeReaderModelEvent.Dispose();
                mStopReadEvent.Dispose();
            }

            _disposed = true;
        }

    }
}
