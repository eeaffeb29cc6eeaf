namespace BelleRo.NX.Logic
{
    using System;
    using System.Globalization;
    using System.Threading;
    using BelleRo.Utilities;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Image;

    /// <summary>
    /// SynchronousPlaneDataAccess provides a set of functions that allow simple retrieval of
    /// plane metadata and pixel data in a synchronous (waiting) mode.  Note that for reliable
    /// operation these functions should only be called from a background thread, since they could
    /// block for an indefinite period while waiting for the data.
    /// </summary>
    internal static class SynchronousPlaneDataAccess
    {
        /// <summary>
        /// Synchronously retrieve metadata from a single plane.  Blocks until metadata is ready.
        /// It is important that this only be called from a background thread.
        /// </summary>
        /// <param name="dataset">Dataset to access metadata from.</param>
        /// <param name="location">Location to request metadata from.</param>
        /// <param name="hint">Application hint to request data at.</param>
        /// <returns>Returns the requested metadata.</returns>
        /// <exception cref="ArgumentNullException">This exception may be thrown if argument values are null in delegate calls.</exception>
        /// <exception cref="LogicFailureException">This exception may be thrown if there is a failure in the logic layer.</exception>
        internal static PlaneMetadata GetMetadataFromDataset(IDataset dataset, SinglePlaneLocation location, ApplicationHint hint)
        {
            // The arguments are checked here because _GetPlane uses location without checking it
            // for null.
            if (dataset == null)
            {
                throw new ArgumentNullException("dataset");
            }

            if (location == null)
            {
                throw new ArgumentNullException("location");
            }

            if (hint == null)
            {
                throw new ArgumentNullException("hint");
            }

            // _GetPlane throws LogicFailureException if the plane is marked as unable to load,
            // before any request is made.
            IPlane plane = _GetPlane(dataset, location);

            return GetMetadataFromPlane(plane, location, hint);
        }

        /// <summary>
        /// Synchronously retrieve metadata from a single plane.  Blocks until metadata is ready.
        /// It is important that this only be called from a background thread.
        /// </summary>
        /// <param name="plane">Plane to request metadata from.</param>
        /// <param name="location">Location of plane to request metadata from.</param>
        /// <param name="hint">Application hint to request data at.</param>
        /// <returns>Returns the requested metadata.</returns>
        /// <exception cref="ArgumentNullException">This exception may be thrown if argument values are null in delegate calls.</exception>
        /// <exception cref="LogicFailureException">This exception may be thrown if there is a failure in the logic layer.</exception>
        internal static PlaneMetadata GetMetadataFromPlane(IPlane plane, SinglePlaneLocation location, ApplicationHint hint)
        {
            if (plane == null)
            {
                throw new ArgumentNullException("plane");
            }

            if (hint == null)
            {
                throw new ArgumentNullException("hint");
            }

            PlaneMetadata metadata = null;
            Exception error = null;

            // The callback may run on another thread, so it only records its results in the
            // captured variables that the loop below polls.
            Action<IPlane, PlaneMetadata, Exception> handlePlaneMetadataReady = delegate(IPlane callbackPlane, PlaneMetadata callbackMetadata, Exception callbackException)
            {
                metadata = callbackMetadata;
                error = callbackException;
            };

            // The callback can run before RequestMetadata returns, and the polling loop below
            // handles that case.
            plane.RequestMetadata(handlePlaneMetadataReady, hint);

            // This busy-waits with Sleep(0) until there is metadata or an error, so if the
            // callback never gives either, the call blocks forever.
            while (metadata == null && error == null)
            {
                Thread.Sleep(0);
            }

            // If an error was reported, it becomes a LogicFailureException; the original exception
            // is not kept.
            _CheckAndThrowError(error, "metadata", location);

            return metadata;
        }

        /// <summary>
        /// Synchronously retrieve pixels from a single plane.  Blocks until pixels are ready.
        /// It is important that this only be called from a background thread.
        /// CAUTION: Pixels returned from this call MUST BE RELEASED. Use the pixels afterwards within a block in
        /// functions using Holds and Releases.
        /// </summary>
        /// <param name="dataset">Dataset to access pixels from.</param>
        /// <param name="location">Plane location to request pixels from.</param>
        /// <param name="hint">Application hint to request data at.</param>
        /// <returns>Returns the requested pixels.</returns>
        /// <exception cref="ArgumentNullException">This exception may be thrown if argument values are null in delegate calls.</exception>
        /// <exception cref="LogicFailureException">This exception may be thrown if there is a failure in the logic layer.</exception>
        internal static Pixels GetPixelsFromDataset(IDataset dataset, SinglePlaneLocation location, ApplicationHint hint)
        {
            if (dataset == null)
            {
                throw new ArgumentNullException("dataset");
            }

            if (location == null)
            {
                throw new ArgumentNullException("location");
            }

            if (hint == null)
            {
                throw new ArgumentNullException("hint");
            }

            // The plane is checked for loadability before pixels are requested.
            IPlane plane = _GetPlane(dataset, location);

            return GetPixelsFromPlane(plane, location, hint);
        }

        /// <summary>
        /// Synchronously retrieve pixels from a single plane.  Blocks until pixels are ready.
        /// It is important that this only be called from a background thread.
        /// CAUTION: Pixels returned from this call MUST BE RELEASED. Use the pixels afterwards within a block in
        /// functions using Holds and Releases.
        /// </summary>
        /// <param name="plane">Plane to request pixels from.</param>
        /// <param name="location">Location of plane to request pixels from.</param>
        /// <param name="hint">Application hint to request data at.</param>
        /// <returns>Returns the requested pixels.</returns>
        /// <exception cref="ArgumentNullException">This exception may be thrown if argument values are null in delegate calls.</exception>
        /// <exception cref="LogicFailureException">This exception may be thrown if there is a failure in the logic layer.</exception>
        internal static Pixels GetPixelsFromPlane(IPlane plane, SinglePlaneLocation location, ApplicationHint hint)
        {
            if (plane == null)
            {
                throw new ArgumentNullException("plane");
            }

            if (hint == null)
            {
                throw new ArgumentNullException("hint");
            }

            Pixels pixels = null;
            Exception error = null;

            // The pixels are held inside the callback so they stay valid between the callback and
            // this method returning. That hold is what the caller must release.
            Action<IPlane, Pixels, Exception> handlePlanePixelDataReady = delegate(IPlane callbackPlane, Pixels callbackPixels, Exception callbackException)
                {
                    if (callbackPixels != null)
                    {
                        callbackPixels.Hold();
                    }

                    pixels = callbackPixels;

                    error = callbackException;
                };

            // The callback may run on another thread or before RequestPixelData returns.
            plane.RequestPixelData(handlePlanePixelDataReady, hint);

            // This spins until there are pixels or an error, and never times out.
            while (pixels == null && error == null)
            {
                Thread.Sleep(0);
            }

            // If the callback gave both pixels and an error, the exception is thrown here, and the
            // hold taken in the callback is never released.
            _CheckAndThrowError(error, "pixels", location);

            return pixels;
        }

        /// <summary>
        /// Gets the plane from the source.
        /// </summary>
        /// <remarks>
        /// Checks that the specified plane is loadable so that the operation can proceed safely.
        /// </remarks>
        /// <param name="dataset">The dataset where the plane should come from.</param>
        /// <param name="location">The location of the plane to retrieve.</param>
        /// <returns>An instance of the plane.</returns>
        /// <exception cref="LogicFailureException">Thrown when the plane in question is said to be
        /// not readable in order to avoid exceptions of other kinds in various places later.
        /// </exception>
        private static IPlane _GetPlane(IPlaneSource dataset, SinglePlaneLocation location)
        {
            // GetPlaneByLocation is assumed to return a plane, since the result is used without a
            // null check.
            IPlane plane = dataset.GetPlaneByLocation(location);

            if (plane.UnableToLoad)
            {
                // The location in the message is written as Z:time:channel:stage.
                string message = string.Format(
                        CultureInfo.CurrentCulture,
                        "Error loading pixels for plane of location {0}:{1}:{2}:{3}.\n ",
                        location.ZStep,
                        location.TimeStep,
                        location.ChannelStep,
                        location.StageStep);

                throw new LogicFailureException(message);
            }

            return plane;
        }

        /// <summary>
        /// Checks and throws error if necessary.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <param name="itemName">Name of the item.</param>
        /// <param name="location">The location.</param>
        /// <exception cref="LogicFailureException">Thrown when an error was reported while loading the item.</exception>
        private static void _CheckAndThrowError(Exception exception, string itemName, PlaneLocation location)
        {
            if (exception == null)
            {
                return;
            }

            string message;
            // A null location is allowed here, and the message then omits the position.
            if (location != null)
            {
                // The item name is argument {4}, so the location fields keep the same
                // Z:time:channel:stage order as in _GetPlane.
                message = string.Format(
                        CultureInfo.CurrentCulture,
                        "Error loading {4} for plane at location {0}:{1}:{2}:{3}.\n ",
                        location.ZStep,
                        location.TimeStep,
                        location.ChannelStep,
                        location.StageStep,
                        itemName);
            }
            else
            {
                message = string.Format(
                        CultureInfo.CurrentCulture,
                        "Error loading {0}.\n ",
                        itemName);
            }

            throw new LogicFailureException(message);
        }
    }
}
