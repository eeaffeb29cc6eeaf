/*
 * Serves as the client-side callback object that the comm server invokes across .NET Remoting.
 * Each public notification method forwards its arguments to a protected virtual On… handler. The
 * default handlers write a trace line and, when a logger was supplied, a log entry, and subclasses
 * override them to react instead. The sink identifies itself by a GUID created per instance,
 * reports the local machine name as its host, and carries a spy flag fixed at construction.
 * Returning null from InitializeLifetimeService keeps the remote reference from expiring under a
 * lease.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;

namespace Apex.Remoting
{
    #region Client Sink
	 
    [ComVisible(true)]
    public class CommClientSink : MarshalByRefObject, ICommAttendee
    {
        private ISimpleLogger _log;
        private bool _isSpy;
        /// <summary>
        /// Each sink object gets its own GUID, so two sinks in one process register as two separate
        /// attendees.
        /// </summary>
        private readonly string _sinkID = Guid.NewGuid().ToString();

        public CommClientSink(bool isspy) : this(isspy, null)
        {
        }
		  
        /// <summary>
        /// log may be null; all logging goes through SafeLog, which then does nothing.
        /// </summary>
        public CommClientSink(bool isspy, ISimpleLogger log)
        {
            _isSpy = isspy;
            _log = log;
        }

        ~CommClientSink()
        {
            Trace.WriteLine("~CommClientSink()");
        }

        /// <summary>
        /// A null lease gives the marshalled object an unlimited lifetime, so server callbacks keep
        /// reaching it however long the client stays idle.
        /// </summary>
        [ComVisible(true)]
        public override object InitializeLifetimeService()
        {
            return null;
        }
        
        [ComVisible(true)]
        public string AttendeeID => _sinkID;

        /// <summary>
        /// Read on each call inside this process, so it reports the client's machine, not the
        /// server's.
        /// </summary>
        [ComVisible(true)]
        public string HostName => Environment.MachineName;

        [ComVisible(true)]
        public bool IsSpy => _isSpy;

        [ComVisible(true)]
        public void MemberJoined(string member, string machine)
        {
            OnJoined(member, machine);
        }
		  
        [ComVisible(true)]
        public void MemberExited(string member, string machine)
        {
            OnExited(member, machine);
        }

        [ComVisible(true)]
        public void MessageReceived(string member, ICommDevice dev, string msg, int n, string s1, string s2)
        {
            OnMessageReceived(member, dev, msg, n, s1, s2);
        }

        [ComVisible(true)]
        public void MessageSent(string member, ICommDevice dev, string msg)
        {
            OnMessageSent(member, dev, msg);
        }

        [ComVisible(true)]
        public void ControlGained(string member, string machine, ICommDevice dev)
        {
            OnControlGained(member, machine, dev);
        }

        [ComVisible(true)]
        public void ControlLost(string member, string machine, ICommDevice dev)
        {
            OnControlLost(member, machine, dev);
        }

        [ComVisible(true)]
        public void DeviceListChanged(ICommDevice dev, DeviceListChangeReason reason)
        {
            OnDeviceListChanged(dev, reason);
        }

        [ComVisible(true)]
        public void FWUpdateProgress(string member, ICommDevice dev, string status, int pecentDone, RemotingException error)
        {
            OnFWUpdateProgress(member, dev, status, pecentDone, error);
        }

        #region -> event handlers
        protected virtual void OnFWUpdateProgress(string member, ICommDevice dev, string status, int pecentDone, RemotingException error)
        {
            Trace.WriteLine($"CommClientSink:OnFWUpdateProgress() {status} {pecentDone}%");
            SafeLog($"FWUpdateProgress for {dev}: status {status} {pecentDone}% done");
        }

        protected virtual void OnJoined(string member, string machine)
        {
            Trace.WriteLine($"CommClientSink:OnJoined() {member} has joined");
            // Timestamp format is day.month hour:minute:second.milliseconds, followed by machine
            // and member in brackets.
            SafeLog($"[{DateTime.Now.ToString("dd.MM HH:mm:ss.fff")}] Join [{machine}:{member}]");
        }

        protected virtual void OnExited(string member, string machine)
        {
            Trace.WriteLine($"CommClientSink:OnExited() {member} has exited");
            SafeLog($"[{DateTime.Now.ToString("dd.MM HH:mm:ss.fff")}] Exit [{machine}:{member}]");
        }

        /// <summary>
        /// Logs only the message text; n, s1 and s2 are ignored and no trace line is written.
        /// </summary>
        protected virtual void OnMessageReceived(string member, ICommDevice dev, string msg, int n, string s1, string s2)
        {
            SafeLog($"R<>{msg}");
        }

        protected virtual void OnMessageSent(string member, ICommDevice dev, string cmd)
        {
            Trace.WriteLine($"CommClientSink:OnMessageSent() {cmd} ");
            SafeLog($"S<{member}>{cmd}");
        }

        protected virtual void OnControlGained(string member, string machine, ICommDevice dev)
        {
            Trace.WriteLine($"CommClientSink:OnControlGained() {member} ");
            SafeLog($"[{DateTime.Now.ToString("dd.MM HH:mm:ss.fff")}] ControlGained<{dev}> [{machine}:{member}]");
        }

        protected virtual void OnControlLost(string member, string machine, ICommDevice dev)
        {
            Trace.WriteLine($"CommClientSink:OnControlLost() {member} ");
            SafeLog(
                $"[{DateTime.Now.ToString("dd.MM HH:mm:ss.fff")}] ControlLost<{dev}> [{machine}:{member}]");
        }

        protected virtual void OnDeviceListChanged(ICommDevice dev, DeviceListChangeReason reason)
        {
            // Starts as the enum name and, for StateChanged, gains the device state, e.g.
            // "StateChanged: Online".
            var descr = reason.ToString();
            // Reading dev.State can go across remoting or hit a null device; any exception is
            // reported to trace and log instead of escaping into the server's callback.
            try
            {
                if (reason == DeviceListChangeReason.StateChanged)
                    descr += ": " + dev.State;
                var txt = $"[{DateTime.Now.ToString("dd.MM HH:mm:ss.fff")}] <{dev}> {descr}";
                Trace.WriteLine(txt);
                SafeLog(txt);
            }
            catch (Exception exc)
            {
                Trace.WriteLine("OnDeviceListChanged(): " + exc.Message);
                SafeLog("OnDeviceListChanged(): " + exc.Message);
            }
        }
        #endregion

        /// <summary>
        /// No-op when the sink was built without a logger.
        /// </summary>
        private void SafeLog(string entry)
        {
            _log?.LogEntry(entry);
        }
    }
	 
    #endregion
}
