/*
 * Wraps a device component obtained from a DMS session behind an open/close lifecycle and a list
 * of named parameters and functions that callers can read, write or invoke. Open asks the session
 * for the device and lets the subclass build its wrapper on the synchronization context's thread.
 * It then takes the shared component view from that wrapper and fills Parameters, first with
 * subclass entries and then with generic laser and mosaic entries that the component reports as
 * available. Every call into the wrapper or component goes through the context's Send, which runs
 * the delegate synchronously on that context's thread while the caller waits. The typed get, set
 * and call helpers check availability before each operation and skip it when the component does
 * not offer the id. Close tears everything down in stages: parameters, wrapper, session component,
 * then the component view.
 */
using System;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using System.Threading;
using BelleRo.Globals;
using BelleRo.DeviceWrapper;
using BelleRo.ErrorHandling;

namespace BelleRo.Hardware
{
    /// <summary>
    /// Base implementation for peripheral SYLEDOR device types.
    /// </summary>
    internal abstract class PeripheralDeviceBase : DeviceBase
    {
        //private fields
        //
        private readonly DeviceCategory _deviceCategory;
        /// <summary>
        /// Cached polling state, starting as allowed. SetPollingAllowed updates it before talking
        /// to the device and GetPollingAllowed only reads it, so reading the state never queries
        /// the component.
        /// </summary>
        private bool _pollingAllowed = true;

        //construction (protected only, should not be created directly)
        protected PeripheralDeviceBase(SynchronizationContext context, DmsSession dmsSession, string name, int componentID, DeviceCategory deviceCategory)
            : base(context, dmsSession, name, componentID)
        {
            // Stored once and returned unchanged by the Category property; the value comes from
            // the subclass that calls this constructor.
            _deviceCategory = deviceCategory;
        }

        #region protected member variables and methods
        /// <summary>
        /// Set only by Open, from the wrapper built on the context thread, and cleared by Close.
        /// Every typed accessor, availability check and polling call dereferences it, so all of
        /// them need an opened device.
        /// </summary>
        protected SyledorComponentClass SyledorComponent { get; private set; }

        /// <summary>
        /// Guard for subclasses. IsOpen is also defined as Wrapper being non-null, so this throws
        /// exactly when the device is not open.
        /// </summary>
        protected void CheckDeviceExists()
        {
            if (null == Wrapper)
            {
                // The exception carries the device name so the failing device can be told apart
                // from others sharing the session.
                throw new PeripheralDeviceException("Cannot access an uninitialized device", Name );
            }
        }
        #endregion //protected member variables and methods

        #region IPeripheralDevice members
        //IDevice members
        public override DeviceCategory Category { get { return _deviceCategory; } }

        //IDevice members
        public override bool IsOpen { get { return null != Wrapper; } }
        /// <summary>
        /// Opening twice is harmless: the IsOpen check returns early, so the session is not asked
        /// for a second device while a wrapper exists. On success the subclass's CreateParameters
        /// runs before _CreateGenericParameters, so subclass entries come first in Parameters and
        /// may rely on Wrapper and SyledorComponent already being set.
        /// </summary>
        public override void Open()
        {
            //validate input
            if (IsOpen)
            {
                //nothing to do
                return;
            }

            //open the device component from the DMS session
            var device = _dmsSession.OpenPeripheralDevice(Name, ComponentID);
            // A null result from the session becomes a PeripheralDeviceException before any
            // wrapper state changes, so the object stays closed and a later Open can retry.
            if ( null == device )
            {
                // No disposal is needed on this path because the session returned no object.
                throw new PeripheralDeviceException("Open peripheral device failed - return null", Name );
            }

            // Send runs the delegate to completion on the context thread before it returns, so the
            // checks after this block see the results of SetWrapper and ToSyledorComponent. The
            // session's device object is disposed in the finally block right after, whether or not
            // the wrapper was built, so a subclass must not keep using that object after
            // SetWrapper returns.
            try
            {
                //open the interface with a threading context
                //
                //NOTE: the SYLEDOR component wrapper should be created in the same thread 
                //as all the instances created in the wrapper.
                _context.Send(delegate(object obj)
                {
                    // The subclass decides what Wrapper becomes; if it leaves Wrapper null, the
                    // component view is not fetched and the check after the try block rejects the
                    // open.
                    SetWrapper(device);
                    
                    // SyledorComponent is fetched from the wrapper on the same thread that created
                    // the wrapper, keeping both on the context thread.
                    if (null != Wrapper)
                    {
                        //get the common interface parameters for SYLEDOR device components
                        SyledorComponent = Wrapper.ToSyledorComponent();
                    }
                }
                , this);
            }
            catch (System.Runtime.InteropServices.ExternalException ex)
            {
                // Both wrapper failure types get the same handling: reported as recoverable, the
                // wrapper reset, and a PeripheralDeviceException thrown in place of the original.
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Recoverable);
                // Resetting the wrapper keeps IsOpen false after a failed open, so a later Open
                // call goes back to the session instead of returning early.
                SetWrapper(null);
                // The thrown exception carries only a message and the device name; the original
                // goes to the reporter but is not attached as an inner exception, unlike the one
                // thrown by SetPollingAllowed.
                throw new PeripheralDeviceException("Component type error while opening the device", Name );
            }
            catch (DeviceWrapperFailureException ex)
            {
                // Same handling as the ExternalException branch, for failures the wrapper layer
                // raises with its own exception type.
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Recoverable);
                SetWrapper(null);
                throw new PeripheralDeviceException("Component type error while opening the device", Name );
            }
            finally
            {
                //clean up the device
                device.Dispose();
            }

            //test the interface was opened successfully
            if (null == Wrapper || null == SyledorComponent)
            {
                // Reached when no exception escaped the Send but the wrapper or the component view
                // is still null. Both must be set, because the parameter builders and accessors
                // called next dereference SyledorComponent and Usage dereferences Wrapper.
                SetWrapper(null);
                // Unlike the catch branches, nothing is passed to the exception reporter here; the
                // failure is only thrown.
                throw new PeripheralDeviceException("Component type error while opening the device", Name );
            }

            //create device specific parameters
            CreateParameters();

            //create the common device parameters
            _CreateGenericParameters();
        }
        /// <summary>
        /// Closing an unopened device does nothing. Each teardown stage has its own try block, so a
        /// failure in one stage is reported with BestPractice status and swallowed, and the
        /// following stages still run.
        /// </summary>
        public override void Close()
        {
            //validate input
            if (IsOpen)
            {
                // Parameters is cleared and disposed before the wrapper goes away. This releases
                // the entries, and the delegates they hold into this object's accessors, before
                // the component those accessors call is disposed.
                if (null != Parameters)
                {
                    //clear any subscriptions
                    Parameters.Clear();
                    Parameters.Dispose();
                    // After this, Parameters stays null until something assigns it again.
                    Parameters = null;
                }

                // The wrapper is disposed on the context thread, the same thread that created it
                // in Open.
                try
                {
                    //close the wrapper
                    _context.Send(delegate(object obj)
                    {
                        Wrapper.Dispose();
                    }, this);
                }
                catch (System.Runtime.InteropServices.ExternalException ex)
                {
                    // Disposal failures are only reported. The finally block still clears the
                    // wrapper, so IsOpen reads false after Close even when Dispose threw.
                    ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.BestPractice);
                }
                catch (DeviceWrapperFailureException ex)
                {
                    ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.BestPractice);
                }
                finally
                {
                    //release the wrapper
                    SetWrapper(null);
                }

                // The session is told to close the component before the component view itself is
                // disposed. Both steps share one try block, so if the session call throws, the
                // view is not disposed, but the finally block still drops the reference.
                try
                {
                    //close the SYLEDOR device
                    _dmsSession.CloseDeviceComponent(Name, SyledorComponent);

                    // Like the wrapper, the component view is disposed on the context thread.
                    _context.Send(delegate(object obj)
                    {
                        SyledorComponent.Dispose();
                    }, this);
                }
                catch (System.Runtime.InteropServices.ExternalException ex)
                {
                    ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.BestPractice);
                }
                catch (DeviceWrapperFailureException ex)
                {
                    ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.BestPractice);
                }
                finally
                {
                    // This is cleared unconditionally, which keeps SyledorComponent null whenever the
                    // device is closed.
                    SyledorComponent = null;
                }
            }
        }

        //public member functions
        //
        public override DeviceUsage Usage
        {
            // This getter needs an open device, because it reads Wrapper without a null check. The
            // usage text is fetched on the context thread and converted to a DeviceUsage
            // afterwards, on the caller's thread.
            get
            {
                // This local is captured by the delegate. Send returns only after the delegate has
                // run, so the local holds the wrapper's answer when it is converted.
                string usage = null;

                // The state argument is this, so casting obj inside the delegate yields this same
                // instance.
                _context.Send(delegate(object obj) { usage = ((PeripheralDeviceBase)obj).Wrapper.CmpGetUsage(); }, this);

                return DeviceUsageFromString(usage);
            } 
        }
        #endregion //IPeripheralDevice members

        #region protected member functions

        //set polling allowable state
        //-------------------------------------------------
        protected void SetPollingAllowed(DeviceParameterId unusedId, bool pollingAllowed)
        {
            //always set state
            _pollingAllowed = pollingAllowed;

            // The cached flag is written before any device call. Only
            // DeviceWrapperFailureException is caught; any other failure from Send propagates
            // unchanged. In either case the flag already holds the requested value, so
            // GetPollingAllowed reports the request even when the component never applied it.
            try
            {
                // There is no check that the state changed, so passing the current value sends the
                // same resume or halt command again.
                if (pollingAllowed)
                {
                    // The id argument is ignored. Its only role is to give this method and
                    // GetPollingAllowed the same id-plus-value shape as the typed accessors that
                    // are handed to PeripheralDeviceParameter.
                    _context.Send(delegate(object obj)
                    {
                        //restart all polling
                        ((PeripheralDeviceBase)obj).SyledorComponent.ResumePolling();

                    }, this); 
                }
                else
                {
                    _context.Send(delegate(object obj)
                    {
                        //stop all polling
                        ((PeripheralDeviceBase)obj).SyledorComponent.HaltPolling();

                    }, this); 
                }
            }
            catch (DeviceWrapperFailureException ex)
            {
                //all attempts to set parameter failed
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Recoverable);
                // The failure is first reported as recoverable, then rethrown wrapped with the
                // device name, with the original kept as the inner exception.
                throw new PeripheralDeviceException("Failed to set polling allowable state", Name, ex );
            }
        }

        //get polling allowable state
        //-------------------------------------------------
        protected bool GetPollingAllowed(DeviceParameterId unusedId)
        {
            //always return the current cached value
            return _pollingAllowed;
        }
        #endregion //protected member functions

        #region private member functions

        //create SYLEDOR generic parameters
        //-------------------------------------------------
        void _CreateGenericParameters()
        {
            ///////////////////////////////////////////////////
            // Configure the MetaLaser
            if ( 
                SyledorComponent.IsGeneric() || DeviceUsage.Laser == Usage)
            {
                ///////////////////////////////////////////////////
                // Laser general parameters
                
                if ( SyledorComponent.IsParameterAvailable(DeviceParameterId.LaserSetDeferredX ))
                {
                    // This whole block runs only when the component reports itself generic or its
                    // usage is Laser. IsGeneric is tested first, so for generic components the
                    // Usage round trip through the wrapper is skipped. Each entry is added only if
                    // the component reports its id as available, and entries are appended in this
                    // order after the subclass's. This one is write-only: a setter is given and
                    // the getter is null.
                    Parameters.Add(new PeripheralDeviceParameter<double>("LaserSetDeferredX",
                         UserStrings.LaserSetDeferredXDisplayName,
                         UserStrings.LaserSetDeferredXDescription, new Action<DeviceParameterId, double>(SetDoubleParameter), null,
                         DeviceParameterId.LaserSetDeferredX));
                }

                if (SyledorComponent.IsParameterAvailable(DeviceParameterId.LaserGetDeferredXMin))
                {
                    // The min and max entries are read-only, with a null setter and
                    // GetDoubleParameter as getter. They expose the component's limits but do not
                    // enforce them on the deferred setters.
                    Parameters.Add(new PeripheralDeviceParameter<double>("LaserGetDeferredXMin",
                         UserStrings.LaserGetDeferredXMinDisplayName,
                         UserStrings.LaserGetDeferredXMinDescription, null, new Func<DeviceParameterId, double>(GetDoubleParameter),
                         DeviceParameterId.LaserGetDeferredXMin));
                }

                if (SyledorComponent.IsParameterAvailable(DeviceParameterId.LaserGetDeferredXMax))
                {
                    Parameters.Add(new PeripheralDeviceParameter<double>("LaserGetDeferredXMax",
                         UserStrings.LaserGetDeferredXMaxDisplayName,
                         UserStrings.LaserGetDeferredXMaxDescription, null, new Func<DeviceParameterId, double>(GetDoubleParameter),
                         DeviceParameterId.LaserGetDeferredXMax));
                }


                // Y mirrors the X entries: the set entry is write-only and the min and max entries
                // that follow are read-only.
                if (SyledorComponent.IsParameterAvailable(DeviceParameterId.LaserSetDeferredY))
                {
                    Parameters.Add(new PeripheralDeviceParameter<double>("LaserSetDeferredY",
                         UserStrings.LaserSetDeferredYDisplayName,
                         UserStrings.LaserSetDeferredYDescription, new Action<DeviceParameterId, double>(SetDoubleParameter), null,
                         DeviceParameterId.LaserSetDeferredY));
                }

                if (SyledorComponent.IsParameterAvailable(DeviceParameterId.LaserGetDeferredYMin))
                {
                    Parameters.Add(new PeripheralDeviceParameter<double>("LaserGetDeferredYMin",
                         UserStrings.LaserGetDeferredYMinDisplayName,
                         UserStrings.LaserGetDeferredYMinDescription, null, new Func<DeviceParameterId, double>(GetDoubleParameter),
                         DeviceParameterId.LaserGetDeferredYMin));
                }

                if (SyledorComponent.IsParameterAvailable(DeviceParameterId.LaserGetDeferredYMax))
                {
                    Parameters.Add(new PeripheralDeviceParameter<double>("LaserGetDeferredYMax",
                         UserStrings.LaserGetDeferredYMaxDisplayName,
                         UserStrings.LaserGetDeferredYMaxDescription, null, new Func<DeviceParameterId, double>(GetDoubleParameter),
                         DeviceParameterId.LaserGetDeferredYMax));
                }

                // The rest position and pulse offset bounds follow the same read-only pattern,
                // each gated on its own id.
                if ( SyledorComponent.IsParameterAvailable(DeviceParameterId.LaserGetRestPositionXMin))
                {
                    Parameters.Add(new PeripheralDeviceParameter<double>("LaserGetRestPositionXMin",
                         UserStrings.LaserGetRestPositionXMinDisplayName,
                         UserStrings.LaserGetRestPositionXMinDescription, null, new Func<DeviceParameterId, double>(GetDoubleParameter),
                         DeviceParameterId.LaserGetRestPositionXMin));
                }

                if ( SyledorComponent.IsParameterAvailable(DeviceParameterId.LaserGetRestPositionXMax))
                {
                    Parameters.Add(new PeripheralDeviceParameter<double>("LaserGetRestPositionXMax",
                         UserStrings.LaserGetRestPositionXMaxDisplayName,
                         UserStrings.LaserGetRestPositionXMaxDescription, null, new Func<DeviceParameterId, double>(GetDoubleParameter),
                         DeviceParameterId.LaserGetRestPositionXMax));
                }

                if ( SyledorComponent.IsParameterAvailable(DeviceParameterId.LaserGetRestPositionYMin))
                {
                    Parameters.Add(new PeripheralDeviceParameter<double>("LaserGetRestPositionYMin",
                         UserStrings.LaserGetRestPositionYMinDisplayName,
                         UserStrings.LaserGetRestPositionYMinDescription, null, new Func<DeviceParameterId, double>(GetDoubleParameter),
                         DeviceParameterId.LaserGetRestPositionYMin));
                }

                if ( SyledorComponent.IsParameterAvailable(DeviceParameterId.LaserGetRestPositionYMax))
                {
                    Parameters.Add(new PeripheralDeviceParameter<double>("LaserGetRestPositionYMax",
                         UserStrings.LaserGetRestPositionYMaxDisplayName,
                         UserStrings.LaserGetRestPositionYMaxDescription, null, new Func<DeviceParameterId, double>(GetDoubleParameter),
                         DeviceParameterId.LaserGetRestPositionYMax));
                }

                if (SyledorComponent.IsParameterAvailable(DeviceParameterId.LaserGetPulseOffsetXMin))
                {
                    Parameters.Add(new PeripheralDeviceParameter<double>("LaserGetPulseOffsetXMin",
                         UserStrings.LaserGetPulseOffsetXMinDisplayName,
                         UserStrings.LaserGetPulseOffsetXMinDescription, null, new Func<DeviceParameterId, double>(GetDoubleParameter),
                         DeviceParameterId.LaserGetPulseOffsetXMin));
                }

                if (SyledorComponent.IsParameterAvailable(DeviceParameterId.LaserGetPulseOffsetXMax))
                {
                    Parameters.Add(new PeripheralDeviceParameter<double>("LaserGetPulseOffsetXMax",
                         UserStrings.LaserGetPulseOffsetXMaxDisplayName,
                         UserStrings.LaserGetPulseOffsetXMaxDescription, null, new Func<DeviceParameterId, double>(GetDoubleParameter),
                         DeviceParameterId.LaserGetPulseOffsetXMax));
                }

                if (SyledorComponent.IsParameterAvailable(DeviceParameterId.LaserGetPulseOffsetYMin))
                {
                    Parameters.Add(new PeripheralDeviceParameter<double>("LaserGetPulseOffsetYMin",
                         UserStrings.LaserGetPulseOffsetYMinDisplayName,
                         UserStrings.LaserGetPulseOffsetYMinDescription, null, new Func<DeviceParameterId, double>(GetDoubleParameter),
                         DeviceParameterId.LaserGetPulseOffsetYMin));
                }

                if (SyledorComponent.IsParameterAvailable(DeviceParameterId.LaserGetPulseOffsetYMax))
                {
                    Parameters.Add(new PeripheralDeviceParameter<double>("LaserGetPulseOffsetYMax",
                         UserStrings.LaserGetPulseOffsetYMaxDisplayName,
                         UserStrings.LaserGetPulseOffsetYMaxDescription, null, new Func<DeviceParameterId, double>(GetDoubleParameter),
                         DeviceParameterId.LaserGetPulseOffsetYMax));
                }

                if ( SyledorComponent.IsParameterAvailable(DeviceParameterId.LaserPulseExposureInMsec))
                {
                    // This is the first generic entry with both setter and getter, so exposure can
                    // be written and read back.
                    Parameters.Add(new PeripheralDeviceParameter<double>("LaserPulseExposureInMsec",
                         UserStrings.LaserPulseExposureInMSecDisplayName,
                         UserStrings.LaserPulseExposureInMSecDescription, new Action<DeviceParameterId, double>(SetDoubleParameter), new Func<DeviceParameterId, double> (GetDoubleParameter),
                         DeviceParameterId.LaserPulseExposureInMsec));
                }

                if ( SyledorComponent.IsParameterAvailable(DeviceParameterId.LaserPulseCount))
                {
                    // Int-typed entries go through SetIntParameter and GetIntParameter, which call
                    // the component's long parameter methods. For example, if LaserPulseCount
                    // became unavailable after opening, a read would return 0 without calling
                    // GetLongParameter.
                    Parameters.Add(new PeripheralDeviceParameter<int>("LaserPulseCount",
                         UserStrings.LaserPulseCountDisplayName,
                         UserStrings.LaserPulseCountDescription, new Action<DeviceParameterId, int>(SetIntParameter), new Func<DeviceParameterId, int>(GetIntParameter),
                         DeviceParameterId.LaserPulseCount));
                }

                ///////////////////////////////////////////////////
                //BelleRo.Hardware.Laser properties
                if ( SyledorComponent.IsParameterAvailable(DeviceParameterId.LaserGetCanPulseAndAcquireAtSameTime))
                {
                    // Read-only flags use GetBoolParameter. An unavailable id reads as false,
                    // which looks the same as a real false from the device.
                    Parameters.Add(new PeripheralDeviceParameter<bool>("LaserGetCanPulseAndAcquireAtSameTime",
                         UserStrings.LaserGetCanPulseAndAcquireAtSameTimeDisplayName,
                         UserStrings.LaserGetCanPulseAndAcquireAtSameTimeDescription, null, new Func<DeviceParameterId, bool>(GetBoolParameter),
                         DeviceParameterId.LaserGetCanPulseAndAcquireAtSameTime));
                }

                if ( SyledorComponent.IsParameterAvailable(DeviceParameterId.LaserGetPulseInProgress))
                {
                    Parameters.Add(new PeripheralDeviceParameter<bool>("LaserGetPulseInProgress",
                         UserStrings.LaserGetPulseInProgressDisplayName,
                         UserStrings.LaserGetPulseInProgressDescription, null, new Func<DeviceParameterId, bool>(GetBoolParameter),
                         DeviceParameterId.LaserGetPulseInProgress));
                }

                if ( SyledorComponent.IsParameterAvailable(DeviceParameterId.LaserSetPulseShapeScanPointCount))
                {
                    // The scan point and line counts are write-only ints, with no getter.
                    Parameters.Add(new PeripheralDeviceParameter<int>("LaserSetPulseShapeScanPointCount",
                         UserStrings.LaserPulseShapeScanPointCountDisplayName,
                         UserStrings.LaserPulseShapeScanPointCountDescription, new Action<DeviceParameterId, int>(SetIntParameter), null,
                         DeviceParameterId.LaserSetPulseShapeScanPointCount));
                }

                if ( SyledorComponent.IsParameterAvailable(DeviceParameterId.LaserSetPulseShapeScanLineCount))
                {
                    Parameters.Add(new PeripheralDeviceParameter<int>("LaserSetPulseShapeScanLineCount",
                         UserStrings.LaserPulseShapeScanLineCountDisplayName,
                         UserStrings.LaserPulseShapeScanLineCountDescription, new Action<DeviceParameterId, int>(SetIntParameter), null,
                         DeviceParameterId.LaserSetPulseShapeScanLineCount));
                }


                ///////////////////////////////////////////////////
                // Laser Functions
                //BelleRo.Hardware.Laser methods
                if ( SyledorComponent.IsFunctionAvailable(DeviceFunctionId.LaserPulse))
                {
                    // Function entries take CallFunction bound to their own id. CallFunction
                    // checks availability again at invocation time and does nothing when the
                    // function is missing, so the check here only decides whether the entry is
                    // listed.
                    Parameters.Add(new PeripheralDeviceFunction("LaserPulse",
                         UserStrings.LaserPulseDisplayName,
                         UserStrings.LaserPulseDescription, new Action<DeviceFunctionId>(CallFunction),
                         DeviceFunctionId.LaserPulse));
                
                }

                if ( SyledorComponent.IsFunctionAvailable(DeviceFunctionId.LaserPulseAtXY))
                {
                    Parameters.Add(new PeripheralDeviceFunction("LaserPulseAtXY",
                         UserStrings.LaserPulseAtXYDisplayName,
                         UserStrings.LaserPulseAtXYDescription, new Action<DeviceFunctionId>(CallFunction),
                         DeviceFunctionId.LaserPulseAtXY));
                }

                if (SyledorComponent.IsFunctionAvailable(DeviceFunctionId.LaserPulseShapes))
                {
                    Parameters.Add(new PeripheralDeviceFunction("LaserPulseShapes",
                         UserStrings.LaserPulseShapesDisplayName,
                         UserStrings.LaserPulseShapesDescription, new Action<DeviceFunctionId>(CallFunction),
                         DeviceFunctionId.LaserPulseShapes));
                }

                if ( SyledorComponent.IsFunctionAvailable(DeviceFunctionId.LaserPulseShapesAsyncStart))
                {
                    Parameters.Add(new PeripheralDeviceFunction("LaserPulseShapesAsyncStart",
                         UserStrings.LaserPulseShapesAsyncStartDisplayName,
                         UserStrings.LaserPulseShapesAsyncStartDescription, new Action<DeviceFunctionId>(CallFunction),
                         DeviceFunctionId.LaserPulseShapesAsyncStart));
                }

                if ( SyledorComponent.IsFunctionAvailable(DeviceFunctionId.LaserPulseShapesAsyncHalt))
                {
                    Parameters.Add(new PeripheralDeviceFunction("LaserPulseShapesAsyncHalt",
                         UserStrings.LaserPulseShapesAsyncHaltDisplayName,
                         UserStrings.LaserPulseShapesAsyncHaltDescription, new Action<DeviceFunctionId>(CallFunction),
                         DeviceFunctionId.LaserPulseShapesAsyncHalt));
                }
                
                //BelleRo.Hardware.MicropointLaser SYLEDOR device whose wrapper is a unique class
                if (SyledorComponent.IsFunctionAvailable(DeviceFunctionId.LaserMoveToXY))
                {
                    // Like the other functions, this is listed only when the component reports it,
                    // whatever the device's usage.
                    Parameters.Add(new PeripheralDeviceFunction("LaserMoveToXY",
                         UserStrings.LaserMoveToXYDisplayName,
                         UserStrings.LaserMoveToXYDescription, new Action<DeviceFunctionId>(CallFunction),
                         DeviceFunctionId.LaserMoveToXY));
                }

                if (SyledorComponent.IsFunctionAvailable(DeviceFunctionId.LaserAddShapeVertexPoint))
                {
                    Parameters.Add(new PeripheralDeviceFunction("LaserAddShapeVertexPoint",
                         UserStrings.LaserAddShapeVertexPointDisplayName,
                         UserStrings.LaserAddShapeVertexPointDescription, new Action<DeviceFunctionId>(CallFunction),
                         DeviceFunctionId.LaserAddShapeVertexPoint));
                }

                if (SyledorComponent.IsFunctionAvailable(DeviceFunctionId.LaserDefineShapePoints))
                {
                    Parameters.Add(new PeripheralDeviceFunction("LaserDefineShapePoints",
                         UserStrings.LaserDefineShapePointsDisplayName,
                         UserStrings.LaserDefineShapePointsDescription, new Action<DeviceFunctionId>(CallFunction),
                         DeviceFunctionId.LaserDefineShapePoints));
                }

                if (SyledorComponent.IsFunctionAvailable(DeviceFunctionId.LaserDefineShapePolygon))
                {
                    Parameters.Add(new PeripheralDeviceFunction("LaserDefineShapePolygon",
                         UserStrings.LaserDefineShapePolygonDisplayName,
                         UserStrings.LaserDefineShapePolygonDescription, new Action<DeviceFunctionId>(CallFunction),
                         DeviceFunctionId.LaserDefineShapePolygon));
                }

                if (SyledorComponent.IsFunctionAvailable(DeviceFunctionId.LaserDefineShapePolyline))
                {
                    Parameters.Add(new PeripheralDeviceFunction("LaserDefineShapePolyline",
                         UserStrings.LaserDefineShapePolylineDisplayName,
                         UserStrings.LaserDefineShapePolylineDescription, new Action<DeviceFunctionId>(CallFunction),
                         DeviceFunctionId.LaserDefineShapePolyline));
                }

                if (SyledorComponent.IsFunctionAvailable(DeviceFunctionId.LaserUploadDefinedShapes))
                {
                    Parameters.Add(new PeripheralDeviceFunction("LaserUploadDefinedShapes",
                         UserStrings.LaserUploadDefinedShapesDisplayName,
                         UserStrings.LaserUploadDefinedShapesDescription, new Action<DeviceFunctionId>(CallFunction),
                         DeviceFunctionId.LaserUploadDefinedShapes));
                }


                ///////////////////////////////////////////////////
                // MetaLaser Parameters
                // NOTE:
                // we can't know about the order of the "change parameter" functions, so we store them in the base 
                // device to which any device can add parameter/function pairs to associate the two
                //
                if (SyledorComponent.IsFunctionAvailable(DeviceFunctionId.LaserSetRestPositionToX))
                {
                    // The three rest-position branches form an else-if chain, so only the first
                    // available form gets entries. For a component reporting both
                    // LaserSetRestPositionToX and LaserSetRestPositionToXY, only this branch runs
                    // and one entry, LaserSetRestPositionX, is added. The entry writes through
                    // LaserSetDeferredX, the same id as the plain LaserSetDeferredX entry, and is
                    // paired with the rest-position function through SetActivationFunction.
                    PeripheralDeviceParameter<double> laserRestX = new PeripheralDeviceParameter<double>("LaserSetRestPositionX",
                         UserStrings.LaserSetRestPositionToXDisplayName,
                         UserStrings.LaserSetRestPositionToXDescription, new Action<DeviceParameterId, double>(SetDoubleParameter), null,
                            DeviceParameterId.LaserSetDeferredX);
                    laserRestX.SetActivationFunction(DeviceFunctionId.LaserSetRestPositionToX, CallFunction);
                    Parameters.Add(laserRestX);
                }
                else if (SyledorComponent.IsFunctionAvailable(DeviceFunctionId.LaserSetRestPositionToY))
                {
                    PeripheralDeviceParameter<double> laserRestY = new PeripheralDeviceParameter<double>("LaserSetRestPositionY",
                         UserStrings.LaserSetRestPositionToYDisplayName,
                         UserStrings.LaserSetRestPositionToYDescription, new Action<DeviceParameterId, double>(SetDoubleParameter), null,
                            DeviceParameterId.LaserSetDeferredY);
                    laserRestY.SetActivationFunction(DeviceFunctionId.LaserSetRestPositionToY, CallFunction);
                    Parameters.Add(laserRestY);
                }
                else if (SyledorComponent.IsFunctionAvailable(DeviceFunctionId.LaserSetRestPositionToXY))
                {
                    // The XY form creates two entries that write the deferred X and Y ids, share
                    // one activation function, and are each linked to the other.
                    PeripheralDeviceParameter<double> laserRestX = new PeripheralDeviceParameter<double>("LaserSetRestPositionX",
                         UserStrings.LaserSetRestPositionToXDisplayName,
                         UserStrings.LaserSetRestPositionToXDescription, new Action<DeviceParameterId, double>(SetDoubleParameter), null,
                            DeviceParameterId.LaserSetDeferredX);
                    PeripheralDeviceParameter<double> laserRestY = new PeripheralDeviceParameter<double>("LaserSetRestPositionY",
                         UserStrings.LaserSetRestPositionToYDisplayName,
                         UserStrings.LaserSetRestPositionToYDescription, new Action<DeviceParameterId, double>(SetDoubleParameter), null,
                            DeviceParameterId.LaserSetDeferredY);

                    laserRestX.SetActivationFunction(DeviceFunctionId.LaserSetRestPositionToXY, CallFunction);
                    // Each link is set before its entry is added; laserRestY is linked back to
                    // laserRestX below, so the pairing goes both ways.
                    laserRestX.SetLinkedParameter(laserRestY);
                    Parameters.Add(laserRestX);

                    laserRestY.SetActivationFunction(DeviceFunctionId.LaserSetRestPositionToXY, CallFunction);
                    laserRestY.SetLinkedParameter(laserRestX);
                    Parameters.Add(laserRestY);
                }

                // The move-to-rest chain is separate from the set-rest chain, so one component can
                // get entries from both. Their X entries then write the same LaserSetDeferredX id
                // and differ only in the function they activate.
                if (SyledorComponent.IsFunctionAvailable(DeviceFunctionId.LaserMoveToRestPositionX))
                {
                    PeripheralDeviceParameter<double> laserRestX = new PeripheralDeviceParameter<double>("LaserMoveRestPositionX",
                         UserStrings.LaserMoveToRestPositionXDisplayName,
                         UserStrings.LaserMoveToRestPositionXDescription, new Action<DeviceParameterId, double>(SetDoubleParameter), null,
                            DeviceParameterId.LaserSetDeferredX);
                    
                    laserRestX.SetActivationFunction(DeviceFunctionId.LaserMoveToRestPositionX, CallFunction);
                    Parameters.Add(laserRestX);
                }
                else if (SyledorComponent.IsFunctionAvailable(DeviceFunctionId.LaserMoveToRestPositionY))
                {
                    PeripheralDeviceParameter<double> laserRestY = new PeripheralDeviceParameter<double>("LaserMoveRestPositionY",
                         UserStrings.LaserMoveToRestPositionYDisplayName,
                         UserStrings.LaserMoveToRestPositionYDescription, new Action<DeviceParameterId, double>(SetDoubleParameter), null,
                            DeviceParameterId.LaserSetDeferredY);
                    
                    laserRestY.SetActivationFunction(DeviceFunctionId.LaserMoveToRestPositionY, CallFunction);
                    Parameters.Add(laserRestY);
                }
                else if (SyledorComponent.IsFunctionAvailable(DeviceFunctionId.LaserMoveToRestPositionXY))
                {
                    PeripheralDeviceParameter<double> laserRestX = new PeripheralDeviceParameter<double>("LaserMoveRestPositionX",
                         UserStrings.LaserMoveToRestPositionXDisplayName,
                         UserStrings.LaserMoveToRestPositionXDescription, new Action<DeviceParameterId, double>(SetDoubleParameter), null,
                            DeviceParameterId.LaserSetDeferredX);
                    PeripheralDeviceParameter<double> laserRestY = new PeripheralDeviceParameter<double>("LaserMoveRestPositionY",
                         UserStrings.LaserMoveToRestPositionYDisplayName,
                         UserStrings.LaserMoveToRestPositionYDescription, new Action<DeviceParameterId, double>(SetDoubleParameter), null,
                            DeviceParameterId.LaserSetDeferredY);

                    laserRestX.SetActivationFunction(DeviceFunctionId.LaserMoveToRestPositionXY, CallFunction);
                    laserRestX.SetLinkedParameter(laserRestY);
                    Parameters.Add(laserRestX);

                    laserRestY.SetActivationFunction(DeviceFunctionId.LaserMoveToRestPositionXY, CallFunction);
                    laserRestY.SetLinkedParameter(laserRestX);
                    Parameters.Add(laserRestY);
                }

                // Pulse offset comes only in the XY form, always as a linked pair writing the
                // deferred X and Y ids with a shared activation function.
                if ( SyledorComponent.IsFunctionAvailable(DeviceFunctionId.LaserSetPulseOffsetToXY))
                {
                    PeripheralDeviceParameter<double> laserOffsetX = new PeripheralDeviceParameter<double>("LaserSetPulseOffsetX",
                         UserStrings.LaserSetPulseOffsetXDisplayName,
                         UserStrings.LaserSetPulseOFfsetXDescription, new Action<DeviceParameterId, double>(SetDoubleParameter), null,
                            DeviceParameterId.LaserSetDeferredX);
                    PeripheralDeviceParameter<double> laserOffsetY = new PeripheralDeviceParameter<double>("LaserSetPulseOffsetY",
                         UserStrings.LaserSetPulseOffsetYDisplayName,
                         UserStrings.LaserSetPulseOFfsetYDescription, new Action<DeviceParameterId, double>(SetDoubleParameter), null,
                            DeviceParameterId.LaserSetDeferredY);
                    
                    laserOffsetX.SetActivationFunction(DeviceFunctionId.LaserSetPulseOffsetToXY, CallFunction);
                    laserOffsetX.SetLinkedParameter(laserOffsetY);
                    Parameters.Add(laserOffsetX);
                    
                    laserOffsetY.SetActivationFunction(DeviceFunctionId.LaserSetPulseOffsetToXY, CallFunction);
                    laserOffsetY.SetLinkedParameter(laserOffsetX);
                    Parameters.Add(laserOffsetY);
                }


                /////////////////////////////////////////////////////////
                // Configure the MicropointLaser
                // 
                if (SyledorComponent.IsParameterAvailable(DeviceParameterId.MicropointLaserAttenuationValue))
                {
                    // Attenuation is a write-only double. The adjust function below is listed
                    // separately and gated on its own id.
                    Parameters.Add(new PeripheralDeviceParameter<double>("MicropointLaserAttenuationValue",
                         UserStrings.MicropointLaserSetAttenuationDisplayName,
                         UserStrings.MicropointLaserSetAttenuationDescription, new Action<DeviceParameterId, double>(SetDoubleParameter), null,
                         DeviceParameterId.MicropointLaserAttenuationValue));
                }

                if (SyledorComponent.IsFunctionAvailable(DeviceFunctionId.MicropointLaserAdjustAttenuation))
                {
                    Parameters.Add(new PeripheralDeviceFunction("MicropointLaserAdjustAttenuation",
                         UserStrings.MicropointLaserAdjustAttenuationDisplayName,
                         UserStrings.MicropointLaserAdjustAttenuationDescription, new Action<DeviceFunctionId>(CallFunction), DeviceFunctionId.MicropointLaserAdjustAttenuation));
                }


                ///////////////////////////////////////////////////
                // MicropointLaser Parameters
                if ( SyledorComponent.IsParameterAvailable(DeviceParameterId.MicropointMosaicMaskWidth))
                {
                    // The mask width and height are read-only ints, read through the long
                    // parameter calls.
                    Parameters.Add(new PeripheralDeviceParameter<int>("MicropointMosaicMaskWidth",
                         UserStrings.GetMosaicMaskWidthDisplayName,
                         UserStrings.GetMosaicMaskWidthDescription, null, new Func<DeviceParameterId, int>(GetIntParameter),
                         DeviceParameterId.MicropointMosaicMaskWidth));
                }

                if ( SyledorComponent.IsParameterAvailable(DeviceParameterId.MicropointMosaicMaskHeight))
                {
                    Parameters.Add(new PeripheralDeviceParameter<int>("MicropointMosaicMaskHeight",
                         UserStrings.GetMosaicMaskHeightDisplayName,
                         UserStrings.GetMosaicMaskHeightDescription, null, new Func<DeviceParameterId, int>(GetIntParameter),
                         DeviceParameterId.MicropointMosaicMaskHeight));
                }

                if (SyledorComponent.IsParameterAvailable(DeviceParameterId.MicropointMosaicMask))
                {
                    // The setter is _SetMosaicMask, declared with the base Pixels type. The method
                    // group still converts to an Action taking Pixels8, because a Pixels parameter
                    // accepts a Pixels8 argument.
                    Parameters.Add(new PeripheralDeviceParameter<Utilities.Image.Pixels8>("MicropointMosaicMask",
                         UserStrings.MosaicMaskDisplayName,
                         UserStrings.MosaicMaskDescription, new Action<DeviceParameterId, Utilities.Image.Pixels8>(_SetMosaicMask), null,
                         DeviceParameterId.MicropointMosaicMask));
                }

                if (SyledorComponent.IsParameterAvailable(DeviceParameterId.MicropointMosaicExternalTrigger))
                {
                    // The external trigger is an int with both setter and getter, so it can be
                    // written and read back.
                    Parameters.Add(new PeripheralDeviceParameter<int>("MicropointMosaicExternalTrigger",
                         UserStrings.MosaicExternalTriggerDisplayName,
                         UserStrings.MosaicExternalTriggerDescription, new Action<DeviceParameterId, int>(SetIntParameter), new Func<DeviceParameterId, int>(GetIntParameter) ,
                         DeviceParameterId.MicropointMosaicExternalTrigger));
                }

                ///////////////////////////////////////////////////
                // MicropointLaser Functions
                //BelleRo.Hardware.Mosaic
                if (SyledorComponent.IsFunctionAvailable(DeviceFunctionId.MosaicWaitUntilAsynchronousMoveComplete))
                {
                    // Each mosaic function entry is gated on its own function id and invoked
                    // through CallFunction, like the laser functions above.
                    Parameters.Add(new PeripheralDeviceFunction("MosaicWaitUntilAsynchronousMoveComplete",
                         UserStrings.LaserMoveToXDisplayName,
                         UserStrings.LaserMoveToXDescription, new Action<DeviceFunctionId>(CallFunction),
                         DeviceFunctionId.MosaicWaitUntilAsynchronousMoveComplete));
                }

                if (SyledorComponent.IsFunctionAvailable(DeviceFunctionId.MosaicTransferBlackMask))
                {
                    Parameters.Add(new PeripheralDeviceFunction("MosaicTransferBlackMask",
                         UserStrings.LaserMoveToXDisplayName,
                         UserStrings.LaserMoveToXDescription, new Action<DeviceFunctionId>(CallFunction),
                         DeviceFunctionId.MosaicTransferBlackMask));
                }

                if (SyledorComponent.IsFunctionAvailable(DeviceFunctionId.MosaicTransferWhiteMask))
                {
                    Parameters.Add(new PeripheralDeviceFunction("MosaicTransferWhiteMask",
                         UserStrings.LaserMoveToXDisplayName,
                         UserStrings.LaserMoveToXDescription, new Action<DeviceFunctionId>(CallFunction),
                         DeviceFunctionId.MosaicTransferWhiteMask));
                }

                if (SyledorComponent.IsFunctionAvailable(DeviceFunctionId.MosaicTransferLatestMask))
                {
                    Parameters.Add(new PeripheralDeviceFunction("MosaicTransferLatestMask",
                         UserStrings.LaserMoveToXDisplayName,
                         UserStrings.LaserMoveToXDescription, new Action<DeviceFunctionId>(CallFunction),
                         DeviceFunctionId.MosaicTransferLatestMask));
                }

                if (SyledorComponent.IsFunctionAvailable(DeviceFunctionId.MosaicPulseLatestMask))
                {
                    Parameters.Add(new PeripheralDeviceFunction("MosaicPulseLatestMask",
                        UserStrings.LaserMoveToXDisplayName,
                        UserStrings.LaserMoveToXDescription, new Action<DeviceFunctionId>(CallFunction),
                        DeviceFunctionId.MosaicPulseLatestMask));
                }
            }
        }

        //set the mosaic mask
        //-------------------------------------------------
        private void _SetMosaicMask(DeviceParameterId parameterId, Utilities.Image.Pixels value)
        {
            //query availability
            var isSupported = false;
            // Availability is queried on the context thread, and the value is narrowed to Pixels8
            // on the caller's thread. If the id is unsupported or the value is not a Pixels8,
            // including null, nothing is sent and no error is raised.
            _context.Send(delegate(object obj) { isSupported = SyledorComponent.IsParameterAvailable(parameterId); }, this);
            
            //get needed subtype
            var pixels8 = value as Utilities.Image.Pixels8;
            
            //send the set 
            if ( isSupported && null != pixels8)
            {
                // The delegate captures parameterId and the narrowed pixels8 and hands them to
                // SetMaskParameter on the context thread.
                _context.Send(delegate(object obj) { SyledorComponent.SetMaskParameter(parameterId, pixels8); }, this);
            }
        }
        #endregion //private member functions

        #region strongly typed accessors for interface methods and properties

        //get/set helpers using SYLEDOR device component parameter details
        //-------------------------------------------------
        protected double GetDoubleParameter(DeviceParameterId parameterId)
        {
            //query availability
            var isSupported = false;
            // All typed accessors follow this pattern: one Send to check availability, then a
            // second Send for the operation, so every access makes two round trips to the context
            // thread. They need an open device, because SyledorComponent is null after Close.
            _context.Send(delegate(object obj) { isSupported = SyledorComponent.IsParameterAvailable(parameterId); }, this);
            
            //define the values here to pull from the callback
            var value = 0.0;
            // Unsupported ids fall through to the default: 0.0 here, 0 for ints, false for bools
            // and an empty string for strings. Callers cannot tell these apart from real values.
            if ( isSupported)
            {
                // The result is written into the captured local; Send returns only after this
                // assignment has run.
                _context.Send(delegate(object obj) { value = SyledorComponent.GetDoubleParameter(parameterId); }, this);
            }

            return value;
        }

        /// <summary>
        /// Setters silently do nothing for unsupported ids. The value is captured by the delegate
        /// and passed on unchanged.
        /// </summary>
        protected void SetDoubleParameter(DeviceParameterId parameterId, double value)
        {
            //query availability
            var isSupported = false;
            _context.Send(delegate(object obj) { isSupported = SyledorComponent.IsParameterAvailable(parameterId); }, this);
            
            //send the set 
            if (isSupported)
            {
                _context.Send(
                    delegate(object obj) { SyledorComponent.SetDoubleParameter(parameterId, value); }, this);
            }
            
        }

        /// <summary>
        /// Ints are read through the component's GetLongParameter.
        /// </summary>
        protected int GetIntParameter(DeviceParameterId parameterId)
        {
            //query availability
            var isSupported = false;
            _context.Send(delegate(object obj) { isSupported = SyledorComponent.IsParameterAvailable(parameterId); }, this);
            
            //define the values here to pull from the callback
            var value = 0;
            if (isSupported)
            {
                _context.Send(delegate(object obj) { value = SyledorComponent.GetLongParameter(parameterId); }, this);
            }

            return value;
        }

        /// <summary>
        /// The int value is passed to SetLongParameter; no range check happens here.
        /// </summary>
        protected void SetIntParameter(DeviceParameterId parameterId, int value)
        {
            //query availability
            var isSupported = false;
            _context.Send(delegate(object obj) { isSupported = SyledorComponent.IsParameterAvailable(parameterId); }, this);
            
            //send the set 
            if (isSupported)
            {
                _context.Send(
                    delegate(object obj) { SyledorComponent.SetLongParameter(parameterId, value); }, this);
            }
        }

        /// <summary>
        /// Same two-step pattern as the other setters, using the component's boolean call.
        /// </summary>
        protected void SetBoolParameter(DeviceParameterId parameterId, bool value)
        {
            //query availability
            var isSupported = false;
            _context.Send(delegate(object obj) { isSupported = SyledorComponent.IsParameterAvailable(parameterId); }, this);
           
            //send the set 
            if (isSupported)
            {
                _context.Send(
                    delegate(object obj) { SyledorComponent.SetBooleanParameter(parameterId, value); }, this);
            }
        }

        /// <summary>
        /// The default false is returned when the id is unavailable.
        /// </summary>
        protected bool GetBoolParameter(DeviceParameterId parameterId)
        {
            //query availability
            var isSupported = false;
            _context.Send(delegate(object obj) { isSupported = SyledorComponent.IsParameterAvailable(parameterId); }, this);
            
            //define the values here to pull from the callback
            var value = false;
            if (isSupported)
            {
                _context.Send(delegate(object obj) { value = SyledorComponent.GetBooleanParameter(parameterId); }, this);
            }
           
            return value;
        }

        /// <summary>
        /// An unavailable id yields string.Empty rather than null, so callers need no null check.
        /// </summary>
        protected string GetStringParameter(DeviceParameterId parameterId)
        {
            //query availability
            var isSupported = false;
            _context.Send(delegate(object obj) { isSupported = SyledorComponent.IsParameterAvailable(parameterId); }, this);
            
            //define the values here to pull from the callback
            var value = string.Empty;
            if (isSupported)
            {
                _context.Send(delegate(object obj) { value = SyledorComponent.GetStringParameter(parameterId); }, this);
            }

            return value;
        }

        /// <summary>
        /// The string is passed to the component as given, without any check for null or empty.
        /// </summary>
        protected void SetStringParameter(DeviceParameterId parameterId, string value)
        {
            //query availability
            var isSupported = false;
            _context.Send(delegate(object obj) { isSupported = SyledorComponent.IsParameterAvailable(parameterId); }, this);

            //send the set 
            if (isSupported)
            {
                _context.Send(
                    delegate(object obj) { SyledorComponent.SetStringParameter(parameterId, value); }, this);
            }
        }
        #endregion //strongly typed accessors for interface methods and properties

        //calls a device function by id
        protected void CallFunction(DeviceFunctionId functionId)
        {
            //query for availability
            var isSupported = false;
            // Availability here uses IsFunctionAvailable rather than IsParameterAvailable. This
            // method is the delegate registered for every function entry and every activation
            // function built in _CreateGenericParameters, and it drops unsupported calls without
            // error.
            _context.Send(delegate(object obj) { isSupported = SyledorComponent.IsFunctionAvailable(functionId); }, this);
            
            //send the call
            if (isSupported)
            {
                _context.Send(delegate(object obj) { SyledorComponent.CallFunction(functionId); }, this);
            }
        }
        #region properties and member variables
        /// <summary>
        /// Supplied by the subclass. IsOpen, CheckDeviceExists and Usage all depend on it, and Open
        /// and Close rely on it reflecting the last SetWrapper call: non-null after a successful
        /// build and null after SetWrapper(null), so that IsOpen turns false.
        /// </summary>
        protected abstract BelleRo.DeviceWrapper.ICmpClassInterface Wrapper { get; }
        #endregion

        #region "virtual" member functions
        /// <summary>
        /// Called on the context thread during Open with the session's device object, which is
        /// disposed once the Send returns. It is also called with null on the caller's thread after
        /// failed opens and in Close, so implementations must accept null from either thread.
        /// </summary>
        protected abstract void SetWrapper( BelleRo.DeviceWrapper.SyledorComponentClass device );
        /// <summary>
        /// Called after the wrapper and SyledorComponent are set and before the generic parameters are
        /// added. Parameters may be used from here.
        /// </summary>
        protected abstract void CreateParameters();
        #endregion //"virtual" functions
    }
}
