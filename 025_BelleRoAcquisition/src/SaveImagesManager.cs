/*
 * Buffers acquired planes between the acquisition and a background save job. A plane is first
 * registered as pending under its operation ID. When device data with that ID arrives, the plane
 * takes the data and moves to a FIFO save queue whose total pixel-buffer size is tracked. The save
 * job reads the queue with PeekNextItem and RemoveNextItem, while producers block in polling waits
 * until an item or byte limit is met. Queue and dictionary changes happen under one lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Globalization;
using BelleRo.ErrorHandling;
using BelleRo.Globals;
using BelleRo.Hardware;
using BelleRo.StatusOutput;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Core;

namespace BelleRo.Acquisition
{
    public class SaveImagesManager
    {
        /// <summary>
        /// Polling period of the wait loop, and the seconds without a change in queue length after
        /// which a timeout warning may be raised.
        /// </summary>
        const int _sleepWaitingForQueueToEmptyMs = 10;
        const int _saveImagesTimeoutSeconds = 10;
        const int _defaultSaveImagesQueueMaxSizeMB = 50;
        const int _minimumSaveImagesQueueMaxSizeMB = 5;
        const int _oneMegabyte = 1048576;
        private const string ResourceFacilityName = "SaveImagesQueue";

        private static readonly NotificationHelper s_notificationHelper =
            new NotificationHelper(ResourceFacilityName);

        private const int _defaultSaveImagesQueueMaxImagesInTimeSteps = 2;

        private readonly object _queueLock = new object();
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(SaveImagesManager));

        /// <summary>
        /// When null, every wait returns at once, because the wait loop only runs while this job is
        /// busy and not cancelling.
        /// </summary>
        private readonly BackgroundJobRunner _saveImagesJob;
        private readonly Action _reportAliveCallback;

        /// <summary>
        /// Sum of pixel buffer sizes of planes in the save queue: it rises on enqueue, falls by the
        /// same amount on dequeue and is reset to zero on cancel.
        /// </summary>
        private int _sizeOfItemsBytes;
        int _saveImagesQueueMaxSizeMB;

        private readonly Queue<AcquiredPlaneReadyEventArgs> _saveImagesQueue;
        /// <summary>
        /// Planes registered by operation ID whose image data has not arrived yet.
        /// </summary>
        private readonly Dictionary<int, AcquiredPlaneReadyEventArgs> _seriesPlaneDictionary;

        [CLSCompliant(false)]
        public SaveImagesManager(BackgroundJobRunner saveImagesJob, Action reportAliveCallback)
        {
            _saveImagesJob = saveImagesJob;
            _reportAliveCallback = reportAliveCallback;
            _saveImagesQueue = new Queue<AcquiredPlaneReadyEventArgs>();
            _seriesPlaneDictionary = new Dictionary<int, AcquiredPlaneReadyEventArgs>();
            _saveImagesQueueMaxSizeMB = _defaultSaveImagesQueueMaxSizeMB;
            SaveImagesQueueMaxImagesInTimeSteps = _defaultSaveImagesQueueMaxImagesInTimeSteps;
        }

        public int SaveImagesQueueMaxSizeMB
        {
            get
            {
                return _saveImagesQueueMaxSizeMB;
            }
            set
            {
                // Values below the minimum are raised to it, so setting 2 stores 5.
                _saveImagesQueueMaxSizeMB = value < _minimumSaveImagesQueueMaxSizeMB
                    ? _minimumSaveImagesQueueMaxSizeMB : value;
            }
        }

        public int SaveImagesQueueMaxImagesInTimeSteps { get; set; }
        public bool NotifyOnDelay { get; set; }
        public bool NotifyOnTimeout { get; set; }

        public int SaveImagesQueueSize
        {
            get
            {
                return _saveImagesQueue.Count;
            }
        }

        public int SeriesPlaneDictionarySize
        {
            get
            {
                return _seriesPlaneDictionary.Count;
            }
        }

        internal bool AreImagesWaitingForTransfer()
        {
            lock (_queueLock)
            {
                return _seriesPlaneDictionary.Count > 0;
            }
        }

        internal bool AreImagesQueued()
        {
            lock (_queueLock)
            {
                return ((_saveImagesQueue.Count > 0) || (_seriesPlaneDictionary.Count > 0));
            }
        }

        /// <summary>
        /// The job is asked to cancel before the lists are emptied; every plane still pending or
        /// queued is released once and the byte total goes back to zero.
        /// </summary>
        internal void RequestCancel()
        {
            if (_saveImagesJob != null)
            {
                _saveImagesJob.BeginCancelJob();
            }
            lock (_queueLock)
            {
                foreach (AcquiredPlaneReadyEventArgs queuedItem in _saveImagesQueue)
                {
                    queuedItem.Release();
                }
                _saveImagesQueue.Clear();
                _sizeOfItemsBytes = 0;
                foreach (AcquiredPlaneReadyEventArgs queuedItem in _seriesPlaneDictionary.Values)
                {
                    queuedItem.Release();
                }

                _seriesPlaneDictionary.Clear();
            }
        }

        /// <summary>
        /// The Hold taken here is the one that RemoveNextItem or RequestCancel later releases,
        /// since the same object moves from the dictionary to the save queue. A repeated operation
        /// ID throws before the null check.
        /// </summary>
        public void QueueSaveImageData(int operationId, AcquiredPlaneReadyEventArgs args)
        {
            lock (_queueLock)
            {
                if (_seriesPlaneDictionary.ContainsKey(operationId))
                {
                    throw new ArgumentException("Acquisition save error. Key already exists.");
                }
                if (args == null)
                {
                    throw new ArgumentNullException("args");
                }
                args.Hold();
                _seriesPlaneDictionary.Add(operationId, args);
            }
        }

        public void WaitForSpaceInSaveQueueByTimeStepSize(int imagesPerTimeStep)
        {
            // Allows N-1 full time steps plus one image: with 4 images per step and the default of
            // 2, maxCount is 4*1+1 = 5, so the wait ends once fewer than 5 planes are pending or
            // queued.
            int maxCount = (imagesPerTimeStep * (SaveImagesQueueMaxImagesInTimeSteps - 1)) + 1;
            _WaitForQueue(IsQueuedCountSmallerThanMaxCount, maxCount);
        }

        public void WaitForSpecifiedSpaceInSaveQueue(int numberOfImages)
        {
            _WaitForQueue(IsQueuedCountSmallerThanMaxCount, numberOfImages);
        }

        /// <summary>
        /// Counts pending and queued planes together, so registered planes without data also take
        /// up space.
        /// </summary>
        public bool IsQueuedCountSmallerThanMaxCount(int maxCount)
        {
            return (_saveImagesQueue.Count + _seriesPlaneDictionary.Count) < maxCount;
        }

        private void _WaitForQueueToBeSmallerThanMaxSize()
        {
            // The int argument is unused; with the default 50 MB the limit is 52,428,800 bytes,
            // and an equal total still counts as fitting.
            _WaitForQueue(v => _sizeOfItemsBytes <= _saveImagesQueueMaxSizeMB * _oneMegabyte, 0);
        }

        /// <summary>
        /// Polls every 10 ms and returns once isQueueOk holds, or when the job is null, not busy or
        /// cancelling; a timeout only raises a warning and never ends the wait.
        /// </summary>
        private void _WaitForQueue(Func<int, bool> isQueueOk, int argument)
        {
            // Make sure we are still consuming messages
            int lastQueueSize = _saveImagesQueue.Count;
            DateTime timeout = DateTime.Now.AddSeconds(_saveImagesTimeoutSeconds);
            while ((_saveImagesJob != null) && (!_saveImagesJob.CancellationPending && _saveImagesJob.IsBusy))
            {
                if (isQueueOk(argument)) return;

                // Any change in queue length counts as progress and restarts the timeout window.
                if (_saveImagesQueue.Count != lastQueueSize)
                {
                    timeout = DateTime.Now.AddSeconds(_saveImagesTimeoutSeconds);
                    lastQueueSize = _saveImagesQueue.Count;
                }

                if (_reportAliveCallback != null)
                {
                    _reportAliveCallback();
                }

                // Both warnings fire only once: the flag is cleared when it fires, so the caller
                // must set it again to get another.
                if (NotifyOnDelay)
                {
                    NotifyOnDelay = false;

                    // Are we trying to save the images faster than we are able?
                    s_notificationHelper.Warning(
                        (int)NotificationIdentifier.AcquisitionSaveManagerFull);
                }

                if (NotifyOnTimeout && timeout < DateTime.Now)
                {
                    NotifyOnTimeout = false;

                    // Are we not able to keep up with saving the images?
                    s_notificationHelper.Warning(
                        (int)NotificationIdentifier.AcquisitionSaveManagerTimeout,
                        _saveImagesTimeoutSeconds.ToString(CultureInfo.CurrentCulture));
                }

                Thread.Sleep(_sleepWaitingForQueueToEmptyMs);
            }
        }

        /// <summary>
        /// Returns null when the queue is empty; the returned plane stays queued and held until
        /// RemoveNextItem is called.
        /// </summary>
        public AcquiredPlaneReadyEventArgs PeekNextItem()
        {
            lock (_queueLock)
            {
                return (_saveImagesQueue.Count > 0) ? _saveImagesQueue.Peek() : null;
            }
        }

        public bool RemoveNextItem()
        {
            lock (_queueLock)
            {
                if (_saveImagesQueue.Count > 0)
                {
                    AcquiredPlaneReadyEventArgs currentPlane = _saveImagesQueue.Dequeue();
                    // Subtracts the same buffer size that QueueSaveIncomingImage added, which
                    // keeps the byte total in step with the queue.
                    if ((currentPlane.ImageData != null) && (currentPlane.ImageData.Pixels != null))
                    {
                        _sizeOfItemsBytes -= currentPlane.ImageData.Pixels.BufferSize;
                    }

                    currentPlane.Release();
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Pairs incoming device data with the plane registered under the same ID; an unknown ID
        /// throws AcquisitionFailureException, and the finally block still releases the data hold.
        /// </summary>
        public void QueueSaveIncomingImage(DeviceQueueCallbackArgs deviceQueueCallbackArgs)
        {
            if (deviceQueueCallbackArgs == null)
            {
                throw new ArgumentNullException("deviceQueueCallbackArgs");
            }
            s_log.LogAtLevel(LogLevel.Debug, "Timing: DeviceQueueEvent: EndTransfer");
            var newData = (AcquisitionData)deviceQueueCallbackArgs.Data; 
            // Hold on to data until needed for saving
            newData.Hold();
            try
            {
                AcquiredPlaneReadyEventArgs currentPlane;
                lock (_queueLock)
                {

                    if (_seriesPlaneDictionary.TryGetValue(deviceQueueCallbackArgs.ID, out currentPlane))
                    {
                        _seriesPlaneDictionary.Remove(deviceQueueCallbackArgs.ID);


                        currentPlane.ImageData = newData;

                        // Add to save thread queue
                        _saveImagesQueue.Enqueue(currentPlane);
                        // Hold currentPlane while adding up sizes so if the save
                        // thread releases and deletes ImageData, we don't get disposed exception
                        currentPlane.Hold();

                        if ((currentPlane.ImageData != null) && (currentPlane.ImageData.Pixels != null))
                        {
                            _sizeOfItemsBytes += currentPlane.ImageData.Pixels.BufferSize;
                        }

                        currentPlane.Release();
                    }
                    else
                    {
                        throw new AcquisitionFailureException(
                            "SaveImagesManager received an image without a matching AcquiredPlaneReadyEventArgs");
                    }
                }
            }
            finally
            {
                // Release ownership
                newData.Release();
            }

            // Waits outside the lock because RemoveNextItem needs the lock to lower the byte
            // total; waiting inside it would block the save job.
            _WaitForQueueToBeSmallerThanMaxSize();
        }
    }
}
