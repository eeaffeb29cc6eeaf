using System.Collections.Generic;
using System.ComponentModel.Composition;
using System;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// Logical Processing transform for Objects
    /// </summary>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LogicalProcessingTransform : MaskProcessingTransformBase
    {
        /// <summary>
        /// version has to be incremented when the transform parameters are changed
        /// </summary>
        private const int _version = 1;

        /// <summary>
        /// Initializes a new instance of the LogicalProcessingTransform class.
        /// </summary>
        public LogicalProcessingTransform() 
            : base("AdvancedProcessing.ObjectsLogicalProcessing", UserStrings.LogicalProcessingTransformName, _version)
        {
        }

        /// <summary>
        /// Creates the default parameters for this transform
        /// </summary>
        /// <returns>Returns the transform parameters</returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            // The base call's return value is discarded; only its side effects, if any, carry over
            // to the parameters built below.
            base.CreateDefaultParameterList();
            // The order of these display names sets which mask is read as the first operand and
            // which as the second in ProtectedRun.
            List<string> imageTypes = new List<string> { UserStrings.LogicalProcessingTransformSourceImage1Name, UserStrings.LogicalProcessingTransformSourceImage2Name };
            TransformParameters parameters = this.CreateMultipleInputMaskParameters(new LogicalProcessingInputParameters(), imageTypes, UserStrings.LogicalProcessingTransformName);
            return parameters;
        }

        /// <summary>
        /// Run the LogicalProcessing transform.  This is the internal implementation.  
        /// </summary>
        /// <param name="parameters">The parameters to use when running this transform</param>
        /// <param name="sourceData">A data source</param>
        /// <param name="resultPixels">Buffer for results</param>
        /// <param name="resultWidth">Width of results buffer</param>
        /// <param name="resultHeight">Height of results buffer</param>
        /// <param name="resultDepth">Depth of results buffer</param>
        /// <returns>True if things worked.  False otherwise.</returns>
        [System.CLSCompliant(false)]
        protected internal override unsafe bool ProtectedRun(TransformParameters parameters, IDataSource sourceData, void* resultPixels,
                                            int resultWidth, int resultHeight, int resultDepth)
        {
            // Any other parameter type means the list was not built by CreateDefaultParameterList,
            // so the operation type cannot be read.
            LogicalProcessingInputParameters logicalProcessingInputParameters = parameters.InputParameters as LogicalProcessingInputParameters;
            if (logicalProcessingInputParameters == null)
            {
                throw new ArgumentException("Invalid input parameters");
            }
            InputMaskNames imageNames = parameters.InputMaskNames;
            // Both masks are read by index, so fewer than two names would fail on the indexer;
            // names beyond the second are ignored.
            if (imageNames.Count < 2)
            {
                throw new ArgumentException("too few input masks");
            }
            PlaneSegmentation segmentation1;
            PlaneMetadata metadata1;
            sourceData.GetSourceSegmentationData(imageNames[0].GetValue(), out segmentation1, out metadata1);
            if (segmentation1 == null)
            {
                throw new ArgumentException("source segmentation1 is null");
            }
            // The label map, not the segmentation object, is what the native operation reads.
            Pixels segmentationPixels = segmentation1.GetCellMap();
            if (segmentationPixels == null)
            {
                throw new ArgumentException("segmentationPixels is null");
            }
            PlaneSegmentation segmentation2;
            PlaneMetadata metadata2;
            sourceData.GetSourceSegmentationData(imageNames[1].GetValue(), out segmentation2, out metadata2);
            if (segmentation2 == null)
            {
                throw new ArgumentException("Marker segmentation is null");
            }
            Pixels markerSegmentationPixels = segmentation2.GetCellMap();
            if (markerSegmentationPixels == null)
            {
                throw new ArgumentException("markerSegmentationPixels is null");
            }
            // Both maps are held for the whole native call so their pixel data pointers stay
            // valid; each Release in finally pairs with one Hold.
            bool success;
            try
            {
                segmentationPixels.Hold();
                markerSegmentationPixels.Hold();
                // The two masks and the result buffer each pass their own size and depth, so
                // differing sizes reach the native call unchanged; a false return is passed
                // straight back to the caller.
                success = AdvancedProcessingLibraryManager.BinaryProcessingLibrary.BinaryLogicalOperation(segmentationPixels.PixelData.ToPointer(), segmentationPixels.Width, segmentationPixels.Height, segmentationPixels.BitDepth,
                    markerSegmentationPixels.PixelData.ToPointer(), markerSegmentationPixels.Width, markerSegmentationPixels.Height, markerSegmentationPixels.BitDepth,
                    resultPixels, resultWidth, resultHeight, resultDepth, logicalProcessingInputParameters.OperationType.GetValue()
                    );
            }
            finally
            {
                segmentationPixels.Release();
                markerSegmentationPixels.Release();
            }
            return success;
        }

        /// <summary>
        /// Parameters for the LogicalProcessing transform
        /// </summary>
        private class LogicalProcessingInputParameters : InputParametersBase
        {
            /// <summary>
            /// Indicates the kind of a logical operation to perform
            /// </summary>
            public FixedEnumParameter<LogicalOperator> OperationType
            {
                get;
                private set;
            }
            
            /// <summary>
            /// Constant Id for Operation Parameter
            /// </summary>
            private const string OperationParameterId = "LogicalOperation";
            
            /// <summary>
            /// Initializes a new instance of the LogicalProcessingInputParameters class.
            /// </summary>
            public LogicalProcessingInputParameters()
            {
                // Default index 0 selects the first LogicalOperator value; persistence keeps the
                // chosen operation with saved settings.
                this.OperationType = FixedEnumParameter<LogicalOperator>.Create(this, OperationParameterId, UserStrings.LogicalOperationTypeParameterName,
                                                    UserStrings.LogicalOperationTypeTypeParameterDescription, 0);
                this.OperationType.SetIsPersistent(true);
            }
        }
    }
}
