/*
 * Exposes a hardware component with a fixed set of numbered positions as a peripheral device whose
 * position is read and written as a zero-based index. CreateParameters must run first: it reads
 * the device's position range and stores the minimum, which _SetPosition and _GetPosition then use
 * to shift between zero-based indices and device positions. For a magnification device it also
 * caches each position's numerical aperture and refractive index. It then builds the parameter
 * suite: the position enum with its labels, the position count, the polling switch, any optional
 * parent parameters the component offers, and a filter-set enum when the device lists filter sets.
 * Every wrapper call runs through the stored synchronization context's Send, so device access
 * happens synchronously on that context. Changing the filter set re-reads the position labels into
 * the existing position parameter.
 */
namespace BelleRo.Hardware
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;

    using BelleRo.DeviceWrapper;
    using BelleRo.Globals;
    using BelleRo.Utilities.BaseTypes;
    using ExceptionReporter = BelleRo.Utilities.ExceptionReporter;

    /// <summary>
    /// A device that provides information about discrete properties.
    /// </summary>
    internal class DiscreteDevice : PeripheralDeviceBase
    {
        /// <summary>
        /// A reference to the wrapper.
        /// </summary>
        private SyledorCmpDiscreteClass _wrapper;

        /// <summary>
        /// The minimum position.
        /// </summary>
        private int _minPositionRange;

        /// <summary>
        /// The numerical apertures.
        /// </summary>
        private List<double> _numericalApertures;

        /// <summary>
        /// The refractive indexes.
        /// </summary>
        private List<double> _refractiveIndexes;

        /// <summary>
        /// Initializes a new instance of the <see cref="DiscreteDevice"/> class.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <param name="dmsSession">
        /// The dms session.
        /// </param>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="componentID">
        /// The component ID.
        /// </param>
        internal DiscreteDevice(System.Threading.SynchronizationContext context, DmsSession dmsSession, string name, int componentID)
            : base(context, dmsSession, name, componentID, DeviceCategory.Discrete)
        {
        }

        /// <summary>
        /// Gets the wrapper.
        /// </summary>
        protected override ICmpClassInterface Wrapper
        {
            // Returns null when SetWrapper was given no device, so callers of the base wrapper
            // must allow for that.
            get { return this._wrapper; }
        }

        /// <summary>
        /// Sets the wrapper.
        /// </summary>
        /// <param name="device">
        /// The device.
        /// </param>
        protected override void SetWrapper(SyledorComponentClass device)
        {
            // A null component leaves the wrapper null; otherwise the discrete view of the
            // component is kept for all later position and parameter calls.
            this._wrapper = device == null ? default(SyledorCmpDiscreteClass) : device.ToDiscrete();
        }

        /// <summary>
        /// Obtains the magnification info.
        /// </summary>
        private void _ObtainMagnificationInfoFromDevice(double maxPositionRange)
        {
            // Both lists are replaced on every call, and their non-null state is what
            // GetObjectiveNumericalAperture and GetObjectiveRefractiveIndex test to decide whether
            // this is a magnification device.
            this._numericalApertures = new List<double>();
            this._refractiveIndexes = new List<double>();

            // Starts at the stored minimum, so list slot 0 holds the first device position; with a
            // range of 1 to 6 the loop reads positions 1 to 6 into slots 0 to 5, matching the
            // zero-based index used by the position parameter.
            for (var index = this._minPositionRange;
                 index <= maxPositionRange;
                 index++)
            {
                // Stays 0.0 if the wrapper leaves the ref value unchanged, and is still added so
                // the list keeps one entry per position.
                var na = 0.0;
                this._wrapper.GetPositionParameter(
                    index, 
                    DevicePositionParameterId.ObjectiveNumericalAperture, 
                    ref na);

                // If a later read throws, the lists have already been assigned and keep only the
                // positions read so far; the caller catches the failure and out-of-range lookups
                // then return 0.
                this._numericalApertures.Add(na);

                var refractiveIndex = 0.0;
                this._wrapper.GetPositionParameter(
                    index, 
                    DevicePositionParameterId.ObjectiveRefractionIndex, 
                    ref refractiveIndex);

                this._refractiveIndexes.Add(refractiveIndex);
            }
        }

        /// <summary>
        /// Determines if a label has already been claimed.
        /// </summary>
        /// <param name="label">The label whose claim to test.</param>
        /// <param name="positionsLabels">The collection of labels already claimed.</param>
        /// <returns>Whether or not the label has already been claimed.</returns>
        private static bool _IsLabelClaimed(string label, IEnumerable<string> positionsLabels)
        {
            // Uses ordinal string equality, so labels that differ only in case are treated as
            // distinct.
            return positionsLabels.Any(existingLabel => existingLabel == label);
        }

        /// <summary>
        /// Adds a position label, ensuring that it is unique.
        /// If the label is already available, or empty, a unique numbered label will be given.
        /// </summary>
        /// <param name="label">The label to add.</param>
        /// <param name="positionsLabels">The positions labels.</param>
        private static void _AddPositionLabel(string label, ICollection<string> positionsLabels)
        {
            // Correct potentially bad / no parameter passed
            if (string.IsNullOrEmpty(label))
            {
                // An empty or null label becomes the one-based count after it is added; with two
                // labels already present it becomes "3".
                label = (positionsLabels.Count + 1).ToString(CultureInfo.CurrentCulture);
            }

            // The suffixed candidate is always built from the base label rather than from the
            // previous candidate, so suffixes never stack.
            var uniqueLabel = label;
            var counter = 1;
            // Duplicate handling traced: if "A" is taken, "A-2" is tried next; if "A-2" is also
            // taken, "A-3" is tried, and so on until a free label is found.
            while (_IsLabelClaimed(uniqueLabel, positionsLabels))
            {
                counter++;
                uniqueLabel = label + "-" + counter;
            }

            positionsLabels.Add(uniqueLabel);
        }

        /// <summary>
        /// Creates the parameters.
        /// </summary>
        protected override void CreateParameters()
        {
            // The range is read before anything else because the magnification loop and the
            // position shift both depend on _minPositionRange.
            var maxPositionRange = 0;
            this._context.Send(
                obj => ((DiscreteDevice)obj)._wrapper.GetPositionRange(
                        ref this._minPositionRange, 
                        ref maxPositionRange), 
                this);

            // Only magnification devices get the aperture and refractive-index lists; for any
            // other usage they stay null.
            if (this.Usage == DeviceUsage.Magnification)
            {
                try
                {
                    // A failure while reading optical data is reported as non-critical and the
                    // parameter suite is still built.
                    this._context.Send(obj => this._ObtainMagnificationInfoFromDevice(maxPositionRange), this);
                }
                catch (ExternalException exception)
                {
                    ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.NonCritical);
                }
                catch (DeviceWrapperFailureException exception)
                {
                    ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.NonCritical);
                }
            }

            // The position enum receives its labels once here; later they are replaced only by a
            // filter-set change.
            this.Parameters = new DeviceParameterSuite(
                this.Name, 
                this.UniqueID, 
                new PeripheralDeviceEnumParameter(
                    "position", 
                    "Position", 
                    "The device position", 
                    DeviceParameterPollingMode.PollWhenEnabled, 
                    this._GetPositionLabels(), 
                    this._SetPosition, 
                    this._GetPosition), 
                new PeripheralDeviceParameter<int>(
                    "numberOfPositions", 
                    "Number of Positions", 
                    "The device position", 
                    null, 
                    this._GetNumberOfPositions, 
                    DeviceParameterId.None, 
                    DeviceParameterPollingMode.NeverPoll));

            // We may disable polling while acquiring because some hardware responds slowly 
            // when we check their states frequently, which can slow down our data transfers.
            this.Parameters.Add(
                new PeripheralDeviceParameter<bool>(
                    "PollingAllowed", 
                    "Is Polling Allowed", 
                    "Is polling allowed by acquisition state or has it been disabled", 
                    this.SetPollingAllowed, 
                    this.GetPollingAllowed, 
                    DeviceParameterId.None, 
                    DeviceParameterPollingMode.NeverPoll));

            // Each optional parent parameter is added only when Create returns a holder, so the
            // suite's contents vary with what the component supports.
            var parameterHolder = DeviceParentParameterHolder.Create(
                this.SyledorComponent, 
                DeviceParameterId.ZallevelDsdDeviceInterface, 
                typeof(IntPtr), 
                "ZallevelDsdDeviceInterface", 
                true);

            if (parameterHolder != null)
            {
                this.Parameters.Add(parameterHolder.DeviceParameter);
            }

            var calibrationModeHolder = DeviceParentParameterHolder.Create(
                this.SyledorComponent,
                DeviceParameterId.ZallevelDsdDeviceEnableCalibrationMode,
                typeof(bool),
                DeviceParameterId.ZallevelDsdDeviceEnableCalibrationMode.ToString(),
                false);

            if (calibrationModeHolder != null)
            {
                this.Parameters.Add(calibrationModeHolder.DeviceParameter);
            }

            var serviceModeHolder = DeviceParentParameterHolder.Create(
                this.SyledorComponent,
                DeviceParameterId.ZallevelDsdDeviceEnableServiceMode,
                typeof(bool),
                DeviceParameterId.ZallevelDsdDeviceEnableServiceMode.ToString(),
                false);

            if (serviceModeHolder != null)
            {
                this.Parameters.Add(serviceModeHolder.DeviceParameter);
            }

            var standbyModeHolder = DeviceParentParameterHolder.Create(
                this.SyledorComponent,
                DeviceParameterId.ZallevelDsdDeviceEnableStandbyMode,
                typeof(bool),
                DeviceParameterId.ZallevelDsdDeviceEnableStandbyMode.ToString(),
                false);

            if (standbyModeHolder != null)
            {
                this.Parameters.Add(standbyModeHolder.DeviceParameter);
            }

            // A failure while reading filter-set names is reported as critical and rethrown, which
            // ends CreateParameters before the filter-set parameter is added.
            var filterSetNames = this._GetZallevelDsdFilterSetNames();
            // An empty list means the device does not report the filter-set parameter or its
            // names, so no filter-set enum is created.
            if (filterSetNames != null && filterSetNames.Count >= 1)
            {
                var filterSetParameter = new PeripheralDeviceEnumParameter(
                    DeviceParameterId.ZallevelDsdDeviceFilterSet.ToString(),
                    UserStrings.ZallevelDsdFilterSetDisplayName,
                    UserStrings.ZallevelDsdFilterSetDescription,
                    DeviceParameterPollingMode.NeverPoll,
                    filterSetNames,
                    this._SetZallevelDsdFilterSetIndex,
                    this._GetZallevelDsdFilterSetIndex);
                this.Parameters.Add(filterSetParameter);
            }
        }

        /// <summary>
        /// Gets the objective numerical aperture device parameter.
        /// </summary>
        /// <param name="objectiveIndex">
        /// The objective index.
        /// </param>
        /// <returns>
        /// An <see cref="double"/>The parameter.
        /// Possibly 0 if the index is out of bounds.
        /// </returns>
        public double GetObjectiveNumericalAperture(int objectiveIndex)
        {
            // A null list means CreateParameters has not cached optical data, either because the
            // usage is not magnification or because it has not run yet.
            if (this._numericalApertures == null)
            {
                throw new HardwareFailureException("GetObjectiveNumericalAperture can only be called on a magnification device");
            }

            // The index is zero-based, the same as the position parameter value; anything outside
            // the cached list, including slots lost to a failed read, yields 0.
            return objectiveIndex >= 0 && objectiveIndex < this._numericalApertures.Count
                       ? this._numericalApertures[objectiveIndex]
                       : 0;
        }

        /// <summary>
        /// Gets the objective refractive index device parameter.
        /// </summary>
        /// <param name="objectiveIndex">
        /// The objective index.
        /// </param>
        /// <returns>
        /// An <see cref="double"/>The parameter. 
        /// Possibly 0 if the index is out of bounds.
        /// </returns>
        public double GetObjectiveRefractiveIndex(int objectiveIndex)
        {
            // Same rule as for numerical aperture: only a device whose refractive indexes were
            // cached can answer.
            if (this._refractiveIndexes == null)
            {
                throw new HardwareFailureException("GetObjectiveRefractiveIndex can only be called on a magnification device");
            }

            // With a range of 1 to 6, index 0 refers to device position 1 and index 6 or more
            // returns 0.
            return objectiveIndex >= 0 && objectiveIndex < this._refractiveIndexes.Count
                       ? this._refractiveIndexes[objectiveIndex]
                       : 0;
        }

        /// <summary>
        /// Gets the number of positions.
        /// </summary>
        /// <param name="unusedId">
        /// The unused id.
        /// </param>
        /// <returns>
        /// The number of positions.
        /// </returns>
        private int _GetNumberOfPositions(DeviceParameterId unusedId)
        {
            // No exception handling here, so wrapper failures propagate to whoever polls this
            // parameter.
            var numberOfPositions = 0;
            this._context.Send(obj => numberOfPositions = ((DiscreteDevice)obj)._wrapper.GetNumberOfPositions(), this);

            return numberOfPositions;
        }

        /// <summary>
        /// Gets the position labels.
        /// </summary>
        /// <returns>
        /// The position labels.
        /// </returns>
        private Collection<string> _GetPositionLabels()
        {
            // The range is read again from the device instead of using the stored minimum, so
            // labels always follow the device's current range.
            var minPositionRange = 0;
            var maxPositionRange = 0;
            this._context.Send(obj => ((DiscreteDevice)obj)._wrapper.GetPositionRange(ref minPositionRange, ref maxPositionRange), this);

            var positionsLabels = new Collection<string>();
            for (var position = minPositionRange; position <= maxPositionRange; position++)
            {
                // The raw device position is the fallback label when the wrapper call fails.
                var label = position.ToString(CultureInfo.CurrentCulture);
                try
                {
                    // The context call runs synchronously, so the captured label and loop variable
                    // hold the current position's values when the label is added below.
                    this._context.Send(obj => label = ((DiscreteDevice)obj)._wrapper.GetPositionLabel(position), this);
                }
                catch (ExternalException exception)
                {
                    // Failures are non-critical: the fallback label is kept and the loop moves on
                    // to the next position.
                    ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.NonCritical);
                }
                catch (DeviceWrapperFailureException exception)
                {
                    ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.NonCritical);
                }

                // An empty label returned by the device is replaced by its one-based index rather
                // than by the device position, and repeated labels get numeric suffixes, so the
                // enum names are unique.
                _AddPositionLabel(label, positionsLabels);
            }

            return positionsLabels;
        }

        /// <summary>
        /// Sets the position.
        /// </summary>
        /// <param name="unusedId">
        /// The unused id.
        /// </param>
        /// <param name="position">
        /// The position.
        /// </param>
        private void _SetPosition(DeviceParameterId unusedId, int position)
        {
            // Fails early if no device is present, before any shift or wrapper call.
            this.CheckDeviceExists();

            // Turns the zero-based enum index into a device position; with a minimum of 1, index 2
            // becomes device position 3.
            var normalizedPosition = position + this._minPositionRange;

            try
            {
                this._context.Send(obj => ((DiscreteDevice)obj)._wrapper.SetPositionAbsolute(normalizedPosition, 0), this);
            }
            catch (ExternalException exception)
            {
                // A failed move is critical: it is reported and then rethrown wrapped with the
                // device name so the caller sees the failure.
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Critical);
                throw new PeripheralDeviceException(
                    "Failed to set the value for the DiscreteDevice",
                    this.Name,
                    exception);
            }
            catch (DeviceWrapperFailureException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Critical);
                throw new PeripheralDeviceException(
                    "Failed to set the value for the DiscreteDevice",
                    this.Name,
                    exception);
            }
        }

        /// <summary>
        /// Gets the position.
        /// </summary>
        /// <param name="unusedId">
        /// The unused id.
        /// </param>
        /// <returns>
        /// The position.
        /// </returns>
        private int _GetPosition(DeviceParameterId unusedId)
        {
            var normalizedPosition = 0;
            // The device check runs after the local is set up but before any device access; a
            // missing device raises whatever CheckDeviceExists throws.
            this.CheckDeviceExists();

            try
            {
                // The inverse of the shift in _SetPosition; with a minimum of 1, device position 3
                // is reported as index 2.
                this._context.Send(
                    obj =>
                    normalizedPosition = ((DiscreteDevice)obj)._wrapper.GetPosition() - this._minPositionRange, 
                    this);
            }
            catch (ExternalException exception)
            {
                // Reads are treated as critical like writes, so a failed poll is reported and
                // rethrown rather than returning a stale value.
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Critical);
                throw new PeripheralDeviceException(
                    "Failed to get the value for the DiscreteDevice",
                    this.Name,
                    exception);
            }
            catch (DeviceWrapperFailureException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Critical);
                throw new PeripheralDeviceException(
                    "Failed to get the value for the DiscreteDevice",
                    this.Name,
                    exception);
            }

            return normalizedPosition;
        }

        /// <summary>
        /// Gets the minimum positions range.
        /// </summary>
        public int MinimumPositionRange
        {
            // Holds 0 until CreateParameters has read the range from the device.
            get { return this._minPositionRange; }
        }

        /// <summary>
        /// Collects the display texts of the filter-set enumeration in item order; an empty
        /// collection means the device does not offer that parameter.
        /// </summary>
        private ICollection<string> _GetZallevelDsdFilterSetNames()
        {
            var names = new Collection<string>();
            this.CheckDeviceExists();

            try
            {
                this._context.Send(
                    obj =>
                    {
                        SyledorComponentClass device = ((DiscreteDevice)obj)._wrapper.ToSyledorComponent();
                        // Each step to the names is guarded, so a missing parameter, collection or
                        // parameter info leaves the result empty instead of failing.
                        if (device.IsParameterAvailable(DeviceParameterId.ZallevelDsdDeviceFilterSet))
                        {
                            var collection = device.ToAppUIParameterCollection();
                            if (collection != null)
                            {
                                var nameParameter = collection.GetAppUIParameterInfo(DeviceParameterId.ZallevelDsdDeviceFilterSet);
                                if (nameParameter != null)
                                {
                                    var count = nameParameter.GetEnumItemCount();
                                    // Item positions are taken as the filter-set indices, which
                                    // _SetZallevelDsdFilterSetIndex passes straight back to the
                                    // device.
                                    for (var loop = 0; loop < count; loop++)
                                    {
                                        names.Add(nameParameter.GetEnumItemText(loop));
                                    }
                                }
                            }
                        }
                    },
                    this);
            }
            catch (ExternalException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Critical);
                throw new PeripheralDeviceException(
                    "Failed to set the filter set names for the DiscreteDevice",
                    this.Name,
                    exception);
            }
            catch (DeviceWrapperFailureException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Critical);
                throw new PeripheralDeviceException(
                    "Failed to set the filter set names for the DiscreteDevice",
                    this.Name,
                    exception);
            }

            return names;
        }

        /// <summary>
        /// Writes the chosen filter-set index to the device, then refreshes the position labels.
        /// </summary>
        private void _SetZallevelDsdFilterSetIndex(DeviceParameterId parameterId, int filterIndex)
        {
            this.CheckDeviceExists();

            try
            {
                this._context.Send(
                    obj =>
                    {
                        var device = ((DiscreteDevice)obj)._wrapper.ToSyledorComponent();
                        // When the device does not report the filter-set parameter the write is
                        // skipped without any error, yet the position labels are still refreshed
                        // below.
                        if (device.IsParameterAvailable(DeviceParameterId.ZallevelDsdDeviceFilterSet))
                        {
                            device.SetLongParameter(DeviceParameterId.ZallevelDsdDeviceFilterSet, filterIndex);
                        }
                    },
                    this);
            }
            catch (ExternalException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Critical);
                throw new PeripheralDeviceException(
                    "Failed to set the filter set index for the DiscreteDevice",
                    this.Name,
                    exception);
            }
            catch (DeviceWrapperFailureException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Critical);
                throw new PeripheralDeviceException(
                    "Failed to set the filter set index for the DiscreteDevice",
                    this.Name,
                    exception);
            }

            // Runs only after a successful write, because failures above rethrow; each lookup is
            // guarded so a suite without a position enum is left unchanged.
            var parameters = this.Parameters;
            if (parameters != null && parameters.ContainsKey("position"))
            {
                var positionParameter = parameters["position"];
                if (positionParameter != null)
                {
                    var enumParameter = positionParameter as PeripheralDeviceEnumParameter;
                    if (enumParameter != null)
                    {
                        // should always succeed
                        enumParameter.SetEnumNames(this._GetPositionLabels());
                    }
                }
            }
        }

        /// <summary>
        /// Returns the device's current filter-set index, which is also the position of its name in
        /// the filter-set enum.
        /// </summary>
        private int _GetZallevelDsdFilterSetIndex(DeviceParameterId parameterId)
        {
            // Stays 0 when the device does not report the filter-set parameter, so such a device
            // reads as index 0.
            var filterIndex = 0;
            this.CheckDeviceExists();

            try
            {
                this._context.Send(
                    obj =>
                    {
                        SyledorComponentClass device = ((DiscreteDevice)obj)._wrapper.ToSyledorComponent();
                        if (device.IsParameterAvailable(DeviceParameterId.ZallevelDsdDeviceFilterSet))
                        {
                            filterIndex = device.GetLongParameter(DeviceParameterId.ZallevelDsdDeviceFilterSet);
                        }
                    },
                    this);
            }
            catch (ExternalException exception)
            {
                // Failures are reported as critical and rethrown wrapped with the device name,
                // like the other filter-set calls.
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Critical);
                throw new PeripheralDeviceException(
                    "Failed to get the filter set index for the DiscreteDevice",
                    this.Name,
                    exception);
            }
            catch (DeviceWrapperFailureException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Critical);
                throw new PeripheralDeviceException(
                    "Failed to get the filter set index for the DiscreteDevice",
                    this.Name,
                    exception);
            }

            return filterIndex;
        }
    }
}
