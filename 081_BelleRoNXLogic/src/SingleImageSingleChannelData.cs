/*
 * Represents one channel image of a series. The constructor builds a Channel whose name comes from
 * the "IlluminationSettingName" metadata or falls back to "Channel N", and whose wavelength comes
 * from "Wavelength" or falls back to 0. It then picks a plane: an in-memory plane over the
 * acquired pixels when there is no file name, and otherwise a file-backed plane that reads
 * FileName through the cache. Dispose disposes that plane and deletes the file when it was marked
 * deletable. Clone copies only the file name and the channel.
 */
using System;
using System.Globalization;
using System.IO;
using BelleRo.Globals;
using BelleRo.Hardware;
using BelleRo.NX.Logic;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.NX.Logic
{
    public class SingleImageSingleChannelData : IDisposable
    {
        #region Fields

        private bool _alreadyDisposed;
        private readonly bool _isDeletableImage;

        #endregion Fields

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the SingleImageSingleChannelData class.
        /// </summary>
        public SingleImageSingleChannelData(string fileName, bool isDeletableImage, int channelStep, AcquisitionData imageData)
        {
            if (channelStep < 0)
            {
                throw new ArgumentException("channelStep cannot be less than zero", "channelStep");
            }
            if (imageData == null)
            {
                throw new ArgumentNullException("imageData");
            }

            // This hold keeps the pixels alive while a plane is built. The in-memory plane takes
            // its own hold, so this one is released at the end.
            imageData.Hold();

            object channelNameObject;
            // For example, channel step 2 without that metadata key is named "Channel 2".
            var channelName = imageData.Metadata.TryGetValue("IlluminationSettingName", out channelNameObject)
                                  ? channelNameObject.ToString()
                                  : string.Format(CultureInfo.InvariantCulture, "Channel {0}", channelStep);

            object wavelengthObject;
            // The stored value is unboxed as double, so the metadata has to hold it as a boxed
            // double.
            var wavelength = imageData.Metadata.TryGetValue("Wavelength", out wavelengthObject) ? (double)wavelengthObject : 0.0;

            FileName = fileName;
            _isDeletableImage = isDeletableImage;
            Channel = new Channel(channelStep, channelName, wavelength);

            // A null file name means the image exists only in memory; otherwise the file-backed
            // plane loads it from FileName.
            if (FileName == null)
            {
                var metadata = new PlaneMetadata(imageData.Metadata);
                Plane = new SingleImageAcquisitionInMemoryPlane(imageData.Pixels, metadata, Channel.Step);
            }
            else
            {
                Plane = new SingleImageAcquisitionPlane(this, Channel.Step);
            }

            imageData.Release();
        }

        [CodeCoverageIgnore]
        private SingleImageSingleChannelData()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed)
            {
                return;
            }

            if (isDisposing && Plane != null)
            {
                ((IDisposable)Plane).Dispose();
            }

            // File deletion happens whether or not Dispose was called explicitly, and only when
            // the image was marked deletable and the file still exists.
            if (_isDeletableImage && FileName != null && File.Exists(FileName))
            {
                File.Delete(FileName);
            }

            _alreadyDisposed = true;
        }

        public string FileName { get; private set; }

        public Channel Channel { get; private set; }

        public IPlane Plane { get; private set; }

        public bool IsDisplayed { get; set; }

        public SingleImageSingleChannelData Clone()
        {
            var clonedChannel = new Channel(Channel.Step, Channel.Name, Channel.Wavelength);

            // The private constructor leaves Plane null and the deletable flag false, so disposing
            // a clone never deletes the file it shares with the original.
            return new SingleImageSingleChannelData
                       {
                           FileName = FileName,
                           Channel = clonedChannel
                       };
        }

        #endregion Public Methods
    }
}
