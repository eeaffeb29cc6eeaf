using BelleRo.Licensing;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace BelleRo.CacheManager
{
    /// <summary>
    /// Abstract base class for objects that can be subjected to cache management
    /// </summary>
    public abstract class CacheableObjectBase
    {

        #region properties

        /// <summary>
        /// Unique identifier for the object
        /// </summary>
        public long CacheKey { get; private set; }

        /// <summary>
        /// Indicates the current state of cached object
        /// </summary>
        public abstract CacheItemState State { get; set; }

        /// <summary>
        /// The index number indicating when the cacheable object was last accessed
        /// </summary>
        internal int LastAccessIndicator { get; set; }

        #endregion

        /// <summary>
        /// Called by Cache.InsertCacheItem, once per item, before it goes into the dictionary.
        /// </summary>
        internal void AssignCacheKey(long newCacheKey)
        {
            CacheKey = newCacheKey;
        }
        
        /// <summary>
        /// Returns the current amount memory space (in bytes) the cached item allocates
        /// </summary>
        /// <returns>The current item size in memory (in bytes)</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public abstract Int64 GetMemoryConsumptionInBytes();
        internal abstract void ForceDataLoad(object hint);

        internal abstract void FlushData();



    }

    /// <summary>
    /// Abstract base class for objects that can be subjected to cache management, providing
    /// much richer functionality than the non-generic version. Provides support for asynchronous operations,
    /// the ability to invalidate the data in an asynchronous fashion (thread-safe operations) while taking
    /// coherency issues into consideration, simplified data release semantics as well as communication between
    /// data consumers and the cache itself.
    /// </summary>
    /// <typeparam name="T">Type of the actual data being cached</typeparam>
    public abstract class CacheableObjectBase<T> : CacheableObjectBase where T : class, IMemoryConsumer
    {

        /// <summary>
        /// A callback is stored at most once (Contains checks); all are invoked and cleared when a
        /// load finishes.
        /// </summary>
        readonly Collection<Action<object, T, Exception>> _dataReadyCallbacks = new Collection<Action<object, T, Exception>>();
        readonly object _callbacksLock = new object();
        /// <summary>
        /// Guards the data and state pair so readers in RequestData see a matching pair. The
        /// getters read without the lock.
        /// </summary>
        readonly object _dataAndStateLock = new object();

        T _data;
        CacheItemState _state;
        readonly Action<CacheableObjectBase, object> _reportRequestCallback;
        object _lastForceLoadHint;


        /// <summary>
        /// Delegate method implemented by concrete/inheriting classes used to perform an actual data loading of cached data,
        /// using <see cref="T:BelleRo.CacheManager.CacheableObjectBase`1"/>
        /// </summary>
        protected abstract void ForceDataLoadOverride(object hint);

        #region constructor

        /// <summary>
        /// Default constructor 
        /// </summary>
        /// <param name="reportRequestCallback">callback required by the base class to communicate with the
        /// Cache class, used to report issued requests.</param>
        protected CacheableObjectBase(Action<CacheableObjectBase, object> reportRequestCallback)
        {
            if (reportRequestCallback == null)
                throw new ArgumentNullException("reportRequestCallback");

            _reportRequestCallback = reportRequestCallback;
        }

        #endregion

        #region properties

        /// <summary>
        /// Contains data instance of the cached item
        /// </summary>
        protected T Data
        {
            get
            {
                // Read without the lock; callers that need data and state to agree take
                // _dataAndStateLock themselves.
                return _data;
            }

            private set
            {
                lock (_dataAndStateLock)
                {
                    _data = value;
                }
            }
        }

        /// <summary>
        /// Indicates the current state of cached object
        /// </summary>
        public override CacheItemState State
        {
            get
            {
                return _state;
            }

            set
            {
                lock (_dataAndStateLock)
                {
                    _state = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Invalidates the current data of the item. If the item is currently loaded, it invokes FlushData() to
        /// release the old data. The next call to GetData() will reload the data, allowing the concrete class to make sure 
        /// data is up to date even if the cache manager assigned by the user is lazy about checking.
        /// </summary>
        public void InvalidateData()
        {
            // The override runs under the data lock, so it cannot interleave with RequestData or
            // ReportLoadCompleted.
            lock (this)
            lock (_dataAndStateLock)
            {
                InvalidateDataOverride();
            }
        }

        /// <summary>
        /// Overridable method called by InvalidateData() to perform anything the concrete class must do. By default,
        /// InvalidateDataOverride() calls FlushData(), which is sufficient for many items. Should be called ONLY from
        /// InvalidateData().
        /// </summary>
        protected virtual void InvalidateDataOverride()
        {
            // Only loaded data is released; pending or failed items are left for their own path.
            if (State == CacheItemState.Loaded)
            {
                //cache our memory consumption before flushing the data:
                long oldMemoryConsumption = GetMemoryConsumptionInBytes();

                FlushData();

                // FlushData has set the data to null, so the reported change takes usage down by
                // the old size.
                Cache.ReportMemoryConsumptionChange(this, oldMemoryConsumption);
            }
        }

        /// <summary>
        /// Initiates an asynchronous data request. Data can either be already in the cache - or the method will initiate
        /// a load before returning back to the user. If the data is already available, the callback is made from a separate
        /// worker thread -ensuring that the control does not return back to the caller until the operation has been completed.
        /// If the request is made while the data was been loaded, the callback is postponed until load completes.
        /// Care should be taken from potential deadlocks when using from the main thread.
        /// </summary>
        /// <param name="callback">Callback to be called once data loading has completed; provides
        /// the origin sender, the data, and the exception thrown causing a load failure if an error indeed occurred.
        /// If any other thread is waiting for this operation to complete, a thread abort exception is raised instead.
        /// </param>
        /// <param name="hint">Optional hint used by some strategies in allocating resources for the callback</param>
        public void RequestData(Action<object, T, Exception> callback, object hint)
        {
            { // Lock this region to get a snapshot of everything and not get a race condition of mixing the State and data together.
                lock (_dataAndStateLock)
                {
                    // The request is reported before the state is read, so the access log and
                    // strategy see every request, hits included.
                    _reportRequestCallback(this, hint);

                    T lastReadData = Data;
                    CacheItemState lastReadState = State;

                    switch (lastReadState)
                    {
                        case CacheItemState.Loaded:
                            {
                                // Capture before it gets evicted by another thread or data is invalidated
                                Action<Action<object, T, Exception>, object, T, Exception> invokeUserCallBackThenAutoReleaseData = _AutoDisposableCallbackHelper;
                                var autoDisposableData = lastReadData as IAutoDisposable;

                                // Prevent the item from being released by another thread before invoking the user callback.
                                if (autoDisposableData != null)
                                {
                                    // Already-released data cannot be held again, so the caller
                                    // gets an error instead of the data.
                                    if (autoDisposableData.IsReleased)
                                    {
                                        AppContext.BeginInvoke(invokeUserCallBackThenAutoReleaseData,
                                             new object[] {
                                                callback,
                                                 this,
                                                null,
                                                new CacheManagerFailureException("Loaded item was released prematurely")
                                              }
                                             );
                                        return;
                                    }

                                    // This hold matches the Release the helper does after the
                                    // callback, so the data stays alive even if it is evicted
                                    // meanwhile.
                                    autoDisposableData.Hold();
                                }

                                //Invoke the callback asynchronously to make the call look as finished sooner to the caller
                                AppContext.BeginInvoke(invokeUserCallBackThenAutoReleaseData,
                                    new object[] {
                                        callback,
                                        this,
                                        lastReadData,
                                        null
                                      }
                                    );
                                break;
                            }
                        case CacheItemState.FailedToLoad:
                            {

                                //Normally, we rethrow any exceptions gotten while loading the data, but notifications
                                //are an exception; so let's just try re-initiating a load again (prehaps something changed).  
                                State = CacheItemState.Unloaded;
                                lock (_callbacksLock)
                                {
                                    // Delegates compare by target and method, so the same callback
                                    // registered twice is invoked only once.
                                    if (_dataReadyCallbacks.Contains(callback) == false)
                                        _dataReadyCallbacks.Add(callback);
                                }
                            }
                            break;
                        case CacheItemState.Unloaded:
                        // No load starts here; the callback waits for the cache worker, or an
                        // async completion, to call ReportLoadCompleted.
                        case CacheItemState.DataPending:
                            {

                                lock (_callbacksLock)
                                {
                                    if (_dataReadyCallbacks.Contains(callback) == false)
                                        _dataReadyCallbacks.Add(callback);
                                }

                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Prepares the cached object for removal from memory.
        /// </summary>
        internal override sealed void FlushData()
        {
            lock (_dataAndStateLock)
            {
                // Captured before the field is cleared, so the cache's own hold can still be
                // released.
                IAutoDisposable dispData = Data as IAutoDisposable;

                Data = null;
                State = CacheItemState.Unloaded;

                // Drops the hold taken in ReportLoadCompleted; holds taken for pending callbacks
                // keep the data alive until they run.
                if (dispData != null)
                    dispData.Release(); // Release the data from this object once the constructor callers are done with it.
                    
            }
        }

        /// <summary>
        /// Returns the memory consumed by the item.
        /// </summary>
        /// <returns>Memory consumed in bytes</returns>
        public sealed override Int64 GetMemoryConsumptionInBytes()
        {
            long memoryConsumed = 0;
            lock (_dataAndStateLock)
            {
                // Returns 0 while unloaded, which is why callers read the size before flushing.
                if(Data != null)
                {
                    T data = Data;
                    memoryConsumed = data.MemoryConsumptionInBytes;
                }
            }
            
            return memoryConsumed;
        }

        void _BeginInvokeAllCallbacks(T data, Exception exception)
        {
            lock(_callbacksLock)
            {
                // Need to capture now before releasing
                var autoDisposableData = data as IAutoDisposable;

                // Take another hold per user call back so the user back call does not contain an object which is released.
                if (autoDisposableData != null)
                {
                    // One hold per callback, matched by one release in the helper after that
                    // callback runs; a count of 0 takes no holds.
                    for (int i = 0; i < _dataReadyCallbacks.Count; ++ i)
                    {
                        autoDisposableData.Hold();
                    }
                }

                Action<Action<object, T, Exception>, object, T, Exception> invokeUserCallBackThenAutoReleaseData = _AutoDisposableCallbackHelper;

                foreach (Action<object, T, Exception> callback in _dataReadyCallbacks)
                {
                    AppContext.BeginInvoke(invokeUserCallBackThenAutoReleaseData,
                        new object [] {
                            callback,
                            this,
                            data,
                            exception
                        }
                    );
                }

                // Cleared under the callbacks lock, so callbacks added after this point wait for
                // the next load.
                _dataReadyCallbacks.Clear();
            }
        }

        void _AutoDisposableCallbackHelper(Action<object, T, Exception> action, Object origin, T data, Exception exception)
        {
            // Runs on the application context; if the callback throws, the release below is
            // skipped and its hold is never dropped.
            action(origin, data, exception);
            var autoDisposableData = data as IAutoDisposable; // Need to capture now before releasing, the call back may want to have called RequestData and re-refrenced.
            if (autoDisposableData != null)
                autoDisposableData.Release();

        }
        /// <summary>
        /// Called by inheriting classes to notify the base class that data is ready to use (or failed loading if
        /// exception parameter is not null). Also communicates the current memory consumption to the base.
        /// Method is usually called at the completion of the asynchronous loading transaction. Any callbacks waiting
        /// on the result are notified at this point. This method should be called exactly once per operation, even
        /// in an operation has failed.
        /// </summary>
        /// <param name="data">Data that was loaded, or null if failed operation(s)</param>
        /// <param name="exception">Null if successful load, otherwise contains the exception. </param>
        protected virtual void ReportLoadCompleted(T data, Exception exception)
        {
            lock (_dataAndStateLock)
            {
                // State is set before data; both happen under the lock, so lock-taking readers
                // never see a mismatch.
                State = exception == null ? CacheItemState.Loaded : CacheItemState.FailedToLoad;

                Data = data;
                var autoDisposableData = data as IAutoDisposable;
                if (autoDisposableData != null)
                    autoDisposableData.Hold(); // Hold while in the cache.

                // Called while holding the data lock, so RequestData cannot add a callback between
                // setting the state and invoking the callbacks.
                _BeginInvokeAllCallbacks(data, exception);
            }
        }

        /// <summary>
        /// If the item cannot continue from Invalidate, restart the item by simulating a fresh RequestData().
        /// </summary>
        protected void ReportLoadInvalidated()
        {
            State = CacheItemState.Unloaded;
            // Reuses the last hint, because there is no caller request to supply a new one.
            ForceDataLoad(_lastForceLoadHint);
        }

        internal sealed override void ForceDataLoad(object hint)
        {
            // Kept so ReportLoadInvalidated can restart a load with the same hint.
            _lastForceLoadHint = hint;
            ForceDataLoadOverride(hint);
        }
    }

    /// <summary>
    /// Abstract base class for objects that can be subjected to cache management; asynchronous type. In reality, the derived classes
    /// wil most often call CacheableObject.ReportLoadComplete from a separate worker thread when then data has been loaded.
    /// </summary>
    /// <typeparam name="T">Type of the data to cache</typeparam>
    public abstract class AsyncCacheableObject<T> : CacheableObjectBase<T> where T : class, IMemoryConsumer
    {
        #region declarations

        readonly Action<CacheableObjectBase,long> _reportMemoryConsumptionChangeCallback;
        /// <summary>
        /// Set when an invalidation hits during a pending load; the completion then restarts the
        /// load instead of publishing stale data.
        /// </summary>
        bool _isDataInvalid;

        #endregion

        #region methods
        
        /// <summary>
        /// Delegate, normally implemented by derived classes, which sets up an asynchronous data loading
        /// operation. Usually implemented by initiating an asynchronous transaction via a WebRequest,
        /// having the callback call ReportLoadCompleted
        /// </summary>
        /// <param name="hint">Hint on the order in which the items should be queued received from the user or the cache</param>
        protected abstract void SetupDataLoadingOverride(object hint);



        /// <summary>
        /// Constructor for the cachable type object 
        /// </summary>
        /// <param name="reportRequestCallback">Callback called when a request for the data has been issued (cache hit/miss)</param>
        /// <param name="reportMemoryConsumptionChangeCallback">Callback to report when memory consumption changes</param>
        protected AsyncCacheableObject(Action<CacheableObjectBase, object> reportRequestCallback, 
            Action<CacheableObjectBase, long> reportMemoryConsumptionChangeCallback) : base(reportRequestCallback)
        {
            if (reportMemoryConsumptionChangeCallback == null)
                throw new ArgumentNullException("reportMemoryConsumptionChangeCallback");

            _reportMemoryConsumptionChangeCallback = reportMemoryConsumptionChangeCallback;
        }

        /// <summary>
        /// Whenever RequestData decides that the data doing to be loaded within the work-path, this
        /// method will be called by the base class
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We catch the general exception here since this will be run on a separate thread anyway and so the Exception will not be propagated to the main application. So instead of rethrowing the exception, We report the error back to the application.")]
        protected sealed override void ForceDataLoadOverride(object hint)
        {
            // Guards against starting a second load while one is in flight or the data is present.
            if (State == CacheItemState.DataPending || State == CacheItemState.Loaded)
                return;

            Exception operationException = null;

            try
            {
                // DataPending is set before setup, so a setup that completes synchronously can
                // still take the item to Loaded.
                State = CacheItemState.DataPending;
                SetupDataLoadingOverride(hint);
            }
            catch (Exception ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Handled);
                operationException = ex;
            }

            // A failure during setup is published through the normal completion path, so waiting
            // callbacks are still notified.
            if(operationException != null)
                ReportLoadCompleted(null, operationException);
        }

        /// <summary>
        /// Overrides the base class implementation, adding "jam" to the current open load
        /// transaction. That is, if the method was llocked in the middle of a load, it will
        /// not call ReportLoadCompleted but instead, reload the data.
        /// </summary>
        protected override void InvalidateDataOverride()
        {
            base.InvalidateDataOverride();

            // The base flush only acts on Loaded, so a pending load is marked here instead.
            if (State == CacheItemState.DataPending)
                _isDataInvalid = true;
        }

        /// <summary>
        /// Overridden version of <see cref="M:BelleRo.CacheManager.CacheableObjectBase`1.ReportLoadCompleted(`0,System.Exception)"/>; because
        /// this overload is also being called from an asynchronous context, it calls the base class implementation
        /// and notifies the cache manager of changes in memory consumption
        /// </summary>
        protected sealed override void ReportLoadCompleted(T data, Exception exception)
        {
            // Locked on the item, as InvalidateData is, so an invalidation cannot land between the
            // check and the publish.
            lock (this)
            {
            if(_isDataInvalid)
            {
                _isDataInvalid = false;
                // State returns to Unloaded and a fresh load starts; waiting callbacks stay queued
                // for the new result.
                ReportLoadInvalidated();
            }
            else
            {
                base.ReportLoadCompleted(data, exception);
                // A previous size of 0 means the full new size is added to cache usage.
                _reportMemoryConsumptionChangeCallback(this, 0);
            }
            }
        }

        /// <summary>
        /// Invoked whenever the object must terminate because cache limits were exceeded
        /// </summary>
        public void Close()
        {
            // Goes through the completion path, so the invalid flag may turn this into a reload
            // instead of a cancel.
            if (State == CacheItemState.Loaded)
            {
                long oldMemoryConsumption = GetMemoryConsumptionInBytes();
                FlushData();
                _reportMemoryConsumptionChangeCallback(this, oldMemoryConsumption);
            }
            this.ReportLoadCompleted(null, new CacheableItemLoadCanceledException());
        }
        #endregion
    }

    /// <summary>
    /// Abstract base class for objects that can be subjected to cache management, but the object is the
    /// actual originates and takes care of the data loading/generation - but it is done synchronously (a good example
    /// of such object is cached image fragments, distributed resources, frames/subsequences of a movie)
    /// </summary>
    /// <typeparam name="T">Type of the cached data</typeparam>
    public abstract class CacheableObject<T> : CacheableObjectBase<T> where T : class, IMemoryConsumer
    {

        
        /// <summary>
        /// Called to initiate a load of data which is going to be taken care of by the class
        /// derived from cacheable object.
        /// </summary>
        /// <returns>The data loaded</returns>
        protected abstract T DataLoadOverride();

        #region methods
        #region constructors
        /// <summary>
        /// Constructor for the cacheable object template class. 
        /// </summary>
        /// <param name="reportRequestCallback">Callback invoked by the base class when either cache miss or hit is detected</param>
        protected CacheableObject(Action<CacheableObjectBase, object> reportRequestCallback) : base(reportRequestCallback)
        {
        }

        #endregion

        /// <summary>
        /// This method is invoked by the base class whenever the request for data takes place.
        /// Template method design pattern, the method calls DataLoadOverride method implemented in the derived
        /// class, synchronously on the calling thread, and passes the resulting data (that method plugs in), respectively.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We catch the general exception here since this will be run on a separate thread anyway and so the Exception will NotImplementedException be propagated to the main application. So instead of rethrowing the exception, We report the error back to the application.")]
        protected sealed override void ForceDataLoadOverride(object hint)
        {
            Exception operationException = null;
            T data = null;

            try
            {
                //Perform the load synchronously
                data = DataLoadOverride();
            }
            catch (Exception ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Handled);
                operationException = ex;
            }

            // Always called, even on failure, so queued callbacks are never left waiting. The size
            // is not reported here; the cache's load path reads it.
            ReportLoadCompleted(data, operationException);
        }

        #endregion
    }

}
