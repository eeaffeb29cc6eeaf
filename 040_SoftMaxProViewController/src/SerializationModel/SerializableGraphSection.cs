/*
 * Moves a graph section's state between the view model and SerializableGraphSectionData in both
 * directions. The base-section fields, each plot, the global fit parameters and the appearance are
 * handed to the matching Serializable helpers. Export reads everything in one pass. Import takes
 * two passes: CopyFromDeserializedProperties rebuilds plots, fit settings and appearance, and
 * CopyPlotAxisDataFromDeserializedProperties must run later, once the document's columns exist,
 * because axis sources are looked up by experiment, group and column name. The second pass pairs
 * saved plots with rebuilt ones by name, so the plot names written in the first pass are what link
 * the two passes.
 */
using System.Linq;
using SerializedProperties = SoftMaxPro.DataPersistence;


namespace SoftMaxPro.ViewController.SerializationModel
{
    /// <summary>
    /// Collection of serialization-acceptable properties and methods of a group section.
    /// </summary>
    public static class SerializableGraphSection
    {
        /// <summary>
        /// Copies model properties to serializable properties of the data being exported.
        /// </summary>
        /// <param name="graphSection">Graph section instance which is the source of the serializable data and from the model.</param>
        /// <param name="serializableGraphSectionData">Serialized data that will be exported.</param>
        public static void CopyToSerializableProperties(GraphSection graphSection, SerializedProperties.SerializableGraphSectionData serializableGraphSectionData)
        {
            // Shared base-section fields are written first, and the graph-specific fields below
            // are added to the same data object.
            SerializableBaseSection.CopyToSerializableProperties(graphSection, serializableGraphSectionData);
            // The selected global fit is stored as both its option and its id, and import hands
            // the two back together to SetGlobalCurveFitSelection.
            serializableGraphSectionData.SelectedCurveFit = graphSection.SelectedGlobalCurveFit.Option;
            serializableGraphSectionData.SelectedCurveFitId = graphSection.SelectedGlobalCurveFit.Id;
            serializableGraphSectionData.SelectedGraphType = graphSection.SelectedGraphType;
            // Fit flags and confidence-interval settings are read from the underlying model
            // section, not from view-model properties; import writes them back through the
            // matching setters.
            serializableGraphSectionData.IsGlobalFit = graphSection.ModelGraphSection.GetPerformGlobalFit();
            serializableGraphSectionData.IsCalculateRelativePotencyConfidenceInterval = graphSection.ModelGraphSection.GetCalculateRelativePotencyConfidenceIntervals();
            serializableGraphSectionData.GraphTitle = graphSection.GraphTitle;
            serializableGraphSectionData.SelectedConfidenceIntervalMethod = graphSection.ModelGraphSection.GetConfidenceIntervalMethod();
            serializableGraphSectionData.ConfidenceLevelSignificance = graphSection.ModelGraphSection.GetConfidenceIntervalSignificance();
            serializableGraphSectionData.IsCalculateParameterDependencies = graphSection.ModelGraphSection.GetCalculateParameterDependencies();
            serializableGraphSectionData.ReferencePlotIndex = graphSection.ModelGraphSection.GetPLAReferencePlotIndex();
            // The expanded flag is stored as text, so true becomes "True"; import turns it back
            // with Convert.ToBoolean.
            serializableGraphSectionData.CurveFitResultExpanded = System.Convert.ToString(graphSection.IsCurveFitResultExpanded);

            // Each plot gets its own new data object, appended in the section's plot order;
            // SerializablePlot fills in its axes and per-plot fit parameters.
            foreach (GraphPlotVM plotVm in graphSection.Plots)
            {
                var serializablePlotData = new SerializedProperties.SerializablePlotData();
                SerializablePlot.CopyToSerializableProperties(plotVm, serializablePlotData);
                serializableGraphSectionData.Plots.Add(serializablePlotData);
            }
            if (graphSection.GlobalCurveFitParameters.Count > 0)
            {
                // Global fit parameters are saved in list order, and import restores them by
                // position, so this order must match the order of the list rebuilt on import.
                foreach (CurveFitParameter curveFitParameterInfo in graphSection.GlobalCurveFitParameters)
                {
                    var globalCurveFitParameterInfo = new SerializedProperties.SerializableCurveFitParameterInfo();
                    SerializableCurveFitParameterData.CopyToSerializableProperties(curveFitParameterInfo, globalCurveFitParameterInfo);
                    serializableGraphSectionData.GlobalFitParameters.Add(globalCurveFitParameterInfo);
                }
            }
            // A new appearance object is always created on export, so exported data never carries
            // a null GraphAppearanceData; import still accepts null.
            serializableGraphSectionData.GraphAppearanceData = new SerializedProperties.SerializableGraphAppearanceData();
            SerializableGraphAppearance.CopyToSerializableProperties(graphSection.GraphOptions, serializableGraphSectionData.GraphAppearanceData);
            serializableGraphSectionData.CalculateConfidenceBand = graphSection.GetCalculateConfidenceBand();
            serializableGraphSectionData.CalculatePredictionBand = graphSection.GetCalculatePredictionBand();
        }

        /// <summary>
        /// Copies the serialized properties of the data being imported to the group section model.
        /// </summary>
        /// <param name="deserializedGraphSectionData">Deserialized data to be used for copying.</param>
        /// <param name="graphSection">Graph section model instance which will have the copied data.</param>
        public static void CopyFromDeserializedProperties(SerializedProperties.SerializableGraphSectionData deserializedGraphSectionData, GraphSection graphSection)
        {
            // Runs the first import pass only: axis data sources are not set here and wait for
            // CopyPlotAxisDataFromDeserializedProperties.
            SerializableBaseSection.CopyFromDeserializedProperties(deserializedGraphSectionData, graphSection);
            // The global-fit flag and the fit selection are restored before the plots are rebuilt.
            graphSection.ModelGraphSection.SetPerformGlobalFit(deserializedGraphSectionData.IsGlobalFit);
            graphSection.SetGlobalCurveFitSelection(deserializedGraphSectionData.SelectedCurveFit,
                deserializedGraphSectionData.SelectedCurveFitId);
            // The section must already hold at least one plot, or ElementAt(0) throws, and only
            // that first plot is removed before the saved plots are added. With one existing plot
            // and two saved plots, the section ends with the two restored plots.
            graphSection.DeletePlot(graphSection.Plots.ElementAt(0));
            foreach (SerializedProperties.SerializablePlotData deserializedPlotData in deserializedGraphSectionData.Plots)
            {
                // AddNewPlot appends, so Last() is the plot just created; it receives the saved
                // data, including the name that the axis pass later matches on.
                graphSection.AddNewPlot(null);
                GraphPlotVM plotVm = graphSection.Plots.Last();
                SerializablePlot.CopyFromDeserializedProperties(deserializedPlotData, plotVm);
            }
            // Fit options are reset after all plots exist, and the global parameter list is read
            // only after this reset, so the restored values land on the list the reset leaves
            // behind.
            graphSection.ResetCurveFitOptions();
            graphSection.GraphTitle = deserializedGraphSectionData.GraphTitle;
            if (deserializedGraphSectionData.GlobalFitParameters.Count > 0)
            {
                // Parameters are matched by index, not by name. The section's list must have at
                // least as many entries as were saved, and any extra entries keep their current
                // values.
                for (int i = 0; i < deserializedGraphSectionData.GlobalFitParameters.Count; ++i)
                {
                    CurveFitParameter curveFitParameterInfo = graphSection.GlobalCurveFitParameters[i];
                    SerializedProperties.SerializableCurveFitParameterInfo deserializedCurveFitParameter =
                        deserializedGraphSectionData.GlobalFitParameters[i];
                    SerializableCurveFitParameterData.CopyFromDeserializableProperties(deserializedCurveFitParameter, curveFitParameterInfo);
                }
            }
            graphSection.ModelGraphSection.SetCalculateRelativePotencyConfidenceIntervals(deserializedGraphSectionData.IsCalculateRelativePotencyConfidenceInterval);
            graphSection.ModelGraphSection.SetPLAReferencePlotIndex(deserializedGraphSectionData.ReferencePlotIndex);
            // Confidence-interval settings are applied after plots and parameters are in place,
            // and the method is checked again at the end of the axis pass.
            graphSection.ModelGraphSection.SetConfidenceIntervalMethod(deserializedGraphSectionData.SelectedConfidenceIntervalMethod);
            graphSection.ModelGraphSection.SetCalculateParameterDependencies(deserializedGraphSectionData.IsCalculateParameterDependencies);
            graphSection.ModelGraphSection.SetConfidenceIntervalSignificance(deserializedGraphSectionData.ConfidenceLevelSignificance);
            graphSection.SelectedGraphType = deserializedGraphSectionData.SelectedGraphType;
            if (deserializedGraphSectionData.GraphAppearanceData != null)
            {
                SerializableGraphAppearance.CopyFromDeserializedProperties(deserializedGraphSectionData.GraphAppearanceData, graphSection.GraphOptions);
            }
            // A missing value counts as expanded: null gives true and "False" gives false. Any
            // other text that Convert.ToBoolean cannot parse throws a FormatException.
            graphSection.IsCurveFitResultExpanded = (deserializedGraphSectionData.CurveFitResultExpanded == null) || System.Convert.ToBoolean(deserializedGraphSectionData.CurveFitResultExpanded);
            graphSection.SetCalculateConfidenceBand(deserializedGraphSectionData.CalculateConfidenceBand);
            graphSection.SetCalculatePredictionBand(deserializedGraphSectionData.CalculatePredictionBand);
        }

        /// <summary>
        /// Copies the serialized properties of the other plots of the data being imported to the group section model, as this requires the containing columns to be imported first.
        /// </summary>
        /// <param name="deserializedGraphSectionData">Deserialized data to be used for copying.</param>
        /// <param name="correspondingGraphSection">Graph section model instance which will have the copied data.</param>
        public static void CopyPlotAxisDataFromDeserializedProperties(SerializedProperties.SerializableGraphSectionData deserializedGraphSectionData, GraphSection correspondingGraphSection, IDocument newDocument)
        {
            foreach (SerializedProperties.SerializablePlotData deserializedPlotData in deserializedGraphSectionData.Plots)
            {
                // Single throws unless exactly one plot carries the saved name, so plot names
                // within a section must be unique and must come out of the first pass unchanged.
                GraphPlotVM correspondingPlotVm = (from item in correspondingGraphSection.Plots
                                                   where item.Name.Equals(deserializedPlotData.Name)
                                                   select item).Single();
                // Sets the X and Y axis sources against newDocument, plus the weighting formula. A
                // saved source that is missing from the document leaves that axis as an empty
                // custom formula.
                SerializablePlot.CopyAxisDataFromDeserializedProperties(deserializedPlotData, correspondingPlotVm, newDocument);
            }
            // Called once, after every plot's axes have been restored.
            correspondingGraphSection.ModelGraphSection.ValidateConfidenceIntervalMethod();
        }
    }
}
