/*
 * Holds the parameters of one segmentation step of an analysis and runs or trains segmentation
 * through a trainer from SegmentationTrainerFactory. The cell-splitting flag fixed at construction
 * decides the transform id, how drawing masks are prepared, the setting type given to the settings
 * manager and which summary column is reported. The step shares state with its parent analysis:
 * the find wavelength, the stored setting source and its timestamp are read from and written to
 * parameters the parent owns. Training registers a new setting with SegmentationSettingsManager.
 * Validation then checks the selected setting's model and wavelength against the available
 * channels, and each of its return paths sets IsSegmentationInError.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Pellalin.Transforms;
using BelleRo.Utilities;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Parameters;
using GALRARIX.ImagingDeviceInterface;
using BelleRo.Measurement;

namespace Pellalin.Analysis.Logic
{
    /// <summary>
    /// The constructor is private, so instances come only from CreatePerObjectStep or
    /// CreateNonSplittingStep.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SegmentationStep : ParameterSuite, IMiniMaxAnalysisStep
    {
        #region Identifiers

        /// <summary>
        /// Passed to the base constructor as the suite id when splitCells is false; the splitting
        /// id below is used when it is true.
        /// </summary>
        private const string _NonSplittingSegmentationStepId = "NonSplittingSegmentationStepId";

        private const string _SplittingSegmentationStepId = "SplittingSegmentationStepId";

        private const string _IsCellSplittingEnabledId = "IsCellSplittingEnabledId";

        private const string _IsSegmentationInErrorId = "IsSegmentationInErrorId";

        // Instance data
        //
        private const string _NameId = "NameId";

        private const string _IsPresentId = "IsPresentId";

        /// <summary>
        /// The string "DistanceId", not the constant's name, is the id given to
        /// ValueParameter.Create for ObjectGrowDistance.
        /// </summary>
        private const string _GrowDistanceParameterId = "DistanceId";

        private const string _MinWidthId = "MinWidthId";

        private const string _MaxWidthId = "MaxWidthId";

        private const string _IntensityId = "IntensityId";
        #endregion Identifiers

        #region Fields

        /// <summary>
        /// Initial value of ThresholdMinWidth. The int converts implicitly to the parameter's
        /// double type, as does the maximum width below.
        /// </summary>
        private const int _DefaultMinWidth = 5;

        private const int _DefaultMaxWidth = 30;

        private const int _DefaultLocalThreshold = 100;

        private const int _DefaultGrowDistance = 0;

        /// <summary>
        /// Only ObjectGrowDistance is created with these facets; the other parameters use the
        /// shorter Create overloads.
        /// </summary>
        private const Facets _GrowDistanceFacets = Facets.UiModifiable;

        /// <summary>
        /// Backing field for SegmentationMethod. The constructor sets MachineLearning and then lets
        /// _ConfigureSegmentationMethod replace it.
        /// </summary>
        private MiniMaxSegmentationMethod _segmentationMethod;

        private bool _isSegmentationMethodVisible;

        private readonly IMiniMaxAnalysis _parentAnalysis;

        /// <summary>
        /// Holds the value last assigned through SegmentationTrainingParameters, which the setter
        /// passes on to RefreshSettings.
        /// </summary>
        private SegmentationTrainingParameters _storedSegmentationParameters;

        /// <summary>
        /// CellCount for splitting steps and Basic otherwise. It is used both to build the settings
        /// manager and in NewTrainingSetting.
        /// </summary>
        private readonly SegmentationSettingType _settingType;

        public ValueParameter<double> ThresholdMinWidth { get; set; }

        public ValueParameter<double> ThresholdMaxWidth { get; set; }

        public ValueParameter<int> ThresholdIntensity { get; set; }

        /// <summary>
        /// The setter raises the change event only when the value really changes, so assigning the
        /// current method is silent.
        /// </summary>
        public MiniMaxSegmentationMethod SegmentationMethod
        {
            get
            {
                return _segmentationMethod;
            }

            set
            {
                if (value != _segmentationMethod)
                {
                    _segmentationMethod = value;
                    RaisePropertyChangedEvent("SegmentationMethod");
                }
            }
        }

        /// <summary>
        /// _ConfigureSegmentationMethod sets this to true only when splitting is enabled and the
        /// find wavelength is not 0.0.
        /// </summary>
        public bool IsSegmentationMethodVisible
        {
            get
            {
                return _isSegmentationMethodVisible;
            }

            set
            {
                if (value != _isSegmentationMethodVisible)
                {
                    _isSegmentationMethodVisible = value;
                    RaisePropertyChangedEvent("IsSegmentationMethodVisible");
                }
            }
        }

        /// <summary>
        /// Created once in the constructor from _settingType and the find wavelength at that time;
        /// UpdateSegmentationWavelength keeps it current afterwards.
        /// </summary>
        public SegmentationSettingsManager SegmentationSettingsManager { get; private set; }

        #endregion Fields

        #region Properties

        // Name of the segmentation step
        public ValueParameter<string> Name { get; private set; }

        /// <summary>
        /// Limited by FixedLimitInt to 0..int.MaxValue. TrainTransform reads it as the grow
        /// distance it passes to the trainer.
        /// </summary>
        public ValueParameter<int> ObjectGrowDistance { get; private set; }

        /// <summary>
        /// Written only by the two validation helpers, so it reflects the outcome of the last
        /// GetValidationState call.
        /// </summary>
        public ValueParameter<bool> IsSegmentationInError { get; private set; }

        // Indicate whether the source is from the stored parameters or other ways
        private string _StoredSettingSource
        {
            // The step keeps no copy of the source; reads and writes go straight to the parent
            // analysis parameter.
            get
            {
                return _parentAnalysis.SegmentationSettingSource.GetValue();
            }

            set
            {
                _parentAnalysis.SegmentationSettingSource.SetValue(value);
            }
        }

        internal DateTime StoredSettingDateTime
        {
            get
            {
                DateTime timestamp;
                // Parsing with the invariant culture matches the invariant format the setter
                // writes, so the value round-trips.
                bool IsParseSuccess = DateTime.TryParse(_parentAnalysis.SegmentationSettingDateTime.GetValue(), CultureInfo.InvariantCulture, DateTimeStyles.None, out timestamp);
                if (!IsParseSuccess)
                {
                    // An empty or unparseable stored value yields the current time instead of
                    // throwing.
                    return DateTime.Now;
                }
                else
                {
                    return timestamp;
                }
            }

            private set
            {
                // The invariant general format has no fractional seconds, so the getter reads back
                // the time truncated to whole seconds.
                _parentAnalysis.SegmentationSettingDateTime.SetValue(value.ToString(CultureInfo.InvariantCulture));
            }
        }

        public ValueParameter<bool> IsPresent { get; private set; }

        internal SegmentationTrainingParameters SegmentationTrainingParameters
        {
            get
            {
                // This getter has a side effect: unless the selection is the stored setting, it
                // writes the selected name to the parent's source. IsTrainingRequired and
                // GetValidationState read this property, so validating also updates the source.
                string currentSelectedItem = this.SegmentationSettingsManager.SelectedSettingInfo.SettingName;
                if (currentSelectedItem == UserStrings.SegmentationSettingNew)
                {
                    // Maps the "new" display name to the same id that TrainTransform writes as the
                    // source after training.
                    currentSelectedItem = "NewSettingId";
                }

                if (currentSelectedItem != UserStrings.SegmentationSettingStored)
                {
                    _StoredSettingSource = currentSelectedItem;
                }

                return this.SegmentationSettingsManager.ActiveTrainingParameters;
            }

            set
            {
                _storedSegmentationParameters = value;
                // Rebuilds the manager's settings from the assigned parameters, the parent's
                // current find wavelength, and the stored source and timestamp.
                SegmentationSettingsManager.RefreshSettings(_parentAnalysis.SelectedWavelengthForFind.GetValue(), _storedSegmentationParameters, _StoredSettingSource, StoredSettingDateTime);
            }
        }

        // indicate whether the segmentation is cell splitting or not
        public ValueParameter<bool> IsCellSplittingEnabled { get; private set; }

        #endregion Properties

        #region Construction

        /// <summary>
        /// Order matters here: _parentAnalysis must be set before the settings manager is built
        /// from its find wavelength. IsCellSplittingEnabled must exist before
        /// _ConfigureSegmentationMethod reads it at the end.
        /// </summary>
        private SegmentationStep(bool splitCells, IMiniMaxAnalysis parentAnalysis) :
            base(splitCells ? _SplittingSegmentationStepId : _NonSplittingSegmentationStepId)
        {
            if (parentAnalysis == null)
            {
                throw new ArgumentNullException("parentAnalysis");
            }

            IsPresent = ValueParameter<bool>.Create(this, _IsPresentId, string.Empty, string.Empty, true);

            IsCellSplittingEnabled = ValueParameter<bool>.Create(this, _IsCellSplittingEnabledId, string.Empty, string.Empty, splitCells);

            Name = ValueParameter<string>.Create(this, _NameId, splitCells ? UserStrings.PerObjectSegmentationStepName : UserStrings.NonSplittingSegmentationStepName, splitCells ? UserStrings.PerObjectSegmentationStepDescription : UserStrings.NonSplittingSegmentationStepDescription, string.Empty);

            _parentAnalysis = parentAnalysis;
            _settingType = splitCells ? SegmentationSettingType.CellCount : SegmentationSettingType.Basic;

            SegmentationSettingsManager = new SegmentationSettingsManager(_settingType, _parentAnalysis.SelectedWavelengthForFind.GetValue());

            ObjectGrowDistance = ValueParameter<int>.Create(this, _GrowDistanceParameterId, UserStrings.GrowObjectsDistanceDisplayName, UserStrings.GrowObjectsDistanceDescription, _GrowDistanceFacets, _DefaultGrowDistance, new FixedLimitInt(0, int.MaxValue), null);

            ThresholdMinWidth = ValueParameter<double>.Create(this, _MinWidthId, UserStrings.LocalThresholdMinWidthDisplayName, UserStrings.LocalThresholdMinWidthDescription, _DefaultMinWidth);

            ThresholdMaxWidth = ValueParameter<double>.Create(this, _MaxWidthId, UserStrings.LocalThresholdMaxWidthDisplayName, UserStrings.LocalThresholdMaxWidthDescription, _DefaultMaxWidth);

            ThresholdIntensity = ValueParameter<int>.Create(this, _IntensityId, UserStrings.LocalThresholdIntensityDisplayName,
                UserStrings.LocalThresholdIntensityDescription, _DefaultLocalThreshold);

            IsSegmentationInError = ValueParameter<bool>.Create(this, _IsSegmentationInErrorId, string.Empty, string.Empty, false);

            // Starts from MachineLearning. The configure call with true then switches a splitting
            // step to LocalThreshold when its find wavelength is not 0.0.
            SegmentationMethod = MiniMaxSegmentationMethod.MachineLearning;
            _ConfigureSegmentationMethod(true);
        }

        /// <summary>
        /// Factory that creates the segmentation step that supports Per Object wavelength setting.
        /// </summary>
        /// <param name="parentAnalysis">The parent instance of <see cref="MiniMaxAnalysis"/>.</param>
        /// <returns>A new instance of SegmentationStep that can do splitting.</returns>
        public static SegmentationStep CreatePerObjectStep(IMiniMaxAnalysis parentAnalysis)
        {
            return new SegmentationStep(true, parentAnalysis);
        }

        /// <summary>
        /// Factory that creates a segmentation step that does not do splitting.
        /// </summary>
        /// <param name="parentAnalysis">The parent instance of <see cref="MiniMaxAnalysis"/>.</param>
        /// <returns>A new instance of SegmentationStep that cannot do splitting.</returns>
        public static SegmentationStep CreateNonSplittingStep(IMiniMaxAnalysis parentAnalysis)
        {
            return new SegmentationStep(false, parentAnalysis);
        }
        #endregion Construction

        #region Methods

        /// <summary>
        /// For splitting steps, each mask is shrunk natively with scale 2 into a new zeroed 16-bit
        /// buffer of the same size, keeping only the nucleus. Non-splitting steps get the input
        /// masks back unchanged as a list.
        /// </summary>
        private unsafe IEnumerable<Pixels> _PreprocessMask(IEnumerable<Pixels> drawingMasks)
        {
            List<Pixels> originalMask = new List<Pixels>();

            if (IsCellSplittingEnabled.GetValue())
            {
                foreach (Pixels mask in drawingMasks)
                {
                    Pixels16 nucleusMask = new Pixels16(mask.Width, mask.Height);
                    // The native call writes into this buffer, so it is cleared first, leaving no
                    // leftover memory in pixels the shrink does not set.
                    PixelOperations.ZeroPixels(nucleusMask);
                    int scale = 2;
                    MachineLearningLibraryManager.MachineLearningLibrary.ShrinkCell(mask.PixelData.ToPointer(), mask.Width, mask.Height, mask.BitDepth,
                      nucleusMask.PixelData.ToPointer(), nucleusMask.Width, nucleusMask.Height, nucleusMask.BitDepth, scale, 1); // Shrink the object to get nucleus only

                    originalMask.Add(nucleusMask);
                    // Keeps the source mask from being collected before the native call has
                    // finished using its raw pixel pointer.
                    GC.KeepAlive(mask);
                }
            }
            else
            {
                // Materializes the sequence so the caller gets a list in both branches.
                originalMask = drawingMasks.ToList();
            }

            return originalMask;
        }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "datasets")]
        public void RefreshClassification(IEnumerable<IDataset> datasets)
        {
            // The parent may have no classification step; in that case nothing is refreshed.
            ClassificationStep classification = _parentAnalysis.GetStep<ClassificationStep>();
            if (classification != null)
            {
                classification.RefreshClassification(datasets);
                // Marks the existing selections invalid after the refresh, since they were made
                // against the previous classification.
                classification.AreClassificationSelectionsValid = false;
            }
        }

        private string _GetTransformId()
        {
            // Splitting steps use the cell-count transform; non-splitting steps use the confluency
            // transform.
            string transformId = IsCellSplittingEnabled.GetValue() ? "MachineLearning.TLCountCells" : "MachineLearning.TLConfluency";
            return transformId;
        }

        /// <summary>
        /// Item1 is the pixel area calibration and Item2 the total pixel count, matching the
        /// areaCalibration and totalPixels arguments of GetTrainingMeasurementText.
        /// </summary>
        private Tuple<double, int> _GetMeasurementResult(SegmentationTrainingResultInfo resultData)
        {
            int count = resultData.TotalPixelCount;

            double areaCalibration = resultData.PixelAreaCalibration;

            return new Tuple<double, int>(areaCalibration, count);
        }

        // run the segmentation with the configured settings, without training
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "datasets")]
        public Tuple<double, int> RunSegmentation(IEnumerable<IDataset> datasets, SegmentationConfigurationBase configuredSettings)
        {
            if (configuredSettings == null)
            {
                throw new ArgumentNullException("configuredSettings");
            }

            if (datasets == null)
            {
                throw new ArgumentNullException("datasets");
            }

            string transformId = _GetTransformId();

            // Unlike TrainTransform, the trainer is built from the configured settings, and they
            // are passed again to RunSegmentation.
            ISegmentationTrainer segmentationTrainer = SegmentationTrainerFactory.Create(configuredSettings);
            SegmentationTrainingResultInfo resultData = segmentationTrainer.RunSegmentation(datasets, _parentAnalysis.SelectedWavelengthForFind.GetValue(), transformId, configuredSettings);

            return _GetMeasurementResult(resultData);
        }

        // only train the transformation 
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "datasets")]
        public Tuple<double, int> TrainTransform(IEnumerable<IDataset> datasets, IEnumerable<Pixels> drawingMasks)
        {
            if (drawingMasks == null)
            {
                throw new ArgumentNullException("drawingMasks");
            }

            if (datasets == null)
            {
                throw new ArgumentNullException("datasets");
            }

            // Training is refused for LocalThreshold; only the machine-learning method produces a
            // trainable model.
            if (SegmentationMethod == MiniMaxSegmentationMethod.LocalThreshold)
            {
                throw new InvalidOperationException("try to 'train' an local threshold, training is only for machine learning");
            }

            string transformId = _GetTransformId();

            // Splitting steps train on the shrunken nucleus masks rather than the drawn ones.
            IEnumerable<Pixels> mask = _PreprocessMask(drawingMasks);

            ISegmentationTrainer segmentationTrainer = SegmentationTrainerFactory.Create();
            SegmentationTrainingResultInfo resultData = segmentationTrainer.Train(datasets, ObjectGrowDistance.GetValue(), _parentAnalysis.SelectedWavelengthForFind.GetValue(), mask, transformId);
            SegmentationTrainingParameters param = resultData.SegmentationTrainingParameters;
            // When no parameters come back, no setting is registered, but the measurement result
            // is still returned.
            if (param != null)
            {
                // The timestamp and source are written before the model check below, so they are
                // already updated when an empty model throws.
                StoredSettingDateTime = DateTime.Now;
                _StoredSettingSource = "NewSettingId";
                if (string.IsNullOrEmpty(param.SegmentationModel))
                {
                    throw new PellalinAnalysisAppLogicFailureException("TrainedModel should not be empty or null");
                }

                // Registers the trained parameters as a new setting for the current find
                // wavelength.
                SegmentationSettingsManager.NewTrainingSetting(_settingType, _parentAnalysis.SelectedWavelengthForFind.GetValue(), param);
            }
            return _GetMeasurementResult(resultData);
        }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
        public string GetTrainingMeasurementText(IDataset dataset, double areaCalibration, int totalPixels)
        {
            string resultsText = string.Empty;
            // A null summary table produces an empty string.
            DataTable results = SummaryResultsUtilities.CreateSummaryTable(dataset, _parentAnalysis, totalPixels, areaCalibration);
            if (results == null)
            {
                return resultsText;
            }

            if (IsCellSplittingEnabled.GetValue())
            {
                // Get the index of the column first 
                int countColumnIndex = _FindColumnContainingName(results, "Count");
                // Verify row 0 exists and has columns
                if (results.Rows.Count > 0 && results.Columns.Count > 0 && countColumnIndex >= 0)
                {
                    // The raw cell from the first row is formatted with the current culture.
                    var count = results.Rows[0][countColumnIndex];
                    resultsText = string.Format(CultureInfo.CurrentCulture, UserStrings.PerObjectSegmentationMeasurementText, count);
                }
            }
            else
            {
                // Get the index of the column first 
                int coveredAreaIndex = _FindColumnContainingName(results, "Covered Area [%]");

                // Verify row 0 exists and has columns
                if (results.Rows.Count > 0 && results.Columns.Count > 1 && coveredAreaIndex >= 0)
                {
                    bool isNull = results.Rows[0][coveredAreaIndex] == DBNull.Value;
                    double percentageArea = isNull ? 0.0 : Convert.ToDouble(results.Rows[0][coveredAreaIndex], CultureInfo.InvariantCulture);
                    // Example: 1000 pixels at a calibration of 0.25 per pixel with 40 % covered
                    // gives 1000 × 0.25 × 40 / 100 = 100. A DBNull cell counts as 0 %.
                    double area = (((totalPixels * areaCalibration) * percentageArea) / 100.0);
                    resultsText = string.Format(CultureInfo.CurrentCulture, UserStrings.NonsplittingSegmentationMeasurementText, area, percentageArea);
                }
            }
            return resultsText;
        }

        /// <summary>
        /// Returns the index of the first column whose name contains the text (ordinal,
        /// case-sensitive substring), or -1 if none does. "Count" also matches any longer column
        /// name that contains it.
        /// </summary>
        private static int _FindColumnContainingName(DataTable results, string baseMeasurementName)
        {
            int columnIndex = -1;

            for (int i = 0; i < results.Columns.Count; i++)
            {
                string columnName = results.Columns[i].ColumnName;
                // Wait until we find the first matching column
                if (columnName != null && columnName.IndexOf(baseMeasurementName, StringComparison.Ordinal) >= 0)
                {
                    columnIndex = i;
                    break;
                }
            }
            return columnIndex;
        }

        /// <summary>
        /// The method selector is shown only for splitting steps whose find wavelength is not 0.0,
        /// the value _NormalizedWavelength gives transmitted light. In every other case it is
        /// hidden and the method is forced to MachineLearning.
        /// </summary>
        private void _ConfigureSegmentationMethod(bool allowChangeSegmentationMethod)
        {
            var selectedWavelengthForFind = _parentAnalysis.SelectedWavelengthForFind.GetValue();

            bool selectMachineLearningMethods = ((IsCellSplittingEnabled.GetValue())
                && (!WavelengthUtilities.DoesWavelengthMatch(selectedWavelengthForFind, 0.0)));
            if (selectMachineLearningMethods)
            {
                IsSegmentationMethodVisible = true;
                if (allowChangeSegmentationMethod)
                {
                    // With false, the current choice is kept, so a wavelength update does not
                    // override the user's selection.
                    SegmentationMethod = MiniMaxSegmentationMethod.LocalThreshold;
                }
            }
            else
            {
                IsSegmentationMethodVisible = false;
                SegmentationMethod = MiniMaxSegmentationMethod.MachineLearning;
            }
        }

        /// <summary>
        /// The manager is updated before the method is reconfigured, and both use the new
        /// wavelength from the parent.
        /// </summary>
        internal void UpdateSegmentationWavelength(double wavelength, bool allowChangeSegmentationMethod)
        {
            SegmentationSettingsManager.UpdateSegmentationWavelength(wavelength);
            _ConfigureSegmentationMethod(allowChangeSegmentationMethod);
        }

        private double _NormalizedWavelength(ChannelInfo channelInfo)
        {
            // Transmitted light maps to 0.0; other channels use the floored emission wavelength,
            // so 525.7 becomes 525. GetValidationState compares this value with Equals, so a find
            // wavelength with a fraction never matches.
            return channelInfo.IsTransmittedLight ? 0.0 : Math.Floor(channelInfo.EmissionWavelength);
        }
        #endregion Methods

        #region Validation

        /// <summary>
        /// Determines whether a new machine learning setting still has to be trained.
        /// </summary>
        public bool IsTrainingRequired()
        {
            // True only for MachineLearning with the "new" setting selected and no model yet.
            // Reading SegmentationTrainingParameters also updates the stored source.
            return SegmentationMethod == MiniMaxSegmentationMethod.MachineLearning && String.IsNullOrEmpty(SegmentationTrainingParameters.SegmentationModel)
                   && this.SegmentationSettingsManager.SelectedSettingInfo.SettingName == UserStrings.SegmentationSettingNew;
        }

        // Helper for GetValidationState when the input is valid
        //
        private IValidationResponse _CreateAndReturnValidState()
        {
            // Clears the error flag so the step no longer shows as in error after a valid check.
            IsSegmentationInError.SetValue(false);
            return ValidationResponse.ValidResponse;
        }

        // Helper for GetValidationState for error returns
        //
        private IValidationResponse _CreateAndReturnErrorState(string tooltip)
        {
            // The first argument of the response is empty; only the tooltip carries the reason.
            IsSegmentationInError.SetValue(true);

            return ValidationResponse.CreateInvalidResponse(string.Empty, tooltip);
        }

        /// <summary>
        /// Checks run in a fixed order, and the first failure wins: missing inputs, find wavelength
        /// not among the channels, then LocalThreshold on transmitted light, untrained new setting,
        /// no model, and finally an illumination mode that does not match the model's wavelength.
        /// </summary>
        public IValidationResponse GetValidationState(double selectedWavelengthForFind, IAnalysisInputParameters currentAvailableWavelengths)
        {
            if (currentAvailableWavelengths == null)
            {
                return _CreateAndReturnErrorState(UserStrings.ToolTip_ErrorIcon_NoChannelSelected);
            }

            bool foundMatchForFindWavelength = currentAvailableWavelengths.Channels.Any(
                                               (c => _NormalizedWavelength(c).Equals(selectedWavelengthForFind)));
            if (!foundMatchForFindWavelength)
            {
                return _CreateAndReturnErrorState(UserStrings.ToolTip_ErrorIcon_FindChannelWavelengthNotSelected);
            }

            if (SegmentationMethod == MiniMaxSegmentationMethod.LocalThreshold)
            {
                // Local threshold is rejected on a transmitted-light find wavelength and accepted
                // on any other that passed the channel check.
                bool isTLWavelength = WavelengthUtilities.IsTLWavelength(selectedWavelengthForFind);
                if (isTLWavelength)
                {
                    return _CreateAndReturnErrorState(UserStrings.ToolTip_ErrorIcon_LocalThresholdOnTLNotValid);
                }
                return _CreateAndReturnValidState();
            }

            // Training was done when the setting got applied so it should be done already
            if (IsTrainingRequired())
            {
                return _CreateAndReturnErrorState(UserStrings.ToolTip_ErrorIcon_NewFindObjectsSettingsNotApplied);
            }

            // User chose not 'Stored', but didn't chose a new training set so no model came out.
            if (String.IsNullOrEmpty(SegmentationTrainingParameters.SegmentationModel))
            {
                return _CreateAndReturnValidState();
            }

            // the current wavelength of the ImageBuffer should be compatible with
            // the segmentation wavelength
            bool foundMatchForFindWavelengthInTheList = WavelengthUtilities.DoesIlluminationModeMatch(selectedWavelengthForFind, SegmentationTrainingParameters.SegmentationWavelength);
            // The model's training wavelength must share an illumination mode with the current
            // find wavelength, or the setting is flagged as not matching the channel.
            if (!foundMatchForFindWavelengthInTheList)
            {
                return _CreateAndReturnErrorState(UserStrings.ToolTip_ErrorIcon_FindObjectsSettingsNotForCurrentFindChannelWavelength);
            }
            else
            {
                return _CreateAndReturnValidState();
            }
        }
        #endregion Validation
    }
}
