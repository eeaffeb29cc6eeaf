using System;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace Nordanix.Controls
{
	public class ThreadedTimer : Component
	{
		#region Processing Thread
		private class OpenControl : System.Windows.Forms.Control
		{
			public new void CreateHandle()
			{
				base.CreateHandle();
			}
		}

		/// <summary>
		/// Runs on the background thread: waits until the earliest timer is due, then marshals its
		/// tick to the thread that created SyncControl.
		/// </summary>
		private class ProcessingThread
		{
			private Hashtable _Events;
			private object SyncObject;
			private WeakReference Owner;
			private WaitHandle[] Waits;
			/// <summary>
			/// The handle must be created on the thread that constructs the timer, normally the
			/// interface thread, because Invoke runs ticks on that thread.
			/// </summary>
			private OpenControl SyncControl = new OpenControl();

			public ProcessingThread(ThreadedTimer owner)
			{
				_Events = owner._Events;
				Waits = new WaitHandle[] { owner.EventsChanged, owner.ShutdownThread };
				SyncObject = owner.SyncObject;

				// Need to explicitly create handle for SyncControl, so we can assure it
				// will be not null by the time we call Invoke.
				SyncControl.CreateHandle();

				// Needs to have a weak reference to owner, so we will be correctly
				// finalized if the user does not explicitly dispose the timer.
				Owner = new WeakReference(owner);
			}

			public bool ContainsEvent(object key)
			{
				lock (SyncObject) {
					return _Events.ContainsKey(key);
				}
			}

			public void InvokedFireEvent(EventInfo info)
			{
				// Should we continue to fire this event?
				bool contains;
				lock (SyncObject) {
					// Rechecks under the lock so a timer stopped while the tick was queued for
					// Invoke does not fire.
					contains = ContainsEvent(info.Key);
				}

				if (contains)
				{
					ThreadedTimer owner = (ThreadedTimer) Owner.Target;
					// The owner may already have been collected; its ticks are then dropped.
					if (owner != null)
					{
						info.TickEventHandler(owner, new ThreadedTimerTickEventArgs(info));
					}
				}
			}

			public void FireEvent(EventInfo info)
			{
				// Update now, since we don't renew the event in the invoke method.
				info.Update();

				try
				{
					// If the control is not already disposed
					if (SyncControl.IsHandleCreated)
					{
						// Invoke blocks this thread until the handler returns on the interface
						// thread.
						SyncControl.Invoke(new FireEventHandler(InvokedFireEvent), new object[] {info});
					}
				}
				catch (Exception ex)
				{
					// Allow the application to keep going.
					System.Diagnostics.Debug.WriteLine("Exception when calling Invoke during FireEvent.\r\n" + ex.ToString());
				}
			}

			public void ProcessEvents()
			{
				while (true)
				{
					EventInfo ei;
					lock (SyncObject)
					{
						ei = GetNextEventToFire();
					}

					int wait;
					if (ei == null) {
						// With no timers, waits about 2.8 hours unless EventsChanged or
						// ShutdownThread wakes it.
						wait = 10000000;
					} else {
						wait = (int) Math.Max((ei.NextFireTime - DateTime.Now).TotalMilliseconds, 0);
					}
					// Index 0 means the timer set changed, so the next due event is recomputed; 1
					// means shutdown.
					int i = WaitHandle.WaitAny(Waits, wait, false);

					lock (SyncObject)
					{
						if (i == 1) {
							// Quit event sent.
							break;
						}
						// Fires only if the wait timed out and the same event is still the
						// earliest, so a cancelled or replaced timer is skipped.
						if (ei != null && i == WaitHandle.WaitTimeout && ei == GetNextEventToFire()) {
							// In order to make the process work, we don't care whether
							// the events list has changed -- we still want to fire
							// the event currently in the queue.
							System.Threading.Monitor.Exit(SyncObject);
							FireEvent(ei);
							System.Threading.Monitor.Enter(SyncObject);
						}
					}
				}
			}

			private EventInfo GetNextEventToFire()
			{
				DateTime minTime = DateTime.MaxValue;
				EventInfo ret = null;
				foreach (EventInfo ei in _Events.Values)
				{
					// Ties keep the first event found in hashtable order.
					if (ei.NextFireTime < minTime)
					{
						minTime = ei.NextFireTime;
						ret = ei;
					}
				}
				return ret;
			}
		}
		#endregion

		#region Constructing

		public ThreadedTimer()
		{
			// Create the event processing thread.
			ProcessingThread p = new ProcessingThread(this);
			EventThread = new Thread(new ThreadStart(p.ProcessEvents));
			// A background thread so that it never keeps the process alive if the timer is not
			// disposed.
			EventThread.IsBackground = true;
			EventThread.Name = "Threaded timer";
			EventThread.Start();
		}

		protected override void Dispose(bool disposing)
		{
			// Stop the event processing thread.
			StopRunning();

			base.Dispose (disposing);
		}
		#endregion

		#region Public Interface

		#region StartTimer
		/// <summary>
		/// Starts the timer immediately, with the specified tick interval.
		/// </summary>
		/// <param name="tickHandler"></param>
		/// <param name="interval"></param>
		/// <returns>A unique key, used to identify the timer when it fires events or
		/// when you want to stop it.</returns>
		public object StartTimer(ThreadedTimerTickEventHandler tickHandler, TimeSpan interval)
		{
			// The handler itself serves as key, so starting twice with the same handler replaces
			// the earlier timer.
			return StartTimer(tickHandler, DateTime.Now, interval, null, tickHandler);
		}

		/// <summary>
		/// Starts the timer immediately, with the specified tick interval.
		/// </summary>
		/// <param name="tickHandler"></param>
		/// <param name="interval"></param>
		/// <param name="tag"></param>
		/// <returns>A unique key, used to identify the timer when it fires events or
		/// when you want to stop it.</returns>
		public object StartTimer(ThreadedTimerTickEventHandler tickHandler, TimeSpan interval, object tag)
		{
			return StartTimer(tickHandler, DateTime.Now, interval, tag, tickHandler);
		}

		/// <summary>
		/// Starts the timer immediately, with the specified tick interval.
		/// </summary>
		/// <param name="tickHandler"></param>
		/// <param name="interval"></param>
		/// <param name="tag"></param>
		/// <returns>A unique key, used to identify the timer when it fires events or
		/// when you want to stop it.</returns>
		public object StartTimer(ThreadedTimerTickEventHandler tickHandler, TimeSpan interval, object tag, object key)
		{
			return StartTimer(tickHandler, DateTime.Now, interval, tag, key);
		}

		/// <summary>
		/// Starts the timer, with the first tick at the specified time,
		/// and then each successive tick at the specified interval.
		/// </summary>
		/// <param name="tickHandler"></param>
		/// <param name="startTime"></param>
		/// <param name="interval"></param>
		/// <returns>A unique key, used to identify the timer when it fires events or
		/// when you want to stop it.</returns>
		public object StartTimer(ThreadedTimerTickEventHandler tickHandler, DateTime startTime, TimeSpan interval)
		{
			return StartTimer(tickHandler, startTime, interval, null, tickHandler);
		}

		/// <summary>
		/// Starts the timer, with the first tick at the specified time,
		/// and then each successive tick at the specified interval.
		/// </summary>
		/// <param name="tickHandler"></param>
		/// <param name="startTime"></param>
		/// <param name="interval"></param>
		/// <param name="tag"></param>
		/// <returns>A unique key, used to identify the timer when it fires events or
		/// when you want to stop it.</returns>
		public object StartTimer(ThreadedTimerTickEventHandler tickHandler, DateTime startTime, TimeSpan interval, object tag)
		{
			return StartTimer(tickHandler, startTime, interval, tag, tickHandler);
		}

		/// <summary>
		/// Starts the timer, with the first tick at the specified time,
		/// and then each successive tick at the specified interval.
		/// </summary>
		/// <param name="tickHandler"></param>
		/// <param name="startTime"></param>
		/// <param name="interval"></param>
		/// <param name="tag"></param>
		/// <returns>A unique key, used to identify the timer when it fires events or
		/// when you want to stop it.</returns>
		public object StartTimer(ThreadedTimerTickEventHandler tickHandler, DateTime startTime, TimeSpan interval, object tag, object key)
		{
			AddEvent(new EventInfo(tickHandler, startTime, interval, tag, key));
			return key;
		}
		#endregion

		#region IsTimerRunning, StopTimer, StopAll

		/// <summary>
		/// Returns a value indicating whether the specified timer is currently running or not.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public bool IsTimerRunning(object key)
		{
			return ContainsEvent(key);
		}

		/// <summary>
		/// Stops the specified timer from firing any further events.
		/// </summary>
		/// <param name="key"></param>
		public void StopTimer(object key)
		{
			CancelEvent(key);
		}

		/// <summary>
		/// Stops all timers from firing any further events.
		/// </summary>
		public void StopAll()
		{
			lock (SyncObject) {
				_Events.Clear();
			}
		}
		#endregion

		#endregion

		#region Private Members

		private void AddEvent(EventInfo info)
		{
			lock (SyncObject)
			{
				// Assigning by key replaces any timer already registered under that key instead of
				// throwing.
				_Events[info.Key] = info;
				DoEventsChanged();
			}
		}

		private bool ContainsEvent(object key)
		{
			lock (SyncObject)
			{
				return _Events.ContainsKey(key);
			}
		}

		private void CancelEvent(object key)
		{
			lock (SyncObject)
			{
				if (_Events.ContainsKey(key))
				{
					_Events.Remove(key);
					DoEventsChanged();
				}
			}
		}

		private void StopRunning()
		{
			// During process shutdown the thread is simply abandoned with the process.
			if (!Environment.HasShutdownStarted)
			{
				lock (SyncObject)
				{
					_Events.Clear();
					ShutdownThread.Set();
				}
			}
		}

		private Hashtable _Events = new Hashtable();
		private Thread EventThread;
		/// <summary>
		/// Auto-reset so that a single wake-up consumes one change signal; shutdown is manual-reset
		/// so that it stays set.
		/// </summary>
		private AutoResetEvent EventsChanged = new AutoResetEvent(false);
		private ManualResetEvent ShutdownThread = new ManualResetEvent(false);
		private object SyncObject { get { return _Events; } }

		internal delegate void FireEventHandler(EventInfo info);

		private void DoEventsChanged()
		{
			EventsChanged.Set();
		}
		#endregion
	}

	#region ThreadedTimerTickEventArgs
	public class ThreadedTimerTickEventArgs : EventArgs
	{
		public object Tag { get { return _Tag; } }
		private object _Tag;

		public object Key { get { return _Key; } }
		private object _Key;

		/// <summary>
		/// Constructs a new ThreadedTimerTickEventArgs instance with the specified values.
		/// </summary>
		/// <param name="tag"></param>
		/// <param name="key"></param>
		public ThreadedTimerTickEventArgs(object tag, object key)
		{
			_Tag = tag;
			_Key = key;
		}

		internal ThreadedTimerTickEventArgs(EventInfo info)
		{
			_Tag = info.Tag;
			_Key = info.Key;
		}

		internal ThreadedTimerTickEventArgs(ThreadedTimerTickEventArgs e)
		{
			_Tag = e._Tag;
			_Key = e._Key;
		}
	}
	#endregion

	#region EventInfo

	internal class EventInfo
	{
		public DateTime StartTime { get { return _StartTime; } }
		private DateTime _StartTime;

		public DateTime LastFired { get { return _LastFired; } }
		private DateTime _LastFired;

		public TimeSpan Interval { get { return _Interval; } }
		private TimeSpan _Interval;

		public ThreadedTimerTickEventHandler TickEventHandler { get { return _TickEventHandler; } }
		private ThreadedTimerTickEventHandler _TickEventHandler;

		public object Tag { get { return _Tag; } }
		private object _Tag;

		public object Key { get { return _Key; } }
		private object _Key;

		/// <summary>
		/// Updates LastFired, and then returns a value indicating whether
		/// to continue processing or not.  Because of the way events work,
		/// we need to always return true here, or else events would forget
		/// that they are supposed to fire.
		/// </summary>
		/// <returns></returns>
		public bool Update()
		{
			this._LastFired = DateTime.Now;
			return true;
		}

		public DateTime NextFireTime
		{
			// The first tick comes at startTime + Interval, not at startTime; e.g. started now
			// with 100 ms, first tick after 100 ms.
			get { return LastFired + Interval; }
		}

		public EventInfo(ThreadedTimerTickEventHandler tickHandler,
			DateTime startTime, TimeSpan interval, object tag, object key)
		{
			this._TickEventHandler = tickHandler;
			this._Key = key;
			this._StartTime = startTime;
			this._Interval = interval;
			this._LastFired = startTime;
			this._Tag = tag;
		}
	}
	#endregion
}
