/*
 * Tracks which channel planes are shown for a single-image acquisition display, merging channel
 * data from incoming series into one list of per-channel slots. UpdateFromData records the series
 * and first decides whether to reset. A reset happens when the series id changes or, while
 * SeriesId is -1, when size, bit depth, channel count or camera metadata differ. On reset the slot
 * list is rebuilt; then each incoming non-null channel is copied in and IsDisplayed is switched
 * from the old entry to the new one. After UpdateFromData or ClearDisplay, series with no
 * displayed channel are dropped and ChannelDataChanged reports the changed slot indices. Planes
 * are looked up by channel step alone, and several dataset members throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;
using System.Collections.ObjectModel;
using System.Globalization;

namespace BelleRo.NX.Logic
{
    public class AcquisitionDisplaySeriesData
        : IThumbnailSource
        , IPlaneSource
        //有名稱
        , INamedItem, IDisposable
    {
        /// <summary>
        /// Identifier handed to StateAccessParameter.Create for the saving state.
        /// </summary>
        private const string _SavingStateAccessId = "SavingStateAccess";

        private bool _alreadyDisposed;
        /// <summary>
        /// Series passed to UpdateFromData, kept only while at least one of their channels is still
        /// displayed; pruned by _UpdateDisplayChannelsSeriesList.
        /// </summary>
        private readonly List<SingleImageChannelSeriesData> _displayChannelsSeriesData;

        //channels的所有設定檔
        public IList<SingleImageSingleChannelData> ChannelData { get; private set; }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public IList<SingleImageSingleChannelData> GetAcquiredChannelData()
        {
            // Builds a new list of only the non-null slots, so positions shift: slots [A, null, B]
            // give [A, B].
            return ChannelData.Where(data => data != null).ToList();
        }

        public string Name
        {
            get { return "Single Image"; }
        }

        public int Width { get; private set; }
        public int Height { get; private set; }

        public int BitDepth { get; private set; }

        public int CameraBinning { get; private set; }
        public int CameraChipOffsetY { get; private set; }
        public int CameraChipOffsetX { get; private set; }

        public StateAccessParameter SavingStateAccess { get; private set; }

        //所有channels
        public IDictionary<int, Channel> Channels
        {
            get { return _GetChannels(ChannelData); }
        }

        /// <summary>
        /// Keys are list positions; non-null entries have their Channel.Step overwritten with that
        /// position, and null slots get a placeholder Channel with an empty name.
        /// </summary>
        private IDictionary<int, Channel> _GetChannels(IList<SingleImageSingleChannelData> channelData)
        {
            var channels = new Dictionary<int, Channel>();
            for (int channelIndex = 0; channelIndex < channelData.Count; channelIndex++)
            {
                SingleImageSingleChannelData data = channelData[channelIndex];
                if (data != null)
                {
                    data.Channel.Step = channelIndex;
                    channels.Add(channelIndex, data.Channel);
                }
                else
                {
                    channels.Add(channelIndex, new Channel(channelIndex, string.Empty));
                }
            }
            return channels;
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public IDictionary<int, Channel> GetAcquiredChannels()
        {
            // Because the filtered list is compacted, keys here are positions in it rather than
            // slot numbers: for slots [A, null, B], B gets key 1 and its Step is rewritten to 1.
            return _GetChannels(GetAcquiredChannelData());
        }

        public AcquisitionDisplaySeriesData(int initialSeriesId)
        {
            ChannelData = new List<SingleImageSingleChannelData>();
            SeriesId = initialSeriesId;
            SavingStateAccess = StateAccessParameter.Create(null, _SavingStateAccessId);
            _displayChannelsSeriesData = new List<SingleImageChannelSeriesData>();
        }

        public int SeriesId { get; private set; }
        public bool DisplayEmptyChannels { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The list is copied and cleared before its entries are disposed, so ChannelData is
        /// already empty while they dispose; later calls return at once.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed) return;

            if (isDisposing)
            {
                List<SingleImageSingleChannelData> removedChannelData =
                    new List<SingleImageSingleChannelData>(ChannelData);
                ChannelData.Clear();
                foreach (var channel in removedChannelData.Where(channel => channel != null))
                {
                    channel.Dispose();
                }
            }
            _alreadyDisposed = true;
        }
        #region IDataset Member

        /// <summary>
        /// Subscribing throws, while unsubscribing is silently ignored.
        /// </summary>
        public event EventHandler<DatasetPlanesChangedEventArgs> PlaneCollectionChanged
        {
            add { throw new NotSupportedException(); }
            remove {}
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
            // Valid channel steps run from 0 to ChannelData.Count - 1; a slot that is null still
            // counts as having a plane here.
            bool validChannelStep = (location.ChannelStep >= 0) && (location.ChannelStep < ChannelData.Count);
            // Only channel step may vary; any nonzero stage, z or time step has no plane.
            return validChannelStep && (location.StageStep == 0) && (location.ZStep == 0) && (location.TimeStep == 0);
        }

        public event EventHandler<ChannelDataChangedEventArgs> ChannelDataChanged;

        //當影響到display中的影像metadata要跟著改
        private bool _MetadataChanged(IDictionary<string, object> metadata)
        {
            // With null metadata the method returns true, so missing metadata counts as a change;
            // otherwise it compares chip offsets and the X binning with the stored values.
            if (metadata != null)
            {
                int chipOffsetX = Convert.ToInt32(metadata["CameraChipOffsetX"], CultureInfo.InvariantCulture);
                int chipOffsetY = Convert.ToInt32(metadata["CameraChipOffsetY"], CultureInfo.InvariantCulture);
                int binning = Convert.ToInt32(metadata["CameraBinningX"], CultureInfo.InvariantCulture);

                if ((CameraChipOffsetX == chipOffsetX) && (CameraChipOffsetY == chipOffsetY) &&
                    (CameraBinning == binning))
                {
                    return false;
                }
            }
            return true;
        }

        public void UpdateFromData(SingleImageChannelSeriesData data)
        {
            // Added before pruning, so this series is removed again at the end if none of its
            // channels ends up displayed.
            _displayChannelsSeriesData.Add(data);
            data.IsDisplayed.SetValue(true);
            DisplayEmptyChannels = data.DisplayEmptyChannels;
            Collection<int> changedChannels = new Collection<int>();

            bool reset = false;
            // The compatibility check only runs while SeriesId is -1; for example, SeriesId -1 and
            // an incoming Width of 512 against a stored 256 forces a reset.
            if (SeriesId == -1)
            {
                if ((Width != data.Width) || (Height != data.Height) || (BitDepth != data.BitDepth) ||
                    (ChannelData.Count != data.ChannelData.Count) || _MetadataChanged(data.Metadata))
                {
                    reset = true;
                }
            }
            // Any series id mismatch resets, whatever the sizes.
            if (SeriesId != data.SeriesId)
            {
                reset = true;
            }

            if (reset)
            {
                // Like the check above, the camera settings are only read when metadata is present.
                if (data.Metadata != null)
                {
                    CameraChipOffsetX = Convert.ToInt32(data.Metadata["CameraChipOffsetX"], CultureInfo.InvariantCulture);
                    CameraChipOffsetY = Convert.ToInt32(data.Metadata["CameraChipOffsetY"], CultureInfo.InvariantCulture);
                    CameraBinning = Convert.ToInt32(data.Metadata["CameraBinningX"], CultureInfo.InvariantCulture);
                }

                Width = data.Width;
                Height = data.Height;
                BitDepth = data.BitDepth;
                SeriesId = data.SeriesId;

                int numberOfChannels = data.ChannelData.Count;

                // Old entries are marked not displayed before the list is replaced by
                // data.ChannelData.Count null slots, each listed as changed.
                foreach (
                    SingleImageSingleChannelData channel in
                        ChannelData.Where(channel => channel != null))
                {
                    channel.IsDisplayed = false;
                }

                ChannelData = new List<SingleImageSingleChannelData>(numberOfChannels);
                for (int i = 0; i < numberOfChannels; i++)
                {
                    ChannelData.Add(null);
                    changedChannels.Add(i);
                }
            }

            // Indexes ChannelData with the incoming count; after a reset both counts match.
            for (int i = 0; i < data.ChannelData.Count; i++)
            {
                // A null incoming channel leaves the current slot as it is, and the same instance
                // is skipped, so only real replacements are reported.
                if ((data.ChannelData[i] != null) && (data.ChannelData[i] != ChannelData[i]))
                {
                    if (ChannelData[i] != null)
                    {
                        ChannelData[i].IsDisplayed = false;
                    }
                    data.ChannelData[i].IsDisplayed = true;
                    ChannelData[i] = data.ChannelData[i];

                    // Any replacement makes the saving state modifiable; ClearDisplay turns it
                    // back off.
                    if (!SavingStateAccess.GetIsModifiable())
                    {
                        SavingStateAccess.SetIsModifiable(true);
                    }

                    if (!changedChannels.Contains(i))
                    {
                        changedChannels.Add(i);
                    }
                }
            }
            _UpdateDisplayChannelsSeriesList();
            // Raised even when nothing changed, with an empty collection.
            _RaiseChannelDataChanged(changedChannels, reset);
        }

        // remove display channel series which have no displayed channels
        private void _UpdateDisplayChannelsSeriesList()
        {
            List<SingleImageChannelSeriesData> removedDisplayChannelSeriesData =
                _displayChannelsSeriesData.Where(
                    d => !d.ChannelData.Any(c => null != c && c.IsDisplayed)).ToList();
            foreach (SingleImageChannelSeriesData d in removedDisplayChannelSeriesData)
            {
                d.IsDisplayed.SetValue(false);
                _displayChannelsSeriesData.Remove(d);
            }
        }

        /// <summary>
        /// Returns null both for locations outside the valid range and for empty slots.
        /// </summary>
        public IPlane GetPlaneByLocation(SinglePlaneLocation location)
        {
            if (!HasPlane(location))
            {
                return null;
            }

            var channelPlane = ChannelData[location.ChannelStep];

            if (channelPlane == null)
            {
                return null;
            }

            return channelPlane.Plane;
        }

        public IPlane GetPlaneByLocationNoThrow(SinglePlaneLocation location)
        {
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

        public string GetThumbnailFileName(PlaneLocation location)
        {
            return null;
        }

        public SinglePlaneLocation GetRepresentativeSinglePlaneLocation(PlaneLocation location)
        {
            // Always the origin location, whatever location is passed in.
            return new SinglePlaneLocation(0, 0, 0, 0);
        }

        #endregion

        private void _RaiseChannelDataChanged(Collection<int> changedChannels, bool reset)
        {
            // Copying the delegate to a local first lets a handler that unsubscribes between the
            // null check and the call do no harm.
            EventHandler<ChannelDataChangedEventArgs> channelDataChanged = ChannelDataChanged;
            if (channelDataChanged != null)
            {
                channelDataChanged(this, new ChannelDataChangedEventArgs(changedChannels, reset));
            }
        }

        /// <summary>
        /// Empties every slot but keeps the slot count, prunes series, and raises the event with
        /// reset true only when a slot was actually cleared.
        /// </summary>
        public void ClearDisplay()
        {
            Collection<int> changedChannels = new Collection<int>();
            int numberOfChannels = ChannelData.Count;
            for (int i = 0; i < numberOfChannels; i++)
            {
                if (ChannelData[i] != null)
                {
                    ChannelData[i].IsDisplayed = false;
                    ChannelData[i] = null;
                    changedChannels.Add(i);
                }
            }
            _UpdateDisplayChannelsSeriesList();
            if (changedChannels.Count > 0)
            {
                _RaiseChannelDataChanged(changedChannels, true);
            }
            if (SavingStateAccess.GetIsModifiable())
            {
                SavingStateAccess.SetIsModifiable(false);
            }
        }
    }
}
