/*
 * Serializable request wrapping the changed ColorModel, set through the constructor or the public
 * setter.
 */
using System;
using DalsaDex.Shared.Models.Library;

namespace DalsaDex.Shared.Messages.Color
{
    [Serializable]
    public class ChangeColor
    {
        public ChangeColor(ColorModel color)
        {
            this.Color = color;
        }

        public ColorModel Color { get; set; }           
    }
}
