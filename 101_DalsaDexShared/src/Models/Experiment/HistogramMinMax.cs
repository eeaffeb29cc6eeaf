using System;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// Задние минимально и максимально порога для канала
    /// </summary>
    [Serializable]
    public class HistogramMinMax
    {
        /// <summary>
        /// Enabled stays true by default through its initializer.
        /// </summary>
        public HistogramMinMax()
        {
        }

        /// <summary>
        /// Copy constructor for the base fields; the extended class copies its own fields after
        /// this.
        /// </summary>
        public HistogramMinMax(HistogramMinMax histogramMinMax)
        {
            ChannelId = histogramMinMax.ChannelId;
            HistogramMin = histogramMinMax.HistogramMin;
            HistogramMax = histogramMinMax.HistogramMax;
            Auto = histogramMinMax.Auto;
            Color = histogramMinMax.Color;
            Enabled = histogramMinMax.Enabled;
        }

        /// <summary>
        /// Id канала(ImageChannelExp.ChannelNumber)
        /// </summary>
        public int ChannelId { get; set; }

        /// <summary>
        /// Минимальное значение / минимальный порог, в соответствии с цветом пикселя, элемент отображается как релефнтый
        /// </summary>
        public int HistogramMin { get; set; }

        /// <summary>
        /// Максимальное значение
        /// </summary>
        public int HistogramMax { get; set; }

        /// <summary>
        /// Включен в состав голову по умолчанию.
        /// </summary>
        public bool Enabled { get; set; } = true;

        /// <summary>
        /// автоматически считанные по картинке
        /// </summary>
        public bool Auto { get; set; }

        /// <summary>
        /// Цвет
        /// </summary>
        public String Color { get; set; }
    }
}
