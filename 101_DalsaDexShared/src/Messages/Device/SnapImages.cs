/*
 * Serializable request describing one snap: acquisition token, autofocus range, image id and
 * number, objective magnification and id, decimal X and Y coordinates, cavity, image size in X and
 * Y, device id, image data, sender actor, storage path, storage and maximum objective
 * magnifications, and labware type and model. No member is initialised, and there is no
 * constructor logic.
 */
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Context;
using DalsaDex.Shared.Models.Image;
using DalsaDex.Shared.Models.ExperimentTemplate;
using DalsaDex.Shared.Models.Labware;
using DalsaDex.Shared.Models.User;
using DalsaDex.Shared.Models.Channels;
using System.Collections.Generic;
using System;
using DalsaDex.Shared.Messages.ExperimentTemplate;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class SnapImages
    {
        public SnapImages() { }

        public string AcquisitionTokenId { get; set; }

        public string AutofocusRangeId { get; set; }

        public string ImageId { get; set; }

        public int ImageNumber { get; set; }

        /// <summary>
        /// Held as a string, while StorageObjectiveMagnification and MaxObjectiveMagnification
        /// below are decimals.
        /// </summary>
        public string ObjectiveMagnification { get; set; }

        public decimal CoordinateX { get; set; }

        public decimal CoordinateY { get; set; }

        public int Cavity { get; set; }

        public int ImageSizeX { get; set; }

        public int ImageSizeY { get; set; }

        public string ObjectiveId { get; set; }

        public string DeviceId { get; set; }


        /// <summary>
        /// Not initialised here; it stays null unless set.
        /// </summary>
        public ICollection<ImageData> Images { get; set; }

        /// <summary>
        /// Actor reference carried inside the message alongside its plain data.
        /// </summary>
        public IActor Sender { get; set; }

        public string StoragePath { get; set; }

        public decimal StorageObjectiveMagnification { get; set; }

        public decimal MaxObjectiveMagnification { get; set; }
        
        public LabwareType LabwareType { get; set; }

        public LabwareModel LabwareModel { get; set; }
    }
}
