using System;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.CommonComponents.ReaderWriter;
// using GALRARIX.ErrorHandlingInterface; (nothing of it is used, and no part holds such a namespace)
using GALRARIX.Utilities;
using SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// Holds a container class for the PathCheck settings in SPR file 
    /// used by multimode and single emission mode.
    /// </summary>
    public class PathCheckSettings : IDisplayableSetting, ISettingsCompatibility, ICloneable
    {
        #region Constructor

        /// <summary>
        /// Creates an instance of PathCheckSettings.
        /// </summary>
        public PathCheckSettings()
        {
            // A fresh instance starts with path check off and the water constant chosen, so a
            // later switch-on shows the water constant until changed.
            IsWaterConstOrCuvetteRef = true;
            IsPathCheckSelected = false;
        }

        /// <summary>
        /// Creates an instance of correction settings from the existing object.
        /// </summary>
        /// <param name="pathCheckSettings">Original PathCheckSettings object.</param>
        public PathCheckSettings(PathCheckSettings pathCheckSettings)
        {
            // Both fields are copied by value, so the new instance does not follow later changes
            // to the source.
            CopySettings(pathCheckSettings);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets whether the path check is selected.
        /// </summary>
        public bool IsPathCheckSelected { get; set; }

        /// <summary>
        /// Gets or sets whether to use Water Constant instead of using Cuvette Reference.
        /// </summary>
        public bool IsWaterConstOrCuvetteRef { get; set; }

        #endregion

        #region ISettingsCompatibility implementation

        /// <summary>
        /// Confirm whether the input setting is the same as this setting.
        /// </summary>
        /// <param name="inSettings">Input settings.</param>
        /// <returns>Returns true if both Path Check Settings are the same.</returns>
        public bool IsCompatibleWith(object inSettings)
        {
            // Any PathCheckSettings is compatible regardless of its flag values; only the type
            // matters.
            return (inSettings is PathCheckSettings);
        }

        /// <summary>
        /// Transfers settings from one to the other and throws an exception if not compatible.
        /// </summary>
        /// <param name="inSettings">Settings to copy from.</param>
        public void CopyFrom(object inSettings)
        {
            // A null or wrong-typed argument is ignored rather than rejected, so this instance is
            // left unchanged.
            PathCheckSettings pathCheckSettings = inSettings as PathCheckSettings;

            if (null == pathCheckSettings)
            {
                return;
            }

            CopySettings(pathCheckSettings);
        }


        /// <summary>
        /// Copy the PathCheckSettings to this one.
        /// </summary>
        /// <param name="pathCheckSettings">Original PathCheckSettings object.</param>
        private void CopySettings(PathCheckSettings pathCheckSettings)
        {
            // Only these two flags make up the state; a new property must be added here, in
            // Equals, GetHashCode and both serializer methods.
            IsPathCheckSelected = pathCheckSettings.IsPathCheckSelected;
            IsWaterConstOrCuvetteRef = pathCheckSettings.IsWaterConstOrCuvetteRef;
        }

        #endregion

        #region IDisplayableSetting implementation

        public override string DisplayName
        {
            get { return Resources.PathCheckSettings; }
        }

        /// <summary>
        /// Gets the default parameter summary for path check settings.
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                // If path check is not selected, return immediately. 
                if (!IsPathCheckSelected)
                {
                    // Returning null when the check is off means callers that build a summary list
                    // must tolerate a missing entry.
                    return null;
                }

                // Create path check settings parameter.
                var summary = new ParameterSuite("PathCheckSettings") { DisplayName = Resources.PathCheckOn };

                // Create "Water constant" vs "Cuvette reference" value parameter.
                var param = new ValueParameter(null,
                "WaterOrCuvette",
                IsWaterConstOrCuvetteRef
                    ? Resources.WaterConstant
                    : Resources.CuvetteRef,
                string.Empty,
                string.Empty);
                // The single value shows which reference is in use, for example "Water constant"
                // when IsWaterConstOrCuvetteRef is true.
                summary.AddParameter(param);
                return summary;
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Clones an existing object.
        /// </summary>
        /// <returns>Copy of the original data.</returns>
        public object Clone()
        {
            return new PathCheckSettings(this);
        }

        #endregion

        #region Overrides

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (this == obj)
            {
                return true;
            }
            var otherPcSettings = obj as PathCheckSettings;
            if (otherPcSettings == null)
            {
                return false;
            }
            // Equality covers exactly the two flags, matching what CopySettings and the serializer
            // carry.
            if (IsPathCheckSelected != otherPcSettings.IsPathCheckSelected
                || IsWaterConstOrCuvetteRef != otherPcSettings.IsWaterConstOrCuvetteRef)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // The hash can only take the values 0, 1 and 2 from the starting 1 XORed with two
            // bits; true and true gives 1 ^ 1 ^ 1 = 1, the same as false and false, which is
            // allowed because equal objects still hash alike.
            var retVal = 1;
            retVal ^= Convert.ToInt32(IsPathCheckSelected);
            retVal ^= Convert.ToInt32(IsWaterConstOrCuvetteRef);
            return retVal;
        }

        #endregion Overrides

        #region Serializer Members

        /// <summary>
        /// Serializes the pathcheck settings to the specified section writer.
        /// </summary>
        /// <param name="sectionWriter">Section of file to serialize to.</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);

            // The write order here must match the read order in Deserialize, since fields are read
            // back by position, not by name.
            SerializableObjectUtilities.WriteItem(sectionWriter, IsPathCheckSelected, "IsPathCheckSelected");
            SerializableObjectUtilities.WriteItem(sectionWriter, IsWaterConstOrCuvetteRef, "IsWaterConstOrCuvetteRef");
        }

        /// <summary>
        /// Deserializes the pathcheck settings from the specified section reader.
        /// </summary>
        /// <param name="sectionReader">Section of file to deserializ from.</param>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // When the base consumed leading elements, reading continues with the next element;
            // otherwise the section is read from its first element.
            var element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            IsPathCheckSelected = SerializableObjectUtilities.ReadItem<bool>(element);
            // The second flag is read from the element after IsPathCheckSelected, relying on the
            // order used in Serialize.
            IsWaterConstOrCuvetteRef = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            return true;
        }
        #endregion
    }
}
