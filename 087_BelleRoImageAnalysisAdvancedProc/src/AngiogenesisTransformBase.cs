using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.Angiogenesis;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Licensing;
using BelleRo.Utilities.BaseTypes;
using SegmentDetectionType = BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.Angiogenesis.SegmentDetectionType;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
	/// <summary>
	/// Base class for Angiogenesis transforms.
	/// </summary>
    	public abstract class AngiogenesisTransformBase : TransformBase
	{
		/// <summary>
		/// Protected constructor for derived classes.
		/// </summary>
		/// <param name="uniqueId">A globally unique identifier for the transform.</param>
		/// <param name="version">The version of the transform; increment when making changes that might break workflows that referenced previous versions.</param>
        	protected AngiogenesisTransformBase(string uniqueId, int version)
			: base(uniqueId, version)
        	{
        	}

        /// <summary>
        /// These levels encode the feature kind in the result mask. They match the keys of the
        /// color mapping: 1 is nodes, 2 segments, 3 junctions and 4 vessels.
        /// </summary>
        protected const int MaskLevelIntensityNodes = 1;
        protected const int MaskLevelIntensitySegments = 2;
        protected const int MaskLevelIntensityJunctions = 3;
        protected const int MaskLevelIntensityVessels = 4;


		/// <summary>
		/// Gets the feature color mapping
		/// </summary>
		protected Dictionary<int, Color> FeatureColorMapping
		{
		    // The dictionary is static and shared by every instance, so callers must not modify
		    // it.
		    get { return s_featureColorMapping; }
		}

		/// <summary>
		/// s_featureColorMapping
		/// </summary>
		private static readonly Dictionary<int, Color> s_featureColorMapping = new Dictionary<int, Color>
            {
                { 1, Colors.LightGreen },
                { 2, Colors.Cyan },
                { 3, Colors.Orange },
                { 4, Colors.White }
            };

        /// <summary>
        /// Gets a value indicating whether this instance is licensed.
        /// </summary>
        /// <value><c>true</c> if this instance is licensed; otherwise, <c>false</c>.</value>
        public override bool IsLicensed 
        {
            get
            {
                // The license feature name must match exactly, or the transform reports itself as
                // unlicensed.
                return License.IsFeatureEnabled("Angiogenesis Application Module");
            }
        }

		/// <summary>
		/// Runs the transform with the specified parameters and data source.
		/// </summary>
		/// <param name="parameters">The parameters to use when running the transform.</param>
		/// <param name="sourceData">The source data to read from.</param>
		/// <param name="resultData">The result data to write to.</param>
	[SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
    public override unsafe void Run(TransformParameters parameters, 
                                  IDataSource sourceData, 
                                  IDataSink resultData)
    {
        // The base run happens before any parameter checks.
        base.Run(parameters,
                 sourceData,
                 resultData);

        // The parameters must be of the angiogenesis type, or the run throws before any image data
        // is read.
        AngiogenesisInputParameters inputParameters = parameters.InputParameters as AngiogenesisInputParameters;
        if (inputParameters == null)
        {
            throw new System.ArgumentException("Transform parameters not valid for this transform");
        }

        // Only a single source image is accepted.
        SingleInputImageName inputImages = parameters.InputImageNames as SingleInputImageName;
        if (inputImages == null)
        {
            throw new System.ArgumentException("parameters do not match transform");
        }

        // Obtain source data
        Pixels16 originalSourceData;
        PlaneMetadata metadata;
        // Source pixels are widened to 16 bits. The metadata supplies the calibration used to
        // convert widths and results later.
        ObtainSourceDataAs16Bit(sourceData,
                          inputImages.SourceImage.GetValue(),
                          out originalSourceData,
                          out metadata);

        // Validation happens after the source is obtained. An out-of-range value throws here
        // without reaching the release at the end of the method.
        if (!inputParameters.Parameters.Validate())
        {
            throw new System.ArgumentException("Parameter values are out of range");
        }
        //specifies the type of segment detection we use in the Angiogenesis workflow
        SegmentDetectionType segmentDetection = inputParameters.SegmentDetection.EnumValue;
        //specifies the minimum width for a segment to be considered - this is a lowpass filter to remove single speckeled noise being counted as noise
        int minimumWidth = inputParameters.Parameters.ApproximateMinimumWidthInPixels(metadata);
        //as things get thinner and thinner along a Vessel it is eventually going to be too thin to realy be considered a selpate vessel, so this is when we give up, AMW
        int maximumWidth = inputParameters.Parameters.ApproximateMaximumWidthInPixels(metadata);
        //this is the threshold at which anything below this is noise, if there is too much noise to go past background, decrease, and vice versa
        int intensity = inputParameters.Parameters.Intensity.GetValue();

        // Convert from Input Parameters to Primitive Parameters class
        Primitives.Angiogenesis.Parameters primitiveParameters = new Primitives.Angiogenesis.Parameters
        {
            approximateMinimumWidth = minimumWidth,
            minimumIntensity = intensity,
            approximateMaximumWidth = maximumWidth,
            createResultImage = true,
            segmentDetection = segmentDetection
        };
        // The native call fills this array. It is read only when the call reports success.
        double[][] results = null;


        // Create a buffer for image resultData
        Pixels16 featureResults = new Pixels16(originalSourceData.Width, originalSourceData.Height);

        // The raw pointers are passed to native code, which relies on the width, height and bit
        // depth given alongside them.
        void* sourcePtr = originalSourceData.PixelData.ToPointer();

        // The result buffer has the same dimensions as the source, so the mask aligns pixel for
        // pixel.
        void* resultPtr = featureResults.PixelData.ToPointer();

        //vessel segmentation is where all the magic happens
        bool bSuccess = ApplicationModules.Angiogenesis(sourcePtr,
                               originalSourceData.Width,
                               originalSourceData.Height,
                               originalSourceData.BitDepth,
                               resultPtr,
                               featureResults.Width,
                               featureResults.Height,
                               featureResults.BitDepth,
                               primitiveParameters,
                               ref results);

        

        // Results are calibrated first and added to the sink afterwards, so the sink sees
        // calibrated values.
        if (bSuccess)
        {
            // Convert distances from pixels to calibrated values
            Calibration.ConvertToCalibratedDistance(metadata, results,
                                                    new int[]
                                                        {
                                                            1,
                                                            2,
                                                            6,
                                                            14,
                                                        });

            //need to convert our area units to calibrated area. This converts from pixel count into the pixel size from the image
            Calibration.ConvertToCalibratedArea(metadata, results,
                                                new int[]
                                                    {
                                                        3,
                                                        4,
                                                        10,
                                                        11
                                                    });
            AddCellDataResults(resultData, results);

			// Derived classes turn the mask levels into named output masks.
			ProcessAndAddResultSegmentationData(resultData, metadata, featureResults, parameters.OutputMaskNames);
        }
        else
        {
            // On failure this exception is thrown before the source buffer is released.
            throw new TransformFunctionException(
                "An error occurred while running transform");
        }

        // The source buffer is released only on the success path.
        originalSourceData.Release();
    }

    /// <summary>
    /// Processes and adds result segmentation data.
    /// </summary>
    /// <param name="resultData">The result data.</param>
    /// <param name="metadata">The metadata.</param>
    /// <param name="featureResult">The feature result.</param>
	/// <param name="outputNames">The output names to use.</param>		
	protected abstract void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata,
                                                      Pixels featureResult, StringParameterSuite outputNames);
    }
}
