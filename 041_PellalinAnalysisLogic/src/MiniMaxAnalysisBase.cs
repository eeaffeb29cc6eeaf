/*
 * Holds one analysis as a suite of persistable parameters: the analysis type, the wavelength used
 * to find objects, the selectable summary measurements, well ROIs and segmentation-setting
 * metadata, plus an ordered list of steps that is searched by type. When inputs change, it
 * rebuilds the offered summary measurements for each channel wavelength and classification label,
 * keeping earlier selections, and turns the selected ones into ISummaryMeasurement objects. Saving
 * starts from default transform parameters taken from the transform catalog. It copies the
 * wavelength, ROIs, measurement attributes and segmentation and classification settings into them,
 * embeds its own serialized XML as a string, and serializes the whole. Loading parses that
 * embedded XML back into this suite, then reads the transform's input parameters and image names
 * and pushes their values into the segmentation and classification steps.
 */
namespace Pellalin.Analysis.Logic
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using Pellalin.Transforms;
    using GALRARIX.ImagingDeviceInterface;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities;
    using BelleRo.Utilities.Parameters;

    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public abstract class MiniMaxAnalysisBase : ParameterSuite, IMiniMaxAnalysis, IAnalysisRoiSettings
    {
        /// <summary>
        /// Public constants that this class does not read; they are exposed for callers.
        /// </summary>
        public const int SegmentationMeasurementSetId = 1;

        public const int ClassificationMeasurementSetId = 2;

        /// <summary>
        /// Parameter ids used when the constructor creates the matching parameters; persisted XML
        /// refers to parameters by these ids.
        /// </summary>
        private const string _StoredSettingSourceId = "StoredSettingSourceId";

        private const string _StoredSettingDateTimeId = "StoredSettingDateTimeId";

        private const string _AvailableSummaryMeasurementsId = "AvailableSummaryMeasurementsId";

        private const string _WellRoisId = "WellRoisId";

        private const string _SelectedWavelengthForFindId = "SelectedWavelengthForFind";

        private const string _SharedDisplaySettingsId = "SharedDisplaySettingsId";

        /// <summary>
        /// Workaround to prevent using default segmentation method when the segmentation.
        /// was already configured by the user.
        /// The following scenario was causing default segmentation method to be used:
        /// 1) select an analysis type
        /// 2) configure segmentation
        /// 3) change the segmentation wavelength (which switches to default segmentation method)
        /// </summary>
        private bool _allowUseDefaultSegmentationMethod;

        /// <summary>
        /// Every parameter is created here, so derived classes can rely on them being non-null.
        /// Steps starts empty and must be filled by the derived class before step-dependent members
        /// such as GetSegmentationConfiguration or LoadConfiguration(transformId, ...) are called.
        /// </summary>
        protected MiniMaxAnalysisBase(string id, string selectedWavelengthLabel)
            : base(id)
        {
            this.Steps = new List<IMiniMaxAnalysisStep>();

            this.AvailableSummaryMeasurements = SelectableCollectionParameter<SummaryMeasurementInfo>.Create(
                    this, _AvailableSummaryMeasurementsId, string.Empty, string.Empty);

            // New analyses default to PerObject, which DoesTypeSupportRois accepts, and the choice
            // is marked persistent so it survives a save and load.
            this.AnalysisType = FixedEnumParameter<AnalysisType>.Create(
                    this, "AnalysisTypeId", string.Empty, string.Empty, (int)Logic.AnalysisType.PerObject);
            this.AnalysisType.SetIsPersistent(true);

            this.WellRois = CollectionParameter<SiteRoi>.Create(this, _WellRoisId, string.Empty, string.Empty);

            // Unlike the other parameters, this one gets null instead of this as its first
            // argument and sets its facets directly. It also receives
            // _HandleWavelengthForFindingChanged as its last argument, so a wavelength change can
            // reach the segmentation step.
            this.SelectedWavelengthForFind = ValueParameter<double>.Create(
                         null,
                         _SelectedWavelengthForFindId,
                         selectedWavelengthLabel,
                         string.Empty,
                         Facets.Modifiable | Facets.Available | Facets.Persistent,
                         0,
                         null,
                         this._HandleWavelengthForFindingChanged);

            this.SegmentationSettingSource = ValueParameter<string>.Create(
                      this,
                      _StoredSettingSourceId,
                      string.Empty,
                      string.Empty,
                      string.Empty);
            this.SegmentationSettingSource.SetIsPersistent(true);

            // The default is the construction time as an invariant-culture string, so a new
            // analysis carries a timestamp even before any setting is stored.
            this.SegmentationSettingDateTime = ValueParameter<string>.Create(
                      this,
                      _StoredSettingDateTimeId,
                      string.Empty,
                      string.Empty,
                      DateTime.Now.ToString(CultureInfo.InvariantCulture));
            this.SegmentationSettingDateTime.SetIsPersistent(true);

            this.SharedDisplaySettings = ValueParameter<string>.Create(
                     this,
                     _SharedDisplaySettingsId,
                     string.Empty,
                     string.Empty,
                     string.Empty);
            this.SharedDisplaySettings.SetIsPersistent(true);

            // Starts true so interactive wavelength changes may fall back to the default
            // segmentation method; LoadConfiguration(transformId, ...) clears it only while it
            // restores saved values.
            this._allowUseDefaultSegmentationMethod = true;
        }

        public abstract bool IsClassificationEnabled { get; }

        public abstract string GetConfigurationString();

        /// <summary>
        /// Forwards the new wavelength and the current flag to the segmentation step. Without a
        /// segmentation step the change is ignored rather than raising an error.
        /// </summary>
        private void _HandleWavelengthForFindingChanged(ValueParameter<double> valueParameter)
        {
            var segmentationStep = this.GetStep<SegmentationStep>();

            if (segmentationStep == null)
            {
                return;
            }

            segmentationStep.UpdateSegmentationWavelength(
                this.SelectedWavelengthForFind.GetValue(), this._allowUseDefaultSegmentationMethod);
        }

        /// <summary>
        /// Returns the first step assignable to T in list order, or default(T) (null for reference
        /// types) when none matches.
        /// </summary>
        public T GetStep<T>()
        {
            return this.Steps.OfType<T>().FirstOrDefault();
        }

        public FixedEnumParameter<AnalysisType> AnalysisType { get; private set; }

        public ValueParameter<string> Name { get; protected set; }

        public IList<IMiniMaxAnalysisStep> Steps { get; private set; }

        /// <summary>
        /// Derived analyses can override this to hide wavelength selection; the base always offers
        /// it.
        /// </summary>
        public virtual bool HasWavelengthSelection
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Base analyses add no prefix; GetSummaryMeasurementPrefix returns this value for most
        /// measurement names.
        /// </summary>
        protected virtual string SummaryMeasurementPrefix
        {
            get { return null; }
        }

        protected virtual string DefaultSummaryMeasurement
        {
            get { return "Count"; }
        }

        /// <summary>
        /// Null or empty names get no prefix, and neither do the two percentage and total
        /// measurements listed below. For example, with a derived prefix of "Cell", "Area [um2]"
        /// becomes "Cell Area [um2]", but "Covered Area [%]" stays unprefixed.
        /// </summary>
        internal string GetSummaryMeasurementPrefix(string baseName)
        {
            if (string.IsNullOrEmpty(baseName))
            {
                return null;
            }

            switch (baseName)
            {
                case "Covered Area [%]":
                case "Total Intensity [millions]":
                    return null;
            }

            return this.SummaryMeasurementPrefix;
        }

        public ValueParameter<double> SelectedWavelengthForFind { get; private set; }

        public SelectableCollectionParameter<SummaryMeasurementInfo> AvailableSummaryMeasurements { get; private set; }

        public ValueParameter<string> SharedDisplaySettings { get; private set; }

        public ValueParameter<string> SegmentationSettingSource { get; private set; }

        public ValueParameter<string> SegmentationSettingDateTime { get; private set; }

        /// <summary>
        /// Maps a channel to the wavelength key used in measurement names. Transmitted light
        /// becomes 0, and fluorescence emission is truncated to an integer, so an emission of 488.7
        /// gives 488. Wavelength 0 is what the other methods treat as the non-fluorescent channel.
        /// </summary>
        private double _WavelengthOfChannel(ChannelInfo channelInfo)
        {
            var wavelength = channelInfo.IsTransmittedLight ? 0 : (int)channelInfo.EmissionWavelength;
            return wavelength;
        }

        /// <summary>
        /// Rebuilds the offered measurements from scratch and carries earlier user selections over.
        /// The old items are copied to an array before Clear, because afterwards they are no longer
        /// reachable through the collection.
        /// </summary>
        public virtual void UpdateAvailableSummaryMeasurements(IAnalysisInputParameters inputParameters)
        {
            if (inputParameters == null)
            {
                return;
            }

            var oldMeasurements = this.AvailableSummaryMeasurements.ToArray();
            this.AvailableSummaryMeasurements.Clear();

            // The empty label always comes first and produces the unclassified measurements; with
            // classification enabled the two class labels add a classified copy of each
            // measurement.
            var classificationNames = new List<string> { string.Empty };

            if (this.IsClassificationEnabled)
            {
                // IsClassificationEnabled being true requires a ClassificationStep in Steps,
                // because the result of GetStep is used without a null check.
                classificationNames.Add(this.GetStep<ClassificationStep>().ClassificationLabel1.GetValue());
                classificationNames.Add(this.GetStep<ClassificationStep>().ClassificationLabel2.GetValue());
            }

            // MiniMax uses the image dump workflow and only calculates summary measurements
            // on the segmentation channel... so we only need to add summary measurement attributes
            // for the segmentation channel...
            double selectedWavelength = Math.Floor(this.SelectedWavelengthForFind.GetValue());
            // Example: with the selected wavelength 488 and no classification, this adds Count,
            // Covered Area [%], Area [um2] and Roundness at 488. Because 488 is not 0, it then
            // adds the derived hook's items plus the three intensity measurements.
            this._AddSummaryMeasurementsInfoForChannel(selectedWavelength, classificationNames, true);

            // The segmentation wavelength is dropped here because it was already added with its
            // full set. A transmitted-light channel (0) passes through but adds nothing, since the
            // non-segmentation path only adds fluorescence intensities.
            IEnumerable<double> map =
                from w in inputParameters.Channels.Select(this._WavelengthOfChannel)
                where !w.Equals(selectedWavelength)
                select w;

            foreach (double wavelength in map)
            {
                this._AddSummaryMeasurementsInfoForChannel(wavelength, classificationNames, false);
            }

            // An old item matches a new one only when wavelength, base name and classification are
            // all equal. A matched item gets its old IsSelected value back; an unmatched one keeps
            // the true set by AddSummaryMeasurementInfo, so newly appearing measurements start
            // selected.
            foreach (SummaryMeasurementInfo summaryMeasurementInfo in this.AvailableSummaryMeasurements)
            {
                var currentInfo = summaryMeasurementInfo;
                SummaryMeasurementInfo lastStoredSummaryMeasurement = oldMeasurements.FirstOrDefault(
                    o =>
                    o.Wavelength.GetValue().Equals(currentInfo.Wavelength.GetValue()) &&
                    o.BaseName.GetValue() == currentInfo.BaseName.GetValue() &&
                    o.Classification.GetValue().Equals(currentInfo.Classification.GetValue()));

                if (lastStoredSummaryMeasurement == null)
                {
                    continue;
                }

                summaryMeasurementInfo.IsSelected.SetValue(lastStoredSummaryMeasurement.IsSelected.GetValue());
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength")]
        private void _AddSummaryMeasurementsInfoForChannel(
            double wavelength, IEnumerable<string> classificationNames, bool isSegmentationChannel)
        {
            // For each label the segmentation channel gets the shape and count measurements.
            // Percentage is added only for a non-empty class label, because a share of objects
            // needs a class to compare against.
            foreach (string className in classificationNames)
            {
                // generic local thresholding will segment using the fluorescent channel... 
                // this means we need to provide summary measurement attributes for the fluorescent channel
                if (isSegmentationChannel)
                {
                    this.AddSummaryMeasurementInfo("Count", wavelength, className);

                    if (!string.Equals(className, string.Empty))
                    {
                        this.AddSummaryMeasurementInfo("Percentage", wavelength, className);
                    }

                    this.AddSummaryMeasurementInfo("Covered Area [%]", wavelength, className);
                    this.AddSummaryMeasurementInfo("Area [um2]", wavelength, className);
                    this.AddSummaryMeasurementInfo("Roundness", wavelength, className);
                }

                // Intensity measurements are added only when the wavelength does not match 0, so a
                // transmitted-light segmentation channel gets counts and shapes but no
                // intensities.
                if (WavelengthUtilities.DoesWavelengthMatch(wavelength, 0) == false)
                {
                    this.AddAdditionalSummaryMeasurementInfoForFL(wavelength, isSegmentationChannel, className);

                    this.AddSummaryMeasurementInfo("Average Intensity", wavelength, className);
                    this.AddSummaryMeasurementInfo("Intensity", wavelength, className);
                    this.AddSummaryMeasurementInfo("Total Intensity [millions]", wavelength, className);
                }
            }
        }

        /// <summary>
        /// Hook for derived analyses to add extra fluorescence measurements; it runs before the
        /// three standard intensity entries, so its items come first in the list.
        /// </summary>
        protected virtual void AddAdditionalSummaryMeasurementInfoForFL(
            double wavelength, bool isSegmentationChannel, string classificationName)
        {
            // NOOP...
        }

        /// <summary>
        /// Converts only the selected items, in collection order. A base name that
        /// CreateSummaryMeasurement does not know makes the whole call throw.
        /// </summary>
        public IEnumerable<ISummaryMeasurement> BuildCollectionOfSummaryMeasurements()
        {
            ISummaryMeasurement[] summaryMeasurments =
                (from m in this.AvailableSummaryMeasurements
                 where m.IsSelected.GetValue()
                 select m).Select(this._CreateSummaryMeasurementFromSummaryMeasurementInfo).ToArray();

            return summaryMeasurments;
        }

        /// <summary>
        /// Moves the first item whose base name equals DefaultSummaryMeasurement to the front and
        /// leaves the rest in order. The break is required, because changing the list invalidates
        /// the Where enumerator over it and the next iteration would throw. When classification
        /// adds several Count items, only the first one, the unclassified entry, moves.
        /// </summary>
        public IEnumerable<SummaryMeasurementInfo> GetSortedSummaryMeasurements(
            IEnumerable<SummaryMeasurementInfo> availableSummaryMeasurements)
        {
            var measurements = availableSummaryMeasurements.ToList();

            foreach (SummaryMeasurementInfo s in measurements.Where(summaryMeasurementItem => summaryMeasurementItem.BaseName.GetValue().Equals(this.DefaultSummaryMeasurement)))
            {
                SummaryMeasurementInfo defaultSummaryMeasurementInfo = s;
                measurements.Remove(defaultSummaryMeasurementInfo);
                measurements.Insert(0, defaultSummaryMeasurementInfo);
                break;
            }

            return measurements;
        }

        /// <summary>
        /// The base name picks the measurement kind and column, the wavelength picks the column
        /// prefix, and the generated Name becomes the display name.
        /// </summary>
        private ISummaryMeasurement _CreateSummaryMeasurementFromSummaryMeasurementInfo(
            SummaryMeasurementInfo summaryMeasurementInfo)
        {
            return CreateSummaryMeasurement(
                summaryMeasurementInfo.BaseName.GetValue(),
                summaryMeasurementInfo.Wavelength.GetValue(),
                summaryMeasurementInfo.Name.GetValue(),
                summaryMeasurementInfo.Classification.GetValue());
        }

        public virtual void LoadConfiguration(XElement xmlElement)
        {
            this._LoadConfiguration(xmlElement);
        }

        public CollectionParameter<SiteRoi> WellRois { get; private set; }

        /// <summary>
        /// Looks for the first parameterItem with id "inputParameters", then searches inside it for
        /// parameterId. It returns null if the container is null, if that item is missing or has no
        /// text, or if no nested match exists. Every parameterItem visited before a match must
        /// carry an id attribute.
        /// </summary>
        internal static XElement GetXmlForParameter(XContainer xmlElement, string parameterId)
        {
            if (xmlElement == null)
            {
                return null;
            }

            XElement result = xmlElement.Descendants("parameterItem").FirstOrDefault(
                e => e.Attribute("id").Value == "inputParameters");
            if (result == null || string.IsNullOrEmpty(result.Value))
            {
                return null;
            }

            result = result.Descendants("parameterItem").FirstOrDefault(
                e => e.Attribute("id").Value == parameterId);

            return result;
        }

        /// <summary>
        /// The item with id ApplicationParametersId holds this suite's own XML as text, so its
        /// Value is parsed into a new element before FromXml. A null container or a missing item
        /// leaves current values unchanged. Only FileFormatException is wrapped in the user-facing
        /// error; an XmlException from Parse propagates as is.
        /// </summary>
        private void _LoadConfiguration(XContainer xmlElement)
        {
            try
            {
                if (xmlElement == null)
                {
                    return;
                }

                XElement rootElement = xmlElement.Descendants("parameterItem").FirstOrDefault(e => e.Attribute("id").Value == "ApplicationParametersId");
                if (rootElement == null)
                {
                    return;
                }

                XElement applicationParameters = XElement.Parse(rootElement.Value);

                this.FromXml(applicationParameters);
            }
            catch (FileFormatException e)
            {
               throw new PellalinAnalysisAppLogicFailureException(
                    UserStrings.Error_BadAnalysisConfiguration, 
                    e);
            }
        }

        /// <summary>
        /// LocalThreshold builds a fresh configuration from the three threshold parameters. Any
        /// other method reuses the step's stored training parameters, which may be null, and then
        /// null is returned. The grow distance is written into whichever configuration results, so
        /// it also changes the step's stored object.
        /// </summary>
        internal SegmentationConfigurationBase GetSegmentationConfiguration()
        {
            var step = this.GetStep<SegmentationStep>();
            if (step == null)
            {
                throw new PellalinAnalysisAppLogicFailureException("The step should not be null");
            }

            SegmentationConfigurationBase configuration;

            if (step.SegmentationMethod == MiniMaxSegmentationMethod.LocalThreshold)
            {
                configuration =
                    new LocalThresholdSegmentationConfiguration
                    {
                        MinWidth = step.ThresholdMinWidth.GetValue(),
                        MaxWidth = step.ThresholdMaxWidth.GetValue(),
                        Intensity = step.ThresholdIntensity.GetValue()
                    };
            }
            else
            {
                configuration = step.SegmentationTrainingParameters;
            }

            if (configuration != null)
            {
                configuration.ObjectGrowDistance = step.ObjectGrowDistance.GetValue();
            }

            return configuration;
        }

        /// <summary>
        /// Returns null when no classification step exists, so GetConfigurationString skips
        /// classification settings in that case.
        /// </summary>
        private ClassificationTrainingParameters _GetClassificationTrainingParameters()
        {
            var step = this.GetStep<ClassificationStep>();
            return (step != null) ? step.ClassificationTrainingParameters : null;
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        private void _SetSegmentationTrainingParameters(SegmentationTrainingParameters parameters)
        {
            var step = this.GetStep<SegmentationStep>();
            if (step == null)
            {
                throw new PellalinAnalysisAppLogicFailureException("The step should not be null");
            }

            step.SegmentationSettingsManager.StoredSettingUpdateTime = step.StoredSettingDateTime;
            step.SegmentationTrainingParameters = parameters;
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        private void _SetClassificationTrainingParameters(ClassificationTrainingParameters parameters)
        {
            var step = this.GetStep<ClassificationStep>();
            if (step == null)
            {
                return;
            }

            step.UpdateClassificationTrainingParameters(parameters);
        }

        /// <summary>
        /// The flag is false for the whole restore so that, if the wavelength SetValue below
        /// reaches _HandleWavelengthForFindingChanged, the segmentation step is told not to switch
        /// to the default method. It is set back to true only on success; an exception thrown part
        /// way leaves it false.
        /// </summary>
        protected void LoadConfiguration(string transformId, XElement xmlElement)
        {
            this._allowUseDefaultSegmentationMethod = false;

            this._LoadConfiguration(xmlElement);

            XElement inputParametersElement = AnalysisHelper.FindDescendantElement(xmlElement, "inputParameters");
            // Each retrieve call creates its own default parameter object from the catalog, so the
            // input parameters and image names come from separate instances.
            var inputParameters = this._RetrieveInputParametersFromXml(transformId, inputParametersElement);
            if (inputParameters == null)
            {
                throw new PellalinAnalysisAppLogicFailureException("The inputParameters should not be null");
            }

            XElement inputImageNamesElement = AnalysisHelper.FindDescendantElement(xmlElement, "inputImageNames");
            PellalinInputImageNames inputImageNames = this._RetrieveInputImageNamesFromXml(transformId, inputImageNamesElement);

            // The segmentation image name holds the wavelength as text. With AllowDecimalPoint and
            // invariant culture, "488" gives 488 and "488.5" gives 488.5, while a sign, a
            // thousands separator or an empty value fails and selects 0.
            double value;
            var success = double.TryParse(
                inputImageNames.SegmentationImage.GetValue(),
                NumberStyles.AllowDecimalPoint,
                CultureInfo.InvariantCulture,
                out value);
            this.SelectedWavelengthForFind.SetValue(success ? value : 0);

            // A SegmentationStep must exist here; the method object and threshold values are
            // copied from the input parameters before the training parameters are replaced.
            var step = this.GetStep<SegmentationStep>();

            step.ObjectGrowDistance.CopyValuesFrom(inputParameters.ObjectGrowDistance);
            step.SegmentationMethod = inputParameters.SegmentationMethod.EnumValue;
            step.ThresholdMinWidth.SetValue(inputParameters.LocalThresholdParameters.ApproximateMinimumWidth.GetValue());
            step.ThresholdMaxWidth.SetValue(inputParameters.LocalThresholdParameters.ApproximateMaximumWidth.GetValue());
            step.ThresholdIntensity.SetValue(inputParameters.LocalThresholdParameters.Intensity.GetValue());

            // The training parameters are built after the wavelength is set, because they are
            // created for SelectedWavelengthForFind's new value.
            this._SetSegmentationTrainingParameters(
                inputParameters.CreateSegmentationTrainingParameters(this.SelectedWavelengthForFind.GetValue()));

            this._SetClassificationTrainingParameters(inputParameters.CreateClassificationTrainingParameters());

            this._allowUseDefaultSegmentationMethod = true;
        }

        /// <summary>
        /// Starts from catalog defaults and overlays the given XML. A transform whose input
        /// parameters are not MachineLearningTransformInputParameters is rejected, and
        /// FileFormatException is rewrapped as the bad-configuration error.
        /// </summary>
        private MachineLearningTransformInputParameters _RetrieveInputParametersFromXml(string transformId, XElement xmlElement)
        {
            MachineLearningTransformParameters defaultTransformParameters =
                this._CreateDefaultTransformParameters(transformId);

            if (defaultTransformParameters == null)
            {
                throw new PellalinAnalysisAppLogicFailureException("The transformParameters should not be null");
            }

            var transformInputParameters = defaultTransformParameters.InputParameters as MachineLearningTransformInputParameters;
            if (transformInputParameters == null)
            {
                throw new PellalinAnalysisAppLogicFailureException("The inputParameters should not be null");
            }

            try
            {
                transformInputParameters.FromXml(xmlElement);
            }
            catch (FileFormatException e)
            {
                throw new PellalinAnalysisAppLogicFailureException(
                    UserStrings.Error_BadAnalysisConfiguration, 
                    e);
            }

            return transformInputParameters;
        }

        /// <summary>
        /// Same pattern as the input parameters: fresh defaults from the catalog, overlaid from
        /// XML, and format failures become the bad-configuration error.
        /// </summary>
        private PellalinInputImageNames _RetrieveInputImageNamesFromXml(string transformId, XElement xmlElement)
        {
            MachineLearningTransformParameters defaultTransformParameters =
                this._CreateDefaultTransformParameters(transformId);

            if (defaultTransformParameters == null)
            {
                throw new PellalinAnalysisAppLogicFailureException("The transformParameters should not be null");
            }

            PellalinInputImageNames inputImageNames = defaultTransformParameters.PellalinInputImageNames;
            if (inputImageNames == null)
            {
                throw new PellalinAnalysisAppLogicFailureException("The input image names should not be null");
            }

            try
            {
                inputImageNames.FromXml(xmlElement);
            }
            catch (FileFormatException e)
            {
                throw new PellalinAnalysisAppLogicFailureException(
                    UserStrings.Error_BadAnalysisConfiguration,
                    e);
            }

            return inputImageNames;
        }

        /// <summary>
        /// Fails when the id is unknown or the transform is not an IMachineLearningTransform;
        /// otherwise returns a new default parameter list for that transform.
        /// </summary>
        private MachineLearningTransformParameters _CreateDefaultTransformParameters(string transformId)
        {
            var mlPythonTransform =
                TransformCatalog.Catalog.GetTransformByUniqueId(transformId) as IMachineLearningTransform;
            if (mlPythonTransform == null)
            {
                throw new PellalinAnalysisAppLogicFailureException("The requested transform does not exist in the catalog.");
            }

            MachineLearningTransformParameters transformParameters = mlPythonTransform.CreateMachineLearningParameterList();

            return transformParameters;
        }

        /// <summary>
        /// Fills a new default parameter set in order: the segmentation image name from the
        /// wavelength (488 becomes "488"), then ROIs, measurement attributes, segmentation
        /// settings, optional classification settings and the summary description. This suite is
        /// serialized last, so the embedded copy sees every value set above. It requires a
        /// SegmentationStep, because GetSegmentationConfiguration throws without one.
        /// </summary>
        protected string GetConfigurationString(string transformId)
        {
            MachineLearningTransformParameters transformParameters =
                this._CreateDefaultTransformParameters(transformId);

            PellalinInputImageNames inputImageNames = transformParameters.PellalinInputImageNames;

            inputImageNames.SegmentationImage.SetValue(
                this.SelectedWavelengthForFind.GetValue().ToString(CultureInfo.InvariantCulture));

            var transformInputParameters = transformParameters.MachineLearningTransformInputParameters;
            if (transformInputParameters == null)
            {
                throw new PellalinAnalysisAppLogicFailureException("The inputParameters should not be null");
            }

            // CopyValuesFrom copies the ROI values into the transform's own collection, so later
            // edits to WellRois do not reach this parameter set.
            transformInputParameters.WellRois.CopyValuesFrom(this.WellRois);
            // The casts assume the transform's input parameters are
            // PellalinTransformInputParameters; any other type throws InvalidCastException.
            AnalysisSettings.MeasurementAttributeParser.SetMeasurementAttributesParameter(
                this, transformInputParameters.SummaryMeasurementAttributes);

            SegmentationConfigurationBase segmentationConfiguration = this.GetSegmentationConfiguration();
            transformInputParameters.SetSegmentationParameters(segmentationConfiguration);

            ClassificationTrainingParameters cTrainingParameters = this._GetClassificationTrainingParameters();
            if (cTrainingParameters != null)
            {
                transformInputParameters.SetClassificationParameters(cTrainingParameters);
            }

            AnalysisSettings.AnalysisSettingsParser.SetSummaryDescriptionParameter(
                this, transformInputParameters.SummaryDescriptionXml);

            return this._CreateConfigurationString(transformParameters);
        }

        /// <summary>
        /// This suite's XML is stored as a string value inside the transform's input parameters, so
        /// the result nests one XML document inside another as text. That nesting is why
        /// _LoadConfiguration parses an item's Value with XElement.Parse.
        /// </summary>
        private string _CreateConfigurationString(MachineLearningTransformParameters transformParameters)
        {
            var applicationParameters = XmlToString(this);
            var inputParameters = transformParameters.MachineLearningTransformInputParameters;

            inputParameters.ApplicationParameters.SetValue(applicationParameters);

            return XmlToString(transformParameters);
        }

        /// <summary>
        /// Writes the parameter with an XmlWriter into memory, then reads the stream back into an
        /// XElement. ToString returns indented XML without the declaration. Disposing the writer
        /// before Seek flushes the buffered output; without it the reader could see an incomplete
        /// stream. A null parameter yields an empty string.
        /// </summary>
        internal static string XmlToString(IXmlSerializable parameter)
        {
            if (parameter == null)
            {
                return string.Empty;
            }

            using (var memoryStream = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(memoryStream))
                {
                    writer.WriteStartDocument();
                    parameter.ToXml(writer);
                    writer.WriteEndDocument();
                    writer.Close();
                }

                memoryStream.Seek(0, SeekOrigin.Begin);
                using (XmlReader reader = XmlReader.Create(memoryStream))
                {
                    return XElement.Load(reader).ToString();
                }
            }
        }

        /// <summary>
        /// Column names carry the wavelength only for fluorescence channels: "Area" at 0 stays
        /// "Area", while at 488 it becomes "488 Area". The format uses invariant culture, so 488.5
        /// gives "488.5 Area".
        /// </summary>
        private static string _GenerateColumnName(string baseColumnName, double wavelength)
        {
            string formatString = WavelengthUtilities.DoesWavelengthMatch(wavelength, 0) ? "{1}" : "{0} {1}";

            return string.Format(CultureInfo.InvariantCulture, formatString, wavelength, baseColumnName);
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "classificationName")]
        internal static ISummaryMeasurement CreateSummaryMeasurement(
            string name, double wavelength, string displayName, string classificationName)
        {
            // ensure non-populated fields are assigned to null
            if (string.IsNullOrWhiteSpace(classificationName))
            {
                classificationName = null;
            }

            switch (name)
            {
                // Area names average the per-object Area column, while the plain "Area" case below
                // sums the same column.
                case "Area [um2]":
                case "Average Area":
                    {
                        string areaColumnName = _GenerateColumnName("Area", wavelength);
                        return new StandardSummaryMeasurement(
                            displayName,
                            SummaryDataType.Double,
                            areaColumnName,
                            SummaryStatisticType.Average,
                            classificationName);
                    }

                case "Intensity":
                case "Average Integrated Intensity":
                    {
                        string intensityColumnName = _GenerateColumnName("Intensity", wavelength);
                        return new StandardSummaryMeasurement(
                            displayName,
                            SummaryDataType.Double,
                            intensityColumnName,
                            SummaryStatisticType.Average,
                            classificationName);
                    }

                case "Average Intensity":
                    {
                        string intensityColumnName = _GenerateColumnName("Average Intensity", wavelength);
                        return new StandardSummaryMeasurement(
                            displayName,
                            SummaryDataType.Double,
                            intensityColumnName,
                            SummaryStatisticType.Average,
                            classificationName);
                    }

                case "Area":
                    {
                        string areaColumnName = _GenerateColumnName("Area", wavelength);
                        return new StandardSummaryMeasurement(
                            displayName,
                            SummaryDataType.Double,
                            areaColumnName,
                            SummaryStatisticType.Sum,
                            classificationName);
                    }

                case "Percentage":
                    {
                        string areaColumnName = _GenerateColumnName("Area", wavelength);
                        var summaryMeasurement = new ObjectsPercentageSummaryMeasurement(
                            displayName,
                            areaColumnName,
                            classificationName);
                        return summaryMeasurement;
                    }

                case "Covered Area [%]":
                    {
                        string areaColumnName = _GenerateColumnName("Area", wavelength);
                        var summaryMeasurement = new PercentCoverageSummaryMeasurement(
                            displayName,
                            areaColumnName,
                            classificationName);
                        return summaryMeasurement;
                    }

                case "Total Area":
                    {
                        string areaColumnName = _GenerateColumnName("Area", wavelength);
                        var summaryMeasurement = new PercentCoverageSummaryMeasurement(
                            displayName, 
                            areaColumnName,
                            classificationName);
                        return summaryMeasurement;
                    }

                // A count reads the Area column with the Count statistic, so every object with an
                // area value is counted, stored as an integer.
                case "Count":
                case "Cell Count":
                    {
                        string areaColumnName = _GenerateColumnName("Area", wavelength);
                        return new StandardSummaryMeasurement(
                            displayName,
                            SummaryDataType.Integer,
                            areaColumnName,
                            SummaryStatisticType.Count,
                            classificationName);
                    }

                // Reads the intensity column through a measurement given a scale of 1,000,000, the
                // millions in the display name.
                case "Total Intensity [millions]":
                case "Total Integrated Intensity":
                    {
                        string intensityColumnName = _GenerateColumnName("Intensity", wavelength);
                        const int IntensityScale = 1000000;
                        return new ScaledSummaryMeasurement(displayName, intensityColumnName, classificationName, IntensityScale);
                    }

                case "Roundness":
                case "Average Shape Factor":
                    {
                        string shapeFactorColumnName = _GenerateColumnName("Roundness", wavelength);

                        return new StandardSummaryMeasurement(
                            displayName,
                            SummaryDataType.Double,
                            shapeFactorColumnName,
                            SummaryStatisticType.Average,
                            classificationName);
                    }

                default:
                    // The message uses the current culture; the unknown name is quoted in it.
                    throw new PellalinAnalysisAppLogicFailureException(string.Format(CultureInfo.CurrentCulture, "type of summary \"{0}\" parameter is unknown", name));
            }
        }

        /// <summary>
        /// Builds the display name as wavelength, then class label, then the prefixed base name,
        /// dropping parts that are zero or empty. With wavelength 488, label "Positive" and base
        /// "Count", the result is "488 Positive Count". At wavelength 0 with no label it is just
        /// "Count". Zero is tested with exact equality here, not with DoesWavelengthMatch.
        /// </summary>
        private string _GenerateSummaryMeasurementName(
            string baseMeasurementName,
            double wavelength,
            string classificationName)
        {
            string measurementPrefix = this.GetSummaryMeasurementPrefix(baseMeasurementName);
            string measurementFormatString = string.IsNullOrEmpty(measurementPrefix) ? "{1}" : "{0} {1}";
            string measurementName = string.Format(CultureInfo.InvariantCulture,
                                                   measurementFormatString,
                                                   measurementPrefix,
                                                   baseMeasurementName);

            string sFinalFormatString;

            if (!string.IsNullOrEmpty(classificationName))
            {
                sFinalFormatString = wavelength.Equals(0) ? "{2} {1}" : "{0} {2} {1}";
            }
            else
            {
                sFinalFormatString = wavelength.Equals(0) ? "{1}" : "{0} {1}";
            }

            return
                string.Format(
                    CultureInfo.InvariantCulture, sFinalFormatString, wavelength, measurementName, classificationName);
        }

        /// <summary>
        /// Every new item starts selected; UpdateAvailableSummaryMeasurements may then restore an
        /// earlier false. Items are appended, so list order follows the order of calls.
        /// </summary>
        protected void AddSummaryMeasurementInfo(string baseName, double wavelength, string classificationName)
        {
            string nameWithWavelengthPrefix = this._GenerateSummaryMeasurementName(
                baseName, wavelength, classificationName);

            var summaryMeasurement = new SummaryMeasurementInfo();
            summaryMeasurement.Name.SetValue(nameWithWavelengthPrefix);
            summaryMeasurement.BaseName.SetValue(baseName);
            summaryMeasurement.Wavelength.SetValue(wavelength);
            summaryMeasurement.Classification.SetValue(classificationName);
            summaryMeasurement.IsSelected.SetValue(true);

            this.AvailableSummaryMeasurements.Add(summaryMeasurement);
        }

        /// <summary>
        /// Derived analyses can override this to disable ROIs; the base allows them.
        /// </summary>
        public virtual bool AreRoisSupported
        {
            get { return true; }
        }

        public void ResetRoi()
        {
            this.WellRois.Clear();
        }

        /// <summary>
        /// True only when at least one ROI is present; a null collection counts as none.
        /// </summary>
        public bool IsRoiSpecified
        {
            get { return this.WellRois != null && this.WellRois.Any(); }
        }

        /// <summary>
        /// Only PerObject and NonSplitting accept ROIs; every other analysis type returns false.
        /// </summary>
        internal static bool DoesTypeSupportRois(AnalysisType type)
        {
            switch (type)
            {
                case Logic.AnalysisType.PerObject:
                    return true;

                case Logic.AnalysisType.NonSplitting:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Parses a full configuration string, so null or malformed XML throws. It returns true
        /// only when a WellRois item under inputParameters loads into at least one ROI; a temporary
        /// collection without an owner is used for that check.
        /// </summary>
        internal static bool IsRoiSpecifiedInConfiguration(string analysisConfiguration)
        {
            XElement roisElement = GetXmlForParameter(XElement.Parse(analysisConfiguration), "WellRois");
            if (roisElement == null)
            {
                return false;
            }

            var roisCollection = CollectionParameter<SiteRoi>.Create(null, "WellRois", string.Empty, string.Empty);
            roisCollection.FromXml(roisElement);
            return roisCollection.Count > 0;
        }
    }
}
