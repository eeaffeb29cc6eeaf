using BelleRo.Utilities.Image;
using System;
using BelleRo.Utilities.BaseTypes;


namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Interface for engine that renders PlaneSegmentation instances.
    /// The engine operates an internal cache of rendered output and automatically
    /// invalidates a rendered output only when one of its underlying source planes is modified
    /// </summary>
    public interface ISegmentationRenderEngine
    {
        void Close();
        /// <summary>
        /// Asynchronous: the callback gets the hint back with either the segmentation or an
        /// exception.
        /// </summary>
        void RequestSegmentation( PlaneLocation location, Action<object, PlaneSegmentation, Exception> callback, object hint );
        /// <summary>
        /// Changes which measurement set the segmentation is drawn from.
        /// </summary>
        void UpdateSelectedMeasurementSetId( int id );
    }
}
