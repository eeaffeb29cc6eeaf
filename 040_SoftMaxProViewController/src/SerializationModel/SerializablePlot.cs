/*
 * Copies a single graph plot between GraphPlotVM and SerializablePlotData. This covers the name,
 * colour, symbol and line style, fit model and id, per-parameter fit settings, the nested
 * parameter settings dictionary, the axes and the weighting. Export writes everything in one call,
 * but import is split in two. CopyFromDeserializedProperties restores appearance and fit data, and
 * CopyAxisDataFromDeserializedProperties runs afterwards, when the document's columns can be
 * resolved by name. Import writes symbol and line settings to both the data trace and the fit
 * trace, while export reads them only from the data trace.
 */
using System.Collections.Generic;
using System.Linq;
using SerializedProperties = SoftMaxPro.DataPersistence;

namespace SoftMaxPro.ViewController.SerializationModel
{
    /// <summary>
    /// Collection of serialization-acceptable properties and methods of a plot.
    /// </summary>
    public static class SerializablePlot
    {
        /// <summary>
        /// Copies model properties to serializable properties of the data being exported.
        /// </summary>
        /// <param name="plotVm">Plot instance which is the source of the serializable data and from the model.</param>
        /// <param name="serializablePlotData">Serialized data that will be exported.</param>
        public static void CopyToSerializableProperties(GraphPlotVM plotVm,
            SerializedProperties.SerializablePlotData serializablePlotData)
        {
            serializablePlotData.Name = plotVm.Name;
            serializablePlotData.Color = plotVm.PlotColor;
            serializablePlotData.SymbolStyle = plotVm.Trace.SymbolName;
            serializablePlotData.SymbolSize = plotVm.Trace.SymbolsSize;
            serializablePlotData.LineStyle = plotVm.Trace.LineStyleAndSize.LineStyle;
            serializablePlotData.LineSize = plotVm.Trace.LineStyleAndSize.LineSize;
            serializablePlotData.IsWeightingFormula = plotVm.IsWeightingFormula;
            serializablePlotData.WeightingFormula = plotVm.WeightingFormula;
            serializablePlotData.WeightsAreInverseVariances = plotVm.WeightsAreInverseVariances;
            serializablePlotData.XAxis = new SerializedProperties.SerializableAxisData();
            serializablePlotData.IndependentCurveFit = plotVm.ModelPlot.GetFitModel();
            serializablePlotData.CurveFitId = plotVm.CurveFitId;

            // Axis export records the source column, its group and the group's experiment by name;
            // the import's second pass resolves those names against the document.
            SerializableAxis.CopyToSerializableProperties(plotVm.XAxis, serializablePlotData.XAxis);

            serializablePlotData.YAxis = new SerializedProperties.SerializableAxisData();
            SerializableAxis.CopyToSerializableProperties(plotVm.YAxis, serializablePlotData.YAxis);
            // The array is sized from the model plot's parameter count, and the loop fills it at
            // the same indices; with 4 parameters, slots 0 to 3 each get one entry.
            serializablePlotData.CurveFitParameters =
                new SerializedProperties.SerializableCurveFitParameterInfo[plotVm.ModelPlot.GetNumberOfParameters()];
            for (uint index = 0; index < plotVm.ModelPlot.GetNumberOfParameters(); ++index)
            {
                var curveFitParameterInfo = new SerializedProperties.SerializableCurveFitParameterInfo();
                // A CurveFitParameter is built over the model plot and the index to read that
                // parameter's name, role, formula and confidence flag for export.
                var curveFitParameter = new CurveFitParameter(plotVm.ModelPlot, index, null);
                SerializableCurveFitParameterData.CopyToSerializableProperties(curveFitParameter,
                    curveFitParameterInfo);
                serializablePlotData.CurveFitParameters[index] = curveFitParameterInfo;
            }

            // A null dictionary leaves the serialized one unset. Otherwise both levels are copied
            // into new serializable objects, keyed first by the outer key and then by parameter
            // key, carrying Role, Formula and CalculateConfidenceInterval.
            if (plotVm.ParameterSettingsDictionary != null)
            {
                serializablePlotData.ParameterSettingsDictionary = new Dictionary<string, Dictionary<string, SerializedProperties.ParameterSettings>>();

                foreach (var curveFitOptionSettings in plotVm.ParameterSettingsDictionary)
                {
                    Dictionary<string, SerializedProperties.ParameterSettings> serializedDictionaryValue = new Dictionary<string, SerializedProperties.ParameterSettings>();
                    foreach (var parameterSetting in curveFitOptionSettings.Value)
                    {
                        SerializedProperties.ParameterSettings serializedParameterSettings = new SerializedProperties.ParameterSettings();
                        serializedParameterSettings.Role = parameterSetting.Value.Role;
                        serializedParameterSettings.Formula = parameterSetting.Value.Formula;
                        serializedParameterSettings.CalculateConfidenceInterval = parameterSetting.Value.CalculateConfidenceInterval;
                        serializedDictionaryValue.Add(parameterSetting.Key, serializedParameterSettings);
                    }
                    serializablePlotData.ParameterSettingsDictionary.Add(curveFitOptionSettings.Key, serializedDictionaryValue);
                }
            }
        }

        /// <summary>
        /// Copies the serialized properties of the data being imported to the plot model.
        /// </summary>
        /// <param name="deserializedPlotData">Deserialized data to be used for copying.</param>
        /// <param name="plotVm">Plot model instance which will have the copied data.</param>
        public static void CopyFromDeserializedProperties(SerializedProperties.SerializablePlotData deserializedPlotData, GraphPlotVM plotVm)
        {
            plotVm.Name = deserializedPlotData.Name;
            plotVm.PlotColor = deserializedPlotData.Color;
            plotVm.Trace.SymbolName = deserializedPlotData.SymbolStyle;
            // The saved symbol style is applied to both traces.
            plotVm.FitTrace.SymbolName = deserializedPlotData.SymbolStyle;
            // A saved size of zero or less keeps the traces' current symbol sizes.
            if (deserializedPlotData.SymbolSize > 0)
            {
                plotVm.Trace.SymbolsSize = deserializedPlotData.SymbolSize;
                plotVm.FitTrace.SymbolsSize = deserializedPlotData.SymbolSize;
            }
            plotVm.Trace.LineStyleAndSize.LineStyle = deserializedPlotData.LineStyle;
            plotVm.FitTrace.LineStyleAndSize.LineStyle = deserializedPlotData.LineStyle;
            if (deserializedPlotData.SymbolSize > 0)
            {
                plotVm.Trace.LineStyleAndSize.LineSize = deserializedPlotData.LineSize;
                plotVm.FitTrace.LineStyleAndSize.LineSize = deserializedPlotData.LineSize;
            }
            // The fit model and id are assigned before the parameters below, which are written
            // into plotVm.CurveFitParameters by position.
            plotVm.FitModel = deserializedPlotData.IndependentCurveFit;
            plotVm.CurveFitId = deserializedPlotData.CurveFitId;
            if (deserializedPlotData.CurveFitParameters != null)
            {
                // Matching is by index: the plot's parameter list must have at least as many
                // entries as the saved array, and extra entries keep their values.
                for (int paramIndex = 0; paramIndex < deserializedPlotData.CurveFitParameters.Length; ++paramIndex)
                {
                    CurveFitParameter curveFitParameterInfo = plotVm.CurveFitParameters[paramIndex];
                    SerializedProperties.SerializableCurveFitParameterInfo deserializedCurveFitParameter =
                        deserializedPlotData.CurveFitParameters[paramIndex];
                    SerializableCurveFitParameterData.CopyFromDeserializableProperties(deserializedCurveFitParameter, curveFitParameterInfo);
                }
                // The inverse-variance weighting flag is restored only when the parameter array is
                // present; otherwise the plot keeps its current value.
                plotVm.WeightsAreInverseVariances = deserializedPlotData.WeightsAreInverseVariances;
            }
            if (deserializedPlotData.ParameterSettingsDictionary != null)
            {
                // The plot's dictionary is replaced, not merged. A null inner entry becomes an
                // empty inner dictionary under the same key, and each setting is rebuilt through
                // the GraphPlotVM.ParameterSettings constructor.
                plotVm.ParameterSettingsDictionary = new Dictionary<string, Dictionary<string, GraphPlotVM.ParameterSettings>>();
                foreach (var serializedCurveFix in deserializedPlotData.ParameterSettingsDictionary)
                {
                    Dictionary<string, GraphPlotVM.ParameterSettings> curveFixDictionary = new Dictionary<string, GraphPlotVM.ParameterSettings>();
                    if (serializedCurveFix.Value != null)
                    {
                        foreach (var serializedParameterSetting in serializedCurveFix.Value)
                            curveFixDictionary.Add(serializedParameterSetting.Key, new GraphPlotVM.ParameterSettings(serializedParameterSetting.Value));
                    }
                    plotVm.ParameterSettingsDictionary.Add(serializedCurveFix.Key, curveFixDictionary);
                }
            }
        }

        /// <summary>
        /// Copies the serialized properties of the other plots of the data being imported to the plot model, as this requires the containing columns to be imported first.
        /// </summary>
        /// <param name="plotData">Deserialized data to be used for copying.</param>
        /// <param name="correspondingPlotVm">Plot model instance which will have the copied data.</param>
        public static void CopyAxisDataFromDeserializedProperties(SerializedProperties.SerializablePlotData plotData,
            GraphPlotVM correspondingPlotVm, IDocument newDocument)
        {
            // Each axis looks up its experiment, group and column by name in newDocument, and if
            // any is missing the axis becomes a custom formula with empty text. If the saved names
            // are incomplete, the axis only gets its formula fields.
            SerializableAxis.CopyFromDeserializedProperties(plotData.XAxis, correspondingPlotVm.XAxis, newDocument);
            SerializableAxis.CopyFromDeserializedProperties(plotData.YAxis, correspondingPlotVm.YAxis, newDocument);
            correspondingPlotVm.IsWeightingFormula = plotData.IsWeightingFormula;
            // A null or empty saved formula is stored as an empty string, so WeightingFormula is
            // never set to null here.
            correspondingPlotVm.WeightingFormula = string.IsNullOrEmpty(plotData.WeightingFormula) ? string.Empty : plotData.WeightingFormula;
        }
    }
}
