#pragma warning disable 1591

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Image.Arithmetic;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Utilities.Transforms;    

    /// <summary>
    /// Produces fiber, non-fiber, segment and branch point masks for the input image.
    /// </summary>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FindFibersTransform : TransformBase
    {
        private const int _version = 1;

        #region [Constructors]
        public FindFibersTransform()
            : base("AdvancedProcessing.FindFibers", _version)
        {
            Properties = new TransformBaseProperties(
                UserStrings.FindFibersTransformName,
                _version,
                false,
                true,
                new List<string>() { },
                true,
                false,
                false,
                false);
        }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Create the default parameters.
        /// </summary>
        /// <returns>The default parameters.</returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            // Uses a MultipleOutputMaskNames object because we only allow users to change display names
            // for individual masks (hard-coded fiber and nonFiber names)

            List<string> outputDisplayNamesFiber = new List<string>()
            {
                UserStrings.FindFibersResultMaskFibers,
                UserStrings.FindFibersResultMaskNonFibers,
                UserStrings.FindFibersResultMaskSegments,
                UserStrings.FindFibersResultMaskBranchPoints
            };

            return new TransformParameters(
                Properties.DisplayName,
                this.UniqueId, 
                Version,
                new FindFibersInputParameters(),
                new SingleInputImageName(UserStrings.FindFibersTransformName),
                new InputMaskNames(),
                new OutputImageNames(),
                new MultipleOutputMaskNames(outputDisplayNamesFiber, Properties.DisplayName));
        }

        [SuppressMessage(
            "ParisFxCopRules",
            "TT1030:HandleExceptionRule",
            Justification = "Call is made in the onError lambda method for caught exceptions.")]
        public override void Run(
                TransformParameters parameters,
                IDataSource sourceData,
                IDataSink resultData)
        {
            // Do default action
            base.Run(parameters, sourceData, resultData);

            // One image source is required for the Find Fibers transform
            InputImageNames sourceMaskNames = parameters.InputImageNames;
            if (sourceMaskNames.Count < 1)
            {
                throw new ArgumentException("too few input images");
            }

            OutputMaskNames resultNames = parameters.OutputMaskNames;

            // get input image
            Pixels  sourcePixels;
            PlaneMetadata sourceMetadata;
            sourceData.GetSourcePixelsData(
                    sourceMaskNames[0].GetValue(),
                    out sourcePixels,
                    out sourceMetadata);

            // Conversion of images that are neither eight nor sixteen bits to sixteen bits.
            if (sourcePixels.BitDepth != 8 && sourcePixels.BitDepth != 16)
            {
                // Logs the conversion failure as a warning, then rethrows it wrapped so the caller
                // sees a transform error with the original exception as the inner one.
                Action<Exception> onError = (ex) =>
                {
                    ExceptionReporter.HandleException(ex, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
                    throw new TransformFunctionException("Segmentation source image must be convertible to a 16 bit image", ex);
                };

                try
                {
                    // Images that are neither 8 nor 16 bit are converted to 16 bit because those
                    // are the only depths passed on to the native routine.
                    sourcePixels = (PixelOperations.ConvertAnyBitPixelsTo16BitPixels(sourcePixels) as Pixels16);
                }
                catch (ArgumentException ex)
                {
                    onError(ex);
                }
                catch (ImageArithmeticFailureException ex)
                {
                    onError(ex);
                }
                catch (NotSupportedException ex)
                {
                    onError(ex);
                }
            }

            // Create output pixels                    
            Pixels16 destinationPixels = new Pixels16(sourcePixels.Width, sourcePixels.Height);

            // Create a holder for the output pixels
            sourcePixels.Hold();
            // Both buffers are held so their memory stays in place while the native routine reads
            // and writes through raw pointers; each Hold is paired with a Release at the end of
            // Run.
            destinationPixels.Hold();
            try
            {
            // Width, height and depth come from the possibly converted pixels, so the native call
            // sees the 16-bit layout and not the original depth.
            if (!_Run(parameters, sourceData, sourcePixels.PixelData, sourcePixels.Width, sourcePixels.Height, sourcePixels.BitDepth, destinationPixels.PixelData, destinationPixels.Width, destinationPixels.Height, destinationPixels.BitDepth))
            {
                // native function call failed
                throw new ArgumentException(string.Empty);
            }


            // The native routine writes one 16-bit label image; each list names the label values
            // that make up one output mask, so the fiber mask is the union of labels 4, 2 and 3,
            // and segments and branch points are labels 2 and 3 alone.
            List<int> fibers = new List<int> { 4, 2, 3 };
            List<int> nonfibers = new List<int> { 1 };
            List<int> segments = new List<int> { 2 };
            List<int> branchpoints = new List<int> { 3 };

            // Order must match the display names in CreateDefaultParameterList: fibers,
            // non-fibers, segments, branch points. Reordering either list swaps the names of the
            // produced masks.
            List<IList<int>> planes = new List<IList<int>>() {
                fibers,
                nonfibers,
                segments,
                branchpoints
            };

            // Mask names are read in parameter order, which lines up one to one with the label
            // lists in planes.
            List<string> names = resultNames.Cast<ValueParameter<string>>().Select(name => name.GetValue()).ToList();
            
            // Create the result masks
            AnalysisHelperFunctions.CreateResultMasks(destinationPixels, planes, resultData, names, sourceMetadata);

            }
            finally
            {
            // These releases run whether or not an exception was thrown after the holds, so a
            // failed native call does not leave either buffer held.
            sourcePixels.Release();
            destinationPixels.Release();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Internal read/write interface.
        /// </summary>
        /// <param name="parameters">IAS TransformParameters.</param>
        /// <param name="sourceData">The source data.</param>
        /// <param name="sourcePixels">The source pixels pointer.</param>
        /// <param name="sourceWidth">The source image width.</param>
        /// <param name="sourceHeight">The source image height.</param>
        /// <param name="sourceDepth">The depth of the source pixels(bit depth, eg 8)</param>
        /// <param name="resultPixels">The result pixels pointer.</param>
        /// <param name="resultWidth">The result image width.</param>
        /// <param name="resultHeight">The result image height.</param>
        /// <param name="resultDepth">The depth of the result pixels. (bit depth, eg 8).</param>
        /// <returns>
        /// true if successful, false if failed.
        /// </returns>
        private bool _Run(
                    TransformParameters parameters,
                    IDataSource sourceData,
                    IntPtr sourcePixels,
                    int sourceWidth,
                    int sourceHeight,
                    int sourceDepth,
                    IntPtr resultPixels,
                    int resultWidth,
                    int resultHeight,
                    int resultDepth)
        {
        FindFibersInputParameters inputParameters = parameters.InputParameters as FindFibersInputParameters;
        InputImageNames inputSourceMaskNames = parameters.InputImageNames;

            // Change all values here to pass to _InvokeTransform
            double maxWidth = inputParameters.MaxFiberWidth.GetValue();
            double minWidth = inputParameters.MinFiberWidth.GetValue();
            int localIntensity = inputParameters.IntensityAboveBackground.GetValue();            

            // Check limits
            if (maxWidth < minWidth)
            {
                // Equal widths are accepted; only a maximum below the minimum is rejected.
                throw new ArgumentException("ApproxMaxWidth input value should be greater than or equal to " + "ApproxMinWidth.");
            }

            Pixels imagePixels;
            PlaneMetadata planeMetadata;
            // The source plane is fetched again only for its metadata, which carries the spatial
            // calibration.
            sourceData.GetSourcePixelsData(inputSourceMaskNames[0].GetValue(), out imagePixels, out planeMetadata);

            double calX, calY;
            // calX converts calibrated units to pixels. With calX = 0.5 per pixel, widths of 1.0
            // and 10.0 become 2 and 20 pixels; only the X calibration is used, for both widths.
            Calibration.GetCalibration(planeMetadata, out calX, out calY);

            return
                _InvokeTransform(
                        sourcePixels,
                        sourceWidth,
                        sourceHeight,
                        sourceDepth,
                        resultPixels,
                        resultWidth,
                        resultHeight,
                        resultDepth,
                        (int)(minWidth/calX),
                        (int)(maxWidth/calX),
                        localIntensity);
        }

        /// <summary>
        /// Invokes unmanaged Find Fiber Segmentation transform.
        /// </summary>
        /// <param name="sourcePixels">The source pixels.</param>
        /// <param name="sourceWidth">The width of the source pixels.</param>
        /// <param name="sourceHeight">The height of the source pixels.</param>
        /// <param name="sourceDepth">The bit depth of the source pixels.</param>
        /// <param name="resultPixels">The result pixels.</param>
        /// <param name="resultWidth">The width of the result pixels.</param>
        /// <param name="resultHeight">The height of the result pixels.</param>
        /// <param name="resultDepth">The bit depth of the result pixels.</param>
        /// <param name="minWidth">The approximate minimum width of the fiber.</param>
        /// <param name="maxWidth">The approximate maximum width of the fiber.</param>
        /// <param name="localIntensity">The minimum intensity above background a fiber must have.</param>
        /// <returns> A value indicating whether the transform is successful or not.</returns>
        private unsafe bool _InvokeTransform(IntPtr sourcePixels, int sourceWidth, int sourceHeight, int sourceDepth, IntPtr resultPixels, int resultWidth, int resultHeight, int resultDepth, int minWidth, int maxWidth, int localIntensity)
        {
            // Returns false when the native segmentation fails; Run turns that into an exception.
            return AdvancedProcessingLibraryManager.SegmentationLibrary.FindFibersSegmentation(
                sourcePixels.ToPointer(), 
                sourceWidth, 
                sourceHeight, 
                sourceDepth, 
                resultPixels.ToPointer(), 
                resultWidth, 
                resultHeight, 
                resultDepth, 
                minWidth, 
                maxWidth, 
                localIntensity);
        }
        #endregion //Methods

        [SuppressMessage(
            "Microsoft.Naming",
            "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class FindFibersInputParameters : InputParametersBase
        {
            #region [Constants]
            private const string _minFiberWidthID = "MinFiberWidth";
            private const string _maxFiberWidthID = "MaxFiberWidth";
            private const string _intensityAboveBackgroundID = "IntensityAboveBackground";
            #endregion

            #region [Properties]
            /// <summary>
            /// Gets or sets the input parameters.
            /// </summary>
            public ValueParameter<double> MinFiberWidth
            {
                get;
                private set;
            }

            public ValueParameter<double> MaxFiberWidth
            {
                get;
                private set;
            }

            public ValueParameter<int> IntensityAboveBackground
            {
                get;
                private set;
            }
            #endregion

            #region [Constructors]
            /// <summary>
            /// Initializes a new instance of the FindFibersInputParameters class.
            /// </summary>
            public FindFibersInputParameters()
            {
                // Widths are in calibrated units and default to 1.0 and 10.0; the limits allow any
                // non-negative value, so a minimum above the maximum is only caught in _Run.
                this.MinFiberWidth = ValueParameter<double>.Create(
                     this,
                    _minFiberWidthID,
                    UserStrings.FindFibersMinWidthDisplayName,
                    UserStrings.FindFibersMinWidthDescription,
                    Facets.DefaultFlags,
                    1.0,
                    new FixedLimitDouble(0, double.MaxValue));

                this.MaxFiberWidth = ValueParameter<double>.Create(
                   this,
                   _maxFiberWidthID,
                   UserStrings.FindFibersMaxWidthDisplayName,
                   UserStrings.FindFibersMaxWidthDescription,
                   Facets.DefaultFlags,
                   10.0,
                   new FixedLimitDouble(0, double.MaxValue));

                // Minimum intensity above background, default 100, passed unchanged to the native
                // routine.
                this.IntensityAboveBackground = ValueParameter<int>.Create(
                   this,
                   _intensityAboveBackgroundID,
                   UserStrings.FindFibersIntensityAboveBackgroundDisplayName,
                   UserStrings.FindFibersIntensityAboveBackgroundDescription,
                   Facets.DefaultFlags,
                   100,
                   new FixedLimitInt(0, int.MaxValue));             
            }
            #endregion //Constructors
        }
    }
}
