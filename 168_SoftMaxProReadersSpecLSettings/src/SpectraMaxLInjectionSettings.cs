using System;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using GALRARIX.Utilities;
using Properties = SoftMaxPro.ReadersSpecLSettings.Properties;

namespace SoftMaxPro.ReadersSpecLSettings
{
    /// <summary>
    /// Injection parameters
    /// </summary>
    public class SpectraMaxLInjectionSettings : IDisplayableSetting, ICloneable, ISettingsCompatibility, IInjectionSettings
    {
        public SpectraMaxLInjectionSettings()
        {
            InitializeSettings();
        }

        /// <summary>
        /// This constructor is needed for cloning, which is to copy on constructing
        /// </summary>
        /// <param name="originalObject">the source object</param>
        public SpectraMaxLInjectionSettings(SpectraMaxLInjectionSettings originalObject)
        {
            // Skips InitializeSettings. A null source therefore leaves every injector and map
            // property null, and most members would then throw.
            CopySettings(originalObject);
        }

        #region Properties

        /// <summary>
        /// P-Injector Settings
        /// </summary>
        public SpectraMaxLInjectorSettings PInjectorSettings { get; set; }

        /// <summary>
        /// M-Injector Settings
        /// </summary>
        public SpectraMaxLInjectorSettings MInjectorSettings { get; set; }

        /// <summary>
        /// P-Injector Map
        /// </summary>
        public ReadAreaSettings PInjectorMap { get; set; }

        /// <summary>
        /// M-Injector Map
        /// </summary>
        public ReadAreaSettings MInjectorMap { get; set; }
        #endregion

        #region Implement ISettings

        /// <summary>
        /// Determines whether the injection settings are in error
        /// </summary>
        /// <param name="error">the error message used for warning user</param>
        /// <returns>true if has error; otherwise, false</returns>
        public bool IsSettingsInError(out string error)
        {
            // With neither injector enabled there is nothing to validate and no error.
            if (!PInjectorSettings.DoInjection && !MInjectorSettings.DoInjection)
            {
                error = "";
                return false;
            }
            // The volumes of all enabled injectors are summed and checked against the P injector's
            // volume bounds only. For example, 25 from P plus 100 from M gives 125.
            var totalInjectorVolume = (PInjectorSettings.DoInjection ? PInjectorSettings.InjectorVolume : 0) 
                + (MInjectorSettings.DoInjection ? MInjectorSettings.InjectorVolume : 0);
            var hasErr = (totalInjectorVolume < PInjectorSettings.MinimumVolume || totalInjectorVolume > PInjectorSettings.MaximumVolume);

            error = hasErr ? Properties.Resources.ErrorInjectionVolumeOutsideRange : "";
            return hasErr;
        }

        #endregion
        
        /// <summary>
        /// Update to a new plate
        /// </summary>
        /// <param name="microplateId">The new plate id</param>
        public void PlateChanged(string microplateId)
        {
            PInjectorSettings.PlateChanged(microplateId);
            MInjectorSettings.PlateChanged(microplateId);
        }

        /// <summary>
        /// Gets or sets whether there are baseline reads.
        /// </summary>
        public bool IsBaselineReadsAvailable
        {
            get { return _mIsBaselineReadsAvailable; }
            // The setter pushes the new value down to both injectors, so they always reflect the
            // last value assigned here.
            set { _mIsBaselineReadsAvailable = value; UpdateInjectorSettings(); }
        }
        private bool _mIsBaselineReadsAvailable;

        /// <summary>
        /// Updates the injector settings whenever an user setting an injector settings or baseline reads.
        /// </summary>
        private void UpdateInjectorSettings()
        {
            // The null checks matter because this setter can run before the injectors exist.
            if (PInjectorSettings != null)
                PInjectorSettings.IsBaselineReadsAvailable = IsBaselineReadsAvailable;
            if (MInjectorSettings != null)
                MInjectorSettings.IsBaselineReadsAvailable = IsBaselineReadsAvailable;
        }

        /// <summary>
        /// Initialize the settings with default value
        /// </summary>
        private void InitializeSettings()
        {
            // Both injectors start disabled and differ only in type, volume and delay. The maps
            // start as empty well selections.
            PInjectorSettings = new SpectraMaxLInjectorSettings
            {
                InjectorType = "P",
                DoInjection = false,
                InjectorVolume = 25,
                InjectionDelay = 3,
                InjectionSpeed = 230,
                ShakeTime = 0
            };
            MInjectorSettings = new SpectraMaxLInjectorSettings
            {
                InjectorType = "M",
                DoInjection = false,
                InjectorVolume = 100,
                InjectionDelay = 1,
                InjectionSpeed = 230,
                ShakeTime = 0
            };
            PInjectorMap = new SpectraMaxLWellSelections();
            MInjectorMap = new SpectraMaxLWellSelections();
        }

        #region Overridden object methods

        /// <summary>
        /// Compares this object with a given object.
        /// </summary>
        /// <param name="obj">object to compare.</param>
        /// <returns>true if given injection settings is same as this object; otherwise, false</returns>
        public override bool Equals(object obj)
        {
            var spec = obj as SpectraMaxLInjectionSettings;
            if (spec == null)
                return false;
            
            // Any null injector or map on this instance throws here. Null members on the compared
            // object are passed through to the inner Equals calls.
            return PInjectorSettings.Equals(spec.PInjectorSettings) &&
                MInjectorSettings.Equals(spec.MInjectorSettings) &&
                PInjectorMap.Equals(spec.PInjectorMap) &&
                MInjectorMap.Equals(spec.MInjectorMap);
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        /// <returns>Hashcode</returns>
        public override int GetHashCode()
        {
            int hashCode = (((PInjectorSettings != null ?  PInjectorSettings.GetHashCode() : 0) * 397 
                ^ (MInjectorSettings != null ?  MInjectorSettings.GetHashCode() : 0)) * 397
                ^ (PInjectorMap != null ?  PInjectorMap.GetHashCode() : 0 )) * 397
                ^ (MInjectorMap != null ?  MInjectorMap.GetHashCode() : 0);
            return hashCode;
        }

        #endregion

        #region Implement IPassElementCompatibility

        /// <summary>
        /// Gets P-Injector Settings
        /// </summary>
        /// <returns>IInjectorSettings</returns>
        public IInjectorSettings GetPInjectorSettings()
        {
            return PInjectorSettings;
        }

        /// <summary>
        /// Gets M-Injector Settings
        /// </summary>
        /// <returns>IInjectorSettings</returns>
        public IInjectorSettings GetMInjectorSettings()
        {
            return MInjectorSettings;
        }


        /// <summary>
        /// Determine whether the given object is compatible with this settings
        /// </summary>
        /// <param name="inSettings">the object to be checked.</param>
        /// <returns>true if given object is SpectraMaxLInjectionSettings; otherwise, false.</returns>
        public bool IsCompatibleWith(object inSettings)
        {
            var inSet = inSettings as SpectraMaxLInjectionSettings;
            if (inSet == null)
                return false;
            // Compatibility depends on each injector pair being compatible, not on the maps.
            return PInjectorSettings.IsCompatibleWith(inSet.PInjectorSettings) &&
                   MInjectorSettings.IsCompatibleWith(inSet.MInjectorSettings);
        }

        /// <summary>
        /// Copy Settings
        /// </summary>
        /// <param name="inSettings">the source object</param>
        public void CopyFrom(object inSettings)
        {
            var inSet = inSettings as SpectraMaxLInjectionSettings;
            if (inSet == null)
                return;

            // Copies values into the existing objects instead of replacing them, so outside
            // references to these injectors and maps stay valid.
            PInjectorSettings.CopyFrom(inSet.PInjectorSettings);
            MInjectorSettings.CopyFrom(inSet.MInjectorSettings);
            PInjectorMap.CopySettings(inSet.PInjectorMap);
            MInjectorMap.CopySettings(inSet.MInjectorMap);
        }

        #endregion

        /// <summary>
        /// Copy settings
        /// </summary>
        /// <param name="originalSettings">source object</param>
        private void CopySettings(SpectraMaxLInjectionSettings originalSettings)
        {
            if (originalSettings == null)
                return;
            // Clones deep-copy each member, so the copy shares no injector or map with its source.
            // A map that is not a SpectraMaxLWellSelections becomes null after the as cast.
            PInjectorSettings = originalSettings.PInjectorSettings.Clone() as SpectraMaxLInjectorSettings;
            MInjectorSettings = originalSettings.MInjectorSettings.Clone() as SpectraMaxLInjectorSettings;
            PInjectorMap = originalSettings.PInjectorMap.Clone() as SpectraMaxLWellSelections;
            MInjectorMap = originalSettings.MInjectorMap.Clone() as SpectraMaxLWellSelections;
        }

        #region Implement IDisplayableSetting
        public override string DisplayName
        {
            get { return Properties.Resources.InjectionSettings; }
        }

        /// <summary>
        /// Return the summary information of injection settings for user view
        /// </summary>
        /// <returns>the parameter base that stores the summary information</returns>
        public override IParameterBase ParameterSummary
        {
            get
            {
                // The P injector summary is added before the M summary, so they appear in that
                // order.
                var suite = new ParameterSuite("InjectionSettingsParameterID") { DisplayName = Properties.Resources.InjectionAndDelay }; ;
                suite.AddParameter(PInjectorSettings.ParameterSummary);
                suite.AddParameter(MInjectorSettings.ParameterSummary);
                return suite;
            }
        }

        /// <summary>
        /// Return the summary information of injection map for user view
        /// </summary>
        /// <returns>the parameter base that stores the summary information</returns>
        public IParameterBase GetInjectionMapParameterSummary()
        {
            // if p or m injection are not enabled don't show the map parameters
            if (!PInjectorSettings.DoInjection
                && !MInjectorSettings.DoInjection)
                return null;

            // if map not selected don't show the map parameters
            if (PInjectorMap.SelectedRowColumns.Count == 0 && MInjectorMap.SelectedRowColumns.Count == 0)
                return null;
            
            var suite = new ParameterSuite("InjectionWellsParameterID") { DisplayName = Properties.Resources.InjectionWells };

            // A map is listed only if its injector is enabled and has at least one selected well.
            // That suite can still end up empty, for example when only P is enabled but only M has
            // wells.
            if (PInjectorSettings.DoInjection && PInjectorMap.SelectedRowColumns.Count>0)
            {
                // The as cast yields null if the map is a different ReadAreaSettings type, and the
                // call would then throw.
                var valueString = string.Format("{0} ", Properties.Resources.LabelP) + (PInjectorMap as SpectraMaxLWellSelections).GetSelectedRowColumnString();
                var param = new ValueParameter(null, "PInjectionMapID", "PInjectionMapID", valueString);
                suite.AddParameter(param);
            }

            if (MInjectorSettings.DoInjection && MInjectorMap.SelectedRowColumns.Count>0)
            {
                string valueString = string.Format("{0} ", Properties.Resources.LabelM) + (MInjectorMap as SpectraMaxLWellSelections).GetSelectedRowColumnString();
                var param = new ValueParameter(null, "MInjectionMapID", "MInjectionMapID", valueString);
                suite.AddParameter(param);
            }
            return suite;
        }
        #endregion

        #region Implement ICloneable

        public object Clone()
        {
           // Dispatches to the copy constructor of the runtime type, so subclasses need an
           // equivalent constructor.
           return Activator.CreateInstance(GetType(), this);
        }

        #endregion

        #region Implement ISerializableObject

        /// <summary>
        /// Write out the injection settings object to xml
        /// </summary>
        /// <param name="sectionWriter">The writer object where the serialized information for this object will be stored.</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            // The four members are written in a fixed order that Deserialize reads back by
            // position.
            base.Serialize(sectionWriter);
            SerializableObjectUtilities.WriteItem(sectionWriter, PInjectorSettings, "PInjectorSettings");
            SerializableObjectUtilities.WriteItem(sectionWriter, MInjectorSettings, "MInjectorSettings");
            SerializableObjectUtilities.WriteItem(sectionWriter, PInjectorMap, "PInjectorMap");
            SerializableObjectUtilities.WriteItem(sectionWriter, MInjectorMap, "MInjectorMap");
        }

        /// <summary>
        /// Restore the class from the ser.  
        /// </summary>
        /// <param name="sectionReader">The incoming data.</param>
        /// <returns>returns if this read of the data was successful</returns>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // Continues after the base elements if the base consumed any, otherwise starts at the
            // first element. This replaces every member, so the loaded objects drop any
            // baseline-read flag that was pushed down earlier.
            var element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            PInjectorSettings = SerializableObjectUtilities.ReadItem<SpectraMaxLInjectorSettings>(element);
            MInjectorSettings = SerializableObjectUtilities.ReadItem<SpectraMaxLInjectorSettings>(sectionReader.GetNext());
            PInjectorMap = SerializableObjectUtilities.ReadItem<SpectraMaxLWellSelections>(sectionReader.GetNext());
            MInjectorMap = SerializableObjectUtilities.ReadItem<SpectraMaxLWellSelections>(sectionReader.GetNext());

            return true;
        }
        #endregion
    }
}
