/*
 * Pairs an image format name with a long quality value.
 */
namespace DalsaDex.Shared.Models.User
{
    using System;
    
    [Serializable]
    public class ImageQualityModel
    {
        public string Format { get; set; }
        public long Quality { get; set; }
    }
}
