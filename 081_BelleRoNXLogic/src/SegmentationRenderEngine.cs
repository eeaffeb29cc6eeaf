/*
 * Keeps one cached segmentation per plane location, built lazily through the constructor's
 * callback and registered with the shared Cache. Each request passes on the latest selected
 * measurement set id before asking for data, and Close takes all entries out of Cache.
 */
using System;
using System.Collections.Generic;
using BelleRo.CacheManager;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;

namespace BelleRo.NX.Logic
{
    public class SegmentationRenderEngine : ISegmentationRenderEngine
    {
        private readonly Dictionary<PlaneLocation, CacheableSegmentation> _planeSegmentations;
        private readonly Func<PlaneLocation, int, PlaneSegmentation> _planeSegmentationCallback;
        private int _selectedMeasurementSetId;

        public SegmentationRenderEngine(Func<PlaneLocation, int, PlaneSegmentation> planeSegmentationCallback)
        {
            if (planeSegmentationCallback == null)
                throw new ArgumentNullException("planeSegmentationCallback");

            _planeSegmentations = new Dictionary<PlaneLocation, CacheableSegmentation>();
            _planeSegmentationCallback = planeSegmentationCallback;
        }

        /// <summary>
        /// Entries are removed from Cache and forgotten, but not closed.
        /// </summary>
        public void Close()
        {
            foreach (var item in _planeSegmentations.Values)
            {
                Cache.RemoveCacheItem(item);
            }

            _planeSegmentations.Clear();
        }

        public void RequestSegmentation(PlaneLocation location, Action<object, PlaneSegmentation, Exception> callback, object hint)
        {
            // Channel -1 is mapped to 0, so all-channel requests share the channel-0 entry; the
            // clone leaves the caller's location unchanged and gives the dictionary its own key.
            PlaneLocation requestLocation = location.Clone();
            if (requestLocation.ChannelStep == -1)
                requestLocation.ChannelStep = 0;    // use the first available channel

            CacheableSegmentation cachedSegmentation;
            if (!_planeSegmentations.TryGetValue(requestLocation, out cachedSegmentation))
            {
                cachedSegmentation = new CacheableSegmentation(requestLocation.ToSingle(), _planeSegmentationCallback);
                _planeSegmentations[requestLocation] = cachedSegmentation;

                Cache.InsertCacheItem(cachedSegmentation);
            }

            // An id set through UpdateSelectedMeasurementSetId reaches an entry only here, at its
            // next request.
            cachedSegmentation.UpdateSelectedMeasurementSetId(_selectedMeasurementSetId);

            cachedSegmentation.RequestData(callback, hint);
        }

        public void UpdateSelectedMeasurementSetId(int id)
        {
            _selectedMeasurementSetId = id;
        }
    }
}
