/*
 * Implements the measurement component contract so that measurement features are reported as off
 * and every request is ignored. The component says it is inactive, that basic measurements are
 * inactive and that measurement sets cannot be created. Every settings, exporter and parameter
 * property returns null, lookups return false or null, and the transform, measurement and deletion
 * methods have empty bodies. The transform-removed event is declared and raised in exactly one
 * place, SatisfyCompiler, and no other method raises it.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using BelleRo.ExperimentManager;
using BelleRo.Globals;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Measurement;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace BelleRo.NX.Logic
{
    class FakeMeasurementComponent : IMeasurementComponent
    {
        #region Implementation of ILogicComponent

        public void Initialize(CompositionContainer container)
        {
        }

        public string UniqueId
        {
            // A fixed identifier, returned even though the component is inactive.
            get { return "BelleRoComponent.Measurement"; }
        }

        public bool IsComponentActive
        {
            // Always false, so callers that check this first avoid the null-returning members
            // below.
            get { return false; }
        }

        public void ApplyConfiguration()
        {
        }

        public void UpdateConfiguration()
        {
        }

        public void Shutdown()
        {
        }

        public void PostInitialize()
        {
        }

        public void PreShutdown()
        {
        }

        #endregion

        #region Implementation of IConfigurableLogicComponent

        public ParameterSuite ConfigurationSettings
        {
            get { return null; }
        }

        #endregion

        #region Implementation of IConfigurableLogicComponent

        public string ConfigurationSettingsPropertyName
        {
            // Names a configuration property although ConfigurationSettings itself returns null.
            get { return "MeasurementConfiguration"; }
        }

        #endregion

        #region Implementation of IStoppableOperation

        public bool IsOperationRunning
        {
            // No operation ever runs, yet the two cancel flags below report true, and
            // CancelOperation does nothing.
            get { return false; }
        }

        public bool AllowOperationToBeCanceled
        {
            get { return true; }
        }

        public string OperationDescription
        {
            // An empty string, not null, so callers can show it without a null check.
            get { return string.Empty; }
        }

        public void CancelOperation()
        {
        }

        public bool IsOperationCancelSupported
        {
            get { return true; }
        }

        #endregion

        #region Implementation of IMeasurementComponent

        public bool AreBasicMeasurementsActive
        {
            get { return false; }
        }

        public TransformDefaultQueries TransformQuerySettings
        {
            get { return null; }
        }

        public bool CanCreateMeasurementSets
        {
            // False, so features that need measurement sets stay unavailable.
            get { return false; }
        }

        public ExcelMeasurementExporter ExcelMeasurementExporter
        {
            // Both exporters are null; any export path must check before using them.
            get { return null; }
        }

        public FileMeasurementExporter FileMeasurementExporter
        {
            get { return null; }
        }

        public Exception MeasurePlanesError
        {
            // Null, which reads as no recorded measurement error.
            get { return null; }
        }

        public TransformSettings TransformSettings
        {
            get { return null; }
        }

        public string MeasurementNameId
        {
            get { return null; }
        }

        public string MeasurementDescriptionId
        {
            get { return null; }
        }

        public FileMeasurementExportParameters FileExportParameters
        {
            get { return null; }
        }

        public ValueParameter<bool> UseInterpolationForLineScan
        {
            get { return null; }
        }

        public RegionInfoSettings RegionInfoSettings
        {
            get { return null; }
        }

        public TransformChartDefaults TransformGraphSettings
        {
            get { return null; }
        }

        public TransformChartDefaults TransformScatterPlotSettings
        {
            get { return null; }
        }

        public TransformChartDefaults TransformHistogramChartSettings
        {
            get { return null; }
        }

        public ValueParameter<int> MinThresholdToRegionConvertSize
        {
            // Null rather than a parameter holding a default size, so there is no threshold value
            // to read.
            get { return null; }
        }

        public ParameterSuite MeasureThresholdTransformInputParameters
        {
            get { return null; }
        }

        public StringParameterSuite MeasureThresholdTransformInputSource
        {
            get { return null; }
        }

        public ITransformFunction SaveTransform(CustomTransform transform)
        {
            // Nothing is saved; the transform passed in is ignored and null is returned.
            return null;
        }

        /// <summary>
        /// Writes nothing; no file is created at fileName.
        /// </summary>
        public void WriteTransformToDisk(CustomTransform transform, string fileName)
        {
        }

        public ThresholdDisplaySettings ThresholdDisplaySettings
        {
            get { return null; }
        }

        /// <summary>
        /// Raised only by SatisfyCompiler below.
        /// </summary>
        public event EventHandler<TransformRemovedEventArgs> TransformIsRemoved;

        /// <summary>
        /// Neither argument is used; no measurement is started and nothing completes later.
        /// </summary>
        public void RunMeasurementsAsync(RunMeasurementArguments measurementArguments, ExceptionHandling method)
        {
        }

        public void SatisfyCompiler()
        {
            // Raises the event synchronously with this component as sender and event arguments
            // built from null.
            TransformIsRemoved(this, new TransformRemovedEventArgs(null));
        }

        public CustomTransform ReadTransformFromDisk(string fileName)
        {
            // No file is read; null is returned for any file name.
            return null;
        }

        public void AddTransformToCatalogWithOverwrite(ITransformFunction transform)
        {
        }

        public bool DoesTransformExist(ITransformFunction transform)
        {
            // Always false, so every transform looks absent, including one just passed to
            // AddTransformToCatalogWithOverwrite.
            return false;
        }

        /// <summary>
        /// No-op; nothing is removed from the dataset.
        /// </summary>
        public void DeleteMeasurement(IDataset dataset, object measurementId)
        {
        }

        public void RemoveTransform(TransformBase transformFunction)
        {
        }
        #endregion
    }
}
