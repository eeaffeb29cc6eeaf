namespace BelleRo.Acquisition
{
   using System;
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using System.Collections.Specialized;
   using System.Linq;
   using System.Windows;
   using Hardware;
   using Globals;

   using BelleRo.Utilities.BaseTypes;
   using BelleRo.Utilities.Parameters;
   using AppContext = BelleRo.Utilities.BaseTypes.AppContext;


   public class FrapManager

   {

      #region Internal identifier fields

      const string FrapLaserCalibrationCollectionId = "FrapLaseCalibrationCollection";
      const string PulseIlluminationSettingId = "PulseIlluminationSetting";
      const string LaserHardwareStateAccessId = "IsHardwareEnabled";

      #endregion Internal identifier fields


      #region Public properties

      /// <summary>
      /// Gets the parameter that tells whether the Frap hardware is available.
      /// </summary>
      public StateAccessParameter LaserHardwareStateAccess { get; private set; }


      public FrapDeviceType DeviceType { get; private set; }


      internal string DeviceName { get; private set; }


      /// <summary>
      /// Gets a parameter whose value points to the Scanner device's LaserSetRestPositionX action.
      /// </summary>
      public AcquisitionClientParameter LaserSetRestPositionToX { get; private set; }


      /// <summary>
      /// Gets a parameter whose value points to the Scanner device's LaserSetRestPositionY action.
      /// </summary>
      public AcquisitionClientParameter LaserSetRestPositionToY { get; private set; }


      /// <summary>
      /// Gets a parameter whose value points to the Scanner device's LaserGetRestPositionXMin action.
      /// </summary>
      public AcquisitionClientParameter LaserGetRestPositionXMin { get; private set; }


      /// <summary>
      /// Gets a parameter whose value points to the Scanner device's LaserGetRestPositionXMax action.
      /// </summary>
      public AcquisitionClientParameter LaserGetRestPositionXMax { get; private set; }


      /// <summary>
      /// Gets a parameter whose value points to the Scanner device's LaserGetRestPositionYMin action.
      /// </summary>
      public AcquisitionClientParameter LaserGetRestPositionYMin { get; private set; }


      /// <summary>
      /// Gets a parameter whose value points to the Scanner device's LaserGetRestPositionYMax action.
      /// </summary>
      public AcquisitionClientParameter LaserGetRestPositionYMax { get; private set; }


      /// <summary>
      /// Gets a parameter whose value points to the Scanner device's LaserMoveRestPositionX action.
      /// </summary>
      public AcquisitionClientParameter LaserMoveToRestPositionX { get; private set; }


      /// <summary>
      /// Gets a parameter whose value points to the Scanner device's LaserMoveRestPositionY action.
      /// </summary>
      public AcquisitionClientParameter LaserMoveToRestPositionY { get; private set; }


      /// <summary>
      /// Gets the parameter whose value points to the Scanner device's LaserSetPulseOffsetX action.
      /// </summary>
      public AcquisitionClientParameter LaserSetPulseOffsetX { get; private set; }


      /// <summary>
      /// Gets the parameter whose value points to the Scanner device's LaserSetPulseOffsetY action.
      /// </summary>
      public AcquisitionClientParameter LaserSetPulseOffsetY { get; private set; }


      /// <summary>
      /// Gets the parameter whose value points to the Scanner device's LaserGetPulseOffsetXMin action.
      /// </summary>
      public AcquisitionClientParameter LaserGetPulseOffsetXMin { get; private set; }


      /// <summary>
      /// Gets the parameter whose value points to the Scanner device's LaserGetPulseOffsetXMax action.
      /// </summary>
      public AcquisitionClientParameter LaserGetPulseOffsetXMax { get; private set; }


      /// <summary>
      /// Gets the parameter whose value points to the Scanner device's LaserGetPulseOffsetYMin action.
      /// </summary>
      public AcquisitionClientParameter LaserGetPulseOffsetYMin { get; private set; }


      /// <summary>
      /// Gets the parameter whose value points to the Scanner device's LaserGetPulseOffsetYMax action.
      /// </summary>
      public AcquisitionClientParameter LaserGetPulseOffsetYMax { get; private set; }


      /// <summary>
      /// Gets the ParameterSuite containing the persisted data for FrapManager.
      /// </summary>
      public ParameterSuite FrapManagerSettings { get; private set; }

      /// <summary>
      /// Pushes the persisted rest position and pulse offsets to the device. Any device parameter
      /// that was not found during detection is null and is skipped. The same X and Y values go to
      /// both the set and move parameters.
      /// </summary>
      public void ApplyConfiguration()
      {
         if (LaserSetRestPositionToX != null)
         {
            this.LaserSetRestPositionToX.Value = _persistedRestPositionX.Value;
         }

         if (this.LaserMoveToRestPositionX != null)
         {
            this.LaserMoveToRestPositionX.Value = _persistedRestPositionX.Value;
         }

         if (this.LaserSetRestPositionToY != null)
         {
            this.LaserSetRestPositionToY.Value = _persistedRestPositionY.Value;
         }

         if (this.LaserMoveToRestPositionY != null)
         {
            this.LaserMoveToRestPositionY.Value = _persistedRestPositionY.Value;
         }

         if (this.LaserSetPulseOffsetX != null)
         {
            this.LaserSetPulseOffsetX.Value = _persistedPulseOffsetX.Value;
         }
         
         if (this.LaserSetPulseOffsetY != null)
         {
            this.LaserSetPulseOffsetY.Value = _persistedPulseOffsetY.Value;
         }
      }

      /// <summary>
      /// Reverse of ApplyConfiguration: copies the current device values into the persisted
      /// parameters. The move parameters are not read back.
      /// </summary>
      public void UpdateConfiguration()
      {
         if (LaserSetRestPositionToX != null)
         {
            _persistedRestPositionX.Value = LaserSetRestPositionToX.Value;
         }

         if (this.LaserSetRestPositionToY != null)
         {
            _persistedRestPositionY.Value = LaserSetRestPositionToY.Value;
         }

         if (this.LaserSetPulseOffsetX != null)
         {
            _persistedPulseOffsetX.Value = LaserSetPulseOffsetX.Value;
         }

         if (this.LaserSetPulseOffsetY != null)
         {
            _persistedPulseOffsetY.Value = LaserSetPulseOffsetY.Value;
         }
      }


      #endregion Public properties

      #region Internal interface

      internal void Initialize(SelectableCollectionParameter<MagnificationSetting> magnificationSettingCollection)
      {
         if (magnificationSettingCollection == null)
         {
            throw new ArgumentNullException("magnificationSettingCollection");
         }
         _magnificationSettingCollection = magnificationSettingCollection;

         // Registers a static callback, so only one FrapManager can feed calibrations to the pulse
         // runners at a time; Shutdown clears it again.
         FrapPulseRunnerBase.SetActiveCalibrationCallback(new ActiveFrapCalibrationCallback(_GetActiveCalibration));

         this.FrapLaserCalibrationCollection = CollectionParameter<FrapLaserCalibration>.Create(null, FrapLaserCalibrationCollectionId, string.Empty, string.Empty);

         // A rename of a magnification setting can make the active calibration lookup fail,
         // because calibrations are matched by setting name, so the calibration state is
         // recomputed.
         _magnificationSettingCollection.PropertyChanged += this._HandleMagnificationSettingNameChanged;

         _magnificationSettingCollection.SelectedParameterChanged += this._HandleSelectedParameterChanged;

         this.FrapLaserCalibrationCollection.CollectionChanged += this._HandleFrapCollectionChanged;

         _FrapPulseCalibrationStateAccess = StateAccessParameter.Create(null, "FrapPulseCalibrationStateAccess");
         _FrapPulseIlluminationStateAccess = StateAccessParameter.Create(null, "FrapPulseIlluminationStateAccess");

         this.FrapPulseStateAccess = StateAccessParameter.Create(null, "FrapPulseStateAccess");
         this.LaserHardwareStateAccess = StateAccessParameter.Create(null, LaserHardwareStateAccessId);

         // Make the FrapPulseStateAccess dependent on the hardware, calibration and illumination state access
         this.FrapPulseStateAccess.AddModifiableDependencyOn(this.LaserHardwareStateAccess);
         this.FrapPulseStateAccess.AddModifiableDependencyOn(this._FrapPulseCalibrationStateAccess);
         this.FrapPulseStateAccess.AddModifiableDependencyOn(this._FrapPulseIlluminationStateAccess);

         // The default "< None >" is expected not to match any illumination setting, so pulsing
         // stays disabled until one is chosen.
         this.PulseIlluminationSettingName = ValueParameter<string>.Create(
           null,
           PulseIlluminationSettingId,
           UserStrings.FrapCalibrationPulseIlluminationDisplayName,
           UserStrings.FrapCalibrationPulseIlluminationDescription,
           Facets.VisibleAndModifiableAndScriptable, "< None >");
         this.PulseIlluminationSettingName.ValuePropertyChanged += this._HandlePulseIlluminationSettingNameChanged;

         _laserDeviceChangeCallbacks = new List<Action>();

         // Detection must run after LaserHardwareStateAccess and _laserDeviceChangeCallbacks
         // exist, because it sets the hardware state and walks the callback list. It runs before
         // the persisted parameters are created, so a callback that calls ApplyConfiguration here
         // would find those fields still null.
         DetectFrapDevice();

         // Each persisted value starts at 0 until a stored value is loaded into
         // FrapManagerSettings.
         FrapManagerSettings = new ParameterSuite("FrapManagerSettings");
         _persistedRestPositionX = ValueParameter<double>.Create(FrapManagerSettings, "restPositionX", string.Empty, string.Empty, 0);
         _persistedRestPositionX.SetIsPersistent(true);

         _persistedRestPositionY = ValueParameter<double>.Create(FrapManagerSettings, "restPositionY", string.Empty, string.Empty, 0);
         _persistedRestPositionY.SetIsPersistent(true);

         _persistedPulseOffsetX = ValueParameter<double>.Create(FrapManagerSettings, "pulseOffsetX", string.Empty, string.Empty, 0);
         _persistedPulseOffsetX.SetIsPersistent(true);

         _persistedPulseOffsetY = ValueParameter<double>.Create(FrapManagerSettings, "pulseOffsetY", string.Empty, string.Empty, 0);
         _persistedPulseOffsetY.SetIsPersistent(true);        
      }

      internal void Shutdown()
      {
         this.PulseIlluminationSettingName.ValuePropertyChanged -= this._HandlePulseIlluminationSettingNameChanged;
         _magnificationSettingCollection.PropertyChanged -= this._HandleMagnificationSettingNameChanged;
         _magnificationSettingCollection.SelectedParameterChanged -= this._HandleSelectedParameterChanged;
         this.FrapLaserCalibrationCollection.CollectionChanged -= this._HandleFrapCollectionChanged;

         // Removes the dependencies added in Initialize so the pulse state no longer follows the
         // hardware, calibration and illumination states.
         FrapPulseStateAccess.ClearAllDependencies();

         FrapPulseRunnerBase.SetActiveCalibrationCallback(null);

         _magnificationSettingCollection = null;
      }

      #endregion Internal interface

      #region Method implementations

      #region Frap laser calibration related data

      /// <summary>
      /// Gets the parameter that provides access to the list of Frap laser calibrations, based on the available magnification settings and others.
      /// </summary>
      public CollectionParameter<FrapLaserCalibration> FrapLaserCalibrationCollection { get; private set; }


      /// <summary>
      /// Gets the value parameter for an illumination setting that should be used during pulse calibration.
      /// </summary>
      public ValueParameter<string> PulseIlluminationSettingName { get; private set; }


      /// <summary>
      /// Allows the FRAP manager to obtain information about the FRAP camera's field of view, and also about the 
      /// pulse area.
      /// </summary>
      /// <param name="callback">The FRAP info callback</param>
      public void SetPulseRegionsCallback(GetPulseRegionsCallback callback)
      {
         this._pulseRegionsCallback = callback;
      }


      internal void GetPulseRegions(out FrapCameraInfo frapCameraInfo, out IList<Collection<Point>> polygonPoints, out IList<Collection<Point>> polylinePoints)
      {
         // Throws rather than returning empty regions, so a caller can tell a missing callback
         // from a result with no regions.
         if (this._pulseRegionsCallback == null) 
         {
            throw new AcquisitionFailureException("GetPulseRegions call back is null");
         }

         FrapCameraInfo cameraInfo = null;
         IList<Collection<Point>> polygon =  null;
         IList<Collection<Point>> polyline = null;

          // The out parameters must be assigned before the lambda is built; if Invoke throws, the
          // caller still sees them as null.
          frapCameraInfo = null;
          polygonPoints = null;
          polylinePoints = null;
          // The callback fills captured locals, because out parameters cannot be used inside a
          // lambda; they are copied to the out parameters after the invoke returns.
          Action frapInfoCallback = () => 
         {
            this._pulseRegionsCallback(out cameraInfo, out polygon, out polyline);
         };

         // Runs the callback through AppContext.Invoke so the code that supplies the regions runs
         // where AppContext places it, not on the calling thread.
         AppContext.Invoke(frapInfoCallback);

         frapCameraInfo = cameraInfo;
         polygonPoints = polygon;
         polylinePoints = polyline;
      }

      #endregion Frap laser calibration related data


      /// <summary>
      /// Gets the parameter state access parameter to use to enable and disable frap functions in the UI.
      /// </summary>
      public StateAccessParameter FrapPulseStateAccess
      {
         get;
         private set;
      }

      #region Private parameters for dependency

      private StateAccessParameter _FrapPulseIlluminationStateAccess
      {
         get; 
         set;
      }

      private StateAccessParameter _FrapPulseCalibrationStateAccess
      {
         get;
         set;
      }

      #endregion

      FrapLaserCalibration _GetActiveCalibration()
      {
         return ActiveFrapLaserCalibration;
      }

      #region FRAP State parameter event handlers

      /// <summary>
      /// Updates the parameter state of the FRAP laser calibration when the calibration collection has been altered.
      /// </summary>
      void _HandleFrapCollectionChanged(
        object sender, NotifyCollectionChangedEventArgs e)
      {
         // Only Add and Remove are handled. Replace, Move and Reset leave the calibration state
         // untouched.
         if (e.Action == NotifyCollectionChangedAction.Remove ||
           e.Action == NotifyCollectionChangedAction.Add)
         {
            this._UpdatePulseMagnificationSettingStateAccess();
         }
      }

      /// <summary>
      /// Updates the calibration state access from the calibration of the active magnification setting.
      /// </summary>
      void _UpdatePulseMagnificationSettingStateAccess()
      {
         FrapLaserCalibration currentCalibration = this.ActiveFrapLaserCalibration;
         _FrapPulseCalibrationStateAccess.SetIsModifiable(currentCalibration != null);
      }

      /// <summary>
      /// Updates the parameter state of the FRAP pulse illumination setting state access.
      /// </summary>
      public void UpdateFrapPulseIlluminationSettingStateAccess()
      {
         // An unknown or placeholder name gives null here, which makes the illumination state not
         // modifiable.
         _FrapPulseIlluminationStateAccess.SetIsModifiable(AcquisitionManager.Manager.GetIlluminationSettingByName(this.PulseIlluminationSettingName.GetValue()) != null);
      }

      void _HandlePulseIlluminationSettingNameChanged(object sender, ValuePropertyChangedEventArgs e)
      {
         UpdateFrapPulseIlluminationSettingStateAccess();
      }

      void _HandleSelectedParameterChanged(object sender, SelectedParameterChangedEventArgs<MagnificationSetting> e)
      {
         _UpdatePulseMagnificationSettingStateAccess();
      }

      void _HandleMagnificationSettingNameChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         _UpdatePulseMagnificationSettingStateAccess();
      }


      #endregion FRAP State parameter event handlers






      /// <summary>
      /// Keeps at most one calibration per magnification name. The old entry is removed before the
      /// new one is tagged and added, and each step raises CollectionChanged, which recomputes the
      /// calibration state.
      /// </summary>
      public void SetFrapLaserCalibration(FrapLaserCalibration newCalibration)
      {
         if (newCalibration == null) 
         {
            throw new ArgumentNullException("newCalibration");
         }
         
         // A selected setting whose name is empty passes this check, but
         // ActiveFrapLaserCalibration treats an empty name as no selection.
         string magnification = _GetActiveMagnificationName();
         if (magnification == null)
         {
            throw new AcquisitionFailureException("No active magnification setting");
         }

         //  remove the frap calibration that is already there
         FrapLaserCalibration activeFrapCalibration = ActiveFrapLaserCalibration;
         if (activeFrapCalibration != null) 
         {
            this.FrapLaserCalibrationCollection.Remove(activeFrapCalibration);
         }

         // This overwrites any magnification name the caller had set on the new calibration.
         newCalibration.MagnificationSettingName.SetValue(magnification);

         // add the new calibration to the collection
         this.FrapLaserCalibrationCollection.Add(newCalibration);
      }

      public FrapLaserCalibration ActiveFrapLaserCalibration
      {
         get 
         {
            string magnification = _GetActiveMagnificationName();
            // Returns null both when nothing is selected and when the selected setting has an
            // empty name.
            if (!string.IsNullOrEmpty(magnification))
            {
               return _GetFrapLaserCalibration(magnification);
            }
            return null;
         }
      }  

    

      private string _GetActiveMagnificationName() 
      {
         MagnificationSetting magSetting = _magnificationSettingCollection.SelectedParameter;
         if (magSetting == null)
         {
            return null;
         }
         return magSetting.Name.GetValue();
      }

      private FrapLaserCalibration _GetFrapLaserCalibration(string magnificationSettingName)
      {
         // Uses ordinal string equality. If several calibrations share a name, only the first is
         // returned.
         FrapLaserCalibration currentCalibration =
            this.FrapLaserCalibrationCollection.FirstOrDefault(x => x.MagnificationSettingName.GetValue() == magnificationSettingName);

         return currentCalibration;
      }

      public CollectionParameter<AcquisitionClientParameter> LaserParameters
      {
         get
         {
            // Returns parameters only when a hardware profile is open, the laser was detected, and
            // it has a name; otherwise null.
            return Hardware.HardwareManager.IsHardwareProfileOpen && this.LaserHardwareStateAccess.GetIsAvailable() && !string.IsNullOrEmpty(DeviceName) ? 
               AcquisitionManager.Manager.GetDeviceParameterCollection(DeviceName) : 
               null;
         }
      }

      /// <summary>
      /// The checks run in priority order. A device that exposes LaserPulseShapes is PointScan even
      /// if it also has single point or mask functions. A device with none of these functions is
      /// Unknown.
      /// </summary>
      private FrapDeviceType _GetDeviceType(string deviceName)
      {
         // point scanning
         AcquisitionClientAction Action = AcquisitionManager.Manager.TryGetDeviceFunction(deviceName, "LaserPulseShapes");

         if (Action != null)
         {
            return FrapDeviceType.PointScan;
         }

         // check to see if device has single point functions
         AcquisitionClientAction laserPulse = AcquisitionManager.Manager.TryGetDeviceFunction(deviceName, "LaserPulse");
         AcquisitionClientAction laserPulseAtXY = AcquisitionManager.Manager.TryGetDeviceFunction(deviceName, "LaserPulseAtXY");
         if (laserPulse != null || laserPulseAtXY != null)
         {
            return FrapDeviceType.SinglePoint;
         }
         
         // check to see if it is a mask device
         AcquisitionClientAction mosaicPulseLatestMask = AcquisitionManager.Manager.TryGetDeviceFunction(deviceName, "MosaicPulseLatestMask");

         if (mosaicPulseLatestMask != null)
         {
            return FrapDeviceType.Mask;
         }

         // type not found
         return FrapDeviceType.Unknown;
      }


      /// <summary>
      /// Callbacks are never removed and run on every DetectFrapDevice call, including the one in
      /// Initialize, so this must be called only after Initialize has created the list.
      /// </summary>
      public void RequestLaserDeviceChangeNotification(Action callback)
      {
         _laserDeviceChangeCallbacks.Add(callback);
      }

      /// <summary>
      /// Uses the first loaded device whose usage is Frap; any other Frap device is ignored. Can be
      /// run again to pick up a hardware change.
      /// </summary>
      internal void DetectFrapDevice()
      {
         ReadOnlyCollection<Hardware.IDevice> devices = HardwareManager.LoadedDevices;
         // The type and name are reset before the lookup, so a device that has since vanished
         // leaves Unknown and an empty name.
         DeviceType = FrapDeviceType.Unknown;
         DeviceName = string.Empty;
         bool laserAvailable = false;

         // check for FrapLaser device
         Hardware.IDevice laserDevice = devices.FirstOrDefault(device => device.Usage == DeviceUsage.Frap);
         if (laserDevice != null)
         {
            laserAvailable = true;
            DeviceName = laserDevice.Name;
            DeviceType = _GetDeviceType(DeviceName);
         }

         // Apply availability changes
         LaserHardwareStateAccess.SetIsAvailable(laserAvailable);
         LaserHardwareStateAccess.SetIsModifiable(laserAvailable);
         LaserHardwareStateAccess.SetIsVisible(laserAvailable);

         // update device specific parameters
         CollectionParameter<AcquisitionClientParameter> laserParameters = this.LaserParameters;
         if (laserParameters != null)
         {
            AcquisitionClientParameter value;

            // TryGetParameter leaves value null when the name is absent, so each property is
            // either a device parameter or null.
            laserParameters.TryGetParameter("LaserSetRestPositionX", out value);
            LaserSetRestPositionToX = value;

            laserParameters.TryGetParameter("LaserSetRestPositionY", out value);
            LaserSetRestPositionToY = value;

            laserParameters.TryGetParameter("LaserMoveRestPositionX", out value);
            LaserMoveToRestPositionX = value;

            laserParameters.TryGetParameter("LaserMoveRestPositionY", out value);
            LaserMoveToRestPositionY = value;

            laserParameters.TryGetParameter("LaserGetRestPositionXMin", out value);
            LaserGetRestPositionXMin = value;

            laserParameters.TryGetParameter("LaserGetRestPositionXMax", out value);
            LaserGetRestPositionXMax = value;

            laserParameters.TryGetParameter("LaserGetRestPositionYMin", out value);
            LaserGetRestPositionYMin = value;

            laserParameters.TryGetParameter("LaserGetRestPositionYMax", out value);
            LaserGetRestPositionYMax = value;

            laserParameters.TryGetParameter("LaserSetPulseOffsetX", out value);
            LaserSetPulseOffsetX = value;

            laserParameters.TryGetParameter("LaserSetPulseOffsetY", out value);
            LaserSetPulseOffsetY = value;

            laserParameters.TryGetParameter("LaserGetPulseOffsetXMin", out value);
            LaserGetPulseOffsetXMin = value;

            laserParameters.TryGetParameter("LaserGetPulseOffsetXMax", out value);
            LaserGetPulseOffsetXMax = value;

            laserParameters.TryGetParameter("LaserGetPulseOffsetYMin", out value);
            LaserGetPulseOffsetYMin = value;

            laserParameters.TryGetParameter("LaserGetPulseOffsetYMax", out value);
            LaserGetPulseOffsetYMax = value;
         }
         else
         {
            LaserSetRestPositionToX = null;
            LaserSetRestPositionToY = null;
            LaserMoveToRestPositionX = null;
            LaserMoveToRestPositionY = null; 
            LaserGetRestPositionXMin = null; 
            LaserGetRestPositionXMax = null;
            LaserGetRestPositionYMin = null;
            LaserGetRestPositionYMax = null;
            LaserSetPulseOffsetX = null;
            LaserSetPulseOffsetY = null;
            LaserGetPulseOffsetXMin = null;
            LaserGetPulseOffsetXMax = null;
            LaserGetPulseOffsetYMin = null;
            LaserGetPulseOffsetYMax = null;
         }

         // Notify callbacks
         foreach (Action action in _laserDeviceChangeCallbacks)
         {
            action();
         }
      }

      #endregion Method implementations


      #region Private data members

      private SelectableCollectionParameter<MagnificationSetting> _magnificationSettingCollection;
      private ValueParameter<double> _persistedRestPositionX;
      private ValueParameter<double> _persistedRestPositionY;
      private ValueParameter<double> _persistedPulseOffsetX;
      private ValueParameter<double> _persistedPulseOffsetY;
      

      private GetPulseRegionsCallback _pulseRegionsCallback = null;
      private IList<Action> _laserDeviceChangeCallbacks;

      #endregion Private data members


      /// <summary>
      /// Returns null when the hardware is not available to the UI or the device type is Unknown.
      /// Each call creates a new runner.
      /// </summary>
      public FrapPulseRunnerBase TryGetFrapRunner()
      {
         if (!LaserHardwareStateAccess.UiIsAvailable)
         {
            return null;
         }

         // The type is read through the global manager's Frap instance, not this instance's
         // DeviceType.
         switch (AcquisitionManager.Manager.Frap.DeviceType)
         {
            case FrapDeviceType.SinglePoint:
               return new SinglePointPulseRunner();
            case FrapDeviceType.PointScan:
               return new PointScanPulseRunner();
            case FrapDeviceType.Mask:
               return new MaskPulseRunner();
            default:
               return null;
         }
      }
   }
}
