using System;
using System.Globalization;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.LMBPlugIn.Properties;
using SoftMaxPro.LMBPlugIn.Utilities;

namespace SoftMaxPro.LMBPlugIn.Settings
{
    /// <summary>
    /// Keeps track of the minimax channel acquisition for a single wavelength pair/channel.
    /// SoftMax Pro always has pair of wavelengths, for brightfield we replicate the TL wavelength
    /// in both magnets in the minimax instrument.
    /// </summary>
    public class MiniMaxImagingChannelAcquisitionSettings : IEquatable<MiniMaxImagingChannelAcquisitionSettings>, ISerializableObject, IDisposable
    {
        #region private fields
        /// <summary>
        /// Null until a non-null pair is set; the default constructor leaves it unset, so Equals
        /// compares it in a null-safe way.
        /// </summary>
        private ExcitationEmissionWavelengthPair _wavelengthPair;
        private CapturedImageInfo _minImage;
        private CapturedImageInfo _maxImage;
        private bool _disposed;
        readonly private ChannelAcquisitionInfo _channelAcquisitionInfo;
        #endregion

        #region Properties and Methods

        //method to path through the WavelengthPair for Minimax channel settings element
        public ExcitationEmissionWavelengthPair WavelengthPair
        {
            /*
             *excitation/emission settings for this well pair selection
            */

            get { return _wavelengthPair; }
        }

        /* Delivers a instance of MiniMaxImagingChannelAcquisitionSettings */

        internal static MiniMaxImagingChannelAcquisitionSettings Create()
        {
            return new MiniMaxImagingChannelAcquisitionSettings();
        }

        internal static MiniMaxImagingChannelAcquisitionSettings Create(MiniMaxImagingChannelAcquisitionSettings miniMaxImagingChannelAcquisitionSettings)
        {
            return new MiniMaxImagingChannelAcquisitionSettings(miniMaxImagingChannelAcquisitionSettings);
        }

        /// <summary>
        /// Builds settings for the given compatible pair, then overwrites the defaults that
        /// SetWavelengthPair applied with the source's focus and exposure.
        /// </summary>
        internal static MiniMaxImagingChannelAcquisitionSettings Create(MiniMaxImagingChannelAcquisitionSettings miniMaxImagingChannelAcquisitionSettings, ExcitationEmissionWavelengthPair compatibleWavelengthPair)
        {
            var result = new MiniMaxImagingChannelAcquisitionSettings();
            // If the copy throws, the half-built instance is disposed so any images it holds are
            // released before the exception propagates.
            try
            {
                result.SetWavelengthPair(compatibleWavelengthPair);
                result.ChannelAcquisitionInfo.Copy(miniMaxImagingChannelAcquisitionSettings.ChannelAcquisitionInfo);
            }
            catch (Exception)
            {
                result.Dispose();
                throw;
            }
            return result;
        }

        internal static MiniMaxImagingChannelAcquisitionSettings Create(ExcitationEmissionWavelengthPair excitationEmissionWavelengthPair)
        {
            return new MiniMaxImagingChannelAcquisitionSettings(excitationEmissionWavelengthPair);
        }


        //method to initialize the WavelengthPair for MiniMax class
        void SetWavelengthPair(ExcitationEmissionWavelengthPair value)
        {
            // A null pair is ignored, leaving the previous pair, defaults and image names
            // unchanged; Deserialize relies on this when no pair was read.
            if (value == null)
            {
                return;
            }
            _wavelengthPair = value;
            // Defaults are applied before the names are formatted, and any focus or exposure
            // copied in later must come after this call or it is overwritten.
            ChannelAcquisitionInfo.SetDefaults(_wavelengthPair);
            MaxImageName = string.Format(CultureInfo.CurrentCulture, Resources.MaxImageNameFormat, WavelengthPair);
            MinImageName = string.Format(CultureInfo.CurrentCulture, Resources.MinImageNameFormat, WavelengthPair);
        }

        public void CopyFocusAndExposure(MiniMaxImagingChannelAcquisitionSettings settingsToCopy)
        {
            ChannelAcquisitionInfo.Copy(settingsToCopy.ChannelAcquisitionInfo);
        }

        #region Image Validity
        /// <summary>
        /// An image counts as valid only while it was captured at the current exposure and fine
        /// focus; changing either setting makes both cached images stale without releasing them.
        /// </summary>
        private bool _IsImageValid(CapturedImageInfo info) 
        {
            return (info != null && info.Exposure == ChannelAcquisitionInfo.ExposureMs &&
                                    info.FocusOffset == ChannelAcquisitionInfo.FineFocusUm);
        }

        public bool IsMaxImageValid()
        {
            return _IsImageValid(MaxImage);
        }

        public bool IsMinImageValid()
        {
            return _IsImageValid(MinImage);
        }
        #endregion Image Validity

        #region Images

        /// <summary>
        /// Name of max (displayed) image for single channel
        /// </summary>
        public string MaxImageName { get; private set; }

        /// <summary>
        /// Name of min (masked out) image for single channel
        /// </summary>
        public string MinImageName
        {
            get; private set;
        }

        /// <summary>
        /// Captured min image, result of Prepare
        /// </summary>
        public CapturedImageInfo MinImage
        {
            get
            {
                return _minImage;
            }
        }
        

        /// <summary>
        /// Captured max image, result of Prepare
        /// </summary>
        public CapturedImageInfo MaxImage
        {
            get
            {
                return _maxImage;
            }
        }

        /// <summary>
        /// The previous max image is released before the new one is stored, so callers must not
        /// keep using the old image's pixels.
        /// </summary>
        public void AssignMaxImage(CapturedImageInfo newImage)
        {
            _ReleaseAndInvalidateImage(ref _maxImage);
            _maxImage = newImage;
        }

        public void AssignMinImage(CapturedImageInfo newImage)
        {
            _ReleaseAndInvalidateImage(ref _minImage);
            _minImage = newImage;
        }

        /// <summary>
        /// Release is skipped when the pixels are null or already released, so calling this twice
        /// on the same image is harmless.
        /// </summary>
        static void _ReleaseImage(CapturedImageInfo imageInfo)
        {
            if (imageInfo != null && imageInfo.ImagePixels != null && !imageInfo.ImagePixels.IsReleased) { imageInfo.ImagePixels.Release(); }
        }

        static void _ReleaseAndInvalidateImage(ref CapturedImageInfo imageInfo)
        {
            _ReleaseImage(imageInfo);
            imageInfo = null;
        }

        /// <summary>
        /// Clear the caches created by Prepare. Min is cleared first, so that the datasets are
        /// released in order min then max
        /// </summary>
        public void InvalidateImages()
        {
            _ReleaseAndInvalidateImage(ref _minImage);
            _ReleaseAndInvalidateImage(ref _maxImage);
        }

        /// <summary>
        /// The max image is kept while its well is still among the selected wells; a null image is
        /// left alone.
        /// </summary>
        public void InvalidateMaxImage(System.Collections.Generic.IList<RowColumnBase> selectedRowColumns)
        {
            if (MaxImage != null && !selectedRowColumns.Contains(MaxImage.Well))
            {
                _ReleaseAndInvalidateImage(ref _maxImage);
            }
        }

        /// <summary>
        /// Unlike the max case, a null min image also passes the check and goes through release,
        /// which does nothing for null.
        /// </summary>
        public void InvalidateMinImage(System.Collections.Generic.IList<RowColumnBase> selectedRowColumns)
        {
            if (MinImage == null || !selectedRowColumns.Contains(MinImage.Well))
            {
                _ReleaseAndInvalidateImage(ref _minImage);
            }
        }
        #endregion
        #endregion
        #region private constructor
        /// <summary>
        /// Constructs an instance of the <see cref="MiniMaxImagingChannelAcquisitionSettings"/> class.
        /// </summary>
        public MiniMaxImagingChannelAcquisitionSettings()
        {
            _channelAcquisitionInfo = new ChannelAcquisitionInfo();
        }
        /// <summary>
        /// Constructs an instance of MiniMaxImagingChannelAcquisitionSettings as a copy of miniMaxImagingChannelAcquisitionSettings
        /// </summary>
        /// <param name="miniMaxImagingChannelAcquisitionSettings"></param>
        private MiniMaxImagingChannelAcquisitionSettings(MiniMaxImagingChannelAcquisitionSettings miniMaxImagingChannelAcquisitionSettings) :
            this(new ExcitationEmissionWavelengthPair(miniMaxImagingChannelAcquisitionSettings.WavelengthPair))
        {
            ChannelAcquisitionInfo.Copy(miniMaxImagingChannelAcquisitionSettings.ChannelAcquisitionInfo);
        }

        /// <summary>
        /// Constructs an instance of MiniMaxImagingChannelAcquisitionSettings using WavelengthPair which belong to ExcitationEmissionWavelengthPair class
        /// </summary>
        /// <param name="wavelengthPair"></param>
        private MiniMaxImagingChannelAcquisitionSettings(ExcitationEmissionWavelengthPair wavelengthPair) : this()
        {
            SetWavelengthPair(wavelengthPair);
        }

        #endregion

        #region IEquatable members

        public bool Equals(MiniMaxImagingChannelAcquisitionSettings other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Image equality uses CapturedImageInfo.Equals, so two settings with separately
            // captured images may compare unequal even with identical settings.
            return Equals(other._wavelengthPair, _wavelengthPair) &&
                   Equals(other.MaxImageName, MaxImageName) &&
                   Equals(other.MinImageName, MinImageName) &&
                   other.ChannelAcquisitionInfo.Equals(ChannelAcquisitionInfo) &&
                   Equals(other.MinImage, MinImage) &&
                   Equals(other.MaxImage, MaxImage);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)           
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != typeof(MiniMaxImagingChannelAcquisitionSettings))
            {
                return false;
            }
            return Equals((MiniMaxImagingChannelAcquisitionSettings)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the same fields as Equals with the usual multiply-by-397 and XOR
                // mixing; unchecked lets the multiplication wrap instead of throwing.
                int hashCode = (MaxImageName != null ? MaxImageName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (WavelengthPair != null ? WavelengthPair.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (MinImageName != null ? MinImageName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (ChannelAcquisitionInfo.GetHashCode());
                hashCode = (hashCode * 397) ^ (MinImage != null ? MinImage.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (MaxImage != null ? MaxImage.GetHashCode() : 0);
                return hashCode;
            }
        }
        #endregion

        #region IDisposable Implementation
        /// <summary>
        /// Implementation of IDisposable::Dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Standard extensible dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Dispose may be called more than once; only the first call releases images.
            if (_disposed)
                return;
            if (disposing)
            {
                InvalidateImages();
            }
            _disposed = true;
        }

        #endregion IDisposable Implementation

        #region ISerializableObjects

        /// <summary>
        /// Serializes the excitation/emission wavelength pair and exposure data.
        /// </summary>
        /// <param name="sectionWriter"> Section writer</param>
        public void Serialize(ISectionWriter sectionWriter)
        {
            sectionWriter.WriteItem(WavelengthPair, "WavelengthPair");
            sectionWriter.WriteItem(ChannelAcquisitionInfo.ExposureMs, "ExposureMS");
            sectionWriter.WriteItem(ChannelAcquisitionInfo.FineFocusUm, "FineFocusUM");
        }

        /// <summary>
        /// Deserializes the excitation/emission wavelength pair and exposure time data.
        /// </summary>
        /// <param name="sectionReader">Section Reader</param>
        /// <returns></returns>
        public bool Deserialize(ISectionReader sectionReader)
        {
            // SetWavelengthPair must run before ChannelAcquisitionInfo.Deserialize, because it
            // resets exposure and focus to the pair's defaults.
            SetWavelengthPair(sectionReader.GetFirst().ReadItem<ExcitationEmissionWavelengthPair>());
            ChannelAcquisitionInfo.Deserialize(sectionReader, false);
            return true;
        }

        /// <summary>
        /// Gets the file Version
        /// </summary>
        public int Version
        {
            get { return SerializationUtilities.VersionNumber(GetType().Assembly); }
        }

        #endregion

        #region Public properties

        public ChannelAcquisitionInfo ChannelAcquisitionInfo
        {
            get { return _channelAcquisitionInfo; }

        }

        /// <summary>
        /// Falls back to the plug-in's general maximum when no pair has been set.
        /// </summary>
        public int ExposureMaxMs
        {
            get { return _wavelengthPair!= null ? _wavelengthPair.MaximumExposureMs() : LMBPlugInSettings.Default.ExposureMax; }
        }

        #endregion

    }
}
