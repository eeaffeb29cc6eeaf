/*
 * Runs the translocation algorithm with a small set of user inputs and fixed values for everything
 * else. Run loads two 16-bit images, builds Translocation.Parameters from the compartment feature,
 * the root algorithm and the positive coefficient, and calls the native
 * ApplicationModules.Translocation routine. On success it copies selected columns of the returned
 * table into an eleven-column layout defined by TranslocationDataLogElement and converts the area
 * columns to calibrated units. It then stores the rows and lets the subclass build masks from the
 * classification image and cell map. A static dictionary gives display colors for the four
 * classification levels.
 */
using System;
using System.Collections.Generic;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using Translocation = BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.Translocation;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Licensing;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// Serves as a base class for translocation transformations.
    /// Provides common definitions/functionality.
    /// </summary>
    public abstract class TranslocationTransformBase : TransformBase
    {
        #region Constants

        /// <summary>
        /// Classification levels 1 to 4, used as keys of the color map.
        /// </summary>
        protected const int TranslocationMaskLevelIntensityNegativeOuter = 1;
        protected const int TranslocationMaskLevelIntensityNegativeInner = 2;
        protected const int TranslocationMaskLevelIntensityPositiveInner = 3;
        protected const int TranslocationMaskLevelIntensityPositiveOuter = 4;

        #endregion

        /// <summary>
        /// Column positions of the remapped table. Classification + 1 gives a row width of 11, so
        /// adding or reordering members changes both the width and the stored column order.
        /// </summary>
        private enum TranslocationDataLogElement
        {
            Label,
            InnerArea,
            OuterArea,
            TotalInnerInt,
            TotalOuterInt,
            MeanInnerInt,
            MedianInnerInt,
            MeanOuterInt,
            MedianOuterInt,
            CorrCoeff,
            Classification
        }

        #region Abstract Methods

        /// <summary>
        /// Subclass hook invoked only after the native call succeeds; it receives the
        /// classification image as featureResult together with the cell map.
        /// </summary>
        protected abstract void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata,
                                                                    Pixels featureResult, Pixels cellMap,
                                                                    StringParameterSuite outputNames);
        #endregion

        #region Properties

        /// <summary>
        /// Exposes the shared static dictionary, so changes made through it affect all instances.
        /// </summary>
        protected Dictionary<int, System.Windows.Media.Color> FeatureColorMapping
        {
            get { return s_featureColorMapping; }
        }

        #endregion

        #region Constructors

        protected TranslocationTransformBase(string uniqueId, int version)
            : base(uniqueId, version)
        {
        }

        #endregion

        #region Methods

        public override bool IsLicensed
        {
            get { return License.IsFeatureEnabled("Translocation Application Module"); }
        }

        [SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
        public override unsafe void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {
            base.Run(parameters, sourceData, resultData);
            // Any parameter set derived from TranslocationInputParameters passes this cast,
            // including the enhanced one.
            var inputParams = parameters.InputParameters as TranslocationInputParameters;
            if (inputParams == null)
            {
                throw new ArgumentException("Transform parameters not valid for this transform");
            }
            var sourceImageNames = parameters.InputImageNames as MultipleInputImageNames;
            if (sourceImageNames == null)
            {
                throw new ArgumentException("parameters do not match transform");
            }
            Pixels16 sourceImage;
            PlaneMetadata trinucMetadata;
            // Index 0 supplies the metadata used for calibration; index 1 is the probed image.
            ObtainSourceDataAs16Bit(sourceData, sourceImageNames[0].GetValue(), out sourceImage, out trinucMetadata);
            Pixels16 probedSourceImage;
            PlaneMetadata probedMetadata;
            ObtainSourceDataAs16Bit(sourceData, sourceImageNames[1].GetValue(), out probedSourceImage, out probedMetadata);

            // Result buffers are sized from the first image.
            var classificationResult = new Pixels16(sourceImage.Width, sourceImage.Height);

            if (!inputParams.CompartmentsFeature.Validate())
            {
                throw new ArgumentException("Compartments values are out of range");
            }
            // Only the width and intensity come from the feature; the other compartment and region
            // values are fixed below.
            int approximateMaximumWidthInPixels = inputParams.CompartmentsFeature.ApproximateMaximumWidthInPixels(trinucMetadata);
            int compartmentMinimumIntensity = inputParams.CompartmentsFeature.Intensity.GetValue();
            double probeClassifyValue = inputParams.TranslocationClassifyPositiveCoefficient.GetValue();

            // Worked values for an approximate width of 22 pixels: the minimum width is 2*22/3 =
            // 14, the maximum is 3*22/2 = 33, and the outer width is Max(3, 5.5 + 0.5) = 6 after
            // truncation to int. The +0.5 rounds to the nearest pixel, and widths up to 13 pixels
            // keep the floor of 3.
            var transParams = new Translocation.Parameters
            {
                createResultImage = true,
                compartmentAppoximateMinimumWidth = 2 * approximateMaximumWidthInPixels / 3,
                compartmentAppoximateMaximumWidth = 3 * approximateMaximumWidthInPixels / 2,
                compartmentMinimumIntensity = compartmentMinimumIntensity,
                compartmentMaximumIntensity = 65535,
                compartmentMinimumArea = 0,
                compartmentMaximumArea = 100000000,
                regionInnerDistance = 1,
                regionOuterDistance = 1,
                regionOuterWidth = (int)Math.Max(3, approximateMaximumWidthInPixels / 4.0 + 0.5),
                probeBackgroundMethod = Translocation.BackgroundMethod.Trinucleotide,
                probeClassifyMethod = Translocation.ClassifyMethod.Constant,
                probeClassifyRelation = Translocation.ClassifyRelation.GreaterThanOrEqual,
                probeClassifyValue = probeClassifyValue,
                compartmentAutoSeparate = true,
                probeBackgroundValue = 0.0,
                rootAlgorithm = inputParams.RootAlgorithmType.EnumValue,
            };

            double[][] borderData = null;
            var cellMap = new Pixels16(sourceImage.Width, sourceImage.Height);
            if (ApplicationModules.Translocation(
                sourceImage.PixelData.ToPointer(), sourceImage.Width, sourceImage.Height, sourceImage.BitDepth,
                probedSourceImage.PixelData.ToPointer(), probedSourceImage.Width, probedSourceImage.Height,
                probedSourceImage.BitDepth,
                cellMap.PixelData.ToPointer(), cellMap.Width, cellMap.Height, cellMap.BitDepth,
                classificationResult.PixelData.ToPointer(), classificationResult.Width, classificationResult.Height,
                classificationResult.BitDepth,
                transParams, ref borderData))
            {
                // Copies only columns 0, 4 to 11, 16 and 17 of each raw row into the enum
                // positions. Each raw row therefore needs at least 18 entries, or indexing throws
                // IndexOutOfRangeException.
                var adjustedBorderData = new double[borderData.Length][];
                for (int i = 0; i < borderData.Length; i++)
                {
                    adjustedBorderData[i] = new double[(int)TranslocationDataLogElement.Classification + 1];
                    adjustedBorderData[i][(int)TranslocationDataLogElement.Label] = borderData[i][0];
                    adjustedBorderData[i][(int)TranslocationDataLogElement.InnerArea] = borderData[i][4];
                    adjustedBorderData[i][(int)TranslocationDataLogElement.OuterArea] = borderData[i][5];
                    adjustedBorderData[i][(int)TranslocationDataLogElement.TotalInnerInt] = borderData[i][6];
                    adjustedBorderData[i][(int)TranslocationDataLogElement.TotalOuterInt] = borderData[i][7];
                    adjustedBorderData[i][(int)TranslocationDataLogElement.MeanInnerInt] = borderData[i][8];
                    adjustedBorderData[i][(int)TranslocationDataLogElement.MedianInnerInt] = borderData[i][9];
                    adjustedBorderData[i][(int)TranslocationDataLogElement.MeanOuterInt] = borderData[i][10];
                    adjustedBorderData[i][(int)TranslocationDataLogElement.MedianOuterInt] = borderData[i][11];
                    adjustedBorderData[i][(int)TranslocationDataLogElement.CorrCoeff] = borderData[i][16];
                    adjustedBorderData[i][(int)TranslocationDataLogElement.Classification] = borderData[i][17];
                }
                // Only InnerArea and OuterArea, columns 1 and 2 of the new layout, are converted
                // from pixel to calibrated area.
                Calibration.ConvertToCalibratedArea(trinucMetadata, adjustedBorderData,
                    new[] { (int)TranslocationDataLogElement.InnerArea, (int)TranslocationDataLogElement.OuterArea });
                this.AddCellDataResults(resultData, adjustedBorderData);
                this.ProcessAndAddResultSegmentationData(resultData, trinucMetadata, classificationResult,
                       cellMap, parameters.OutputMaskNames);
            }
            else
            {
                // A failed native call throws, so no results are stored.
                throw new ArgumentException(string.Empty);
            }

            sourceImage.Release();
            probedSourceImage.Release();
        }
        #endregion

        #region PrivateMembers

        /// <summary>
        /// Reds mark negative levels and greens mark positive ones, with shade separating inner
        /// from outer.
        /// </summary>
        static readonly Dictionary<int, System.Windows.Media.Color> s_featureColorMapping = new Dictionary<int, System.Windows.Media.Color>
        {
            { TranslocationMaskLevelIntensityNegativeOuter,System.Windows.Media.Colors.DarkRed},
            { TranslocationMaskLevelIntensityNegativeInner,System.Windows.Media.Colors.Red},
            { TranslocationMaskLevelIntensityPositiveInner,System.Windows.Media.Colors.Green},
            { TranslocationMaskLevelIntensityPositiveOuter,System.Windows.Media.Colors.LightGreen},
        };
        #endregion
    }
}
