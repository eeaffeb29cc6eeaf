/*
 * Holds one series of single images, with one slot per channel; the number of slots is fixed when
 * the series is built. Slots start empty and are filled or replaced by SetChannel. Plane lookups
 * map a channel step to the Plane in that slot; the other dataset dimensions are not supported and
 * throw. Width, Height, BitDepth and Metadata come from the stored image, and an image of a
 * different size clears every slot. The thumbnail is a cache item that LoadThumbnail creates
 * lazily and SetChannel throws away. Its pixels arrive through _HandleThumbnailDataReady and are
 * held by ThumbnailPixels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BelleRo.CacheManager;
using BelleRo.ExperimentManager;
using BelleRo.Hardware;
using BelleRo.NX.Logic;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.Logic
{
    public class SingleImageChannelSeriesData : IThumbnailContainer, IThumbnailSource, IPlaneSource, INamedItem, INotifyPropertyChanged, IDisposable
    {
        #region Constants

        /// <summary>
        /// This is the target thumbnail size (120 by 120) that LoadThumbnail passes to the
        /// Thumbnail cache item.
        /// </summary>
        private const int _DesiredThumbnailXSize = 120;
        private const int _DesiredThumbnailYSize = 120;

        private const string _IsDisplayedID = "IsDisplayed";

        #endregion Constants

        #region Fields

        private bool _alreadyDisposed;
        /// <summary>
        /// This lock guards the swap of the thumbnail pixels and their Hold/Release between the
        /// setter and Dispose.
        /// </summary>
        private readonly object _thumbnailPixelsLock = new object();
        private IThumbnail _thumbnail;
        private Pixels _thumbnailPixels;
        private bool _isSaved;

        #endregion Fields

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the SingleImageChannelSeriesData class.
        /// </summary>
        public SingleImageChannelSeriesData(
            int channelCount, 
            int seriesId,
            bool displayEmptyChannels,
            bool newSeriesMarker)
        {
            // A series with no channels is rejected; for example, a channelCount of 3 gives slots
            // 0, 1 and 2.
            if (channelCount < 1)
            {
                throw new ArgumentException("The channelCount argument cannot be less than one.", "channelCount");
            }

            NewSeriesMarker = newSeriesMarker;
            DisplayEmptyChannels = displayEmptyChannels;
            SeriesId = seriesId;
            // Capacity alone would leave Count at 0, so the loop adds null placeholders. This lets
            // SetChannel assign by index before any channel exists.
            ChannelData = new List<SingleImageSingleChannelData>(channelCount);
            for (int i = 0; i < channelCount; i++)
            {
                ChannelData.Add(null);
            }

            // The display flag has no owner and starts as false.
            IsDisplayed = ValueParameter<bool>.Create(null, _IsDisplayedID, string.Empty, string.Empty, false);
        }

        #endregion Public Methods

        #region Public Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Public Events

        #region Public Properties

        public IList<SingleImageSingleChannelData> ChannelData { get; private set; }

        #endregion Public Properties

        #region Interface Properties

        public string Name { get { return "Single Image"; } }

        /// <summary>
        /// Width is 0 until the first SetChannel, and SetChannel uses that zero to tell that no
        /// image has been stored yet.
        /// </summary>
        public int Width { get; private set; }

        public int Height { get; private set; }

        public int BitDepth { get; private set; }

        #endregion Interface Properties

        #region Public Methods

        [SuppressMessage(
            "Microsoft.Performance",
            "CA1811:AvoidUncalledPrivateCode",
            Justification = "This property will be fully used when saving is completed.")]
        public bool IsSaved
        {
            get
            {
                return _isSaved;
            }

            internal set
            {
                // The event is raised on every set, even when the value does not change.
                _isSaved = value;
                _RaisePropertyChanged("IsSaved");
            }
        }

        public Pixels ThumbnailPixels
        {
            get
            {
                return _thumbnailPixels;
            }
            
            private set
            {
                // Setting the same instance returns early without an event. Otherwise the old
                // pixels are released and the new ones held, so the series keeps exactly one hold
                // on the current thumbnail pixels. The event is raised after the lock is left.
                lock (_thumbnailPixelsLock)
                {
                    if (_thumbnailPixels == value)
                    {
                        return;
                    }

                    if (_thumbnailPixels != null)
                    {
                        _thumbnailPixels.Release();
                    }

                    _thumbnailPixels = value;
                    if (_thumbnailPixels != null)
                    {
                        _thumbnailPixels.Hold();
                    }
                }
                _RaisePropertyChanged("ThumbnailPixels");
            }
        }

        public IThumbnail Thumbnail
        {
            get
            {
                return _thumbnail;
            }
            private set
            {
                _thumbnail = value;
                _RaisePropertyChanged("Thumbnail");
            }
        }

        #endregion Interface Properties

        public IDictionary<int, Channel> Channels 
        {  
            get
            {
                var channels = new Dictionary<int, Channel>();

                for (int index = 0; index < ChannelData.Count; ++index)
                {
                    // An empty slot is reported as a placeholder channel with an empty name, so
                    // the dictionary always has ChannelData.Count entries. For example, with 3
                    // slots and only slot 1 set, the keys are 0, 1 and 2, and entries 0 and 2 have
                    // no name.
                    var channel = ChannelData[index] != null ? ChannelData[index].Channel : new Channel(index, string.Empty);
                    channels.Add(index, channel);
                }

                return channels;
            }
        }

        public ValueParameter<bool> IsDisplayed { get; private set; }

        public bool NewSeriesMarker { get; private set; }

        public int SeriesId { get; private set; }

        public bool DisplayEmptyChannels { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region Protected Methods

        protected virtual void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed)
            {
                return;
            }

            if (isDisposing)
            {
                // The slots are copied before clearing, so ChannelData ends up empty and the loop
                // disposes from the copy.
                var channelData = new List<SingleImageSingleChannelData>(ChannelData);
                ChannelData.Clear();
                foreach (var channel
                    in channelData.Where(channel=>channel!=null))
                {
                    channel.Dispose();
                }

                Cache.RemoveCacheItem(Thumbnail as Thumbnail);

                // The thumbnail's cache entry is removed first, then the pixels this series holds
                // are released under the same lock the setter uses.
                lock (_thumbnailPixelsLock)
                {
                    if (_thumbnailPixels != null)
                    {
                        _thumbnailPixels.Release();
                        _thumbnailPixels = null;
                    }
                }
            }

            _alreadyDisposed = true;
        }

        public void SetChannel(string fileName, bool isDeletableImage, int channelStep, AcquisitionData imageData)
        {
            // This hold keeps the image data alive while the channel is built, and the Release at
            // the end of the method matches it.
            imageData.Hold();

            // On the first call Width is 0, so the new image's size, bit depth and metadata are
            // taken. Later, a different size, such as a 1024x1024 image arriving in a 512x512
            // series, empties every slot. Metadata is only replaced here, when the size changes.
            if (Width != imageData.Pixels.Width || Height != imageData.Pixels.Height)
            {
                //resized the dataset, so need to clear all channels
                if (Width != 0)
                {
                    for (int index = 0; index < ChannelData.Count; ++index)
                    {
                        // Each stored channel is disposed before its slot is cleared.
                        if (ChannelData[index] != null)
                        {
                            // Disposing a channel disposes its plane and may delete its image file
                            // if that file is marked deletable.
                            ChannelData[index].Dispose();
                        }
                        ChannelData[index] = null;
                    }
                }

                Metadata = imageData.Metadata;
                Width = imageData.Pixels.Width;
                Height = imageData.Pixels.Height;
                BitDepth = imageData.Pixels.BitDepth;
            }

            // The channel step is used directly as the slot index, so it must be between 0 and
            // Count - 1.
            var channelIndex = channelStep;
            if (channelIndex < 0 || channelIndex >= ChannelData.Count)
            {
                throw new LogicFailureException("Channel index out-of-range in SingleImageChannelSeriesData");
            }
            // A channel already in the slot is replaced, and the old one is disposed first.
            if (ChannelData[channelIndex] != null)
            {
                ChannelData[channelIndex].Dispose();
            }
            ChannelData[channelIndex] = new SingleImageSingleChannelData(
                fileName, isDeletableImage, channelStep, imageData);

            // The old thumbnail is dropped from the cache, so the next LoadThumbnail builds a new
            // one that includes the new channel.
            if (Thumbnail != null)
            {
                Cache.RemoveCacheItem(Thumbnail as Thumbnail);
                Thumbnail = null;
            }

            // A single "ChannelData" notification covers both the slot change and any clearing
            // caused by a size change.
            _RaisePropertyChanged("ChannelData");

            imageData.Release();
        }

        public Dictionary<string, object> Metadata { get; private set; }

        public SingleImageChannelSeriesData Clone()
        {
            // The copy has the same number of slots and flags and cloned channels. Its thumbnail,
            // thumbnail pixels, Metadata and saved flag are not copied.
            var result = new SingleImageChannelSeriesData(ChannelData.Count, SeriesId, DisplayEmptyChannels, NewSeriesMarker);

            for (var index = 0; index < ChannelData.Count; ++index)
            {
                result.ChannelData[index] = ChannelData[index] != null ? ChannelData[index].Clone() : null;
            }

            result.IsDisplayed.SetValue(IsDisplayed.GetValue());
            result.Width = Width;
            result.Height = Height;
            result.BitDepth = BitDepth;

            return result;
        }

        #endregion Public Methods

        #region Private Methods

        private void _RaisePropertyChanged(string name)
        {
            // The handler is copied to a local before the null check, so it cannot become null
            // between the check and the call.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion Private Methods

        #region Not supported by Single Image (IPlaneSource)

        public event EventHandler<DatasetPlanesChangedEventArgs> PlaneCollectionChanged
        {
            // Subscribing throws, while unsubscribing does nothing.
            add { throw new NotSupportedException(); }
            remove { }
        }

        public int NumberOfPlanesInDataset
        {
            get { throw new NotSupportedException(); }
        }

        public int NumberOfZSteps
        {
            get { throw new NotSupportedException(); }
        }

        public int NumberOfTimeSteps
        {
            get { throw new NotSupportedException(); }
        }

        public int NumberOfChannelSteps
        {
            get { throw new NotSupportedException(); }
        }

        public int NumberOfStageSteps
        {
            get { throw new NotSupportedException(); }
        }

        public bool HasPlane(SinglePlaneLocation location)
        {
            // Only the channel step may vary. For example, channel 2 with the other steps at 0 in
            // a 3-slot series returns true even if slot 2 is empty.
            return location.ChannelStep >= 0 &&
                   location.ChannelStep < ChannelData.Count &&
                   location.StageStep == 0 &&
                   location.ZStep == 0 &&
                   location.TimeStep == 0;
        }

        public IPlane GetPlaneByLocation(SinglePlaneLocation location)
        {
            if (!HasPlane(location))
            {
                return null;
            }

            // An empty slot gives null instead of a plane, so callers must check for null even
            // when HasPlane returns true.
            var channel = ChannelData[location.ChannelStep];
            if (channel == null)
            {
                return null;
            }

            return channel.Plane;
        }

        public IPlane GetPlaneByLocationNoThrow(SinglePlaneLocation location)
        {
            // GetPlaneByLocation already returns null for unknown or empty locations instead of
            // throwing, so this just delegates to it.
            return GetPlaneByLocation(location);
        }

        public IPlane GetPlaneByLocation(int zStep, int timeStep, int channelStep, int stageStep)
        {
            throw new NotSupportedException();
        }

        public double? ReferenceTime
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        #endregion Not supported by Single Image (IPlaneSource)

        #region IThumbnailSource

        public string GetThumbnailFileName(PlaneLocation location)
        {
            return null;
        }

        public SinglePlaneLocation GetRepresentativeSinglePlaneLocation(PlaneLocation location)
        {
            // The representative location is always the all-zero location, which is channel step 0
            // in HasPlane's terms.
            return new SinglePlaneLocation(0, 0, 0, 0);
        }

        #endregion IThumbnailSource

        #region Thumbnails

        internal void LoadThumbnail(ApplicationHint hint)
        {
            // The thumbnail is created and inserted into the cache only once per channel change.
            // Later calls reuse it and just request its data again.
            if (Thumbnail == null)
            {
                var plane_location = new PlaneLocation(0, 0, 0, 0);
                var thumbnail = new Thumbnail(this, plane_location, _DesiredThumbnailXSize, _DesiredThumbnailYSize);
                Cache.InsertCacheItem(thumbnail);
                Thumbnail = thumbnail;
            }
            Thumbnail.RequestData(_HandleThumbnailDataReady, hint);
        }

        private void _HandleThumbnailDataReady(object originalObject, Pixels pixels, Exception exception)
        {
            if (exception != null)
            {
                // Only an InvalidOperationException clears the thumbnail pixels; any other failure
                // keeps the previous pixels.
                if (exception is InvalidOperationException)
                {
                    ThumbnailPixels = null;
                }
            }
            else
            {
                ThumbnailPixels = pixels;
            }
        }

        #endregion Thumbnails
    }
}
