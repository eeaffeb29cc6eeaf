/*
 * Carries one image's bytes with its channel index, image number and a Size; nothing ties the
 * length of Image to ImageSize.
 */
namespace DalsaDex.Shared.Models.Storage
{
    using System;
    
    [Serializable]
    public class AddAcquisitionChannelImageData
    {
        public int Channel { get; set; }

        public int ImageNumber { get; set; }

        public byte[] Image { get; set; }
        
        public Size ImageSize { get; set; }
    }
}
