/*
 * Stands between a data source and an IDataReady handler. It forwards each DataReady event and
 * runs a one-shot timer that restarts on every event until the expected number of datasets has
 * arrived. If the timer expires while datasets are still outstanding, the timeout handler runs
 * once. Start creates the timer, Stop halts it and drops the timeout handler, and Dispose frees
 * it. State changes happen under _thisLock, but the downstream handler and the timeout handler are
 * called outside the lock.
 */
using System;
using System.Globalization;
using System.Threading;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
	/// <summary>
	/// This class provides an IDataReady event that can catch timeouts and transmit a DataReady event to its handler
	/// </summary>
	internal sealed class DataReadyTimeoutInterceptor : IDataReadyTimeoutInterceptor, IDataReady
	{
		public delegate void DataReadyTimeoutHandler ();

		private Timer _timer;
		private IDataReady _dataReady;
		private readonly int _timeoutMs;
		private DataReadyTimeoutHandler _timeoutHandler;
		/// <summary>
		/// Datasets still expected. It is counted down only after Start has created the timer, and
		/// it is cleared by Dispose.
		/// </summary>
		private int _datasetsLeft;
		private bool _disposed;

		/// <summary>
		/// The timer passes the interceptor in as its state object, so a static callback is enough.
		/// </summary>
		private static void TimeoutCallback(object interceptorObject)
		{
			var interceptor = interceptorObject as DataReadyTimeoutInterceptor;
			if (interceptor == null)
				return;
			interceptor.OnTimeout();
		}

		public static IDataReadyTimeoutInterceptor GetInterceptor(
			int datasetCount, int timeoutMs, DataReadyTimeoutHandler timeoutHandler, IDataReady dataReady)
		{
			return new DataReadyTimeoutInterceptor(datasetCount, timeoutMs, timeoutHandler, dataReady);
		}

		private readonly object _thisLock = new object();

		private DataReadyTimeoutInterceptor(
			int datasetCount, int timeoutMs, DataReadyTimeoutHandler timeoutHandler, IDataReady dataReady)
		{
			_datasetsLeft = datasetCount;
			_dataReady = dataReady;
			_timeoutMs = timeoutMs;
			_timeoutHandler = timeoutHandler;
			_timer = null;
			LoggerHelper.Debug(string.Format(CultureInfo.InvariantCulture,
				"new DataReadyTimeoutInterceptor(datasetsLeft={0}, timeoutMs={1})", _datasetsLeft, _timeoutMs));
		}

		~DataReadyTimeoutInterceptor()
		{
			Dispose(false);
		}

		public void DataReadyEvent(DataReadyEventArgs e)
		{
			lock (_thisLock)
			{
				LoggerHelper.Debug(string.Format(CultureInfo.InvariantCulture,
					"DataReadyTimeoutInterceptor.DataReadyEvent(datasetsLeft={0}, timeoutMs={1}) timer={2}", _datasetsLeft, _timeoutMs, _timer == null ? "null" : _timer.GetHashCode().ToString(CultureInfo.InvariantCulture)));
				// Events that arrive before Start, when there is no timer yet, are forwarded but
				// not counted. Example: with datasetCount 3, the first two events restart the
				// timer for another _timeoutMs, and the third disables it.
				if (_timer != null && _datasetsLeft > 0)
				{
					--_datasetsLeft;
					// last call cancels timer; otherwise just reset the timer
					_timer.Change(_datasetsLeft > 0 ? _timeoutMs : Timeout.Infinite, Timeout.Infinite);
				}
			}

			try
			{
				if (_dataReady != null)
				{
					// Forwarded outside the lock, so a slow handler does not hold up OnTimeout or
					// Stop.
					_dataReady.DataReadyEvent(e);
				}
			}
			catch (Exception ex)
			{
				LoggerHelper.Error(
					string.Format(CultureInfo.InvariantCulture,
					"DataReadyTimeoutInterceptor.DataReadyEvent handler exception: {0}", ex.Message), true);
				throw;
			}
		}


		/// <summary>
		/// Returns the interceptor itself, so callers register it in place of the wrapped handler.
		/// </summary>
		public IDataReady DataReadyEventHandler
		{
			get { return this; }
		}

		public void Start()
		{
			lock (_thisLock)
			{
				if (_disposed)
				{
					throw new ObjectDisposedException("DataReadyTimeoutInterceptor");
				}

				// allocate the timer only once
				if (_timer == null)
				{
					TimerCallback timerDelegate = TimeoutCallback;
					// Due time _timeoutMs with period Infinite means the timer fires once, unless
					// DataReadyEvent reschedules it with Change.
					_timer = new Timer(timerDelegate, this, _timeoutMs, Timeout.Infinite);
				}
				LoggerHelper.Debug(string.Format(CultureInfo.InvariantCulture,
					"DataReadyTimeoutInterceptor.Start() datasetsLeft={0}, timeoutMs={1}, timer={2}", _datasetsLeft, _timeoutMs,
					_timer == null ? "null" : _timer.GetHashCode().ToString(CultureInfo.InvariantCulture)));
			}
		}

		public void Stop()
		{
			LoggerHelper.Debug(string.Format(CultureInfo.InvariantCulture,
				"DataReadyTimeoutInterceptor.Stop() datasetsLeft={0}, timeoutMs={1}, timer={2}", _datasetsLeft, _timeoutMs,
				_timer == null ? "null" : _timer.GetHashCode().ToString(CultureInfo.InvariantCulture)));
			lock (_thisLock)
			{
				// If Start was never called, Stop leaves the timeout handler in place.
				if (_timer != null)
				{
					// stop notifications if DataReady event arrives late 
					// from abort or if Stop has been called before all of the plates have completed
					_timeoutHandler = null;
					_timer.Change(Timeout.Infinite, Timeout.Infinite);
				}
			}
		}

		public void Dispose()
		{
			lock (_thisLock)
			{
				// Holding the lock means a timer callback that is already queued waits here, then
				// sees a null timer and returns without calling the handler.
				Dispose(true);
				GC.SuppressFinalize(this);
			}
		}

		private void Dispose(bool disposing)
		{
			LoggerHelper.Debug(string.Format(
				CultureInfo.InvariantCulture,
				"DataReadyTimeoutInterceptor.Dispose(disposing={0}) timer={1}", disposing,
				_timer == null ? "null" : _timer.GetHashCode().ToString(CultureInfo.InvariantCulture)));
			if (!_disposed)
			{
				if (disposing)
				{
					// release managed resources
					_datasetsLeft = 0;
					_timeoutHandler = null;
					if (_timer != null)
					{
						_timer.Dispose();
						_timer = null;
					}
				}
			}
			// Also set on the finalizer path, where the timer is not touched. A later Start throws
			// ObjectDisposedException.
			_disposed = true;
		}

		private void OnTimeout()
		{
			lock (_thisLock)
			{
				LoggerHelper.Debug(string.Format(CultureInfo.InvariantCulture,
					"DataReadyTimeoutInterceptor.OnTimeout(datasetsLeft={0}) timer={1}", _datasetsLeft, _timer == null ? "null" : _timer.GetHashCode().ToString(CultureInfo.InvariantCulture)));
				// Nothing to do once every dataset has arrived or the timer has been disposed.
				if (_datasetsLeft <= 0 || _timer == null)
				{
					return;
				}
				// don't allow another timeout after this
				_timer.Change(Timeout.Infinite, Timeout.Infinite);
			}

			try
			{
				// The handler is copied to a local after the lock is released, so Stop clearing
				// the field between the check and the call does not lead to a null call.
				var handler = _timeoutHandler;
				if (handler != null)
				{
					handler();
				}
			}
			catch (Exception ex)
			{
				LoggerHelper.Error(
					string.Format(CultureInfo.InvariantCulture,
					"DataReadyTimeoutInterceptor.OnTimeout timeout handler exception: {0}", ex.Message), true);
				// Logged and then rethrown on the timer's thread-pool thread.
				throw;
			}
		}
	}
}
