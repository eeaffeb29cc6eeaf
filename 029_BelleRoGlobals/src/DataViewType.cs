using System.Diagnostics.CodeAnalysis;

namespace BelleRo.Globals
{
    /// <summary>
    /// Defines the type of view for an image.
    /// </summary>
    public enum DataViewType
    {
        /// <summary>
        /// Specifies that the image view displays image data associated with acquisition data.
        /// </summary>
        AcquisitionImageView,

        /// <summary>
        /// Specifies that the image view displays image data associated with custom analysis data.
        /// </summary>
        CustomAnalysisView,

        /// <summary>
        /// Specifies that the image view displays image data associated with dataset data.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        DatasetView,

        /// <summary>
        /// Specifies that the image view displays image data associated with three dimensional data.
        /// </summary>
        ThreeDView,

        /// <summary>
        /// The dummy data view
        /// </summary>
        DummyDataView,
    }
}
