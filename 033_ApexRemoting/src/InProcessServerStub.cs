/*
 * Hosts the communication server in the same process as one lazily created instance: StartService
 * builds it, which starts the actor-based network service, restores stored instruments and starts
 * device detection over a shared device list. Attendees join by name, and GainControl then opens a
 * dialog, a real one for online devices and a simulated one otherwise. Later SendCommand,
 * SendSequence, Stop and UploadFW calls go through that dialog. Dialog events are forwarded to the
 * attendee controlling the dialog, and messages that signal an offline device trigger a background
 * release. Per-attendee event receivers sit in a lock-guarded dictionary shared with the detector,
 * and the release paths take syncRelease, then mSyncRelease, then mReceivers.
 */
#define TRACE
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Nordanix;
using ResourceReader = Nordanix.ResourceReader;
using Apex.Remoting;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Gimli.Shared.Actors;
using Gimli.Shared.Actors.Actors;
using GALRARIX.CommonComponents.Logging;
using DalsaDex.Common.Akka.Interfaces;
using System.Configuration;
using System.Reflection;

namespace Apex.Remoting
{
    public class InProcessServerStub : ICommServer
    {
        /// <summary>Message sent to when the user issues a deactivate</summary>
        public static readonly string OnboardDisconnectMessage = "iDx wants to retake control"; // Error OPR-5056

        /// <summary>
        /// Set only after the actor host has started and its service was resolved. StartService
        /// reads it to decide whether a later call should retry the actor service. It stays false
        /// when the service is disabled by configuration or failed to start.
        /// </summary>
        public static bool IsAkkaNetworkConnectionRunning = false;

        #region private data members

        /// <summary>
        /// Shared device list: restored instruments, installed instruments and the detector all
        /// work on this same instance.
        /// </summary>
        private ICommDeviceList mDevices;

        private InstrumentCreator mInstrumentCreator;
        /// <summary>
        /// Its ActorService can be null when startup failed or was disabled. StartService may swap
        /// the whole wrapper later, so code reads this field at the point of use instead of keeping
        /// the service.
        /// </summary>
        private ActorServiceClass mActorServiceAndReceiver;
        /// <summary>
        /// Null before StartService and again after StopService; ServerInstance hands it out as is.
        /// </summary>
        private static InProcessServerStub _srv;
 
        #endregion
        private readonly ICommDeviceDetector mCommDeviceDetector;
        private readonly IAttendeeRepository mAttendees;
        /// <summary>
        /// Receivers are keyed by attendee ID, created on demand in GainControl and CheckPortState
        /// and dropped in ReleaseControl. The entry under the empty key is never removed, so a
        /// lookup for the empty ID always finds one; a lookup for any other missing ID through the
        /// detector's delegate throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, IInstrumentEventReceiver> mReceivers = 
            new Dictionary<string, IInstrumentEventReceiver>{{"", new InstrumentEventReceiver()}}; // Null attendee 
        /// <summary>
        /// Serialises ReleaseControl so an attendee's dialog is ended and cleared once; a
        /// concurrent second call finds Dialog already null and returns.
        /// </summary>
        private readonly object mSyncRelease = new object();
        /// <summary>
        /// Held by the forced and offline release paths around notify-then-release. ReleaseControl
        /// takes mSyncRelease inside it and mReceivers inside that, so the lock order is
        /// syncRelease, mSyncRelease, mReceivers.
        /// </summary>
        private readonly object syncRelease = new object();

        private InProcessServerStub()
        {
            //Start network communication listener
            mActorServiceAndReceiver = StartActorService() ?? new ActorServiceClass(null);

            mAttendees = AttendeeRepository.Generate();
            mDevices = CommDevicesList.Generate();
            mInstrumentCreator = new InstrumentCreator(ResourceReader.DirectoryLookup.GetSkinsDir);

            #region restore stored instruments from a previous session

            // Instruments from an earlier session go into the list before the detector is built
            // over it.
            InstrumentPersistence.AddStoredInstrumentsToList(mDevices, mInstrumentCreator);

            #endregion

            // Both delegates read shared state on every call. The detector therefore sees a
            // wrapper swapped in by a later StartService retry and receivers added after
            // construction, and the receiver lookup takes the same lock as every other dictionary
            // user.
            Func<IActorService> actorService = () => mActorServiceAndReceiver.ActorService;
            Func<string, IInstrumentEventReceiver> receiver = attendeeId => { lock (mReceivers) { return mReceivers[attendeeId]; } };

            mCommDeviceDetector = CommDeviceDetector.Generate(mDevices, actorService, receiver);
            mCommDeviceDetector.PollNonAstm = true;
        }

        /// <summary>
        /// Create actor service and connect network 
        /// </summary>
        /// <returns>Reference to created ActorServiceaApp and it's communication gateways</returns>
        public static ActorServiceClass StartActorService()
        {
            try
            {
                // Each call adds another handler, including every retry from StartService. The
                // handler marks unobserved task exceptions as observed and logs each inner
                // exception.
                TaskScheduler.UnobservedTaskException +=
                    (sender, e) =>
                    {
                        e.SetObserved();
                            //ok to swallow exceptions like this by default
                        e.Exception.Handle(
                            ex =>
                            {
                                LoggerFactory.Logger.Error("Exception: " + ex.Message);
                                return true;
                                                               //ok, as we don't want the app the crash for these exceptions
                            });
                    };

                // The disabled case returns an empty wrapper and leaves
                // IsAkkaNetworkConnectionRunning false; StartService checks the same setting, so
                // it does not retry afterwards.
                if (ShouldDisableActorservice())
                {
                    return new ActorServiceClass(null);
                }

                var akkaConfigFileName = "RemoteInstrumentService.config";
                var akkaConfigFileNew = Path.Combine(ResourceReader.DirectoryLookup.GetTemplateDir, akkaConfigFileName);
                //always override config file with the version in the resources folder
                if (File.Exists(akkaConfigFileNew))
                {
                    // Deleting first means the file on disk is always the one written from the
                    // embedded resource below, never a leftover from an earlier run.
                    File.Delete(akkaConfigFileNew);
                }
                Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
                // First throws InvalidOperationException when no manifest resource name contains
                // the config file name; the general catch below turns that into a logged null
                // result.
                string resource =
                    thisExe.GetManifestResourceNames().ToList()
                           .First(name => name.Contains(akkaConfigFileName));
                string fileContent;
                using (Stream stream = thisExe.GetManifestResourceStream(resource))
                {
                    if (stream == null)
                    {
                        throw new Exception(string.Format("Embedded resource file read error {0}.", resource));
                    }
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        fileContent = reader.ReadToEnd();
                    }
                }
                File.WriteAllText(akkaConfigFileNew, fileContent);

                // Before the host starts, its container gets a singleton overall-state object
                // tagged with the remote instrument service key, and the host uses the config file
                // just written.
                var gimliActorHost = new GimliActorHost(c =>
                {
                    c.Register(Component.For<IActorsystemOverallState>()
                                        .Instance(new ActorsystemOverallState { ServiceId = ActorServiceKey.RemoteInstrumentService })
                                        .LifestyleSingleton());
                },
                                                                akkaConfigFileNew);
                var serviceConfiguration =
                    RemoteActorConfiguration.Instance.ServiceConfigurations[ActorServiceKey.RemoteInstrumentService];
                gimliActorHost.Start(serviceConfiguration, true);

                // The service is resolved from the host's container only after Start, and the flag
                // is raised only once this has succeeded.
                var actorService = gimliActorHost.Container.Resolve<IActorService>();
                var retVal = new ActorServiceClass(actorService);

                IsAkkaNetworkConnectionRunning = true;

                return retVal;
            }
            catch (TargetInvocationException e)
            {
                LoggerFactory.Logger.Error("Catched exception starting actor service: " + e);
            }
            catch (Exception e)
            {
                LoggerFactory.Logger.Error("Catched exception starting actor service: " + e);
            }
            // Both catch blocks only log, so every failure path ends here; callers treat null as
            // having no actor service.
            return null;
        }

        private static bool ShouldDisableActorservice()
        {
            var disable = false;
            // The key must exist and its value must parse as a boolean. bool.TryParse ignores
            // case, so True disables the service. An unparseable value such as yes leaves disable
            // false, because TryParse sets its out value to false on failure.
            if (ConfigurationManager.AppSettings.AllKeys.Any(k =>
            {
                return k == "DisableProxyActorservice";
            })
                )
            {
                bool.TryParse(ConfigurationManager.AppSettings["DisableProxyActorservice"], out disable);
            }
            return disable;
        }

        #region implementation of ICommServer

        /// <summary>Get reference to the server instance</summary>
        public static ICommServer ServerInstance
        {
            get { return _srv; }
        }

        /// <summary>Start communication</summary>
        /// <remarks>Can be called multiple times, but only the first call will do anything</remarks>
        public static void StartService()
        {
            // A later call only retries the actor service; a successful retry replaces the
            // wrapper held by the running instance.
            if (_srv != null)
            {
                // A retry happens only when no actor service is running yet and configuration
                // allows one; a failed retry keeps the existing wrapper.
                if (!IsAkkaNetworkConnectionRunning && !ShouldDisableActorservice())
                {
                    var actorServiceClass = StartActorService(); // Own service might not be initialized              
                    if (actorServiceClass != null)
                    {
                        _srv.mActorServiceAndReceiver = actorServiceClass;
                    }
                }
                return;
            }
            // Building the instance starts the actor service, restores instruments and creates the
            // detector, all on the calling thread.
            _srv = new InProcessServerStub();
        }

        /// <summary>Stop communication</summary>
        public static void StopService()
        {
            if (_srv == null)
            {
                return;
            }
            // Only the static reference is cleared; a following StartService builds a fresh
            // instance with its own actor service attempt.
            _srv = null;
        }

        /// <summary>Get list of devices</summary>
        public ICommDevice[] Devices
        {
            get { return mDevices.ToArray(); }
        }

        public void Join(string name, ICommAttendee att)
        {
            System.Diagnostics.Trace.WriteLine(
                $"Starting InProcessServerStub: Join(). name = {name} mAttendees[name] = {mAttendees?[name]}");

            // A duplicate name is ignored, and the attendee first registered under that name
            // stays.
            if (mAttendees[name] != null)
            {
                return;
            }
            mAttendees.Add(name, att);
            System.Diagnostics.Trace.WriteLine(string.Format("CommServerStub:Join() {0} has joined", name));
        }

        public MemoryStream GainControl(string name, ICommDevice dev, DeviceStates state)
        {
            System.Diagnostics.Trace.WriteLine("GainControll on thread: " + Thread.CurrentThread.ManagedThreadId);
            // Unknown attendee and unknown device throw. An attendee that already holds a dialog
            // gets null instead of an exception.
            if (mAttendees[name] == null)
            {
                throw new System.Runtime.Remoting.RemotingException(ResourceReader.Resources.Text.GetText("InprocessServerStub_AttendeeUnknown"));
                                                           //Unknown attendee
            }
            if (!mDevices.Contains(dev))
            {
                throw new System.Runtime.Remoting.RemotingException(ResourceReader.Resources.Text.GetText("InprocessServerStub_DevicenotAvailable"));
                                                           //Device not available
            }
            // An attendee holds at most one dialog; a second request returns null and leaves the
            // current dialog in place.
            if (mAttendees.ContainsDialog(name))
            {
                return null;
            }

            CommunicationDialog dlg; 
            if (state == DeviceStates.Online)
            {
                // Online dialogs are built under the device's own lock. The cast means dev must be
                // a CommDevice, or InvalidCastException is thrown.
                lock (((CommDevice)dev).SyncRoot)
                {
                    IInstrumentEventReceiver receiver;
                    lock (mReceivers)
                    {
                        // Each attendee gets its own receiver on first use, and CheckPortState
                        // reuses the same entry.
                        if (!mReceivers.ContainsKey(name))
                        {
                            mReceivers[name] = new InstrumentEventReceiver();
                        }
                        receiver = mReceivers[name];
                    }
                    // The actor service passed here may be null when network startup failed or is
                    // disabled.
                    dlg = CommunicationDialogFactory.GenerateCommunicationDialog(name, dev, mActorServiceAndReceiver.ActorService, receiver);
                }
            }
            else
            {
                // Any state other than Online gets a dialog that replays scripted session data
                // instead of talking to hardware.
                dlg = new SimulationDialog(name, (CommDevice)dev); //Simulate
            }
            // A failed handshake ends the dialog before throwing, and the dialog is attached to
            // the attendee only after a successful handshake. So no half-open dialog stays
            // attached.
            if (!dlg.InitialHandshake())
            {
                dlg.End(true, false);
                throw new System.Runtime.Remoting.RemotingException(
                    string.Format(ResourceReader.Resources.Text.GetText("CommDevice_DevicecaonnotbeControlled"), dev.Type)); //Device {0} cannot be controlled 
            }
            // Attaching the dialog is what later calls find through mAttendees[name].Dialog; the
            // three event subscriptions route this dialog's events to its controlling attendee.
            mAttendees[name].Dialog = dlg;
            //subscribe for events from CommunicationDialog to distribute them to the MessageReceived event
            dlg.MessageReceived += dlg_MessageReceived;
            dlg.FWUpdateInProgress += dlg_FWUpdateInProgress;
            dlg.SequenceCommandSent += dlg_SequenceCommandSent;
            System.Diagnostics.Trace.WriteLine(string.Format("{0} gained control over {1} on thread {2}", name, dev, Thread.CurrentThread.ManagedThreadId));
            // The returned stream is the stored instrument data for this device's type and serial
            // number.
            return InstrumentPersistence.LoadInstrument(dev.Type, dev.SerialNr);
        }

        public void SendCommand(string sender, string cmd, int nrResp, int timeOut)
        {
            // Both checks run before any trace or send: an unknown sender and a sender without a
            // dialog both throw RemotingException.
            if (mAttendees[sender] == null)
            {
                throw new System.Runtime.Remoting.RemotingException(ResourceReader.Resources.Text.GetText("InprocessServerStub_AttendeeUnknown"));
                                                           //Unknown attendee
            }
            if (!mAttendees.ContainsDialog(sender))
            {
                throw new System.Runtime.Remoting.RemotingException(
                    ResourceReader.Resources.Text.GetText("InprocessServerStub_DeviceNotControlledcaller")); //Device not controlled by: {0}
            }

            FWUtils.USBTrace(string.Format("CommServer:SendCommand() {0} (nrResp: {1} timeOut: {2}) by: {3} on thread {4}", cmd, nrResp, timeOut, sender, Thread.CurrentThread.ManagedThreadId));
            var dlg = mAttendees[sender].Dialog;
            // The command goes to whichever device the sender's dialog controls, so no device
            // argument is needed.
            dlg.SendCommand(sender, cmd, nrResp, timeOut);
        }

        public void SendSequence(string sender, string[] cmd, int nrRespPerCommand, int timeOut)
        {
            // The same two checks as SendCommand apply; the whole sequence is then handed to the
            // dialog in one call.
            if (mAttendees[sender] == null)
            {
                throw new System.Runtime.Remoting.RemotingException(
                    ResourceReader.Resources.Text.GetText("InprocessServerStub_AttendeeUnknown")); //Unknown attendee
            }
            if (!mAttendees.ContainsDialog(sender))
            {
                throw new System.Runtime.Remoting.RemotingException(
                    ResourceReader.Resources.Text.GetText("InprocessServerStub_DeviceNotControlledcaller")); //Device not controlled by: {0}
            }

            var dlg = mAttendees[sender].Dialog;
            dlg.SendSequence(sender, cmd, nrRespPerCommand, timeOut);
        }

        public void Exit(string name)
        {
            // Unknown names are ignored. Only the repository entry is removed here; ending a held
            // dialog is done by ReleaseControl.
            IAttendee att = mAttendees[name];
            if (att == null)
            {
                return;
            }
            mAttendees.Remove(name);
            System.Diagnostics.Trace.WriteLine(string.Format("CommServer:Exit() {0} has exited", name));
        }

        public void ReleaseControl(string name, bool ignoreActive)
        {
            System.Diagnostics.Trace.WriteLine("ReleaseControl on thread: " + Thread.CurrentThread.ManagedThreadId);
            lock (mSyncRelease)
            {
                // Unknown attendees and attendees without a dialog return quietly, so repeated
                // release calls do nothing after the first.
                IAttendee a = mAttendees[name];
                if (a == null) //Unknown attendee
                {
                    return;
                }
                var dlg = mAttendees[name].Dialog;
                if (dlg == null)
                {
                    return; //not controlling something                   
                }
                dlg.End(true, true);
                // With Dialog cleared, ContainsDialog no longer holds, and the attendee may call
                // GainControl again.
                a.Dialog = null;
                // The receiver is dropped together with the dialog, so a later GainControl or
                // CheckPortState starts with a fresh one.
                lock (mReceivers)
                {
                    if (mReceivers.ContainsKey(name) && name != "") // Null attendee, cannot be removed
                    {
                        mReceivers.Remove(name);
                    }
                }
                System.Diagnostics.Trace.WriteLine(string.Format("{0} released control over {1}", name, dlg.Device));
            }
        }

        public void ReleaseInstrument(string name, ICommDevice dev)
        {
            ReleaseInstrumentHlp(name, dev);
        }

        /// <summary>
        /// release offline instrument from RemoteInstrumentServer
        /// </summary>
        protected void ReleaseOfflineInstrument(ICommDevice dev)
        {
            // The cast requires a CommDevice. When no attendee has a dialog with this device there
            // is nothing to release.
            var attendee = mAttendees.GetAttendeeInDialogWith((CommDevice)dev);

            if (attendee == null)
            {
                return;
            }

            lock (syncRelease)
            {
                // The attendee is told it lost control while its dialog still exists;
                // ReleaseControl then ends that same dialog.
                NotifyAttendeeOnLostControl(attendee.Dialog);

                ReleaseControl(attendee.AttendeeID, true);

                System.Diagnostics.Trace.WriteLine("ReleaseOfflineInstrument() " + dev);
            }
        }

        private void ReleaseInstrumentHlp(string name, ICommDevice dev)
        {
            var attendee = mAttendees.GetAttendeeInDialogWith((CommDevice)dev);

            if (attendee != null)
            {
                lock (syncRelease)
                {
                    // A synthetic error message goes through the normal message path first, so the
                    // attendee receives it as a message before the ControlLost notice.
                    dlg_MessageReceived(attendee.Dialog,
                                        "- Communication Error: Forced Release", 0, "",
                                        "");
                    NotifyAttendeeOnLostControl(attendee.Dialog);
                    // Releases the attendee found for the device.
                    ReleaseControl(attendee.AttendeeID, true);
                    System.Diagnostics.Trace.WriteLine("ReleaseInstrument() " + dev);
                }
            }
        }

        /// <summary>Use for studio router service</summary>
        public int StartSession(string attID, int sessionID, string protGUID, string resultID)
        {
            return -1;
        }

        /// <summary>Use for studio router service</summary>
        public void EndSession(int sessionID) { }

        public void UninstallInstrument(ICommDevice dev)
        {
        }

        public void SaveInstrument(ICommDevice dev, MemoryStream mstream, string prevText)
        {
            InstrumentPersistence.SaveInstrument(dev, mstream, prevText);
        }

        public ICommDevice InstallInstrument(string typeName)
        {
            // Public installs carry no port and no serial, so the helper reuses a matching
            // placeholder device or creates one without a port.
            return InstallInstrument(mInstrumentCreator.GetSkinWithName(typeName), ConnectablePort.NotAvailable, CommDevice.NotAvailable);
        }

        public ArrayList GetStoredSessions(string attID, string protocolID, string instrumentID)
        {
            return new ArrayList();
        }

        /// <summary>Set and get list of database properties</summary>
        public ArrayList DatabaseProperties
        {
            get
            {
                ArrayList props = new ArrayList();
                return props;
            }
            set
            {
            }
        }
        public bool DeleteSession(DateTime date, int session, bool all)
        {
            return false;
        }

        public string HostName
        {
            get { return System.Environment.MachineName; }
        }

        public ArrayList GetSQLServers
        {
            get
            {
                return new ArrayList();
            }
        }

        public void Stop(string sender)
        {
            // Unlike SendCommand, Stop returns quietly for an unknown sender or a sender without a
            // dialog.
            if (mAttendees[sender] == null)//Unknown attendee
            {
                return;
            }
            if (!mAttendees.ContainsDialog(sender))
            {
                return;
            }

            System.Diagnostics.Trace.WriteLine(string.Format("CommServer:Stop() by: {0} on thread {1}", sender, Thread.CurrentThread.ManagedThreadId));
            var dlg = mAttendees[sender].Dialog;
            dlg.Stop();
        }

        public void UploadFW(string attID, ICommDevice dev, FWTypes fwType, MemoryStream file, byte[] hash, int fileSize)
        {
            if (mAttendees[attID] == null)
            {
                throw new System.Runtime.Remoting.RemotingException(ResourceReader.Resources.Text.GetText("InprocessServerStub_AttendeeUnknown"));
                                                          //Unknown attendee
            }
            if (!mDevices.Contains(dev))
            {
                throw new System.Runtime.Remoting.RemotingException(ResourceReader.Resources.Text.GetText("InprocessServerStub_DevicenotAvailable"));
                                                          //Device not available
            }
            if (!mAttendees.ContainsDialog(attID))
            {
                throw new System.Runtime.Remoting.RemotingException(
                    ResourceReader.Resources.Text.GetText("InprocessServerStub_DeviceNotControlledcaller")); //Device not controlled by: {0}
            }

            var dlg = mAttendees[attID].Dialog;

            // The attendee must control exactly this device; a dialog on another device is
            // rejected with the same message as having no dialog.
            if (dlg.Device != dev)
            {
                throw new System.Runtime.Remoting.RemotingException(
                    ResourceReader.Resources.Text.GetText("InprocessServerStub_DeviceNotControlledcaller")); //Device not controlled by: {0}
            }
            // The firmware type, stream, hash and size are bundled into one package, and the
            // dialog performs the update.
            dlg.FWUpdate(new FWUpdatePackage(fwType, file, hash, fileSize));
        }

        public string CheckPortState(string attID, ICommDevice devToCheck)
        {
            // A null device is rejected before the attendee is checked.
            if (devToCheck == null)
            {
                throw new System.Runtime.Remoting.RemotingException(ResourceReader.Resources.Text.GetText("InprocessServerStub_NoDeviceSelected"));
            }
            if (mAttendees[attID] == null)
            {
                throw new System.Runtime.Remoting.RemotingException(ResourceReader.Resources.Text.GetText("InprocessServerStub_AttendeeUnknown"));
                                                           //Unknown attendee
            }
            try
            {
                // The cast requires a CommDevice; the port is read before the wait so the same
                // port is used throughout.
                var port = ((CommDevice)devToCheck).ConnectPort;

                // This call and NextCheckedPort(null) in the finally block bracket the probe, so
                // the second call runs even when probing throws.
                ConnectablePort.WaitForPort2Check(port);
                var device = devToCheck as CommDevice;
                string listenerID;
                // A busy device controlled by this attendee is asked through the attendee's own
                // dialog. Any other case probes the port directly with this attendee's receiver,
                // which is created if missing.
                if (device.IsBusy && mAttendees[attID].Dialog != null && mAttendees[attID].Dialog.Device == device)
                {
                    listenerID = mAttendees[attID].Dialog.CheckForListener();
                }
                else
                {
                    IInstrumentEventReceiver receiver;
                    lock (mReceivers)
                    {
                        if (!mReceivers.ContainsKey(attID))
                        {
                            mReceivers[attID] = new InstrumentEventReceiver();
                        }
                        receiver = mReceivers[attID];
                    }
                    listenerID = DeviceDetector.CheckForListener(port, false,
                                                                 mActorServiceAndReceiver.ActorService,
                                                                 receiver);
                }

                // Null or empty means no listener was found and is returned unchanged.
                if (string.IsNullOrEmpty(listenerID))
                {
                    return listenerID;
                }
                // When the listener ID matches a skin configuration, the skin name is appended on
                // a new line; for example, ID becomes ID, a newline, and the skin name.
                InstrumentSkin skin = mInstrumentCreator.GetSkinWithConfig(listenerID);
                if (skin != null)
                {
                    listenerID += Environment.NewLine + skin.Name;
                }

                return listenerID;
            }
            finally
            {
                ConnectablePort.NextCheckedPort(null);
            }
        }

        public bool ReaderDiagnosticMode
        {
            // The value lives as static state on CommunicationDialog, so it is shared process-wide
            // rather than per server.
            get { return CommunicationDialog.ReaderDiagnosticMode; }
            set { CommunicationDialog.ReaderDiagnosticMode = value; }
        }

        public void RegisterIntercepter(string attID, ICommIntercepter intcp, ICommDevice interceptOn)
        {
            throw new InvalidOperationException(ResourceReader.Resources.Text.GetText("InprocessServerStub_RegisterInstercepterNotSupported"));
                                    //RegisterIntercepter is not supported in this interface
        }

        public void UnregisterIntercepter(string attID, ICommIntercepter intcp, ICommDevice interceptOn)
        {
            throw new InvalidOperationException(ResourceReader.Resources.Text.GetText("InprocessServerStub_UnRegisterInstercepterNotSupported"));
                                         //UnRegisterIntercepter is not supported in this interface
        }

        public void RegisterIntercepter(string attID, ICommIntercepter intcp, ICommDevice interceptOn, string port)
        {
            throw new InvalidOperationException(ResourceReader.Resources.Text.GetText("InprocessServerStub_RegisterInstercepterNotSupported"));
                     //RegisterIntercepter is not supported in this interface
        }

        /// <summary>
        /// Refresh device lists polling with long interval (may take at more than one minute)
        /// Refreshing with DeviceListTypes.Connected is not meaningfull here, so the effect is really a 'full' refresh
        /// </summary>
        public void Refresh()
        {
            Refresh(DeviceListTypes.Connected);
        }
        public void Refresh(DeviceListTypes dl)
        {
            mCommDeviceDetector.ForcePollRoundtrip(dl);
        }
        #endregion

        #region private methods

        private ICommDevice InstallInstrument(InstrumentSkin skin, ConnectablePort port, string sn)
        {
            string typeName = skin.Name;

            // A device of the same type that still has no serial number is reused rather than
            // duplicated. It is reshaped with port and serial only when a real serial is given.
            foreach (CommDevice cm in mDevices)
            {
                if (cm.Type == typeName && cm.SerialNr == CommDevice.NotAvailable)
                {
                    if (sn != CommDevice.NotAvailable)
                    {
                        cm.TakeShape(port, sn);
                    }
                    return cm;
                }
            }

            CommDevice newInstrument;
            // The port-and-serial constructor is used when a port is given and the serial is not
            // empty; otherwise the device is built without them. Each new device gets a fresh
            // GUID.
            if (port != ConnectablePort.NotAvailable && sn != string.Empty)
            {
                newInstrument = new CommDevice(skin, skin.DefaultName, port, sn, Guid.NewGuid().ToString());
            }
            else
            {
                newInstrument = new CommDevice(skin, skin.DefaultName, Guid.NewGuid().ToString());
            }

            // The new device is persisted before it joins the list, with a description built from
            // its type and serial number.
            SaveInstrument(newInstrument, null, string.Format("{0} (s/n{1})", newInstrument.Type, newInstrument.SerialNr));
            mDevices.Add(newInstrument);

            return newInstrument;
        }


        private void dlg_MessageReceived(ICommunicationDialog dlg, string msg, int err, string descr, string src)
        {
            if (!msg.Contains("NT")) //infoQuery
            {
                FWUtils.USBTrace(string.Format("dlg_MessageReceived: {0}", msg));
            }

            try
            {
                // mAttendees returns null for an unknown controller, so a message for a departed
                // attendee throws here and is caught below. Exceptions never propagate back into
                // the dialog raising the event.
                mAttendees[dlg.Controler].RemotingAttendee.MessageReceived(dlg.Controler, dlg.Device, msg, err, descr, src);
                
                // Offline-indicating messages start a forced release on a task, so the handler
                // returns before the release takes the locks.
                if (IsNetMsgForSettingOffline(dlg, msg) || IsUsbMsgForSettingOffline(dlg, msg)) // Error OPR-5056
                {
                    // Hack to wait for everything to be written to Svr log
                    Task.Factory.StartNew(() => {
                            ReleaseOfflineInstrument(dlg.Device);
                        });
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("EXCEPTION: " + e.Message);
                FWUtils.USBTrace("EXCEPTION: " + e.Message);
            }

        }
        private static bool IsNetMsgForSettingOffline(ICommunicationDialog dlg, string msg)
        {
            // Network case: the message contains OnboardDisconnectMessage or equals the
            // broken-connection text, and the port's system name contains a fixed device marker.
            bool result = (msg.Contains(OnboardDisconnectMessage) || msg.Equals("- Connection Broken")) &&
                           dlg.Device.ConnectPort.SystemName.Contains("SpectraMax_iDx");
            return result;
        }

        private static bool IsUsbMsgForSettingOffline(ICommunicationDialog dlg, string msg)
        {
            // USB case: the message starts with a dash, the port is named USB, and USBPort
            // classifies the message as an I/O error.
            bool result = msg.StartsWith("-") && dlg.Device.Port.Equals("USB") && USBPort.IsIoError(msg);
            return result;
        }

        private void dlg_FWUpdateInProgress(CommunicationDialog dlg, string msg, int percDone, System.Runtime.Remoting.RemotingException error)
        {
            System.Diagnostics.Trace.WriteLine("dlg_FWUpdateInProgress");
            try
            {
                // Progress goes to the controlling attendee; failures are only traced and do not
                // reach the dialog raising the event.
                mAttendees[dlg.Controler].RemotingAttendee.FWUpdateProgress(dlg.Controler, dlg.Device, msg, percDone, error);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("EXCEPTION: " + e.Message);
            }
        }

        private void dlg_SequenceCommandSent(CommunicationDialog dlg, string cmd)
        {
        }

        private void NotifyAttendeeOnLostControl(ICommunicationDialog dlg)
        {
            System.Diagnostics.Trace.WriteLine("NotifyAttendee");
            try
            {
                // ControlLost is sent with an empty reason string; errors such as an unknown
                // controller are traced and swallowed.
                mAttendees[dlg.Controler].RemotingAttendee.ControlLost(dlg.Controler, string.Empty, dlg.Device);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("EXCEPTION: " + e.Message);
            }
        }

        #endregion
    }
}
