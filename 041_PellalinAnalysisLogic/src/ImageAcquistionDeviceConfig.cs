/*
 * Wraps a caller-supplied image tag sequence as an acquisition device configuration: GetImageTags
 * hands back that same sequence, and GetSettings returns null.
 */
using System.Collections.Generic;
using GALRARIX.ImageAcquisitionInterface;

namespace Pellalin.Analysis.Logic
{
    internal class ImageAcquistionDeviceConfig:IAcquisitionDeviceConfig
    {
        /// <summary>
        /// Stored by reference, not copied, so later changes to the source collection show through
        /// GetImageTags.
        /// </summary>
        private readonly IEnumerable<ImageTag> _imageTags;

        internal ImageAcquistionDeviceConfig(IEnumerable<ImageTag> imageTags)
        {
            _imageTags = imageTags;
        }


        public IEnumerable<ImageTag> GetImageTags()
        {
            return _imageTags;
        }

        public IAcquisitionSettings GetSettings()
        {
            return null;
        }
    }
}
