using BelleRo.Utilities.Core.DisplayOperations;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.BaseTypes;
using System;

using PlaneLocation = BelleRo.Utilities.BaseTypes.PlaneLocation;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Interface for engine that renders image planes.
    /// The engine operates an internal cache of rendered output and automatically
    /// invalidates a rendered output only when one of its underlying source planes is modified
    /// </summary>
    public interface IPlaneRenderEngine
    {
        /// <summary>
        /// Called with the name of the changed render setting so the engine can react to that
        /// setting.
        /// </summary>
        void HandleGridSettingsChanged( ChannelRenderSettings settings, string propertyName );
        void Close();
        void Remove( PlaneLocation location );
        /// <summary>
        /// Asynchronous: the callback gets the hint back with either pixels or an exception.
        /// </summary>
        void RequestRenderedPixels( PlaneLocation location, Action<object, Pixels, Exception> callback, object hint );
        void RequestResultPixels( PlaneLocation location, Action<object, Pixels, Exception> callback, object hint );
        void RequestThresholdPixels( PlaneLocation location, Action<object, Pixels, Exception> callback, object hint );
        /// <summary>
        /// Discards cached results of display operations so they are rendered again.
        /// </summary>
        void InvalidateOperations();
        void HandleMeasureThresholdTransformParameterChanged();
    }
}
