/*
 * Holds the settings of a single-step analysis as parameters of a ParameterSuite: assay choice,
 * threshold intensities and percents, object size limits, count-cells widths, output flags and
 * well ROIs. The constructor builds every parameter and ties OutputParameters to SelectedAssay, so
 * choosing an assay resets which output flag is selected and checked. Configurations arrive as XML
 * whose application-parameters item carries this suite's own XML as text. That text is loaded into
 * a fresh suite that is then cloned (GetAnalysisFromConfiguration), or into this suite
 * (LoadConfiguration), which rejects a changed set of outputs. GetConfigurationString goes the
 * other way: it picks a transform by assay, copies these settings into the transform's default
 * parameters, and embeds this suite serialized as text. Checked output flags become summary
 * measurements.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Pellalin.Analysis.Logic.AnalysisSettings;
using Pellalin.Transforms;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;

namespace Pellalin.Analysis.Logic
{
    /// <summary>
    /// The suite serves as the analysis, its ROI settings and its only step at once; Steps holds
    /// just this instance.
    /// </summary>
    [SuppressMessage( "StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "Reviewed. Suppression is OK here." )]
    [SuppressMessage( "Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix" )]
    public class AnalysisConfigurationSuite : ParameterSuite, IMiniMaxAnalysis, IAnalysisRoiSettings, IMiniMaxAnalysisStep
    {
        /// <summary>
        /// Id under which the output-flag collection is created.
        /// </summary>
        private const string _OutputParametersId = "OutputParameters";
        /// <summary>
        /// Id searched for first by _ParseApplicationParameters.
        /// </summary>
        private const string _ApplicationParametersId = "ApplicationParameters";

        /// <summary>
        /// Public ids under which the two percent parameters are created.
        /// </summary>
        public const string LowThresholdPercentId = "LowThresholdPercent";
        public const string HighThresholdPercentId = "HighThresholdPercent";
        
        // To support cell proliferation object sizes review
        public const double ObjectSizeLimitUMSquared = 5000 * 1000;
        // This number is derived from PELLALIN legacy specification for Cell Count
        public const double CountCellsWidthLimit = 2000.0;
        //legacy suite stuff starts here
        List<String> _assayTitles;
        
        /// <summary>
        /// Gets the assay title for the selected analysis technique.
        /// </summary>
        public ReadOnlyCollection<string> AssayTitles
        {
            get
            {
                // Built on first access in a fixed order; later calls reuse the same list and wrap
                // it in a new read-only view each time.
                if (_assayTitles==null)
                {

                    _assayTitles = new List<string>();
                    _assayTitles.Add(UserStrings.AssaySelection_CellCount);
                    _assayTitles.Add(UserStrings.AssaySelection_CellProliferation);
                    _assayTitles.Add(UserStrings.AssaySelection_MarkerExpression);

            }

                return new ReadOnlyCollection<string>(_assayTitles);
        }}


        /// <summary>
        /// Gets the output parameters for this analysis technique.
        /// </summary>
        [SuppressMessage( "Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures" )]
        public SelectableCollectionParameter<ValueParameter<bool>> OutputParameters { get; private set; }

        /// <summary>
        /// Stored by the public constructor, handed on by Clone and exposed through
        /// AnalysisInputParameters; it stays null when the internal constructor is used.
        /// </summary>
        private readonly IAnalysisInputParameters _analysisInputParameters;
        /// <summary>
        /// Chains to the parameterless constructor, so every parameter exists before the input
        /// parameters are stored.
        /// </summary>
        public AnalysisConfigurationSuite(IAnalysisInputParameters analysisInputParameters) : this()
        {
            _analysisInputParameters = analysisInputParameters;
        }

        internal AnalysisConfigurationSuite()
            : base( "AnalysisConfigurationSuite" )
        {
            // Steps holds only this suite, so GetStep<T> returns this suite when it implements T
            // and the default of T otherwise.
            Steps = new List<IMiniMaxAnalysisStep>() { this };
            // -1 marks that no legacy raw threshold was loaded; LoadConfiguration copies these
            // values into the intensities only when they differ from -1.
            _LowThresholdValue = ValueParameter<int>.Create( this, "LowThresholdValue", string.Empty, string.Empty, -1 );

            // This is needed to make legacy Cell Count work without thresholding
            _LowThresholdValue.SetIsPersistent( true );
            
            _HighThresholdValue = ValueParameter<int>.Create( this, "HighThresholdValue", string.Empty, string.Empty, -1 );

            // This is needed to make legacy Cell Count work without thresholding
            _HighThresholdValue.SetIsPersistent( true );

            // Intensities are raw values limited to 0..65535, defaulting to 0 and 4095.
            _LowThresholdIntensity =
                ValueParameter<double>.Create( this, "LowThresholdIntensity", string.Empty, string.Empty, Facets.None, 0,
                                               new FixedLimitDouble( 0, 65535 ) );
            _HighThresholdIntensity =
                ValueParameter<double>.Create( this, "HighThresholdIntensity", string.Empty, string.Empty, Facets.None,
                                               4095, new FixedLimitDouble( 0, 65535 ) );

            // Percents are limited to 0..100 and default to 0 and 100; the percent setters below
            // also rewrite the matching intensity.
            _LowThresholdPercent =
                ValueParameter<double>.Create( this, LowThresholdPercentId, string.Empty, string.Empty, Facets.None, 0,
                                               new FixedLimitDouble( 0, 100 ) );
            _HighThresholdPercent =
                ValueParameter<double>.Create( this, HighThresholdPercentId, string.Empty, string.Empty, Facets.None, 100,
                                               new FixedLimitDouble( 0, 100 ) );

            // Maximum defaults to 5,000,000 and minimum to 0.
            AbsoluteMaximumObjectSize =
                ValueParameter<double>.Create( this, "AbsoluteMaximumObjectSize", string.Empty, string.Empty, ObjectSizeLimitUMSquared );
            AbsoluteMaximumObjectSize.SetIsPersistent( true );
            AbsoluteMinimumObjectSize =
                ValueParameter<double>.Create( this, "AbsoluteMinimumObjectSize", string.Empty, string.Empty, 0 );
            AbsoluteMinimumObjectSize.SetIsPersistent( true );

            // Created as false, but the handler call further down sets it to true for the default
            // CellProliferation assay.
            FilterResultsOnObjectSize =
                ValueParameter<bool>.Create( this, "FilterResultsOnObjectSize", string.Empty, string.Empty, false );
            FilterResultsOnObjectSize.SetIsPersistent( true );
            // Defaults to 100 within 1..4095; it becomes the Intensity of the count-cells
            // transform.
            LocalThreshold = ValueParameter<int>.Create( this, "LocalThreshold", string.Empty, string.Empty, Facets.None,
                                                         100, new FixedLimitInt( 1, 4095 ) );
            // Widths are limited to 1..32767, with defaults of 20 for the maximum and 4 for the
            // minimum.
            MaxWidth = ValueParameter<double>.Create( this, "MaxWidth", string.Empty, string.Empty, Facets.None, 20,
                                                      new FixedLimitDouble( 1, 32767 ) );
            MinWidth = ValueParameter<double>.Create( this, "MinWidth", string.Empty, string.Empty, Facets.None, 4,
                                                      new FixedLimitDouble( 1, 32767 ) );
            MinWidth.SetIsPersistent( true );

            // Default assay is CellProliferation.
            SelectedAssay =
                FixedEnumParameter<Assay>.Create( this, "SelectedAssay", string.Empty, string.Empty,
                                                  (int)Assay.CellProliferation );
            SelectedAssay.SetIsPersistent( true );

            // Must run before the dependency is registered and before the handler call, since both
            // read OutputParameters.
            _InitializeOutputParameters();

            // So that we will update the settings
            OutputParameters.AddDependencyOn( SelectedAssay, _HandleSelectedAssayChanged );

            // ROIs are copied into the transform parameters and by Clone.
            WellRois = CollectionParameter<SiteRoi>.Create( this, "WellRois", string.Empty, string.Empty );
            // Called directly once so the initial flags match the default assay: only "Total Area"
            // is checked, it is the selected parameter, and FilterResultsOnObjectSize becomes
            // true.
            _HandleSelectedAssayChanged( Facets.Value );

            // Unlike the parameters above, Name, IsPresent and SharedDisplaySettings are created
            // with a null owner.
            Name = ValueParameter<string>.Create( null, "AnalysisName", "Pellalin Analysis", "Pellalin Analysis", string.Empty );

            // Add this back or GetDefaultAnalysisConfigurationSuite NCA Analysis will crash [FogBugz 28896]
            IsPresent = ValueParameter<bool>.Create( null, "IsActive", string.Empty, string.Empty, true );

            // Every suite built here reports the Legacy analysis type.
            AnalysisType = FixedEnumParameter<AnalysisType>.Create( this, "AnalysisTypeId", string.Empty, string.Empty,
                                     (int) Pellalin.Analysis.Logic.AnalysisType.Legacy );

            SharedDisplaySettings = ValueParameter<string>.Create(null, "SharedDisplaySettingsId", string.Empty,
                                                                  string.Empty, string.Empty);
        }

        /// <summary>
        /// Creates six persistent flags, all false at first. Their ids are the keys used by the
        /// assay handler, s_defaultForAssay, Clone and _OutputParameterToSummaryMeasurement, so
        /// renaming one breaks those lookups.
        /// </summary>
        private void _InitializeOutputParameters()
        {
            OutputParameters = SelectableCollectionParameter<ValueParameter<bool>>.Create( this, _OutputParametersId, string.Empty, string.Empty );

            OutputParameters.SetIsPersistent( true );
            
            _AddOutputParameter( "Cell Count", UserStrings.SummaryParameter_TotalCellsDisplayName, UserStrings.SummaryParameter_TotalCellsDescription );
            _AddOutputParameter( "Total Area", UserStrings.SummaryParameter_PercentageCoveredAreaDisplayName, UserStrings.SummaryParameter_PercentageCoveredAreaDescription );
            _AddOutputParameter( "Average Area", UserStrings.SummaryParameter_AverageAreaDisplayName, UserStrings.SummaryParameter_AverageAreaDescription );
            _AddOutputParameter( "Average Intensity", UserStrings.SummaryParameter_AverageIntensityDisplayName, UserStrings.SummaryParameter_AverageIntensityDescription );
            _AddOutputParameter( "Total Integrated Intensity", UserStrings.SummaryParameter_TotalIntegratedIntensityDisplayName, UserStrings.SummaryParameter_TotalIntegratedIntensityDescription );
            _AddOutputParameter( "Average Integrated Intensity", UserStrings.SummaryParameter_AverageIntegratedIntensityDisplayName, UserStrings.SummaryParameter_AverageIntegratedIntensityDescription );

        }

        /// <summary>
        /// Each flag is created with a null owner and only then added to the collection.
        /// </summary>
        private void _AddOutputParameter( string id, string displayName, string description )
        {
            var param = ValueParameter<bool>.Create( null, id, displayName, description, false );
            param.SetIsPersistent( true );
            OutputParameters.Add( param );
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public double GetLowThresholdPercent()
        {
            return _LowThresholdPercent.GetValue();
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public double GetHighThresholdPercent()
        {
            return _HighThresholdPercent.GetValue();
        }

        /// <summary>
        /// Stores the percent, then derives the intensity as the 12-bit conversion of the percent
        /// minus offset; with an offset of 0 the intensity is the plain conversion. The high setter
        /// works the same way.
        /// </summary>
        public void SetLowThresholdPercent(double newValue, int offset)
        {
            _LowThresholdPercent.SetValue(newValue);
            _LowThresholdIntensity.SetValue(AnalysisUtility.ConvertPercentTo12BitIntensity(newValue) - offset);
        }

        public void SetHighThresholdPercent(double newValue, int offset)
        {
            _HighThresholdPercent.SetValue(newValue);
            _HighThresholdIntensity.SetValue(AnalysisUtility.ConvertPercentTo12BitIntensity(newValue) - offset);
        }

        /// <summary>
        /// Looks up the default output id for the assay and marks that flag as the selected item.
        /// It then sets FilterResultsOnObjectSize and checks exactly one flag. For CellCount,
        /// filtering turns off and only "Cell Count" stays checked; for the other two assays
        /// filtering turns on.
        /// </summary>
        private void _HandleSelectedAssayChanged( Facets facets )
        {
            Assay assay = SelectedAssay.EnumValue;
            string selectedOutputParameterName;
            ValueParameter<bool> selectedParameter = null;
            // An assay missing from the map selects null; such an assay then reaches the default
            // case and throws after the selection has already changed.
            if ( s_defaultForAssay.TryGetValue( assay, out selectedOutputParameterName ) )
            {
                selectedParameter = OutputParameters[selectedOutputParameterName];
            }

            // Adjust the selected parameter, but we don't modify the flags (yet)
            OutputParameters.SelectParameter( selectedParameter );

            // The cases repeat s_defaultForAssay, so the selected item and the checked flag name
            // the same output.
            var parametersToSelect = new List<ValueParameter<bool>>();
            switch ( assay )
            {
                case Assay.CellCount:
                    FilterResultsOnObjectSize.SetValue( false );
                    parametersToSelect.Add( OutputParameters["Cell Count"] );
                    break;
                case Assay.CellProliferation:
                    FilterResultsOnObjectSize.SetValue( true );
                    parametersToSelect.Add( OutputParameters["Total Area"] );
                    break;
                case Assay.MarkerExpression:
                    FilterResultsOnObjectSize.SetValue( true );
                    parametersToSelect.Add( OutputParameters["Average Integrated Intensity"] );
                    break;
                default:
                    throw new NotSupportedException( UserStrings.Error_AssayNotSupported );
            }
            
            // Now make the switch.
            foreach ( ValueParameter<bool> parameter in OutputParameters )
            {
                parameter.SetValue( parametersToSelect.Contains( parameter ) );
            }
        }

        /// <summary>
        /// Creates a suite through the public constructor, so its flags start from the default
        /// assay, then copies values across. Only the parameters listed here, the ROIs and the
        /// output flags are copied; the rest keep the values the new suite's constructor gives
        /// them, and ChannelName is not carried over.
        /// </summary>
        public AnalysisConfigurationSuite Clone()
        {
            var clone = new AnalysisConfigurationSuite(_analysisInputParameters);
            // The assay is copied first and the flags last, so any flag reset by the assay handler
            // is overwritten with the source's flags.
            clone.SelectedAssay.Value = SelectedAssay.Value;
            clone._HighThresholdIntensity.Value = _HighThresholdIntensity.Value;
            clone._LowThresholdIntensity.Value = _LowThresholdIntensity.Value;
            clone._HighThresholdPercent.Value = _HighThresholdPercent.Value;
            clone._LowThresholdPercent.Value = _LowThresholdPercent.Value;
            clone.AbsoluteMinimumObjectSize.Value = AbsoluteMinimumObjectSize.Value;
            clone.AbsoluteMaximumObjectSize.Value = AbsoluteMaximumObjectSize.Value;
            clone.LocalThreshold.Value = LocalThreshold.Value;
            clone.MaxWidth.Value = MaxWidth.Value;
            clone.MinWidth.Value = MinWidth.Value;

            clone.WellRois.CopyValuesFrom(WellRois);

            foreach (ValueParameter<bool> outputParameter in OutputParameters)
            {
                // Flags are matched by ID; both suites built the same six ids in their
                // constructors.
                clone.OutputParameters[outputParameter.ID].Value = outputParameter.Value;
            }

            return clone;
        }

        /// <summary>
        /// The suite's own element is stored as XML text in the application parameters item. The
        /// id "ApplicationParameters" is tried first, and "ApplicationParametersId" only when no
        /// element carries the first id. Returns null when that item is missing or empty.
        /// </summary>
        private static XElement _ParseApplicationParameters(XContainer container)
        {
            var item = AnalysisHelper.FindDescendantElement(container, _ApplicationParametersId) ??
                       AnalysisHelper.FindDescendantElement(container, "ApplicationParametersId");
            return item != null && !string.IsNullOrEmpty(item.Value) ? XElement.Parse(item.Value) : null;
        }

        /// <summary>
        /// Parses the whole configuration and fills a fresh suite from the embedded element when
        /// one exists, otherwise leaving the defaults. Malformed XML throws from XElement.Parse,
        /// and nothing here catches it.
        /// </summary>
        public static AnalysisConfigurationSuite GetAnalysisFromConfiguration(string fullConfiguration)
        {
            // FogBugz 39226 [Changing output value doesn't affect repopulation]
            var xelement = XElement.Parse(fullConfiguration);

            AnalysisConfigurationSuite returnValue = new AnalysisConfigurationSuite();
            var xElement = _ParseApplicationParameters(xelement);
            if (xElement != null)
            {
                returnValue.FromXml(xElement);
            }

            // The suite returned is the clone, built with null input parameters, so only values
            // that Clone copies reach the caller.
            returnValue = returnValue.Clone();
            return returnValue;
        }

        /// <summary>
        /// Loads this suite in place, applies legacy raw thresholds, and then checks that the set
        /// of output ids did not change.
        /// </summary>
        public void LoadConfiguration(XElement xmlElement)
        {
          // Ids are captured before FromXml so the set loaded from the configuration can be
          // compared with the set this suite was built with.
          List<string> ListCurrOutputParametersID = OutputParameters.Select(p=>p.ID).ToList();
          
          XElement outputParameters;
             try
            {
                // When the application parameters item is missing or empty, nothing is loaded.
                outputParameters = _ParseApplicationParameters(xmlElement);
                if (outputParameters != null)
                {
                    FromXml(outputParameters);
                }
            }
            catch (FileFormatException ex)
            {
                // Only FileFormatException is wrapped; other exceptions, such as an XmlException
                // from parsing the embedded text, propagate unchanged.
                throw new PellalinAnalysisAppLogicFailureException(UserStrings.Error_BadAnalysisConfiguration, ex);
            }

            // A legacy raw value overrides the intensity but leaves the percent as it was: a
            // loaded LowThresholdValue of 300 sets LowThresholdIntensity to 300.
            if (_LowThresholdValue.GetValue() != -1)
            {
                _LowThresholdIntensity.SetValue(_LowThresholdValue.GetValue());
            }

            if (_HighThresholdValue.GetValue() != -1)
            {
                _HighThresholdIntensity.SetValue(_HighThresholdValue.GetValue());
            }

            // Except is a set difference taken in both directions, so an added, removed or renamed
            // id fails the load, while reordering does not. The exception comes after the values
            // were already loaded into this suite.
            var newModifiedCurrOutputParametersID = OutputParameters.Select(p => p.ID);
            var changedOutputParameters = newModifiedCurrOutputParametersID.Except(ListCurrOutputParametersID);
            var changedOutputParameters2 = ListCurrOutputParametersID.Except(newModifiedCurrOutputParametersID);

            if (changedOutputParameters.Any() || changedOutputParameters2.Any())
            {
                throw new PellalinAnalysisAppLogicFailureException(UserStrings.Error_IncompatibleAnalysisConfiguration);
            }
        }
  
        /// <summary>
        /// Returns the sequence unchanged; no sorting happens.
        /// </summary>
        public IEnumerable<SummaryMeasurementInfo> GetSortedSummaryMeasurements(
            IEnumerable<SummaryMeasurementInfo> availableSummaryMeasurements)
        {
            return availableSummaryMeasurements;
        }

        public string GetConfigurationString()
        {

            // Stays null when the transform is not in the catalog or the assay matches no case.
            TransformParameters actualTransformParameters = null;

            switch ( SelectedAssay.EnumValue )
            {
                case Assay.CellProliferation:
                case Assay.MarkerExpression:
                    // CellProliferation and MarkerExpression share the segmentation transform and
                    // differ only in the output flags their assay selects.
                    ITransformFunction markerExpressionTransform =
                        TransformCatalog.Catalog.GetTransformByUniqueId( "PellalinSegmentationTransform" );
                    if ( markerExpressionTransform != null )
                    {
                        actualTransformParameters = markerExpressionTransform.CreateDefaultParameterList();
                        // Copy in the well-specific ROIs
                        _UpdateParameters( actualTransformParameters );
                    }
                    break;
                case Assay.CellCount:
                    // Count cells uses its own transform and gets widths and threshold instead of
                    // intensity offsets.
                    ITransformFunction cellCountTransform =
                        TransformCatalog.Catalog.GetTransformByUniqueId( "PellalinCountCells" );
                    if ( cellCountTransform != null )
                    {
                        actualTransformParameters = cellCountTransform.CreateDefaultParameterList();
                        _UpdateCountCellsParameters(actualTransformParameters);
                    }
                    break;
            }

            // Only Pellalin input parameters receive the ROIs and the serialized suite. Other
            // parameter types are serialized without them.
            if ( actualTransformParameters != null &&
                 actualTransformParameters.InputParameters is PellalinTransformInputParameters )
            {

                // serailize the parameter into xml and transform to string and store to Application.Parameters string param
                // Copy the well-specific ROIs - legacy approach
                ((PellalinTransformInputParameters)(actualTransformParameters.InputParameters)).WellRois.CopyValuesFrom(WellRois);

                // Serialized after the ROIs are copied. The text goes into ApplicationParameters,
                // the item _ParseApplicationParameters later reads back into a suite.
                var xstr = MiniMaxAnalysisBase.XmlToString( this );
                PellalinTransformInputParameters transParameters =
                    actualTransformParameters.InputParameters as PellalinTransformInputParameters;
                transParameters.ApplicationParameters.SetValue( xstr );
            }
            
            // The outer transform parameters are serialized with the suite text embedded inside
            // them.
            return MiniMaxAnalysisBase.XmlToString( actualTransformParameters );
        }

        /// <summary>
        /// The cast throws InvalidCastException if the input parameters are not count-cells
        /// parameters. Each value is passed through its parameter's limiter before it is written.
        /// </summary>
        private void _UpdateCountCellsParameters( TransformParameters parameters )
        {
            // Update Count Cells Parameters with UI values
            var cellCountParams = (CountCellsInputParameters)parameters.InputParameters;
            // Clamped to 1..4095 by the LocalThreshold limiter before the cast to int.
            cellCountParams.Parameters.Intensity.SetValue( (int)LocalThreshold.Limiter.LimitValue( LocalThreshold.GetValue() ) );


            // For example, MinWidth 0.5 is clamped to 1.
            double min = (double)MinWidth.Limiter.LimitValue( MinWidth.GetValue() );
            // In the MM8 settings simulator the minimum is 1.0 and the maximum is 2000 for a 20x10 field of view
            cellCountParams.Parameters.ApproximateMinimumWidth.SetValue( min );

            double currentMaxWidth = (double)MaxWidth.Limiter.LimitValue( MaxWidth.GetValue() );
            // In legacy guidance, 2000 microns is the largest width reported by the Count Cells Transform
            // Fogbugz ~82369; The guidance value of 2000 was picked up from legacy setting simulator.
            // The max width value of the Count Cells Transform is set to 2000 microns. This guidance value
            // ensures to capture all cells.
            // However the default value was replaced by UI defaults of 20.
            currentMaxWidth = Math.Max( currentMaxWidth, min + 1 );
            // Don't use LERP here as the user selected value must be honored.
            cellCountParams.Parameters.ApproximateMaximumWidth.SetValue( currentMaxWidth );

            // Change only if a new image name is provided.
            if ( !string.IsNullOrEmpty( ChannelName ) )
            {
                // Only the first input image name is replaced, so the list must already contain an
                // entry.
                parameters.InputImageNames[0].SetValue(ChannelName);
            }
        }

        /// <summary>
        /// A plain property, not a persisted parameter, so it is not part of the serialized suite.
        /// </summary>
        public string ChannelName { get; set; }

        /// <summary>
        /// The cast throws if the transform's input parameters are not segmentation parameters.
        /// </summary>
        private void _UpdateParameters( TransformParameters parameters )
        {
            // Copy the legacy segmentation settings into the settings class

            var settings = (SegmentationTransformParameters)parameters.InputParameters;
            settings.Inclusive.SetValue(true);
            // The casts truncate the intensities: 4095.7 becomes 4095.
            settings.LowThresholdOffset.SetValue( (int)_LowThresholdIntensity.GetValue() );
            settings.HighThresholdOffset.SetValue( (int)_HighThresholdIntensity.GetValue() );
            settings.ExcludeTouchingEdgeObjects.SetValue( false );
        }


        /// <summary>
        /// CellProliferation is already the constructor's default assay, so setting it again leaves
        /// the suite as the constructor built it.
        /// </summary>
        public static AnalysisConfigurationSuite GetDefaultAnalysisConfigurationSuite(IAnalysisInputParameters analysisInputParameters)
        {

            var analysisDefaultSuite = new AnalysisConfigurationSuite(analysisInputParameters)
                                           {
                                               SelectedAssay = {EnumValue = Assay.CellProliferation}
                                           };
            return analysisDefaultSuite;
        }

        internal static AnalysisConfigurationSuite CreateLegacy63Analysis( string configurationXml, IAnalysisInputParameters analysisInputParameters )
        {
            // A null or empty configuration gives the default suite with the given input
            // parameters; any other value is parsed through GetAnalysisFromConfiguration.
            var analysisConfigurationParameters = string.IsNullOrEmpty(configurationXml) ? GetDefaultAnalysisConfigurationSuite(analysisInputParameters) : GetAnalysisFromConfiguration(configurationXml);

            return analysisConfigurationParameters;
        }

        /// <summary>
        /// Gets a value parameter whether or not this analysis is meant to operate on a selected site or fov.
        /// </summary>
        public ValueParameter<bool> IsPresent { get; private set; }

        /// <summary>
        /// Gets all of the parameters that make up this analysis.
        /// </summary>
        public IAnalysisInputParameters AnalysisInputParameters { get { return _analysisInputParameters;} }

        /// <summary>
        /// Summary measurements come from the output flags, so there is nothing to update here.
        /// </summary>
        public void UpdateAvailableSummaryMeasurements(IAnalysisInputParameters inputParameters)
        {
            // No-op.
        }

        public IEnumerable<ISummaryMeasurement> BuildCollectionOfSummaryMeasurements()
        {
            // Unchecked flags map to null and are dropped; the list is materialized so later flag
            // changes do not alter it.
            return OutputParameters.Select(_OutputParameterToSummaryMeasurement).Where(m => m != null).ToList();
        }

        private ISummaryMeasurement _OutputParameterToSummaryMeasurement(ValueParameter<bool> outputParameter)
        {
            // A null or unchecked flag yields no measurement.
            if ( outputParameter == null || !outputParameter.GetValue() )
            {
                return null;
            }

            // Copied from CountCells output parameters factory
            if ( outputParameter.ID == "Cell Count" )
            {
                // "Cell Count" becomes an integer count over "Area"; every other checked flag is
                // built by id through CreateSummaryMeasurement.
                return new StandardSummaryMeasurement( outputParameter.DisplayName, SummaryDataType.Integer, "Area", SummaryStatisticType.Count, null );
            }

            return MiniMaxAnalysisBase.CreateSummaryMeasurement( outputParameter.ID, 0, outputParameter.DisplayName,
                                                                 string.Empty );
        }

        /// <summary>
        /// Gets a flag indicating whether or not ROIs are supported for this analysis. This flag determines whether
        /// or not the ROI button is displayed when editing an analysis.
        /// </summary>
        public bool AreRoisSupported { get { return true; }}

        /// <summary>
        /// Resets the ROI for this analysis.
        /// </summary>
        public void ResetRoi()
        {
// ReSharper disable UseIndexedProperty -- WellRois are not indexed
            WellRois.Clear();
// ReSharper restore UseIndexedProperty

        }

        /// <summary>
        /// Gets a flag indicating whether or not an ROI has been specified for this analysis. If that is the case,
        /// then we will need to acquire the full extent of the display region during acquisition.
        /// </summary>
        public bool IsRoiSpecified
        {
            // True only when the collection exists and holds at least one ROI.
            get
            {
// ReSharper disable once UseIndexedProperty -- WellRois are not indexed
// ReSharper disable once ConvertPropertyToExpressionBody
                return WellRois != null && WellRois.Any();
            }
        }

        private NoUiValueParameter<double> _wavelength;
        public ValueParameter<double> SelectedWavelengthForFind
        {
            // Created on the first get with id "wavelengthId" and value 0.0; every later get
            // returns the same instance.
            get { return _wavelength ?? (_wavelength = NoUiValueParameter<double>.Create(this, "wavelengthId", 0.0)); }
        }

        public bool HasWavelengthSelection
        {
            // No wavelength choice is offered, even though SelectedWavelengthForFind returns a
            // parameter.
            get { return false; }
        }

        public T GetStep<T>()
        {
            // Steps holds only this suite, so the result is either this suite or the default of T.
            return Steps.OfType<T>().FirstOrDefault();
        }

        public ValueParameter<string> Name { get; private set; }
        public FixedEnumParameter<AnalysisType> AnalysisType { get; private set; }
        public ValueParameter<string> SharedDisplaySettings { get; private set; }
        public bool IsClassificationEnabled { get { return false; } }
        public IList<IMiniMaxAnalysisStep> Steps { get; private set; }

        public IValidationResponse GetValidationState(double selectedWavelengthForFind, IAnalysisInputParameters currentAvailableWavelengths)
        {
            // Always reports valid, whatever wavelength or inputs are passed.
            return ValidationResponse.ValidResponse;
        }

        /// <summary>
        /// These three return null, so callers must handle a missing value.
        /// </summary>
        public SelectableCollectionParameter<SummaryMeasurementInfo> AvailableSummaryMeasurements { get { return null; } }
        public ValueParameter<string> SegmentationSettingSource { get { return null; } }
        public ValueParameter<string> SegmentationSettingDateTime { get { return null; } }

        /// <summary>
        /// Changing it runs _HandleSelectedAssayChanged through the dependency registered in the
        /// constructor.
        /// </summary>
        public FixedEnumParameter<Assay> SelectedAssay { get; private set; }

        // Below are settings exposed by this class; no settings class
        private ValueParameter<int> _LowThresholdValue { get; set; }
        /// <summary>
        /// Legacy raw thresholds; -1 means no value was loaded.
        /// </summary>
        private ValueParameter<int> _HighThresholdValue { get; set; }

        /// <summary>
        /// Written by the percent setters together with the intensities.
        /// </summary>
        private ValueParameter<double> _LowThresholdPercent { get; set; }
        private ValueParameter<double> _HighThresholdPercent { get; set; }

        /// <summary>
        /// Raw intensities written by the percent setters and by legacy values, and read by
        /// _UpdateParameters as threshold offsets.
        /// </summary>
        private ValueParameter<double> _LowThresholdIntensity { get; set; }
        private ValueParameter<double> _HighThresholdIntensity { get; set; }

        public ValueParameter<double> AbsoluteMaximumObjectSize { get; private set; }
        public ValueParameter<double> AbsoluteMinimumObjectSize { get; private set; }
        public ValueParameter<bool> FilterResultsOnObjectSize { get; private set; }
        public ValueParameter<int> LocalThreshold { get; private set; }
        public ValueParameter<double> MaxWidth { get; private set; }
        public ValueParameter<double> MinWidth { get; private set; }
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly")]
        public CollectionParameter<SiteRoi> WellRois { get; private set; }
        
        /// <summary>
        /// Maps each supported assay to the output id selected in OutputParameters; an assay
        /// without an entry gets a null selection.
        /// </summary>
        private static readonly Dictionary<Assay, string> s_defaultForAssay = new Dictionary<Assay, string>
                                                              {
                                                                  { Assay.CellCount, "Cell Count" },
                                                                  { Assay.CellProliferation, "Total Area" },
                                                                  { Assay.MarkerExpression, "Average Integrated Intensity" }
                                                              };

    }
}
