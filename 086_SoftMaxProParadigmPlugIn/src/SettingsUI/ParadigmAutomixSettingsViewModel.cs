using System;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using Apex.Extensibility.Interfaces;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using SoftMaxPro.ReaderInterface;


namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
	/// <summary>
	/// Defines the ViewModel for Automix Settings
	/// </summary>
	public class ParadigmAutomixSettingsViewModel : NotifyPropertyChanged
	{
		/// <summary>
		/// A reference to the correct IMaxlineSettings retrived from the TestSettings object.
		/// </summary>
		private IMaxlineSettings mReaderSettings;

		/// <summary>
		/// A reference to a AutomixSettings instance retrived from the TestSettings object.
		/// </summary>
		private readonly AutomixSettings mSettings;

		/// <summary>
		/// A flag indicating if this view is in error state.
		/// </summary>
		private bool mIsError;


		/// <summary>
		/// A reference to a MaxlineSettingsPaneViewModel.
		/// </summary>
		private MaxlineSettingsPaneViewModel mViewModel;

		/// <summary>
		/// A collection containing Intensity settings.
		/// </summary>
		private Collection<string> mIntensities;
		/// <summary>
		/// A Collection containing Mode settings.
		/// </summary>
		private Collection<string> mMode;

		/// <summary>
		/// Construtor of AutomixSettingsViewModel.
		/// </summary>
		/// <param name="settingsModel">An instance of SettingsMaxlineViewModel.</param>
		public ParadigmAutomixSettingsViewModel(MaxlineSettingsPaneViewModel settingsModel)
		{
			mViewModel = settingsModel;
			mReaderSettings = settingsModel.Settings;
			mSettings = settingsModel.Settings.AutomixSettings;

			mIntensities = new Collection<string>();
			// Relies on Low through High being consecutive enum values so each list index cast
			// back to Intensity matches; the SelectedIntensity setter casts the index directly.
			for (Intensity i = Intensity.Low; i <= Intensity.High; i++)
				mIntensities.Add(IntensityEnumToString(i));
			var param = mReaderSettings as ParadigmSettings;
			// With no ParadigmSettings the mode list offers orbital and linear only.
			ShakeTypes type = ShakeTypes.Linear | ShakeTypes.Orbital;
			if (param != null)
				type = param.DetectMethod.Shaking.AllTypes;
			mMode = new Collection<string>();
            // Order of adds defines the list order; orbital comes first when supported, and
            // SelectedBetweenMode falls back to Modes[0].
            if ((type & ShakeTypes.Orbital) == ShakeTypes.Orbital)
                mMode.Add(Properties.Resources.Orbital);
            if ((type & ShakeTypes.Linear) == ShakeTypes.Linear)
                mMode.Add(Properties.Resources.Linear);
            if ((type & ShakeTypes.DoubleOrbital) == ShakeTypes.DoubleOrbital)
                mMode.Add(Properties.Resources.DoubleOrbital);
		}

		/// <summary>
		/// Converts Intensity Enum to string.
		/// </summary>
		/// <param name="intensity">An instance of Intensity.</param>
		/// <returns>String corresponding to the Intensity.</returns>
		private string IntensityEnumToString(Intensity intensity)
		{
			switch (intensity)
			{
				case Intensity.Low:
					return Properties.Resources.Low;
				case Intensity.Medium:
					return Properties.Resources.Medium;
			}
			// Any value other than Low or Medium maps to the High string.
			return Properties.Resources.High;
		}

		/// <summary>
		/// Converts String to Intensity Enum.
		/// </summary>
		/// <param name="intensity">An instance of string.</param>
		/// <returns>Intensity corresponding to the String.</returns>
		private Intensity IntensityStringToEnum(string intensity)
		{
			if (intensity.Equals(Properties.Resources.Low))
				return Intensity.Low;
			else if (intensity.Equals(Properties.Resources.Medium))
				return Intensity.Medium;
			else
				return Intensity.High;
		}

		/// <summary>
		/// Converts Mode Enum to string.
		/// </summary>
		/// <param name="mode">An instance of Mode.</param>
		/// <returns>String corresponding to the Mode.</returns>
		private string ModeEnumToString(Mode mode)
		{
            if(mode == Mode.Linear)
            {
                // Linear falls through to orbital when the reader does not offer linear, so the
                // shown mode is always one in the list.
                if(Modes.Contains(Properties.Resources.Linear))
                return Properties.Resources.Linear;
            }
            if (mode == Mode.DoubleOrbital)
                return Properties.Resources.DoubleOrbital;
            else
                return Properties.Resources.Orbital;
		}

		/// <summary>
		/// Converts String to Mode Enum.
		/// </summary>
		/// <param name="mode">An instance of string.</param>
		/// <returns>Mode corresponding to the String.</returns>
		private Mode ModeStringToEnum(string mode)
		{
			// Unmatched strings, including a null-free unknown value, map to Orbital; a null
			// argument would throw here.
			if (mode.Equals(Properties.Resources.Linear))
				return Mode.Linear;
			else if (mode.Equals(Properties.Resources.DoubleOrbital))
				return Mode.DoubleOrbital;
			else
                return Mode.Orbital;           
		}

		/// <summary>
		/// Gets Intensities.
		/// </summary>
		public Collection<string> Intensities
		{
			get { return mIntensities; }
		}

		/// <summary>
		/// Gets Modes.
		/// </summary>
		public Collection<string> Modes
		{
			get { return mMode; }
		}

		/// <summary>
		/// Gets or sets the shaking intensity.
		/// </summary>
		public int SelectedIntensity
		{
			// Settings that are not ParadigmAutomixSettings are taken to be
			// ParadigmKineticAutomixSettings; any other type fails with a null dereference.
			get
			{ if (mSettings is ParadigmAutomixSettings)
				return (int)(mSettings as ParadigmAutomixSettings).ShakeIntensity;
			  else
				return (int)(mSettings as ParadigmKineticAutomixSettings).ShakeIntensity;
			}
			set
			{
				if (mSettings is ParadigmAutomixSettings)
					(mSettings as ParadigmAutomixSettings).ShakeIntensity = (Intensity)value;
				else
					(mSettings as ParadigmKineticAutomixSettings).ShakeIntensity = (Intensity)value;
				mViewModel.RefreshSettingsSummary();
				NotifyOnPropertyChanged("SelectedIntensity");
			}
		}

		/// <summary>
		/// Gets or sets the shaking Mode.
		/// </summary>
		public string SelectedMode
		{
			get
			{
				if (mSettings is ParadigmAutomixSettings)
				
					return ModeEnumToString((mSettings as ParadigmAutomixSettings).ShakeMode);
				else
					return ModeEnumToString((mSettings as ParadigmKineticAutomixSettings).ShakeMode);
			}
			set
			{
				if (mSettings is ParadigmAutomixSettings)
					(mSettings as ParadigmAutomixSettings).ShakeMode = ModeStringToEnum(value);
				else
					(mSettings as ParadigmKineticAutomixSettings).ShakeMode = ModeStringToEnum(value);
				
				mViewModel.RefreshSettingsSummary();
				NotifyOnPropertyChanged("SelectedMode");
			}
		}

		/// <summary>
		/// Gets or sets the shaking between reads intensity.
		/// </summary>
		/// <remarks>
		/// Only applicable if this is a Kinetic Automix settings.
		/// </remarks>
		public int SelectedBetweenIntensity
		{
			get
			{
				if (mSettings is ParadigmKineticAutomixSettings)
					return (int)(mSettings as ParadigmKineticAutomixSettings).BetweenReadsShakeIntensity;
				return 0;
			}
			set
			{
				(mSettings as ParadigmKineticAutomixSettings).BetweenReadsShakeIntensity = (Intensity)value;
				mViewModel.RefreshSettingsSummary();
				NotifyOnPropertyChanged("SelectedBetweenIntensity");
			}
		}

		/// <summary>
		/// Gets or sets the shaking Mode.
		/// </summary>
		/// <remarks>
		/// Only applicable if this is a Kinetic Automix settings.
		/// </remarks>
		public string SelectedBetweenMode
		{
			get
			{
				if (mSettings is ParadigmKineticAutomixSettings)
                    return ModeEnumToString((mSettings as ParadigmKineticAutomixSettings).BetweenReadsShakeMode);
				// For non-kinetic settings the first available mode is shown so the bound combo
				// box still has a valid selection.
				return Modes[0];
			}
			set
			{
                (mSettings as ParadigmKineticAutomixSettings).BetweenReadsShakeMode = ModeStringToEnum(value);
				mViewModel.RefreshSettingsSummary();
				NotifyOnPropertyChanged("SelectedBetweenMode");
			}
		}

		/// <summary>
		/// Gets or sets whether the control is in error.
		/// </summary>
		public bool IsError
		{
			get
			{
				return mIsError;
			}
			set
			{
				mIsError = value;
				mViewModel.ErrorNavigationObjectName = ReadersCommonResourceHelper.GetString("AutomixSettings");
                mViewModel.IsError = mIsError;
			}
		}

		/// <summary>
		/// Gets or sets the visibility of the controls only applicable for kinetic automix.
		/// </summary>
		/// <remarks>
		/// Only applicable if this is a Kinetic Automix settings.
		/// </remarks>
		public Visibility BetweenReadsVisibility
		{
			get
			{
				// Hidden keeps the between-reads controls' layout space rather than collapsing it.
				return mSettings is KineticAutomixSettings ? Visibility.Visible : Visibility.Hidden;
			}
		}

		/// <summary>
		/// Gets or sets whether to shake before the first read.
		/// </summary>
		public bool BeforeFirstReadChecked
		{
			get
			{
				return mSettings.BeforeFirstReadSelected;
			}
			set
			{
				mSettings.BeforeFirstReadSelected = value;
				mViewModel.RefreshSettingsSummary();
				NotifyOnPropertyChanged("BeforeFirstReadChecked");
			}
		}

		/// <summary>
		/// Gets or sets the shaking duration that will be used before the first read.
		/// </summary>
		public int BeforeFirstReadValue
		{
			get
			{
				return mSettings.BeforeFirstReadDuration;
			}
			set
			{
				mSettings.BeforeFirstReadDuration = value;
				mViewModel.RefreshSettingsSummary();
				NotifyOnPropertyChanged("BeforeFirstReadValue");
			}
		}

		/// <summary>
		/// Gets or sets whether to shake before the next read.
		/// </summary>
		/// <remarks>
		/// Only applicable if this is a Kinetic Automix settings.
		/// </remarks>
		public bool BetweenReadsChecked
		{
			get
			{
				ParadigmKineticAutomixSettings kineticSettings = mSettings as ParadigmKineticAutomixSettings;
				if (kineticSettings != null)
					return kineticSettings.BetweenReadsSelected;
				return false;
			}
			set
			{
				ParadigmKineticAutomixSettings kineticSettings = mSettings as ParadigmKineticAutomixSettings;
				if (kineticSettings != null)
					kineticSettings.BetweenReadsSelected = value;
				mViewModel.RefreshSettingsSummary();
				NotifyOnPropertyChanged("BetweenReadsChecked");
				mViewModel.RefreshSettingsSummary();
			}
		}

		/// <summary>
		/// Gets or sets the shaking duration that will be used between reads.
		/// </summary>
		/// <remarks>
		/// Only applicable if this is a Kinetic Automix settings.
		/// </remarks>
		public int BetweenReadsValue
		{
			get
			{
				KineticAutomixSettings kineticSettings = mSettings as KineticAutomixSettings;
				if (kineticSettings != null)
					return kineticSettings.BetweenReadsDuration;
				return 0;
			}
			set
			{
				KineticAutomixSettings kineticSettings = mSettings as KineticAutomixSettings;
				if (kineticSettings != null)
					kineticSettings.BetweenReadsDuration = value;
				NotifyOnPropertyChanged("BetweenReadsValue");
				mViewModel.RefreshSettingsSummary();
				
			}
		}

		/// <summary>Notifies the on property changed.</summary>
		/// <param name="name">The name.</param>
		private void NotifyOnPropertyChanged(string name)
		{
			base.OnPropertyChanged(name);
			// mIsError is true when there is a timing error, if
			// we detect that timing is not an error, call CheckTimingIsInError to try and reset mIsError.
			if (mViewModel != null)
			{
				// Every property change rewrites the detect method's shaking duration: the
				// between-reads duration when that option is on, otherwise 0.
				if (BetweenReadsChecked) GetDetectionMethod.Shaking.Duration.Value = BetweenReadsValue;
				else GetDetectionMethod.Shaking.Duration.Value = 0;
				CheckTimingIsInError();
			}
		}

		/// <summary>
		/// To Check the error status.
		/// </summary>
		private void CheckTimingIsInError()
		{
			// The timing check is called by name through reflection; renaming it on the pane view
			// model makes GetMethod return null and this throw.
			mViewModel.GetType().GetMethod("CheckTimingIsInError").Invoke(mViewModel, null);
		}

		/// <summary>
		/// Reset the value of BeforeFirstRead to default.
		/// </summary>
		public void ResetBeforeFirstReadValueToDefault()
		{
			// Goes through the property setter, so the summary refresh, change notice and timing
			// check all run.
			BeforeFirstReadValue = 5;
		}

		/// <summary>
		/// Reset the value of BetweenReads to default.
		/// </summary>
		public void ResetBetweenReadsValueToDefault()
		{
			// Through the setter this also writes 3 to the detect method's shaking duration when
			// between-reads shaking is on.
			BetweenReadsValue = 3; //Since either only BFR or BR or both are checked at a time, we can useBetweenReadsValue here.
		}
		private IDetectMethod GetDetectionMethod
		{
			get
			{
				if (mReaderSettings != null)
				{
					// DetectMethod is looked up by reflection; returns null when the settings lack
					// that property, which the caller at the shaking update would then
					// dereference.
					var prop = mReaderSettings.GetType().GetProperty("DetectMethod");
					if (prop != null)
					{
						var value = prop.GetValue(mReaderSettings, null);
						return (IDetectMethod)value;
					}
				}
				return null;
			}
		}
	}
}
