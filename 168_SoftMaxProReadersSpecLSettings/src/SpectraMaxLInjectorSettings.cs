/*
 * Holds the settings for one reader injector (whether it injects, and its volume, delay, speed,
 * shake time and baseline read count) and checks them against limits that depend on the injector
 * type and the plate. An InjectorType of "P" selects one set of delay and baseline limits, and any
 * other value selects the other set. PlateChanged sets the volume limits, so InjectorType and a
 * PlateChanged call must both come before IsSettingsInError can give a meaningful result.
 * Equality, hashing and the parameter summary treat a disabled injector as carrying no further
 * state. Serialize and Deserialize handle the eight properties in one fixed order.
 */
using System;
using System.Globalization;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using SoftMaxPro.Readers.SettingsModel;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;

namespace SoftMaxPro.ReadersSpecLSettings
{
    public class SpectraMaxLInjectorSettings : IDisplayableSetting, ICloneable, ISettingsCompatibility, IInjectorSettings
    {
        // Constants Regarding Injection
        private const int MinimumInjectorVolume96 = 10;
        /// <summary>
        /// Volume limits for the two plate formats chosen in PlateChanged; the minimums are the
        /// same and only the maximum differs (200 versus 80).
        /// </summary>
        private const int MaximumInjectorVolume96 = 200;
        private const int MinimumInjectorVolume384 = 10;
        private const int MaximumInjectorVolume384 = 80;

        private const double MinimumInjectorDelayP = 0.1; // Minimum Delay time when Prime injector used, if M Injector, no constraint.
        private const double MaximumInjectorDelayP = 3600.0; // Maximum Delay Time
        private const double MinimumInjectorDelayM = 0; // Minimum Delay time for M Injector.
        private const double MaximumInjectorDelayM = 3600.0; 

        /// <summary>
        /// Speed and shake limits are shared by both injector types; only the delay and baseline
        /// limits depend on InjectorType.
        /// </summary>
        private const int MinimumInjectorSpeedPm = 200;  // Minimum Speed
        private const int MaximumInjectorSpeedPm = 350;  // Maximum Speed Prime and Mediums
        
        private const int MinimumShakeTimePm = 0; // Minimum shake time when injecting
        private const int MaximumShakeTimePm = 100; // Maximum shake time
        
        // Constants for Number of Baseline Reads
        private const int MinimumNumberOfBaselineReadsP = 0;  // Minimum Number of Baseline reads, Prime Injector
        private const int MaximumNumberOfBaselineReadsP = 300; // Maximum Number of baseline reads, Prime Injector
        private const int MinimumNumberOfBaselineReadsM = 0; // Minimum Number of baseline reads, Medium Injector
        private const int MaximumNumberOfBaselineReadsM = 100; // Maximum number of baseline reads, meduim Injector

        /// <summary>
        /// Starts from the InitializeSttings defaults, but InjectorType stays null and both volume
        /// limits stay 0 until they are set from outside.
        /// </summary>
        public SpectraMaxLInjectorSettings()
        {
            InitializeSttings();
        }

        /// <summary>
        /// Copy constructor, also reached through Clone. A null original leaves every property at
        /// its type default, because InitializeSttings is not run on this path.
        /// </summary>
        public SpectraMaxLInjectorSettings(SpectraMaxLInjectorSettings originalObject)
        {
            CopySettings(originalObject);
        }

        public string InjectorType { get; set; }
        public bool DoInjection  { get; set; }
        public int InjectorVolume { get; set; }
        public double InjectionDelay { get; set; }
        public int InjectionSpeed { get; set; }
        public int ShakeTime { get; set; }
        public int NumberBaselineReads { get; set; }
        /// <summary>
        /// When false, NumberBaselineReads is left out of Equals, GetHashCode and the summary, but
        /// it is still range-checked and serialized.
        /// </summary>
        public bool IsBaselineReadsAvailable { get; set; }
        
        /// <summary>
        /// The default volume of 100 lies above the 80 maximum used for any plate id other than
        /// "5000". Turning injection on for such a plate without lowering the volume is therefore
        /// reported as an error.
        /// </summary>
        private void InitializeSttings() 
        {
            DoInjection = false;
            InjectorVolume = 100;
            InjectionDelay = 1; //  sec
            InjectionSpeed = 230; // micro liters per sec
            ShakeTime = 0;
            NumberBaselineReads = 0; // default is no baseline reads.
        }

        // The Minimum and Maximum Volume is getting Changed
        // on the basis of the Microplate selected
        public int MinimumVolume { get; private set; } 
        /// <summary>
        /// Both limits stay 0 until PlateChanged runs, and with a maximum of 0 any positive volume
        /// fails the range check.
        /// </summary>
        public int MaximumVolume { get; private set; }

        /// <summary>
        /// These four limits test InjectorType for an exact, case-sensitive match with "P". Every
        /// other value, including "p", gets the M limit. A null InjectorType throws here, so the
        /// type must be set before the limits are read.
        /// </summary>
        private double MinimumDelay
        {
            get
            {
                return InjectorType.Equals("P", StringComparison.InvariantCulture) ? MinimumInjectorDelayP : MinimumInjectorDelayM;
            }
        }
        
        private double MaximumDelay
        {
            get
            {
                return InjectorType.Equals("P", StringComparison.InvariantCulture) ? MaximumInjectorDelayP : MaximumInjectorDelayM;
            }
        }

        private int MinimumBaselineReads
        {
            get
            {
                return InjectorType.Equals("P", StringComparison.InvariantCulture) ? MinimumNumberOfBaselineReadsP : MinimumNumberOfBaselineReadsM;
            }
        }
        
        private int MaximumBaselineReads
        {
            get
            {
                return InjectorType.Equals("P", StringComparison.InvariantCulture) ? MaximumNumberOfBaselineReadsP : MaximumNumberOfBaselineReadsM;
            }
        }

        /// <summary>
        /// These string properties expose the limits as text for display. The delay limits are
        /// formatted with the invariant culture, so 0.1 is always written with a dot.
        /// </summary>
        public string MinimumInjectorVolume
        {
            get
            {
                return MinimumVolume.ToString();
            }
        }

        public string MaximumInjectorVolume
        {
            get
            {
                return MaximumVolume.ToString();
            }
        }

        public string MinimumInjectorDelay
        {
            get
            {
                return MinimumDelay.ToString(CultureInfo.InvariantCulture);
            }
        }

        public string MaximumInjectorDelay
        {
            get
            {
                return MaximumDelay.ToString(CultureInfo.InvariantCulture);
            }
        }

        public string MinimumInjectorSpeed
        {
            get
            {
                return MinimumInjectorSpeedPm.ToString();
            }
        }

        public string MaximumInjectorSpeed
        {
            get
            {
                return MaximumInjectorSpeedPm.ToString();
            }
        }
        public string MinimumShakeTime
        {
            get
            {
                return MinimumShakeTimePm.ToString();
            }
        }

        public string MaximumShakeTime
        {
            get
            {
                return MaximumShakeTimePm.ToString();
            }
        }

        public string MinimumNumberOfBaselineReads
        {
            get
            {
                return MinimumBaselineReads.ToString();
            }
        }

        public string MaximumNumberOfBaselineReads
        {
            get
            {
                return MaximumBaselineReads.ToString();
            }
        }

        /// <summary>
        /// An id exactly equal to "5000" gives a volume range of 10 to 200; any other id gives 10
        /// to 80. A null id throws.
        /// </summary>
        public void PlateChanged(string microplateId)
        {
            bool plate96 = microplateId.Equals("5000", StringComparison.InvariantCulture);
            MinimumVolume = plate96 ? MinimumInjectorVolume96 : MinimumInjectorVolume384;
            MaximumVolume = plate96 ? MaximumInjectorVolume96 : MaximumInjectorVolume384;
        }
        
        /// <summary>
        /// Each baseline read is counted as the integration time plus 0.02 s. For example, an
        /// integration time of 1 s with 10 reads gives 1.02 × 10 = 10.2 s. With zero baseline reads
        /// the delay becomes 0, which is below the 0.1 s minimum when InjectorType is "P".
        /// </summary>
        public void OnIntegrationTimeChanged(double integrationTime)
        {
            double calculatedDelay = (integrationTime + 0.02) * NumberBaselineReads;
            InjectionDelay = Math.Round(calculatedDelay, 2);
        }

        /// <summary>
        /// Returns false with an empty message whenever injection is off, so out-of-range values on
        /// a disabled injector are never reported.
        /// </summary>
        public bool IsSettingsInError(out string errorString)
        {
            errorString = string.Empty;
            if (DoInjection == false)
            {
                return false;
            }

            // All bounds are inclusive, and a single value outside its range is enough to fail.
            // The resulting message names only the injector type, not the value that failed.
            bool isSettingsInError =    (InjectorVolume < MinimumVolume)
                                        || 
                                        (InjectorVolume > MaximumVolume)
                                        ||
                                        (InjectionDelay < MinimumDelay)
                                        ||
                                        (InjectionDelay > MaximumDelay)
                                        ||
                                        (InjectionSpeed < MinimumInjectorSpeedPm)
                                        ||
                                        (InjectionSpeed > MaximumInjectorSpeedPm)
                                        ||
                                        (ShakeTime < MinimumShakeTimePm)
                                        ||
                                        (ShakeTime > MaximumShakeTimePm)
                                        ||
                                        (NumberBaselineReads < MinimumBaselineReads)
                                        ||
                                        (NumberBaselineReads > MaximumBaselineReads);

            if (isSettingsInError)
            {
                errorString = string.Format("{0}-Injector Settings Error", InjectorType);
            }

            return isSettingsInError;
        }

        /// <summary>
        /// When this instance does not inject, only DoInjection is compared, so two disabled
        /// injectors are equal whatever their other values. The baseline count is compared only
        /// when this instance has baseline reads available, and InjectorType is never compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            var settings = obj as SpectraMaxLInjectorSettings;
            if (settings == null)
            {
                return false;
            }

            if (DoInjection == false)
            {
                return DoInjection == settings.DoInjection;
            }

            if ((IsBaselineReadsAvailable) && (NumberBaselineReads != settings.NumberBaselineReads))
            {
                return false;
            }

            return (DoInjection == settings.DoInjection)
                   && (InjectorVolume == settings.InjectorVolume)
                   && (InjectionDelay.Equals(settings.InjectionDelay))
                   && (InjectionSpeed == settings.InjectionSpeed)
                   && (ShakeTime == settings.ShakeTime)
                   && (IsBaselineReadsAvailable == settings.IsBaselineReadsAvailable);
        }

        /// <summary>
        /// Follows the same rules as Equals. A disabled injector hashes DoInjection alone, and the
        /// baseline count is mixed in only when baseline reads are available, so objects that
        /// compare equal get the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            if (DoInjection == false)
            {
                return DoInjection.GetHashCode();
            }

            int result = DoInjection.GetHashCode();
            // Each step multiplies the running value by 397 before XORing in the next field, so
            // the order of the fields changes the result.
            result = (result * 397) ^ InjectorVolume;
            result = (result * 397) ^ InjectionDelay.GetHashCode();
            result = (result * 397) ^ InjectionSpeed;
            result = (result * 397) ^ ShakeTime;
            result = (result * 397) ^ IsBaselineReadsAvailable.GetHashCode();
            if (IsBaselineReadsAvailable==true)
            {
                result = (result * 397) ^ NumberBaselineReads;
            }

            return result;
        }

        /// <summary>
        /// Accepts any instance of this class or a subclass, whatever its values.
        /// </summary>
        public bool IsCompatibleWith(object inSettings)
        {
            if (!(inSettings is SpectraMaxLInjectorSettings))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// An argument of another type or null casts to null, and CopySettings then leaves this
        /// instance unchanged.
        /// </summary>
        public void CopyFrom(object inSettings)
        {
            var settingsToCopy = inSettings as SpectraMaxLInjectorSettings;
            CopySettings(settingsToCopy);
        }

        
        /// <summary>
        /// The volume limits are not copied. A copy made through the constructor therefore has
        /// limits of 0 until PlateChanged is called on it.
        /// </summary>
        private void CopySettings(SpectraMaxLInjectorSettings settingsToCopy)
        {
            if (settingsToCopy == null)
            {
                return;
            }

            InjectorType = settingsToCopy.InjectorType;
            DoInjection = settingsToCopy.DoInjection;
            InjectorVolume = settingsToCopy.InjectorVolume;
            InjectionDelay = settingsToCopy.InjectionDelay;
            InjectionSpeed = settingsToCopy.InjectionSpeed;
            ShakeTime = settingsToCopy.ShakeTime;
            NumberBaselineReads = settingsToCopy.NumberBaselineReads;
            IsBaselineReadsAvailable = settingsToCopy.IsBaselineReadsAvailable;
        }


        public override string DisplayName
        {
            get { return SoftMaxPro.ReadersSpecLSettings.Properties.Resources.InjectorSettings; }
        }

        /// <summary>
        /// The suite id and label both start with InjectorType. A disabled injector yields a suite
        /// holding only the off label. Otherwise volume, delay, speed and shake are added, and
        /// baseline reads are added only when available.
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                string parameterId = string.Format("{0}InjectorSettingsParameterID", InjectorType);
                string injectLabelOff = string.Format("{0}",InjectorType) +SoftMaxPro.ReadersSpecLSettings.Properties.Resources.DashInjection;
                if (DoInjection == false)
                {
                    return new ParameterSuite(parameterId) { DisplayName = injectLabelOff + SoftMaxPro.ReadersSpecLSettings.Properties.Resources.Space_Off };
                }

                var result = new ParameterSuite(parameterId) { DisplayName = injectLabelOff };
                result.AddParameter(new ValueParameter(null, "VolumeID", SoftMaxPro.ReadersSpecLSettings.Properties.Resources.LabelVolume, string.Format("{0} ", InjectorVolume) + SoftMaxPro.ReadersSpecLSettings.Properties.Resources.MicroLiter));
                result.AddParameter(new ValueParameter(null, "DelayID", SoftMaxPro.ReadersSpecLSettings.Properties.Resources.LabelDelay, string.Format("{0} ", InjectionDelay) + SoftMaxPro.ReadersSpecLSettings.Properties.Resources.Sec));
                result.AddParameter(new ValueParameter(null, "SpeedID", SoftMaxPro.ReadersSpecLSettings.Properties.Resources.LabelSpeed, string.Format("{0} ", InjectionSpeed) + SoftMaxPro.ReadersSpecLSettings.Properties.Resources.MicroLiterPerSec));

                // A shake time of 0 is shown with the No resource instead of a number; baseline
                // reads below follow the same rule.
                string shakeValue = ShakeTime == 0 ? SoftMaxPro.ReadersSpecLSettings.Properties.Resources.No : string.Format("{0} ", ShakeTime) + SoftMaxPro.ReadersSpecLSettings.Properties.Resources.Sec;
                result.AddParameter(new ValueParameter(null, "ShakeID", SoftMaxPro.ReadersSpecLSettings.Properties.Resources.LabelShake, shakeValue));
                if (IsBaselineReadsAvailable)
                {
                    string baselineValue = NumberBaselineReads == 0 ? SoftMaxPro.ReadersSpecLSettings.Properties.Resources.No : string.Format("{0} ", NumberBaselineReads) + SoftMaxPro.ReadersSpecLSettings.Properties.Resources.Reads;
                    result.AddParameter(new ValueParameter(null, "BaselineID", SoftMaxPro.ReadersSpecLSettings.Properties.Resources.LabelBaseline, baselineValue));
                }
                return result;
            }
        }

        public object Clone()
        {
            // Activator calls the constructor of the runtime type that takes this instance, so a
            // subclass without such a constructor makes Clone throw.
            return Activator.CreateInstance(GetType(), new object[] { this });
        }
        
        #region private Serialization

        /// <summary>
        /// Writes the base data first, then the eight values in the order that Deserialize reads
        /// back by position.
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            sectionWriter.WriteItem(InjectorType, "InjectorType");
            sectionWriter.WriteItem(DoInjection, "DoInjection");
            sectionWriter.WriteItem(InjectorVolume, "InjectorVolume");
            sectionWriter.WriteItem(InjectionDelay, "InjectionDelay");
            sectionWriter.WriteItem(InjectionSpeed, "InjectionSpeed");
            sectionWriter.WriteItem(ShakeTime, "ShakeTime");
            sectionWriter.WriteItem(NumberBaselineReads, "NumberBaselineReads");
            sectionWriter.WriteItem(IsBaselineReadsAvailable, "IsBaselineReadsAvailable");
        }
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // If base.Deserialize returns true, the first own value is the next element; otherwise
            // reading starts at the first element. Each later value is taken with GetNext, so the
            // order must match Serialize exactly.
            IElement element = (base.Deserialize(sectionReader)) ? sectionReader.GetNext() : sectionReader.GetFirst();

            InjectorType = element.ReadItem<string>();
            DoInjection = sectionReader.GetNext().ReadItem<bool>();
            InjectorVolume = sectionReader.GetNext().ReadItem<int>();
            InjectionDelay = sectionReader.GetNext().ReadItem<double>();
            InjectionSpeed = sectionReader.GetNext().ReadItem<int>();
            ShakeTime = sectionReader.GetNext().ReadItem<int>();
            NumberBaselineReads = sectionReader.GetNext().ReadItem<int>();
            IsBaselineReadsAvailable = sectionReader.GetNext().ReadItem<bool>();
            return true;
        }
        #endregion
    }
}
