/*
 * Serializable request carrying an acquisition token, an image model and a destination type, plus
 * a Sender actor reference.
 */
using System;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Shared.Models.ExperimentTemplate;

namespace DalsaDex.Shared.Messages.Image
{
    [Serializable]
    public class RefreshAcquisitionImage
    {
        public string AcquisitionTokenId { get; set; }

        public ImageModel Image { get; set; }

        public ImageDestinationType ImageDestination { get; set; }

		public IActor Sender { get; set; } //инициатор запроса
	}
}
