/*
 * Serializable request built on RequestMessage with a FillAcquisitionLibraries model, carrying
 * image parameters: number and id, source and destination types, stored images, auto-exposure
 * settings, image quality, image size and an auto-histogram threshold range.
 * ProcessImagesFromExperiment, ProcessImagesWithAcquisition, SnapImagesWithAcquisition and
 * SnapImagesWithAutoExposure each wrap one as GetImageParameters.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Context;
using DalsaDex.Shared.Messages.ExperimentTemplate;
using DalsaDex.Shared.Messages.Image;
using DalsaDex.Shared.Models;
using DalsaDex.Shared.Models.Image;
using DalsaDex.Shared.Models.User;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class GetImageDependOnExperimentTemplate : RequestMessage<FillAcquisitionLibraries>
    {
        /// <summary>
        /// Only this constructor sets ImageSize to a new Size; the other constructor does not set
        /// it.
        /// </summary>
        public GetImageDependOnExperimentTemplate()
        {
            this.ImageSize = new Size();
        }

        /// <summary>
        /// Hands a new FillAcquisitionLibraries and the context to the base, then sets NextFiller
        /// on Model; ImageSize is not set here.
        /// </summary>
        public GetImageDependOnExperimentTemplate(IActor nextFiller, IExecutionContext context)
            : base(new FillAcquisitionLibraries(), context)
        {
            this.Model.NextFiller = nextFiller;
        }

        public int ImageNumber { get; set; }

        public string ImageId { get; set; }

        public ImageSourceType ImageSource { get; set; }

        public ImageDestinationType ImageDestination { get; set; }

        /// <summary>
        /// Nothing initialises this list; it stays null unless assigned.
        /// </summary>
        public IList<ImageData> StoredImages { get; set; }

        public AutoExposureParameters AutoExposure { get; set; }

        public ImageQualityModel ImageQuality { get; set; }

        public Size ImageSize { get; set; }

        public Range AutoHistogramThreshold { get; set; }
    }
}
