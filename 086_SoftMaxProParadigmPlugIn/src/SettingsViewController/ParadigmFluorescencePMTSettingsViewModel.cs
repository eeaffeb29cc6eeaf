/*
 * Binds a settings pane's PMT fluorescence options to a WPF view. Each numeric property reads and
 * writes a ParadigmPMTSettings object. Every change is then copied by UpdateMethodParameters into
 * the parameters of the detection method, which the pane settings expose through a property found
 * by reflection. Text properties parse the current culture's number format and feed the numeric
 * ones, while visibility and enabled flags come from the Hidden and ReadOnly marks on those method
 * parameters. After each push the class re-raises those flags, asks the pane view model to recheck
 * its errors and refreshes its summary; reading height goes to the pane settings' multimode
 * interface instead.
 */
using System;
using System.Linq;
using System.Globalization;

using System.Windows;
using System.Windows.Controls;

using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;

using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.ParadigmPlugIn.SettingsViewController
{
	public class ParadigmFluorescencePMTSettingsViewModel : NotifyPropertyChanged
	{
#region Fields

		/// <summary>
		/// Owning pane view model: source of both settings objects and the target of the error
		/// checks and summary refreshes.
		/// </summary>
		private Readers.SettingsViewController.MaxlineSettingsPaneViewModel mViewModel;
		/// <summary>
		/// Pane sensitivity settings cast with as, so this is null when they are some other type;
		/// nearly every property reads it without a check.
		/// </summary>
		private ParadigmPlugIn.Settings.ParadigmPMTSettings mSettings;
		private bool mIsError;
		/// <summary>
		/// The same pane settings seen through the multimode interface; only the reading height
		/// members use it.
		/// </summary>
		private ParadigmPlugIn.Settings.IMultimodeSettings mMultimodeSettings;

        /// <summary>
        /// Last text typed or formatted for each text-bound number. The numeric setters never clear
        /// these, so once set, the text stays until a new valid string is typed.
        /// </summary>
        private string mIntegrationTimeString;
        private string mIntegrationTimeSecondString;
        private string mExcitationTimeString;
        private string mMeasurementDelayString;
        private string mMeasurementDelaySecondString;
        private string mReadingHeightString;

#endregion

#region Constructor


        /// <summary>
        /// Both casts must succeed for this view model to work. The fields are assigned before
        /// UpdateMethodParameters, which reads them, so the detection method starts in step with
        /// the stored settings.
        /// </summary>
        public ParadigmFluorescencePMTSettingsViewModel(SoftMaxPro.Readers.SettingsViewController.MaxlineSettingsPaneViewModel settingsModel)
		{
			this.mViewModel = settingsModel;
            this.mSettings = settingsModel.Settings.SensitivitySettings as ParadigmPlugIn.Settings.ParadigmPMTSettings;
            mMultimodeSettings = mViewModel.Settings as ParadigmPlugIn.Settings.IMultimodeSettings;

			this.UpdateMethodParameters();
        }

#endregion

#region Public Properties

        /// <summary>
        /// Text form of IntegrationTime. The getter formats only when no text is cached, using up
        /// to eight decimals and no trailing zeros (3 gives "3", 12.5 gives "12.5"). The setter
        /// keeps the text and the value only when the text parses under the current culture. The
        /// change is raised either way, so a bound view can reread the last valid text. The other
        /// String properties below follow this pattern.
        /// </summary>
        public string IntegrationTimeString
        {
            get
            {
                if (String.IsNullOrEmpty(mIntegrationTimeString))
                    mIntegrationTimeString = String.Format(
                        CultureInfo.CurrentCulture, "{0:0.########}", this.IntegrationTime);

                return mIntegrationTimeString;
            }
            set
            {
                double tryVal;
                if (Double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out tryVal))
                {
                    this.mIntegrationTimeString = value;
                    this.IntegrationTime = tryVal;
                }

                this.OnPropertyChanged("IntegrationTimeString");
            }
        }

		/// <summary>
		/// Setting writes the stored value, then pushes all settings into the method parameters; it
		/// raises no change of its own and leaves that to the string wrapper.
		/// </summary>
		public double IntegrationTime
		{
			get { return this.mSettings.IntegrationTime; }
			set
			{
				this.mSettings.IntegrationTime = value;
				this.UpdateMethodParameters();
			}
		}

		/// <summary>
		/// Bounds come straight from the settings object; nothing in these setters holds the value
		/// inside them.
		/// </summary>
		public double IntegrationTimeMin
		{
			get { return this.mSettings.IntegrationTimeMin; }
		}

		public double IntegrationTimeMax
		{
			get { return this.mSettings.IntegrationTimeMax; }
		}

        public string IntegrationTimeSecondString
        {
            get
            {
                if (String.IsNullOrEmpty(mIntegrationTimeSecondString))
                    mIntegrationTimeSecondString = String.Format(
                        CultureInfo.CurrentCulture, "{0:0.########}", this.IntegrationTimeSecond);

                return mIntegrationTimeSecondString;
            }
            set
            {
                double tryVal;
                if (Double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out tryVal))
                {
                    this.mIntegrationTimeSecondString = value;
                    this.IntegrationTimeSecond = tryVal;
                }

                this.OnPropertyChanged("IntegrationTimeSecondString");
            }
        }

		public double IntegrationTimeSecond
		{
			get { return this.mSettings.IntegrationTimeSecond; }
			set
			{
				this.mSettings.IntegrationTimeSecond = value;
				this.UpdateMethodParameters();
			}
		}

		public double IntegrationTimeSecondMin
		{
			get { return this.mSettings.IntegrationTimeSecondMin; }
		}

		public double IntegrationTimeSecondMax
		{
			get { return this.mSettings.IntegrationTimeSecondMax; }
		}

        public string ExcitationTimeString
        {
            get
            {
                if (String.IsNullOrEmpty(mExcitationTimeString))
                    mExcitationTimeString = String.Format(
                        CultureInfo.CurrentCulture, "{0:0.########}", this.ExcitationTime);

                return mExcitationTimeString;
            }
            set
            {
                double tryVal;
                if (Double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out tryVal))
                {
                    this.mExcitationTimeString = value;
                    this.ExcitationTime = tryVal;
                }

                this.OnPropertyChanged("ExcitationTimeString");
            }
        }

		public double ExcitationTime
		{
			get { return this.mSettings.ExcitationTime; }
			set
			{
				this.mSettings.ExcitationTime = value;
				this.UpdateMethodParameters();
			}
		}

		public double ExcitationTimeMin
		{
            get { return this.mSettings.ExcitationTimeMin; }
		}

		public double ExcitationTimeMax
		{
            get { return this.mSettings.ExcitationTimeMax; }
		}

		/// <summary>
		/// Unlike the timing values, this has no text wrapper and raises its own change after the
		/// push.
		/// </summary>
		public int NrOfPulses
		{
			get { return this.mSettings.NrOfPulses; }
			set
			{
				this.mSettings.NrOfPulses = value;
				this.UpdateMethodParameters();
				this.OnPropertyChanged("NrOfPulses");
			}
		}

		public int NrOfPulsesMin
		{
            get { return this.mSettings.NrOfPulsesMin; }
		}

		public int NrOfPulsesMax
		{
            get { return this.mSettings.NrOfPulsesMax; }
		}

		/// <summary>
		/// Same cached-text pattern as IntegrationTimeString, feeding MeasurementDelay.
		/// </summary>
		public string MeasurementDelayString
		{
			get
			{
				if (String.IsNullOrEmpty(mMeasurementDelayString))
					mMeasurementDelayString = String.Format(
						CultureInfo.CurrentCulture, "{0:0.########}", this.MeasurementDelay);

				return mMeasurementDelayString;
			}
			set
			{
				double tryVal;
				if (Double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out tryVal))
				{
					this.mMeasurementDelayString = value;
					this.MeasurementDelay = tryVal;
				}

				this.OnPropertyChanged("MeasurementDelayString");
			}
		}

		public double MeasurementDelay
		{
            get { return this.mSettings.MeasurementDelay; }
			set
			{
                this.mSettings.MeasurementDelay = value;
				this.UpdateMethodParameters();
			}
		}

		public double MeasurementDelayMin
		{
			get { return this.mSettings.MeasurementDelayMin; }
		}

		public double MeasurementDelayMax
		{
			get { return this.mSettings.MeasurementDelayMax; }
		}

		public string MeasurementDelaySecondString
		{
			get
			{
				if (String.IsNullOrEmpty(mMeasurementDelaySecondString))
					mMeasurementDelaySecondString = String.Format(
						CultureInfo.CurrentCulture, "{0:0.########}", this.MeasurementDelaySecond);

				return mMeasurementDelaySecondString;
			}
			set
			{
				double tryVal;
				if (Double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out tryVal))
				{
					this.mMeasurementDelaySecondString = value;
					this.MeasurementDelaySecond = tryVal;
				}

				this.OnPropertyChanged("MeasurementDelaySecondString");
			}
		}

		public double MeasurementDelaySecond
		{
			get { return this.mSettings.MeasurementDelaySecond; }
			set
			{
                this.mSettings.MeasurementDelaySecond = value;
				this.UpdateMethodParameters();
			}
		}

		public double MeasurementDelaySecondMin
		{
			get { return this.mSettings.MeasurementDelaySecondMin; }
		}

		public double MeasurementDelaySecondMax
		{
			get { return this.mSettings.MeasurementDelaySecondMax; }
		}

		/// <summary>
		/// Visible when either parameter name is not hidden. A name missing from the method's
		/// parameters counts as hidden, while a missing detection method counts as visible.
		/// </summary>
		public System.Windows.Visibility MeasurementDelayIsSupported
		{
			get { return  ( this.IsParameterSupported("Deley2MeasTime") || this.IsParameterSupported("Deley2MeasTime1") ) ? Visibility.Visible : Visibility.Collapsed; }
		}

		public System.Windows.Visibility MeasurementDelaySecondIsSupported
		{
			get { return this.IsParameterSupported("Deley2MeasTime2") ? Visibility.Visible : Visibility.Collapsed; }
		}

		public System.Windows.Visibility NrOfPulsesIsSupported
		{
			get { return this.IsParameterSupported("NrOfPulses") ? Visibility.Visible : Visibility.Collapsed; }
		}

		public System.Windows.Visibility ExcitationTimeIsSupported
		{
			get { return this.IsParameterSupported("LedTime") ? Visibility.Visible : Visibility.Collapsed; }
		}

		public System.Windows.Visibility IntegrationTimeIsSupported
		{
			get { return ( this.IsParameterSupported("IntegrationTime") || this.IsParameterSupported("IntegrationTime1")) ? Visibility.Visible : Visibility.Collapsed; }
		}

		public System.Windows.Visibility IntegrationTimeSecondIsSupported
		{
			get { return this.IsParameterSupported("IntegrationTime2") ? Visibility.Visible : Visibility.Collapsed; }
		}

		public System.Windows.Visibility ReadingFromBottomIsSupported
		{
			// Bit test on the supported cartridge levels: visible only when the Bottom flag is
			// among them.
			get { return (this.mSettings.SupportedLevels & Apex.Device.Cartridges.CartridgeLevel.Bottom) == Apex.Device.Cartridges.CartridgeLevel.Bottom ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed; }
		}

		public bool IntegrationTimeIsEnabled
		{
			// Enabled when either name is present and not read-only. For example, with only
			// IntegrationTime1 listed and writable, the first check is false and the second is
			// true.
			get { return ( this.IsParameterEnabled("IntegrationTime") ? true : this.IsParameterEnabled("IntegrationTime1") ? true : false ); }
		}

		public bool IntegrationTimeSecondIsEnabled
		{
			get { return this.IsParameterEnabled("IntegrationTime2"); }
		}

		public bool ExcitationTimeIsEnabled
		{
			get { return this.IsParameterEnabled("LedTime"); }
		}

		public bool NrOfPulsesIsEnabled
		{
			get { return this.IsParameterEnabled("NrOfPulses"); }
		}

		public bool MeasurementDelayIsEnabled
		{
			get { return ( this.IsParameterEnabled("Deley2MeasTime") ? true : this.IsParameterEnabled("Deley2MeasTime1") ? true : false ); }
		}

		public bool MeasurementDelaySecondIsEnabled
		{
			get { return this.IsParameterEnabled("Deley2MeasTime2"); }
		}

		/// <summary>
		/// Visibility follows whether reading from the bottom is supported, not the current choice
		/// held in IsReadFromBottom.
		/// </summary>
		public Visibility IsReadFromBottomEnabled
		{
			get { return this.mSettings.IsReadFromBottomSupported ? Visibility.Visible : Visibility.Collapsed; }
		}

		public bool IsReadFromBottom
		{
			get { return this.mSettings.IsReadFromBottom; }
			set
			{
                // Computed before the write because it needs the old value. It is true only when
                // switching from bottom to top while the height control is collapsed, and in that
                // case ReadingHeight is re-raised.
                bool needsReadHeightRefresh = this.mSettings.IsReadFromBottom && !value && ReadingHeightVisibility == Visibility.Collapsed;

                this.mSettings.IsReadFromBottom = value;
                UpdateMethodParameters();

                if (needsReadHeightRefresh)
                    OnPropertyChanged("ReadingHeight");

                // Raised on every change so a bound limit rereads the multimode settings.
                this.OnPropertyChanged("MaxReadingHeight");

				// The pane-level optics error check runs last, after the method parameters hold
				// the new state.
				this.mViewModel.CheckIfPmtOpticsIsInError();
			}
		}

		/// <summary>
		/// Inverted flag: true means stop-and-go, false means on-the-fly detection is on.
		/// </summary>
		public bool OnTheFlyDetectionNotSupported
		{
			get { return !this.mSettings.OnTheFlyDetection; }
			set
			{
				this.mSettings.OnTheFlyDetection = !value;
				this.OnPropertyChanged("OnTheFlyDetectionNotSupported");
			}
        }

        /// <summary>
        /// Display choices in a fixed order that GetFlyMode relies on: index 0 is stop-and-go, 1 is
        /// performance, 2 is speed. There are three entries only for a DetectionMethodV2 that
        /// either is not a scan or supports on-the-fly speed scan. Any other method, or none, gets
        /// the first two.
        /// </summary>
        public string[] GetFlyEnum
        {
            get
            {
                IDetectMethod detectMethod = this.GetDetectionMethod;

                if (detectMethod is Apex.Device.Methods.DetectionMethodV2)
                {
                    if (detectMethod == null || !detectMethod.IsScan)
                    {
                        string[] value = { Properties.Resources.ParadigmFluorescencePMTSettingsViewModel_Off_StopandGo,
                                        Properties.Resources.ParadigmFluorescencePMTSettingsViewModel_performance_OnTheFly,
                                        Properties.Resources.ParadigmFluorescencePMTSettingsViewModel_Speed_OntheFly};
                        return value;
                    }
                    else if (detectMethod is Apex.Device.Methods.DetectionMethodV2 && (detectMethod as Apex.Device.Methods.DetectionMethodV2).SupportsOTFSpeedScan)
                    {
                        string[] value = { Properties.Resources.ParadigmFluorescencePMTSettingsViewModel_Off_StopandGo,
                                        Properties.Resources.ParadigmFluorescencePMTSettingsViewModel_performance_OnTheFly,
                                        Properties.Resources.ParadigmFluorescencePMTSettingsViewModel_Speed_OntheFly};
                        return value;
                    }
                    else
                    {
                        string[] value = { Properties.Resources.ParadigmFluorescencePMTSettingsViewModel_Off_StopandGo,
                                        Properties.Resources.ParadigmFluorescencePMTSettingsViewModel_performance_OnTheFly};
                        return value;
                    }                    
                }
                else
                {
                    string[] value = { Properties.Resources.ParadigmFluorescencePMTSettingsViewModel_Off_StopandGo,
                                    Properties.Resources.ParadigmFluorescencePMTSettingsViewModel_performance_OnTheFly};
                    return value;
                }                
            }
        }

        public string GetFlyMode
        {
            get
            {             
                // Index 2 is only valid when the list has three entries; a list without the speed
                // choice shows the performance choice.
                if (OnTheFlyDetectionNotSupported)
                {
                    return GetFlyEnum[0];                    
                }
                else 
                {
                    // Any stored mode text other than "Performance" maps to the speed entry when
                    // that entry exists.
                    if (mSettings.OnTheFlyDetectionMode == "Performance" || GetFlyEnum.Length < 3)
                        return GetFlyEnum[1];
                    else
                        return GetFlyEnum[2];

                }
            }
            // Matches by display text. Entry 0 turns fly mode off and entry 1 selects Performance;
            // any other text, including one not in the list, selects Speed. Turning fly mode off
            // leaves the stored mode string unchanged.
            set
            {
                if (value == GetFlyEnum[0])
                {
                    OnTheFlyDetectionNotSupported = true;
                }
                else
                {
                    OnTheFlyDetectionNotSupported = false;

                    if (value == GetFlyEnum[1])
                        mSettings.OnTheFlyDetectionMode = "Performance";
                    else
                        mSettings.OnTheFlyDetectionMode = "Speed";
                }

                UpdateMethodParameters();
            }
        }

#endregion

#region Private Methods

		private bool IsParameterEnabled(string name)
		{
            return !this.DoesParameterHaveAttribute(name, MethodAttributes.ReadOnly);
		}

        /// <summary>
        /// Looks at the first parameter with the exact name. Returns false when there is no
        /// detection method, so every parameter counts as enabled and supported. Returns true when
        /// the name is absent, so that parameter counts as read-only and hidden. An attr other than
        /// ReadOnly or Hidden falls through on a match and the search continues.
        /// </summary>
        private bool DoesParameterHaveAttribute(string name, MethodAttributes attr)
		{
			IDetectMethod detectMethod = this.GetDetectionMethod;
            if (detectMethod == null)
				return false;

			foreach (MethodParameter parameter in detectMethod.Parameters)
			{
                if (parameter.Name == name)
                {

                    if (attr == MethodAttributes.ReadOnly)
                        return parameter.ReadOnly;
                    else if (attr == MethodAttributes.Hidden)
                        return parameter.Hidden;


                }
			}

			return true;
		}

		private bool IsParameterSupported(string name)
		{
            return !this.DoesParameterHaveAttribute(name, MethodAttributes.Hidden);
		}

		/// <summary>
		/// Pushes the stored settings into the live detection method, then refreshes everything
		/// that depends on them. Without a method it returns at once, so no notifications, error
		/// checks or summary refresh run either.
		/// </summary>
		private void UpdateMethodParameters()
		{
            IDetectMethod detectMethod = this.GetDetectionMethod;
            if (detectMethod == null)
                return;

			foreach (MethodParameter parameter in detectMethod.Parameters)
			{
                // Hidden parameters keep whatever values they already hold.
                if (parameter.Hidden == true)
                {
                    continue;
                }

				if (parameter.Name == "FlyMode")
					parameter.Value = this.mSettings.OnTheFlyDetection;

				// The mode string is written only while fly mode is on, so turning it off leaves
				// the last mode in the parameter.
				if (parameter.Name == "FlyModeOptimized" && this.mSettings.OnTheFlyDetection )
					parameter.Value = this.mSettings.OnTheFlyDetectionMode;

				// Stored times are divided by 1000 for the method; for example, 500 becomes 0.5.
				if (parameter.Name == "LedTime")
					parameter.Value = (double)this.ExcitationTime / 1000.0;

				// Integration time is also capped at the parameter's Max. With Max 2.0 and 3000
				// stored, 3.0 exceeds the cap and 2.0 is written, while the stored setting stays
				// 3000.
				if (parameter.Name == "IntegrationTime" || parameter.Name == "IntegrationTime1")
                    parameter.Value = parameter.Max < (this.IntegrationTime / 1000.0) ? parameter.Max : (double)this.IntegrationTime / 1000.0;

				if (parameter.Name == "IntegrationTime2")
					parameter.Value = (double)this.IntegrationTimeSecond / 1000.0;

				if (parameter.Name == "Deley2MeasTime" || parameter.Name == "Deley2MeasTime1")
					parameter.Value = (double)this.MeasurementDelay / 1000.0;

				if (parameter.Name == "Deley2MeasTime2")
					parameter.Value = (double)this.MeasurementDelaySecond / 1000.0;

				// A zero or negative pulse count leaves the parameter's value as it is.
				if (parameter.Name == "NrOfPulses" && this.NrOfPulses > 0)
					parameter.Value = this.NrOfPulses;
			}

			// These flags are re-raised after the loop because their getters read the parameters'
			// ReadOnly and Hidden marks.
			this.OnPropertyChanged("IntegrationTimeIsEnabled");
			this.OnPropertyChanged("IntegrationTimeSecondIsEnabled");
			this.OnPropertyChanged("ExcitationTimeIsEnabled");
			this.OnPropertyChanged("NrOfPulsesIsEnabled");
			this.OnPropertyChanged("MeasurementDelayIsEnabled");
			this.OnPropertyChanged("MeasurementDelaySecondIsEnabled");

			this.OnPropertyChanged("IntegrationTimeIsSupported");
			this.OnPropertyChanged("IntegrationTimeSecondIsSupported");
			this.OnPropertyChanged("ExcitationTimeIsSupported");
			this.OnPropertyChanged("NrOfPulsesIsSupported");
			this.OnPropertyChanged("MeasurementDelayIsSupported");
			this.OnPropertyChanged("MeasurementDelaySecondIsSupported");
            this.OnPropertyChanged("ReadingHeightVisibility");

            // The visibility update and error checks come after the push so they see the new
            // parameter values; the summary refresh comes last.
            UpdateVisibility();
			CheckTimingIsInError();
			CheckWellScanIsInError();

			this.mViewModel.RefreshSettingsSummary();
		}

		/// <summary>
		/// Calls the pane view model's method by name through reflection. GetMethod finds only
		/// public methods, and if it returns null, Invoke throws a NullReferenceException at run
		/// time.
		/// </summary>
		private void CheckTimingIsInError()
		{
			this.mViewModel.GetType().GetMethod("CheckTimingIsInError").Invoke(this.mViewModel, null);
		}

        /// <summary>
        /// Only the filter-max reader setting has PMT visibility to update; other settings types
        /// are skipped.
        /// </summary>
        private void UpdateVisibility()
        {
            if (mViewModel.Settings is ParadigmPlugIn.Settings.ParadigmFilterMaxReaderSetting)
                (mViewModel.Settings as ParadigmPlugIn.Settings.ParadigmFilterMaxReaderSetting).UpdatePmtSettingsVisibility();
        }

		public Visibility SupportsFlyMode
		{
            get
            {
                return mSettings.SupportsFlyMode ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
		}

		public Visibility SupportsAttenuation
		{
			get { return this.mSettings.SupportsFlyMode ? Visibility.Visible : Visibility.Collapsed; }
		}

		/// <summary>
		/// Setting always records the navigation target text on the pane, then writes the pane's
		/// flag only when it differs from this one.
		/// </summary>
		public bool IsError
		{
			get { return this.mIsError; }
			set
			{
				this.mIsError = value;
				this.mViewModel.ErrorNavigationObjectName = Nordanix.ResourceReader.Resources.Text.GetText("PMTAndOptics");
                if (this.mViewModel.IsError != this.mIsError)
                    this.mViewModel.IsError = this.mIsError;
			}
		}

		/// <summary>
		/// The out text is always empty; the result is simply the current IsError.
		/// </summary>
		public bool IsSettingValuesInError(out string errorString)
		{
			errorString = "";
            return this.IsError;
		}

		/// <summary>
		/// Same by-name reflective call as the timing check, with the same need for a public method
		/// of that name.
		/// </summary>
		private void CheckWellScanIsInError()
		{
			this.mViewModel.GetType().GetMethod("CheckWellScanIsInError").Invoke(this.mViewModel, null);
		}

		/// <summary>
		/// Reads a public property named DetectMethod from the runtime type of the pane settings,
		/// so any settings type with such a property works. Returns null when there is no view
		/// model or no such property. The cast throws InvalidCastException if the value is not an
		/// IDetectMethod.
		/// </summary>
		private IDetectMethod GetDetectionMethod
		{
			get
			{
				if (this.mViewModel != null)
				{
                    IMaxlineSettings maxlineSettings = this.mViewModel.Settings;
					System.Reflection.PropertyInfo sensitivityInterfaceProperty = maxlineSettings.GetType().GetProperty("DetectMethod");

					if (sensitivityInterfaceProperty != null)
					{
                        object detectMethodObj = sensitivityInterfaceProperty.GetValue(maxlineSettings, null);
                        return (IDetectMethod)detectMethodObj;
					}
				}

				return null;
			}
        }

        /// <summary>
        /// Same cached-text pattern, but the getter formats with the default ToString rather than
        /// the eight-decimal format.
        /// </summary>
        public string ReadingHeightString
        {
            get
            {
                if (String.IsNullOrEmpty(mReadingHeightString))
                    mReadingHeightString = this.ReadingHeight.ToString(CultureInfo.CurrentCulture);

                return mReadingHeightString;
            }
            set
            {
                double tryVal;
                if (Double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out tryVal))
                {
                    this.mReadingHeightString = value;
                    this.ReadingHeight = tryVal;
                }

                this.OnPropertyChanged("ReadingHeightString");
            }
        }

        /// <summary>
        /// Setting refreshes only the summary: reading height is not written into method
        /// parameters, and no enabled or visibility flags are re-raised.
        /// </summary>
        public double ReadingHeight
        {
            get { return mMultimodeSettings.ReadingHeight; }
            set
            { 
                this.mMultimodeSettings.ReadingHeight = value;
                mViewModel.RefreshSettingsSummary();
            }
        }

        public double MaxReadingHeight
        {
            get { return mMultimodeSettings.MaxReadingHeight; }
        }

        public double MinReadingHeight
        {
            get { return mMultimodeSettings.MinReadingHeight; }
        }


        /// <summary>
        /// Also re-raised on every UpdateMethodParameters run, since that method notifies
        /// ReadingHeightVisibility.
        /// </summary>
        public System.Windows.Visibility ReadingHeightVisibility
        {
            get { return mMultimodeSettings.CanReadHeightBeChanged ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed; }
        }
#endregion
	}
}
