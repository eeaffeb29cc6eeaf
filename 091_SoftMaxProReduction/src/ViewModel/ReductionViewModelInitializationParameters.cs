namespace SoftMaxPro.Reduction.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Text;

    using DocumentModelWrapper;

    using SoftMaxPro.ReaderInterface;
    using SoftMaxPro.Reduction.Properties;
    using GALRARIX.Utilities;

    /// <summary>
    /// Encapsulates any parameters relevant for initialization of reduction view model.
    /// </summary>
    public class ReductionViewModelInitializationParameters
    {
        #region CONSTANTS
        /// <summary>
        /// End of line character.
        /// </summary>
        private const char endOfLine = '\n';

        /// <summary>
        /// Space to append.
        /// </summary>
        private const string space = " ";
        #endregion CONSTANTS

        #region DATA MEMBERS
        /// <summary>
        /// Reader dictionary.
        /// </summary>
        private readonly ReaderDictionary mReaderDictionary;
        #endregion DATA MEMBERS

        #region PUBLIC PROPERTIES
        /// <summary>
        /// Gets or sets a value indicating whether to reset to default.
        /// </summary>
        /// <value>
        /// The is reset to default.
        /// </value>
        public bool IsResetToDefault { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [does group blank exist].
        /// </summary>
        /// <value>
        /// The does group blank exist.
        /// </value>
        public bool DoesGroupBlankExist { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [does plate blank exist].
        /// </summary>
        /// <value>
        /// The does plate blank exist.
        /// </value>
        public bool DoesPlateBlankExist { get; set; }

        /// <summary>
        /// Gets or sets the plate blank average values.
        /// </summary>
        /// <value>
        /// The plate blank average values.
        /// </value>
        public Collection<string> PlateBlankAverageValues { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [is pre read used].
        /// </summary>
        /// <value>
        /// The is pre read used.
        /// </value>
        public bool IsPreReadUsed { get; set; }

        /// <summary>
        /// Gets or sets the number of wavelengths.
        /// </summary>
        /// <value>
        /// The number of wavelengths.
        /// </value>
        public int NumberOfWavelengths { get; set; }

        /// <summary>
        /// Gets or sets the number of kinetic reads.
        /// </summary>
        /// <value>
        /// The number of kinetic reads.
        /// </value>
        public int NumberOfKineticReads { get; set; }

        /// <summary>
        /// Gets or sets the type of the read.
        /// </summary>
        /// <value>
        /// The type of the read.
        /// </value>
        public ReadType ReadType { get; set; }

        /// <summary>
        /// Gets or sets the run time in seconds.
        /// </summary>
        /// <value>
        /// The run time in seconds.
        /// </value>
        public double RunTimeInSeconds { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [use path check is selected].
        /// </summary>
        /// <value>
        /// The use path check is selected.
        /// </value>
        public bool UsePathCheckIsSelected { get; set; }

        /// <summary>
        /// Gets or sets the spectrum start.
        /// </summary>
        /// <value>
        /// The spectrum start.
        /// </value>
        public double SpectrumStart { get; set; }

        /// <summary>
        /// Gets or sets the spectrum end.
        /// </summary>
        /// <value>
        /// The spectrum end.
        /// </value>
        public double SpectrumEnd { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is reduction from plate section.
        /// </summary>
        /// <value>
        /// The is reduction from plate section.
        /// </value>
        public bool IsReductionFromPlateSection { get; set; }

        /// <summary>
        /// Gets or sets the document model reference.
        /// </summary>
        /// <value>
        /// The document model reference.
        /// </value>
        public IReferable DocumentModelReference { get; set; }

        /// <summary>
        /// Gets or sets the measurement unit.
        /// </summary>
        /// <value>
        /// The measurement unit.
        /// </value>
        public string MeasurementUnit { get; set; }

        /// <summary>
        /// Gets or sets the external measurement accessors.
        /// </summary>
        /// <value>
        /// The external measurement accessors.
        /// </value>
        public IEnumerable<IReaderAccessorProperties> ExternalMeasurementAccessors { get; set; }
        
        /// <summary>
        /// Gets or sets the external measurements label text.
        /// </summary>
        /// <value>
        /// The external measurements label text.
        /// </value>
        public string ExternalMeasurementsLabelText { get; set; }
        #endregion PUBLIC PROPERTIES

        #region CONSTRUCTORS AND DESTRUCTOR
        /// <summary>
        /// Initializes a new instance of the <see cref="ReductionViewModelInitializationParameters" /> class.
        /// </summary>
        /// <param name="readerDictionary">The reader dictionary.</param>
        public ReductionViewModelInitializationParameters(ReaderDictionary readerDictionary)
        {
            this.mReaderDictionary = readerDictionary;
        }
        #endregion CONSTRUCTORS AND DESTRUCTOR

        #region PUBLIC METHODS

        #region PRIVATE METHODS

        /// <summary>
        /// Resets the other options.
        /// </summary>
        /// <param name="reductionSettings">The reduction settings.</param>
        private void ResetOtherOptions(DataReductionSettings reductionSettings)
        {
            // reset plate blank flag
            if (!this.DoesPlateBlankExist)
            {
                reductionSettings.IsPlateBlankApplied = false;
            }

            // reset group blank flag
            if (!this.DoesGroupBlankExist)
            {
                reductionSettings.IsGroupBlankApplied = false;
            }

            // reset Pre-read options
            if (this.IsResetToDefault || (this.ReadType != ReadType.Endpoint && this.ReadType != ReadType.Spectrum) ||
                !this.mReaderDictionary.FindBoolItem("IsAbsorbance") || !this.IsPreReadUsed)
            {
                reductionSettings.IsPreReadApplied = false;
                reductionSettings.IsSwitchPreReadAndNormal = false;
            }

            // reset set first point to zero flag
            if (this.IsResetToDefault || this.ReadType != ReadType.Kinetic)
            {
                reductionSettings.IsSetFirstPointToZero = false;
            }
        }

        /// <summary>
        /// Resets the presentation logic.
        /// </summary>
        /// <param name="reductionSettings">The reduction settings.</param>
        private void ResetPresentationLogic(DataReductionSettings reductionSettings)
        {
            // Fluorescence polarization allows only polarization or anisotropy; a G factor outside
            // 0..99999 returns to 1.0.
            if (this.mReaderDictionary.FindBoolItem("IsFluorescencePolarization"))
            {
                if (this.IsResetToDefault || (reductionSettings.PresentationLogic != DataPresentationLogics.Polarization &&
                                              reductionSettings.PresentationLogic != DataPresentationLogics.Anisotropy))
                {
                    reductionSettings.PresentationLogic = DataPresentationLogics.Polarization;
                }

                if (this.IsResetToDefault || reductionSettings.GFactor < 0.0 || reductionSettings.GFactor > 99999.0)
                {
                    reductionSettings.GFactor = 1.0;
                }
            }
            else
            {
                if (this.mReaderDictionary.FindBoolItem("IsAbsorbance"))
                {
                    if (this.IsResetToDefault || (reductionSettings.PresentationLogic != DataPresentationLogics.OpticalDensity &&
                                                  reductionSettings.PresentationLogic != DataPresentationLogics.Transmittance))
                    {
                        reductionSettings.PresentationLogic = DataPresentationLogics.OpticalDensity;
                    }
                }
                else
                {
                    // Detection types other than absorbance and polarization are always raw, even
                    // when the user chose otherwise.
                    reductionSettings.PresentationLogic = DataPresentationLogics.UnDefined;
                }
                // G factor means nothing outside polarization, so it is marked NaN.
                reductionSettings.GFactor = double.NaN;
            }
        }

        /// <summary>
        /// Resets the other options settings.
        /// </summary>
        /// <param name="reductionSettings">The reduction settings.</param>
        private void ResetOtherOptionsSettings(DataReductionSettings reductionSettings)
        {
            this.ResetOtherOptions(reductionSettings);
            this.ResetPresentationLogic(reductionSettings);
        }

        /// <summary>
        /// Resets the lag time or start wavelength and end time or end wavelength.
        /// </summary>
        /// <param name="reductionSettings">The reduction settings.</param>
        public void ResetLagTimeOrStartWavelengthAndEndTimeOrEndWavelength(DataReductionSettings reductionSettings)
        {
            // Start and end stay NaN for any read type other than spectrum or kinetic, so both
            // settings are set to NaN on reset or when values are checked.
            double temporaryStartValue = double.NaN;
            double temporaryEndValue = double.NaN;
            if (this.ReadType == ReadType.Spectrum)
            {
                temporaryStartValue = this.SpectrumStart;
                temporaryEndValue = this.SpectrumEnd;
            }
            else if (this.ReadType == ReadType.Kinetic)
            {
                temporaryStartValue = 0.0;
                temporaryEndValue = this.RunTimeInSeconds;

                // A kinetic end time that is NaN is first replaced with the run time, so the range
                // check below sees a number.
                if (double.IsNaN(reductionSettings.EndTimeOrEndWavelength))
                {
                    reductionSettings.EndTimeOrEndWavelength = temporaryEndValue;
                }
            }

            if (this.IsResetToDefault)
            {
                reductionSettings.LagTimeOrStartWavelength = temporaryStartValue;
                reductionSettings.EndTimeOrEndWavelength = temporaryEndValue;
            }
            else
            {
                // The end is checked against the start bound only, not against the run time or
                // spectrum end, so an end value beyond the available range is kept.
                if (double.IsNaN(temporaryEndValue) || double.IsNaN(reductionSettings.EndTimeOrEndWavelength) ||
                    reductionSettings.EndTimeOrEndWavelength < temporaryStartValue)
                {
                    reductionSettings.EndTimeOrEndWavelength = temporaryEndValue;
                }

                // The start must lie within [temporaryStart, temporaryEnd]; for example, a kinetic
                // lag of 700 s with a 600 s run time is reset to 0.
                if (double.IsNaN(temporaryStartValue) || double.IsNaN(reductionSettings.LagTimeOrStartWavelength) ||
                    reductionSettings.LagTimeOrStartWavelength > temporaryEndValue ||
                    reductionSettings.LagTimeOrStartWavelength < temporaryStartValue)
                {
                    reductionSettings.LagTimeOrStartWavelength = temporaryStartValue;
                }
            }
        }

        /// <summary>
        /// Resets the minimum maximum measurement values.
        /// </summary>
        /// <param name="reductionSettings">The reduction settings.</param>
        private void ResetMinMaxMeasurementValues(DataReductionSettings reductionSettings)
        {
            double temporaryMinMeasurementValue;
            double temporaryMaxMeasurementValue;
            double lowerBound = double.MinValue;
            double upperBound = double.MaxValue;
            // Endpoint reads have no min/max limits, so both are forced to NaN whatever was
            // stored.
            if (this.ReadType == ReadType.Endpoint)
            {
                temporaryMinMeasurementValue = double.NaN;
                temporaryMaxMeasurementValue = double.NaN;
            }
            else
            {
                if (this.mReaderDictionary.FindBoolItem("IsAbsorbance"))
                {
                    if (reductionSettings.PresentationLogic == DataPresentationLogics.Transmittance)
                    {
                        temporaryMinMeasurementValue = 0;
                        temporaryMaxMeasurementValue = 100;
                        lowerBound = 0;
                        upperBound = 1000000;
                    }
                    else
                    {
                        temporaryMinMeasurementValue = 0;
                        temporaryMaxMeasurementValue = 4.0;
                        lowerBound = -4.0;
                        upperBound = 4.0;
                    }
                }
                else
                {
                    temporaryMinMeasurementValue = 0;
                    // Non-absorbance modes are bounded to 0..500 for fluorescence polarization and
                    // 0..1e11 otherwise; the min and max defaults double as the bounds.
                    temporaryMaxMeasurementValue = this.mReaderDictionary.FindBoolItem("IsFluorescencePolarization") ? 500 : 100000000000;
                    lowerBound = temporaryMinMeasurementValue;
                    upperBound = temporaryMaxMeasurementValue;
                }
            }

            // The max is reset only when it falls below the lower bound, and the min only when it
            // rises above the upper bound, so a value outside the range on the other side is kept.
            // For example, an OD max of 10 stays, while an OD max of -5 becomes 4.0.
            if (this.IsResetToDefault || double.IsNaN(temporaryMaxMeasurementValue) || double.IsNaN(reductionSettings.MaxMeasurement) ||
                reductionSettings.MaxMeasurement < lowerBound)
            {
                reductionSettings.MaxMeasurement = temporaryMaxMeasurementValue;
            }

            if (this.IsResetToDefault || double.IsNaN(temporaryMinMeasurementValue) || double.IsNaN(reductionSettings.MinMeasurement) ||
                reductionSettings.MinMeasurement > upperBound)
            {
                reductionSettings.MinMeasurement = temporaryMinMeasurementValue;
            }
        }

        /// <summary>
        /// Resets the onset value.
        /// </summary>
        /// <param name="reductionSettings">The reduction settings.</param>
        private void ResetOnsetValue(DataReductionSettings reductionSettings)
        {
            // The onset value is kept only while Onset is the selected option and the value lies
            // within the range for the current presentation logic; otherwise it returns to 79
            // (transmittance) or 0.1.
            if (this.IsResetToDefault || reductionSettings.ReductionOption != ReductionOptions.OnsetTime ||
                !ReductionViewModelInitializationParameters.IsValidOnset(reductionSettings.OnsetValue, reductionSettings.PresentationLogic))
            {
                if (reductionSettings.PresentationLogic == DataPresentationLogics.Transmittance)
                {
                    reductionSettings.OnsetValue = 79.0;
                }
                else
                {
                    reductionSettings.OnsetValue = 0.1;
                }
            }
        }

        /// <summary>
        /// Determines whether [is valid onset] [the specified value].
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="presentationMode">The presentation mode.</param>
        /// <returns>
        ///   <c>true</c> if this instance is valid onset; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsValidOnset(double value, DataPresentationLogics presentationMode)
        {
            double lowerBound;
            double upperBound;
            // Transmittance onsets may lie from 0 to 1,000,000; every other logic uses -4.0 to
            // 4.0. Both ends are inclusive.
            if (presentationMode == DataPresentationLogics.Transmittance)
            {
                lowerBound = 0;
                upperBound = 1000000;
            }
            else
            {
                lowerBound = -4.0;
                upperBound = 4.0;
            }

            return value >= lowerBound && value <= upperBound;
        }

        /// <summary>
        /// Resets the v maximum points.
        /// </summary>
        /// <param name="reductionSettings">The reduction settings.</param>
        private void ResetVMaxPoints(DataReductionSettings reductionSettings)
        {
            // reset V max points
            if ((reductionSettings.ReductionOption != ReductionOptions.VmaxMilliUnitsPerMin &&
                 reductionSettings.ReductionOption != ReductionOptions.VmaxUnitsPerSec &&
                 reductionSettings.ReductionOption != ReductionOptions.TimeToVmax) ||
                this.IsResetToDefault || reductionSettings.VMaxPoints < 2 ||
                reductionSettings.VMaxPoints > this.NumberOfKineticReads)
            {
                // The cast to ushort keeps only the low 16 bits, so a read count above 65535
                // wraps. For non-Vmax options the field is still overwritten with the full read
                // count.
                reductionSettings.VMaxPoints = (ushort)this.NumberOfKineticReads;
            }
        }

        /// <summary>
        /// Resets the reduction algorithm option.
        /// </summary>
        /// <param name="reductionSettings">The reduction settings.</param>
        private void ResetReductionAlgorithmOption(DataReductionSettings reductionSettings)
        {
            Collection<ReductionOptionComboItem> reductionOptions;
            switch (this.ReadType)
            {
                case ReadType.Kinetic:
                    reductionOptions = GetKineticReductionComboOptions();
                    break;
                case ReadType.Spectrum:
                    reductionOptions = GetSpectrumReductionComboOptions();
                    break;
                case ReadType.WellScan:
                    reductionOptions = GetWellScanReductionComboOptions();
                    break;
                // Endpoint and any other read type get an empty list, so the stored option is
                // never found and is always replaced by the default, which is None here.
                default:
                    reductionOptions = new Collection<ReductionOptionComboItem>();
                    break;
            }

            // reset custom reduction formula 
            if (this.IsResetToDefault)
            {
                switch (this.ReadType)
                {
                    case ReadType.Kinetic:
                        reductionSettings.CustomReductionFormula = "Vmax(!KinPlot,!VmaxPoints,!ReadInterval)";
                        break;
                    case ReadType.Spectrum:
                        // The spectrum default wraps the current wavelength combination, e.g.
                        // "!StartSweep+!StepSweep*(IndexOfMax(!Lm1))".
                        reductionSettings.CustomReductionFormula = "!StartSweep+!StepSweep*(IndexOfMax(" +
                                                                   reductionSettings.WavelengthCombination + "))";
                        break;
                    case ReadType.WellScan:
                        reductionSettings.CustomReductionFormula = "Average(" + reductionSettings.WavelengthCombination + ")";
                        break;
                }
            }

            // reset reduction algorithm
            if (this.IsResetToDefault || !ReductionViewModelInitializationParameters.IsReductionOptionsContainsOption(reductionSettings.ReductionOption, reductionOptions))
            {
                reductionSettings.ReductionOption = this.GetDefaultReductionOption();
            }
        }

        /// <summary>
        /// Gets the kinetic reduction combo options.
        /// </summary>
        /// <returns>
        /// The collection of kinetic reduction options.
        /// </returns>
        public static Collection<ReductionOptionComboItem> GetKineticReductionComboOptions()
        {
            return new Collection<ReductionOptionComboItem>
                       {
                           new ReductionOptionComboItem
                               {
                                   Option = ReductionOptions.VmaxMilliUnitsPerMin
                               },
                           new ReductionOptionComboItem
                               {
                                   Option = ReductionOptions.VmaxUnitsPerSec
                               },
                           new ReductionOptionComboItem
                               {
                                   Option = ReductionOptions.TimeToVmax
                               },
                           new ReductionOptionComboItem
                               {
                                   Option = ReductionOptions.OnsetTime
                               },
                           new ReductionOptionComboItem
                               {
                                   Option = ReductionOptions.TimeAtHalfMaximum
                               },
                           new ReductionOptionComboItem
                               {
                                   Option = ReductionOptions.TimeAtMinimum
                               },
                           new ReductionOptionComboItem
                               {
                                   Option = ReductionOptions.TimeAtMaximum
                               },
                           new ReductionOptionComboItem
                               {
                                   Option = ReductionOptions.Maximum
                               },
                           new ReductionOptionComboItem
                               {
                                   Option = ReductionOptions.Minimum
                               },
                           new ReductionOptionComboItem
                               {
                                   Option = ReductionOptions.Peak
                               },
                           new ReductionOptionComboItem
                               {
                                   Option = ReductionOptions.AreaUnderCurve
                               },
                           new ReductionOptionComboItem
                               {
                                   Option = ReductionOptions.Slope
                               },
                           new ReductionOptionComboItem
                               {
                                   Option = ReductionOptions.MaxMin
                               },
                           new ReductionOptionComboItem
                               {
                                   Option = ReductionOptions.Custom
                               }
                       };
        }

        /// <summary>
        /// Gets the spectrum reduction combo options.
        /// </summary>
        /// <returns>
        /// The collection of spectrum reduction options.
        /// </returns>
        public static Collection<ReductionOptionComboItem> GetSpectrumReductionComboOptions()
        {
            return new Collection<ReductionOptionComboItem>
                       {
                           new ReductionOptionComboItem
                               {
                                   Option = ReductionOptions.Maximum
                               },
                           new ReductionOptionComboItem
                               {
                                   Option = ReductionOptions.Minimum
                               },
                           new ReductionOptionComboItem
                               {
                                   Option = ReductionOptions.LambdaAtMaximum
                               },
                           new ReductionOptionComboItem
                               {
                                   Option = ReductionOptions.LambdaAtMinimum
                               },
                           new ReductionOptionComboItem
                               {
                                   Option = ReductionOptions.Slope
                               },
                           new ReductionOptionComboItem
                               {
                                   Option = ReductionOptions.Custom
                               }
                       };
        }

        /// <summary>
        /// Gets the well scan reduction combo options.
        /// </summary>
        /// <returns>
        /// The collection of well scan reduction options.
        /// </returns>
        public static Collection<ReductionOptionComboItem> GetWellScanReductionComboOptions()
        {
            return new Collection<ReductionOptionComboItem>
                       {
                           new ReductionOptionComboItem
                               {
                                   Option = ReductionOptions.Maximum
                               },
                           new ReductionOptionComboItem
                               {
                                   Option = ReductionOptions.Minimum
                               },
                           new ReductionOptionComboItem
                               {
                                   Option = ReductionOptions.Average
                               },
                           new ReductionOptionComboItem
                               {
                                   Option = ReductionOptions.Custom
                               }
                       };
        }

        /// <summary>
        /// Reductions the option is available.
        /// </summary>
        /// <param name="reductionOption">The reduction option.</param>
        /// <param name="reductionOptions">The reduction options.</param>
        /// <returns>
        /// The Boolean indicating whether it is available or not.
        /// </returns>
        private static bool IsReductionOptionsContainsOption(ReductionOptions reductionOption, IEnumerable<ReductionOptionComboItem> reductionOptions)
        {
            foreach (ReductionOptionComboItem reductionOptionComboItem in reductionOptions)
            {
                if (reductionOptionComboItem.Option == reductionOption)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the default reduction option.
        /// </summary>
        /// <returns>
        /// The default reduction option.
        /// </returns>
        private ReductionOptions GetDefaultReductionOption()
        {
            // The default must be an entry of the list for the same read type, or the next reset
            // would find it missing and reset it again.
            if (this.ReadType == ReadType.Spectrum)
            {
                return ReductionOptions.LambdaAtMaximum;
            }

            if (this.ReadType == ReadType.WellScan)
            {
                return ReductionOptions.Average;
            }

            if (this.ReadType == ReadType.Kinetic)
            {
                // Kinetic defaults to Vmax for absorbance and fluorescence polarization, and to
                // VmaxThermoRamping for other detection types.
                if (this.mReaderDictionary.FindBoolItem("IsAbsorbance"))
                {
                    return ReductionOptions.VmaxMilliUnitsPerMin;
                }

                if (this.mReaderDictionary.FindBoolItem("IsFluorescencePolarization"))
                {
                    return ReductionOptions.VmaxMilliUnitsPerMin;
                }

                return ReductionOptions.VmaxUnitsPerSec;
            }

            return ReductionOptions.Undefined;
        }

        /// <summary>
        /// Resets the reduction algorithm settings.
        /// </summary>
        /// <param name="reductionSettings">The reduction settings.</param>
        private void ResetReductionAlgorithmSettings(DataReductionSettings reductionSettings)
        {
            // The reduction option is fixed first because ResetVMaxPoints and ResetOnsetValue test
            // it to decide whether their values are kept.
            this.ResetReductionAlgorithmOption(reductionSettings);
            this.ResetVMaxPoints(reductionSettings);
            this.ResetOnsetValue(reductionSettings);
            // Min/max depend on PresentationLogic; for example, transmittance gives a default
            // range of 0 to 100, optical density 0 to 4.0.
            this.ResetMinMaxMeasurementValues(reductionSettings);
            this.ResetLagTimeOrStartWavelengthAndEndTimeOrEndWavelength(reductionSettings);
        }

        /// <summary>
        /// Resets the baseline options flags.
        /// </summary>
        /// <param name="reductionSettings">The reduction settings.</param>
        private void ResetBaselineOptionsFlags(DataReductionSettings reductionSettings)
        {
            // Remove legacy lagtime, end time option from baseline options since it is now moved to reduction settings
            if (this.mReaderDictionary.FindBoolItem("IsFlexRead"))
            {
                // For flex reads the lag-time/end-time baseline is mapped to min/max, and the
                // baseline points and multiplier are clamped to 1..NumberOfKineticReads and
                // 0.001..9999.0.
                reductionSettings.BaselineOption = (reductionSettings.BaselineOption == BaselineOptions.LagTimeEndTimeOption) ? BaselineOptions.MinimumMaximum : reductionSettings.BaselineOption;
                ReductionBaselineMinMaxPoints baselinePointLimits = new ReductionBaselineMinMaxPoints(
                    1, 
                    this.NumberOfKineticReads, 
                    0.001,
                    9999.0);

                // Reset  baseline options flags
                baselinePointLimits.AdjustBaselinePoints(reductionSettings);
                baselinePointLimits.AdjustBaselineMultiplier(reductionSettings);
            }
            else
            {
                // Non-flex reads always use the lag/end time baseline with neutral values of 1
                // point and a multiplier of 1.0.
                reductionSettings.BaselineOption = BaselineOptions.LagTimeEndTimeOption;
                reductionSettings.BaselinePoints = 1;
                reductionSettings.BaselineMultiplier = 1.0;
            }
        }

        /// <summary>
        /// Resets the interpolation.
        /// </summary>
        /// <param name="reductionSettings">The reduction settings.</param>
        private void ResetInterpolation(DataReductionSettings reductionSettings)
        {
            if (this.mReaderDictionary.FindBoolItem("IsFlexRead"))
            {
                // Ratio of right wavelengths cannot be used for interpolation correction and only one wavelength in group, so 
                // reset them to false if they are true
                if (this.NumberOfWavelengths < 2)
                {
                    // Apply boundary rule of one available option between remaining two elements (Should ONLY apply Interpolation, do not change Channel Interpolation option)
                    if (reductionSettings.Interpolate && reductionSettings.ChannelInterpolation)
                    {
                        reductionSettings.Interpolate = false;
                    }

                    reductionSettings.ChannelInterpolation = false;
                }
            }
            else
            {
                // Non-flex reads get fixed values: one smoothing point, no interpolation, and
                // channel interpolation on.
                reductionSettings.SmoothingWindowPoints = 1;
                reductionSettings.Interpolate = false;
                reductionSettings.ChannelInterpolation = true;
            }
        }

        /// <summary>
        /// Resets the path check based reduction settings.
        /// </summary>
        /// <param name="reductionSettings">The reduction settings.</param>
        public void ResetPathCheckBasedReductionSettings(DataReductionSettings reductionSettings)
        {
            // Background constants are kept only for an endpoint path-check read that is not a
            // default reset, and only for wavelengths in use. For example, 3 wavelengths clear Lm4
            // through Lm6.
            if (!this.IsResetToDefault && this.ReadType == ReadType.Endpoint && this.UsePathCheckIsSelected)
            {
                if (this.NumberOfWavelengths < 6)
                {
                    reductionSettings.Lm6BackgroundConstant = 0.0;
                }

                if (this.NumberOfWavelengths < 5)
                {
                    reductionSettings.Lm5BackgroundConstant = 0.0;
                }

                if (this.NumberOfWavelengths < 4)
                {
                    reductionSettings.Lm4BackgroundConstant = 0.0;
                }

                if (this.NumberOfWavelengths < 3)
                {
                    reductionSettings.Lm3BackgroundConstant = 0.0;
                }

                if (this.NumberOfWavelengths < 2)
                {
                    reductionSettings.Lm2BackgroundConstant = 0.0;
                }

                if (this.NumberOfWavelengths < 1)
                {
                    reductionSettings.Lm1BackgroundConstant = 0.0;
                }
            }
            else
            {
                reductionSettings.Lm1BackgroundConstant = 0.0;
                reductionSettings.Lm2BackgroundConstant = 0.0;
                reductionSettings.Lm3BackgroundConstant = 0.0;
                reductionSettings.Lm4BackgroundConstant = 0.0;
                reductionSettings.Lm5BackgroundConstant = 0.0;
                reductionSettings.Lm6BackgroundConstant = 0.0;
            }

            // The path check and background flags follow the path-check selection only on reset;
            // otherwise the user's choice stands.
            if (this.IsResetToDefault)
            {
                reductionSettings.IsPathCheckApplied = this.UsePathCheckIsSelected;
                reductionSettings.IsPathBackgroundApplied = this.UsePathCheckIsSelected;
            }
        }

        /// <summary>
        /// Resets the ground blank combination.
        /// </summary>
        /// <param name="reductionSettings">The reduction settings.</param>
        private void ResetGroupBlankCombination(DataReductionSettings reductionSettings)
        {
            if (this.IsResetToDefault)
            {
                // Well scans blank after reduction; every other read type blanks raw values.
                reductionSettings.GroupBlankMode = this.ReadType == ReadType.WellScan
                                                       ? GroupBlankModes.PostReduction
                                                       : GroupBlankModes.Raw;
            }
        }

        /// <summary>
        /// Resets the wavelength combination settings.
        /// </summary>
        /// <param name="reductionSettings">The reduction settings.</param>
        private void ResetWavelengthCombinationSettings(DataReductionSettings reductionSettings)
        {
            // The list always ends with "Custom", so index 0 exists even when no wavelengths are
            // configured; with zero wavelengths index 0 is "Custom".
            List<DataSourceItem> wavelengthCombinations = this.GetWavelengthCombinations();
            if (this.IsResetToDefault || !wavelengthCombinations.Exists(item => item.Formula == reductionSettings.WavelengthCombination))
            {
                reductionSettings.WavelengthCombination = wavelengthCombinations[0].Formula;
                reductionSettings.CustomWavelengthCombinationFormula = wavelengthCombinations[0].Formula;
                // Overwrites the assignment above: the custom formula mirrors the first entry
                // unless that entry is "Custom", in which case it is left empty.
                reductionSettings.CustomWavelengthCombinationFormula = wavelengthCombinations[0].Formula != "Custom" ? wavelengthCombinations[0].Formula : string.Empty;
            }
        }

        /// <summary>
        /// Gets the wavelength combinations.
        /// </summary>
        /// <returns>
        /// The list of wavelength combination options.
        /// </returns>
        public List<DataSourceItem> GetWavelengthCombinations()
        {
            var wavelengthCombinations = new List<DataSourceItem>();
            if (this.ExternalMeasurementAccessors == null)
            {
                // A spectrum read always offers a single wavelength, whatever NumberOfWavelengths
                // says.
                int numberOfWavelengths = (this.ReadType == ReadType.Spectrum) ? 1 : this.NumberOfWavelengths;

                // Dual reads offer ratios and differences only for one wavelength; with two or
                // more, only the four single channels of Lm1 and Lm2 are listed.
                if (this.mReaderDictionary.FindBoolItem("IsDualRead"))
                {
                    if (numberOfWavelengths == 1)
                    {
                        AddStringsToCollection(
                            new[]
                                {
                                    "!Lm1DualReadM", 
                                    "!Lm1DualReadP",
                                    "!Lm1DualReadM/!Lm1DualReadP",
                                    "!Lm1DualReadP/!Lm1DualReadM",
                                    "!Lm1DualReadM-!Lm1DualReadP",
                                    "!Lm1DualReadP-!Lm1DualReadM"
                                }, wavelengthCombinations);
                    }
                    else
                    {
                        AddStringsToCollection(
                            new[]
                                {
                                    "!Lm1DualReadM", 
                                    "!Lm1DualReadP",
                                    "!Lm2DualReadM",
                                    "!Lm2DualReadP",
                                }, wavelengthCombinations);
                    }
                }
                else
                {
                    for (int iCounter = 1; iCounter <= numberOfWavelengths; iCounter++)
                    {
                        string wavelengthAccessor = "!Lm" + iCounter;
                        var wavelengthDataSourceItem = new DataSourceItem(wavelengthAccessor, wavelengthAccessor);
                        wavelengthCombinations.Add(wavelengthDataSourceItem);
                    }

                    // Arithmetic combinations are listed only for exactly 2 or 3 wavelengths; 4 or
                    // more wavelengths get the single entries only.
                    if (numberOfWavelengths == 2)
                    {
                        AddStringsToCollection(
                            new[]
                                {
                                    "!Lm1+!Lm2", 
                                    "!Lm1-!Lm2", 
                                    "!Lm1*!Lm2", 
                                    "!Lm1/!Lm2", 
                                    "Log10(!Lm1/!Lm2)"
                                }, wavelengthCombinations);
                    }
                    else if (numberOfWavelengths == 3)
                    {
                        AddStringsToCollection(
                            new[]
                                {
                                    "!Lm1+!Lm2", 
                                    "!Lm1-!Lm2", 
                                    "!Lm1*!Lm2",
                                    "!Lm1/!Lm2",
                                    "!Lm1+!Lm2+!Lm3",
                                    "(!Lm1-!Lm3)/(!Lm2-!Lm3)"
                                }, wavelengthCombinations);
                    }

                    // Pathlength is offered only for absorbance with path check selected, and
                    // never for dual reads or external accessors.
                    if (this.mReaderDictionary.FindBoolItem("IsAbsorbance") && this.UsePathCheckIsSelected)
                    {
                        wavelengthCombinations.Add(new DataSourceItem("!Pathlength", "!Pathlength"));
                    }
                }
            }
            else
            {
                // When external accessors are given they replace every wavelength entry; each
                // formula is "!" plus the accessor name, and the display text is its display name.
                foreach (IReaderAccessorProperties readerAccessorProperties in this.ExternalMeasurementAccessors)
                {
                    var accessorAndDisplayNameDataSourceItem = new DataSourceItem(
                        string.Format(CultureInfo.CurrentCulture, "!{0}", readerAccessorProperties.Accessor.AccessorName),
                        readerAccessorProperties.Accessor.DisplayName);
                    wavelengthCombinations.Add(accessorAndDisplayNameDataSourceItem);
                }
            }

            // "Custom" is always the last entry and serves as the fallback for callers that index
            // the list.
            wavelengthCombinations.Add(new DataSourceItem("Custom", "Custom"));
            return wavelengthCombinations;
        }

        /// <summary>
        /// Adds the strings to collection.
        /// </summary>
        /// <param name="stringList">The string list.</param>
        /// <param name="collection">The collection.</param>
        private static void AddStringsToCollection(IEnumerable<string> stringList, ICollection<DataSourceItem> collection)
        {
            foreach (string dualWavelengths in stringList)
            {
                var dualWavelengthsDataSourceItem = new DataSourceItem(dualWavelengths, dualWavelengths);
                collection.Add(dualWavelengthsDataSourceItem);
            }
        }

        /// <summary>
        /// Resets the reduction settings.
        /// </summary>
        /// <param name="reductionSettings">The reduction settings.</param>
        public void ResetReductionSettings(DataReductionSettings reductionSettings)
        {
            // Order matters: the wavelength combination is set first because
            // ResetReductionAlgorithmOption builds the default spectrum and well-scan custom
            // formulas from it.
            this.ResetWavelengthCombinationSettings(reductionSettings);
            this.ResetGroupBlankCombination(reductionSettings);
            this.ResetPathCheckBasedReductionSettings(reductionSettings);
            this.ResetBaselineOptionsFlags(reductionSettings);
            this.ResetInterpolation(reductionSettings);
            // Runs before ResetOtherOptionsSettings, so ResetOnsetValue and
            // ResetMinMaxMeasurementValues read the presentation logic as it stood on entry, not
            // as ResetPresentationLogic later leaves it.
            this.ResetReductionAlgorithmSettings(reductionSettings);
            this.ResetOtherOptionsSettings(reductionSettings);
        }
        #endregion PRIVATE METHODS

        #region CUSTOM REPORT LEGENDS
        /// <summary>
        /// Gets the blanks related reduction legend.
        /// </summary>
        /// <param name="dataReductionSettings">The data reduction settings.</param>
        /// <returns>
        /// The blanks related reduction legend.
        /// </returns>
        public string GetBlanksRelatedReductionLegend(DataReductionSettings dataReductionSettings)
        {
            // Each legend block ends with endOfLine; the caller trims only the final one.
            var blanksRelatedReductionLegend = new StringBuilder();

            // add plate blank related legends if they exist
            if (this.DoesPlateBlankExist && dataReductionSettings.IsPlateBlankApplied)
            {
                blanksRelatedReductionLegend.Append(
                    string.Format(
                        this.IsReductionFromPlateSection ? Resources.PlateBlankLegendLabel : Resources.BlankLegendLabel,
                        ReductionViewModelInitializationParameters.GetDisplayStringForUsedOrNotUsed(dataReductionSettings.IsPlateBlankApplied)));

                // Endpoint plate blanks list one value per wavelength; a missing average prints
                // empty. The wavelength array has 6 labels, so more than 6 wavelengths would index
                // past its end.
                if (this.ReadType == ReadType.Endpoint)
                {
                    blanksRelatedReductionLegend.Append(" :");
                    string[] wavelengths = new[] { Resources.Lm1EndPoint, Resources.Lm2EndPoint, Resources.Lm3EndPoint, Resources.Lm4EndPoint, Resources.Lm5EndPoint, Resources.Lm6EndPoint };
                    for (int wavelengthIndex = 0; wavelengthIndex < this.NumberOfWavelengths; wavelengthIndex++)
                    {
                        string backgroundValue = (wavelengthIndex < this.PlateBlankAverageValues.Count) ? this.PlateBlankAverageValues[wavelengthIndex] : string.Empty;
                        var plateBlankEndPointConstant = string.Format(Resources.BackgroundODValueLegendFormat, wavelengths[wavelengthIndex], backgroundValue);
                        blanksRelatedReductionLegend.Append(plateBlankEndPointConstant);
                    }

                    // Drops the last character, presumably the trailing separator of the last
                    // formatted entry; with zero wavelengths it drops the space of " :" instead.
                    blanksRelatedReductionLegend.Remove(blanksRelatedReductionLegend.Length - 1, 1);
                }

                blanksRelatedReductionLegend.Append(endOfLine);
            }

            // add group blank related legends if they exist
            if (this.DoesGroupBlankExist && dataReductionSettings.IsGroupBlankApplied)
            {
                blanksRelatedReductionLegend.Append(
                    string.Format(
                        Resources.GroupBlankLegendLabel,
                        ReductionViewModelInitializationParameters.GetDisplayStringForUsedOrNotUsed(dataReductionSettings.IsGroupBlankApplied),
                        dataReductionSettings.GroupBlankMode == GroupBlankModes.Raw ? Resources.RawValues : Resources.PostReduction));
                blanksRelatedReductionLegend.Append(endOfLine);
            }

            return blanksRelatedReductionLegend.ToString();
        }

        /// <summary>
        /// Gets the display string for used or not used.
        /// </summary>
        /// <param name="isUsed">if set to <c>true</c> [is used].</param>
        /// <returns>
        /// The is used or not.
        /// </returns>
        public static string GetDisplayStringForUsedOrNotUsed(bool isUsed)
        {
            if (!isUsed)
            {
                return Resources.NotUsedLegendLabel;
            }

            return Resources.UsedLegendLabel;
        }

        /// <summary>
        /// Gets the reduction settings legend.
        /// </summary>
        /// <param name="dataReductionSettings">The data reduction settings.</param>
        /// <returns>
        /// The reduction settings legend.
        /// </returns>
        public string GetReductionSettingsLegend(DataReductionSettings dataReductionSettings)
        {
            var dataReductionLegend = new StringBuilder();

            // add presentation logic related legend if it exists
            if (dataReductionSettings.PresentationLogic != DataPresentationLogics.UnDefined)
            {
                dataReductionLegend.Append(this.GetDisplayStringForPresentationLogic(dataReductionSettings.PresentationLogic));
                dataReductionLegend.Append(endOfLine);
            }

            // Add Pre-read related legend if Pre-read is used
            if (this.ReadType == ReadType.Endpoint || this.ReadType == ReadType.Spectrum)
            {
                if (this.mReaderDictionary.FindBoolItem("IsAbsorbance") && this.IsPreReadUsed)
                {
                    dataReductionLegend.Append(
                        string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.PreReadLegendLabel,
                            ReductionViewModelInitializationParameters.GetDisplayStringForUsedOrNotUsed(dataReductionSettings.IsPreReadApplied)));
                    dataReductionLegend.Append(endOfLine);
                }
            }

            // add path check options legend if it is used
            string pathCheckOptionsLegend = this.GetPathCheckOptionsLegend(dataReductionSettings);
            dataReductionLegend.Append(pathCheckOptionsLegend);

            // add blank values related legends if blank exists
            string blanksLegend = this.GetBlanksRelatedReductionLegend(dataReductionSettings);
            dataReductionLegend.Append(blanksLegend);

            // add set first data point to zero if it is used
            var setFirstDataPointToZeroLegend = dataReductionSettings.IsSetFirstPointToZero ? Resources.FirstDataPointSetToZero + endOfLine : string.Empty;
            dataReductionLegend.Append(setFirstDataPointToZeroLegend);

            // add wavelength combination option legend
            dataReductionLegend.Append(string.Format(CultureInfo.CurrentCulture, Resources.WavelengthCombinationLegendLabel, this.GetCurrentWavelengtCombinationLegend(dataReductionSettings))).Append(endOfLine);

            // add G factor legend if G factor is applicable
            if (dataReductionSettings.PresentationLogic == DataPresentationLogics.Polarization ||
                dataReductionSettings.PresentationLogic == DataPresentationLogics.Anisotropy)
            {
                dataReductionLegend.Append(
                    string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.GFactorLegendLabel,
                        dataReductionSettings.GFactor.ToString("F4", CultureInfo.CurrentCulture)));
                dataReductionLegend.Append(endOfLine);
            }
            
            // add legends specific to each reduction options
            string reductionOptionSettingsLegend = this.GetReductionOptionSettingsLegend(dataReductionSettings);
            dataReductionLegend.Append(reductionOptionSettingsLegend);

            // Strips every trailing newline so the legend ends with no blank line.
            return dataReductionLegend.ToString().TrimEnd(endOfLine);
        }

        /// <summary>
        /// Gets the current wavelengt combination legend.
        /// </summary>
        /// <param name="dataReductionSettings">The data reduction settings.</param>
        /// <returns>
        /// The wavelength combination legend.
        /// </returns>
        public string GetCurrentWavelengtCombinationLegend(DataReductionSettings dataReductionSettings)
        {
            // Throws if WavelengthCombination is null; the comparison with "Custom" is
            // case-sensitive.
            if (!dataReductionSettings.WavelengthCombination.Equals("Custom"))
            {
                return dataReductionSettings.WavelengthCombination;
            }

            return dataReductionSettings.CustomWavelengthCombinationFormula;
        }

        /// <summary>
        /// Gets the display string for presentation logic.
        /// </summary>
        /// <param name="presentationLogic">The presentation logic.</param>
        /// <returns>
        /// The display string corresponding to presentation logic.
        /// </returns>
        public string GetDisplayStringForPresentationLogic(DataPresentationLogics presentationLogic)
        {
            switch (presentationLogic)
            {
                case DataPresentationLogics.Anisotropy:
                    return Resources.AnisotropyLegendLabel;
                case DataPresentationLogics.Polarization:
                    return Resources.PolarizationLegendLabel;
                case DataPresentationLogics.Transmittance:
                    return Resources.Transmittance;
                case DataPresentationLogics.OpticalDensity:
                    return Resources.OpticalDensity;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the path check options legend.
        /// </summary>
        /// <param name="dataReductionSettings">The data reduction settings.</param>
        /// <returns>
        /// The path check legend.
        /// </returns>
        public string GetPathCheckOptionsLegend(DataReductionSettings dataReductionSettings)
        {
            var pathCheckOptionsLegend = new StringBuilder();

            // append path check options if it is used
            if (this.UsePathCheckIsSelected)
            {
                if (dataReductionSettings.IsPathBackgroundApplied)
                {
                    var backgroundODConstant = new StringBuilder();
                    backgroundODConstant.Append(Resources.BackgroundODLegendLabel);

                    string[] wavelengths = { Resources.Lm1EndPoint, Resources.Lm2EndPoint, Resources.Lm3EndPoint, Resources.Lm4EndPoint, Resources.Lm5EndPoint, Resources.Lm6EndPoint };
                    double[] backgroundConstants = { dataReductionSettings.Lm1BackgroundConstant, dataReductionSettings.Lm2BackgroundConstant, dataReductionSettings.Lm3BackgroundConstant, 
                                                    dataReductionSettings.Lm4BackgroundConstant, dataReductionSettings.Lm5BackgroundConstant, dataReductionSettings.Lm6BackgroundConstant};
                    // Constants are listed only for wavelengths in use; more than 6 wavelengths
                    // would overrun both arrays.
                    for (int wavelengthIndex = 0; wavelengthIndex < this.NumberOfWavelengths; wavelengthIndex++)
                    {
                        string backgroundODWithWavelength = string.Format(Resources.BackgroundODValueLegendFormat, wavelengths[wavelengthIndex], backgroundConstants[wavelengthIndex]);
                        backgroundODConstant.Append(backgroundODWithWavelength);
                    }

                    // Trims trailing commas, which assumes the value format ends each entry with a
                    // comma.
                    pathCheckOptionsLegend.Append(backgroundODConstant.ToString().TrimEnd(','));
                    pathCheckOptionsLegend.Append(endOfLine);
                }

                pathCheckOptionsLegend.Append(
                    string.Format(Resources.PathCheckLegendLabel, ReductionViewModelInitializationParameters.GetDisplayStringForAppliedOrNotApplied(dataReductionSettings.IsPathCheckApplied)));
                pathCheckOptionsLegend.Append(endOfLine);
            }

            return pathCheckOptionsLegend.ToString();
        }

        /// <summary>
        /// Gets the display string for applied or not applied.
        /// </summary>
        /// <param name="isApplied">if set to <c>true</c> [is applied].</param>
        /// <returns>
        /// The display string for applied or not applied.
        /// </returns>
        public static string GetDisplayStringForAppliedOrNotApplied(bool isApplied)
        {
            if (!isApplied)
            {
                return Resources.NotAppliedLegendLabel;
            }

            return Resources.AppliedLegendLabel;
        }

        /// <summary>
        /// Gets the reduction option settings legend.
        /// </summary>
        /// <param name="dataReductionSettings">The data reduction settings.</param>
        /// <returns>
        /// The reduction option settings legend.
        /// </returns>
        public string GetReductionOptionSettingsLegend(DataReductionSettings dataReductionSettings)
        {
            var reductionOptionLegend = new StringBuilder();
            // Endpoint reads have no reduction option, so this section is empty for them.
            if (this.ReadType != ReadType.Endpoint)
            {
                // add reduction option legend
                reductionOptionLegend.Append(this.GetReductionOptionLabelLegend(dataReductionSettings));
                reductionOptionLegend.Append(endOfLine);

                // add Vmax points legend if it is applicable
                if (dataReductionSettings.ReductionOption == ReductionOptions.VmaxUnitsPerSec ||
                    dataReductionSettings.ReductionOption == ReductionOptions.VmaxMilliUnitsPerMin ||
                    dataReductionSettings.ReductionOption == ReductionOptions.TimeToVmax)
                {
                    reductionOptionLegend.Append(
                        string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.VmaxPointsLegendLabel,
                            dataReductionSettings.VMaxPoints,
                            this.NumberOfKineticReads));
                    reductionOptionLegend.Append(endOfLine);
                }

                // add Onset legend if this reduction option is used
                if (dataReductionSettings.ReductionOption == ReductionOptions.OnsetTime)
                {
                    string measurementLabelText = this.GetReducedMeasurementLabel(dataReductionSettings.PresentationLogic);

                    reductionOptionLegend.Append(
                        string.Format(CultureInfo.CurrentCulture, Resources.OnsetLegendLabel, measurementLabelText, dataReductionSettings.OnsetValue));
                    reductionOptionLegend.Append(endOfLine);
                }

                // Start Wavelength and End Wavelength/Lag Time, End Time
                string reductionTimeLimitLabel;
                this.GetLagEndTimeLimitForReductionLegendLabel(dataReductionSettings, out reductionTimeLimitLabel);

                // Min and max limit
                string reductionLimitLabel;
                this.GetMinMaxLimitForReductionLegendLabel(dataReductionSettings, out reductionLimitLabel);

                // The time limit is written before the min/max limit, whatever order the two are
                // computed in.
                if (!string.IsNullOrEmpty(reductionTimeLimitLabel))
                {
                    reductionOptionLegend.Append(reductionTimeLimitLabel);
                    reductionOptionLegend.Append(endOfLine);
                }

                if (!string.IsNullOrEmpty(reductionLimitLabel))
                {
                    reductionOptionLegend.Append(reductionLimitLabel);
                    reductionOptionLegend.Append(endOfLine);
                }
            }

            return reductionOptionLegend.ToString();
        }

        /// <summary>
        /// Gets the reduction option label legend.
        /// </summary>
        /// <param name="reductionSettings">The reduction settings.</param>
        /// <returns>The reduction option label legend.</returns>
        public string GetReductionOptionLabelLegend(DataReductionSettings reductionSettings)
        {
            switch (this.ReadType)
            {
                case ReadType.Kinetic:
                    if (reductionSettings.ReductionOption == ReductionOptions.Custom)
                    {
                        return string.Format(CultureInfo.CurrentCulture, Resources.KineticReductionLegendLabel, reductionSettings.CustomReductionFormula);
                    }
                    else
                    {
                        return string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.KineticReductionLegendLabel,
                            ReductionOptionComboItem.GetDisplayStringForReductionOption(reductionSettings.ReductionOption));
                    }

                case ReadType.Spectrum:
                    if (reductionSettings.ReductionOption == ReductionOptions.Custom)
                    {
                        return string.Format(CultureInfo.CurrentCulture, Resources.SpectrumReductionLegendLabel, reductionSettings.CustomReductionFormula);
                    }
                    else
                    {
                        return string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.SpectrumReductionLegendLabel,
                            ReductionOptionComboItem.GetDisplayStringForReductionOption(reductionSettings.ReductionOption));
                    }

                case ReadType.WellScan:
                    if (reductionSettings.ReductionOption == ReductionOptions.Custom)
                    {
                        return string.Format(CultureInfo.CurrentCulture, Resources.WellScanReductionLegendLabel, reductionSettings.CustomReductionFormula);
                    }
                    else
                    {
                        return string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.WellScanReductionLegendLabel,
                            ReductionOptionComboItem.GetDisplayStringForReductionOption(reductionSettings.ReductionOption));
                    }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the reduced measurement label.
        /// </summary>
        /// <param name="dataPresentationLogics">The data presentation logics.</param>
        /// <returns>The measurement unit for the given presentation logic.</returns>
        internal string GetReducedMeasurementLabel(DataPresentationLogics dataPresentationLogics)
        {
            // A null or empty unit yields an empty label rather than a lone colon.
            string measurementUnit = this.GetReducedMeasurementUnit(dataPresentationLogics);
            if (!string.IsNullOrEmpty(measurementUnit))
            {
                return measurementUnit + ":";
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the reduced measurement unit.
        /// </summary>
        /// <param name="dataPresentationLogics">The data presentation logics.</param>
        /// <returns>
        /// The reduced measurement unit.
        /// </returns>
        private string GetReducedMeasurementUnit(DataPresentationLogics dataPresentationLogics)
        {
            switch (dataPresentationLogics)
            {
                case DataPresentationLogics.Anisotropy:
                    return Resources.AnisotropyUnit;
                case DataPresentationLogics.Polarization:
                    return Resources.MilliPUnit;
                case DataPresentationLogics.Transmittance:
                    return Resources.TransmittanceUnit;
                default:
                    return this.MeasurementUnit;
            }
        }

        /// <summary>
        /// Gets the lag end time limit for reduction legend label.
        /// </summary>
        /// <param name="dataReductionSettings">The data reduction settings.</param>
        /// <param name="limits1">The limits1.</param>
        private void GetLagEndTimeLimitForReductionLegendLabel(DataReductionSettings dataReductionSettings, out string limits1)
        {
            limits1 = string.Empty;
            switch (this.ReadType)
            {
                case ReadType.Kinetic:
                    limits1 = string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.KineticReductionTimeLimitsLegendLabel,
                        dataReductionSettings.LagTimeOrStartWavelength,
                        dataReductionSettings.EndTimeOrEndWavelength,
                        ReductionViewModelInitializationParameters.space);
                    break;
                case ReadType.Spectrum:
                    limits1 = string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.SpectrumReductionWavelengthLimitsLegendLabel,
                        dataReductionSettings.LagTimeOrStartWavelength,
                        dataReductionSettings.EndTimeOrEndWavelength,
                        ReductionViewModelInitializationParameters.space);
                    break;
            }
        }

        /// <summary>
        /// Gets the minimum maximum limit for reduction legend label.
        /// </summary>
        /// <param name="dataReductionSettings">The data reduction settings.</param>
        /// <param name="limits2">The limits2.</param>
        private void GetMinMaxLimitForReductionLegendLabel(DataReductionSettings dataReductionSettings, out string limits2)
        {
            limits2 = string.Empty;
            if (this.mReaderDictionary.FindBoolItem("IsAbsorbance"))
            {
                limits2 = this.GetAbsorbanceMinMaxLimits(dataReductionSettings);
            }

            // The checks below override one another, and later ones win; absorbance limits are
            // replaced if another detection flag is also true.
            string minMeasurementValueInScientificNotation = NumericFormatter.FormatNumberToScientificNotation(dataReductionSettings.MinMeasurement);
            string maxMeasurementValueInScientificNotation = NumericFormatter.FormatNumberToScientificNotation(dataReductionSettings.MaxMeasurement);

            if (this.mReaderDictionary.FindBoolItem("IsFluorescence"))
            {
                limits2 = string.Format(CultureInfo.CurrentCulture,
                                        Resources.RFULimitsLegendLabel,
                                        minMeasurementValueInScientificNotation,
                                        maxMeasurementValueInScientificNotation,
                                        ReductionViewModelInitializationParameters.space);
            }

            if (this.mReaderDictionary.FindBoolItem("IsLuminescence"))
            {
                limits2 = string.Format(CultureInfo.CurrentCulture,
                                        Resources.RLULimitsLegendLabel,
                                        minMeasurementValueInScientificNotation,
                                        maxMeasurementValueInScientificNotation,
                                        ReductionViewModelInitializationParameters.space);
            }

            if (this.mReaderDictionary.FindBoolItem("IsTimeResolved"))
            {
                limits2 = string.Format(CultureInfo.CurrentCulture,
                                        Resources.RFULimitsLegendLabel,
                                        minMeasurementValueInScientificNotation,
                                        maxMeasurementValueInScientificNotation,
                                        ReductionViewModelInitializationParameters.space);
            }

            if (this.mReaderDictionary.FindBoolItem("IsFluorescencePolarization"))
            {
                // Fluorescence polarization is checked last, so its limits override any earlier
                // fluorescence text.
                limits2 = this.GetFluorescencePolarizationMinMaxLimits(dataReductionSettings);
            }
        }

        /// <summary>
        /// Gets the absorbance minimum maximum limits.
        /// </summary>
        /// <param name="dataReductionSettings">The data reduction settings.</param>
        /// <returns>The minimum maximum limits.</returns>
        private string GetAbsorbanceMinMaxLimits(DataReductionSettings dataReductionSettings)
        {
            if (dataReductionSettings.PresentationLogic == DataPresentationLogics.Transmittance)
            {
                return string.Format(CultureInfo.CurrentCulture,
                                     Resources.TransmittanceLimitsLegendLabel,
                                     dataReductionSettings.MinMeasurement, dataReductionSettings.MaxMeasurement,
                                     ReductionViewModelInitializationParameters.space);
            }

            return string.Format(CultureInfo.CurrentCulture,
                                 Resources.ODLimitsLegendLabel,
                                 dataReductionSettings.MinMeasurement,
                                 dataReductionSettings.MaxMeasurement,
                                 ReductionViewModelInitializationParameters.space);
        }

        /// <summary>
        /// Gets the fluorescence polarization minimum maximum limits.
        /// </summary>
        /// <param name="dataReductionSettings">The data reduction settings.</param>
        /// <returns>The minimum maximum limits.</returns>
        private string GetFluorescencePolarizationMinMaxLimits(DataReductionSettings dataReductionSettings)
        {
            if (dataReductionSettings.PresentationLogic == DataPresentationLogics.Anisotropy)
            {
                return string.Format(CultureInfo.CurrentCulture,
                                     Resources.FPAnisotropyLimitsLegendLabel,
                                     dataReductionSettings.MinMeasurement, dataReductionSettings.MaxMeasurement,
                                    ReductionViewModelInitializationParameters.space);
            }

            return string.Format(CultureInfo.CurrentCulture, Resources.FPLimitsLegendLabel,
                                 dataReductionSettings.MinMeasurement,
                                 dataReductionSettings.MaxMeasurement,
                                ReductionViewModelInitializationParameters.space);
        }
        #endregion CUSTOM REPORT LEGENDS
        #endregion PUBLIC METHODS
    }
}
