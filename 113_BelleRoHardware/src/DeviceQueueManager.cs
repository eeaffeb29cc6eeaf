#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using BelleRo.DeviceWrapper;
using BelleRo.ErrorHandling;
using BelleRo.Globals;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using static BelleRo.Utilities.ExceptionReporter;
using BelleRo.Utilities.Image;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace BelleRo.Hardware
{
    /// <summary>
    /// Device Queue Manager class to manage the device queue
    /// </summary>
    public static class DeviceQueueManager
    {
        /// <summary>
        /// Define a constant used invalid queue item id
        /// </summary>
        public const int InvalidQueueItemID = -1;

        /// <summary>
        /// interval to check camera status.
        /// </summary>
        private const int _cameraStatusPollingIntervalInMSec = 0;       // zero will cause a thread switch

        /// <summary>
        /// Default Camera polling timeout value
        /// </summary>
        private const int _cameraStatusPollingTimeoutInMSec = 10000;    // 10 sec's

        /// <summary>
        /// The _device position update frequency in MSEC - used to send updates during motion to update position meters 
        /// </summary>
        private const int _devicePositionUpdateFrequencyInMSec = 500;

        /// <summary>
        /// Default wait time for queue monitor termination during Shutdown.
        /// </summary>
        private const int _monitorTerminationTimeInMSec = 60 * 1000;    // 1 minute

        /// <summary>
        /// The max time device queue thread sleeps. Device queue thread will
        /// wake up automatically after this time if there no queue item pushed.
        /// </summary>
        private const int _queueWakeupTimeInMsec = 500;

        /// <summary>
        /// The resource facility name used for notifications.
        /// </summary>
        private const string _resourceFacilityName = "DeviceQueueManager";

        private static readonly NotificationHelper s_notification = new NotificationHelper("DeviceQueueManager");
        private static readonly object s_checkingParameterUpdatesLock = new object();
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(DeviceQueueManager));

        private static readonly object s_pushingItemOntoQueueLock = new object();

        /// <summary>
        /// Device queue 
        /// </summary>
        private static Queue<DeviceQueueItem> s_deviceQueue;

        /// <summary>
        /// Worker thread that is started.
        /// </summary>
        private static Thread s_deviceQueueMainThread;

        /// <summary>
        /// Flag the device queue manager thread to be enabled or not
        /// </summary>
        private static volatile bool s_isDeviceQueueMonitorEnabled;

        /// <summary>
        /// Flag to control if the queue is initialized
        /// </summary>
        private static bool s_isInitialized;

        /// <summary>
        /// Flag to determine if the queue is suspended. If it is suspended it is not monitored and no consecutive operations
        /// are destined.
        /// </summary>
        private static volatile bool s_isQueueSuspended = true;

        /// <summary>
        /// Flag determining if there is a stop live operation pending (Queued or currently executing)
        /// </summary>
        private static volatile bool s_isStopLivePending;

        /// <summary>
        /// Allows the device queue monitor to sleep indefinitely or until a device is pushed onto the queue.
        /// </summary>
        private static readonly ManualResetEventSlim s_monitorWakeupEvent = new ManualResetEventSlim(true);

        /// <summary>
        /// Parameter notifier for polling devices to set events
        /// </summary>
        private static ParameterNotifier s_parameterNotifier;

        /// <summary>
        /// Allows the device queue monitor to sleep indefinitely or until the queue is reinitialized.
        /// </summary>
        private static readonly ManualResetEventSlim s_queueEmptyEvent = new ManualResetEventSlim(true);

        /// <summary>
        /// Allows the device operation to be canceled in the middle of the operation.
        /// </summary>
        private static readonly ManualResetEventSlim s_cancelEvent = new ManualResetEventSlim(false);

        /// <summary>
        /// Current ID
        /// </summary>
        private static int s_currentId;

        /// <summary>
        /// Check if the current operation is cancel.
        /// This means the IsCancelRequested will be changed to be false after this check will be true.
        /// </summary>
        public static bool IsCancelRequested
        {
            get
            {
                // Reading the flag also clears it, so a cancel is reported once only and a second
                // read returns false until CancelAndClearAllOperations sets it again.
                var cancel = s_cancelEvent.IsSet;
                s_cancelEvent.Reset();
                return cancel;
            }
        }

        /// <summary>
        /// Define the function used to check if the current operation is cancelled or not with wait action.
        /// </summary>
        /// <param name="timeoutInMilliseconds"> Time out value in milliseconds </param>
        /// <returns>Whether the current operation is cancelled or not</returns>
        public static bool WaitForCancel(int timeoutInMilliseconds)
        {
            // A timeout of zero or less only samples the flag and never blocks; a positive timeout
            // blocks until a cancel arrives or the time runs out.
            var cancel = timeoutInMilliseconds <= 0
                ? s_cancelEvent.IsSet
                : s_cancelEvent.Wait(timeoutInMilliseconds);
            // The flag is consumed whether or not it was set, the same rule IsCancelRequested
            // keeps.
            s_cancelEvent.Reset();
            return cancel;
        }

        /// <summary>
        /// Gets the notification facility id.
        /// </summary>
        public static int FacilityId
        {
            get { return s_notification.FacilityId; }
        }

        /// <summary>
        /// Gets a value indicating whether the queue is currently suspended or not.
        /// </summary>
        internal static bool IsQueueSuspended
        {
            get { return s_isQueueSuspended; }
        }

        /// <summary>
        /// Gets a value indicating whether the queue is empty or there is no remaining operation in queue.
        /// </summary>
        public static bool IsQueueIdle
        {
            get { return s_queueEmptyEvent.IsSet; }
        }

        /// <summary>
        /// Gets the current id.
        /// </summary>
        public static int CurrentID
        {
            get { return s_currentId; }
        }

        /// <summary>
        /// Gets or sets the device queue callback method for test usage. For example it's in the DeviceQueueCallback, then in the callback will be called.
        /// </summary>
        public static DeviceQueueCallbackMethod DeviceQueueCallbackForTestUsage { get; set; }

        /// <summary>
        /// Event that signals a change in one or more device parameters.
        /// </summary>
        public static event EventHandler<DeviceParameterChangeEventArgs> DeviceParameterChange;

        /// <summary>
        /// Raise the device parameter change event.
        /// </summary>
        /// <param name="e"> The event arguments that carries the device parameter change information. </param>
        private static void _RaiseDeviceParameterChangeEvent(DeviceParameterChangeEventArgs e)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // null check and the call cannot cause a NullReferenceException.
            var temporaryEventHandler = DeviceParameterChange;
            if (temporaryEventHandler != null)
            {
                // The sender is null because the class is static; listeners take everything they
                // need from the event arguments.
                temporaryEventHandler(null, e);
            }
        }

        /// <summary>
        /// Handle the device parameter change event.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The eventargs with the device parameter change information. </param>
        private static void _HandleDeviceParameterChangeEvent(object sender, DeviceParameterChangeEventArgs e)
        {
            // if we receive this event we need to forward it to our listeners.
            _RaiseDeviceParameterChangeEvent(e);
        }

        /// <summary>
        /// Initialize the device queue 
        /// </summary>
        public static void Initialize()
        {
            // A second call would start a second worker thread and replace the queue, so it throws
            // instead.
            if (s_isInitialized)
            {
                throw new InvalidOperationException("The DeviceQueue should not be initialized multiple times.");
            }

            // The id starts at 1 and is incremented before use, so the first operation id is 2 and
            // no id ever equals InvalidQueueItemID while the counter has not wrapped.
            s_currentId = 1;
            s_deviceQueue = new Queue<DeviceQueueItem>();
            // Every queue item reports its completion through this delegate; Shutdown clears it
            // again.
            DeviceQueueItem.RaiseDeviceQueueEvent = _ExecuteDeviceQueueCompletionCallback;
            // An empty queue counts as idle, so WaitForQueueIdle returns at once until the first
            // push.
            s_queueEmptyEvent.Set();

            ParameterNotifier.DeviceParameterChange += _HandleDeviceParameterChangeEvent;
            s_parameterNotifier = new ParameterNotifier(_devicePositionUpdateFrequencyInMSec);
            s_parameterNotifier.RefreshParameterNotificationList();

            PeripheralEvents.ApplicationNotificationEvent += _AppNotifyHandler;

            s_deviceQueueMainThread = new Thread(_MonitorThread);
            // The worker runs as a single-threaded apartment, so every device call on it comes
            // from the same STA thread.
            s_deviceQueueMainThread.SetApartmentState(ApartmentState.STA);

            // The worker starts suspended and runs no items until ResumeDeviceQueue is called.
            s_isQueueSuspended = true;
            s_isDeviceQueueMonitorEnabled = true;
            s_deviceQueueMainThread.Start();
            s_log.Info("DeviceQueueManager: Created WorkerThread");

            // This is set last, so an exception thrown earlier in this method leaves the manager
            // not initialized.
            s_isInitialized = true;
        }

        /// <summary>
        /// Refresh the updated parameter notification list.
        /// </summary>
        public static void RefreshParameterNotificationList()
        {
            if (s_isInitialized)
            {
                // Before Initialize the notifier is null, so the call is skipped rather than
                // failing.
                s_parameterNotifier.RefreshParameterNotificationList();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the polling is enabled or not.
        /// </summary>
        public static bool IsPollingEnabled
        {
            get
            {
                // There is no initialization check here, so this throws NullReferenceException
                // before Initialize or after Shutdown.
                return s_parameterNotifier.IsPollingEnabled;
            }

            set
            {
                s_parameterNotifier.IsPollingEnabled = value;
            }
        }

        /// <summary>
        /// Resume the device queue.
        /// </summary>
        public static void ResumeDeviceQueue()
        {
            if (s_isQueueSuspended && s_isInitialized)
            {
                // The wakeup makes the worker start on queued items at once rather than after its
                // next 500 ms timeout.
                s_isQueueSuspended = false;
                _TriggerMonitorWakeup();
            }
        }

        /// <summary>
        /// Suspend the device queue.
        /// </summary>
        public static void SuspendDeviceQueue()
        {
            if (s_isQueueSuspended == false)
            {
                // The pending flag is read before the clear, because clearing the queue drops any
                // queued StopLive item without its finish action running, which would leave the
                // flag set.
                var liveStateChange = s_isStopLivePending;
                CancelAndClearAllOperations();

                // if there's a livestate change
                // we need to push the safety measures - 
                // stop the stage, no matter why we're suspended.
                if (liveStateChange)
                {
                    // StopLive is pushed again after the clear, so live view is still stopped even
                    // if the earlier StopLive item was dropped.
                    PushStopLive();

                    // Allow for motion to complete (120 seconds is the M2 Simplex spec for Z)
                    // Waiting here ensures that the SUSPENDED action happens after the
                    // STOPLIVE action. THEORETICALLY, this call should 
                    // wait FOREVER until the stage is armed! BUT... in practice,
                    // we don't want to make shutdown wait for 2 minutes.  Therefore,
                    // we wait for 500 msec to TRY and be sure that the stop happens
                    // before we block.
                    WaitForQueueIdle(_queueWakeupTimeInMsec);
                }

                // make sure all calls to check parameters are in their end states.
                lock (s_checkingParameterUpdatesLock)
                {
                    // The worker holds this lock while it runs items and polls parameters, so the
                    // flag can only change between passes and a pass in progress is never cut off
                    // halfway.
                    s_isQueueSuspended = true;
                }
            }
        }

        /// <summary>
        /// Shutdown the device queue
        /// </summary>
        public static void Shutdown()
        {
            if (s_isInitialized == false)
            {
                throw new InvalidOperationException("The Cache should not be shutdown when it is not initialized.");
            }

            // Suspending first cancels queued work and stops live view before the worker is told
            // to exit.
            SuspendDeviceQueue();
            s_isDeviceQueueMonitorEnabled = false;

            // Wake up the thread from the sleep to detect the enable flag.
            _TriggerMonitorWakeup();

            // The worker gets up to one minute to finish its current item before it is aborted.
            if (false == s_deviceQueueMainThread.Join(_monitorTerminationTimeInMSec))
            {
                s_log.Warn("Shutdown: DeviceQueueManager worker soft termination was unsuccessful: calling Thread.Abort()");
                // The worker catches the abort, reports it and clears the enable flag, so the loop
                // ends.
                s_deviceQueueMainThread.Abort();
            }

            PeripheralEvents.ApplicationNotificationEvent -= _AppNotifyHandler;
            ParameterNotifier.DeviceParameterChange -= _HandleDeviceParameterChangeEvent;
            s_isInitialized = false;
            DeviceQueueCallbackForTestUsage = null;
            DeviceQueueItem.RaiseDeviceQueueEvent = null;
            s_deviceQueueMainThread = null;
            s_log.Info("DeviceQueueManager: removed WorkerThread");
            s_parameterNotifier = null;
            s_deviceQueue = null;
            // The event is left set, so a caller blocked in WaitForQueueIdle is released.
            s_queueEmptyEvent.Set();
        }

        /// <summary>
        /// Wait for the queue being idle
        /// </summary>
        /// <param name="millisecondsTimeout">The number of milliseconds to wait, or Timeout.Infinite (-1) to wait indefinitely.</param>
        /// <returns>true if the System.Threading.ManualResetEventSlim object was set; otherwise, false.</returns>
        public static bool WaitForQueueIdle(int millisecondsTimeout)
        {
            return s_queueEmptyEvent.Wait(millisecondsTimeout);
        }

        /// <summary>
        /// Wait without a time limit for the queue being idle
        /// </summary>
        public static bool WaitForQueueIdle()
        {
            return WaitForQueueIdle(Timeout.Infinite);
        }

        /// <summary>
        /// Trigger the monitor thread to wake and check for work.
        /// </summary>
        private static void _TriggerMonitorWakeup()
        {
            s_monitorWakeupEvent.Set();
        }

        /// <summary>
        /// Worker thread to execute the device operations in the queue.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static void _MonitorThread()
        {
            while (s_isDeviceQueueMonitorEnabled)
            {
                DeviceQueueItem currentItem = null;
                try
                {
                    // The worker wakes at least every 500 ms even when nothing is pushed, so
                    // parameter polling still runs on an idle queue.
                    s_monitorWakeupEvent.Wait(_queueWakeupTimeInMsec);
                    // The event is reset after the wait returns, so a push made after the reset
                    // sets it again and is picked up on the next pass, not lost.
                    s_monitorWakeupEvent.Reset();

                    lock (s_checkingParameterUpdatesLock)
                    {
                        while (s_isDeviceQueueMonitorEnabled && s_isQueueSuspended == false)
                        {
                            // The queue object itself is the lock shared with _Push and
                            // CancelAndClearAllOperations. Items run outside it, so callers can
                            // push while an item executes.
                            lock (s_deviceQueue)
                            {
                                currentItem = (s_deviceQueue.Count > 0) ? s_deviceQueue.Dequeue() : null;
                            }

                            // The cancel flag is cleared before and after every item, so a cancel
                            // reaches only the item running when it was requested and never
                            // carries over to the next one.
                            s_cancelEvent.Reset();
                            try
                            {
                                if (null != currentItem)
                                {
                                    currentItem.Execute();
                                }
                            }
                            finally
                            {
                                s_cancelEvent.Reset();
                            }

                            // if our queue is empty
                            lock (s_deviceQueue)
                            {
                                // Idle is signalled only when the queue is empty after an item has
                                // run. If a push lands in between, the loop takes the next item
                                // and idle stays unset.
                                if (s_deviceQueue.Count == 0)
                                {
                                    // We've completed all work, signal for more.
                                    s_queueEmptyEvent.Set();

                                    // A suspend that arrives between items ends the loop at the
                                    // while condition, so the remaining items stay queued and idle
                                    // is not signalled.
                                    break;
                                }
                            }
                        }

                        // Update Notifiable Parameters
                        // if we were suspended or disabled, we've done all the action we're doing.
                        if (s_isQueueSuspended == false)
                        {
                            // Polling runs on this thread after the queue is drained, so parameter
                            // reads never overlap a queued device operation.
                            if (s_parameterNotifier.IsPollingEnabled)
                            {
                                HardwareManager.ServicePositionUpdateTimers();
                            }

                            s_parameterNotifier.CheckAndUpdateParameters();
                        }
                    }
                }
                catch (ThreadAbortException exception)
                {
                    ExceptionReporter.Reporter.HandleException(exception);
                    // This ends the outer loop, so an abort from Shutdown stops the worker rather
                    // than restarting it.
                    s_isDeviceQueueMonitorEnabled = false;
                }
                catch (Exception exception)
                {
                    ExceptionReporter.Reporter.HandleException(exception);
                    // For any other exception the loop keeps running. The failure is rethrown
                    // through AppContext.BeginInvoke, so it surfaces on the thread AppContext
                    // dispatches to rather than on this worker.
                    AppContext.BeginInvoke(new Action<Exception>(_DeviceQueueFailureCallBack), exception);
                }
            }
        }

        /// <summary>
        /// Callback function to throw an exception in HW failure
        /// </summary>
        /// <param name="result"> The exception </param>
        private static void _DeviceQueueFailureCallBack(Exception result)
        {
            // This runs on that dispatched thread, so a hardware failure in the queue reaches the
            // application's own error handling there.
            throw new HardwareFailureException("Device queue monitor failure", result);
        }

        /// <summary>
        /// App notification handler for the LiveOn and LiveOff events
        /// </summary>
        /// <param name="obj">The sender object</param>
        /// <param name="args">The event arguments</param>
        private static void _AppNotifyHandler(object obj, ApplicationNotificationEventArgs args)
        {
            // If LiveOn Notification
            if (args.NotificationType == ApplicationNotification.LiveOn)
            {
                // Set Parameters for Immediate Check in the Monitor Thread
                s_parameterNotifier.SetItemsToUpdateImmediately(DeviceCategory.Continuous);
                // LiveOn and LiveOff trigger the same refresh of stage, filter block and camera
                // parameters on the next worker pass.
                s_parameterNotifier.SetItemsToUpdateImmediately(DeviceCategory.Discrete);
                s_parameterNotifier.SetItemsToUpdateImmediately(DeviceCategory.ImageAcquisition);
            }

            // If LiveOff Notification
            if (args.NotificationType == ApplicationNotification.LiveOff)
            {
                // Set Parameters for Immediate Check in the Monitor Thread
                s_parameterNotifier.SetItemsToUpdateImmediately(DeviceCategory.Continuous);
                s_parameterNotifier.SetItemsToUpdateImmediately(DeviceCategory.Discrete);
                s_parameterNotifier.SetItemsToUpdateImmediately(DeviceCategory.ImageAcquisition);
            }
        }

        /// <summary>
        /// Generate the new operation id
        /// </summary>
        /// <returns> Generated new operation id 
        /// Get a unique (from within this DLL instance) identifier for a device queue operation.</returns>
        private static int _GenerateNewOperationID()
        {
            // Interlocked makes ids unique across threads calling the push methods at the same
            // time.
            int newId = Interlocked.Increment(ref s_currentId);

            return newId;
        }

        /// <summary>
        /// Cancel and clear all the operations in queue.
        /// </summary>
        public static void CancelAndClearAllOperations()
        {
            // Clearing under the queue lock means the worker cannot dequeue an item halfway
            // through the clear.
            lock (s_deviceQueue)
            {
                s_deviceQueue.Clear();
                // Only the item currently running sees this flag; the worker resets it before the
                // next item starts.
                s_cancelEvent.Set();
            }
        }

        /// <summary>
        /// Callback method invoked by all queue operation's "completed" method.
        /// </summary>
        /// <param name="message"> The message. </param>
        /// <param name="id"> operation id </param>
        /// <param name="data"> The additional data. </param>
        /// <param name="callback"> The callback. </param>
        private static void _ExecuteDeviceQueueCompletionCallback(DeviceQueueMessage message, int id, object data, DeviceQueueCallbackMethod callback)
        {
            // check for global failure
            if (message == DeviceQueueMessage.Error)
            {
                // Every Error message is logged with the current stack trace and also shown to the
                // user.
                s_log.WarnFormat(
                    CultureInfo.CurrentCulture,
                    "Error raised in device queue manager, message = {0}, id = {1}, data = {2}, stack trace = {3}",
                    message,
                    id,
                    data,
                    Environment.StackTrace);

                int errorCode;
                if (data is ErrorHandlingMessageId)
                {
                    // When data carries an ErrorHandlingMessageId that exact error is reported;
                    // any other data falls back to a generic position error.
                    errorCode = (int)((ErrorHandlingMessageId)data);
                }
                else
                {
                    // use a generic error message
                    errorCode = (int)ErrorHandlingMessageId.GeneralFailure;
                }

                // fire the event to humans
                s_notification.RepeatingError(errorCode);
            }

            // check for callback override
            if (callback != null)
            {
                // A callback on the item takes precedence, so the test callback only runs for
                // items pushed without one.
                callback(new DeviceQueueCallbackArgs(message, id, data));
            }
            else
            {
                // No override callback - check for test callback
                var testCallback = DeviceQueueCallbackForTestUsage;
                if (testCallback != null)
                {
                    testCallback(new DeviceQueueCallbackArgs(message, id, data));
                }
            }
        }

        /// <summary>
        /// Pushes a start live operation onto the device queue
        /// </summary>
        /// <returns> The operation id</returns>
        public static int PushStartLive()
        {
            int operationId;
            // Generating the id and pushing under one lock keeps queue order the same as id order
            // across threads.
            lock (s_pushingItemOntoQueueLock)
            {
                operationId = _GenerateNewOperationID();
                _Push(new StartLiveItem(operationId, HardwareManager.ActiveCamera));
            }

            return operationId;
        }

        /// <summary>
        /// Method to insert operations in queue.
        /// </summary>
        /// <param name="item">The DeviceQueueItem being inserted.</param>
        private static void _Push(DeviceQueueItem item) 
        {
            lock (s_deviceQueue)
            {
                // Idle is reset before the enqueue, inside the queue lock, so a waiter can never
                // see idle while this item is queued.
                s_queueEmptyEvent.Reset();
                s_deviceQueue.Enqueue(item);
            }
            // The worker is woken outside the queue lock so it is not blocked taking the lock on
            // its way to dequeue.
            _TriggerMonitorWakeup();
        }

        /// <summary>
        /// Pushes a stop live operation onto the device queue
        /// </summary>
        /// <returns> The operation id</returns>
        public static int PushStopLive()
        {
            // This method does not take the push lock. SuspendDeviceQueue calls it, and this keeps
            // the same id and order rule as the other push methods without the lock, since the id
            // is still unique through Interlocked.
            int operationId = _GenerateNewOperationID();
            // The flag is set before the push, so a suspend that starts at once still sees that a
            // stop is pending.
            s_isStopLivePending = true;
            Action stopLiveFinished = () =>
                                          {
                                              // This clears the flag once the StopLive item has
                                              // finished.
                                              s_isStopLivePending = false;
                                          };

            _Push(new StopLiveItem(operationId, HardwareManager.ActiveCamera, stopLiveFinished));

            return operationId;
        }

        /// <summary>
        /// Pushes the set ROI operation onto the device queue
        /// </summary>
        /// <param name="rectangle"> rectangle to be sent to camera </param>
        /// <returns>The operation id</returns>
        public static int PushSetRoi(Rectangle rectangle)
        {
            int operationId;
            lock (s_pushingItemOntoQueueLock)
            {
                operationId = _GenerateNewOperationID();
                _Push(new SetRoiItem(operationId, HardwareManager.ActiveCamera, rectangle));
            }

            return operationId;
        }

        /// <summary>
        /// Pushes the raise event operation onto the device queue
        /// </summary>
        /// <param name="eventInfo"> event to be raised </param>
        /// <returns>The operation id</returns>
        public static int PushRaiseUserEvent(object eventInfo)
        {
            int operationId;
            lock (s_pushingItemOntoQueueLock)
            {
                operationId = _GenerateNewOperationID();
                _Push(new RaiseUserEventItem(operationId, eventInfo));
            }

            return operationId;
        }

        /// <summary>
        /// Pushes a set position operation with no action before the set.
        /// </summary>
        public static int PushSetPosition(IDevice device, object value, bool serializeMove)
        {
            return PushSetPosition(device, value, serializeMove, null);
        }

        /// <summary>
        /// Pushes a set position operation onto the device queue
        /// </summary>
        /// <param name="device"> The device from which to set position </param>
        /// <param name="value"> The value to which to set the position </param>
        /// <param name="serializeMove">If true, this command is serialized for this device and all other peripherals.
        /// If false, this command will execute in sync with the as determined in the queue.</param>
        /// <param name="beforeSetAction"> </param>
        /// <returns>The operation id</returns>
        public static int PushSetPosition(IDevice device, object value, bool serializeMove, Action<int> beforeSetAction)
        {
            int operationId;
            lock (s_pushingItemOntoQueueLock)
            {
                // If this component is serialized, we need to to dequeue syncronizing devices until they're added by
                // chronological order
                if (serializeMove)
                {
                    _Push(new WaitForAllPeripheralsItem(_GenerateNewOperationID(), HardwareManager.ResolveDeferredComponentPositions));
                }
                operationId = _GenerateNewOperationID();
                // Only the "position" parameter of the device is used. A device without it fails
                // here, on the calling thread.
                var setPositionItem = new SetPositionItem(operationId, device.Parameters["position"], value, beforeSetAction);
                _Push(setPositionItem);
                if (serializeMove)
                {
                    // All three items are pushed under the same lock, so another caller's item
                    // cannot land between them.
                    _Push(new WaitForAllPeripheralsItem(_GenerateNewOperationID(), HardwareManager.ResolveDeferredComponentPositions));
                }
            }

            return operationId;
        }

        /// <summary>
        /// Pushes a set parameter operation onto the device queue.
        /// </summary>
        /// <typeparam name="T">Type of value.</typeparam>
        /// <param name="deviceParameter">Device parameter to be set</param>
        /// <param name="value">Value to be set.</param>
        /// <returns>The generated operation id.</returns>
        public static int PushSetParameter<T>(IDeviceParameter deviceParameter, T value)
        {
            int operationId;
            lock (s_pushingItemOntoQueueLock)
            {
                operationId = _GenerateNewOperationID();
                _Push(new SetParameterItem<T>(operationId, deviceParameter, value));
            }

            return operationId;
        }

        /// <summary>
        /// Pushes an Execute Function operation onto the device queue.
        /// </summary>
        /// <param name="deviceParameter">Device parameter to be executed.</param>
        /// <returns>The generated operation id.</returns>
        public static int PushExecuteFunction(IDeviceParameter deviceParameter)
        {
            // Null is rejected on the caller's thread rather than failing later on the worker.
            if (deviceParameter == null)
            {
                throw new ArgumentNullException("deviceParameter");
            }

            int operationId;
            lock (s_pushingItemOntoQueueLock)
            {
                operationId = _GenerateNewOperationID();
                var item = new ExecuteFunctionItem(operationId, deviceParameter);
                _Push(item);
            }

            return operationId;
        }

        /// <summary>
        /// Pushes a get parameter operation whose callback takes the value as T.
        /// </summary>
        public static int PushGetParameter<T>(IDeviceParameter deviceParameter, Action<T> action)
        {
            return PushGetParameter(deviceParameter, value => action((T)value));
        }

        /// <summary>
        /// Pushes a get parameter operation onto the device queue.
        /// </summary>
        /// <param name="deviceParameter">Device parameter to be set</param>
        /// <param name="action"> callback action </param>
        /// <returns>The operation id</returns>
        public static int PushGetParameter(IDeviceParameter deviceParameter, Action<object> action)
        {
            if (deviceParameter == null)
            {
                throw new ArgumentNullException("deviceParameter");
            }

            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            int operationId;
            lock (s_pushingItemOntoQueueLock)
            {
                operationId = _GenerateNewOperationID();
                var item = new GetParameterItem(operationId, deviceParameter, action);
                _Push(item);
            }

            return operationId;
        }

        /// <summary>
        /// Pushes a expose operation onto the device queue.
        /// </summary>
        /// <returns>The generated operation id.</returns>
        public static int PushExpose()
        {
            // With no metadata and no parameters to snap, the exposure only captures the image.
            return PushExpose(null, null);
        }

        /// <summary>
        /// Pushes a expose operation onto the device queue.
        /// </summary>
        /// <param name="metadata"> Image metadata to inject into Image</param>
        /// <param name="deviceParameters"> A list of device parameters that should be snapped at the end of the exposure</param>
        /// <returns>The generated operation id.</returns>
        public static int PushExpose(Dictionary<string, object> metadata, Dictionary<IDeviceParameter, string> deviceParameters)
        {
            int operationId;
            lock (s_pushingItemOntoQueueLock)
            {
                operationId = _GenerateNewOperationID();
                _Push(new ExposeItem(operationId, HardwareManager.ActiveCamera, metadata, deviceParameters));
            }

            return operationId;
        }

        /// <summary>
        /// Pushes a wait for expose done operation onto the device queue.
        /// </summary>
        /// <param name="timeoutInMsec"> Default polling time out return immediately if the exposure is finished when the function is called</param>
        /// <returns>The generated operation id.</returns>
        public static int PushWaitForExposeDone(int timeoutInMsec)
        {
            int operationId;
            lock (s_pushingItemOntoQueueLock)
            {
                operationId = _GenerateNewOperationID();
                // A polling interval of zero yields the thread between status checks instead of
                // sleeping for a fixed time.
                _Push(new WaitForExposeDoneItem(
                    operationId,
                    HardwareManager.ActiveCamera,
                    _cameraStatusPollingIntervalInMSec,
                    timeoutInMsec));
            }

            return operationId;
        }

        /// <summary>
        /// Pushes a wait for transfer done operation onto the device queue.
        /// </summary>
        /// <param name="prePushCallback"> pre push call back</param>
        /// <param name="metadata"> The metadata to be injected at the image level upon completion</param>
        /// <param name="callbackMethod"> call back actin</param>
        /// <returns>The generated operation id.</returns>
        public static int PushWaitForTransferDone(Action<int> prePushCallback, Dictionary<string, object> metadata, DeviceQueueCallbackMethod callbackMethod)
        {
            int operationId;
            lock (s_pushingItemOntoQueueLock)
            {
                operationId = _GenerateNewOperationID();

                // Execute prePush operation first
                if (prePushCallback != null)
                {
                    // This runs while the push lock is held, so a slow callback blocks every other
                    // caller that is pushing.
                    prePushCallback(operationId);
                }

                // Push transfer operation on the cue.
                _Push(new WaitForTransferDoneItem(
                    operationId,
                    HardwareManager.ActiveCamera,
                    _cameraStatusPollingIntervalInMSec,
                    _cameraStatusPollingTimeoutInMSec,
                    metadata,
                    callbackMethod));
            }

            return operationId;
        }

        /// <summary>
        /// Pushes a stream setup operation onto the device queue.
        /// </summary>
        /// <param name="numberOfFrames"> number of frames to be set for stream setup </param>
        /// <param name="callback"> push callback</param>
        /// <returns>The generated operation id.</returns>
        public static int PushStreamSetup(int numberOfFrames, DeviceQueueCallbackMethod callback)
        {
            int operationId;
            lock (s_pushingItemOntoQueueLock)
            {
                operationId = _GenerateNewOperationID();
                _Push(new SetupStream(operationId, numberOfFrames, HardwareManager.ActiveCamera, callback));
            }

            return operationId;
        }

        /// <summary>
        /// Pushes a start stream operation onto the device queue.
        /// </summary>
        /// <param name="callbackMethod"> The callback method </param>
        /// <returns>The generated operation id.</returns>
        public static int PushStreamStart(DeviceQueueCallbackMethod callbackMethod)
        {
            int operationId;
            lock (s_pushingItemOntoQueueLock)
            {
                operationId = _GenerateNewOperationID();
                _Push(new StartStream(operationId, HardwareManager.ActiveCamera, callbackMethod));
            }

            return operationId;
        }

        /// <summary>
        /// Pushes a wait for stream done operation onto the device queue.
        /// </summary>
        /// <param name="numberOfFrames">The number of frames in the stream, or the estimated number of frames.</param>
        /// <param name="streamStatusCallback">Callback method invoked by much stream monitor worker. Client should execute quickly and not attempt UI changes.
        /// This method will be invoked exactly once when the stream completes. Since the stream monitor worker does not wait for status report processing (context.Post),
        /// overlapping invocations of this method can be anticipated. </param>
        /// <param name="completionCallback"> Callback </param>
        /// <returns>The generated operation id.</returns>
        public static int PushWaitForStreamDone(int numberOfFrames, StreamStatusCallbackMethod streamStatusCallback, DeviceQueueCallbackMethod completionCallback)
        {
            int operationId;
            lock (s_pushingItemOntoQueueLock)
            {
                operationId = _GenerateNewOperationID();
                _Push(new WaitForStreamIsDone(operationId, numberOfFrames, HardwareManager.ActiveCamera, streamStatusCallback, completionCallback));
            }

            return operationId;
        }

        /// <summary>
        /// Pushes a halt stream operation onto the device queue.
        /// </summary>
        /// <param name="callbackMethod"> The call back method parameter is not null</param>
        /// <returns>The generated operation id.</returns>
        public static int PushHaltStream(DeviceQueueCallbackMethod callbackMethod)
        {
            int operationId;
            lock (s_pushingItemOntoQueueLock)
            {
                operationId = _GenerateNewOperationID();
                _Push(new HaltStream(operationId, HardwareManager.ActiveCamera, callbackMethod));
            }

            return operationId;
        }

        /// <summary>
        /// Pushes an end stream operation onto the device queue.
        /// </summary>
        /// <param name="callbackMethod"> DeviceQueueCallbackMethod type parameter which is not null</param>
        /// <returns>The generated operation id.</returns>
        public static int PushEndStream(DeviceQueueCallbackMethod callbackMethod)
        {
            int operationId;
            lock (s_pushingItemOntoQueueLock)
            {
                operationId = _GenerateNewOperationID();
                _Push(new EndStream(operationId, HardwareManager.ActiveCamera, callbackMethod));
            }

            return operationId;
        }

        /// <summary>
        /// Pushes a wait for stream image operation onto the device queue.
        /// </summary>
        /// <param name="prePushCallback"> push call back</param>
        /// <param name="frameIndex">Index number of frame that is desired.</param>
        /// <param name="metadata"> meta data dictionary</param>
        /// <param name="statusCallbackMethod"> Callback to push status</param>
        /// <param name="callbackMethod">call back method to read a stream image</param>
        /// <returns>The generated operation id.</returns>
        public static int PushWaitForStreamImage(Action<int> prePushCallback, int frameIndex, Dictionary<string, object> metadata, StreamStatusCallbackMethod statusCallbackMethod, DeviceQueueCallbackMethod callbackMethod)
        {
            int operationId;
            lock (s_pushingItemOntoQueueLock)
            {
                operationId = _GenerateNewOperationID();

                // Execute prePush operation first
                if (prePushCallback != null)
                {
                    // As with transfers, the id is handed out before the push and the callback
                    // runs while the push lock is held.
                    prePushCallback(operationId);
                }

                // Push ReadStreamImage operation on the cue.
                _Push(new ReadStreamImage(
                    operationId,
                    frameIndex,
                    HardwareManager.ActiveCamera,
                    metadata,
                    statusCallbackMethod,
                    callbackMethod));
            }

            return operationId;
        }

        /// <summary>
        /// Queue a WaitForAllPeripheralsItem into the queue. This will wait for all peripherals being idle or all the synchronized move being finished.
        /// </summary>
        /// <returns> The operation id. ID of the WaitForAllPeripheralsItem queue item that has been inserted </returns>
        public static int PushWaitForAllPeripheralOperations()
        {
            int operationId;
            lock (s_pushingItemOntoQueueLock)
            {
                operationId = _GenerateNewOperationID();

                // This runs on the worker when the item executes: it resolves deferred stage
                // moves, then forces a full parameter refresh.
                Action waitUntilAllPeripheralsAreDone = () =>
                {
                    // Look through the queue and execute all left STAGE move in queue, physically

                    HardwareManager.ResolveDeferredComponentPositions();

                    // When all data for peripheral are synchronized and peripheral is in idle state set all items that used listeners to Update Immediately
                    s_parameterNotifier.SetAllItemsToUpdateImmediately();
                    s_parameterNotifier.CheckAndUpdateParameters();
                };

                _Push(new WaitForAllPeripheralsItem(operationId, waitUntilAllPeripheralsAreDone));
            }

            return operationId;
        }

        /// <summary>
        /// Push Camera Calibrate Alignment operation onto the device queue.
        /// </summary>
        /// <param name="callbackMethod">The call back method. </param>
        /// <returns>The generated operation id.</returns>
        public static int PushCameraCalibrateAlignment(DeviceQueueCallbackMethod callbackMethod)
        {
            int operationId;
            lock (s_pushingItemOntoQueueLock)
            {
                operationId = _GenerateNewOperationID();

                // default values for poll every 100ms for 3 minutes
                _Push(new CameraCalibrateItem(operationId, HardwareManager.ActiveCamera, 100, 180000, callbackMethod));
            }

            return operationId;
        }
    }
}
