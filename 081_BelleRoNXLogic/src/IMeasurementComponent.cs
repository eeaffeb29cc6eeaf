using System.Diagnostics.CodeAnalysis;
using BelleRo.Globals;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;
using BelleRo.Measurement;


namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Measurement component that can be stopped while a long-running operation is under way.
    /// </summary>
    public interface IMeasurementComponent : ILogicComponent, IStoppableOperation	
    {

        TransformDefaultQueries TransformQuerySettings { get; }
        ExcelMeasurementExporter ExcelMeasurementExporter { get; }
        FileMeasurementExporter FileMeasurementExporter { get; }
        /// <summary>
        /// Holds the failure from the last plane measurement, if there was one.
        /// </summary>
        System.Exception MeasurePlanesError { get; }
        TransformSettings TransformSettings { get; }
        string MeasurementNameId { get; }
        string MeasurementDescriptionId { get; }
        FileMeasurementExportParameters FileExportParameters { get; }
        ValueParameter<bool> UseInterpolationForLineScan { get; }
        RegionInfoSettings RegionInfoSettings { get; }
        TransformChartDefaults TransformGraphSettings { get; }
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "ScatterPlot")]
        TransformChartDefaults TransformScatterPlotSettings { get; }
        TransformChartDefaults TransformHistogramChartSettings { get; }
        /// <summary>
        /// Smallest region size kept when converting a threshold into regions.
        /// </summary>
        ValueParameter<int> MinThresholdToRegionConvertSize { get; }
        ParameterSuite MeasureThresholdTransformInputParameters { get; }
        StringParameterSuite MeasureThresholdTransformInputSource { get; }

        /// <summary>
        /// Call to process a raw ImageAnalysis.CustomTransform into a normal ImaegAnalysis.TransformBase and add to the list of transforms.
        /// </summary>
        ITransformFunction SaveTransform( CustomTransform transform );

        /// <summary>
        /// Call to write a raw CustomTransform to disk. This is used to serialize user transforms into TEMPLATE transforms that can
        /// be placed on disk to be read back later by ReadTransformFromDisk().
        /// </summary>
        void WriteTransformToDisk( CustomTransform transform, string fileName );
        /// <summary>
        /// Display settings for threshold overlays.
        /// </summary>
        ThresholdDisplaySettings ThresholdDisplaySettings { get; }
        event System.EventHandler<TransformRemovedEventArgs> TransformIsRemoved;

        /// <summary>
        /// Runs asynchronously; the handling mode decides how a failure is reported.
        /// </summary>
        void RunMeasurementsAsync( RunMeasurementArguments measurementArguments, ExceptionHandling method );

        /// <summary>
        /// Read a template transform from disk. To convert to a callable ITransformFunction, call the SaveTransform() method with the CustomTransform instance.
        /// </summary>
        CustomTransform ReadTransformFromDisk( string fileName );

        /// <summary>
        /// Adds the passed in transform to the transform catalog, overwriting any existing transform with the same name.
        /// </summary>
        void AddTransformToCatalogWithOverwrite( ITransformFunction transform );

        /// <summary>
        /// Returns true if a transform with the same name as the passed in transform 
        /// exists in the transform catalog (ignoring the transform id).
        /// </summary>
        bool DoesTransformExist( ITransformFunction transform );

        /// <summary>
        /// Removes one measurement from the given dataset.
        /// </summary>
        [SuppressMessage( "Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset" )]
        void DeleteMeasurement( IDataset dataset, object measurementId );
        void RemoveTransform( TransformBase transformFunction );

        bool AreBasicMeasurementsActive { get; }
        bool CanCreateMeasurementSets { get; }
    }
}
