/*
 * Thresholds one source image into a binary object mask and returns it as a segmentation. Run
 * reads the thresholds, hole-filling and border flags, and optional site ROI from the parameters.
 * It converts the source to 16 bits and lets _CreateMask overwrite every pixel with 1 or 0. It
 * then hands that mask to a PlaneSegmentation, sized to the image or cut to the ROI, and writes
 * the result under the configured mask name. Run depends on CreateDefaultParameterList: it casts
 * the parameters back to the private name types built there and throws if they are any other type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Parameters;
using BelleRo.ImageAnalysis.Core;

namespace Pellalin.Transforms
{
    /// <summary>
    /// MEF exports the class as an ITransformFunction, and the Shared policy means one instance
    /// serves every importer in a container.
    /// </summary>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    // ReSharper disable once InconsistentNaming
    class SimpleSegmentationTransform : TransformBase
    {
        /// <summary>
        /// The same version number goes to the base constructor, the transform properties and the
        /// default parameter list, so all three stay in step.
        /// </summary>
        private const int _Version = 1;
        private const int _MaxPellalinObjects = 100000;

        /// <summary>
        /// These two ids are the keys under which the nested name classes register their single
        /// input image and single output mask.
        /// </summary>
        public const string ThresholdSourceId = @"Threshold Image";
        public const string ThresholdResultMaskId = @"Result Mask";

        public SimpleSegmentationTransform()
            : base("PellalinSimpleSegmentationTransform", _Version)
        {
            // The transform takes pixels and produces only a segmentation, with no per-object
            // measurement columns and with object ids renumbered.
            Properties = new TransformBaseProperties(
                displayName:UserStrings.SimpleThresholdDisplayName,
                version: _Version,
                acceptsSegmentation: false,
                producesSegmentation: true,
                objectMeasurementColumnNames: new List<string>(),
                acceptsPixels: true,
                producesPixels: false,
                isAdditionalPlaneAllowed: false,
                renumberObjectID: true);
        }

        /// <summary>
        /// The nested name types created here are the ones Run later casts to, so parameters built
        /// any other way fail in Run with ArgumentException.
        /// </summary>
        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();
            var inputParameters = new SimpleSegmentationTransformParameters();
            var inputImageNames = new SimpleThresholdInputImageNames();
            var outputMaskNames = new SimpleThresholdOutputMaskNames();

            var parameters = new TransformParameters(
                displayName: UserStrings.SimpleThresholdDisplayName,
                transformId: UniqueId,
                version: _Version,
                inputParameters: inputParameters,
                inputImageNames: inputImageNames,
                inputMaskNames: new InputMaskNames(),
                outputImageNames: new OutputImageNames(),
                outputMaskNames: outputMaskNames);

            return parameters;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class SimpleThresholdInputImageNames : InputImageNames
        {
            /// <summary>
            /// Index 0 is valid because the constructor adds exactly one name.
            /// </summary>
            public ValueParameter<string> ThresholdSource { get { return this[0]; } }

            public SimpleThresholdInputImageNames()
            {
                AddName(ThresholdSourceId,
                    DefaultSourceImageName, UserStrings.SimpleThresholdDisplayName);
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class SimpleThresholdOutputMaskNames : OutputMaskNames
        {
            // ReSharper disable once MemberCanBePrivate.Local
            public ValueParameter<string> ResultMask { get { return this[0]; } }

            public SimpleThresholdOutputMaskNames()
            {
                AddName(ThresholdResultMaskId,
                    DefaultResultMaskName,
                    UserStrings.SimpleThresholdDisplayName,
                    UserStrings.SimpleThresholdDisplayName);
            }
        }

        public override void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {
            base.Run(parameters, sourceData, resultData);

            // Each cast uses "as", so a mismatched parameter object yields null and is turned into
            // an ArgumentException, not an InvalidCastException.
            var inputParams = parameters.InputParameters as SimpleSegmentationTransformParameters;
            if (inputParams == null)
            {
                throw new ArgumentException(UserStrings.Error_TransformParametersMismatch);
            }

            var inputImageNames = parameters.InputImageNames as SimpleThresholdInputImageNames;
            if (inputImageNames == null)
            {
                throw new ArgumentException(UserStrings.Error_TransformParametersMismatch);
            }

            Pixels inputPixels;
            PlaneMetadata planeMetadata;

            sourceData.GetSourcePixelsData(inputImageNames.ThresholdSource.GetValue(), out inputPixels, out planeMetadata);
            if (inputPixels == null)
            {
                throw new ArgumentException(@"Source pixels null");
            }

            var outputMaskNames = parameters.OutputMaskNames as SimpleThresholdOutputMaskNames;
            if (outputMaskNames == null)
            {
                throw new ArgumentException(UserStrings.Error_TransformParametersMismatch);
            }

            var low = inputParams.LowThreshold.GetValue();
            var high = inputParams.HighThreshold.GetValue();
            var inclusive = inputParams.Inclusive.GetValue();
            var fillHoles = inputParams.FillHoles.GetValue();
            var excludeBorderObjects = inputParams.ExcludeBorderObjects.GetValue();
            var roi = inputParams.SiteRoi;
            // Equal thresholds are allowed: with low = high = 500 and inclusive mode, only pixels
            // of value exactly 500 become foreground.
            if (low > high)
            {
                throw new ArgumentException(@"Low threshold is greater than high threshold.");
            }

            // The "as" cast yields null if the converter returns anything other than Pixels16,
            // which is reported as a transform failure.
            var pixels16Bit = PixelOperations.ConvertAnyBitPixelsTo16BitPixels(inputPixels) as Pixels16;

            if (pixels16Bit == null)
            {
                throw new TransformFunctionException(@"Simple threshold source image must be convertible to a 16-bit image");
            }

            // Hold and Release are paired around each use of a pixel buffer; the Pixels16 built
            // from the converted image is the one the mask is written into.
            pixels16Bit.Hold();
            var pixels = new Pixels16(pixels16Bit);
            pixels16Bit.Release();
            pixels.Hold();

            // After this call, every pixel in the buffer is either 1 (foreground) or 0, and pixels
            // outside a non-empty ROI are all 0.
            _CreateMask(roi, pixels, low, high, inclusive);
            PlaneSegmentation segmentation;
            // Without a usable ROI the segmentation covers the whole image; otherwise it is
            // created with the ROI rectangle as its region.
            if (roi == null || roi.IsEmpty)
            {
                segmentation = PlaneSegmentation.Create(pixels16Bit.Width, pixels16Bit.Height);
            }
            else
            {
                segmentation = PlaneSegmentation.Create(inputPixels.Width, inputPixels.Height, roi.ToRectangle());
            }
            // Object count is capped at _MaxPellalinObjects (100000); hole filling and border-object
            // exclusion are applied here, after thresholding.
            segmentation.AddBinaryCellMask(pixels, false, fillHoles, excludeBorderObjects, true, _MaxPellalinObjects);

            pixels.Release();
            resultData.AddResultSegmentationData(outputMaskNames.ResultMask.GetValue(), segmentation, planeMetadata);
        }

        // ReSharper disable once RedundantUnsafeContext
        private static unsafe void _CreateMask(SiteRoi roi, Pixels16 pixels, int low, int high, bool inclusive)
        {
            pixels.Hold();
            var height = pixels.Height;
            var width = pixels.Width;
            // An ROI with zero width or height counts as absent, so every pixel is thresholded and
            // the bounds below are left at 0 and not used.
            var doesRoiExist = roi != null && !roi.IsEmpty;
            var roiMinX = doesRoiExist ? roi.OriginX.GetValue() : 0;
            var roiMinY = doesRoiExist ? roi.OriginY.GetValue() : 0;
            // Max is origin plus size minus one and the test below uses <=, so the ROI spans
            // exactly its size; origin 10, width 5 admits columns 10 through 14.
            var roiMaxX = doesRoiExist ? roiMinX + roi.Width.GetValue() - 1 : 0;
            var roiMaxY = doesRoiExist ? roiMinY + roi.Height.GetValue() - 1 : 0;

            for (var row = 0; row < height; row++)
            {
                // The row array is written in place, so the threshold test reads each pixel's
                // original value before it is replaced.
                var arr = pixels[row];
                for (var col = 0; col < width; col++)
                {
                    // The short-circuit skips the bounds test when there is no ROI; pixels outside
                    // an existing ROI are forced to background.
                    if (!doesRoiExist || _IsPixelInRoi(roiMinY, roiMinX, roiMaxY, roiMaxX, row, col))
                    {
                        arr[col] = (ushort)(_IsValueInThreshold(arr[col], low, high, inclusive) ? 1 : 0);
                    }
                    else
                    {
                        arr[col] = 0;
                    }
                }
            }
            pixels.Release();
        }

        /// <summary>
        /// Arguments are rows first, then columns; the caller passes the Y bounds as rows and the X
        /// bounds as columns, and both ends are inclusive.
        /// </summary>
        private static bool _IsPixelInRoi(int minRow, int minCol, int maxRow, int maxCol, int pixelRow, int pixelColumn)
        {
            return pixelRow <= maxRow && pixelRow >= minRow && pixelColumn <= maxCol && pixelColumn >= minCol;
        }

        private static bool _IsValueInThreshold(int value, int low, int high, bool inclusive)
        {
            // Inclusive mode keeps values inside [low, high], and the other mode keeps values
            // outside it. With low 100 and high 200, a value of 150 passes only in inclusive mode,
            // 250 passes only in the other mode, and 100 passes only in inclusive mode.
            return inclusive ? value >= low && value <= high : value < low || value > high;
        }
    }
}
