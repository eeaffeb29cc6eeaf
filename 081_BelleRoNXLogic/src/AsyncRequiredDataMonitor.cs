/*
 * Queues asynchronous loads of plane pixels and metadata and works through them one monitor at a
 * time across the process. A caller adds inputs with AddDataRequest (to be fetched) or AddData
 * (already in hand), then calls LoadRequestedData, which appends the monitor to a shared static
 * queue. When no monitor is active, the head of the queue is taken and its missing pixels and
 * metadata are requested. Each completion handler fills the matching inputs and counts down; at
 * zero the finished callback runs, the queue goes idle and the next monitor starts. Results are
 * read back through NumberOfInputs and GetInputData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BelleRo.Utilities;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.BaseTypes;

// ReSharper disable InconsistentNaming

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// convenient handling of Async dataset operations
    /// </summary>
    public class AsyncRequiredDataMonitor
    {
        #region Static fields

        /// <summary>
        /// Interlocked.Increment returns the new value, so the first monitor gets RequestId 1 and
        /// constructors running at once never share an id.
        /// </summary>
        static int _IncrementRequestId()
        {
            return Interlocked.Increment(ref s_requestId);
        }

        static int s_requestId;

        static readonly IList<AsyncRequiredDataMonitor> s_requestQueue = new List<AsyncRequiredDataMonitor>();
        static readonly object s_queueLock = new object();
        
        /// <summary>
        /// True while no monitor is loading; it is read and written only under s_queueLock, which
        /// keeps at most one monitor's requests in flight.
        /// </summary>
        static bool s_isIdle = true;

        #endregion // Static fields

        #region Constructor

        public AsyncRequiredDataMonitor( Action<AsyncRequiredDataMonitor, bool> dataFinishedLoadingCallback)
            : this( dataFinishedLoadingCallback, false )
        {
            
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public AsyncRequiredDataMonitor(Action<AsyncRequiredDataMonitor, bool> dataFinishedLoadingCallback, bool forceDatasetReset)
        {
            if (dataFinishedLoadingCallback == null)
                throw new ArgumentNullException("dataFinishedLoadingCallback");

            _dataFinishedLoadingCallback = dataFinishedLoadingCallback;
            _forceDatasetReset = forceDatasetReset;

            _neededInputData = new List<InputData>();
            RequestId = _IncrementRequestId();
        }

        #endregion // Constructor

        #region Public Interface

        public int RequestId { get; private set; }

        public void LoadRequestedData()
        {
            // Adding under the lock keeps the list consistent when several threads enqueue at
            // once; the start attempt follows outside the lock and does nothing if another monitor
            // is active.
            lock (s_queueLock)
            {
                s_requestQueue.Add(this);
            }
            _StartNextRequestIfIdle();
        }

        private static AsyncRequiredDataMonitor _GetNextQueueItem()
        {
            lock(s_queueLock)
            {
                // The head is taken only when idle, and the idle flag is cleared inside the same
                // lock, so two callers cannot both dequeue a monitor.
                if (s_isIdle && s_requestQueue.Count > 0)
                {
                    var item = s_requestQueue[0];
                    s_requestQueue.RemoveAt(0);
                    s_isIdle = false;
                    return item;
                }
            }
            return null;
        }

        private static void _StartNextRequestIfIdle()
        {
            var currentlyLoadingObject = _GetNextQueueItem();

            if (currentlyLoadingObject == null)
                return;

            // A monitor whose inputs all came from AddData has a zero count, so its callback fires
            // synchronously here and nothing is requested.
            if (currentlyLoadingObject._CheckIfAllDatasetInfoLoaded())
                return;

            var hint = ApplicationLogic.ResponsivenessLogic.GetNewHint(CacheRequestType.BackgroundOperation, true);
            foreach (var data in currentlyLoadingObject._neededInputData)
            {
                if (data._neededPixels == null)
                {
                    data._inputPlane.RequestPixelData(currentlyLoadingObject._HandleDatasetPixelsLoaded, hint);
                }

                // The cast to object makes this a reference null check, bypassing any == overload
                // on PlaneMetadata.
                if ((object)data._neededMetadata == null)
                {
                    data._inputPlane.RequestMetadata(currentlyLoadingObject._HandleDatasetMetadataLoaded, hint);
                }

            }
        }

        #region Implementation fields

        readonly Action<AsyncRequiredDataMonitor, bool> _dataFinishedLoadingCallback;
        /// <summary>
        /// Outstanding completions, two per AddDataRequest entry (pixels and metadata), each taken
        /// off by a successful handler; three requested planes start at 6 and finish after six
        /// callbacks.
        /// </summary>
        int _numberOfNeededDataItems;
        readonly List<InputData> _neededInputData;
        readonly bool _forceDatasetReset;
        /// <summary>
        /// Set by the first load failure, so the queue is released only once even if both the pixel
        /// and the metadata request fail.
        /// </summary>
        bool _loadFailed;

        class InputData
        {
            public string _name;
            public Channel _channel;
            public IPlane _inputPlane;
            public Pixels _neededPixels;
            public PlaneMetadata _neededMetadata;
        }
        #endregion // Implementation fields

        bool _CheckIfAllDatasetInfoLoaded()
        {
            if (_numberOfNeededDataItems == 0)
            {
                // The callback runs before idle is restored, so the next queued monitor cannot
                // start until it returns; it receives the forceDatasetReset value given to the
                // constructor.
                _dataFinishedLoadingCallback(this, _forceDatasetReset);
                lock(s_queueLock) 
                    s_isIdle = true;
                // Finishing one monitor starts the next on the same thread, recursively when that
                // one also needs nothing.
                _StartNextRequestIfIdle();
                return true;
            }
            return false;
        }

        public void AddDataRequest(string name, Channel channel, IPlane plane)
        {
            var data = new InputData { _inputPlane = plane, _name = name, _channel = channel };
            _numberOfNeededDataItems += 2;
            _neededInputData.Add(data);
        }

        public void AddData(string name, Channel channel, Pixels pixels, PlaneMetadata metadata)
        {
            var data = new InputData { _neededPixels = pixels, _neededMetadata = metadata, _name = name, _channel = channel };
            _neededInputData.Add(data);
        }

        public int NumberOfInputs
        {
            get { return _neededInputData.Count; }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "3#")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "4#")]
        public bool GetInputData(int index, out string name, out Channel channel, out Pixels pixels, out PlaneMetadata metadata)
        {
            // Out-of-range indices, negatives included, return false with every out value null.
            if (index >= 0 && index < _neededInputData.Count)
            {
                var data = _neededInputData[index];
                name = data._name;
                pixels = data._neededPixels;
                metadata = data._neededMetadata;
                channel = data._channel;
                return true;
            }

            name = null;
            pixels = null;
            metadata = null;
            channel = null;
            return false;
        }

        void _SetInputPixels(IPlane plane, Pixels pixels)
        {
            // Matching is by reference identity of the plane, so every entry holding that same
            // plane object receives the pixels.
            var data = _neededInputData.Where(data => (object)data._inputPlane == (object)plane);
            foreach (var d in data)
            {
                d._neededPixels = pixels;
            }
        }

        void _SetInputMetadata( IPlane plane, PlaneMetadata metadata )
        {
            var data = _neededInputData.Where(data => (object)data._inputPlane == (object)plane);
            foreach (var d in data)
            {
                d._neededMetadata = metadata;
            }
        }

        void _ReleaseQueueAfterFailure()
        {
            if (_loadFailed)
                return;
            _loadFailed = true;
            lock (s_queueLock)
                s_isIdle = true;
            _StartNextRequestIfIdle();
        }

        void _HandleDatasetPixelsLoaded(IPlane plane, Pixels pixels, Exception exception)
        {
            if (exception != null)
            {
                _ReleaseQueueAfterFailure();
                // The queue is already released, so later monitors proceed even though this one's
                // finished callback never runs and the exception goes to whatever invoked this
                // handler.
                throw new LogicFailureException("Error occurred loading source image", exception);
            }
            pixels.Hold();
            _SetInputPixels(plane, pixels );
            --_numberOfNeededDataItems;
            _CheckIfAllDatasetInfoLoaded();
        }

        void _HandleDatasetMetadataLoaded(IPlane plane, PlaneMetadata metadata, Exception exception)
        {
            if (exception != null)
            {
                _ReleaseQueueAfterFailure();
                throw new LogicFailureException("Error occurred loading source metadata", exception);
            }
            _SetInputMetadata(plane, metadata);
            --_numberOfNeededDataItems;
            _CheckIfAllDatasetInfoLoaded();
        }

        #endregion // Public Interface
    }
}
