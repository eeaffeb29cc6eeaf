/*
 * Image size and tile size in X and Y, with the automatically computed histogram limits of each
 * channel.
 */
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.Image
{
    /// <summary>
    /// Информация о размерах картинки
    /// </summary>
    [Serializable]
    public class ImageSize
    {
        public int SizeX { get; set; }

        public int SizeY { get; set; }

        public int TileSizeX { get; set; }

        public int TileSizeY { get; set; }

        /// <summary>
        /// The property name begins with a Cyrillic letter, so a name spelled with a Latin C does
        /// not match it in reflection or serialization.
        /// </summary>
        public IEnumerable<ChannelInfo> Сhannels { get; set; }
    }
}
