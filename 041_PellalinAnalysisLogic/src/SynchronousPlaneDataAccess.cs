/*
 * Turns the callback-based requests of a dataset's planes into blocking calls that return plane
 * metadata or pixels. Each public method looks up the plane for a location, fails early if the
 * plane cannot load, and issues an asynchronous request whose callback stores the result or
 * exception into captured locals. A pool task then spins until one of those is set, while the
 * calling thread waits in a nested dispatcher frame so it keeps processing dispatcher messages.
 * After the wait, any exception the callback reported is rethrown as a
 * PellalinAnalysisAppLogicFailureException naming the plane location.
 */
namespace Pellalin.Analysis.Logic
{
    using System;
    using System.Globalization;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Threading;

    using BelleRo.Utilities;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Image;

    internal static class SynchronousPlaneDataAccess
    {
        internal static PlaneMetadata GetMetadataFromDataset(IDataset dataset, SinglePlaneLocation location)
        {
            if (dataset == null)
            {
                throw new ArgumentNullException("dataset");
            }

            if (location == null)
            {
                throw new ArgumentNullException("location");
            }

            IPlane plane = _GetPlane(dataset, location);

            return _GetMetadataFromPlane(plane, location);
        }

        private static PlaneMetadata _GetMetadataFromPlane(IPlane plane, PlaneLocation location)
        {
            if (plane == null)
            {
                throw new ArgumentNullException("plane");
            }

            PlaneMetadata returnValue = null;
            Exception exception = null;

            // The callback only records its outputs; the waiting below decides when they are read.
            plane.RequestMetadata(
                (IPlane callbackPlane, PlaneMetadata callbackMetadata, Exception callbackException) =>
                    {
                        returnValue = callbackMetadata;
                        exception = callbackException;
                    },
                null);
            
            var action = new Action(
                () =>
                    {
                        // Spins on a pool thread, yielding with Sleep(0), until the callback has
                        // stored either the metadata or an exception.
                        while ((returnValue == null) && (exception == null))
                        {
                            Thread.Sleep(0);
                        }
                    });

            Task task = Task.Factory.StartNew(action);
            // Blocks this call until the spin task ends, pumping dispatcher messages meanwhile.
            task._TaskWaitWithPumping();

            // Throws only when the callback reported an exception; otherwise the metadata set by
            // the callback is returned.
            _CheckAndThrowError(exception, "metadata", location);

            return returnValue;
        }

        internal static Pixels GetPixelsFromDataset(IDataset dataset, SinglePlaneLocation location)
        {
            if (dataset == null)
            {
                throw new ArgumentNullException("dataset");
            }

            if (location == null)
            {
                throw new ArgumentNullException("location");
            }

            IPlane plane = _GetPlane(dataset, location);

            return _GetPixelsFromPlane(plane, location);
        }

        private static Pixels _GetPixelsFromPlane(IPlane plane, PlaneLocation location)
        {
            if (plane == null)
            {
                throw new ArgumentNullException("plane");
            }

            Pixels returnValue = null;
            Exception exception = null;

            plane.RequestPixelData(
                (IPlane callbackPlane, Pixels callbackPixels, Exception callbackException) =>
                {
                    if (callbackPixels != null)
                    {
                        // The hold is taken inside the callback before the pixels become visible
                        // to the waiting thread, so the returned pixels already carry it, matching
                        // the Hold/Release pairing used by SimpleDataSink.
                        callbackPixels.Hold();
                    }
                    returnValue = callbackPixels;

                    exception = callbackException;
                },
                null);
            
            var action = new Action(
                () =>
                {
                    // Same wait as for metadata: ends once either the pixels or an exception has
                    // been stored.
                    while ((returnValue == null) && 
                           (exception == null))
                    {
                        Thread.Sleep(0);
                    }
                });

            Task task = Task.Factory.StartNew(action);
            task._TaskWaitWithPumping();

            _CheckAndThrowError(exception, "pixels", location);

            return returnValue;
        }

        private static IPlane _GetPlane(IPlaneSource dataset, SinglePlaneLocation location)
        {
            IPlane plane = dataset.GetPlaneByLocation(location);
            // A plane flagged as unable to load is rejected before any request is made.
            if (!plane.UnableToLoad)
            {
                return plane;
            }

            // The location is written as Z:time:channel:stage steps, so steps 0, 2, 1 and 5 appear
            // as "0:2:1:5".
            string message =
                String.Format(
                    CultureInfo.CurrentCulture,
                    "Error loading pixels for plane of location {0}:{1}:{2}:{3}.\n ",
                    location.ZStep,
                    location.TimeStep,
                    location.ChannelStep,
                    location.StageStep);
            throw new PellalinAnalysisAppLogicFailureException(message);

        }

        private static void _CheckAndThrowError(Exception exception, string itemName, PlaneLocation location)
        {
            if (exception == null)
            {
                return;
            }

            string message;

            // The public callers reject a null location, so the location-free message is reached
            // only by other callers passing null.
            if (location != null)
            {
                message = String.Format(
                    CultureInfo.CurrentCulture,
                    UserStrings.Error_LoadingItemFromLocationFormat,
                    location.ZStep,
                    location.TimeStep,
                    location.ChannelStep,
                    location.StageStep,
                    itemName);
            }
            else
            {
                message = string.Format(CultureInfo.CurrentCulture, UserStrings.Error_LoadingItemFromLocation, itemName);
            }

            throw new PellalinAnalysisAppLogicFailureException(message);
        }

        private static void _TaskWaitWithPumping(this Task task)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            // The continuation clears Continue when the task completes, which makes PushFrame
            // return.
            var nestedFrame = new DispatcherFrame();
            task.ContinueWith(_ => nestedFrame.Continue = false);

            Dispatcher.PushFrame(nestedFrame);

            // The task has already finished here; Wait surfaces any exception it raised as an
            // AggregateException.
            task.Wait();
        }

    }
}
