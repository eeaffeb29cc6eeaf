/*
 * Serializable request carrying an experiment id, an image coordinate, image, zone-offset and well
 * sizes, a child actor reference for getting images and an auto-histogram threshold range.
 */
using System;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Shared.Models;
using DalsaDex.Shared.Models.ExperimentTemplate;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class SnapImagesFromExperiment
    {
        public string ExperimentId { get; set; } 
        public ImageCoordinate Coordinate { get; set; }
        public Size ImageSize { get; set; }
        public Size ZonesOffsetPix { get; set; }
        public Size WellSizePix { get; set; }
        public IActor ImageGetActorChild { get; set; }
        public Range AutoHistogramThreshold { get; set; }
    }
}
