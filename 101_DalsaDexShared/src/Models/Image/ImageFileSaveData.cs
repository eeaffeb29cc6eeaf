using System;

namespace DalsaDex.Shared.Models.Image
{
    /// <summary>
    /// Serializable payload for saving one channel image with its computed histogram range and
    /// exposure.
    /// </summary>
    [Serializable]
    public class ImageFileSaveData
    {
        /// <summary>
        /// Имя канала
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Картинка
        /// </summary>
        public byte[] Image { get; set; }

        /// <summary>
        /// Минимальное значение диапазона тона картинки рассчетное
        /// </summary>
        public int HistogramMinAuto { get; set; }

        /// <summary>
        /// Максимальное значение диапазона тона картинки рассчетное
        /// </summary>
        public int HistogramMaxAuto { get; set; }

        /// <summary>
        /// Выдержка
        /// </summary>
        public int ExposureTimeUs { get; set; }
    }
}
