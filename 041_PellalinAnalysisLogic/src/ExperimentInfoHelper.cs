/*
 * Extension helpers over experiment data: one resolves the folder that holds a plate's images, the
 * other reduces channel info to its excitation wavelengths.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GALRARIX.ImagingDeviceInterface;

namespace Pellalin.Analysis.Logic
{
    /// <summary>
    /// Functions for aiding experiment info
    /// </summary>
    internal static class ExperimentInfoHelper
    {
        internal static string GetFullImageFolderPath(this ExperimentInfo experimentInfo)
        {
            string path;
            // A null or empty relative folder means images sit in the base directory; a rooted
            // value is used as is; otherwise it is joined to the base, e.g. base exp and Images
            // gives exp\Images.
            if (string.IsNullOrEmpty(experimentInfo.ImagesDirectoryRelative))
            {
                path = experimentInfo.BaseDirectory;
            }
            else if (Path.IsPathRooted(experimentInfo.ImagesDirectoryRelative))
            {
                path = experimentInfo.ImagesDirectoryRelative;
            }
            else
            {
                path = Path.Combine(experimentInfo.BaseDirectory, experimentInfo.ImagesDirectoryRelative);
            }
            return path;
        }

        internal static IList<double> CreateListOfExcitationWavelength(IEnumerable<ChannelInfo> channelInfo)
        {
            // convert the list of channel info to a list of excitation wavelength
            return channelInfo != null ? channelInfo.Select(channel => channel.ExcitationWavelength).ToList() : null;
        }
    }
}
