/*
 * Serializable request setting the capturing flag for an image identified by acquisition token and
 * image id, with a Sender actor reference.
 */
using System;
using DalsaDex.Common.Akka.Interfaces;

namespace DalsaDex.Shared.Messages.Image
{
    [Serializable]
    public class SetAcquisitionImageCapturing
    {
        public string AcquisitionTokenId { get; set; }

        public string ImageId { get; set; }

        public bool Capturing { get; set; }
		public IActor Sender { get; set; } //инициатор запроса
    }
}
