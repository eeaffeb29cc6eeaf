using System;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// Размер хоы бы одного бластошариков, с картинками, в зоне
    /// </summary>
    [Serializable]
    public class ImageZoneSize
    {
        /// <summary>
        /// Если 0, то значит SizeX, SizeY - действительные размеры всех картинок образца(в мкм)
        /// </summary>
        public int? ZoneIndex { get; set; }

        /// <summary>
        /// Размерность пересчитана
        /// </summary>
        public int SizeX { get; set; }

        /// <summary>
        /// Размерность пересчитана
        /// </summary>
        public int SizeY { get; set; }
    }
}
