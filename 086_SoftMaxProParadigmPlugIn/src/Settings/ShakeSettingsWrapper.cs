/*
 * Presents shake settings through IShakeSettings by wrapping one of two automix objects: a
 * single-read object, or a kinetic object in which mIsPreShake selects either the
 * before-first-read fields or the between-reads fields. Each property getter and setter forwards
 * to whichever of those fields is active and then raises a property-change notification. The
 * nested helper builds wrappers from the overall settings, removes shake modes that the reader
 * does not list, and converts enum values to and from resource text. Serialization writes one of
 * two layouts, and Deserialize tells them apart by the name of the element that follows the base
 * data, reading the smart-shake flag only from newer versions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using SoftMaxPro.ParadigmPlugIn.Properties;
using Apex.Extensibility.Interfaces;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.ParadigmPlugIn.Utilities;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    public class ShakeSettingsWrapper : DisplayableSettings
        , IShakeSettings
        , INotifyPropertyChanged
    {
        public class ShakeSettingsHelper
        {
            /// <summary>
            /// Low and Medium have their own text; every other value, High included, maps to the
            /// High text.
            /// </summary>
            internal static string IntensityEnumToString(Intensity intensity)
            {
                switch (intensity)
                {
                    case Intensity.Low:
                        return Resources.Low;
                    case Intensity.Medium:
                        return Resources.Medium;
                    default:
                        return Resources.High;
                }
            }

            internal static Intensity IntensityStringToEnum(string intensity)
            {
                // The match is an exact comparison against resource text, any unmatched string
                // maps to High, and the argument must not be null because Equals is called on it.
                if (intensity.Equals(Resources.Low))
                {
                    return Intensity.Low;
                }
                else if (intensity.Equals(Resources.Medium))
                {
                    return Intensity.Medium;
                }
                else
                {
                    return Intensity.High;
                }
            }

            internal static string ModeEnumToString(Mode mode)
            {
                // Any mode other than Linear and DoubleOrbital is shown with the Orbital text.
                if (mode == Mode.Linear)
                {
                    return Resources.Linear;
                }
                else if (mode == Mode.DoubleOrbital)
                {
                    return Resources.DoubleOrbital;
                }
                else
                {
                    return Resources.Orbital;
                }
            }

            internal static Mode ModeStringToEnum(string mode)
            {
                // A string that matches neither Linear nor DoubleOrbital maps to Orbital.
                if (mode.Equals(Resources.Linear))
                {
                    return Mode.Linear;
                }
                else if (mode.Equals(Resources.DoubleOrbital))
                {
                    return Mode.DoubleOrbital;
                }
                else
                {
                    return Mode.Orbital;
                }
            }

            /// <summary>
            /// Checks if the shake mode is allowed, if this is not the case removes the mode from the possible modes
            /// </summary>
            /// <param name="settings">The settings for the multimode-reader</param>
            /// <param name="wrapper">The shake settings wrapper</param>
            /// <returns>The updated wrapper</returns>
            public static IShakeSettings CheckShakeMode(IParadigmSettings settings, ShakeSettingsWrapper wrapper)
            {
                // With no shaking information available, the wrapper keeps every mode it was
                // filled with.
                if (settings?.DetectMethod?.Shaking == null)
                {
                    return wrapper;
                }

                // Removing an item invalidates the foreach enumerator, so each pass removes at
                // most one unsupported mode and breaks; three passes are enough for the three
                // modes FillMode adds. A mode is kept when its text appears anywhere inside
                // AllTypes' text, so a mode whose name is contained in another listed mode's name
                // also survives.
                for (int i = 0; i < 3; i++)
                {
                    foreach (var item in wrapper.Modes)
                    {
                        if (!settings.DetectMethod.Shaking.AllTypes.ToString().Contains(item.ToString()))
                        {
                            wrapper.Modes.Remove(item);
                            break;
                        }
                    }
                }
                return wrapper;
            }

            /// <summary>
            /// Generates a Shake Settings Objekt from the IParadigmSettings which reflects the Pre-Shake settings
            /// </summary>
            /// <param name="settings">The Settings containing the instruction  for pre-shake</param>
            /// <returns>The Settings</returns>
            public static IShakeSettings GetPreShakeSettingsFromSettings(IParadigmSettings settings)
            {
                if (settings == null)
                {
                    throw new ArgumentNullException("settings");
                }

                // Single-read automix settings give a pre-shake wrapper over that object, kinetic
                // settings give a kinetic wrapper with preshake set to true, and any other type
                // throws.
                if (settings.AutomixSettings is ParadigmAutomixSettings)
                {
                    return CheckShakeMode(settings, new ShakeSettingsWrapper(settings.AutomixSettings as ParadigmAutomixSettings));
                }
                else if (settings.AutomixSettings is ParadigmKineticAutomixSettings)
                {
                    return CheckShakeMode(settings, new ShakeSettingsWrapper(settings.AutomixSettings as ParadigmKineticAutomixSettings, true));
                }
                else
                {
                    throw new InvalidOperationException("Wrong settings class passed as parameter");
                }
            }

            /// <summary>
            /// Gets the shake settings for the Between Read Shake from the settings
            /// </summary>
            /// <param name="settings">The settings from where to get the between salke settings</param>
            /// <returns>The settings as ShakeSettingsWrapper</returns>
            public static IShakeSettings GetIntervalShakeSettingsFromSettings(IParadigmSettings settings)
            {
                if (settings == null)
                {
                    throw new ArgumentNullException("settings");
                }

                // Between-reads shaking needs MoreSettings to be ParadigmMoreSettings with a read
                // order other than well-by-well. The automix settings must also be kinetic, so
                // single-read settings never yield an interval shake.
                if (!(settings.MoreSettings is ParadigmMoreSettings) ||
                    (settings.MoreSettings as ParadigmMoreSettings).ReadOrder == ProcModes.PM_ORD_Well)
                {
                    throw new InvalidOperationException("Shake not possible in Well-mode");
                }

                if (settings.AutomixSettings is ParadigmKineticAutomixSettings)
                {
                    return CheckShakeMode(settings, new ShakeSettingsWrapper(settings.AutomixSettings as ParadigmKineticAutomixSettings, false));
                }
                else
                {
                    throw new InvalidOperationException("Wrong settings class passed as parameter");
                }
            }

            internal static ObservableCollection<Intensity> FillIntensity()
            {
                // A new collection is built on every call, so modes removed from one wrapper by
                // CheckShakeMode do not disappear from other wrappers.
                ObservableCollection<Intensity> result = new ObservableCollection<Intensity>();
                result.Add(Intensity.Low);
                result.Add(Intensity.Medium);
                result.Add(Intensity.High);
                return result;
            }

            internal static ObservableCollection<Mode> FillMode()
            {
                ObservableCollection<Mode> result = new ObservableCollection<Mode>();
                result.Add(Mode.Orbital);
                result.Add(Mode.Linear);
                result.Add(Mode.DoubleOrbital);
                return result;
            }
        }

        /// <summary>
        /// The typed constructors set exactly one of these two references; the parameterless
        /// constructor leaves both null, and then the getters fall back to defaults.
        /// </summary>
        private ParadigmAutomixSettings mAutomixSettings;
        private ParadigmKineticAutomixSettings mKineticAutomixSettings;
        /// <summary>
        /// Used only with the kinetic object: true selects the before-first-read fields, false the
        /// between-reads fields.
        /// </summary>
        private bool mIsPreShake;

        public ShakeSettingsWrapper()
        {
            Modes = ShakeSettingsHelper.FillMode();
            Intensities = ShakeSettingsHelper.FillIntensity();
            SetSettings(this);
        }

        /// <summary>
        /// The wrapped settings are copied through their copy constructors, and the display flags
        /// are copied afterwards. Modes are refilled by the constructor, so any pruning done by
        /// CheckShakeMode on this instance does not carry over to the clone.
        /// </summary>
        public IShakeSettings Clone()
        {
            ShakeSettingsWrapper result = null;

            if (mAutomixSettings != null)
            {
                result = new ShakeSettingsWrapper(new ParadigmAutomixSettings(mAutomixSettings));
            }
            else
            {
                var shake = new ParadigmKineticAutomixSettings(mKineticAutomixSettings);
                result = new ShakeSettingsWrapper(shake, mIsPreShake);
            }

            result.ShowIsSelected = ShowIsSelected;
            result.IsSmartShakeSelected = IsSmartShakeSelected;
            result.IsSelected = IsSelected;
            result.mIsPreShake = mIsPreShake;

            return result;
        }

        public ShakeSettingsWrapper(ParadigmAutomixSettings automixSettings)
            : this()
        {
            // The reference is stored before IsSelected is assigned, so the setter writes
            // BeforeFirstReadSelected = true into the caller's settings object.
            mAutomixSettings = automixSettings;
            ShowIsSelected = false;
            IsSelected = true;
            mIsPreShake = true;
            DurationMaximum = 999;
        }

        public ShakeSettingsWrapper(ParadigmKineticAutomixSettings automixKineticSettings, bool preshake)
            : this()
        {
            // IsSelected is assigned while mIsPreShake still holds its default of false, so the
            // setter writes BetweenReadsSelected back to itself and nothing changes. The checkbox
            // is shown only for the between-reads wrapper.
            mKineticAutomixSettings = automixKineticSettings;
            ShowIsSelected = !preshake;
            IsSelected = mKineticAutomixSettings.BetweenReadsSelected;
            mIsPreShake = preshake;
            DurationMaximum = 999;
        }

        public int Duration
        {
            get
            {
                // Neither object wrapped returns 0. Unlike the getter, the setter has no such
                // fallback and needs one of the two objects to be present.
                if (mAutomixSettings != null)
                {
                    return mAutomixSettings.BeforeFirstReadDuration;
                }
                else if (mKineticAutomixSettings != null)
                {
                    return mIsPreShake
                        ? mKineticAutomixSettings.BeforeFirstReadDuration
                        : mKineticAutomixSettings.BetweenReadsDuration;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (mAutomixSettings != null)
                {
                    mAutomixSettings.BeforeFirstReadDuration = value;
                }
                else if (mIsPreShake)
                {
                    mKineticAutomixSettings.BeforeFirstReadDuration = value;
                }
                else
                {
                    mKineticAutomixSettings.BetweenReadsDuration = value;
                }

                // The name passed must match the property name exactly, or bound views will not
                // refresh.
                OnPropertyChanged("Duration");
            }
        }

        public ObservableCollection<Intensity> Intensities { get; private set; }

        public ObservableCollection<Mode> Modes { get; private set; }

        /// <summary>
        /// Set to 999 by both typed constructors; the parameterless constructor leaves it at 0.
        /// </summary>
        public int DurationMaximum { get; private set; }

        public Intensity SelectedIntensity
        {
            get
            {
                if (mAutomixSettings != null)
                {
                    return mAutomixSettings.ShakeIntensity;
                }
                else if (mKineticAutomixSettings != null)
                {
                    return mIsPreShake
                       ? mKineticAutomixSettings.ShakeIntensity
                       : mKineticAutomixSettings.BetweenReadsShakeIntensity;
                }
                else
                {
                    // Medium is returned when no settings object is wrapped.
                    return Intensity.Medium;
                }
            }
            set
            {
                if (mAutomixSettings != null)
                {
                    mAutomixSettings.ShakeIntensity = value;
                }
                else if (mIsPreShake)
                {
                    mKineticAutomixSettings.ShakeIntensity = value;
                }
                else
                {
                    mKineticAutomixSettings.BetweenReadsShakeIntensity = value;
                }

                OnPropertyChanged("SelectedIntensity");
            }
        }

        public Mode SelectedMode
        {
            get
            {
                if (mAutomixSettings != null)
                {
                    return mAutomixSettings.ShakeMode;
                }
                else if (mKineticAutomixSettings != null)
                {
                    return mIsPreShake
                       ? mKineticAutomixSettings.ShakeMode
                       : mKineticAutomixSettings.BetweenReadsShakeMode;
                }
                else
                {
                    // Linear is returned when no settings object is wrapped.
                    return Mode.Linear;
                }
            }
            set
            {
                if (mAutomixSettings != null)
                {
                    mAutomixSettings.ShakeMode = value;
                }
                else if (mIsPreShake)
                {
                    mKineticAutomixSettings.ShakeMode = value;
                }
                else
                {
                    mKineticAutomixSettings.BetweenReadsShakeMode = value;
                }

                OnPropertyChanged("SelectedMode");
            }
        }

        public bool IsSelected
        {
            get
            {
                // Unlike the other getters, this one has no branch for the case where no object is
                // wrapped.
                if (mAutomixSettings != null)
                {
                    return mAutomixSettings.BeforeFirstReadSelected;
                }
                else if (mIsPreShake)
                {
                    return mKineticAutomixSettings.BeforeFirstReadSelected;
                }
                else
                {
                    return mKineticAutomixSettings.BetweenReadsSelected;
                }
            }
            set
            {
                if (mAutomixSettings != null)
                {
                    mAutomixSettings.BeforeFirstReadSelected = value;
                }
                else if (mIsPreShake)
                {
                    mKineticAutomixSettings.BeforeFirstReadSelected = value;
                }
                else
                {
                    mKineticAutomixSettings.BetweenReadsSelected = value;
                }

                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Only the typed constructors and Clone set this flag, so it stays false for a
        /// parameterless instance.
        /// </summary>
        public bool ShowIsSelected { get; private set; }

        public bool IsSmartShakeSelected { get; set; }

        public string ShortSummary()
        {
            // Smart shake replaces the whole summary, so duration, mode and intensity are not
            // shown.
            if (IsSmartShakeSelected)
            {
                return string.Format("{0} {1}", Resources.DisplayNameShake, "SmartInject");
            }

            // Placeholder {3} comes first. For example, Duration 30 gives the display name, "30s",
            // the mode abbreviation, a comma, then the intensity abbreviation.
            return string.Format(
                "{3} {0}s {1}, {2}",
                Duration,
            Abbreviation.ShakeMode(SelectedMode),
             Abbreviation.ShakeIntensity(SelectedIntensity),
             Resources.DisplayNameShake);
        }

        public override void Serialize(ISectionWriter sectionWriter)
        {
            // The base adds no items, so the first element written is always one of the two
            // settings blocks.
            base.Serialize(sectionWriter);
            if (mAutomixSettings != null)
            {
                SerializableObjectUtilities.WriteItem(sectionWriter, mAutomixSettings, "mAutomixSettings");
            }
            else
            {
                // The kinetic layout has one more item than the single-read layout: the pre-shake
                // flag follows the settings block, and Deserialize depends on that order.
                SerializableObjectUtilities.WriteItem(sectionWriter, mKineticAutomixSettings, "mKineticAutomixSettings");
                SerializableObjectUtilities.WriteItem(sectionWriter, mIsPreShake, "mIsPreShake");
            }

            // Always written last, after both layouts.
            SerializableObjectUtilities.WriteItem(sectionWriter, IsSmartShakeSelected, "IsSmartShakeSelected");
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // Whatever element follows the base data is read first; when it is not the single-read
            // block, it is read as the kinetic block.
            IElement element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            // The element name written by Serialize decides which layout follows.
            if (element.Name == "mAutomixSettings")
            {
                mAutomixSettings =
                           SerializableObjectUtilities.ReadItem<ParadigmAutomixSettings>(element);
            }
            else
            {
                mKineticAutomixSettings =
                           SerializableObjectUtilities.ReadItem<ParadigmKineticAutomixSettings>(element);
                // The kinetic block is always followed by the pre-shake flag.
                mIsPreShake = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            }

            // Data from version 60504 or earlier has no smart-shake item, and IsSmartShakeSelected
            // then keeps its current value.
            if (sectionReader.GetSectionObject().Version > 60504)
            {
                IsSmartShakeSelected = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            }

            return true;
        }

        public override bool Equals(object obj)
        {
            ShakeSettingsWrapper shake = obj as ShakeSettingsWrapper;
            if (shake == null)
            {
                return false;
            }

            // Equality compares only the effective values, so a single-read wrapper and a kinetic
            // pre-shake wrapper holding the same values are equal. IsSelected is not compared.
            if (Math.Abs(Duration - shake.Duration) != 0)
            {
                return false;
            }
            else if (!this.SelectedIntensity.Equals(shake.SelectedIntensity))
            {
                return false;
            }
            else if (!this.SelectedMode.Equals(shake.SelectedMode))
            {
                return false;
            }
            else if (!this.IsSmartShakeSelected.Equals(shake.IsSmartShakeSelected))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // A sum of weighted parts built from the same values Equals compares, so equal objects
            // get equal hashes; for example, 30 s, Medium, Orbital and no smart shake give 30 +
            // 200 + 2000 = 2230.
            int hash = 0;
            hash += this.Duration;
            hash += this.SelectedIntensity == Intensity.Low ? 100 : 0;
            hash += this.SelectedIntensity == Intensity.Medium ? 200 : 0;
            hash += this.SelectedIntensity == Intensity.High ? 300 : 0;
            hash += this.SelectedMode == Mode.Linear ? 1000 : 0;
            hash += this.SelectedMode == Mode.Orbital ? 2000 : 0;
            hash += this.SelectedMode == Mode.DoubleOrbital ? 3000 : 0;
            hash += this.IsSmartShakeSelected ? 10 : 0;
            return hash;
        }
    }
}
