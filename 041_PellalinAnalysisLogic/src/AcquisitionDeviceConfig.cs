namespace Pellalin.Analysis.Logic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Globalization;
    using System.Xml.Linq;

    using GALRARIX.ImageAcquisitionInterface;
    using GALRARIX.ImagingDeviceInterface;
    using BelleRo.Globals;

    /// <summary>
    /// Implementation for a standard acquisition device config and the PellalinAcquisition IAcquisitionSettings.
    /// </summary>
    public class AcquisitionDeviceConfig : IAcquisitionDeviceConfig, GALRARIX.ImageAcquisitionInterface.IAcquisitionSettings, IImageTagProcessor
    {
        private readonly IEnumerable<ImageTag> _imageTags;
        private readonly IEnumerable<ImageDescription> _imageDescription;
        private readonly List<string> _datasets;
        private readonly int _siteXCount;
        private readonly int _siteYCount;
        private readonly IList<ChannelInfo> _channels;

        /// <summary>
        /// Creates an acquisition device configuration based on image descriptions.  Used pretty extensively as you should use the same acquisition device config all the way through pellalin.
        /// </summary>
        /// <param name="imageDescription">A collection of image descriptions used to build the image device configuration and the list of image tags and dataset names.</param>
        /// <param name="channels">A collection of channels that is used for the certain lookup function and for the resulting defined image properties.  These are used later to actually get the wavelengths for the images.</param>
        public AcquisitionDeviceConfig(IEnumerable<ImageDescription> imageDescription, IList<ChannelInfo> channels)
        {
            _imageDescription = imageDescription;
            _channels = channels;
            // With no descriptions, the site counts stay zero and tags and datasets are empty
            // lists.
            if ((_imageDescription != null) && _imageDescription.Any())
            {
                // Counts are the highest zero-based site index plus one; sites 0, 1, 2 give a
                // count of 3. Max throws if no description has SiteInfo.
                _siteXCount = _imageDescription.Where(it => it.SiteInfo != null).Max(it => it.SiteInfo.SiteX) + 1;
                _siteYCount = _imageDescription.Where(it => it.SiteInfo != null).Max(it => it.SiteInfo.SiteY) + 1;
                // One tag per description, holding the description itself as assigned data for
                // later lookups.
                _imageTags = _imageDescription.Select(x => new ImageTag(x.ExposureTime, x)).ToList();
                // Like the count lines above, this skips descriptions without SiteInfo. Distinct
                // keeps one dataset per well in first-seen order.
                _datasets = _imageDescription.Where(x => x.SiteInfo != null).Select(x => WellHelper.WellNameFromIndex(x.SiteInfo.WellY, x.SiteInfo.WellX)).Distinct().ToList();
            }
            else
            {
                _imageTags = new List<ImageTag>();
                _datasets = new List<string>();
            }
        }

        /// <summary>
        /// Get the total number of horizontal sites/fields that were acquired.
        /// </summary>
        /// <returns>The x count.</returns>
        public int SiteXCount()
        {
            return _siteXCount;
        }

        /// <summary>
        /// Get the total number of vertical sites/fields that were acquired.
        /// </summary>
        /// <returns>The y count.</returns>
        public int SiteYCount()
        {
            return _siteYCount;
        }

        /// <summary>
        /// Get the image tags used all the way through the system.
        /// </summary>
        /// <returns>The resulting image tags.</returns>
        public IEnumerable<GALRARIX.ImageAcquisitionInterface.ImageTag> GetImageTags()
        {
            return _imageTags;
        }

        /// <summary>
        /// The the settings used for pellalin
        /// </summary>
        /// <returns>A pointer to this config as a settings interface.  Used so we can use this as a replacement for the Acquisition Device settings as it is populated through the lifetime of the acquisition stat.</returns>
        public IAcquisitionSettings GetSettings()
        {
            return this;
        }

        /// <summary>
        /// Gets the set of dataset names.
        /// </summary>
        /// <returns>The list of dataset names generated from the image descriptions.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public IEnumerable<string> DatasetNames()
        {
            return _datasets;
        }

        /// <summary>
        /// Uses the image description to construct the dataset name.  It is the well name base on the well X and Y coords.
        /// </summary>
        /// <param name="imageDescription">The image description to get the dataset name from.</param>
        /// <returns>The resulting dataset name or null if the description was empty.</returns>
        private static string _GetDatasetName(ImageDescription imageDescription)
        {
            if (imageDescription == null)
            {
                return null;
            }

            return WellHelper.WellNameFromIndex(imageDescription.SiteInfo.WellY, imageDescription.SiteInfo.WellX);
        }

        /// <summary>
        /// Gets a dataset name from a an image description object.
        /// </summary>
        /// <param name="imageDescription">The image description to get the dataset name from.</param>
        /// <returns>The dataset name.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public string GetDatasetName(GALRARIX.ImagingDeviceInterface.ImageDescription imageDescription)
        {
            if (imageDescription != null)
            {
                return _GetDatasetName(imageDescription);
            }

            return null;
        }

        /// <summary>
        /// Get the well site object from an image tag.
        /// </summary>
        /// <param name="imageTag">A pellalin image tag object.</param>
        /// <returns>Returns the well site object or null if the input imageTag is a problem.</returns>
        public WellSite GetWellSite(ImageTag imageTag)
        {
            if (imageTag == null)
            {
                return null;
            }

            var imageDescription = imageTag.AssignedData as ImageDescription;

            return imageDescription == null ? null : imageDescription.SiteInfo;
        }

        /// <summary>
        /// Get the untyped acqusition data.  Used to get the general color settings to follow from acquisition to analysis when available from the original acquisition data.
        /// </summary>
        /// <returns>The settings for the acquisition.  These settings are available beyond what is directly used by analysis but are needed for certain portions of the PellalinImage.</returns>
        public object GetAcquisitionData()
        {
            return this;
        }

        /// <summary>
        /// Looks up the channel index on the basis of the input channel
        /// </summary>
        /// <param name="channel">The channel to use in the index lookup.</param>
        /// <returns>A zero base index into the channel collection.  If no wavelength were found in the lookup, this value is a default of zero.</returns>
        private int _ChannelLookup(ChannelInfo channel)
        {
            // Missing channel list or missing channel falls back to index 0, the same as no match.
            if ((_channels == null) || !_channels.Any() || (channel == null))
            {
                return 0;
            }

            // The first entry wins: any transmitted-light pair matches, otherwise emission and
            // excitation must agree after truncation to whole numbers, so 488.7 and 488.2 count as
            // equal.
            var chosen = _channels.FirstOrDefault(it => (it != null) && (it.IsTransmittedLight && channel.IsTransmittedLight || ((int)it.EmissionWavelength == (int)channel.EmissionWavelength && (int)it.ExcitationWavelength == (int)channel.ExcitationWavelength)));
            var result = -1;
            if (chosen != null)
            {
                result = _channels.IndexOf(chosen);
            }

            if (result != -1)
            {
                return result;
            }

            return 0;
        }

        /// <summary>
        /// Convert an image tag to the name of its output image file.
        /// </summary>
        /// <param name="tag">The image tag.</param>
        /// <returns>The image file name, or null if the tag holds no usable image description.</returns>
        public string ConvertTagToFile(ImageTag tag)
        {
            if (tag == null)
            {
                return null;
            }

            var imageDescription = tag.AssignedData as ImageDescription;
            if ((imageDescription == null) || (imageDescription.SiteInfo == null))
            {
                return null;
            }

            var site = imageDescription.SiteInfo;
            var datasetname = GetDatasetName(imageDescription);
            if (datasetname == null)
            {
                return null;
            }

            var channel = _ChannelLookup(imageDescription.Channel);
            // Invariant culture keeps the numbers free of locale formatting; well A01, site (2,3)
            // and channel 1 give "A01_x2_y3_w1.tif", if the well helper yields that name. The w
            // field is a channel index, not a wavelength.
            var imageFileName = string.Format(CultureInfo.InvariantCulture, "{0}_x{1}_y{2}_w{3}.tif", datasetname, site.SiteX, site.SiteY, channel);
            return imageFileName;
        }
    }
}
