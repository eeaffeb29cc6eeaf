using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using BelleRo.Measurement;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;

namespace Pellalin.Analysis.Logic
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class MiniMaxAnalysisManager : INotifyPropertyChanged
    {
        #region public Members

        private string _fullConfiguration;
        private IMiniMaxAnalysis _miniMaxAnalysis;

        /// <summary>
        /// Gets the currently active analysis. This may be empty if no confiugration has yet been loaded.
        /// 
        /// Use <see cref="SetActiveAnalysis"/> method to update the active analysis, and <see cref="CreateAnalysis(string,IAnalysisInputParameters)"/> to create the manager. 
        /// Both of these methods will perform important tasks such as updating measurement output view.
        /// </summary>
        public IMiniMaxAnalysis ActiveAnalysis
        {
            get
            {
                return _miniMaxAnalysis;
            }
            private set
            {
                _miniMaxAnalysis = value;
                OnPropertyChanged("ActiveAnalysis");
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        protected void RaisePropertyChangedEvent(PropertyChangedEventArgs args)
        {
            var propertyChangedHandler = PropertyChanged;
            if (propertyChangedHandler != null)
            {
                propertyChangedHandler(this, args);
            }
        }

        /// <summary>
        /// Gets the input parameters provided when the manager was created. This could be null if the manager is created with no input params.
        /// </summary>
        public IAnalysisInputParameters InputParameters { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Starts with NoAnalysis rather than null, so ActiveAnalysis can be read before any
        /// configuration is loaded.
        /// </summary>
        public MiniMaxAnalysisManager()
        {
            _miniMaxAnalysis = new NoAnalysis();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates an analysis object from the configuration and loads all the settings into the analysis
        /// doesn't update any UI or perform specific action with the loaded analysis object (i.e. calling RunInteractiveValidation)
        /// </summary>
        /// <param name="fullConfiguration">Full analysis configuration as a xml string.
        /// This configuration string must be generated using <see cref="IMiniMaxAnalysis.GetConfigurationString()"/> method</param>
        /// <param name="inputParameters">The wavelengths used for performing automated analysis.</param>
        public void CreateAnalysis(string fullConfiguration, IAnalysisInputParameters inputParameters)
        {    
            InputParameters = inputParameters;

            if (string.IsNullOrEmpty(fullConfiguration))
            {
                ActiveAnalysis = new NoAnalysis();

                return;
            }
            _fullConfiguration = fullConfiguration;

            _LoadConfiguration();

            // With null input parameters, summary measurements and validation are skipped. The
            // static ROI helpers rely on this when they create a throwaway manager.
            if (inputParameters != null)
            {
                ActiveAnalysis.UpdateAvailableSummaryMeasurements(inputParameters);
                GetValidationStates();
            }
        }

        /// <summary>
        /// Does nothing when the requested type is already active, so the current analysis and its
        /// settings are kept.
        /// </summary>
        public void SetActiveAnalysis(AnalysisType selectedAnalysisType)
        {
            if (ActiveAnalysis.AnalysisType.GetValueAsEnum() == selectedAnalysisType)
            {
                return;
            }

            _UpdateActiveAnalysis(selectedAnalysisType);

            ActiveAnalysis.UpdateAvailableSummaryMeasurements(InputParameters);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// A configuration with no analysis-type element is treated as a legacy one.
        /// </summary>
        private static AnalysisType _LoadAnalysisTypeFromConfiguration(string fullConfiguration)
        {
            var analysisTypeXml = AnalysisHelper.RetrieveAnalysisTypeElementFromConfiguration(fullConfiguration);

            if (analysisTypeXml == null)
            {
                return AnalysisType.Legacy;
            }

            var analysisTypeParam = FixedEnumParameter<AnalysisType>.Create(null, "AnalysisTypeId", string.Empty, string.Empty, 0);
            analysisTypeParam.FromXml(analysisTypeXml);
            return analysisTypeParam.GetValueAsEnum();
        }

        /// <summary>
        /// Builds the analysis object for the stored type first, then loads the full XML into it.
        /// XElement.Parse throws on malformed XML, so the non-empty configuration must be
        /// well-formed.
        /// </summary>
        private void _LoadConfiguration()
        {
            var analysisType = _LoadAnalysisTypeFromConfiguration(_fullConfiguration);

            if (analysisType == AnalysisType.Legacy)
            {
                // Create a legacy configuration suite

                // This is a little bit of a fudge since the CreateAnalysis method will set the ActiveAnalysisSelection
                // of the AnalysisConfigurationSuite to match its first step, hence you we use XmlParameterSuite type as the active analysis
                ActiveAnalysis = AnalysisConfigurationSuite.CreateLegacy63Analysis(_fullConfiguration, InputParameters);
            }
            else
            {
                // Non-legacy types go through _UpdateActiveAnalysis so the manager subscribes to
                // the new analysis's PropertyChanged. The legacy branch above assigns directly and
                // does not subscribe.
                _UpdateActiveAnalysis(analysisType);
            }

            ActiveAnalysis.LoadConfiguration(XElement.Parse(_fullConfiguration));
        }

        /// <summary>
        /// Unsubscribes from the outgoing analysis before replacing it, so the manager stops
        /// reacting to events from an analysis it no longer holds. A type not listed in the switch
        /// leaves the current analysis in place, now unsubscribed.
        /// </summary>
        private void _UpdateActiveAnalysis(AnalysisType analysisType)
        {
            _UnsubscribeToEvents(ActiveAnalysis);

            switch (analysisType)
            {
                case AnalysisType.None:
                    ActiveAnalysis = new NoAnalysis();
                    break;
                case AnalysisType.NonSplitting:
                    ActiveAnalysis = new NonSplittingAnalysis();
                    break;
                case AnalysisType.PerObject:
                    ActiveAnalysis = new PerObjectAnalysis();
                    break;
                case AnalysisType.Legacy:
                    ActiveAnalysis = new AnalysisConfigurationSuite();
                    break;
            }

            _SubscribeToEvents(ActiveAnalysis);
        }

        private void _SubscribeToEvents(INotifyPropertyChanged analysis)
        {
            if (analysis != null)
            {
                analysis.PropertyChanged += _HandlePropertyChanged;
            }
        }

        private void _UnsubscribeToEvents(INotifyPropertyChanged analysis)
        {
            if (analysis != null)
            {
                analysis.PropertyChanged -= _HandlePropertyChanged;
            }
        }

        /// <summary>
        /// Only the "ClassificationLabelChanged" notification refreshes the available summary
        /// measurements. Other property changes are ignored.
        /// </summary>
        private void _HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (ActiveAnalysis != null && 
                e.PropertyName == "ClassificationLabelChanged")
            {
                ActiveAnalysis.UpdateAvailableSummaryMeasurements(InputParameters);
            }
        }
        #endregion

        #region Static methods
        /// <summary>
        /// Provides status whether the current analysis configuration supports drawing operations of ROI or not
        /// </summary>
        /// <param name="analysisConfiguration"> String input representing XML instance of the Analysis configuration. </param>
        /// <returns> Returns TRUE of analysis configuration supports ROI, otherwise returns FALSE</returns>
        public static bool AreRoisSupported(string analysisConfiguration)
        {
            if (string.IsNullOrEmpty(analysisConfiguration))
            {
                return false;
            }

            var analysisType = _LoadAnalysisTypeFromConfiguration(analysisConfiguration);{

            if (analysisType == AnalysisType.Legacy)
            {
                var manager = new MiniMaxAnalysisManager();
                manager.CreateAnalysis(analysisConfiguration, null);
                return manager.ActiveAnalysis.AreRoisSupported;
            }

            return MiniMaxAnalysisBase.DoesTypeSupportRois(analysisType);

            }

        }

        public static bool IsRoiSpecified(string analysisConfiguration)
        {
            if (string.IsNullOrEmpty(analysisConfiguration))
            {
                return false;
            }

            var analysisType = _LoadAnalysisTypeFromConfiguration(analysisConfiguration);
            {

                if (analysisType == AnalysisType.Legacy)
                {
                    var manager = new MiniMaxAnalysisManager();
                    manager.CreateAnalysis(analysisConfiguration, null);
                    return manager.ActiveAnalysis.IsRoiSpecified;
                }

                return MiniMaxAnalysisBase.IsRoiSpecifiedInConfiguration(analysisConfiguration);

            }

        }

        /// <summary>
        /// Resets the ROI of the analysis to default. 
        /// </summary>
        /// <param name="analysisConfiguration">XML configuration settings corresponding to the analysis.</param>
        /// <returns>XML string of the analysis configuration</returns>
        ///  <remarks>
        /// Works only on NonSplittintAnalysis, other analysis types use a wizard style framework that doesn't support ROI, 
        /// and will return the same string unaltered.
        /// </remarks>
        public static string ResetRoi(string analysisConfiguration)
        {
            if (string.IsNullOrEmpty(analysisConfiguration))
            {
                return analysisConfiguration;
            }

            if (AreRoisSupported(analysisConfiguration) && IsRoiSpecified(analysisConfiguration))
            {
                var manager = new MiniMaxAnalysisManager();
                manager.CreateAnalysis(analysisConfiguration, null);

                manager.ActiveAnalysis.ResetRoi();
                return manager.ActiveAnalysis.GetConfigurationString();
            }
            return analysisConfiguration;
        }

        #endregion
        #region Additional Methods
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the PropertyChanged event
        /// </summary>
        /// <param name="propertyName">Name of the property that has changed</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public Dictionary<string, IValidationResponse> GetValidationStates()
        {
            var validationStates = new Dictionary<string, IValidationResponse>();

            var wavelengthInNanometers = this.ActiveAnalysis.SelectedWavelengthForFind.GetValue();

            foreach (var step in ActiveAnalysis.Steps)
            {
                validationStates[step.Name.DisplayName] = step.GetValidationState(wavelengthInNanometers, this.InputParameters);
            }
            return validationStates;
        }

        [SuppressMessage(
            "Microsoft.Naming",
            "CA1702:CompoundWordsShouldBeCasedCorrectly",
            MessageId = "datasets"
            )]
        public static void DeleteAllPositiveAndNegativeMeasurementSets(params IDataset[] datasets)
        {
            if (datasets == null)
            {
                return;
            }
            foreach (var measurementManager in datasets
                .Where(d => d != null)
                .Select(d => d.MeasurementManager as DatasetMeasurementManager)
                .Where(m => m != null && m.AreNonPlaneInfoMeasurementSetsAvailable))
            {
                measurementManager.DeleteAllMeasurementSetsExceptPlaneInfo();
            }
        }
        /// <summary>
        /// Treats two configurations as the same when they differ only in Guid ids, DateTime
        /// attributes or zoom and pan settings. Attribute order still matters, because attributes
        /// are concatenated in document order.
        /// </summary>
        public static bool AreAnalysisConfigSame(string config1, string config2)
        {
            var comparable1 = GetComparableConfigString(config1);
            var comparable2 = GetComparableConfigString(config2);
            return string.Equals(comparable1, comparable2);
        }

        [SuppressMessage(
            "Microsoft.Design", 
            "CA1031:DoNotCatchGeneralExceptionTypes", 
            Justification = " we want catch them all.")]
        static string GetComparableConfigString(string configXml)
        {
            try
            {
                if (!configXml.Trim().StartsWith("<", StringComparison.OrdinalIgnoreCase))
                {
                    return configXml;
                }
                var xDoc = XElement.Parse(configXml);
               
                return GetComparableConfigString(xDoc);
            }
            catch (Exception)
            {
                return configXml;
            }
        }

        /// <summary>
        /// Recursive form of the element: appends the name, then its attributes, then its children
        /// or text value. Any element carrying an "id" attribute equal to "ZoomPanScrollSettingsId"
        /// (case-insensitive) contributes only its name, so zoom and pan state never affects the
        /// comparison.
        /// </summary>
        static string GetComparableConfigString(XElement configXml)
        {
            var sb = new StringBuilder();
            if (configXml == null)
            {
                return sb.ToString();
            }
            sb.Append(configXml.Name);
            if (configXml.HasAttributes)
            {
                var containsvolatileAttributes = configXml.Attributes().Any(
                    attribute =>
                    attribute.Name.LocalName.Equals("id", StringComparison.OrdinalIgnoreCase) &&
                    attribute.Value.Equals("ZoomPanScrollSettingsId", StringComparison.OrdinalIgnoreCase));
                if (containsvolatileAttributes)
                {
                    return sb.ToString();
                }
                // Aggregate without a seed throws on an empty sequence. It is guarded by
                // HasAttributes here and by HasElements below, so at least one item is always
                // present.
                sb.Append(configXml.Attributes().Select(GetComparableConfigString).Aggregate((str1, str2) => str1+str2));
                sb.AppendLine();
            }
            if (configXml.HasElements)
            {
                sb.Append(configXml.Nodes().Select(GetComparableConfigString).Aggregate((str1, str2) => str1 + str2));
                sb.AppendLine();
            }
            else
            {
                sb.Append(GetComparableConfigString(configXml.Value));
                sb.AppendLine();
            }
            return sb.ToString();
        }

        static string GetComparableConfigString(XNode node)
        {
            var sb = new StringBuilder();
            var element = node as XElement;
            var text = node as XText;
            if (element != null)
            {
                sb.Append(GetComparableConfigString(element));
            }
            else if (text != null)
            {
                sb.Append(GetComparableConfigString(text.Value));
            } else
            {
                sb.Append(GetComparableConfigString(node.ToString()));
            }
            return sb.ToString();
        }

        /// <summary>
        /// An "id" whose value parses as a Guid yields an empty string, as does any "DateTime"
        /// attribute, because these change on every save. For example
        /// id="3f2504e0-4f89-11d3-9a0c-0305e82c3301" drops out, but id="Threshold" stays as
        /// "idThreshold".
        /// </summary>
        static string GetComparableConfigString(XAttribute attribute)
        {
            if (attribute.Name.LocalName.Equals("id", StringComparison.OrdinalIgnoreCase))
            {
                var value = attribute.Value;
                Guid g;
                if (!Guid.TryParse(value, out g))
                {
                    return attribute.Name.LocalName + attribute.Value;
                }
            }
            else if (!attribute.Name.LocalName.Equals("DateTime", StringComparison.OrdinalIgnoreCase))
            {
                return attribute.Name.LocalName + attribute.Value;
            }
            return string.Empty;
        }
        #endregion 
    }
}
