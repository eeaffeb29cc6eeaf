/*
 * Bundles an acquired image's info with its tag and settings; all three are set once in the
 * constructor, and only this class can change them afterwards.
 */
using System;

namespace GALRARIX.ImageAcquisitionInterface
{
    public class ImageReadyEventArgs : EventArgs
    {
        public ImageReadyEventArgs(IAcquisitionSettings settings, ImageTag imageTag, ImageInfo imageInfo)
        {
            ImageTagData = imageTag;
            ImageInfo = imageInfo;
            Settings = settings;
        }

        public ImageTag ImageTagData { get; private set; }

        public ImageInfo ImageInfo { get; private set; }

        public IAcquisitionSettings Settings { get; private set; }
    }
}
