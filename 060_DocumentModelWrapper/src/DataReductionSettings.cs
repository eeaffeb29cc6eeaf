using System;

namespace DocumentModelWrapper
{
    /// <summary>
    /// A managed copy of the data reduction settings of a plate or cuvette set section: how raw
    /// values are presented, blanked, baselined, smoothed and reduced to one value per well.
    /// Times, wavelengths and measurement limits start as NaN, meaning not set yet.
    /// </summary>
    public class DataReductionSettings
    {
        public DataReductionSettings()
        {
            WavelengthCombination = string.Empty;
            CustomWavelengthCombinationFormula = string.Empty;
            CustomReductionFormula = string.Empty;
            LagTimeOrStartWavelength = double.NaN;
            EndTimeOrEndWavelength = double.NaN;
            MinMeasurement = double.NaN;
            MaxMeasurement = double.NaN;
            OnsetValue = double.NaN;
        }

        #region Wavelength combination and path check
        public string WavelengthCombination { get; set; }
        public string CustomWavelengthCombinationFormula { get; set; }
        public string CustomReductionFormula { get; set; }

        public bool IsPathCheckApplied { get; set; }
        public bool IsPathBackgroundApplied { get; set; }
        public double Lm1BackgroundConstant { get; set; }
        public double Lm2BackgroundConstant { get; set; }
        public double Lm3BackgroundConstant { get; set; }
        public double Lm4BackgroundConstant { get; set; }
        public double Lm5BackgroundConstant { get; set; }
        public double Lm6BackgroundConstant { get; set; }
        #endregion

        #region Reduction
        public ReductionOptions ReductionOption { get; set; }
        public UInt16 VMaxPoints { get; set; }
        public double OnsetValue { get; set; }
        public double MinMeasurement { get; set; }
        public double MaxMeasurement { get; set; }
        public double LagTimeOrStartWavelength { get; set; }
        public double EndTimeOrEndWavelength { get; set; }
        #endregion

        #region Blanks and pre-read
        public bool IsPlateBlankApplied { get; set; }
        public bool IsGroupBlankApplied { get; set; }
        public GroupBlankModes GroupBlankMode { get; set; }
        public bool IsPreReadApplied { get; set; }
        public bool IsSwitchPreReadAndNormal { get; set; }
        public bool IsSetFirstPointToZero { get; set; }
        #endregion

        #region Presentation, baseline, smoothing and interpolation
        public DataPresentationLogics PresentationLogic { get; set; }
        public double GFactor { get; set; }
        public BaselineOptions BaselineOption { get; set; }
        public UInt16 BaselinePoints { get; set; }
        public double BaselineMultiplier { get; set; }
        public UInt16 SmoothingWindowPoints { get; set; }
        public bool Interpolate { get; set; }
        public bool ChannelInterpolation { get; set; }

        /// <summary>
        /// Only flex reads leave the legacy lag time/end time baseline, which every other read is
        /// reset to; the flex transformations (interpolation among them) apply to those reads.
        /// </summary>
        public bool FlexTransformationsApplicable
        {
            get { return BaselineOption != BaselineOptions.LagTimeEndTimeOption; }
        }
        #endregion

        /// <summary>
        /// Every setting is a value or an immutable string, so a member-wise copy is independent of
        /// this one.
        /// </summary>
        public DataReductionSettings Clone()
        {
            return (DataReductionSettings)MemberwiseClone();
        }
    }
}
