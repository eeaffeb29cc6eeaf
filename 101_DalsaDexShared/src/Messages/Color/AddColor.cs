/*
 * Serializable request wrapping the ColorModel to add, set through the constructor or the public
 * setter.
 */
using DalsaDex.Shared.Models.Library;
using System;

namespace DalsaDex.Shared.Messages.Color
{
    [Serializable]
    public class AddColor
    {
        public AddColor(ColorModel color)
        {
            this.Color = color;
        }

        public ColorModel Color { get; set; }
    }
}
