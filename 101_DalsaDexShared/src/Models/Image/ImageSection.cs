/*
 * Rectangle given by X, Y, W and H as decimals, so positions and sizes can be fractional.
 */
using System;

namespace DalsaDex.Shared.Models.Image
{
    [Serializable]
    public class ImageSection
    {
        public decimal X { get; set; }
        public decimal Y { get; set; }
        public decimal W { get; set; } 
        public decimal H { get; set; }
    }
}
