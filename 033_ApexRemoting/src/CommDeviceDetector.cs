/*
 * Runs background discovery of instruments on the machine's communication ports and keeps a shared
 * device list in step with what answers. A one-shot timer wakes a dedicated polling thread, which
 * runs a refresh round and then rearms the timer. Callers can also force a round, which runs on
 * their own thread. Each round lists the ports, adds raw port entries, and probes each due port.
 * It then confirms, switches or installs a device, or takes it offline. It ends by taking devices
 * on vanished ports offline and, in single-port mode, excluding the other ports. Every state
 * change is reported through DeviceListChanged.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Timers;
using Nordanix.ResourceReader;
using DalsaDex.Common.Akka.Interfaces;

namespace Apex.Remoting
{
    using System;
    using DalsaDex.Common;

    using GALRARIX.CommonComponents.Logging;

    /// <summary>
    /// Timer-driven rounds only happen between StartPolling and StopPolling, and the same instance
    /// can be started again after stopping.
    /// </summary>
    public class CommDeviceDetector : ICommDeviceDetector
    {
        /// <summary>
        /// Devices the polling round must not probe while they are assigned to a port. Every read
        /// and write goes through mIgnoredDevicesLock, because the polling thread reads the list
        /// while callers may change it.
        /// </summary>
        private readonly IList<ICommDevice> mIgnoredDevices = new System.Collections.Generic.List<ICommDevice>();

        private readonly InstrumentCreator mInstrumentCreator;

        /// <summary>
        /// Auto-reset wake-up for the polling thread. The timer sets it when the interval passes,
        /// and StopPolling sets it so the thread reaches its mShouldStop check.
        /// </summary>
        private readonly AutoResetEvent mPollRoundTripEvent = new AutoResetEvent(false);

        /// <summary>
        /// Manual-reset marker that stays set for the whole of a refresh round. WaitOne with a
        /// short timeout serves as a quick test of whether a round is running, not as a wait for it
        /// to finish.
        /// </summary>
        private readonly EventWaitHandle mPollRoundTripActive = new EventWaitHandle(false, EventResetMode.ManualReset);

        private readonly ICommDeviceList mDevices;

        private readonly Func<IActorService> mActorService;

        private readonly Func<string, IInstrumentEventReceiver> mEventReceiver;

        private readonly System.Timers.Timer mTimer;

        /// <summary>
        /// Starts one hour in the past so the first ForcePollRoundtrip passes the age check: with
        /// the default 5-second interval, 3600 &gt; 5.
        /// </summary>
        private DateTime mLastRefreshTime = DateTime.Now.Subtract(new TimeSpan(1, 0, 0));

        private readonly object mIgnoredDevicesLock = new object();

        /// <summary>
        /// Null whenever polling is stopped; IsPolling and the guards in StartPolling and
        /// StopPolling rely on this.
        /// </summary>
        private Thread mPollingThread;

        /// <summary>
        /// Set by StartPolling; turns on the exclusion of all but one port in
        /// RemoveDisconnectedUsbPorts and AutoDisablePorts.
        /// </summary>
        private bool mUseOnlyOnePort;

        /// <summary>
        /// Becomes true once AutoDisablePorts has kept a port; nothing here sets it back, so the
        /// exclusion completes at most once per instance.
        /// </summary>
        private bool mOtherPortsDisabled;

        /// <summary>
        /// Read by the polling thread after each wake-up to decide whether to exit.
        /// </summary>
        private bool mShouldStop;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommDeviceDetector" /> class.
        /// </summary>
        /// <param name="deviceList">The device list.</param>
        /// <param name="actorService">The actorService.</param>
        private CommDeviceDetector(ICommDeviceList deviceList, Func<IActorService> actorService, Func<string, IInstrumentEventReceiver> eventReceiver)
        {
            // Defaults. The timer below is built from the 5-second value, and later changes to
            // PollingIntervalInSeconds reach it only when TimerElapsed reloads the interval.
            this.PollingIntervalInSeconds = 5;
            this.PollNonAstm = false;
            this.PollPriority = ThreadPriority.Normal;
            this.mDevices = deviceList;
            this.mActorService = actorService;
            this.mEventReceiver = eventReceiver;
            this.mInstrumentCreator = new InstrumentCreator(DirectoryLookup.GetSkinsDir);
            this.mTimer = new System.Timers.Timer(this.PollingIntervalInSeconds * 1000);
            // One-shot timer: the polling thread restarts it after each round, so the next
            // interval counts from the end of a round rather than its start.
            this.mTimer.AutoReset = false;
            this.mTimer.Elapsed += this.TimerElapsed;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is polling.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is polling; otherwise, <c>false</c>.
        /// </value>
        public bool IsPolling => this.mPollingThread != null;

        /// <summary>
        /// Gets or sets the polling interval in seconds.
        /// </summary>
        /// <value>
        /// The polling interval in seconds.
        /// </value>
        public int PollingIntervalInSeconds { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [poll non astm].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [poll non astm]; otherwise, <c>false</c>.
        /// </value>
        public bool PollNonAstm { get; set; }

        /// <summary>
        /// Gets or sets the poll priority.
        /// </summary>
        /// <value>
        /// The poll priority.
        /// </value>
        public ThreadPriority PollPriority { get; set; }

        /// <summary>
        /// Generates an instance of and initializes instance of CommDeviceDetector.
        /// </summary>
        /// <param name="deviceList">The device list.</param>
        public static ICommDeviceDetector Generate(ICommDeviceList deviceList, object actorService, object eventReceiver)
        {
            // The untyped arguments are cast with as, so an argument of any other type arrives as
            // a null delegate.
            return new CommDeviceDetector(deviceList, actorService as Func<IActorService>, eventReceiver as Func<string, IInstrumentEventReceiver>);
        }

        /// <summary>
        /// Starts the polling.
        /// </summary>
        /// <param name="useOnlyOnePort">if set to <c>true</c> [use only one port].</param>
        public void StartPolling(bool useOnlyOnePort)
        {
            // A second call while polling is ignored, including any different useOnlyOnePort
            // value.
            if (this.mPollingThread != null)
            {
                return;
            }

            this.mShouldStop = false;
            // Priority is copied once here; changing PollPriority later does not affect a running
            // thread.
            this.mPollingThread = new Thread(this.RefreshDeviceListThreadTrg);
            this.mPollingThread.Priority = this.PollPriority;
            this.mPollingThread.Start();
            this.mUseOnlyOnePort = useOnlyOnePort;
            // The wake-up event starts unset, so the first timer-driven round runs one interval
            // after start, not immediately.
            this.mTimer.Start();
        }

        /// <summary>
        /// Stops the polling.
        /// </summary>
        public void StopPolling()
        {
            if (this.mPollingThread == null)
            {
                return;
            }

            // Order matters. The timer is stopped first so it cannot signal again. Then the stop
            // flag is raised, and the event wakes a thread blocked in WaitOne so it reaches the
            // flag check.
            this.mTimer.Stop();
            this.mShouldStop = true;
            this.mPollRoundTripEvent.Set();

            Trace.WriteLine("Join pollingThread and wait for finishing");
            // Waits up to 10 seconds for a round in progress to finish before forcing the thread
            // down, then allows one more second.
            if (this.mPollingThread.Join(10000) == false)
            {
                Trace.WriteLine("Abort pollingThread");
                this.mPollingThread.Abort();
                this.mPollingThread.Join(1000);
            }

            // The event is reset here, so a wake-up left from this run does not trigger a round
            // when the same instance is started again.
            this.mPollRoundTripEvent.Reset();
            this.mPollingThread = null;
        }

        /// <summary>
        /// Adds a device to ignore.
        /// </summary>
        /// <param name="commDevice">The comm device.</param>
        public void AddDeviceToIgnore(ICommDevice commDevice)
        {
            lock (this.mIgnoredDevicesLock)
            {
                // Duplicates are not checked; a device added twice needs two removals, since
                // List.Remove takes out one occurrence.
                this.mIgnoredDevices.Add(commDevice);
            }
        }

        /// <summary>
        /// Removes the device to ignore.
        /// </summary>
        /// <param name="commDevice">The comm device.</param>
        public void RemoveDeviceToIgnore(ICommDevice commDevice)
        {
            lock (this.mIgnoredDevicesLock)
            {
                this.mIgnoredDevices.Remove(commDevice);
            }
        }

        /// <summary>
        /// Forces the poll roundtrip.
        /// </summary>
        public void ForcePollRoundtrip()
        {
            // Uses the Connected list type, which is always subject to the interval check.
            ForcePollRoundtrip(DeviceListTypes.Connected);
        }

        /// <summary>
        /// When no round is running, refreshes if the last round is older than the polling interval
        /// or ExcludeNET is requested; otherwise the call does nothing.
        /// </summary>
        public void ForcePollRoundtrip(DeviceListTypes dl)
        {
            // Example with a 5-second interval: last round 3 s ago with dl = Connected gives no
            // refresh. The same call with ExcludeNET set does refresh, unless the 10 ms probe
            // finds a round still active.
            double secondsSinceLastRefresh = DateTime.Now.Subtract(this.mLastRefreshTime).TotalSeconds;
            // True only while a round is running on any thread; waits at most 10 ms.
            bool isRefreshActive = this.mPollRoundTripActive.WaitOne(10);

            Trace.WriteLine($"ForcePollRoundtrip() lastRefreshTime={mLastRefreshTime}  secondsSinceLastRefresh={secondsSinceLastRefresh}, refreshActive={isRefreshActive}");
            if (!isRefreshActive && (secondsSinceLastRefresh > PollingIntervalInSeconds || dl.HasFlag(DeviceListTypes.ExcludeNET)))
            {
                // Runs on the caller's thread, not the polling thread, and blocks the caller for
                // the whole round.
                RefreshDeviceList(dl);
            }
        }

        /// <summary>
        /// Occurs when [ports auto disabled].
        /// </summary>
        public event EventHandler PortsAutoDisabled;

        /// <summary>
        /// Occurs when [device list changed].
        /// </summary>
        public event EventHandler<DeviceListChangedArgs> DeviceListChanged;

        /// <summary>
        /// Timers the elapsed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Timers.ElapsedEventArgs"/> instance containing the event data.</param>
        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Reloading the interval here is what makes a changed PollingIntervalInSeconds take
            // effect from the next restart.
            this.mTimer.Stop();
            this.mTimer.Interval = this.PollingIntervalInSeconds * 1000;
            try
            {
                // Catches any exception raised by setting the event while this timer callback
                // was pending.
                this.mPollRoundTripEvent.Set();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Refreshes the device list thread targ.
        /// </summary>
        private void RefreshDeviceListThreadTrg()
        {
            // Each pass is one wake-up: wait, check for stop, run a round unless one is already
            // active, then rearm the timer.
            while (true)
            {
                this.mPollRoundTripEvent.WaitOne();
                // Checked before any work, so the StopPolling wake-up exits without a final round.
                if (this.mShouldStop)
                {
                    break;
                }

                // A 50 ms probe of the active marker. If a forced round is running on another
                // thread, this round is skipped rather than run alongside it.
                if (this.mPollRoundTripActive.WaitOne(50) == false)
                {
                    this.RefreshDeviceList(DeviceListTypes.Connected);
                }
                else
                {
                    Trace.WriteLine("RefreshDeviceList() call skipped");
                }

                // IsPolling turns false once StopPolling clears the thread reference, so the timer
                // is not rearmed after shutdown.
                if (this.IsPolling)
                {
                    this.mTimer.Start();
                }
            }
        }

        /// <summary>
        /// Refreshes the device list.
        /// </summary>
        private void RefreshDeviceList(DeviceListTypes dl)
        {
            // Set before the round and cleared in finally, so an exception inside the helper
            // cannot leave the marker set and block every later round.
            this.mPollRoundTripActive.Set();
            var startTime = DateTime.Now;

            try
            {
                RefreshDevicesHelper(dl);
            }
            catch (Exception e)
            {
                GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Debug("RefreshDeviceList() - exception caught: " + e.Message);
            }
            finally
            {
                this.mPollRoundTripActive.Reset();
            }

            // Updated even when the helper threw, so a failed round still holds off forced rounds
            // for one interval.
            this.mLastRefreshTime = DateTime.Now;
            var diffTime = this.mLastRefreshTime - startTime;
            Trace.WriteLine(string.Format("Refreshing done in {0} ms - devices found: {1}", diffTime.TotalMilliseconds, this.mDevices.Count));
        }

        private void RefreshDevicesHelper(DeviceListTypes dl)
        {
            Trace.WriteLine("Refreshing the list on thread: " + Thread.CurrentThread.ManagedThreadId);
            // dl is passed on so the port list matches the requested list type; the diagnostic
            // text goes to CommunicationDialog for tracing.
            var ports = ConnectablePort.GetPorts(false, out var diag, dl);
            CommunicationDialog.TraceDiagMsg = diag;
            foreach (var port in ports)
            {
                // NextPollingPort(port) decides whether this port is handled in this round; the
                // NextPollingPort(null) call after handling clears that selection.
                if (ConnectablePort.NextPollingPort(port))
                {
                    try
                    {
                        // Ports whose system name contains either of these two markers get no raw
                        // entry; all other ports get one before probing.
                        if (!port.SystemName.Contains("SpectraMax_iDx") &&
                            !port.SystemName.Contains("MD.SiLAService.Host"))
                        {
                            this.AddRawPort(port);
                        }

                        // An existing non-raw device on this port means that device is re-checked;
                        // otherwise the port is probed for a new one.
                        var dev = this.mDevices.GetDeviceOnPort(port);
                        
                        if (dev != null)
                        {
                            this.HandleAssignedPort(port, dev);
                        }
                        else
                        {
                            this.HandleUnassignedPort(port);
                        }

                        ConnectablePort.NextPollingPort(null);

                        // Unless RememberDeviceList is requested, the cleanup runs after each
                        // handled port, each time against this round's full port list.
                        if (!dl.HasFlag(DeviceListTypes.RememberDeviceList))
                        {
                            this.RemoveDisconnectedUsbPorts(ports);
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure on one port is traced and the loop moves on, so one bad port
                        // does not end the round.
                        Trace.WriteLine("RefreshDevice: " + e.Message);
                    }
                }
            }
        }
        private void HandleUnassignedPort(ConnectablePort p)
        {
            // Excluded ports are skipped without probing and without logging.
            if (p.Exclude)
            {
                return;
            }

            if (!p.ShouldBePolled)
            {
                // NextPolling holds ticks, hence the DateTime built from it for the trace.
                Trace.WriteLine(string.Format("Polling delayed 2: {0}, Next Event: {1}", p.Name, new DateTime(p.NextPolling).ToLongTimeString()));
                return;
            }

            string cnfg;
            try
            {
                // The delegates are invoked on every probe to fetch the current actor service and
                // a receiver for an empty name.
                cnfg = DeviceDetector.CheckForListener(p, this.PollNonAstm, this.mActorService.Invoke(), this.mEventReceiver.Invoke(""));
            }
            catch (Exception exception)
            {
                // Rewrapped with the inner message in the text; the plain Exception then reaches
                // the per-port catch in RefreshDevicesHelper and is only traced.
                throw new Exception($"{exception.Message}\n{exception.InnerException?.Message}");
            }
            
            
            if (!string.IsNullOrEmpty(cnfg))
            {
                GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Debug($"HandleUnassignedPort(): cnfg found for {p.SystemName}.");
                // The configuration answer selects a skin and also carries the serial number.
                var skin = this.mInstrumentCreator.GetSkinWithConfig(cnfg);
                var sn = InstrumentCreator.GetSNFromConfig(cnfg);
                // Without a matching skin nothing happens for this port: no device and no
                // notification.
                if (skin != null)
                {
                    this.SetDesiredBaudrate(p, skin);
                    // Looks for a non-raw device with the same type and serial; raw port entries
                    // are not considered.
                    var dev = this.mDevices.GetDevice(skin.Name, sn, false);
                    if (dev != null)
                    {
                        // The same instrument was known on another port name. It is moved to this
                        // port, and the warning records that its former entry is replaced.
                        if (dev.ConnectPort.Name != p.Name)
                        {
                            GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Debug($"WARNING WARNING WARNING: The device with name {dev.ConnectPort.Name}(sn {dev.SerialNr}) is not shown because {p.Name}(sn {sn}) overwrites it.");
                        }
                        // SetOnline receives the current port, so the device now points at where
                        // it answered.
                        dev.SetOnline(p);
                        this.OnNotifyAttendees(dev, DeviceListChangeReason.StateChanged);
                    }
                    else
                    {
                        // No matching device yet. The list either fills a placeholder of this type
                        // or creates a device, and an Added notification follows.
                        this.InstallInstrument(skin, p, sn);
                    }
                }
            }
            else
            {
                GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Debug($"HandleUnassignedPort(): cnfg has not been found for {p.SystemName}.");
            }
        }

        /// <summary>
        /// Handles the assigned port.
        /// </summary>
        /// <param name="p">The connectable port.</param>
        /// <param name="dev">The communication device.</param>
        private void HandleAssignedPort(ConnectablePort p, CommDevice dev)
        {
            // The device's SyncRoot is held for the whole check, so DeviceListChanged handlers
            // raised here run inside this lock.
            lock (dev.SyncRoot)
            {
                // A device reporting busy is skipped for this round with no state change.
                if (dev.IsBusy)
                {
                    return;
                }

                // Records this device as CommunicationDialog's current polling device before any
                // probe runs.
                CommunicationDialog.PollingDevice = dev;
                if (p.Exclude)
                {
                    // An excluded port takes its device offline instead of probing it.
                    dev.SetOffline();
                    this.OnNotifyAttendees(dev, DeviceListChangeReason.StateChanged);
                }
                else if (!p.ShouldBePolled)
                {
                    Trace.WriteLine(string.Format("Polling delayed: {0}, Next Event: {1}", p.Name, new DateTime(p.NextPolling).ToLongTimeString()));
                }
                else
                {
                    bool intercepted;
                    lock (this.mIgnoredDevicesLock)
                    {
                        // Ignored devices keep their current state; only the probe is suppressed.
                        intercepted = this.mIgnoredDevices.Contains(dev);
                    }

                    if (intercepted)
                    {
                        Trace.WriteLine(string.Format("The port {0} is assigned to an intercepted device.", p.Name));
                    }
                    else
                    {
                        this.CheckForListener(p, dev);
                    }
                }
            }
        }

        private void CheckForListener(ConnectablePort p, CommDevice dev)
        {
            
            // The probe goes to the device's stored ConnectPort, while p is the port later passed
            // to SetOnline.
            var cnfg = DeviceDetector.CheckForListener(dev.ConnectPort, PollNonAstm, mActorService.Invoke(), mEventReceiver.Invoke(""));
            // Only an exactly empty string counts as no answer; any other value, null included,
            // goes on to interpretation.
            if (cnfg == string.Empty)
            {
                dev.SetOffline();
                this.OnNotifyAttendees(dev, DeviceListChangeReason.StateChanged);
            }
            else
            {
                this.InterpretConfigurationAndInstallDevice(cnfg, dev, p);
            }
        }

        private void InterpretConfigurationAndInstallDevice(string cnfg, CommDevice dev, ConnectablePort p)
        {
            var skin = this.mInstrumentCreator.GetSkinWithConfig(cnfg);
            // A configuration that matches no skin takes the device offline.
            if (skin == null)
            {
                dev.SetOffline();
                this.OnNotifyAttendees(dev, DeviceListChangeReason.StateChanged);
                return;
            }

            this.SetDesiredBaudrate(dev.ConnectPort, skin);
            var sn = InstrumentCreator.GetSNFromConfig(cnfg);
            // Same serial and type confirms the device. A notification is raised only on a change
            // to Online, so steady devices produce no event each round.
            if (dev.SerialNr == sn && dev.Type == skin.Name)
            {
                if (dev.State != DeviceStates.Online)
                {
                    dev.SetOnline(p);
                    this.OnNotifyAttendees(dev, DeviceListChangeReason.StateChanged);
                }
            }
            else
            {
                // A different instrument answered on this port. The old device goes offline, then
                // the answering one is brought online or installed.
                dev.SetOffline();
                this.OnNotifyAttendees(dev, DeviceListChangeReason.StateChanged);

                dev = this.mDevices.GetDevice(skin.Name, sn, false);
                if (dev != null)
                {
                    dev.SetOnline(p);
                    this.OnNotifyAttendees(dev, DeviceListChangeReason.StateChanged);
                }
                else
                {
                    this.InstallInstrument(skin, p, sn);
                }
            }
        }

        private void AddRawPort(ConnectablePort p)
        {
            // The USB port gets no raw entry. Every other port name has one raw device, keyed by
            // the port name as type and n/a as serial.
            if (p.Name != "USB")
            {
                // includeRawPorts must be true here; otherwise the existing raw entry would not be
                // found and another would be added each round.
                var commDevice = this.mDevices.GetDevice(p.Name, "n/a", true);
                if (commDevice == null)
                {
                    commDevice = new CommDevice(p);
                    this.mDevices.Add(commDevice);
                }

                CommunicationDialog.PollingDevice = commDevice;
            }
        }

        private void RemoveDisconnectedUsbPorts(ConnectablePort[] ports)
        {
            var instfound = string.Empty;
            // Covers all devices, raw entries included. A device counts as gone when its port's
            // system name is missing from this round's port list.
            foreach (CommDevice dev in this.mDevices)
            {
                if (!IsPortAvailable(dev.ConnectPort, ports))
                {
                    // A busy device on a vanished port also gets a Removed notification before the
                    // StateChanged one.
                    if (dev.IsBusy)
                    {
                        this.OnNotifyAttendees(dev, DeviceListChangeReason.Removed);
                    }

                    dev.SetOffline();
                    this.OnNotifyAttendees(dev, DeviceListChangeReason.StateChanged);
                }

                Trace.WriteLine(dev.ToDetailedString());

                // In single-port mode, before any exclusion, the port of a busy reader device is
                // remembered. If several qualify, the last one in list order wins.
                if (this.mUseOnlyOnePort && this.mOtherPortsDisabled == false && dev.IsBusy && dev.IsReader)
                {
                    instfound = dev.Port;
                }
            }

            this.AutoDisablePorts(ports, instfound);
        }

        /// <summary>
        /// sets the port to exclude, such all other Ports than the given <paramref name="instfound"/>
        /// will not be polled anymore.
        /// </summary>
        /// <param name="ports">List of known ports on system.</param>
        /// <param name="instfound">Port of a device, all others shall be excluded.</param>
        private void AutoDisablePorts(IEnumerable<ConnectablePort> ports, string instfound)
        {
            // Acts only in single-port mode, only until the exclusion has completed once, and only
            // when a busy reader's port was found.
            if (!this.mUseOnlyOnePort || this.mOtherPortsDisabled)
            {
                return; // Use all polled ports or other ports are already disabled.
            }

            if (string.IsNullOrEmpty(instfound))
            {
                return; // no instrument found, keep polling as is.
            }

            var found = false;
            foreach (var p in ports)
            {
                // A port is kept when a device with a Family above zero is online there, or when
                // it is the found port. Every other port is marked Exclude, which later rounds
                // honour by skipping it or taking its device offline.
                if (this.mDevices.HasDeviceOnPort(p.Name) || p.Name == instfound)
                {
                    found = true;
                }
                else
                {
                    p.Exclude = true;
                    p.NextPolling = p.NextPolling;
                }
            }

            // Example: ports COM1 and COM3, found port COM3, no other online device. COM1 is
            // excluded and COM3 kept, so the flag is set and PortsAutoDisabled fires. If no port
            // is kept, the exclusions remain but the flag stays false, so a later round runs this
            // again.
            if (found)
            {
                this.mOtherPortsDisabled = true;
                this.OnPortsAutoDisabled();
            }
        }

        /// <summary>
        /// Called when [ports auto disabled].
        /// </summary>
        private void OnPortsAutoDisabled()
        {
            // Raised synchronously on whichever thread ran the round.
            this.PortsAutoDisabled?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Called when [notify attendees].
        /// </summary>
        private void OnNotifyAttendees(ICommDevice dev, DeviceListChangeReason deviceListChangeReason)
        {
            // Handlers run synchronously; an exception from a handler lands in the per-port catch
            // and ends handling of the current port.
            this.DeviceListChanged?.Invoke(this, new DeviceListChangedArgs(dev, deviceListChangeReason));
        }

        /// <summary>
        /// Installs the instrument.
        /// </summary>
        /// <param name="skin">The skin.</param>
        /// <param name="port">The port.</param>
        /// <param name="sn">The sn.</param>
        private void InstallInstrument(InstrumentSkin skin, ConnectablePort port, string sn)
        {
            // The list may return an existing placeholder instead of a new device; Added is raised
            // in either case.
            var dev = this.mDevices.InstallInstrument(skin, port, sn);
            this.OnNotifyAttendees(dev, DeviceListChangeReason.Added);
        }

        /// <summary>
        /// Sets the desired baudrate.
        /// </summary>
        /// <param name="port">The port.</param>
        /// <param name="skin">The skin.</param>
        private void SetDesiredBaudrate(ConnectablePort port, InstrumentSkin skin)
        {
            // Example: port at 9600, skin wanting 19200, port named COM3 and ASTM protocol, so
            // SetRate switches the port to 19200. Other port names or protocols keep their rate
            // even when it differs.
            if (port.BaudRate == skin.SerialBaudRate)
            {
                return;
            }

            if (port.Name.StartsWith("COM") && skin.Protocol == CommunicationProtocol.ASTM)
            {
                SerialASTMDialog.SetRate(port, skin.SerialBaudRate);
            }
        }

        /// <summary>
        /// Determines whether the specified port is available.
        /// </summary>
        /// <param name="port">The port.</param>
        /// <param name="ports">The ports.</param>
        /// <returns>
        ///   <c>true</c> if the specified port is available; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsPortAvailable(ConnectablePort port, ConnectablePort[] ports)
        {
            // Devices without a real port hold the NotAvailable sentinel and count as present, so
            // they are never taken offline here.
            if (port == ConnectablePort.NotAvailable)
            {
                return true;
            }

            // Matching is by SystemName, scanning every port of this round.
            for (var i = 0; i < ports.Length; i++)
            {
                if (port.SystemName == ports[i].SystemName)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
