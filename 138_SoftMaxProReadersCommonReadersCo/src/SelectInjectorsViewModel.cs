/*
 * Holds the injector choices for a reader dialog in two modes: auto mode picks whole P and M
 * groups, and manual mode picks single injectors A to F in each group. Availability comes from the
 * assigned HardwareInfo, where slot n counts as usable only when both HasPmt(n) and that group's
 * injector check report true. Assigning HardwareInfo raises change notifications for every enabled
 * flag and then ticks each usable manual box. Callers first validate with
 * SelectedInjectorsAreAllAvailable and HasInjectorSelected, then read six-element arrays from
 * GetPInjectorSelections and GetMInjectorSelections, where A to F map to slots 0 to 5.
 */
using System;
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace SoftMaxPro.Readers.CommonReadersControls.ControlsUI
{
    public class SelectInjectorsViewModel : NotifyPropertyChanged
    {
        private bool mIsTemperatureControlOn;
        private double mTargetTemperature;
        private bool mIsValidTemperature;
        private double mMaximumTemperature;
        private double mMinimumTemperature;
        private bool _isAutoSelection = false;
        private Visibility _autoSelectionsVisibility;
        private Visibility _manualSelectionsVisibility;
        private Interface.IReaderHardwareInfo _hardwareInfo;
        private bool _isPInjectorsSelected = false;
        private bool _isMInjectorsSelected = false;
        private bool _injMeSelected = false;
        private bool _injMfSelected = false;
        
        /// <summary>
        /// Starts in auto mode with both groups ticked; setting IsAutoSelection here also sets the
        /// two Visibility properties. HardwareInfo is still unassigned at this point, so the
        /// enabled flags must not be read until it is set.
        /// </summary>
        public SelectInjectorsViewModel()
        {
            IsAutoSelection = true;
            IsPInjectorsSelected = true;
            IsMInjectorsSelected = true;
        }

        /// <summary>
        /// In auto mode, returns false if a selected group has no injectors on the hardware. missingInjs lists
        /// the groups: "P", "M" or "P,M". It is "" when nothing is missing.
        /// </summary>
        public bool SelectedInjectorsAreAllAvailable(out string missingInjs)
        {
            // The local starts true and becomes false once a ticked group has no hardware; in
            // manual mode the method returns true at once with an empty list.
            var missingInj = true;
            missingInjs = "";
            if (!IsAutoSelection)
                return missingInj;


            // The counts use HasPInjector and HasMInjector alone, without the HasPmt check that
            // the enabled flags add. Example: P and M both ticked, and the hardware has P
            // injectors but no M ones. The P check is skipped, the M check finds missingInjs empty
            // and sets it to "M", and the result is false.
            if (IsPInjectorsSelected && (NumberPInjectors == 0))
            {
                missingInjs = "P";
                missingInj = false;
            }
            if (IsMInjectorsSelected && (NumberMInjectors == 0))
            {
                // If P was already missing, the text becomes "P,M", so P is always listed before
                // M.
                if (!String.IsNullOrEmpty(missingInjs))
                    missingInjs += ",M";
                else
                    missingInjs = "M";

                missingInj = false;
            }
            return missingInj;
        }

        /// <summary>
        /// Reads the manual tick boxes whatever the current mode, and counts a tick only when its
        /// injector is also enabled, so a box left ticked from other hardware does not count.
        /// Returns on the first match; with nothing both enabled and ticked it returns false.
        /// </summary>
        public bool HasInjectorSelected()
        {
            if (IsInjPEEnabled && InjPESelected)
                return true;
            if (IsInjPFEnabled && InjPFSelected)
                return true;
            if (IsInjPCEnabled && InjPCSelected)
                return true;
            if (IsInjMEEnabled && InjMESelected)
                return true;
            if (IsInjMFEnabled && InjMFSelected)
                return true;
            if (IsInjMCEnabled && InjMCSelected)
                return true;

            // extra injector for derived reader models
            if (IsInjPAEnabled && InjPASelected)
                return true;
            if (IsInjPBEnabled && InjPBSelected)
                return true;
            if (IsInjPDEnabled && InjPDSelected)
                return true;
            if (IsInjMAEnabled && InjMASelected)
                return true;
            if (IsInjMBEnabled && InjMBSelected)
                return true;
            if (IsInjMDEnabled && InjMDSelected)
                return true;

            return false;
        }

        /// <summary>
        /// In auto mode with P ticked, the result holds the enabled flags for slots 0 to 5. For
        /// example, hardware with usable slots 0 and 1 gives {true,true,false,false,false,false}.
        /// In auto mode with P unticked, all six values are false. In manual mode the tick boxes
        /// are returned as they stand, enabled or not.
        /// </summary>
        public bool[] GetPInjectorSelections()
        {
            if (!IsAutoSelection)
                return PInjectorSelections;
            
            if (!IsPInjectorsSelected)
                return new bool[6];

            return new[] { IsInjPAEnabled, IsInjPBEnabled, IsInjPCEnabled, IsInjPDEnabled, IsInjPEEnabled, IsInjPFEnabled };
        }

        /// <summary>
        /// Same rules as GetPInjectorSelections, applied to the M group.
        /// </summary>
        public bool[] GetMInjectorSelections()
        {
            if (!IsAutoSelection)
                return MInjectorSelections;
            
            if (!IsMInjectorsSelected)
                return new bool[6];

            return new[] { IsInjMAEnabled, IsInjMBEnabled, IsInjMCEnabled, IsInjMDEnabled, IsInjMEEnabled, IsInjMFEnabled };
        }

        /// <summary>
        /// Recomputed on every read by looping over slots 0 to 5 of HardwareInfo, so they follow
        /// the current hardware with no caching.
        /// </summary>
        public int NumberPInjectors {get {return NumberOfPInjectors();}}
        public int NumberMInjectors {get {return NumberOfMInjectors();}}

        #region Public Properties

        //
        // auto selection
        //
        public bool IsAutoSelection
        {
            get { return _isAutoSelection; }
            // Each change also switches which of the auto and manual panels is shown.
            set
            {
                _isAutoSelection = value;
                OnPropertyChanged("IsAutoSelection");
                UpdateSelectionsVisibility();
            }
        }

        public Visibility AutoSelectionsVisibility
        {
            get { return _autoSelectionsVisibility; }
            set
            {
                _autoSelectionsVisibility = value;
                OnPropertyChanged("AutoSelectionsVisibility");
            }
        }

        public Visibility ManualSelectionsVisibility
        {
            get { return _manualSelectionsVisibility; }
            set
            {
                _manualSelectionsVisibility = value;
                OnPropertyChanged("ManualSelectionsVisibility");
            }
        }

        //
        // ReaderInfo
        // Required to udpate GUI when HardwareInfo is updated
        public Interface.IReaderHardwareInfo HardwareInfo
        {
            get { return _hardwareInfo; }
            // No notification is raised for HardwareInfo itself; OnHardwareInfoChanged refreshes
            // the derived enabled flags and the ticks.
            set
            {
                _hardwareInfo = value;
                OnHardwareInfoChanged();
            }
        }

        #region Enable or disable the injectors depending on whether they exists or not
        /// <summary>
        /// HardwareInfo must be assigned before any of these flags is read, since each one
        /// dereferences _hardwareInfo directly.
        /// </summary>
        public bool IsInjPAEnabled { get { return _hardwareInfo.HasPmt(0) && _hardwareInfo.HasPInjector(0); } }
        public bool IsInjPBEnabled { get { return _hardwareInfo.HasPmt(1) && _hardwareInfo.HasPInjector(1); } }
        public bool IsInjPCEnabled { get { return _hardwareInfo.HasPmt(2) && _hardwareInfo.HasPInjector(2); } }
        public bool IsInjPDEnabled { get { return _hardwareInfo.HasPmt(3) && _hardwareInfo.HasPInjector(3); } }
        public bool IsInjPEEnabled { get { return _hardwareInfo.HasPmt(4) && _hardwareInfo.HasPInjector(4); } }
        public bool IsInjPFEnabled { get { return _hardwareInfo.HasPmt(5) && _hardwareInfo.HasPInjector(5); } }

        public bool IsInjMAEnabled { get { return _hardwareInfo.HasPmt(0) && _hardwareInfo.HasMInjector(0); } }
        public bool IsInjMBEnabled { get { return _hardwareInfo.HasPmt(1) && _hardwareInfo.HasMInjector(1); } }
        public bool IsInjMCEnabled { get { return _hardwareInfo.HasPmt(2) && _hardwareInfo.HasMInjector(2); } }
        public bool IsInjMDEnabled { get { return _hardwareInfo.HasPmt(3) && _hardwareInfo.HasMInjector(3); } }
        public bool IsInjMEEnabled { get { return _hardwareInfo.HasPmt(4) && _hardwareInfo.HasMInjector(4); } }
        public bool IsInjMFEnabled { get { return _hardwareInfo.HasPmt(5) && _hardwareInfo.HasMInjector(5); } }
        #endregion

        //
        // manual selections
        //
        public bool InjPASelected { get; set; }
        public bool InjPBSelected { get; set; }
        public bool InjPCSelected { get; set; }
        public bool InjPDSelected { get; set; }
        public bool InjPESelected { get; set; }
        public bool InjPFSelected { get; set; }

        public bool InjMASelected { get; set; }
        public bool InjMBSelected { get; set; }
        public bool InjMCSelected { get; set; }
        public bool InjMDSelected { get; set; }
        public bool InjMESelected { get; set; }
        public bool InjMFSelected { get; set; }

        /// <summary>
        /// Builds a new array on every read, in slot order A to F; changing its elements does not
        /// change the tick boxes.
        /// </summary>
        public bool[] PInjectorSelections { get { return new[] {InjPASelected, InjPBSelected, InjPCSelected, InjPDSelected, InjPESelected, InjPFSelected}; } }

        public bool[] MInjectorSelections { get { return new[] {InjMASelected, InjMBSelected, InjMCSelected, InjMDSelected, InjMESelected, InjMFSelected}; } }

        /// <summary>
        /// Whole-group ticks, read only on the auto-mode paths of the availability check and the
        /// selection getters.
        /// </summary>
        public bool IsPInjectorsSelected
        {
            get { return _isPInjectorsSelected; }
            set {
                _isPInjectorsSelected = value;
                OnPropertyChanged("IsPInjectorsSelected");
            }
        }
        public bool IsMInjectorsSelected
        {
            get { return _isMInjectorsSelected; }
            set {
                _isMInjectorsSelected = value;
                OnPropertyChanged("IsMInjectorsSelected");
            }
        }

        #endregion

        #region private supporting methods
        
        private void UpdateSelectionsVisibility()
        {
            // Exactly one of the two panels is Visible at a time; the other is Collapsed, so it
            // takes no layout space.
            AutoSelectionsVisibility = IsAutoSelection ? Visibility.Visible : Visibility.Collapsed;
            ManualSelectionsVisibility = IsAutoSelection ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Public entry point for a check-all action; it only adds ticks and never clears any.
        /// </summary>
        public void OnCheckAll()
        {
            CheckAllAvaiableInjectors();
        }

        private void OnHardwareInfoChanged()
        {
            // given the changes on injector selections, enable or disable accordingly
            OnPropertyChanged("IsInjPAEnabled");
            OnPropertyChanged("IsInjPBEnabled");
            OnPropertyChanged("IsInjPCEnabled");
            OnPropertyChanged("IsInjPDEnabled");
            OnPropertyChanged("IsInjPEEnabled");
            OnPropertyChanged("IsInjPFEnabled");
            OnPropertyChanged("IsInjMAEnabled");
            OnPropertyChanged("IsInjMBEnabled");
            OnPropertyChanged("IsInjMCEnabled");
            OnPropertyChanged("IsInjMDEnabled");
            OnPropertyChanged("IsInjMEEnabled");
            OnPropertyChanged("IsInjMFEnabled");

            // New hardware starts with every usable injector ticked. Boxes for slots that are no
            // longer usable keep their old value, which HasInjectorSelected ignores because it
            // also checks the enabled flag.
            CheckAllAvaiableInjectors();
        }

        /// <summary>
        /// Ticks only boxes whose injector is enabled, and raises one notification per box because
        /// the selection properties do not raise their own.
        /// </summary>
        private void CheckAllAvaiableInjectors()
        {
            // check all available injectors
            if (IsInjPAEnabled)
            {
                InjPASelected = true;
                OnPropertyChanged("InjPASelected");
            }
            if (IsInjPBEnabled)
            {
                InjPBSelected = true;
                OnPropertyChanged("InjPBSelected");
            }
            if (IsInjPCEnabled)
            {
                InjPCSelected = true;
                OnPropertyChanged("InjPCSelected");
            }
            if (IsInjPDEnabled)
            {
                InjPDSelected = true;
                OnPropertyChanged("InjPDSelected");
            }
            if (IsInjPEEnabled)
            {
                InjPESelected = true;
                OnPropertyChanged("InjPESelected");
            }
            if (IsInjPFEnabled)
            {
                InjPFSelected = true;
                OnPropertyChanged("InjPFSelected");
            }

            if (IsInjMAEnabled)
            {
                InjMASelected = true;
                OnPropertyChanged("InjMASelected");
            }
            if (IsInjMBEnabled)
            {
                InjMBSelected = true;
                OnPropertyChanged("InjMBSelected");
            }
            if (IsInjMCEnabled)
            {
                InjMCSelected = true;
                OnPropertyChanged("InjMCSelected");
            }
            if (IsInjMDEnabled)
            {
                InjMDSelected = true;
                OnPropertyChanged("InjMDSelected");
            }
            if (IsInjMEEnabled)
            {
                InjMESelected = true;
                OnPropertyChanged("InjMESelected");
            }
            if (IsInjMFEnabled)
            {
                InjMFSelected = true;
                OnPropertyChanged("InjMFSelected");
            }
        }

        /// <summary>
        /// Counts the slots from 0 to 5 that report a P injector; injectors in slots 0 and 2 give
        /// 2. It reads through HardwareInfo, so the hardware must already be assigned.
        /// </summary>
        private int NumberOfPInjectors()
        {
            var nPInjector = 0;
            for (var injIndex = 0; injIndex < 6; injIndex++)
            {
                if (HardwareInfo.HasPInjector(injIndex))
                    nPInjector++;
            }

            return nPInjector;
        }

        /// <summary>
        /// Same count for the M group.
        /// </summary>
        private int NumberOfMInjectors()
        {
            var nMInjector = 0;
            for (var injIndex = 0; injIndex < 6; injIndex++)
            {
                if (HardwareInfo.HasMInjector(injIndex))
                    nMInjector++;
            }

            return nMInjector;
        }

        #endregion
    }
}
