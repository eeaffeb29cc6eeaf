/*
 * Serializable request pairing a GetImageDependOnExperimentTemplate as its image parameters with
 * an image number; it has the same shape as SnapImagesWithAcquisition, so only the type tells them
 * apart.
 */
using System;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Context;
using DalsaDex.Shared.Models.ExperimentTemplate;
using DalsaDex.Shared.Models.Image;
using DalsaDex.Shared.Models.Labware;
using DalsaDex.Shared.Models.User;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class SnapImagesWithAutoExposure
    {
        public SnapImagesWithAutoExposure() { }

        public GetImageDependOnExperimentTemplate GetImageParameters { get; set; }
        public int ImageNumber { get; set; }
    }
}
