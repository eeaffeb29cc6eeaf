namespace BelleRo.ExperimentManager
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Threading;

    using BelleRo.CacheManager;
    using BelleRo.FileEngine;

    using BelleRo.Utilities;
    using BelleRo.Utilities.BaseTypes;
    using static BelleRo.Utilities.ExceptionReporter;

    #endregion Using Directives

    /// <summary>
    /// Image IO data request channel
    /// </summary>
    /// <remarks>
    /// Base channel that will be responsible for getting data for any decoder request.
    /// Many channels can talk to this channel concurrently and it serializes all those
    /// requests. The primary job of this channel is to read the image header/info/metadata
    /// info from the disk and give it back to the call.
    ///
    /// Read data always goes through this channel. Each request is wrapped in a
    /// cacheable object that is inserted into the cache, loaded through the cache
    /// and removed from the cache once the data has been received.
    /// </remarks>
    public static class SynchronousImageIODataAccess
    {
        /// <summary>
        /// The data cacheable
        /// </summary>
        private class ImageIOCachedData : IMemoryConsumer
        {
            /// <summary>
            /// Wraps whatever a loading delegate produced so the cache can carry it; callers cast
            /// Data back to the type their delegate stored.
            /// </summary>
            public ImageIOCachedData(object cachedData)
            {
                _cachedData = cachedData;
            }

            public object Data
            {
                get
                {
                    return _cachedData;
                }
            }

            #region IMemoryConsumer Members

            /// <summary>
            /// Reports zero bytes, so these short-lived entries never count toward the cache's
            /// memory budget.
            /// </summary>
            public long MemoryConsumptionInBytes
            {
                get
                {
                    return 0;
                }
            }

            #endregion

            #region Private Variables

            private readonly object _cachedData;

            #endregion Private Variables
        }

        /// <summary>
        /// The object that is cached
        /// </summary>
        private class ImageIOCacheableInfoData : CacheableObject<ImageIOCachedData>
        {
            /// <summary>
            /// The args object is handed unchanged to the delegate, so its runtime type must match
            /// what that delegate casts to, or the delegate throws ArgumentException.
            /// </summary>
            public ImageIOCacheableInfoData(Func<object, ImageIOCachedData> dataLoadingAction, object args)
                : base(Cache.ReportCacheRequest)
            {
                _dataLoadingAction = dataLoadingAction;
                _args = args;
            }

            /// <summary>
            /// Returns null when no delegate was given or the delegate returned null. A
            /// FileEngineException from the delegate is reported here as fatal, then rethrown as
            /// CacheableItemLoadFailureException by _ReportLoadError, so the return is never
            /// reached on that path.
            /// </summary>
            protected override ImageIOCachedData DataLoadOverride()
            {
                ImageIOCachedData loadedData = null;

                if (null != _dataLoadingAction)
                {
                    try
                    {
                        ImageIOCachedData returnData = _dataLoadingAction(_args);
                        loadedData = returnData;
                    }
                    catch (FileEngineException fileEngineException)
                    {
                        Reporter.HandleException(fileEngineException, ExceptionStatus.Fatal);
                        _ReportLoadError(fileEngineException);
                    }
                }
                return loadedData;
            }

            private readonly Func<object, ImageIOCachedData> _dataLoadingAction;
            private readonly object _args;
        }

        /// <summary>
        /// Sets the hint for the thread scheduler of the cache
        /// </summary>
        /// <param name="hint"></param>
        public static void SetHint(object hint)
        {
            // The hint is static and shared, so setting it affects every later request from any
            // thread until it is set again.
            s_hint = hint;
        }

        /// <summary>
        /// Check and throw an error if exception is not null
        /// </summary>
        /// <param name="exception"></param>
        private static void _CheckAndThrowError(Exception exception)
        {
            // A null exception means the request succeeded. Otherwise only the message is carried
            // over into the new exception type.
            if (null == exception)
            {
                return;
            }

            throw new ExperimentManagerFailureException(exception.Message);
        }

        /// <summary>
        /// Get the number of sets in the given file
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static int GetNumberOfSets(string filePath)
        {
            // The exception's parameter name is the path itself, which is null or empty at this
            // point.
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException(filePath);
            }

            // Written by the cache callback and polled by this thread; the wait below depends on
            // the callback always setting it, even when there is an error.
            bool workDone = false;

            // Create the cacheable request.
            var imageInfoData = new ImageIOCacheableInfoData
                (_IOGetImageNumberOfSetDelegate, filePath);

            // Insert this item into cache.
            Cache.InsertCacheItem(imageInfoData);

            // Set the delegate method and get the data.
            int setCount = 0;

            Exception ex = null;

            // Set the data on cache.
            imageInfoData.RequestData(
                (a, b, c) =>
                {
                    // The result is read only when there was no error and data arrived; otherwise
                    // setCount stays 0 and ex decides what happens after the wait.
                    ex = c;
                    if (c == null && b != null
                        && b.Data != null)
                    {
                        setCount = (int)b.Data;
                    }

                    workDone = true;

                }, s_hint);

            // Blocks the calling thread, checking every 10 ms, until the callback runs. If the
            // callback never fires, this never returns.
            while (!workDone)
            {
                Thread.Sleep(10);
            }

            // Remove it from cache.
            Cache.RemoveCacheItem(imageInfoData);

            // Check and throw if there was an error.
            _CheckAndThrowError(ex);
            return setCount;
        }

        /// <summary>
        /// Data loading delegate that is called back by the cache object
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static ImageIOCachedData _IOGetImageNumberOfSetDelegate(
            object path)
        {
            var imagePath = path as string;
            if (string.IsNullOrEmpty(imagePath))
            {
                throw new ArgumentException("Invalid arguments for retrieving set size", "path");
            }

            // The returned count is boxed into the cached data and unboxed with an int cast in
            // GetNumberOfSets, so it must stay an int.
            var setCount = ImageIO.GetNumberOfSets(imagePath);

            return new ImageIOCachedData(setCount);
        }

        /// <summary>
        /// Get the size of the given image
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="setNumber"></param>
        /// <param name="imagePosition"></param>
        /// <param name="planeWidth"></param>
        /// <param name="planeHeight"></param>
        /// <param name="planeBitDepth"></param>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "5#")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "3#")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "4#")]
        public static void GetImageSize(string filePath, int setNumber,
            PlaneTuple imagePosition, out int planeWidth, out int planeHeight, 
            out int planeBitDepth)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException(filePath);
            }

            bool workDone = false;

            // The tuple element types must match the cast in _IOGetImageSizeDelegate exactly, as
            // Tuple<string, int, PlaneTuple>; any other shape makes that cast yield null.
            var argList = Tuple.Create(filePath, setNumber, imagePosition);

            // Create the cacheable request.
            var imageInfoData = new ImageIOCacheableInfoData
                (_IOGetImageSizeDelegate, argList);

            // Insert this item into cache.
            Cache.InsertCacheItem(imageInfoData);

            // Set the delegate method and get the data.
            int width = 0, height = 0, depth = 0;

            Exception ex = null;

            // Set the data on cache.
            imageInfoData.RequestData(
                (a, b, c) =>
                {
                    ex = c;

                    // If the data is missing or has the wrong shape, width, height and depth stay
                    // 0 rather than throwing.
                    if (c == null && b != null)
                    {
                        var readData = b.Data as Tuple<int, int, int>;
                        if (readData != null)
                        {
                            width = readData.Item1;
                            height = readData.Item2;
                            depth = readData.Item3;
                        }
                    }
                    workDone = true;

                }, s_hint);

            while (!workDone)
            {
                Thread.Sleep(10);
            }

            // Remove it from cache.
            Cache.RemoveCacheItem(imageInfoData);

            // Check and throw if there was an error.
            _CheckAndThrowError(ex);

            // Out parameters are assigned only after the error check, so on a throw the caller
            // receives no values.
            planeWidth = width;
            planeHeight = height;
            planeBitDepth = depth;
        }

        /// <summary>
        /// Data loading delegate that is called back by the cache object
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private static ImageIOCachedData _IOGetImageSizeDelegate(
            object arg)
        {
            var args = arg as Tuple<string, int, PlaneTuple>;
            if (null == args)
            {
                throw new ArgumentException("Invalid arguments for retrieving set size", "arg");
            }

            string file = args.Item1;

            if (string.IsNullOrEmpty(file))
            {
                throw new ArgumentNullException("arg");
            }

            // Reports out-of-range set or plane positions as well as file errors, both at Error
            // status before _ReportLoadError escalates them to Fatal and throws. The trailing
            // return null runs only if no exception is thrown from these handlers.
            try
            {
                int width, height, depth;
                ImageIO.GetImageSize(file, args.Item2, args.Item3, out width, out height, out depth);

                var imgDetails = Tuple.Create(width, height, depth);

                return new ImageIOCachedData(imgDetails);
            }
            catch (FileEngineException fileEngineException)
            {
                Reporter.HandleException(fileEngineException, ExceptionStatus.Error);
                _ReportLoadError(fileEngineException);
            }
            catch (ArgumentOutOfRangeException argumentOutOfRangeException)
            {
                Reporter.HandleException(argumentOutOfRangeException, ExceptionStatus.Error);
                _ReportLoadError(argumentOutOfRangeException);
            }
            return null;
        }

        /// <summary>
        /// Get the number of planes, channel names and stage position names of the given set
        /// </summary>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "4#")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "3#")]
        public static void GetImageSetSize(string filePath, int setNumber,
            out PlaneTuple numberOfPlanes, out string[] channelNames, 
            out string[] stagePositionNames)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException(filePath);
            }

            bool workDone = false;

            // Must stay Tuple<string, int> to match the cast in _IOGetImageSetSizeDelegate.
            var argList = Tuple.Create(filePath, setNumber);

            // Create the cacheable request.
            var imageInfoData = new ImageIOCacheableInfoData
                (_IOGetImageSetSizeDelegate, argList);

            // Insert this item into cache.
            Cache.InsertCacheItem(imageInfoData);

            // Set the delegate method and get the data.
            PlaneTuple numOfPlanes = null;
            // These stay null if nothing is loaded, so callers can receive null arrays without an
            // exception being raised.
            string[] channels = null;
            string[] stageNames = null;

            Exception ex = null;

            // Set the data on cache.
            imageInfoData.RequestData(
                (a, b, c) =>
                {
                    ex = c;

                    // Unlike the other requests, the data is read without first checking that c is
                    // null; the error check after the wait still throws if c was set.
                    if (null != b)
                    {
                        var readData = b.Data as Tuple<PlaneTuple, string[], string[]>;
                        if (null != readData)
                        {
                            numOfPlanes = readData.Item1;
                            channels = readData.Item2;
                            stageNames = readData.Item3;
                        }
                    }
                    workDone = true;

                }, s_hint);

            while (!workDone)
            {
                Thread.Sleep(10);
            }

            // Remove it from cache.
            Cache.RemoveCacheItem(imageInfoData);

            // Check and throw if there was an error.
            _CheckAndThrowError(ex);

            numberOfPlanes = numOfPlanes;
            channelNames = channels;
            stagePositionNames = stageNames;
        }

        /// <summary>
        /// Data loading delegate that is called back by the cache object
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private static ImageIOCachedData _IOGetImageSetSizeDelegate(
            object arg)
        {
            var args = arg as Tuple<string, int>;
            if (null == args)
            {
                throw new ArgumentException("Invalid arguments for retrieving set size", "arg");
            }

            string file = args.Item1;

            if (string.IsNullOrEmpty(file))
            {
                throw new ArgumentNullException("arg");
            }

            try
            {
                PlaneTuple numOfPlanes;
                string[] channelNames;
                string[] stageNames;

                // The plane counts and name arrays are stored as produced by ImageIO, without
                // copying.
                ImageIO.GetImageSetSize(file, args.Item2, out numOfPlanes, out channelNames, out stageNames);
                var imgDetails = Tuple.Create(numOfPlanes, channelNames, stageNames);

                return new ImageIOCachedData(imgDetails);
            }
            catch (FileEngineException fileEngineException)
            {
                Reporter.HandleException(fileEngineException, ExceptionStatus.Fatal);
                _ReportLoadError(fileEngineException);
            }
            catch (ArgumentOutOfRangeException argumentOutOfRangeException)
            {
                Reporter.HandleException(argumentOutOfRangeException, ExceptionStatus.Fatal);
                _ReportLoadError(argumentOutOfRangeException);
            }
            return null;
        }

        /// <summary>
        /// Get the name of the image set
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="setNumber"></param>
        /// <returns></returns>
        public static string GetSetName(string filePath, int setNumber)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException(filePath);
            }

            bool workDone = false;

            // Create the cacheable request.
            var imageInfoData = new ImageIOCacheableInfoData
                (_IOGetImageSetNameDelegate, Tuple.Create(filePath, setNumber));

            // Insert this item into cache.
            Cache.InsertCacheItem(imageInfoData);

            // Set the delegate method and get the data.
            string name = string.Empty;

            Exception ex = null;

            // Set the data on cache.
            imageInfoData.RequestData(
                (a, b, c) =>
                {
                    ex = c;
                    if (c == null && b != null
                        && b.Data != null)
                    {
                        name = (string)b.Data;
                    }

                    workDone = true;

                }, s_hint);

            while (!workDone)
            {
                Thread.Sleep(10);
            }

            // Remove it from cache.
            Cache.RemoveCacheItem(imageInfoData);

            // Check and throw if there was an error.
            _CheckAndThrowError(ex);
            return name;
        }

        /// <summary>
        /// Data loading delegate that is called back by the cache object
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private static ImageIOCachedData _IOGetImageSetNameDelegate(
            object args)
        {
            var imagePath = args as Tuple<string, int>;
            if (null == imagePath)
            {
                throw new ArgumentException("Invalid arguments for retrieving number of image set ", "args");
            }

            string path = imagePath.Item1;

            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("args");
            }

            try
            {
                var setName = ImageIO.GetSetName
                    (path, imagePath.Item2);

                return new ImageIOCachedData(setName);
            }
            catch (FileEngineException fileEngineException)
            {
                Reporter.HandleException(fileEngineException, ExceptionStatus.Error);
                _ReportLoadError(fileEngineException);
            }
            return null;
        }

        /// <summary>
        /// Image Metadata 
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, object> ReadPlaneMetadata(
            string filePath, int setNumber, PlaneTuple position, int desiredPixelWidth, 
            int desiredPixelHeight)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException(filePath);
            }

            bool workDone = false;

            // The element order path, set, position, width, height must match the cast in
            // _IOGetImageMetadata.
            var argList = Tuple.Create(filePath, setNumber, position,
                desiredPixelWidth, desiredPixelHeight);

            // Create the cacheable request.
            var imageInfoData = new ImageIOCacheableInfoData
                (_IOGetImageMetadata, argList);

            // Insert this item into cache.
            Cache.InsertCacheItem(imageInfoData);

            // Set the delegate method and get the data.
            Dictionary<string, object> metadata = null;

            Exception ex = null;

            // Set the data on cache.
            imageInfoData.RequestData(
                (a, b, c) =>
                {
                    ex = c;
                    if (null != b && null != b.Data)
                    {
                        // A result of any type other than Dictionary<string, object> becomes null
                        // here, without an error being raised.
                        metadata = b.Data as Dictionary<string, object>;
                    }

                    workDone = true;
                }, s_hint);

            while (!workDone)
            {
                Thread.Sleep(10);
            }

            // Remove it from cache.
            Cache.RemoveCacheItem(imageInfoData);

            // Check and throw if there was an error.
            _CheckAndThrowError(ex);

            return metadata;
        }

        /// <summary>
        /// Data loading delegate that is called back by the cache object
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private static ImageIOCachedData _IOGetImageMetadata(
            object args)
        {
            var imageDataParams = args as Tuple<string, int, PlaneTuple, int, int>;
            if (null == imageDataParams)
            {
                throw new ArgumentException("Invalid arguments for retrieving image set name", "args");
            }

            string path = imageDataParams.Item1;

            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("args");
            }

            try
            {
                // The desired pixel width and height are passed straight through to ImageIO
                // without any checking.
                var metadata = ImageIO.ReadPlaneMetadata(path, imageDataParams.Item2,
                    imageDataParams.Item3, imageDataParams.Item4, imageDataParams.Item5);
                return new ImageIOCachedData(metadata);
            }
            catch (FileEngineException fileEngineException)
            {
                Reporter.HandleException(fileEngineException, ExceptionStatus.Error);
                _ReportLoadError(fileEngineException);
            }
            return null;
        }

        /// <summary>
        /// Report the error that occurred during loading for Image Info
        /// </summary>
        private static void _ReportLoadError(Exception ex)
        {
            // Always reports the exception as Fatal, even when the caller already reported it at
            // Error, so the same exception is reported more than once. The method always throws,
            // so code after a call to it in a catch block never runs.
            Reporter.HandleException(ex, ExceptionStatus.Fatal);
            throw (new CacheableItemLoadFailureException(
                string.Format(CultureInfo.InvariantCulture, "Error in reading image because {0}", ex.Message)));
        }

        #region Private Variables

        /// <summary>
        /// Shared by every request and not synchronized; each RequestData call reads whatever value
        /// is current at that moment.
        /// </summary>
        private static object s_hint;

        #endregion Private Variables
    }
}
