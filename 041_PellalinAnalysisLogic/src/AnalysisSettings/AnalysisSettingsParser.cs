/*
 * Builds a tree of named settings values that describes an analysis's configuration, for display
 * through ISettingsAttribute. ParseAnalysisSettings first tries the quick path: it reads a stored
 * summary XML from the configuration and loads it into the private AnalysisSettingSummarySuite. If
 * that summary is missing or empty, it builds the full analysis through MiniMaxAnalysisManager and
 * converts it instead. A legacy AnalysisConfigurationSuite with a selected assay gets
 * assay-specific children; every other analysis goes through the summary suite.
 * SetSummaryDescriptionParameter serializes the same summary suite type into a string parameter.
 */
using System;
using System.Xml.Linq;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;

namespace Pellalin.Analysis.Logic.AnalysisSettings
{
    /// <summary>
    /// Parses MiniMax Analysis settings for use with the RCC Analysis plugin.
    /// </summary>
    public static class AnalysisSettingsParser
    {
        /// <summary>
        /// Parameter IDs shared between the summary suite's parameters and the attributes built
        /// from them.
        /// </summary>
        private const string _ClassificationNameId = "ClassificationName";
        private const string _AnalysisNameId = "AnalysisName";
        private const string _SegmentationWavelengthId = "SegmentationWavelength";

        /// <summary>
        /// Sets the summary description parameter.
        /// </summary>
        /// <param name="analysis">The analysis.</param>
        /// <param name="summaryDescriptionXml">The summary description as Xml.</param>
        /// <exception cref="System.ArgumentNullException">
        /// analysis
        /// or
        /// summaryDescription
        /// </exception>
        public static void SetSummaryDescriptionParameter(MiniMaxAnalysisBase analysis, ValueParameter<String> summaryDescriptionXml)
        {
            // Both arguments are checked before any work, so a null leaves the target parameter
            // unchanged.
            if (analysis == null)
                throw new ArgumentNullException("analysis");
            if (summaryDescriptionXml == null)
                throw new ArgumentNullException("summaryDescriptionXml");

            // The summary always has a display name, a classification value and a wavelength
            // value, whatever the analysis type.
            var summary = AnalysisSettingSummarySuite.CreateFromAnalysis(analysis);
            // The parameter holds the suite as serialized XML text, not as an object.
            summaryDescriptionXml.SetValue(MiniMaxAnalysisBase.XmlToString(summary));
        }

        /// <summary>
        /// Tries to parse the analysis settings attribute.
        /// </summary>
        /// <param name="analysisConfiguration">The analysis configuration.</param>
        /// <returns>Setting attribute if it exists, null otherwise</returns>
        private static ISettingsAttribute _TryParseAttributeFromString(string analysisConfiguration)
        {
            // A null or empty string means there is no summary to read, so the caller falls back
            // to building the analysis.
            if (string.IsNullOrEmpty(analysisConfiguration))
            {
                return null;
            }

            // Malformed XML throws here rather than returning null, so it does not reach the
            // fallback path.
            var config = XElement.Parse(analysisConfiguration);
            // A missing parameter and an empty one are treated the same, and both send the caller
            // to the slower path.
            var analysisSummaryXml = MiniMaxAnalysisBase.GetXmlForParameter(config, "SummaryInfoXmlId");
            if (analysisSummaryXml == null || string.IsNullOrEmpty(analysisSummaryXml.Value))
            {
                return null;
            }

            // The parameter value is itself an XML document, so it is parsed a second time and
            // loaded into a fresh suite.
            var settingsSuite = new AnalysisSettingSummarySuite();
            XElement settingsXmlData = XElement.Parse(analysisSummaryXml.Value);
            settingsSuite.FromXml(settingsXmlData);

            return settingsSuite.ToSettingAttribute();
        }

        /// <summary>
        /// Parses the MiniMax Analysis Settings for the analysis configuration settings.
        /// </summary>
        /// <param name="analysisConfiguration">The analysis configuration.</param>
        /// <returns>Analysis Attribute root node</returns>
        public static ISettingsAttribute ParseAnalysisSettings(string analysisConfiguration)
        {
            // The stored summary is preferred because reading it does not require building the
            // analysis.
            var analysisSettings = _TryParseAttributeFromString(analysisConfiguration);

            if (analysisSettings == null)
            {
                // The fallback passes the same configuration string, even when it is null or
                // empty, and passes null as the second argument.
                var manager = new MiniMaxAnalysisManager();
                manager.CreateAnalysis(analysisConfiguration, null);

                IMiniMaxAnalysis activeAnalysis = manager.ActiveAnalysis;
                // If the manager produced no active analysis, the caller gets null rather than an
                // empty attribute tree.
                return activeAnalysis == null ? null : _ParseAttributes(activeAnalysis);
            }

            return analysisSettings;
        }

        /// <summary>
        /// Adds three child attributes for a cell count assay, each keyed by the ID of the
        /// parameter it reads.
        /// </summary>
        private static void _ParseCellCountAttributes(SettingsAttribute parentAttribute, AnalysisConfigurationSuite analysis)
        {
            var intAttribute = new AttributeValue(UserStrings.LocalThreshold, analysis.LocalThreshold.ID, analysis.LocalThreshold.GetValue());
            parentAttribute.AddAttribute(new SettingsAttribute(intAttribute));

            intAttribute = new AttributeValue(UserStrings.MinWidth, analysis.MinWidth.ID, analysis.MinWidth.GetValue());
            parentAttribute.AddAttribute(new SettingsAttribute(intAttribute));

            intAttribute = new AttributeValue(UserStrings.MaxWidth, analysis.MaxWidth.ID, analysis.MaxWidth.GetValue());
            parentAttribute.AddAttribute(new SettingsAttribute(intAttribute));
        }

        /// <summary>
        /// The two threshold values come from getter methods rather than parameters, so their IDs
        /// are fixed literals instead of parameter IDs.
        /// </summary>
        private static void _ParseProliferationAttributes(SettingsAttribute settingsAttributes, AnalysisConfigurationSuite analysisSuite)
        {
            var minThreshold = new AttributeValue(UserStrings.MinThreshold, "LowThresholdPercent", analysisSuite.GetLowThresholdPercent());
            settingsAttributes.AddAttribute(new SettingsAttribute(minThreshold));

            var maxThreshold = new AttributeValue(UserStrings.MaxThreshold, "HighThresholdPercent", analysisSuite.GetHighThresholdPercent());
            settingsAttributes.AddAttribute(new SettingsAttribute(maxThreshold));

            var minSize = new AttributeValue(UserStrings.MinSize, analysisSuite.AbsoluteMinimumObjectSize.ID, analysisSuite.AbsoluteMinimumObjectSize.GetValue());
            settingsAttributes.AddAttribute(new SettingsAttribute(minSize));

            var maxSize = new AttributeValue(UserStrings.MaxSize, analysisSuite.AbsoluteMaximumObjectSize.ID, analysisSuite.AbsoluteMaximumObjectSize.GetValue());
            settingsAttributes.AddAttribute(new SettingsAttribute(maxSize));
        }

        /// <summary>
        /// Chooses between the assay-specific layout for legacy suites and the generic summary
        /// layout.
        /// </summary>
        private static ISettingsAttribute _ParseAttributes(IMiniMaxAnalysis analysis)
        {
            var analysisSuite = analysis as AnalysisConfigurationSuite;
            // A legacy suite with no selected assay falls through to the generic summary path
            // below.
            if (analysisSuite != null && analysisSuite.SelectedAssay!=null)
            {
                // The root's value is the assay title at the selected assay's Index position in
                // AssayTitles.
                var analysisAttribute = new AttributeValue(UserStrings.AnalysisName, _AnalysisNameId, analysisSuite.AssayTitles[analysisSuite.SelectedAssay.Index]);
                var analysisSetting = new SettingsAttribute(analysisAttribute);

                var thisAssay = analysisSuite.SelectedAssay.EnumValue;
                
                // Only CellCount gets its own attribute set, and every other assay value gets the
                // proliferation set.
                switch (thisAssay)
                {
                    case Assay.CellCount:
                        _ParseCellCountAttributes(analysisSetting, analysisSuite);
                        break;
                    default:
                        _ParseProliferationAttributes(analysisSetting, analysisSuite);
                        break;
                }

                return analysisSetting;
            }

            // If the analysis is not a MiniMaxAnalysisBase, the cast yields null and
            // CreateFromAnalysis substitutes a NoAnalysis.
            AnalysisSettingSummarySuite settingsSuite = AnalysisSettingSummarySuite.CreateFromAnalysis(analysis as MiniMaxAnalysisBase);
            return settingsSuite.ToSettingAttribute();
        }

        /// <summary>
        /// Holds three persistent string parameters: a display name, a classification state and a
        /// segmentation wavelength name. It is filled either from an analysis (CreateFromAnalysis)
        /// or from stored XML (FromXml), and then flattened by ToSettingAttribute.
        /// </summary>
        private class AnalysisSettingSummarySuite : ParameterSuite
        {
            private readonly ValueParameter<String> _summaryDisplayName;
            private readonly ValueParameter<String> _classificationState;
            private readonly ValueParameter<String> _segmentationWavelength; 

            public AnalysisSettingSummarySuite()
                : base("AnalysisSummaryXml")
            {
                _summaryDisplayName = ValueParameter<string>.Create(this, "SummaryDisplayName", string.Empty, string.Empty, string.Empty);
                _summaryDisplayName.SetIsPersistent(true);

                // Analysis types that never call the setters below keep whatever value Create gave
                // these two parameters.
                _classificationState = ValueParameter<string>.Create(this, _ClassificationNameId, UserStrings.ClassificationName, string.Empty, UserStrings.ClassificationNotApplicable);
                _classificationState.SetIsPersistent(true);

                _segmentationWavelength = ValueParameter<string>.Create(this, _SegmentationWavelengthId, UserStrings.SegmentationWavelengthAttributeName, string.Empty, UserStrings.SegmentationWavelengthNotApplicable);
                _segmentationWavelength.SetIsPersistent(true);
            }

            public static AnalysisSettingSummarySuite CreateFromAnalysis(MiniMaxAnalysisBase suppliedAnalysis)
            {
                // A null analysis is replaced with a NoAnalysis, so the switch below always has an
                // AnalysisType to read.
                MiniMaxAnalysisBase analysis = suppliedAnalysis ?? new NoAnalysis();

                AnalysisSettingSummarySuite settings = new AnalysisSettingSummarySuite();
                // None sets only the name, NonSplitting also sets the wavelength, and PerObject
                // sets both classification and wavelength. Any other type uses the analysis's own
                // DisplayName and leaves the other two values as created.
                switch (analysis.AnalysisType.GetValueAsEnum())
                {
                    case AnalysisType.None:
                        settings._summaryDisplayName.SetValue(UserStrings.NoAnalysisName);
                        break;
                    case AnalysisType.NonSplitting:
                        settings._summaryDisplayName.SetValue(UserStrings.NonSplittingAnalysisName);
                        settings._SetSegmentationWavelengthValue(analysis);
                        break;
                    case AnalysisType.PerObject:
                        settings._summaryDisplayName.SetValue(UserStrings.PerObjectAnalysisName);
                        settings._SetClassificationValue(analysis);
                        settings._SetSegmentationWavelengthValue(analysis);
                        break;
                    default:
                        settings._summaryDisplayName.SetValue(analysis.DisplayName);
                        break;
                }

                return settings;
            }

            /// <summary>
            /// Leaves the classification value untouched unless the analysis is a PerObjectAnalysis
            /// whose second step is a ClassificationStep.
            /// </summary>
            private void _SetClassificationValue(IMiniMaxAnalysis analysis)
            {
                PerObjectAnalysis perObject = analysis as PerObjectAnalysis;
                if (perObject == null)
                    return;

                // The step at index 1 is the one expected to hold the classification, and any
                // other step type there is ignored.
                var classificationStep = perObject.Steps[1] as ClassificationStep;
                if (classificationStep == null)
                    return;

                // Classification reads as On when a model string is present and non-empty, and as
                // Off otherwise.
                string value = !string.IsNullOrEmpty(classificationStep.ClassificationTrainingParameters.ClassificationModel) ? UserStrings.ClassificationOn : UserStrings.ClassificationOff;
                _classificationState.SetValue(value);
            }

            private void _SetSegmentationWavelengthValue(IMiniMaxAnalysis analysis)
            {
                // The numeric wavelength is stored as its display name from WavelengthUtilities,
                // not as the number itself.
                double value = analysis.SelectedWavelengthForFind.GetValue();
                _segmentationWavelength.SetValue(WavelengthUtilities.GetNameFromWavelength(value));
            }

            /// <summary>
            /// Produces a root named for the analysis with exactly two children, classification
            /// then wavelength, both added even when they hold their not-applicable values.
            /// </summary>
            public SettingsAttribute ToSettingAttribute()
            {
                var nameAttribute = new AttributeValue(UserStrings.AnalysisName, _AnalysisNameId, _summaryDisplayName.GetValue());
                SettingsAttribute analysisSetting = new SettingsAttribute(nameAttribute);

                AttributeValue classificationAttribute = new AttributeValue(_classificationState.DisplayName, _classificationState.ID, _classificationState.GetValue());
                analysisSetting.AddAttribute(new SettingsAttribute(classificationAttribute));

                AttributeValue wavelengthAttribute = new AttributeValue(_segmentationWavelength.DisplayName, _segmentationWavelength.ID, _segmentationWavelength.GetValue());
                analysisSetting.AddAttribute(new SettingsAttribute(wavelengthAttribute));

                return analysisSetting;
            }
        }
    }
}
