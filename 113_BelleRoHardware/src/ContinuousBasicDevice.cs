/*
 * Presents a continuous peripheral with a single position axis as a suite of named device
 * parameters. Each call into the native wrapper goes through _context.Send, which runs the
 * delegate synchronously on the synchronization context, passes this as state, and lets the lambda
 * write its result into a captured local. The base class supplies the wrapper through SetWrapper,
 * and CreateParameters then reads the physical range and builds the suite. Position is read and
 * written on demand and never polled, while the unit values, their labels and the polling flag are
 * polled when polling is enabled.
 */
using System.Threading;
using BelleRo.DeviceWrapper;
using BelleRo.Utilities;
using BelleRo.Globals;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Hardware
{
    internal class ContinuousBasicDevice : PeripheralDeviceBase
    {
        #region Fields
        /// <summary>
        /// Null when SetWrapper receives a null device; the Wrapper property returns this field.
        /// </summary>
        private SyledorCmpContinuousBasicClass _basicWrapper;
        /// <summary>
        /// Lower bound filled by GetPhysicalRange in CreateParameters; it stays 0 until that runs
        /// and is exposed by MinimumPositionRange.
        /// </summary>
        private double _minPositionRange;
        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="ContinuousBasicDevice"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="dmsSession">The DMS session.</param>
        /// <param name="name">The name.</param>
        /// <param name="componentID">The component ID.</param>
        public ContinuousBasicDevice(SynchronizationContext context, DmsSession dmsSession, string name, int componentID)
          : base(context, dmsSession, name, componentID, DeviceCategory.Continuous)
        { }
        #endregion

        #region Protected

        #region PeripheralDeviceBase

        /// <summary>
        /// Gets the wrapper.
        /// </summary>
        protected override ICmpClassInterface Wrapper
        {
            get { return _basicWrapper; }
        }

        /// <summary>
        /// Sets the wrapper
        /// </summary>
        /// <param name="device">The new wrapper.</param>
        protected override void SetWrapper(SyledorComponentClass device)
        {
            // A null device clears the wrapper rather than throwing.
            _basicWrapper = device != null ? device.ToContinuousBasic() : null;
        }

        /// <summary>
        /// Creates the parameters collection for the device.
        /// </summary>
        protected override void CreateParameters()
        {
            // Only the minimum is kept in a field; the maximum stays local to this method.
            double maxPositionRange = 0;
            // Send blocks until the delegate has run, so _minPositionRange is set before the
            // parameters are built; the ref arguments write straight into this instance's field
            // and the local.
            _context.Send(
               obj =>
               ((ContinuousBasicDevice)obj)._basicWrapper.GetPhysicalRange(ref _minPositionRange, ref maxPositionRange), this);

            // Each call replaces Parameters with a new suite keyed by Name and UniqueID.
            Parameters = new DeviceParameterSuite(Name, UniqueID);
            _PropagateBasicParameters(Parameters);
        }
        #endregion
        #endregion

        #region Private
        private void _PropagateBasicParameters(DeviceParameterSuite parameterCollection)
        {
            // Position has both a setter and a getter and uses NeverPoll, so the device is read
            // only when the value is requested.
            parameterCollection.Add(new PeripheralDeviceParameter<double>(
                        "position",
                        "Position", 
                        "The device position",
                        _SetPosition,
                        _GetPosition,
                        DeviceParameterId.None, 
                        DeviceParameterPollingMode.NeverPoll
            ));

            // A null setter makes this parameter read-only; the same holds for the other unit and
            // label parameters below.
            parameterCollection.Add(new PeripheralDeviceParameter<double>(
                        "deviceUnits",
                        "Device Units",
                        "The device units",
                        null,
                        _GetDeviceUnits,
                        DeviceParameterId.None,
                        DeviceParameterPollingMode.PollWhenEnabled
            ));

            parameterCollection.Add(new PeripheralDeviceParameter<string>(
                        "deviceUnitsLabel",
                        "Device Units Label",
                        "The label for the device units",
                        null,
                        _GetDeviceUnitsLabels,
                        DeviceParameterId.None,
                        DeviceParameterPollingMode.PollWhenEnabled
            ));

            parameterCollection.Add(new PeripheralDeviceParameter<double>(
                        "userUnits",
                        "User Units",
                        "The user units",
                        null,
                        _GetUserUnits,
                        DeviceParameterId.None,
                        DeviceParameterPollingMode.PollWhenEnabled
            ));

            parameterCollection.Add(new PeripheralDeviceParameter<string>(
                        "userUnitsLabel",
                        "User Units Label",
                        "The label for the user units",
                        null,
                        _GetUserUnitsLabel,
                        DeviceParameterId.None,
                        DeviceParameterPollingMode.PollWhenEnabled
            ));

            // Wraps the base class's polling flag so it can be read and changed like any other
            // parameter.
            parameterCollection.Add(new PeripheralDeviceParameter<bool>(
                        "PollingAllowed",
                        "Is Polling Allowed",
                        "Is polling allowed by acquisition state or has it been disabled",
                        SetPollingAllowed,
                        GetPollingAllowed,
                        DeviceParameterId.None,
			DeviceParameterPollingMode.PollWhenEnabled
                        ));
        }

        /// <summary>
        /// There is no try/catch here, so wrapper failures reach the caller, unlike the label
        /// getters.
        /// </summary>
        private double _GetDeviceUnits(DeviceParameterId unusedId)
        {
            var units = 0.0;
            _context.Send(obj => units = ((ContinuousBasicDevice)obj)._basicWrapper.GetDeviceUnits(), this);
            return units;
        }

        private string _GetDeviceUnitsLabels(DeviceParameterId unusedId)
        {
            // This default is what comes back if the wrapper call throws, since the handlers
            // report the exception and do not rethrow.
            string units = UserStrings.ContinuousDeviceDefaultUnits;
            try
            {
                _context.Send(obj => units = ((ContinuousBasicDevice)obj)._basicWrapper.GetDeviceUnitsLabel(), this);
            }
            catch (System.Runtime.InteropServices.ExternalException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex);
            }
            catch (DeviceWrapperFailureException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex);
            }
            return units;
        }

        private double _GetUserUnits(DeviceParameterId unusedId)
        {
            var units = 0.0;
            _context.Send(obj => units = ((ContinuousBasicDevice)obj)._basicWrapper.GetUserUnits(), this);
            return units;
        }

        private string _GetUserUnitsLabel(DeviceParameterId unusedId)
        {
            // The user label falls back to an empty string, not a default label like the device
            // label does.
            var units = string.Empty;
            try
            {
                _context.Send(obj => units = ((ContinuousBasicDevice)obj)._basicWrapper.GetUserUnitsLabel(), this);
            }
            catch (System.Runtime.InteropServices.ExternalException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex);
            }
            catch (DeviceWrapperFailureException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex);
            }
            return units;
        }
        
        private void _SetPosition(DeviceParameterId unusedId, double position)
        {
            // Checked before marshalling so a missing device fails before the wrapper is touched.
            CheckDeviceExists();
            try
            {
                // The second argument is passed as 0 on every call.
                _context.Send(obj => ((ContinuousBasicDevice)obj)._basicWrapper.SetPositionAbsolute(position, 0), this);
            }
            catch (System.Runtime.InteropServices.ExternalException ex)
            {
                // Both wrapper failure types are reported as recovered, then rethrown as
                // PeripheralDeviceException carrying Name, so callers handle one exception type.
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.RecoveredFromError);
                throw new PeripheralDeviceException("Failed to set the value for the BinaryDevice", Name, ex);
            }
            catch (DeviceWrapperFailureException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.RecoveredFromError);
                throw new PeripheralDeviceException("Failed to set the value for the BinaryDevice", Name, ex);
            }
        }

        private double _GetPosition(DeviceParameterId unusedId)
        {
            var newPosition = 0.0;
            // The device check runs before the read, so no wrapper call is made for a missing
            // device.
            CheckDeviceExists();
            try
            {
                _context.Send(obj => newPosition = ((ContinuousBasicDevice)obj)._basicWrapper.GetPosition(), this);
            }
            catch (System.Runtime.InteropServices.ExternalException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.RecoveredFromError);
                throw new PeripheralDeviceException("Failed to get the value for the BinaryDevice", Name, ex);
            }
            catch (DeviceWrapperFailureException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.RecoveredFromError);
                throw new PeripheralDeviceException("Failed to get the value for the BinaryDevice", Name, ex);
            }
            return newPosition;
        }
        

        #endregion

        /// <summary>
        /// Returns 0 until CreateParameters has read the physical range.
        /// </summary>
        public double MinimumPositionRange
        {
            get{ return _minPositionRange;}
        }

    }
}
