#region Using Directives

using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;

#endregion


namespace BelleRo.ImageAnalysis.Core
{
    /// <summary>
    /// The user can connect any number of data sinks to an application module.
    /// Every time the transform engine runs a job of transforms, 
    /// all connected data sinks receive the result of the transforms in sequence.
    /// This enables the users to react to the results of image transforms.
    /// </summary>
    public interface IDataSink
    {
        #region IDataSink methods

        /// <summary>
        /// Every connected sink receives each result in turn, so an implementation should not
        /// assume it is the only consumer.
        /// </summary>
        void AddResultSegmentationData(string name,
            PlaneSegmentation segmentation, PlaneMetadata metadata);

        /// <summary>
        /// One call per measured object; rowValues holds that object's values for the current plane
        /// location.
        /// </summary>
        void AddResultMeasurements(SinglePlaneLocation location,
                                    int objectNumber, double[] rowValues);

        void AddResultPixelsData(string name,
                            Pixels pixels, PlaneMetadata metadata);

        /// <summary>
        /// Reports a failure of the job to this sink instead of results.
        /// </summary>
        void SetError(string theError);

        #endregion
    }
}
