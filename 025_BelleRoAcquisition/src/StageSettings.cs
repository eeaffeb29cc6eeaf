/*
 * Holds the stage configuration: which device drives the X, Y, Z1 and Z2 axes, three Z-motor
 * selectors, and a stored origin per device. Each axis has a selectable list of device names and a
 * persisted name parameter, and paired event handlers copy changes from one to the other in both
 * directions. Changes to the persisted names also reach the acquisition manager's active-position
 * parameters through registered dependencies, which reconnect the matching axis. Origins are
 * stored with the device offset subtracted and written back to the devices with the offset added.
 * Shutdown must undo the event subscriptions and dependencies that construction sets up.
 */
namespace BelleRo.Acquisition
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;

    using BelleRo.ErrorHandling;
    using BelleRo.Globals;
    using BelleRo.Hardware;
    using BelleRo.StatusOutput;
    using BelleRo.Utilities;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Core;
    using BelleRo.Utilities.Parameters;

    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class StageSettings : ParameterSuite
    {
        /// <summary>
        /// Each instance gets a fresh GUID as its suite ID. _Initialize then reaches
        /// AcquisitionManager.Manager to register dependencies, so the manager has to be available
        /// whenever a StageSettings is constructed.
        /// </summary>
        public StageSettings()
            : base(Guid.NewGuid().ToString())
        {
            this._Initialize();
        }

        /// <summary>
        /// Persisted device name per axis, parented to this suite. The handlers below keep it equal
        /// to the value of the matching collection's selected entry, and the manager's
        /// active-position parameters depend on it.
        /// </summary>
        private ValueParameter<string> _PersistenceXMotorName { get; set; }
        private ValueParameter<string> _PersistenceYMotorName { get; set; }
        private ValueParameter<string> _PersistenceZ1MotorName { get; set; }
        private ValueParameter<string> _PersistenceZ2MotorName { get; set; }

        /// <summary>
        /// Snapshots of each collection's selected device name, written by
        /// StoreAllSelectedSelections and read back by RecallAllSelections; they are created
        /// without a parent.
        /// </summary>
        private ValueParameter<string> _TempValueOfXMotorCollectionSelectedParameter { get; set; }
        private ValueParameter<string> _TempValueOfYMotorCollectionSelectedParameter { get; set; }
        private ValueParameter<string> _TempValueOfZ1MotorCollectionSelectedParameter { get; set; }
        private ValueParameter<string> _TempValueOfZ2MotorCollectionSelectedParameter { get; set; }

        /// <summary>
        /// Lists of available device names per axis; each entry's ID and value are the device name,
        /// and Z1 and Z2 share entry instances for Z devices.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public SelectableCollectionParameter<ValueParameter<string>> Z1MotorCollection { get; private set; }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public SelectableCollectionParameter<ValueParameter<string>> Z2MotorCollection { get; private set; }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public SelectableCollectionParameter<ValueParameter<string>> XMotorCollection { get; private set; }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public SelectableCollectionParameter<ValueParameter<string>> YMotorCollection { get; private set; }

        /// <summary>
        /// Choose which Z motor the autofocus, Z-series and travel-offset functions use; each
        /// starts at the enum value 0.
        /// </summary>
        public FixedEnumParameter<ZMotorSelector> AutofocusZMotorSelector { get; private set; }
        public FixedEnumParameter<ZMotorSelector> ZSeriesZMotorSelector { get; private set; }
        public FixedEnumParameter<ZMotorSelector> TravelOffsetZMotorSelector { get; private set; }

        /// <summary>
        /// Optional callback returning a device's offset by name; when it is null the offset is
        /// taken as 0 both when saving and when restoring origins.
        /// </summary>
        public Func<string, double> GetDeviceOffset { get; set; }

        /// <summary>
        /// Each selected-device-name ID is shared by an axis's persisted name, its collection and
        /// its selection handler wiring, so renaming one constant changes the stored key.
        /// </summary>
        private const string _autofocusID = "AutofocusID";
        private const string _travelOffsetID = "TravelOffsetID";
        private const string _xSelectedDeviceNameID = "XSelectedDeviceNameID";
        private const string _ySelectedDeviceNameID = "YSelectedDeviceNameID";
        private const string _z1SelectedDeviceNameID = "Z1SelectedDeviceNameID";
        private const string _z2SelectedDeviceNameID = "Z2SelectedDeviceNameID";
        private const string _zSeriesID = "ZSeriesID";
        private const string _originsID = "OriginsID";

        private const Facets _parameterFacets = Facets.Persistent | Facets.DeviceRelated | Facets.Modifiable;

        /// <summary>
        /// The collection must be rebuilt first so that every listed X, Y and Z1 device has an
        /// origin entry before the stored values are pushed to the devices.
        /// </summary>
        public void RebuildAndRestoreOriginsForLoadedDevices()
        {
            this._RebuildOriginCollection();
            this.UpdateOriginsByDeviceOffsets();
        }

        /// <summary>
        /// Moves a device's origin so that its current position becomes zero, updates the device
        /// parameter and stores the result without the device offset.
        /// </summary>
        public void SetDeviceOriginToCurrentPosition(string deviceName)
        {
            if (string.IsNullOrEmpty(deviceName))
            {
                throw new ArgumentException("Invalid device name", "deviceName");
            }
            // These checks run before the try block, so their ArgumentException reaches the caller
            // unwrapped and unreported, unlike failures inside the block.
            if (!this._Origins.ContainsId(deviceName))
            {
                throw new ArgumentException("Origin value not found for deviceName", "deviceName");
            }
            try
            {
                var origin = AcquisitionManager.Manager.TryGetDeviceParameter(deviceName, "Origin");
                if (origin == null)
                {
                    throw new AcquisitionFailureException("Device does not contain an origin parameter");
                }
                var position = AcquisitionManager.Manager.TryGetDeviceParameter(deviceName, "position");
                var positionValue = (double)position.Value;
                var originValue = (double)origin.Value;
                // Example: current origin 10.0 and position 2.5 give a new origin of 12.5, which
                // is what the device is set to.
                var deviceOrigin = positionValue + originValue;
                origin.Value = deviceOrigin;
                // The wait is queued after the device write and before the value is saved into the
                // origin collection.
                DeviceQueueManager.PushWaitForAllPeripheralOperations();
                // _SaveDeviceOrigin subtracts the offset before storing; with an offset of 3.0 the
                // stored value for 12.5 is 9.5.
                this._SaveDeviceOrigin(deviceName, deviceOrigin);
            }
            catch (FileFormatException ex)
            {
                // All three catch blocks do the same thing: report the error as critical and
                // rethrow it wrapped. The ArgumentException case covers the check repeated inside
                // _SaveDeviceOrigin.
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Critical);
                throw new AcquisitionFailureException("Cannot set device origin to current position", ex);
            }
            catch (AcquisitionFailureException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Critical);
                throw new AcquisitionFailureException("Cannot set device origin to current position", ex);
            }
            catch (ArgumentException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Critical);
                throw new AcquisitionFailureException("Cannot set device origin to current position", ex);
            }
        }

        /// <summary>
        /// Writes every stored origin back to its device as stored value plus current offset.
        /// </summary>
        public void UpdateOriginsByDeviceOffsets()
        {
            try
            {
                foreach (var origin in this._Origins)
                {
                    // Without an offset callback the stored value is written unchanged.
                    double deviceOffset = 0;
                    if (this.GetDeviceOffset != null)
                    {
                        deviceOffset = this.GetDeviceOffset(origin.ID);
                    }
                    var originValue = origin.GetOrigin();
                    // Example: stored 9.5 with offset 3.0 gives 12.5, the same value
                    // SetDeviceOriginToCurrentPosition wrote before saving.
                    var deviceOrigin = originValue + deviceOffset;
                    var deviceOriginParameter = AcquisitionManager.Manager.TryGetDeviceParameter(origin.ID, "Origin");
                    // A device without an Origin parameter stops the loop. Origins already written
                    // to earlier devices stay in place, and no wait is queued.
                    if (deviceOriginParameter == null)
                    {
                        throw new AcquisitionFailureException("Device does not contain an origin parameter");
                    }
                    deviceOriginParameter.Value = deviceOrigin;
                }
                // The wait is queued only when at least one origin was written; an empty
                // collection leaves the device queue untouched.
                if (this._Origins.Count > 0)
                {
                    DeviceQueueManager.PushWaitForAllPeripheralOperations();
                }
            }
            catch (FileFormatException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Critical);
                throw new AcquisitionFailureException("Unable to restore device origin", ex);
            }
            catch (AcquisitionFailureException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Critical);
                throw new AcquisitionFailureException("Unable to restore device origin", ex);
            }
        }

        /// <summary>
        /// Builds all parameters in a fixed order. The collections and the persisted names must
        /// exist before _SubscribeToAllEvents attaches to them, and the persisted names must exist
        /// before _AddDependencies registers them.
        /// </summary>
        private void _Initialize()
        {
            // The persisted names are parented to this suite, so they belong to its stored
            // settings. They start as empty strings, and an empty name matches no collection
            // entry.
            this._PersistenceXMotorName = ValueParameter<string>.Create(
                this,
                _xSelectedDeviceNameID,
                UserStrings.XSelectedDeviceNameDisplayName,
                UserStrings.XSelectedDeviceNameDescription,
                Facets.Persistent | Facets.DeviceRelated,
                string.Empty);
            this._PersistenceYMotorName = ValueParameter<string>.Create(
                this,
                _ySelectedDeviceNameID,
                UserStrings.YSelectedDeviceNameDisplayName,
                UserStrings.YSelectedDeviceNameDescription,
                Facets.Persistent | Facets.DeviceRelated,
                string.Empty);
            this._PersistenceZ1MotorName = ValueParameter<string>.Create(
                this,
                _z1SelectedDeviceNameID,
                UserStrings.Z1SelectedDeviceNameDisplayName,
                UserStrings.Z1SelectedDeviceNameDescription,
                Facets.Persistent | Facets.DeviceRelated,
                string.Empty);
            this._PersistenceZ2MotorName = ValueParameter<string>.Create(
                this,
                _z2SelectedDeviceNameID,
                UserStrings.Z2SelectedDeviceNameDisplayName,
                UserStrings.Z2SelectedDeviceNameDescription,
                Facets.Persistent | Facets.DeviceRelated,
                string.Empty);

            // The collections have no parent and reuse the persisted names' IDs and display texts.
            this.XMotorCollection = SelectableCollectionParameter<ValueParameter<string>>.Create(
                null,
                _xSelectedDeviceNameID,
                UserStrings.XSelectedDeviceNameDisplayName,
                UserStrings.XSelectedDeviceNameDescription);
            this.YMotorCollection = SelectableCollectionParameter<ValueParameter<string>>.Create(
                null,
                _ySelectedDeviceNameID,
                UserStrings.YSelectedDeviceNameDisplayName,
                UserStrings.YSelectedDeviceNameDescription);
            this.Z1MotorCollection = SelectableCollectionParameter<ValueParameter<string>>.Create(
                null,
                _z1SelectedDeviceNameID,
                UserStrings.Z1SelectedDeviceNameDisplayName,
                UserStrings.Z1SelectedDeviceNameDescription);

            this.Z2MotorCollection = SelectableCollectionParameter<ValueParameter<string>>.Create(
                null,
                _z2SelectedDeviceNameID,
                UserStrings.Z2SelectedDeviceNameDisplayName,
                UserStrings.Z2SelectedDeviceNameDescription);

            // The None entry is added before the handlers are attached, so adding it triggers none
            // of this class's handlers.
            this._AddNoneDeviceToZ2MotorCollection();

            // The temporary snapshot parameters use fixed IDs and no parent; their values are only
            // read back by the recall methods.
            this._TempValueOfXMotorCollectionSelectedParameter = ValueParameter<string>.Create(
                null,
                "tempXSelectedDeviceNameID",
                UserStrings.XSelectedDeviceNameDisplayName,
                UserStrings.XSelectedDeviceNameDescription,
                Facets.Persistent | Facets.DeviceRelated,
                string.Empty);

            this._TempValueOfYMotorCollectionSelectedParameter = ValueParameter<string>.Create(
                null,
                "tempYSelectedDeviceNameID",
                UserStrings.YSelectedDeviceNameDisplayName,
                UserStrings.YSelectedDeviceNameDescription,
                Facets.Persistent | Facets.DeviceRelated,
                string.Empty);

            this._TempValueOfZ1MotorCollectionSelectedParameter = ValueParameter<string>.Create(
                null,
                "tempZ1SelectedDeviceNameID",
                UserStrings.Z1SelectedDeviceNameDisplayName,
                UserStrings.Z1SelectedDeviceNameDescription,
                Facets.Persistent | Facets.DeviceRelated,
                string.Empty);

            this._TempValueOfZ2MotorCollectionSelectedParameter = ValueParameter<string>.Create(
                null,
                "tempZ2SelectedDeviceNameID",
                UserStrings.Z2SelectedDeviceNameDisplayName,
                UserStrings.Z2SelectedDeviceNameDescription,
                Facets.Persistent | Facets.DeviceRelated,
                string.Empty);

            // The three selectors are parented to this suite and are both persistent and
            // modifiable, unlike the device-name parameters above.
            this.AutofocusZMotorSelector = FixedEnumParameter<ZMotorSelector>.Create(
                this,
                _autofocusID,
                UserStrings.AutofocusZMotorSelectorDisplayName,
                UserStrings.AutofocusZMotorSelectorDescription,
                Facets.Persistent | Facets.DeviceRelated | Facets.Modifiable,
                0);

            this.ZSeriesZMotorSelector = FixedEnumParameter<ZMotorSelector>.Create(
                this,
                _zSeriesID,
                UserStrings.ZSeriesDisplayName,
                UserStrings.ZSeriesDescription,
                Facets.Persistent | Facets.DeviceRelated | Facets.Modifiable,
                0);

            this.TravelOffsetZMotorSelector = FixedEnumParameter<ZMotorSelector>.Create(
                this,
                _travelOffsetID,
                UserStrings.TravelOffsetDisplayName,
                UserStrings.TravelOffsetDescription,
                Facets.Persistent | Facets.DeviceRelated | Facets.Modifiable,
                0);

            // The origins collection uses the same constant as its ID, display name and
            // description.
            this._Origins = CollectionParameter<ContinuousDeviceOrigin>.Create(
                this,
                _originsID,
                _originsID,
                _originsID);

            // Subscribing before registering dependencies means the persisted-name handlers are
            // already attached when the manager starts observing those names.
            this._SubscribeToAllEvents();

            this._AddDependencies();
        }

        /// <summary>
        /// Reconnects the X axis only when the reported facets equal Value exactly; a change
        /// reported with other facets, alone or combined with Value, does nothing.
        /// </summary>
        private static void _HandleXSelectedParameterChanged(Facets facets)
        {
            if (facets == Facets.Value)
            {
                AcquisitionManager.Manager.ConnectToCorrectXPosition();
            }
        }

        private static void _HandleYSelectedSelectedParameterChanged(Facets facets)
        {
            if (facets == Facets.Value)
            {
                AcquisitionManager.Manager.ConnectToCorrectYPosition();
            }
        }

        private static void _HandleZ1SelectedParameterChanged(Facets facets)
        {
            if (facets == Facets.Value)
            {
                AcquisitionManager.Manager.ConnectToCorrectZ1Position();
            }
        }

        private static void _HandleZ2SelectedParameterChanged(Facets facets)
        {
            if (facets == Facets.Value)
            {
                AcquisitionManager.Manager.ConnectToCorrectZ2Position();
            }
        }

        /// <summary>
        /// The new entry uses the device name as both its ID and its value, so ContainsId and value
        /// matching both find it by that name.
        /// </summary>
        public void AddDeviceXToXMotorCollection(string deviceName)
        {
            var motorToBeAdded = ValueParameter<string>.Create(null,
                                                               deviceName,
                                                               "tempDisplayName",
                                                               "tempDescription",
                                                               Facets.Persistent | Facets.DeviceRelated, null);
            motorToBeAdded.SetValue(deviceName);
            XMotorCollection.Add(motorToBeAdded);
        }

        public void AddDeviceYToYMotorCollection(string deviceName)
        {
            var motorToBeAdded = ValueParameter<string>.Create(null,
                                                               deviceName,
                                                               "tempDisplayName",
                                                               "tempDescription",
                                                               Facets.Persistent | Facets.DeviceRelated, null);
            motorToBeAdded.SetValue(deviceName);
            YMotorCollection.Add(motorToBeAdded);
        }

        public void AddDeviceZToZ1AndZ2MotorCollection(string deviceName)
        {
            // One instance goes into both Z lists, so Z1 and Z2 offer the same Z devices; Z2 also
            // has its None entry.
            var motorToBeAdded = ValueParameter<string>.Create(
                null, 
                deviceName,
                deviceName,
                "tempDescription",
                Facets.Persistent | Facets.DeviceRelated, null);

            motorToBeAdded.SetValue(deviceName);
            Z1MotorCollection.Add(motorToBeAdded);
            Z2MotorCollection.Add(motorToBeAdded);
        }

        /// <summary>
        /// Z2 can select "&lt; None &gt;", and that string is what gets copied into the persisted
        /// Z2 name when it is selected.
        /// </summary>
        private void _AddNoneDeviceToZ2MotorCollection()
        {
            //// Parameter names have to be unqiue because MPF makes parameters with the same name only storable once.
            var nameOfZ2Parametrt = "None" + Guid.NewGuid();
            var noneDeviceParameter = ValueParameter<string>.Create(null,
                                                                    nameOfZ2Parametrt,
                                                                    "tempName",
                                                                    "tempDescription",
                                                                    Facets.Persistent | Facets.DeviceRelated,
                                                                    "< None >");
            Z2MotorCollection.Add(noneDeviceParameter);
        }

        /// <summary>
        /// Each axis gets two handlers that mirror each other: a selection change updates the
        /// persisted name, and a persisted-name change updates the selection.
        /// _UnSubscribeToAllEvents must detach the same pairs.
        /// </summary>
        private void _SubscribeToAllEvents()
        {
            this.XMotorCollection.SelectedParameterChanged +=
                this._HandleStageSettingsXCollectionSelectedParameterChangedEvent;
            this._PersistenceXMotorName.PropertyChanged += this._HandleXSelectedDeviceNamePropertyChanged;
            this.YMotorCollection.SelectedParameterChanged +=
                this._HandleStageSettingsYCollectionSelectedParameterChangedEvent;
            this._PersistenceYMotorName.PropertyChanged += this._HandleYSelectedDeviceNamePropertyChanged;
            this.Z1MotorCollection.SelectedParameterChanged +=
                this._HandleStageSettingsZ1CollectionSelectedParameterChangedEvent;
            this._PersistenceZ1MotorName.PropertyChanged += this._HandleZ1SelectedDeviceNamePropertyChanged;
            this.Z2MotorCollection.SelectedParameterChanged +=
                this._HandleStageSettingsZ2CollectionSelectedParameterChangedEvent;
            this._PersistenceZ2MotorName.PropertyChanged += this._HandleZ2SelectedDeviceNamePropertyChanged;
        }

        /// <summary>
        /// The static handlers react only to Value changes of the persisted names, so selecting a
        /// device in a list reconnects the axis through the persisted name rather than directly.
        /// </summary>
        private void _AddDependencies()
        {
            AcquisitionManager.Manager.ActiveXPosition.AddDependencyOn(this._PersistenceXMotorName, _HandleXSelectedParameterChanged);
            AcquisitionManager.Manager.ActiveYPosition.AddDependencyOn(this._PersistenceYMotorName, _HandleYSelectedSelectedParameterChanged);
            AcquisitionManager.Manager.ActiveZPosition.AddDependencyOn(this._PersistenceZ1MotorName, _HandleZ1SelectedParameterChanged);
            AcquisitionManager.Manager.ActiveZ2Position.AddDependencyOn(this._PersistenceZ2MotorName, _HandleZ2SelectedParameterChanged);
        }

        /// <summary>
        /// Empties all four lists and then re-adds a None entry with a new GUID name, so Z2 is
        /// never left without it. The persisted names and origin entries are not touched here.
        /// </summary>
        public void ClearAllSettings()
        {
            this.XMotorCollection.Clear();
            this.YMotorCollection.Clear();
            this.Z1MotorCollection.Clear();
            this.Z2MotorCollection.Clear();

            this._AddNoneDeviceToZ2MotorCollection();
        }

        /// <summary>
        /// Copies the newly selected device name into the persisted name, but only when they
        /// differ. That guard stops the round trip with _HandleXSelectedDeviceNamePropertyChanged
        /// once both agree.
        /// </summary>
        private void _HandleStageSettingsXCollectionSelectedParameterChangedEvent(
            object sender,
            BelleRo.Utilities.Parameters.SelectedParameterChangedEventArgs<BelleRo.Utilities.Parameters.ValueParameter<string>> e)
        {
            if (this.XMotorCollection.SelectedParameter != null && this._PersistenceXMotorName.GetValue()
                != this.XMotorCollection.SelectedParameter.GetValue())
            {
                this._PersistenceXMotorName.Value = this.XMotorCollection.SelectedParameter.Value;
            }
        }

        private void _HandleStageSettingsYCollectionSelectedParameterChangedEvent(
            object sender,
            BelleRo.Utilities.Parameters.SelectedParameterChangedEventArgs<BelleRo.Utilities.Parameters.ValueParameter<string>> e)
        {
            if (this.YMotorCollection.SelectedParameter != null && this._PersistenceYMotorName.GetValue()
                != this.YMotorCollection.SelectedParameter.GetValue())
            {
                this._PersistenceYMotorName.Value = this.YMotorCollection.SelectedParameter.Value;
            }
        }

        private void _HandleStageSettingsZ1CollectionSelectedParameterChangedEvent(
            object sender,
            BelleRo.Utilities.Parameters.SelectedParameterChangedEventArgs<BelleRo.Utilities.Parameters.ValueParameter<string>> e)
        {
            if (this.Z1MotorCollection.SelectedParameter != null && this._PersistenceZ1MotorName.GetValue()
                != this.Z1MotorCollection.SelectedParameter.GetValue())
            {
                this._PersistenceZ1MotorName.Value = this.Z1MotorCollection.SelectedParameter.Value;
            }
        }

        /// <summary>
        /// Besides persisting the Z2 choice, a changed Z2 selection reconnects the Z-series,
        /// autofocus and travel-offset motors, since each of them can use Z2.
        /// </summary>
        private void _HandleStageSettingsZ2CollectionSelectedParameterChangedEvent(
            object sender,
            BelleRo.Utilities.Parameters.SelectedParameterChangedEventArgs<BelleRo.Utilities.Parameters.ValueParameter<string>> e)
        {
            if (this.Z2MotorCollection.SelectedParameter != null && this._PersistenceZ2MotorName.GetValue()
                != this.Z2MotorCollection.SelectedParameter.GetValue())
            {
                this._PersistenceZ2MotorName.Value = this.Z2MotorCollection.SelectedParameter.Value;
                AcquisitionManager.Manager.ConnectToCorrectZSeriesZMotor();
                AcquisitionManager.Manager.ConnectToCorrectAutofocusZMotor();
                AcquisitionManager.Manager.ConnectToCorrectTravelOffsetZMotor();
            }
        }

        /// <summary>
        /// Returns the first entry whose value compares equal to the given name, or null when the
        /// name is null or nothing matches. string.CompareTo is culture-sensitive, so matching
        /// follows the current culture rather than a plain ordinal comparison.
        /// </summary>
        private static ValueParameter<string> _IsValueInParameterCollection(
            IComparable<string> value,
            IEnumerable<BelleRo.Utilities.Parameters.ValueParameter<string>> collectionParameter)
        {
            if (value != null)
            {
                return collectionParameter.FirstOrDefault(parameter => value.CompareTo(parameter.GetValue()) == 0);
            }

            return null;
        }

        /// <summary>
        /// Keeps the X selection in line with the persisted name, for example after settings are
        /// loaded. A name found in the list becomes the selection; an unknown name is replaced by
        /// the current selection's value.
        /// </summary>
        private void _HandleXSelectedDeviceNamePropertyChanged(
            object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                // Example: a persisted name "StageA" with entries "StageA" and "StageB" selects
                // the "StageA" entry unless it is already selected.
                var correctParameter = _IsValueInParameterCollection(this._PersistenceXMotorName.GetValue(), XMotorCollection);
                if (correctParameter != null)
                {
                    // When the list has no selection yet, the match is selected directly.
                    if (this.XMotorCollection.SelectedParameter == null || this.XMotorCollection.SelectedParameter.GetValue() != correctParameter.GetValue())
                    {
                        this.XMotorCollection.SelectedParameter = correctParameter;
                    }
                }
                else
                {
                    // Only update settings if there is no conflict
                    if (this.XMotorCollection.SelectedParameter != null)
                    {
                        // Writing the current selection back replaces a persisted name that is not
                        // in the list. If that write raises this handler again, the name now
                        // matches the selection and nothing more changes. With no selection, the
                        // unknown name is kept.
                        this._PersistenceXMotorName.Value = this.XMotorCollection.SelectedParameter.GetValue();
                    }
                }
            }
        }

        /// <summary>
        /// Same logic as the X handler, applied to the Y list and the persisted Y name.
        /// </summary>
        private void _HandleYSelectedDeviceNamePropertyChanged(
            object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                var valueBeforeComparison = this._PersistenceYMotorName.GetValue();
                var correctParameter = _IsValueInParameterCollection(
                    valueBeforeComparison, YMotorCollection);
                if (correctParameter != null)
                {
                    if (this.YMotorCollection.SelectedParameter == null || this.YMotorCollection.SelectedParameter.GetValue() != correctParameter.GetValue())
                    {
                        this.YMotorCollection.SelectedParameter = correctParameter;
                    }
                }
                else
                {
                    // Only update settings if there is no conflict
                    if (this.YMotorCollection.SelectedParameter != null)
                    {
                        this._PersistenceYMotorName.Value = this.YMotorCollection.SelectedParameter.GetValue();
                    }
                }
            }
        }

        /// <summary>
        /// Same logic as the X handler, applied to the Z1 list and the persisted Z1 name.
        /// </summary>
        private void _HandleZ1SelectedDeviceNamePropertyChanged(
            object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                var valueBeforeComparison = this._PersistenceZ1MotorName.GetValue();
                var correctParameter = _IsValueInParameterCollection(valueBeforeComparison, Z1MotorCollection);

                if (correctParameter != null)
                {
                    if (this.Z1MotorCollection.SelectedParameter == null || this.Z1MotorCollection.SelectedParameter.GetValue() != correctParameter.GetValue())
                    {
                        this.Z1MotorCollection.SelectedParameter = correctParameter;
                    }
                }
                else
                {
                    // Only update settings if there is no conflict
                    if (this.Z1MotorCollection.SelectedParameter != null)
                    {
                        this._PersistenceZ1MotorName.Value = this.Z1MotorCollection.SelectedParameter.GetValue();
                    }
                }
            }
        }

        /// <summary>
        /// Same logic as the X handler, applied to Z2. Because Z2 holds the None entry, a persisted
        /// "&lt; None &gt;" selects it.
        /// </summary>
        private void _HandleZ2SelectedDeviceNamePropertyChanged(
            object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                var valueBeforeComparison = this._PersistenceZ2MotorName.GetValue();
                var correctParameter = _IsValueInParameterCollection(valueBeforeComparison, Z2MotorCollection);
                if (correctParameter != null)
                {
                    if (this.Z2MotorCollection.SelectedParameter == null || this.Z2MotorCollection.SelectedParameter.GetValue() != correctParameter.GetValue())
                    {
                        this.Z2MotorCollection.SelectedParameter = correctParameter;
                    }
                }
                else
                {
                    // Only update settings if there is no conflict
                    if (this.Z2MotorCollection.SelectedParameter != null)
                    {
                        this._PersistenceZ2MotorName.Value = this.Z2MotorCollection.SelectedParameter.GetValue();
                    }
                }
            }
        }

        /// <summary>
        /// Saves each axis's current selection into its temporary parameter; an axis with no
        /// selection keeps its previous snapshot.
        /// </summary>
        public void StoreAllSelectedSelections()
        {
            this._StorePreviousStageXCollectionSelectedSetting();
            this._StorePreviousStageYCollectionSelectedSetting();
            this._StorePreviousZ1MotorCollectionSelectedSetting();
            this._StorePreviousZ2MotorCollectionSelectedSetting();
        }

        /// <summary>
        /// Restores the axes in the order X, Y, Z1, Z2. The order matters because the Z1 step can
        /// overwrite the Z2 snapshot before Z2 is restored.
        /// </summary>
        public void RecallAllSelections()
        {
            this._RecallStageXCollectionSelectedSetting();
            this._RecallStageYCollectionSelectedSetting();
            this._RecallZ1MotorCollectionSelectedSetting();
            this._RecallZ2MotorCollectionSelectedSetting();
        }

        /// <summary>
        /// Does nothing when the list has no selection, so an empty list never overwrites a stored
        /// snapshot.
        /// </summary>
        private void _StorePreviousStageXCollectionSelectedSetting()
        {
            if (this.XMotorCollection != null && this.XMotorCollection.SelectedParameter != null)
            {
                this._TempValueOfXMotorCollectionSelectedParameter.Value = this.XMotorCollection.SelectedParameter.GetValue();
            }
        }

        /// <summary>
        /// Acts only when there is a selection and it differs from the snapshot; otherwise the
        /// recall does nothing.
        /// </summary>
        private void _RecallStageXCollectionSelectedSetting()
        {
            if (this.XMotorCollection != null && this.XMotorCollection.SelectedParameter != null &&
                this.XMotorCollection.SelectedParameter.GetValue() != this._TempValueOfXMotorCollectionSelectedParameter.GetValue())
            {
                var correctParameter =
                _IsValueInParameterCollection(this._TempValueOfXMotorCollectionSelectedParameter.GetValue(), XMotorCollection);

                // The saved device is reselected only if it is still listed. The persisted name is
                // also set directly so it matches at once, not only through the selection handler.
                if (correctParameter != null)
                {
                    this.XMotorCollection.SelectedParameter = correctParameter;
                    this._PersistenceXMotorName.Value = correctParameter.GetValue();
                }
            }
        }

        private void _StorePreviousStageYCollectionSelectedSetting()
        {
            if (this.YMotorCollection != null && this.YMotorCollection.SelectedParameter != null)
            {
                this._TempValueOfYMotorCollectionSelectedParameter.Value = this.YMotorCollection.SelectedParameter.GetValue();
            }
        }

        private void _RecallStageYCollectionSelectedSetting()
        {
            if (this.YMotorCollection != null && this.YMotorCollection.SelectedParameter != null &&
                this.YMotorCollection.SelectedParameter.GetValue() != this._TempValueOfYMotorCollectionSelectedParameter.GetValue())
            {
                var correctParameter =
                _IsValueInParameterCollection(this._TempValueOfYMotorCollectionSelectedParameter.GetValue(), YMotorCollection);

                if (correctParameter != null)
                {
                    this.YMotorCollection.SelectedParameter = correctParameter;
                    this._PersistenceYMotorName.Value = correctParameter.GetValue();
                }
            }
        }

        private void _StorePreviousZ1MotorCollectionSelectedSetting()
        {
            if (this.Z1MotorCollection != null && this.Z1MotorCollection.SelectedParameter != null)
            {
                this._TempValueOfZ1MotorCollectionSelectedParameter.Value = this.Z1MotorCollection.SelectedParameter.GetValue();
            }
        }

        private void _RecallZ1MotorCollectionSelectedSetting()
        {
            if (this.Z1MotorCollection != null && this.Z1MotorCollection.SelectedParameter != null &&
                this.Z1MotorCollection.SelectedParameter.GetValue() != this._TempValueOfZ1MotorCollectionSelectedParameter.GetValue())
            {
                // Unlike the other axes, a Z1 snapshot that is no longer listed is not simply
                // ignored; the else branch handles it.
                var name = this._TempValueOfZ1MotorCollectionSelectedParameter.GetValue();
                var correctParameter = _IsValueInParameterCollection(name, Z1MotorCollection);

                if (correctParameter != null)
                {
                    this.Z1MotorCollection.SelectedParameter = correctParameter;
                    this._PersistenceZ1MotorName.Value = correctParameter.GetValue();
                }
                else
                {
                    // The persisted Z1 name is re-synced to the current selection, and the Z2
                    // snapshot is replaced by Z2's current selection. The Z2 recall that runs next
                    // then finds no difference and leaves Z2 as it is.
                    this._PersistenceZ1MotorName.Value = this.Z1MotorCollection.SelectedParameter.GetValue();
                    this._TempValueOfZ2MotorCollectionSelectedParameter.Value = this.Z2MotorCollection.SelectedParameter.GetValue();
                }
            }
        }

        private void _StorePreviousZ2MotorCollectionSelectedSetting()
        {
            if (this.Z2MotorCollection != null && this.Z2MotorCollection.SelectedParameter != null)
            {
                this._TempValueOfZ2MotorCollectionSelectedParameter.Value = this.Z2MotorCollection.SelectedParameter.GetValue();
            }
        }

        /// <summary>
        /// Same pattern as the X recall, applied to the Z2 list and its snapshot.
        /// </summary>
        private void _RecallZ2MotorCollectionSelectedSetting()
        {
            if (this.Z2MotorCollection != null && this.Z2MotorCollection.SelectedParameter != null &&
                this.Z2MotorCollection.SelectedParameter.GetValue() != this._TempValueOfZ2MotorCollectionSelectedParameter.GetValue())
            {
                var correctParameter =
                _IsValueInParameterCollection(this._TempValueOfZ2MotorCollectionSelectedParameter.GetValue(), Z2MotorCollection);
                if (correctParameter != null)
                {
                    this.Z2MotorCollection.SelectedParameter = correctParameter;
                    this._PersistenceZ2MotorName.Value = correctParameter.GetValue();
                }
            }
        }

        /// <summary>
        /// Makes a list editable only when it offers a choice. X, Y and Z1 unlock with one or more
        /// entries.
        /// </summary>
        public void UpdateModifiableState()
        {
            //// If xMotorCollection > 0, then IsModifiable.
            if (XMotorCollection.Count <= 0)
            {
                XMotorCollection.SetIsModifiable(false);
            }
            else if (XMotorCollection.Count >= 1)
            {
                XMotorCollection.SetIsModifiable(true);
            }

            if (YMotorCollection.Count <= 0)
            {
                YMotorCollection.SetIsModifiable(false);
            }
            else if (YMotorCollection.Count >= 1)
            {
                YMotorCollection.SetIsModifiable(true);
            }

            if (Z1MotorCollection.Count <= 0)
            {
                Z1MotorCollection.SetIsModifiable(false);
            }
            else if (Z1MotorCollection.Count >= 1)
            {
                Z1MotorCollection.SetIsModifiable(true);
            }

            // Z2 needs more than two entries because it always carries None. Example: None plus
            // one Z device gives 2 and stays locked; a second Z device makes 3 and unlocks both
            // the list and the manager's active Z2 position.
            if (Z2MotorCollection.Count <= 2)
            {
                Z2MotorCollection.SetIsModifiable(false);
                AcquisitionManager.Manager.ActiveZ2Position.SetIsModifiable(false);
            }
            else if (Z2MotorCollection.Count > 2)
            {
                Z2MotorCollection.SetIsModifiable(true);
                AcquisitionManager.Manager.ActiveZ2Position.SetIsModifiable(true);
            }
        }

        /// <summary>
        /// Detaches the handlers and dependencies added by _Initialize, so the manager no longer
        /// reacts to this instance's persisted names.
        /// </summary>
        public void Shutdown()
        {
            this._UnSubscribeToAllEvents();
            this._RemoveDependencies();
        }

        private void _UnSubscribeToAllEvents()
        {
            this.XMotorCollection.SelectedParameterChanged -=
                this._HandleStageSettingsXCollectionSelectedParameterChangedEvent;
            this._PersistenceXMotorName.PropertyChanged -= this._HandleXSelectedDeviceNamePropertyChanged;
            this.YMotorCollection.SelectedParameterChanged -=
                this._HandleStageSettingsYCollectionSelectedParameterChangedEvent;
            this._PersistenceYMotorName.PropertyChanged -= this._HandleYSelectedDeviceNamePropertyChanged;
            this.Z1MotorCollection.SelectedParameterChanged -=
                this._HandleStageSettingsZ1CollectionSelectedParameterChangedEvent;
            this._PersistenceZ1MotorName.PropertyChanged -= this._HandleZ1SelectedDeviceNamePropertyChanged;
            this.Z2MotorCollection.SelectedParameterChanged -=
                this._HandleStageSettingsZ2CollectionSelectedParameterChangedEvent;
            this._PersistenceZ2MotorName.PropertyChanged -= this._HandleZ2SelectedDeviceNamePropertyChanged;
        }

        private void _RemoveDependencies()
        {
            AcquisitionManager.Manager.ActiveXPosition.RemoveDependencyOn(this._PersistenceXMotorName);
            AcquisitionManager.Manager.ActiveYPosition.RemoveDependencyOn(this._PersistenceYMotorName);
            AcquisitionManager.Manager.ActiveZPosition.RemoveDependencyOn(this._PersistenceZ1MotorName);
            AcquisitionManager.Manager.ActiveZ2Position.RemoveDependencyOn(this._PersistenceZ2MotorName);
        }

        /// <summary>
        /// One stored origin per device, keyed by device name; it is filled by
        /// _RebuildOriginCollection.
        /// </summary>
        private CollectionParameter<ContinuousDeviceOrigin> _Origins { get; set; }

        /// <summary>
        /// Stores the given origin with the device offset removed, so the value stays valid if the
        /// offset changes and is added back by UpdateOriginsByDeviceOffsets.
        /// </summary>
        private void _SaveDeviceOrigin(string deviceName, double originValue)
        {
            if (!this._Origins.ContainsId(deviceName))
            {
                throw new ArgumentException("Origin value not found for deviceName", "deviceName");
            }
            double deviceOffset = 0;
            if (this.GetDeviceOffset != null)
            {
                deviceOffset = this.GetDeviceOffset(deviceName);
            }
            // Example: originValue 12.5 and offset 3.0 store 9.5.
            this._Origins[deviceName].SetOrigin(originValue, deviceOffset);
        }

        /// <summary>
        /// Origins are built from the X, Y and Z1 lists only. Z devices reach Z2 as the same
        /// entries as in Z1, so the None entry never gets an origin.
        /// </summary>
        private void _RebuildOriginCollection()
        {
            this._AddDeviceToOriginCollection(this.XMotorCollection);
            this._AddDeviceToOriginCollection(this.YMotorCollection);
            this._AddDeviceToOriginCollection(this.Z1MotorCollection);
            this._RemoveDevicesFromOriginCollection();
        }

        /// <summary>
        /// Adds an origin entry for each listed device not yet present, after checking that the
        /// device exposes a position parameter. Names already present keep their stored values.
        /// </summary>
        private void _AddDeviceToOriginCollection(IEnumerable<ValueParameter<string>> deviceNameCollection)
        {
            foreach (var device in deviceNameCollection)
            {
                var deviceName = device.GetValue();
                if (!this._Origins.ContainsId(deviceName))
                {
                    try
                    {
                        // A device without a position parameter aborts the whole rebuild after
                        // being reported. Entries added before it remain, and the removal step is
                        // skipped.
                        var position = AcquisitionManager.Manager.TryGetDeviceParameter(deviceName, "position");
                        if (position == null)
                        {
                            throw new AcquisitionFailureException("Device does not contain an origin parameter");
                        }
                    }
                    catch (FileFormatException ex)
                    {
                        ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Critical);
                        throw new AcquisitionFailureException("Cannot add device origin to collection", ex);
                    }
                    catch (AcquisitionFailureException ex)
                    {
                        ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Critical);
                        throw new AcquisitionFailureException("Cannot add device origin to collection", ex);
                    }
                    // A new entry starts at the default origin of 0.0.
                    var newOrigin = new ContinuousDeviceOrigin(deviceName);
                    this._Origins.Add(newOrigin);
                }
            }
        }

        /// <summary>
        /// Removes origins whose device is in none of the X, Y or Z1 lists. They are first gathered
        /// into a separate list because the collection cannot be changed while it is being
        /// enumerated.
        /// </summary>
        private void _RemoveDevicesFromOriginCollection()
        {
            var originToBeRemoved = new List<ContinuousDeviceOrigin>();
            foreach (var origin in this._Origins)
            {
                var originValue = origin.ID;
                if (!this.XMotorCollection.ContainsId(originValue)
                    && !this.YMotorCollection.ContainsId(originValue)
                    && !this.Z1MotorCollection.ContainsId(originValue))
                {
                    originToBeRemoved.Add(origin);
                }
            }

            foreach (var origin in originToBeRemoved)
            {
                this._Origins.Remove(origin);
            }
        }

        /// <summary>
        /// One device's stored origin, identified by the device name so the parent collection can
        /// look it up with ContainsId and the indexer.
        /// </summary>
        private class ContinuousDeviceOrigin : ParameterSuite
        {
            public void SetOrigin(double origin, double deviceOffset)
            {
                // The stored value excludes the offset: origin 12.5 with offset 3.0 is stored as
                // 9.5, and GetOrigin returns that stored value.
                var calculatedDeviceOrigin = origin - deviceOffset;
                this._Origin.SetValue(calculatedDeviceOrigin);
            }

            public double GetOrigin()
            {
                return this._Origin.GetValue();
            }

            /// <summary>
            /// Without a device name, the entry gets a random GUID as its ID, so it cannot match
            /// any device name.
            /// </summary>
            public ContinuousDeviceOrigin()
                : base(Guid.NewGuid().ToString())
            {
                this._Initialize();
            }

            /// <summary>
            /// The device name becomes the suite ID, which is what the lookups by device name in
            /// StageSettings rely on.
            /// </summary>
            public ContinuousDeviceOrigin(string deviceName)
                : base(deviceName)
            {
                this._Initialize();
            }

            private ValueParameter<double> _Origin { get; set; }
            private const string _originId = "OriginID";
            private const double _defaultOrigin = 0.0;

            private void _Initialize()
            {
                // A single persistent double parameter that starts at 0.0 and uses the same ID
                // string for its ID, display name and description.
                this._Origin =
                    ValueParameter<double>.Create(
                        this,
                        _originId,
                        _originId,
                        _originId,
                        Facets.Persistent | Facets.Modifiable | Facets.DeviceRelated,
                        _defaultOrigin);
            }
        }
    }
}
