using System;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// AdvancedProcessingLibraryManager
    /// </summary>
    public static class AdvancedProcessingLibraryManager
    {
        #region Morphology OPerations

        /// <summary>
        /// s_morphologyProcessingLibrary
        /// </summary>
        private static IMorphologyOperations s_morphologyProcessingLibrary = new MorphologyOperations();
        /// <summary>
        /// Gets or sets the morphology processing library.
        /// </summary>
        /// <value>The morphology processing library.</value>
        [CLSCompliant(false)]
        public static IMorphologyOperations MorphologyProcessingLibrary
        {
            // Every caller shares this one instance, so a replacement set here takes effect for
            // all later callers in the process.
            get { return s_morphologyProcessingLibrary; }
            // There is no null check, so assigning null leaves callers to fail when they next use
            // the library.
            set { s_morphologyProcessingLibrary = value; }
        }
        #endregion Morphology OPerations

        #region Binary Operations
        /// <summary>
        /// s_binaryProcessingLibrary
        /// </summary>
        private static IBinaryOperations s_binaryProcessingLibrary = new BinaryOperations();
        /// <summary>
        /// Gets or sets the binary processing library.
        /// </summary>
        /// <value>The binary processing library.</value>
        [CLSCompliant(false)]
        public static IBinaryOperations BinaryProcessingLibrary
        {
            // This is the shared binary library. A setter swaps it globally for every consumer,
            // with no locking between threads.
            get { return s_binaryProcessingLibrary; }
            // The value is stored as given. Callers that read the property before a swap keep
            // their old reference.
            set { s_binaryProcessingLibrary = value; }
        }
        #endregion Binary Operations

        #region Segementation Operations
        /// <summary>
        /// s_segmentationLibrary
        /// </summary>
        private static ISegmentationOperations s_segmentationLibrary = new SegmentationOperations();

        /// <summary>
        /// Gets or sets the segmentation library.
        /// </summary>
        /// <value>The segmentation library.</value>
        public static ISegmentationOperations SegmentationLibrary
        {
            // This defaults to the built-in segmentation implementation until a setter replaces
            // it.
            get { return s_segmentationLibrary; }
            set { s_segmentationLibrary = value; }
        }
        #endregion Segementation Operations

        #region Filter Operations

        /// <summary>
        /// s_filterLibrary
        /// </summary>
        private static IFilterOperations s_filterLibrary = new FilterOperations();
        /// <summary>
        /// Gets or sets the filter library.
        /// </summary>
        /// <value>The filter library.</value>
        public static IFilterOperations FilterLibrary
        {
            get { return s_filterLibrary; }
            // The filter library can be replaced in the same way, for example with a test double.
            // Restore it afterwards, because the field is static and outlives the caller.
            set { s_filterLibrary = value; }
        }
        #endregion Filter Operations
    }
}
