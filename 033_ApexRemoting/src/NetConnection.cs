/*
 * Wraps one remote instrument session in actor requests: PrepareCmdState checks the instrument's
 * state and asks to take control, ConcludeCmdState gives control back, and GetInstrumentState and
 * CheckForListener query it. Each request runs on a pool task that the caller blocks on, so every
 * public call returns only after its reply or failure. A one-shot 70-second timer is started in
 * the constructor and restarted by ResetConnBrokenTimer; if it runs out, it raises
 * ConnBrokenEventHandler. ToReceive counts the responses still expected for the current command
 * and drives Active. The usual order is Open, PrepareCmdState, commands, then Close, which
 * releases control and disposes.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Akka.Actor;
using Castle.Core.Internal;
using Gimli.JsonObjects;
using DalsaDex.Common.Akka.Interfaces;
using Apex.Remoting.Actors;
using Apex.Remoting.Messages;
using Gimli.Shared.Actors;
using Gimli.Shared.Actors.Messages;
using Gimli.Shared.Actors.Messages.Instrument;
using Gimli.Shared.Actors.Messages.Outbound;
using GALRARIX.CommonComponents.Logging;
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Errors;

namespace Apex.Remoting
{
    /// <summary>
    /// The connection needed in the NetDialog.
    /// </summary>
    internal class NetConnection : IDisposable, IUpdateSupport, IConnectionBase
    {
        /// <summary>
        /// Instrument identity sent as MessageTarget and Identity in the requests; NetDialog passes
        /// the device's IP address here.
        /// </summary>
        private readonly string      mSn;
        /// <summary>
        /// Sent as EventlistenerId with the receiver registration and with the control requests.
        /// </summary>
        private readonly string      mAttendeeId;
        private readonly IActorService mActorService;
        /// <summary>
        /// Registered with the routing actor in PrepareCmdState before control is requested; set to
        /// null on dispose.
        /// </summary>
        private          IInstrumentEventReceiver mReceiver;
        private readonly System.Timers.Timer mConnBrokenTimer;
        /// <summary>
        /// True once control was granted; lets PrepareCmdState return at once and tells Dispose
        /// whether control must still be released.
        /// </summary>
        private          bool mIsCmdStateReady;
        /// <summary>
        /// Responses still expected for the current command; read and written through ToReceive,
        /// and decremented atomically by DecrementToReceive.
        /// </summary>
        private          int  mToReceive;

        /// <summary>
        /// Raised once from the timer's thread when no heartbeat restarted the timer within the
        /// interval.
        /// </summary>
        public event EventHandler<ConnBrokenEventArgs> ConnBrokenEventHandler;

        public NetConnection(string sn, string attendeeId, IActorService actorService, IInstrumentEventReceiver receiver)
        {
            mSn = sn;
            mAttendeeId = attendeeId;
            mActorService = actorService;
            this.mReceiver = receiver;
            mConnBrokenTimer = new System.Timers.Timer();
            mConnBrokenTimer.Elapsed += OnConnBrokenTimeoutEvent;
            // Starting the timer here means the countdown runs from construction, not from Open.
            ProvideConnBrokenTimer();
        }

        /// <summary>
        /// Finalizer path: passing false makes Dispose skip Close, so no release request is sent
        /// from here.
        /// </summary>
        ~NetConnection()
        {
            Trace.WriteLine("~NetConnection()");
            Dispose(false);
        }

        /// <summary>
        /// Only the flag is cleared, so the next PrepareCmdState checks the state and asks for
        /// control again.
        /// </summary>
        public void Open()
        {
            // make sure we always start clean
            mIsCmdStateReady = false;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification ="As expected.")]
        private void ProvideConnBrokenTimer()
        {
            try
            {
                // 70000 ms is 70 seconds; AutoReset false makes the timer fire once, so a missed
                // heartbeat raises the broken event a single time.
                mConnBrokenTimer.Interval = 70000;
                mConnBrokenTimer.AutoReset = false;
                mConnBrokenTimer.Enabled = true;
                string logMsg = $"ProvideConnBrokenTimer(): Timer provided. mConnBrokenTimer.GetHashCode(): {mConnBrokenTimer.GetHashCode()}";
                LoggerFactory.Logger.Info(logMsg);
            }
            catch (Exception ex)
            {
                string logMsg = $"ProvideConnBrokenTimer(): Setting timer failed. {ex}";
                LoggerFactory.Logger.Error(logMsg);
            }
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Decision for this warning change in the future")]
        public void ResetConnBrokenTimer()
        {
            try
            {
                Trace.WriteLine($"ResetConnBrokenTimer(): mConnBrokenTimer.Enabled: {mConnBrokenTimer.Enabled} mConnBrokenTimer.GetHashCode(): {mConnBrokenTimer.GetHashCode()}");
                // Stop then Start restarts the full interval; for example, a heartbeat at second
                // 60 moves the deadline to second 130.
                mConnBrokenTimer.Stop();
                mConnBrokenTimer.Start();
                string logMsg = "ResetConnBrokenTimer(): Timer reset.";
                LoggerFactory.Logger.Debug(logMsg);
            }
            catch (Exception ex)
            {
                string logMsg = $"ResetConnBrokenTimer(): Resetting timer failed. {ex}";
                LoggerFactory.Logger.Error(logMsg);
            }
        }

        private void OnConnBrokenTimeoutEvent(object source, System.Timers.ElapsedEventArgs e)
        {
            LoggerFactory.Logger.Info($"OnConnBrokenTimoutEvent(): Stopping&disposing Timer. - Connection Broken. mConnBrokenTimer.GetHashCode(): {mConnBrokenTimer.GetHashCode()}");
            // The timer is disposed here and is not recreated; any later reset attempt throws and
            // ends up in ResetConnBrokenTimer's catch, which only logs it.
            mConnBrokenTimer.Stop();
            mConnBrokenTimer.Dispose();
            // The sender passed on is the timer, not this connection.
            ConnBrokenEventHandler?.Invoke(
                source,
                new ConnBrokenEventArgs("- Connection Broken"));
        }

        public bool PrepareCmdState()
        {
            // Returns at once when control is already held. Otherwise it needs a state reply with
            // no outbound owner and an Idle state before it asks for control; any failed check
            // returns false.
            if (mIsCmdStateReady)
                return true;

            // check reader state
            // If the instrument is controlled by someone else,
            // or is not idle, return false.
            InstrumentState instrumentState = GetInstrumentState();
            if (instrumentState == null)
            {
                LoggerFactory.Logger.Debug("No response to get state.");
                return false;
            }

            if (!string.IsNullOrEmpty(instrumentState.OutboundId))
            {
                LoggerFactory.Logger.Debug("Reader controlled by someone else.");
                return false;
            }

            if (instrumentState.State != DeviceState.Idle)
            {
                LoggerFactory.Logger.Debug("Reader is not idle.");
                return false;
            }

            GimliResponse response = null;

            var task = System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    // The receiver is registered with a fire-and-forget Tell before the control
                    // request is sent.
                    mActorService.Get<RemoteInstrumentServiceRoutingActor>().Tell(new ReceiverMessage()
                    {
                        Receiver = mReceiver,
                        EventlistenerId = mAttendeeId
                    });

                    // Active true asks to take control of the instrument named by mSn; the Ask
                    // result is awaited inside the task.
                    var res = mActorService.Get<RemoteInstrumentServiceRoutingActor>().Ask<GimliResponse>(new OutboundTakesControlMessage() {Active = true, Identity = mSn, EventlistenerId = mAttendeeId}.CreateRequestMessage());
                    res.Wait();
                    response = res.Result;
                }
                catch (Exception)
                {
                    LoggerFactory.Logger.Error("Exception while taking control of the reader.");
                }
            });

            // Blocks the caller until the task ends; an exception inside the task leaves response
            // null.
            task.Wait();
            // Only an Ok status counts as connected; a null response gives false.
            mIsCmdStateReady = response?.ResponseStatus == ResultStatusEnum.Ok;
            if (mIsCmdStateReady == false)
                LoggerFactory.Logger.Debug($"Reader could not be connected ({response?.Error?.Details ?? response?.Error?.Message}).");
            else
            {
                LoggerFactory.Logger.Debug("Reader is connected.");
            }

            return mIsCmdStateReady;
        }
        
        public InstrumentState GetInstrumentState()
        {
            // Returns null when the Ask throws, yields no reply, or yields a reply that is not a
            // GetInstrumentStatusResponseMessage, because the failed cast leaves response null.
            // Callers treat null as no response.
            bool succeeded = false;
            GetInstrumentStatusResponseMessage response = null;
            var task = System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    var res =
                        mActorService.Get<RemoteInstrumentServiceRoutingActor>().Ask<GimliResponse>(
                            new GetStatusWithTimeoutMessage()
                            {
                                MessageTarget = mSn
                            }.CreateRequestMessage());
                    res.Wait();
                    response = res.Result as GetInstrumentStatusResponseMessage;
                    succeeded = res.Result != null;
                }
                catch (Exception)
                {
                    LoggerFactory.Logger.Error("Exception while geting instrument state.");
                }
            });

            task.Wait();
            if (succeeded)
            {
                return response?.InstrumentState;
            }
            return null;
        }

        public void ConcludeCmdState(bool doUnlock)
        {
            // return control
            if (doUnlock)
            {
                // With doUnlock, sends Active false to hand control back and waits for the reply.
                // The ready flag is cleared either way, so the next PrepareCmdState asks for
                // control again.
                System.Threading.Tasks.Task.Run(() =>
                {
                    try
                    {
                        var res = mActorService.Get<RemoteInstrumentServiceRoutingActor>().Ask<GimliResponse>(new OutboundTakesControlMessage() {Active = false, Identity = mSn, EventlistenerId = mAttendeeId}.CreateRequestMessage());
                        res.Wait();
                    }
                    catch (Exception)
                    {
                        LoggerFactory.Logger.Error("Exception while returning control of the reader.");
                    }
                }).Wait();
            }

            mIsCmdStateReady = false;
        }

        #region member access
        /// <summary>
        /// Static, so one lock object is shared by all NetConnection instances.
        /// </summary>
        private static readonly object SyncToReceive = new object();

        public int ToReceive
        {
            get { lock (SyncToReceive) { return mToReceive; } }
            set { lock (SyncToReceive) { mToReceive = value; } }
        }

        /// <summary>
        /// Example: SendCmd sets 2, two messages decrement it to 0, and Active turns false.
        /// </summary>
        public bool Active => 0 < ToReceive;

        public void Dispose()
        {
            // Suppresses finalization first, so Dispose(false) does not also run after an explicit
            // Dispose.
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        protected void Dispose(bool disposing)
        {
            // Locks on this instance, so concurrent dispose calls run one at a time.
            lock (this)
            {
                Trace.WriteLine("NetConnection::Dispose()");
                // Close runs ConcludeCmdState, which clears mIsCmdStateReady, and then calls
                // Dispose again. The nested call therefore skips Close and only repeats the
                // cleanup.
                if (disposing && mIsCmdStateReady)
                    Close(true);

                mReceiver = null;
                mConnBrokenTimer.Dispose();
            }
        }
        #endregion

        #region obselete interface methodes
        public void AbortUploading()
        {
            // Not used anywhere
            throw new NotImplementedException();
        }

        public event UpdateProgressHandler UpdateInProgress;

        public void OnUpdateInProgress(string status,
            int percentDone,
            Exception err)
        {
            // Not used anywhere
            throw new NotImplementedException();
        }

        public int FormatAndSend(string msg)
        {
            // Not used anywhere.
            throw new NotImplementedException();
        }

        public String GetMessage(int msTimeOut) 
        {
            // Not used anywhere.
            throw new NotImplementedException();
        }

        public String GetMessage(int msTimeOut, char endChar)
        {
            // Not used anywhere.
            throw new NotImplementedException();
        }

        public void GetAck(int msTimeOut)
        {
            // Not used anywhere.
            throw new NotImplementedException();
        }

        public string FormatMessage(string msg)
        {
            // Not used anywhere.
            throw new NotImplementedException();
        }
        #endregion

        #region Event Handling
        public event MessageReceivedHandler MessageReceived;
        #endregion

        /// <summary>
        /// Failures of ConcludeCmdState are rethrown as a plain Exception that carries the outer
        /// and inner messages; in that case Dispose is not reached.
        /// </summary>
        public void Close(bool doUnlock)
        {
            try
            {
                ConcludeCmdState(doUnlock);
            }
            catch (Exception ex)
            {
                throw new Exception($"Close(): ConcludeCmdState() failed. {ex.Message} - {ex.InnerException?.Message}");
            }

            Dispose();
        }

        public string CheckForListener(string sn)
        {
            // Asks the routing actor for the device identity of sn, allowing two resolve retries.
            // It returns the Identity of a GetDeviceIdResponseMessage on an Ok status and an empty
            // string otherwise, including a null reply, whose status read throws inside the task
            // and is caught.
            bool success = false;
            GimliResponse response = null;
            var task = System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    var res=
                        mActorService.Get<RemoteInstrumentServiceRoutingActor>()
                            .Ask<GimliResponse>(new GetDevIdWithTimeoutMessage() {MessageTarget = sn, ResolveRetries = 2}.CreateRequestMessage());
                    res.Wait();
                    response = res.Result;
                    success = response.ResponseStatus == ResultStatusEnum.Ok;
                }
                catch (Exception)
                {
                    LoggerFactory.Logger.Error("Exception while getting DevId.");
                }
            });
            task.Wait();
            if (success)
            {
                var getDeviceIdResponseMessage = response as GetDeviceIdResponseMessage;
                return getDeviceIdResponseMessage != null ? getDeviceIdResponseMessage.Identity : string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Has no body, so calling it leaves the connection unchanged.
        /// </summary>
        public void Stop()
        {
        }

        public void DecrementToReceive()
        {
            // NetDialog calls this once for each message that does not start with a dash.
            Interlocked.Decrement(ref mToReceive);
        }
    }
}
