/*
 * Models fluidics settings as a list of per-injector entries, two by default numbered 1 and 2,
 * each holding volume, speed, delay, baseline reads, shake and integration time. The outer class
 * builds, resets, clones, compares and serializes the whole list, and hands per-entry work to the
 * nested FluidicSettings. Summaries flow upward: each entry builds a short parameter suite, then a
 * long one extended by the static helper, and the outer summary merges the long suites of used
 * entries. Serialize and Deserialize must write and read items in the same order, and version
 * numbers gate the fields that older data lacks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.Readers.SettingsModel;
using Res = SoftMaxPro.ParadigmPlugIn.Properties.Resources;


namespace SoftMaxPro.ParadigmPlugIn.Fluidics
{
	public class FluidicsSettings : IFluidicsSettings
    {
        public static IFluidicsSettings CreateFluidicsSettings()
        {
            return new FluidicsSettings();
        }

        public static IFluidicsSettings CreateFluidicsSettings(List<IFluidicSettings> list)
        {
            return new FluidicsSettings(list);
        }

        #region Ctor
        public FluidicsSettings()
        {
            CreateSettings();
        }

        /// <summary>
        /// Runs the default constructor first, so two default entries are built and IsSupported
        /// becomes true, and then the list is replaced by the caller's list; IsSupported stays true
        /// even if that list is empty.
        /// </summary>
        public FluidicsSettings(List<IFluidicSettings> list)
            : this()
        {
            mList = list;
        }

        /// <summary>
        /// Builds one entry per injector number from 1 to NumberOfInjectors and marks the settings
        /// supported when at least one entry exists; with the constant at 2 that is always the
        /// case.
        /// </summary>
        private void CreateSettings()
        {
            mList = new List<IFluidicSettings>();

            for (int injectorNumber = 1; injectorNumber <= NumberOfInjectors; ++injectorNumber)
            {
                mList.Add(FluidicSettings.CreateFluidicSettings(injectorNumber));
            }

            if (mList.Count > 0)
            {
                IsSupported = true;
            }
        }
        #endregion

        private const int NumberOfInjectors = 2;

        private List<IFluidicSettings> mList;

        #region Properties

        /// <summary>
        /// Rebuilds the default list when mList is null, so readers of Settings get a list rather
        /// than null.
        /// </summary>
        public IEnumerable<IFluidicSettings> Settings
        {
            get
            {
                if (mList == null)
                {
                    CreateSettings();
                }
                return mList;
            }
        }

        /// <summary>
        /// Merges the long summaries of used entries into one suite named by the Fluidics resource,
        /// copying their parameters flat rather than nesting suites; entries whose long summary is
        /// not a ParameterSuite are skipped. Returns null when no entry is used or no parameter was
        /// collected.
        /// </summary>
        public IParameterBase GetParameterSummary
        {
            get
            {
                if (Settings.Any())
                {
                    var suite = new ParameterSuite(Res.Fluidics) { DisplayName = Res.FluidicsDisplayName };

                    foreach (var fluidic in Settings)
                    {
                        if (!fluidic.IsUsed)
                        {
                            continue;
                        }
                        var summarySuite = fluidic.ParameterSummaryLong as ParameterSuite;
                        if (summarySuite == null)
                        {
                            continue;
                        }
                        foreach (var parameter in summarySuite.Parameters)
                        {
                            suite.AddParameter(parameter);
                        }
                    }

                    if (suite.Parameters.Count > 0)
                    {
                        return suite;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// True when any entry reports IsUsed, which for FluidicSettings means a positive
        /// InjectVolume.
        /// </summary>
        public bool IsUsed
        {
            get { return mList.Any(fluidic => fluidic.IsUsed); }
        }

        public bool IsSupported { get; set; }

        /// <summary>
        /// Counts entries with IsUsed set; for example, volumes 20 and 0 give 1.
        /// </summary>
        public int NumberOfUsedSequences
        {
            get { return mList.Count(sequence => sequence.IsUsed); }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Only entries that are FluidicSettings are reset; other IFluidicSettings implementations
        /// are left as they are.
        /// </summary>
        public void ResetSettings()
        {
            foreach (var fluidic in mList)
            {
                var injector = fluidic as FluidicSettings;
                if (injector != null)
                    injector.ResetSettings();
            }
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Writes the entry count first because Deserialize reads it to know how many entries
        /// follow; IsSupported comes last.
        /// </summary>
        public void Serialize(ISectionWriter sectionWriter)
        {
            sectionWriter.WriteItem(mList.Count(), "InjectorUsedCount");
            foreach (var injector in mList)
            {
                sectionWriter.WriteItem(injector, "FluidicSetting");
            }
            sectionWriter.WriteItem(IsSupported, "IsSupported");
        }

        public bool Deserialize(ISectionReader sectionReader)
        {
            // Only a section named FluidicsSettings is read; any other section leaves the current
            // state untouched, yet the method still returns true.
            if (sectionReader.GetSectionObject().SectionName == "FluidicsSettings")
            {
                mList = new List<IFluidicSettings>();
                int count = sectionReader.GetFirst().ReadItem<int>();
                for (int i = 0; i < count; i++)
                {
                    mList.Add(sectionReader.GetNext().ReadItem<FluidicSettings>());
                }
                // IsSupported is only present in data newer than version 60505; older data keeps
                // the value set at construction, which is true after the default constructor.
                if (sectionReader.GetSectionObject().Version > 60505)
                    IsSupported = sectionReader.GetNext().ReadItem<bool>();
            }

            return true;
        }

        public int Version
        {
            get
            {
                // use the assembly version as the object's version.
                return SerializationUtilities.VersionNumber(this.GetType().Assembly);
            }
        }

        #endregion

        #region ICloneable
        public object Clone()
        {
            // A null list yields fresh default settings instead of a copy.
            if (mList == null)
            {
                return CreateFluidicsSettings();
            }
            // Deep-copies entries 0 and 1 through their own Clone, matching the two injectors
            // CreateSettings builds, then copies IsSupported over because the list constructor
            // does not take it from this object.
            var newSettings =
                new List<IFluidicSettings>
                                             {
                                                 (FluidicSettings) mList.ElementAt(0).Clone(),
                                                 (FluidicSettings) mList.ElementAt(1).Clone()
                                             };

            IFluidicsSettings clonedSettings = CreateFluidicsSettings(newSettings);
            clonedSettings.IsSupported = IsSupported;
            return clonedSettings;
        }

        #endregion

        #region Override Methods
        /// <summary>
        /// Weights each entry's hash by its position plus one, so swapped entries usually hash
        /// differently; e.g. entry hashes 5 and 7 give 5*1 + 7*2 = 19.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 0;
            for (int i = 0; i < mList.Count(); i++)
            {
                hashCode += mList.ElementAt(i).GetHashCode() * (i + 1);
            }
            return hashCode;
        }

        /// <summary>
        /// Equal only when the other object is a FluidicsSettings with the same number of entries
        /// and each entry equal at the same position, so order matters.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as FluidicsSettings;
            if (other == null || mList == null)
            {
                return false;
            }

            if (other.Settings.Count() != mList.Count())
            {
                return false;
            }
            for (int i = 0; i < mList.Count(); i++)
            {
                if (!mList.ElementAt(i).Equals(other.Settings.ElementAt(i)))
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region Private classes

        /// <summary>
        /// Builds the single-row ValueParameters of a long summary; each returns null when its
        /// setting is off, so callers can skip it.
        /// </summary>
        internal class FluidicSettingsHelper
        {
            /// <summary>
            /// Appended to each row's ID so every created parameter gets a distinct identifier.
            /// </summary>
            private static string GetNewGuid()
            {
                return Guid.NewGuid().ToString();
            }

            internal static IParameterBase ParameterSummaryDelay(double delayTime)
            {
                if (String.IsNullOrEmpty(DelayTimeSummary(delayTime)))
                    return null;
                return new ValueParameter(null, "DelayTimeID" + GetNewGuid(), Res.DelayTime,
                                          DelayTimeSummary(delayTime), "");
            }

            /// <summary>
            /// A delay of zero gives an empty string, which ParameterSummaryDelay turns into null.
            /// Otherwise the value uses current-culture formatting with one to three decimals plus
            /// the seconds resource, e.g. 2 gives "2.0" and 0.125 gives "0.125".
            /// </summary>
            private static string DelayTimeSummary(double delayTime)
            {
                if (Math.Abs(delayTime) < double.Epsilon)
                    return string.Empty;

                return string.Format(CultureInfo.CurrentCulture,
                                     "{0} {1}",
                                     delayTime.ToString("0.0##", CultureInfo.CurrentCulture),
                                     Res.secs);
            }
            /// <summary>
            /// Zero reads give no row; 3 reads give the value "3 " followed by the Reads resource.
            /// </summary>
            internal static IParameterBase ParameterSummaryBaseLine(int numberOfBaselineReads)
            {
                if (numberOfBaselineReads == 0)
                    return null;
                return new ValueParameter(null, "BaselineID" + GetNewGuid(), Res.Baseline,
                                          string.Format("{0} {1}",numberOfBaselineReads, Res.Reads), "");
            }

            /// <summary>
            /// Shown when plain or smart shake is selected; the shake's short summary becomes the
            /// row name and the value stays empty.
            /// </summary>
            internal static IParameterBase ParameterSummaryShake(IShakeSettings shake)
            {
                if (!shake.IsSelected && !shake.IsSmartShakeSelected)
                    return null;
                return new ValueParameter(null, "ShakeID" + GetNewGuid(), shake.ShortSummary(), "", "");

            }
            /// <summary>
            /// Only positive times produce a row, rounded to a whole number (12.6 shows as 13),
            /// under the name the caller passes.
            /// </summary>
            internal static IParameterBase ParameterSummaryIntegrationTime(double time, string name)
            {
                return time > 0 ? new ValueParameter(null, "IntegrationTimeID" + GetNewGuid(), name, time.ToString("0", CultureInfo.CurrentCulture), "") : null;
            }
        }
        #endregion

        #region Specific fluidic
        /// <summary>
        /// One injector's settings; IsUsed depends only on InjectVolume being above zero.
        /// </summary>
        public class FluidicSettings : IDisplayableSetting, IFluidicSettings
        {
            #region Static
            public static IFluidicSettings CreateFluidicSettings(int injectorNumber)
            {
                return new FluidicSettings(injectorNumber);
            }
            #endregion

            #region Ctor
            /// <summary>
            /// Defaults are speed 1, sequence number -1, an unselected shake with zero duration,
            /// and the name "Integration"; volume, delay, baseline reads and integration time start
            /// at zero.
            /// </summary>
            public FluidicSettings()
            {
                InjectSpeed = 1;
                SequenceNumber = -1;
                Shake = new ShakeSettingsWrapper(new ParadigmAutomixSettings()) { Duration = 0, IsSelected = false };
                IntegrationTimeName = "Integration";
            }

            private FluidicSettings(int injectorNumber)
                : this()
            {
                InjectorNumber = injectorNumber;
            }

            /// <summary>
            /// Copy constructor, reached by Clone through Activator. A null source leaves the
            /// defaults. The shake is cloned, and the default shake stays when the source has none.
            /// SequenceNumber is not copied and stays -1.
            /// </summary>
            public FluidicSettings(IFluidicSettings originalObject) : this()
            {
                if (originalObject == null)
                    return;

                InjectorNumber = originalObject.InjectorNumber;
                Shake = originalObject.Shake == null ? Shake : originalObject.Shake.Clone();
                NumberOfBaselineReads = originalObject.NumberOfBaselineReads;
                InjectSpeed = originalObject.InjectSpeed;
                InjectVolume = originalObject.InjectVolume;
                DelayTime = originalObject.DelayTime;

                IntegrationTime = originalObject.IntegrationTime;
                IntegrationTimeName = originalObject.IntegrationTimeName;
            }

            /// <summary>
            /// Clears volume, delay, baseline reads and shake, which makes IsUsed false; injector
            /// number, speed, and integration time and name are kept.
            /// </summary>
            public void ResetSettings()
            {
                InjectVolume = 0;
                NumberOfBaselineReads = 0;
                DelayTime = 0;
                if (Shake != null)
                {
                    Shake.IsSmartShakeSelected = false;
                    Shake.IsSelected = false;
                    Shake.Duration = 0;
                }
            }
            #endregion

            #region Properties
            public int InjectorNumber { get; set; }

            public double InjectVolume { get; set; }

            public int InjectSpeed { get; set; }
            
            public double DelayTime { get; set; }

            public int NumberOfBaselineReads { get; set; }

            #endregion

            #region Serialization
            /// <summary>
            /// Base data is written first, then the fields in the fixed order Deserialize reads
            /// them.
            /// </summary>
            public override void Serialize(ISectionWriter sectionWriter)
            {
                base.Serialize(sectionWriter);

                sectionWriter.WriteItem(InjectorNumber, "InjectorNumber");
                sectionWriter.WriteItem(InjectVolume, "InjectVolume");
                sectionWriter.WriteItem(InjectSpeed, "InjectSpeed");
                sectionWriter.WriteItem(DelayTime, "DelayTime");
                sectionWriter.WriteItem(NumberOfBaselineReads, "NumberOfBaselineReads");
                sectionWriter.WriteItem(Shake, "Shake");
                sectionWriter.WriteItem(IntegrationTime, "IntegrationTime");
                sectionWriter.WriteItem(IntegrationTimeName, "IntegrationTimeName");
            }

            public override bool Deserialize(ISectionReader sectionReader)
            {
                // When the base part was read, the next element holds InjectorNumber; when it
                // reports false, reading starts at the first element instead.
                var element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst(); 
                InjectorNumber = element.ReadItem<int>();
                InjectVolume = sectionReader.GetNext().ReadItem<double>();
                InjectSpeed = sectionReader.GetNext().ReadItem<int>();
                DelayTime = sectionReader.GetNext().ReadItem<double>();
                // Later fields are read only when the section version is newer than the one that
                // added them: baseline reads after 60502, shake and integration time after 60503,
                // the integration name after 60506. Skipped fields keep their constructor
                // defaults, and older data gets the default name "Integration".
                if (sectionReader.GetSectionObject().Version > 60502)
                {
                    NumberOfBaselineReads = sectionReader.GetNext().ReadItem<int>();
                }

                if (sectionReader.GetSectionObject().Version > 60503)
                {
                    Shake = sectionReader.GetNext().ReadItem<ShakeSettingsWrapper>();
                    IntegrationTime = sectionReader.GetNext().ReadItem<double>();
                }

                if (sectionReader.GetSectionObject().Version > 60506)
                    IntegrationTimeName = sectionReader.GetNext().ReadItem<string>();
                else
                    IntegrationTimeName = "Integration";
                return true;
            }


            #endregion

            #region IDisplayableSettings
            /// <summary>
            /// Resource text plus the number formatted " 0", so injector 2 becomes the resource
            /// followed by " 2".
            /// </summary>
            private string InjectorName
            {
                get
                {
                    return Res.InjectorNumber + InjectorNumber.ToString(" 0");
                }
            }

            /// <summary>
            /// Rounds to whole microlitres, e.g. 12.6 becomes "13 µl".
            /// </summary>
            private string InjectorVolumeString
            {
                get
                {
                    return InjectVolume.ToString("0 µl");
                }
            }

            public override string DisplayName
            {
                get
                {
                    return Res.Header_Injector;
                }
            }

            public bool IsSpeedSelectionSupported
            {
                get { return false; }
            }
            #endregion

            #region IDisplayableSetting

            public bool IsUsed
            {
                get { return InjectVolume > 0; }
            }

            public IShakeSettings Shake { get; set; }

            public double IntegrationTime { get; set; }

            public int SequenceNumber { get; set; }

            public string IntegrationTimeName { get; set; }

            /// <summary>
            /// An unused injector yields an empty suite named Inject rather than null, so
            /// ParameterSummaryLong always receives a suite to extend.
            /// </summary>
            public override IParameterBase ParameterSummary
            {
                get
                {
                    var parameterSuite = new ParameterSuite("Inject");
                    if (!IsUsed)
                    {
                        return parameterSuite;
                    }

                    parameterSuite.AddFirstParameter(new ValueParameter(null, "InjectVolumeID" + Guid.NewGuid(), InjectorName + ": ",
                                                  InjectorVolumeString, ""));
                    return parameterSuite;
                }
            }

            /// <summary>
            /// Extends the short suite with delay, baseline, shake and integration rows, in that
            /// order, each only when its helper returns a row. Each helper is called a second time
            /// to add the row, so the added row carries a fresh ID. An unused injector still gets
            /// these rows here, but the outer summary skips unused entries.
            /// </summary>
            public IParameterBase ParameterSummaryLong
            {
                get
                {
                    var parameterSuite = ParameterSummary as ParameterSuite;
                    if (parameterSuite == null)
                        return null;
                    if (FluidicsSettings.FluidicSettingsHelper.ParameterSummaryDelay(DelayTime) != null)
                        parameterSuite.AddParameter(FluidicsSettings.FluidicSettingsHelper.ParameterSummaryDelay(DelayTime));
       
                    if (FluidicsSettings.FluidicSettingsHelper.ParameterSummaryBaseLine(NumberOfBaselineReads) != null)
                        parameterSuite.AddParameter(FluidicsSettings.FluidicSettingsHelper.ParameterSummaryBaseLine(NumberOfBaselineReads));

                    if (FluidicsSettings.FluidicSettingsHelper.ParameterSummaryShake(Shake) != null)
                        parameterSuite.AddParameter(FluidicsSettings.FluidicSettingsHelper.ParameterSummaryShake(Shake));

                    if (FluidicsSettings.FluidicSettingsHelper.ParameterSummaryIntegrationTime(IntegrationTime, IntegrationTimeName) != null)
                        parameterSuite.AddParameter(FluidicsSettings.FluidicSettingsHelper.ParameterSummaryIntegrationTime(IntegrationTime, IntegrationTimeName));

                    return parameterSuite;
                }
            }
            #endregion

            #region ICloneable
            /// <summary>
            /// Creates an object of the runtime type through the constructor that takes
            /// IFluidicSettings, so a subclass needs a matching constructor.
            /// </summary>
            public object Clone()
            {
                var clone = Activator.CreateInstance(GetType(), this);
                return clone;
            }
            #endregion

            #region Override Methods
            /// <summary>
            /// Sums the fields scaled by fixed weights after truncating doubles; e.g. injector 1,
            /// volume 50.7, speed 1, delay 2.5 and baseline 3 contribute 10000 + 500 + 1 + 2000 +
            /// 300 before the shake, integration time and name hashes are added.
            /// </summary>
            public override int GetHashCode()
            {
                //hashcode
                int hashCode = InjectorNumber * 10000;
                hashCode += (int)InjectVolume * 10;
                hashCode += (int)InjectSpeed * 1;
                hashCode += (int)DelayTime * 1000;
                hashCode += NumberOfBaselineReads * 100;
                hashCode += Shake.GetHashCode();
                hashCode += (int)IntegrationTime * 100;
                hashCode += IntegrationTimeName.GetHashCode();
                return hashCode;
            }

            /// <summary>
            /// Doubles are compared within double.Epsilon, which in effect requires equal values;
            /// SequenceNumber is not compared.
            /// </summary>
            public override bool Equals(object obj)
            {
                var other = obj as FluidicSettings;
                if (other == null)
                    return false;

                if (InjectSpeed != other.InjectSpeed)
                    return false;

                if (Math.Abs(InjectVolume - other.InjectVolume) > double.Epsilon)
                    return false;

                if (InjectorNumber != other.InjectorNumber)
                    return false;

                if (Math.Abs(DelayTime - other.DelayTime) > double.Epsilon)
                    return false;

                if (Math.Abs(NumberOfBaselineReads - other.NumberOfBaselineReads) > 0)
                    return false;

                if(!Shake.Equals(other.Shake))
                    return false;
                if (Math.Abs(IntegrationTime - other.IntegrationTime) > double.Epsilon)
                    return false;

                if (IntegrationTimeName != other.IntegrationTimeName)
                    return false;

                return true;
            }
            #endregion
        }
        #endregion
    }
}
