/*
 * Wraps a Syledor device manager session so that every call into it runs synchronously through the
 * SynchronizationContext given at construction, with the instance passed as the callback state.
 * Open must run first. It creates the session, retrying once after certain COM-related failures,
 * then registers the driver callback, fetches the session key and loads hardware profiles when
 * they exist. That key is shared by the component lock, initialize, uninitialize and unlock calls.
 * Close shuts the session down and clears it so that Open can create a new one, while Dispose only
 * disposes the session object.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using BelleRo.DeviceWrapper;
using BelleRo.ErrorHandling;
using BelleRo.Globals;
using BelleRo.StatusOutput;
using BelleRo.Utilities.BaseTypes;
using static BelleRo.Utilities.ExceptionReporter;

namespace BelleRo.Hardware
{
    internal class DmsSession : IDisposable
    {
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(DmsSession));
        /// <summary>
        /// Null until Open succeeds and null again after Close. Open uses null to decide whether to
        /// create a session.
        /// </summary>
        private SyledorDeviceManagerSessionClass _dmsSession = null;
        /// <summary>
        /// Every session and component call goes through Send on this context. Send blocks until
        /// the delegate has run, so values assigned inside the lambdas are ready when it returns.
        /// </summary>
        private readonly SynchronizationContext _context = null;
        /// <summary>
        /// Key returned by GetDmsID during Open. It is passed to the super session registration and
        /// to every component lock, initialize, uninitialize and unlock call. Close resets it to 0.
        /// </summary>
        private int _dmsKey = 0;

        /// <summary>
        /// Set once by Dispose(bool), so later calls release nothing twice.
        /// </summary>
        private bool _alreadyDisposed = false;

        public DmsSession(SynchronizationContext context)
        {
            _context = context;
        }

        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public void Open(string masterHardwareProfilePath, string userHardwareProfilePath)
        {
            // When a session is already open, Open does nothing, so a second call keeps the
            // existing session and profiles.
            if (_dmsSession == null)
            {
                try
                {
                    s_log.Debug("** Trying to get the SYLEDOR_DeviceManagerSessionClass");
                    _context.Send(_CreateSession, this);
                }
                catch (HardwareFailureException ex)
                {
                    // Only an inner exception whose runtime type is exactly ExternalException or
                    // COMException counts as correctable. Derived types and any other cause are
                    // reported as uncorrectable and rethrown.
                    if ((ex.InnerException != null) &&
                        ((ex.InnerException.GetType() == typeof(ExternalException)) ||
                         (ex.InnerException.GetType() == typeof(COMException))))
                    {
                        Reporter.HandleException(ex, ExceptionStatus.Correctable);
                        // A leftover SYLEDOR_DDM process may still hold the manager, so the code
                        // waits briefly for the first such process to exit before the single retry
                        // below.
                        var existingProcesses = Process.GetProcessesByName("SYLEDOR_DDM");
                        if (existingProcesses.Length > 0)
                        {
                            s_log.Debug("** SYLEDOR_DDM.exe already running - waiting for it to die for 1000msec");
                            // Waits at most 300 ms, on the first matching process only. The result
                            // is only logged, and the retry below runs either way.
                            var exited = existingProcesses[0].WaitForExit(300);
                            s_log.Info(exited ? "SYLEDOR_DDM terminated naturally" : "SYLEDOR_DDM did NOT terminate after delay");
                        }
                    }
                    else
                    {
                        Reporter.HandleException(ex, ExceptionStatus.Uncorrectable);
                        throw;
                    }
                }

                // The session is still null here only when the first attempt failed with a
                // correctable error, so this is the single retry. An exception from this attempt
                // leaves Open uncaught.
                if (_dmsSession == null)
                {
                    s_log.Debug("** Trying to get the SYLEDOR_DeviceManagerSessionClass (again)");
                    _context.Send(_CreateSession, this);
                }

                if (_dmsSession != null)
                {
                    s_log.Debug("** Setting Application Callback");
                    // The wrapper is initialized and given the session callback before the key is
                    // fetched. The key from GetDmsID is needed for the super session registration
                    // below.
                    DeviceDriverWrapper.Initialize();
                    DeviceDriverWrapper.SetApplicationCallback(_dmsSession);
                    s_log.Debug("** Back from Setting Application Callback");
                    _context.Send(obj => _dmsKey = ((DmsSession) obj)._dmsSession.GetDmsID(), this);
                    s_log.Debug("** Got DMSID");
                    // The configuration folder is the user profile's directory, and it is set even
                    // when the profile files are missing.
                    DeviceDriverWrapper.SetConfigurationFolder(Path.GetDirectoryName(userHardwareProfilePath));
                    // Profiles load only when both directories and the master file exist;
                    // otherwise Open ends with a session but no profile. For example, an existing
                    // master file with a missing user file still loads the master instance list.
                    if (Directory.Exists(Path.GetDirectoryName(masterHardwareProfilePath)) &&
                        Directory.Exists(Path.GetDirectoryName(userHardwareProfilePath)) &&
                        File.Exists(masterHardwareProfilePath))
                    {
                        // A temporary super session is registered with the session key, used for
                        // the master list, then unregistered and disposed once loading ends.
                        SyledorSuperDeviceManagerSessionClass _superDMS = new SyledorSuperDeviceManagerSessionClass();
                        s_log.Debug("** Got SYLEDOR_SuperDMSClass");
                        _superDMS.RegisterSuperDeviceManagerSession(_dmsKey);
                        s_log.Debug("** Registered SuperDMSSession");
                        _superDMS.LoadMasterInstanceList(Path.GetFullPath(masterHardwareProfilePath));
                        s_log.Debug("** Loaded MasterInstanceList");
                        if (File.Exists(userHardwareProfilePath))
                        {
                            s_log.Debug("*** About to load hardware profile: " + Path.GetFullPath(userHardwareProfilePath));
                            // The user profile is loaded by the device manager session itself,
                            // through the context, while the super session is still registered.
                            _context.Send(obj =>
                                          ((DmsSession) obj)._dmsSession.LoadHardwareProfile(Path.GetFullPath(userHardwareProfilePath)), this);
                        }

                        _superDMS.UnregisterSuperDeviceManagerSession(_dmsKey);
                        _superDMS.Dispose();
                        s_log.Debug("** Loaded Hardware Profile");
                    }
                }
                else
                {
                    s_log.Debug("** Could not create Device Manager Session");
                    throw new HardwareFailureException("Could not create Device Manager Session");
                }
            }
        }

        public void ServicePositionUpdateTimers()
        {
            _context.Send(_DmsServicePositionUpdateTimers, this);
        }

        /// <summary>
        /// These static callbacks receive the owning instance as Send's state argument instead of
        /// capturing it.
        /// </summary>
        private static void _DmsServicePositionUpdateTimers(object obj)
        {
            ((DmsSession) obj)._dmsSession.ServicePositionUpdateTimers();
        }

        public void ResolveDeferredComponentPositions()
        {
            _context.Send(_DmsResolveDeferredComponentPositions, this);
        }

        private static void _DmsResolveDeferredComponentPositions(object obj)
        {
            ((DmsSession)obj)._dmsSession.ResolveDeferredComponentPositions();
        }

        /// <summary>
        /// Shutdown order: DmsShutdown runs through the context, then the wrapper shuts down, the
        /// key is cleared, and the session is disposed and nulled. Because of this, a later Open
        /// creates a fresh session and a later Dispose skips the session.
        /// </summary>
        public void Close()
        {
            _context.Send(obj => ((DmsSession) obj)._dmsSession.DmsShutdown(), this);
            DeviceDriverWrapper.Shutdown();
            _dmsKey = 0;
            _dmsSession.Dispose();
            _dmsSession = null;
        }

        /// <summary>
        /// Runs inside the context's Send callback, so an exception from constructing the session
        /// object surfaces from Send into Open.
        /// </summary>
        private static void _CreateSession(object sessionAsObject)
        {
            DmsSession session = sessionAsObject as DmsSession;
            if (session != null)
                session._dmsSession = new SyledorDeviceManagerSessionClass();
        }

        public int GetNumberOfAvailableComponents()
        {
            // Assigned inside the callback and valid on return, because Send is synchronous.
            int numberOfAvailableComponents = 0;
            _context.Send(obj =>
                numberOfAvailableComponents = ((DmsSession) obj)._dmsSession.GetNumberOfAvailableComponents(), this);

            return numberOfAvailableComponents;
        }

        /// <summary>
        /// Makes two round trips: the index is mapped to a component ID, then the component is
        /// fetched by that ID. If no component comes back, id is still set, name is null and the
        /// result is Unsupported.
        /// </summary>
        public PeripheralInterface GetComponentInfoFromIndex(int index, out string name, out int id)
        {
            int peripheralID = 0;
            _context.Send(obj =>
                peripheralID = ((DmsSession)obj)._dmsSession.MapIndexToAvailableComponent(index), this);
            id = peripheralID;

            string peripheralName = null;
            PeripheralInterface peripheralInterface = PeripheralInterface.Unsupported;

            _context.Send(obj =>
                                           {
                                               var comp = ((DmsSession)obj)._dmsSession.RequestComponentInterfaceByID(peripheralID);
                                               if (comp != null)
                                               {
                                                   peripheralName = comp.CmpGetName();
                                                   peripheralInterface = _DiscoverPeripheralInterface(comp);
                                                   // The component object is disposed straight after
                                                   // its name and interface are read, still inside the
                                                   // same callback.
                                                   comp.Dispose();
                                               }
                                           }, this);
            name = peripheralName;
            return peripheralInterface;

        }

        /// <summary>
        /// The first matching test wins, in the order Binary, ContinuousExtended, ContinuousBasic,
        /// Discrete, Generic. For example, a component answering true to both continuous tests is
        /// reported as ContinuousExtended. If no test matches, the result is Unsupported.
        /// </summary>
        private static PeripheralInterface _DiscoverPeripheralInterface(SyledorComponentClass peripheral)
        {
            PeripheralInterface inter = PeripheralInterface.Unsupported;

            if (peripheral.IsBinary())
            {
                inter = PeripheralInterface.Binary;
            }
            else if (peripheral.IsContinuousExtended())
            {
                inter = PeripheralInterface.ContinuousExtended;
            }
            else if (peripheral.IsContinuousBasic())
            {
                inter = PeripheralInterface.ContinuousBasic;
            }
            else if (peripheral.IsDiscrete())
            {
                inter = PeripheralInterface.Discrete;
            }
            else if (peripheral.IsGeneric())
            {
                inter = PeripheralInterface.Generic;
            }

            return inter;
        }

        /// <summary>
        /// Returns null when no component has the ID. A component that reports itself initialized
        /// is returned as is. Otherwise it is locked and then initialized with the session key,
        /// each step in its own Send.
        /// </summary>
        internal SyledorComponentClass OpenPeripheralDevice(string deviceName, int componentId)
        {
            SyledorComponentClass component = null;
            _context.Send(obj => component = ((DmsSession)obj)._dmsSession.RequestComponentInterfaceByID(componentId),
                          this);
            if (component != null)
            {
                bool initialized = false;
                _context.Send(obj => initialized = component.CmpGetInitialized(), this);
                if (!initialized)
                {
                    try
                    {
                        _context.Send(obj => component.CmpLock(_dmsKey), this);
                    }
                    catch (ExternalException exception)
                    {
                        // The ExternalException catch also catches COMException, which derives
                        // from it. The failure is reported as fatal and rethrown, wrapped with the
                        // device name.
                        Reporter.HandleException(exception, ExceptionStatus.FatalError);
                        throw new PeripheralDeviceException("Error locking the device component",
                                                            deviceName, exception);
                    }
                    try
                    {
                        _context.Send(obj => component.CmpInitialize(_dmsKey), this);
                    }
                    catch (ExternalException exception)
                    {
                        Reporter.HandleException(exception, ExceptionStatus.FatalError);
                        throw new PeripheralDeviceException("Error initializing the device component",
                                                            deviceName, exception);
                    }
                }
            }
            return component;
        }

        /// <summary>
        /// Reverses OpenPeripheralDevice. A null or uninitialized component is left alone;
        /// otherwise it is uninitialized and then unlocked with the session key. Failures are
        /// reported as fatal and wrapped with the device name, and the component object itself is
        /// not disposed here.
        /// </summary>
        internal void CloseDeviceComponent(string deviceName, SyledorComponentClass component)
        {
            if (component != null)
            {
                bool initialized = false;
                _context.Send(obj => initialized = component.CmpGetInitialized(), this);
                if (initialized)
                {
                    try
                    {
                        _context.Send(obj => component.CmpUninitialize(false, _dmsKey), this);
                    }
                    catch (ExternalException exception)
                    {
                        Reporter.HandleException(exception, ExceptionStatus.FatalError);
                        var ex = new PeripheralDeviceException("Error uninitializing the device component",
                                                            deviceName, exception);
                        throw ex;
                    }

                    try
                    {
                        _context.Send(obj => component.CmpUnlock(_dmsKey), this);
                    }
                    catch (ExternalException exception)
                    {
                        Reporter.HandleException(exception, ExceptionStatus.FatalError);
                        throw new PeripheralDeviceException("Error unlocking the device component",
                                                            deviceName, exception);
                    }
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The lock and the flag make the release happen once. Only an explicit Dispose disposes
        /// the session object; the finalizer passes false and only sets the flag. Unlike Close,
        /// this never calls DmsShutdown.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            lock (this)
            {
                if (!_alreadyDisposed)
                {
                    if (isDisposing && _dmsSession != null)
                    {
                        _dmsSession.Dispose();
                        _dmsSession = null;
                    }
                    _alreadyDisposed = true;
                }
            }
        }

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~DmsSession()
        {
            Dispose(false);
        }
    }
}
