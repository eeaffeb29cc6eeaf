using System;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// Канал
    /// </summary>
    [Serializable]
    public class ImageChannelExp
    {
        /// <summary>
        /// Channel settings from the experiment template.
        /// </summary>
        public ImageChannelExp()
        {
        }

        /// <summary>
        /// Copy constructor; IsTl is copied along with the other settings.
        /// </summary>
        public ImageChannelExp(ImageChannelExp ic)
        {
            ChannelNumber = ic.ChannelNumber;
            Name = ic.Name;
            Filter = ic.Filter;
            Dye = ic.Dye;
            IsTl = ic.IsTl;
            Color = ic.Color;
            Excitation = ic.Excitation;
            Emission = ic.Emission;
            EmissionColor = ic.EmissionColor;
            EmissionColorName = ic.EmissionColorName;
            ColorName = ic.ColorName;
            Enabled = ic.Enabled;
            HistogramMin = ic.HistogramMin;
            HistogramMax = ic.HistogramMax;
            FocusValue = ic.FocusValue;
            ExposureValue = ic.ExposureValue;
            // Both the exposure value in microseconds and its auto flag are copied.
            ExposureAuto = ic.ExposureAuto;
        }

        /// <summary>
        /// Номер канала
        /// </summary>
        public int ChannelNumber { get; set; }

        /// <summary>
        /// Имя
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Имя фильтра
        /// </summary>
        public String Filter { get; set; }

        /// <summary>
        /// Name of the dye used on this channel.
        /// </summary>
        public String Dye { get; set; }

        /// <summary>
        /// Является ли каналом "transmittedlight" (проходящий канал)
        /// </summary>
        public bool IsTl { get; set; }

        /// <summary>
        /// Значение возбуждения в нанометрах
        /// </summary>
        public int Excitation { get; set; }

        /// <summary>
        /// Значение эмиссии в нанометрах
        /// </summary>
        public int Emission { get; set; }

        /// <summary>
        /// RGB color (без альфы)
        /// </summary>
        public String EmissionColor { get; set; }

        /// <summary>
        /// Name of the emission color.
        /// </summary>
        public String EmissionColorName { get; set; }

        /// <summary>
        /// WPF-цвет
        /// </summary>
        public String Color { get; set; }

        /// <summary>
        /// WPF-имя цвета
        /// </summary>
        public String ColorName { get; set; }

        /// <summary>
        /// Включен в состав голову по умолчанию.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Минимальное значение диапазона тона картинки рассчетное
        /// </summary>
        public int HistogramMin { get; set; }

        /// <summary>
        /// Максимальное значение диапазона тона картинки рассчетное
        /// </summary>
        public int HistogramMax { get; set; }

        /// <summary>
        /// Значение фокуса.
        /// </summary>
        public int FocusValue { get; set; }

        /// <summary>
        /// Значение экспозиции в мкс
        /// </summary>
        public int ExposureValue { get; set; }
        /// <summary>
        /// True when exposure is set automatically instead of taken from ExposureValue.
        /// </summary>
        public bool ExposureAuto { get; set; }
    }
}
