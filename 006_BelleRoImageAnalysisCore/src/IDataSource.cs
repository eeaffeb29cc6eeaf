/*
 * Declares the read side of a transform run, the sourceData that ITransformFunction.Run receives.
 * It offers named pixel and segmentation inputs through bool-returning out-parameter lookups,
 * positional access alongside SourcePixelsCount, column-name registration, cropping to a sub-area,
 * and the input parameters.
 */
#region Using Directives

using System.Diagnostics.CodeAnalysis;

using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;

#endregion


namespace BelleRo.ImageAnalysis.Core
{
    /// <summary>
    /// This interface is used to transfer data from the source to the target.
    /// </summary>
    public interface IDataSource
    {
        #region IDataSource methods

        /// <summary>
        /// The CA1021 suppressions here and below silence the analyzer rule against out parameters
        /// on these pixel and segmentation lookups.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        bool GetSourcePixelsData(string name,
            out Pixels pixels, out PlaneMetadata metadata);

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        bool GetSourceDatasetPixelsData(string name,
            SinglePlaneLocation absoluteLocation,
            out Pixels pixels, out PlaneMetadata metadata);

        SinglePlaneLocation GetSourcePixelsLocation(string name);

        /// <summary>
        /// Pairs with SourcePixelsCount to reach sources by position instead of by name.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        bool GetSourcePixelsDataByIndex(int index,
            out Pixels pixels, out PlaneMetadata metadata);
        int SourcePixelsCount { get; }

        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        bool GetSourceSegmentationData(string name,
            out PlaneSegmentation segmentation, out PlaneMetadata metadata);

        /// <summary>
        /// ColumnNameExist lets a caller test a name before adding it as a measurement or
        /// classification column.
        /// </summary>
        bool ColumnNameExist(string columnName);
        void AddMeasurementColumnName(string columnName);
        void AddClassificationColumnName(string columnName);
        /// <summary>
        /// Returns a new data source limited to the given rectangle.
        /// </summary>
        IDataSource CreateCroppedDataSource(int areaX, int areaY,
            int areaWidth, int areaHeight);

        #endregion

        #region IDataSource properties

        TransformParameters InputParameters { get; }

        #endregion
    }
}
