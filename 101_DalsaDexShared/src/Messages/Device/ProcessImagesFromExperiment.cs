/*
 * Serializable wrapper holding a GetImageDependOnExperimentTemplate as its image parameters; it
 * has the same shape as ProcessImagesWithAcquisition, so the two are told apart only by their
 * type.
 */
using System;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Context;
using DalsaDex.Shared.Messages.ExperimentTemplate;
using DalsaDex.Shared.Models.ExperimentTemplate;
using DalsaDex.Shared.Models.Image;
using DalsaDex.Shared.Models.Labware;
using DalsaDex.Shared.Models.User;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class ProcessImagesFromExperiment
    {
        public ProcessImagesFromExperiment() { }

        public GetImageDependOnExperimentTemplate GetImageParameters { get; set; }
    }
}
