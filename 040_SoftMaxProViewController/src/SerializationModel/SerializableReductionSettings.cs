/*
 * Copies every data reduction setting between a DataReductionSettings object and a
 * SerializableReductionSettingsData, one plain assignment per property, in both directions. The
 * target is filled in place rather than replaced, and neither argument is null-checked. The two
 * methods must list the same properties, or a field present on only one side is lost on a save and
 * load round trip. Both use the same property names except the custom wavelength combination,
 * which is a formula property on the settings object and a shorter-named field on the data.
 */
using SoftMaxPro.DataPersistence;
using DocumentModelWrapper;

namespace SoftMaxPro.ViewController.SerializationModel
{
    public static class SerializableReductionSettings
    {
        #region << public methods >>

        /// <summary>
        /// Copy the serializable model data to the serializable data object. This is used when building the Serializable point of view used to write out xml data.
        /// </summary>
        /// <param name="dataReductionSettings">DataReductionSettings object to copy data from.</param>
        public static void CopyToSerializableProperties(DataReductionSettings dataReductionSettings, SerializableReductionSettingsData data)
        {
            // Data Reduction Setting properties

            data.WavelengthCombination = dataReductionSettings.WavelengthCombination;
            // The settings object's formula property is stored under the shorter
            // CustomWavelengthCombination field name.
            data.CustomWavelengthCombination = dataReductionSettings.CustomWavelengthCombinationFormula;
            data.CustomReductionFormula = dataReductionSettings.CustomReductionFormula;

            data.IsPathCheckApplied = dataReductionSettings.IsPathCheckApplied;
            data.IsPathBackgroundApplied = dataReductionSettings.IsPathBackgroundApplied;

            // Six background constants are copied one by one; adding a seventh needs a line here
            // and in the load method.
            data.Lm1BackgroundConstant = dataReductionSettings.Lm1BackgroundConstant;
            data.Lm2BackgroundConstant = dataReductionSettings.Lm2BackgroundConstant;
            data.Lm3BackgroundConstant = dataReductionSettings.Lm3BackgroundConstant;
            data.Lm4BackgroundConstant = dataReductionSettings.Lm4BackgroundConstant;
            data.Lm5BackgroundConstant = dataReductionSettings.Lm5BackgroundConstant;
            data.Lm6BackgroundConstant = dataReductionSettings.Lm6BackgroundConstant;

            #region Visualization Tab
            // LagTimeOrStartWavelength and EndTimeOrEndWavelength each hold either a time or a
            // wavelength, and are stored as single fields without saying which.
            data.ReductionOption = dataReductionSettings.ReductionOption;
            data.VMaxPoints = dataReductionSettings.VMaxPoints;
            data.OnsetValue = dataReductionSettings.OnsetValue;
            data.MinMeasurement = dataReductionSettings.MinMeasurement;
            data.MaxMeasurement = dataReductionSettings.MaxMeasurement;
            data.LagTimeOrStartWavelength = dataReductionSettings.LagTimeOrStartWavelength;
            data.EndTimeOrEndWavelength = dataReductionSettings.EndTimeOrEndWavelength;
            #endregion Visualization Tab

            #region Calculations Tab
            // Calculation flags are copied together here. On load, IsSetFirstPointToZero is
            // assigned after IsSwitchPreReadAndNormal rather than before it.
            data.IsPlateBlankApplied = dataReductionSettings.IsPlateBlankApplied;
            data.IsPreReadApplied = dataReductionSettings.IsPreReadApplied;
            data.IsSetFirstPointToZero = dataReductionSettings.IsSetFirstPointToZero;
            data.IsSwitchPreReadAndNormal = dataReductionSettings.IsSwitchPreReadAndNormal;
            #endregion Calculations Tab

            #region Plate Analysis Settings
            // The group blank settings sit under plate analysis here, but under calculations in
            // the load method; both directions still copy IsGroupBlankApplied and GroupBlankMode.
            data.IsGroupBlankApplied = dataReductionSettings.IsGroupBlankApplied;
            data.GroupBlankMode = dataReductionSettings.GroupBlankMode;

            // Presentation, baseline, smoothing and interpolation fields are copied as-is with no
            // range checks.
            data.PresentationLogic = dataReductionSettings.PresentationLogic;
            data.GFactor = dataReductionSettings.GFactor;
            data.BaselineMultiplier = dataReductionSettings.BaselineMultiplier;
            data.BaselineOption = dataReductionSettings.BaselineOption;
            data.BaselinePoints = dataReductionSettings.BaselinePoints;
            data.SmoothingWindowPoints = dataReductionSettings.SmoothingWindowPoints;
            data.Interpolate = dataReductionSettings.Interpolate;
            data.ChannelInterpolation = dataReductionSettings.ChannelInterpolation;
            #endregion

        }

        /// <summary>
        /// Copy the deserialized serializable model data. This is used when parsing xml to got back to a ViewModel point of view used by the user interface.
        /// </summary>
        /// <param name="dataReductionSettings">DataReductionSettings object to copy data to.</param>
        internal static void CopyFromDeserializedProperties(SerializableReductionSettingsData data, DataReductionSettings dataReductionSettings)
        {
            // Data Reduction Setting properties

            dataReductionSettings.WavelengthCombination = data.WavelengthCombination;
            // Reads the shorter-named data field back into the formula property, the reverse of
            // the save method.
            dataReductionSettings.CustomWavelengthCombinationFormula = data.CustomWavelengthCombination;
            dataReductionSettings.CustomReductionFormula = data.CustomReductionFormula;

            dataReductionSettings.IsPathCheckApplied = data.IsPathCheckApplied;
            dataReductionSettings.IsPathBackgroundApplied = data.IsPathBackgroundApplied;

            // Must match the save method's six background constants one for one.
            dataReductionSettings.Lm1BackgroundConstant = data.Lm1BackgroundConstant;
            dataReductionSettings.Lm2BackgroundConstant = data.Lm2BackgroundConstant;
            dataReductionSettings.Lm3BackgroundConstant = data.Lm3BackgroundConstant;
            dataReductionSettings.Lm4BackgroundConstant = data.Lm4BackgroundConstant;
            dataReductionSettings.Lm5BackgroundConstant = data.Lm5BackgroundConstant;
            dataReductionSettings.Lm6BackgroundConstant = data.Lm6BackgroundConstant;

            #region Visualization Tab
            // The visualization fields are assigned in the same order as in the save method.
            dataReductionSettings.ReductionOption = data.ReductionOption;
            dataReductionSettings.VMaxPoints = data.VMaxPoints;
            dataReductionSettings.OnsetValue = data.OnsetValue;
            dataReductionSettings.MinMeasurement = data.MinMeasurement;
            dataReductionSettings.MaxMeasurement = data.MaxMeasurement;
            dataReductionSettings.LagTimeOrStartWavelength = data.LagTimeOrStartWavelength;
            dataReductionSettings.EndTimeOrEndWavelength = data.EndTimeOrEndWavelength;
            #endregion Visualization Tab

            #region Calculations Tab
            dataReductionSettings.IsPlateBlankApplied = data.IsPlateBlankApplied;
            // Group blank flag and mode are restored here among the calculation fields, before the
            // pre-read flags.
            dataReductionSettings.IsGroupBlankApplied = data.IsGroupBlankApplied;
            dataReductionSettings.GroupBlankMode = data.GroupBlankMode;

            dataReductionSettings.IsPreReadApplied = data.IsPreReadApplied;
            dataReductionSettings.IsSwitchPreReadAndNormal = data.IsSwitchPreReadAndNormal;
            dataReductionSettings.IsSetFirstPointToZero = data.IsSetFirstPointToZero;
            #endregion Calculations Tab

            #region Plate Analysis Settings
            // The plate analysis fields are assigned in the same order as on save, so both methods
            // can be checked against each other line by line.
            dataReductionSettings.PresentationLogic = data.PresentationLogic;
            dataReductionSettings.GFactor = data.GFactor;
            dataReductionSettings.BaselineMultiplier = data.BaselineMultiplier;
            dataReductionSettings.BaselineOption = data.BaselineOption;
            dataReductionSettings.BaselinePoints = data.BaselinePoints;
            dataReductionSettings.SmoothingWindowPoints = data.SmoothingWindowPoints;
            dataReductionSettings.Interpolate = data.Interpolate;
            dataReductionSettings.ChannelInterpolation = data.ChannelInterpolation;
            #endregion


        }
        #endregion
    }
}
