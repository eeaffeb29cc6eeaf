/*
 * Sealed result holding raw image bytes along with their X and Y sizes as ints.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]	
    public sealed class GetAcquisitionImageResult
    {				
        public byte[] Image { get; set; }		 		
		public int ImageSizeX { get; set; }
		public int ImageSizeY { get; set; }
    }
}
