/*
 * Moves summary-measurement selections between an analysis and a flat list of attributes.
 * SetMeasurementAttributesParameter fills a collection parameter from the analysis's sorted
 * summary measurements. GetAnalysisMeasurementAttributes reads them back: first from the
 * "SummaryMeasurementAttributesId" parameter in the configuration XML, otherwise by building the
 * analysis and reading its legacy output parameters or its summary measurements. The lists built
 * from an analysis end with a "No Measurements" entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BelleRo.Utilities.Parameters;

namespace Pellalin.Analysis.Logic.AnalysisSettings
{
    /// <summary>
    /// Parses measurement attributes from MiniMax configuration that is passed.
    /// </summary>
    public class MeasurementAttributeParser
    {
        /// <summary>
        /// Sets the measurement attributes parameter.
        /// </summary>
        /// <param name="analysis">The analysis.</param>
        /// <param name="measurementAttributesParameter">The measurement attributes parameter.</param>
        /// <exception cref="System.ArgumentNullException">
        /// analysis
        /// or
        /// measurementAttributesParameter
        /// </exception>
        public static void SetMeasurementAttributesParameter(MiniMaxAnalysisBase analysis, CollectionParameter<Transforms.MeasurementAttributeParameter> measurementAttributesParameter)
        {
            if (analysis == null)
                throw new ArgumentNullException("analysis");
            if (measurementAttributesParameter == null)
                throw new ArgumentNullException("measurementAttributesParameter");

            // Clearing first means repeated calls replace the entries instead of appending
            // duplicates.
            measurementAttributesParameter.Clear();

            bool noTypesSelected = false;

            // Entries are added in the order returned by GetSortedSummaryMeasurements.
            var summaryMeasurements = analysis.GetSortedSummaryMeasurements(analysis.AvailableSummaryMeasurements);

            foreach (var measurement in summaryMeasurements)
            {
                // The ID is the bracketed, space-free form of the name, for example "Mean Area"
                // becomes "[MeanArea]", matching the IDs built in _ParseMiniMaxAnalysisAttributes.
                var attributeMeasurement = new Transforms.MeasurementAttributeParameter(measurement.Name.GetValue(), measurement.Name.GetValue().MakeID(), measurement.IsSelected.GetValue());
                measurementAttributesParameter.Add(attributeMeasurement);

                // The flag becomes true as soon as any measurement is selected, and stays false
                // for an empty or fully unselected list.
                if (measurement.IsSelected.GetValue())
                    noTypesSelected = true;
            }

            // The "No Measurements" entry is always appended last, after the real measurements.
            Transforms.MeasurementAttributeParameter noTypesAttribute = new Transforms.MeasurementAttributeParameter("No Measurements", "No Measurements".MakeID(), noTypesSelected);
            measurementAttributesParameter.Add(noTypesAttribute);
        }

        /// <summary>
        /// Returns null for a null analysis, and otherwise picks the reader that matches the
        /// analysis type.
        /// </summary>
        private static ICollection<IMeasurementAttributeProperty> _GetAttributesFromAnalysis(IMiniMaxAnalysis analysis)
        {
            if (analysis == null)
            {
                return null;
            }

            var legacyAnalysis = analysis as AnalysisConfigurationSuite;
            if (legacyAnalysis == null)
            {
                return _ParseMiniMaxAnalysisAttributes(analysis);
            }

            return _ParseAttributesFromLegacyAnalysis(legacyAnalysis);
        }

        /// <summary>
        /// Gets the analysis measurement attributes from a MiniMax configuration file.
        /// </summary>
        /// <param name="settingConfiguration">The setting configuration.</param>
        /// <returns>Collection of IMeasurementAttridbute</returns>
        public ICollection<IMeasurementAttributeProperty> GetAnalysisMeasurementAttributes(string settingConfiguration)
        {
            // The stored parameter in the configuration is tried first, and the analysis is built
            // only when that parameter is absent.
            var measurements = _TryParseAttributeFromString(settingConfiguration);

            if (measurements == null)
            {
                var manager = new MiniMaxAnalysisManager();
                // The fallback can return null if the manager leaves ActiveAnalysis null, or if a
                // legacy suite has no output parameters.
                manager.CreateAnalysis(settingConfiguration, null);
                measurements = _GetAttributesFromAnalysis(manager.ActiveAnalysis);
                return measurements;
            }

            return measurements;
        }

        /// <summary>
        /// Tries to parse from string.  This assumes this is a summary only version of the configuration string.
        /// It choses to use that version to speed up the parsing by not requiring the MiniMax SDK to instantiate settings.
        /// </summary>
        /// <param name="configurationString">The analysis summary string.</param>
        /// <returns></returns>
        private ICollection<IMeasurementAttributeProperty> _TryParseAttributeFromString(string configurationString)
        {
            if (string.IsNullOrEmpty(configurationString))
            {
                return null;
            }

            // Malformed XML throws here instead of returning null, so it does not reach the
            // fallback.
            var xElement = XElement.Parse(configurationString);

            var xmlElement = MiniMaxAnalysisBase.GetXmlForParameter(xElement, "SummaryMeasurementAttributesId");
            if (xmlElement == null)
            {
                return null;
            }

            // The collection is created without a parent suite only to deserialize the stored XML
            // into typed entries.
            var parameter = CollectionParameter<Transforms.MeasurementAttributeParameter>.Create(null, "SummaryMeasurementAttributesId", string.Empty, string.Empty);
            parameter.FromXml(xmlElement);

            var collection = new System.Collections.ObjectModel.Collection<IMeasurementAttributeProperty>();
            foreach (var attribute in parameter)
            {
                // Stored entries are copied with their saved IDs, and the base constructor strips
                // spaces from those IDs again.
                MeasurementAttributeProperty uiProperty = new MeasurementAttributeProperty(attribute.Name.GetValue(), attribute.MeasurementId.GetValue(), attribute.IsSelected.GetValue());
                collection.Add(uiProperty);
            }

            return collection;
        }

        /// <summary>
        /// Lists each non-null output parameter by display name and ID, with its boolean value as
        /// the selection state.
        /// </summary>
        private static ICollection<IMeasurementAttributeProperty> _ParseAttributesFromLegacyAnalysis(AnalysisConfigurationSuite analysis)
        {
            if (analysis.OutputParameters == null)
            {
                // Null output parameters give a null list rather than one holding only the "No
                // Measurements" entry.
                return null;
            }

            var attributes = new List<IMeasurementAttributeProperty>();

            IEnumerable<MeasurementAttributeProperty> convertedMeasurements = analysis.OutputParameters.Where(p => p != null).Select(p => new MeasurementAttributeProperty(p.DisplayName, p.ID, p.GetValue()));
            attributes.AddRange(convertedMeasurements);

            // Like the line above, this skips null entries. Here the "No Measurements"
            // id is the plain text, without brackets.
            var anySelected = analysis.OutputParameters.Any(p => p != null && p.GetValue());
            attributes.Add(new MeasurementAttributeProperty("No Measurements", "No Measurements", anySelected));
            return attributes;
        }

        private static ICollection<IMeasurementAttributeProperty> _ParseMiniMaxAnalysisAttributes(IMiniMaxAnalysis analysis)
        {
            // IDs are made with MakeID, so they match those written by
            // SetMeasurementAttributesParameter for the same names.
            List<IMeasurementAttributeProperty> attributes = (from summary in analysis.GetSortedSummaryMeasurements(analysis.AvailableSummaryMeasurements)
                select new MeasurementAttributeProperty(summary.Name.GetValue(), summary.Name.GetValue().MakeID(), summary.IsSelected.GetValue())).Cast<IMeasurementAttributeProperty>().ToList();

            // As in SetMeasurementAttributesParameter, "No Measurements" is marked selected when
            // at least one real measurement is selected.
            bool anySelected = attributes.Any(a => a.IsSelected);
            attributes.Add(new MeasurementAttributeProperty("No Measurements", "No Measurements".MakeID(), anySelected));
            return attributes;
        }
    }
}
