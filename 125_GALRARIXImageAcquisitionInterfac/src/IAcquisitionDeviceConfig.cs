/*
 * Configuration passed to StartListeningMode: a sequence of image tags and one settings object.
 */
using System.Collections.Generic;
using GALRARIX.CommonComponents.ErrorHandling;

namespace GALRARIX.ImageAcquisitionInterface
{
    public interface IAcquisitionDeviceConfig
    {
        IEnumerable<ImageTag> GetImageTags();
        IAcquisitionSettings GetSettings();
    }
}
