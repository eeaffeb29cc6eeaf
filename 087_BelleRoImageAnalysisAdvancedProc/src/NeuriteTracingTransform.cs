/*
 * Neurite tracing transform over three input images: the neurite image, the nuclear image and the
 * spine image. GetOrderedMeasurementColumnNames adds one measurement column per Sholl ring when
 * Sholl analysis is on. ProcessAndAddResultSegmentationData builds the segmentation from the
 * feature map and the cell map. When asked to, it also draws Sholl rings around each cell body and
 * marks where each ring crosses that cell's traced outgrowth. Ring centres are read from each
 * result row at the positions of the centroid columns in _defaultColumnNames, so that list's order
 * has to match the rows passed in.
 */
namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Media;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Utilities.Transforms;
    using BelleRo.Utilities.BaseTypes;

    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class NeuriteTracingTransform : NeuriteTracingTransformBase
    {
        private const int _version = 1;

        private const string _cellbodyCentroidXMeasurementName = "Cell Body CentroidX";
        private const string _cellbodyCentroidYMeasurementName = "Cell Body CentroidY";

        /// <summary>
        /// Feature map values are reduced modulo 4 to get these codes. A pixel whose value mod 4 is
        /// 1 or 2 counts as traced neurite when ring crossings are found.
        /// </summary>
        private const int _outgrowthFeatureColor = 1;
        private const int _branchFeatureColor = 2;

        /// <summary>
        /// The fixed columns in row order, 23 entries. ProcessAndAddResultSegmentationData finds
        /// the centroid columns by their index in this list, so reordering it changes which row
        /// values become ring centres.
        /// </summary>
        private readonly List<string> _defaultColumnNames = new List<string>
            {
                "ObjectID",
                "Total Outgrowth Length",
                "Number of Primary Processes",
                "Mean Primary Process Length",
                "Median Primary Process Length",
                "Maximum Primary Process Length",
                "Number of Branches",
                "Overall Straightness",
                "Average Outgrowth Intensity",
                "Mean Width of All Processes",
                "Mean Width of Primary processes",
                "Number of Secondary Processes",
                "Number of Segments",
                "Number of End Points",
                "Mean Angular Vector",
                "Mean Vector Magnitude",
                "Average Cell Body Intensity",
                "Cell Body Area",
                _cellbodyCentroidXMeasurementName,
                _cellbodyCentroidYMeasurementName,
                "Number of Spines",
                "Mean Spine Area",
                "Average Spine Intensity"
            };

        public NeuriteTracingTransform()
            : base("ApplicationModule.NeuriteTracing", _version)
        {
            Properties = new TransformBaseProperties(UserStrings.NeuriteTracingModuleTransformDisplayName, _version, false, true, _defaultColumnNames, true, false, false, true);
        }

        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();

            // The first entry becomes input image slot 0. GetOrderedMeasurementColumnNames reads
            // that slot to get the calibration metadata.
            string[] inputnames = new string[]
                                   {
                                       UserStrings.NeuriteOutgrowthNeuriteImage,
                                       UserStrings.NeuriteOutgrowthNuclearImage,
                                       UserStrings.NeuriteTracingSpineImage
                                   };
            var input = new MultipleInputImageNames(inputnames, UserStrings.NeuriteTracingModuleTransformDisplayName);
            var parameters = new TransformParameters(
                UserStrings.NeuriteTracingModuleTransformDisplayName,
                UniqueId,
                Version,
                new NeuriteTracingInputParameters(),
                input,
                new InputMaskNames(),
                new OutputImageNames(),
                new OutputMaskNames(),
                null);

            return parameters;
        }

        protected override IEnumerable<string> GetOrderedMeasurementColumnNames(TransformParameters parameters, IDataSource dataSource)
        {
            var nParameters = parameters.InputParameters as NeuriteTracingInputParameters;
            if (nParameters == null)
            {
                throw new ArgumentException("Invalid transform parameters");
            }

            // GetRange over the whole list makes a new list, so the Sholl columns added below
            // never grow the shared default list.
            var columnNames = _defaultColumnNames.GetRange(0, _defaultColumnNames.Count);
            bool isShollAnalysisUsed = nParameters.IsShollAnalysisUsed.GetValue();
            if (isShollAnalysisUsed)
            {
                var multiInput = parameters.InputImageNames as MultipleInputImageNames;
                if (multiInput == null)
                {
                    throw new ArgumentException("parameters do not match transform");
                }

                Pixels16 sourcePixels;
                PlaneMetadata metadata;
                // The first input image is loaded only for its metadata, used to calibrate the
                // ring spacing. Its pixels are released after the loop.
                ObtainSourceDataAs16Bit(dataSource, multiInput[0].GetValue(), out sourcePixels, out metadata);
                // Converts the calibrated ring spacing to pixels. If this comes out as 0 or less,
                // no Sholl columns are added even when rings were requested.
                var disCalRadius = Calibration.ConvertToUncalibratedDistance(metadata, nParameters.ShollRadiusIncrement.GetValue());
                int nShollRings = nParameters.ShollNumberOfRings.GetValue();
                // Columns are numbered from 1. With 3 rings and a positive spacing, the prefix
                // plus 1, 2 and 3 follow the 23 default columns, making 26 columns in all.
                for (int i = 1; i <= nShollRings && disCalRadius > 0; i++)
                {
                    columnNames.Add(UserStrings.NeuriteTracingShollAnalysisMeasurementPrefix + i);
                }

                sourcePixels.Release();
            }

            return columnNames;
        }

        /// <summary>
        /// Returns the horizontal runs where a ring's runs cross outgrowth or branch pixels of the
        /// given object. It returns null if either map is null; callers cast the maps with "as", so
        /// a map that is not Pixels16 also gives null.
        /// </summary>
        private IList<PixelRun> _GetShollCircleIntersectionRunList(int objectID, Pixels16 cellMap, Pixels16 featureMap, IEnumerable<PixelRun> circleRunList)
        {
            if (cellMap != null && featureMap != null)
            {
                var intersectionRuns = new List<PixelRun>();
                foreach (PixelRun run in circleRunList)
                {
                    unsafe
                    {
                        // Row pointers for the run's row in both maps. The run's x values index
                        // both rows directly, so the ring runs must lie within the maps' bounds.
                        ushort* pFData = featureMap[run.Y];
                        ushort* pCData = cellMap[run.Y];

                        bool hasLastRun = false;
                        int lastRunLength = 0;
                        int lastRunStart = 0;

                        // Scans the run inclusively and splits it into maximal stretches of
                        // matching pixels. For a run from x=10 to 20 where only 12 to 14 and 18
                        // match, it yields (12, y, 3) and (18, y, 1).
                        for (int x = run.X; x <= run.End; x++)
                        {
                            int featureColor = pFData[x] % 4;
                            if ((featureColor == _outgrowthFeatureColor || featureColor == _branchFeatureColor) && pCData[x] == objectID)
                            {
                                if (!hasLastRun)
                                {
                                    hasLastRun = true;
                                    lastRunStart = x;
                                }

                                lastRunLength++;
                            }
                            else if (hasLastRun)
                            {
                                intersectionRuns.Add(new PixelRun(lastRunStart, run.Y, lastRunLength));
                                hasLastRun = false;
                                lastRunLength = 0;
                            }
                        }

                        // Closes a stretch that reaches the run's last pixel; the loop only emits
                        // a stretch when it meets a non-matching pixel.
                        if (hasLastRun)
                        {
                            intersectionRuns.Add(new PixelRun(lastRunStart, run.Y, lastRunLength));
                        }
                    }
                }

                return intersectionRuns;
            }

            return null;
        }

        protected override void ProcessAndAddResultSegmentationData(bool isShollRingDisplayed, int shollRingRadius, int numberOfRings, IEnumerable<double[]> cellDataResults, IDataSink resultData, PlaneMetadata metadata, Pixels featureResult, Pixels cellMap, StringParameterSuite outputNames)
        {
            // The segmentation is always built and stored. The ring overlay is added only when
            // isShollRingDisplayed is set.
            PlaneSegmentation segmentationResult = CreatePlaneSegmentation(featureResult, cellMap, FeatureColorMapping);

            if (isShollRingDisplayed)
            {
                segmentationResult.GetSegmentationObjects();
                var ellipse = new EllipseGeometry();
                // Object ids follow row order starting at 1, so the n-th result row is matched to
                // object n in the cell map.
                int cellObjectID = 0;
                foreach (var rowdata in cellDataResults)
                {
                    cellObjectID++;
                    var columnNames = _defaultColumnNames;
                    int idxCellCenterX = columnNames.IndexOf(_cellbodyCentroidXMeasurementName);
                    int idxCellCenterY = columnNames.IndexOf(_cellbodyCentroidYMeasurementName);
                    var cellCenterX = rowdata[idxCellCenterX];
                    var cellCenterY = rowdata[idxCellCenterY];
                    // Rows with a NaN centroid coordinate get no rings.
                    if (!double.IsNaN(cellCenterX) && !double.IsNaN(cellCenterY))
                    {
                        // The centroids in the rows are calibrated values and are converted back
                        // to pixels, the same conversion used for the ring spacing.
                        int cellCenterXUncal = Calibration.ConvertToUncalibratedDistance(metadata, cellCenterX);
                        int cellCenterYUncal = Calibration.ConvertToUncalibratedDistance(metadata, cellCenterY);
                        ellipse.Center = new System.Windows.Point(cellCenterXUncal, cellCenterYUncal);
                        for (int ringindex = 1; ringindex <= numberOfRings; ringindex++)
                        {
                            // Radii grow linearly with the ring index: with shollRingRadius 20 and
                            // three rings, the radii are 20, 40 and 60.
                            ellipse.RadiusX = shollRingRadius * ringindex;
                            ellipse.RadiusY = shollRingRadius * ringindex;
                            // The ring is turned into a run list using the cell map's width and
                            // height, and the false flag is passed through unchanged.
                            var circleRuns = RunListUtilities.EllipseGeometryToRunList(
                                cellMap.Width,
                                cellMap.Height,
                                ellipse, false);
                            if (circleRuns != null && circleRuns.Count > 0)
                            {
                                // Each ring is added as a red ShollCircle feature of its cell. Its
                                // crossings with that same cell's traced outgrowth are added as
                                // dark orange NeuriteOutgrowth features.
                                segmentationResult.AddFeature(
                                    cellObjectID,
                                    SegmentationType.ShollCircle.ToString(),
                                    Colors.Red,
                                    circleRuns, 0, 0);
                                var intersectionRuns = _GetShollCircleIntersectionRunList(
                                    cellObjectID, cellMap as Pixels16, featureResult as Pixels16, circleRuns);
                                if (intersectionRuns != null && intersectionRuns.Count > 0)
                                {
                                    segmentationResult.AddFeature(
                                        cellObjectID,
                                        SegmentationType.NeuriteOutgrowth.ToString(),
                                        Colors.DarkOrange,
                                        intersectionRuns, 0, 0);
                                }
                            }
                        }
                    }
                }
            }

            // The result always goes under DefaultResultMaskName; the outputNames argument is not
            // used.
            AddResultSegmentationData(resultData, TransformBase.DefaultResultMaskName, segmentationResult, metadata);
        }
    }
}
