/*
 * Display settings for one channel: channel id, histogram limits, exposure, enabled flag, saved
 * channel name, IsTl flag and a color. Setting Color also derives the public R, G and B bytes. The
 * copy constructors build the settings either from another ImageSettings or from an ImageChannel.
 */
using System;
using DalsaDex.Shared.Models.ExperimentTemplate;

namespace DalsaDex.Shared.Models.Image
{
    [Serializable]
    public class ImageSettings
    {
        public ImageSettings()
        {
        }

        /// <summary>
        /// Copies all eight settings; Color goes through its setter, so R, G and B are derived
        /// again from the copied string.
        /// </summary>
        public ImageSettings(ImageSettings channel)
        {
            HistogramMin = channel.HistogramMin;
            HistogramMax = channel.HistogramMax;
            ChannelName = channel.ChannelName;
            IsTl = channel.IsTl;
            Enabled = channel.Enabled;
            Color = channel.Color;
            Exposure = channel.Exposure;
            ChannelId = channel.ChannelId;
        }

        /// <summary>
        /// ChannelName comes from channel.Name; ChannelId and IsTl are not taken from the channel
        /// and stay 0 and false.
        /// </summary>
        public ImageSettings(ImageChannel channel)
        {
            HistogramMin = channel.HistogramMin;
            HistogramMax = channel.HistogramMax;
            ChannelName = channel.Name;
            Enabled = channel.Enabled;
            Color = channel.Color;
            Exposure = channel.Exposure.Value;
        }

        public int ChannelId
        {
            get;
            set;
        }

        public int HistogramMin
        {
            get;
            set;
        }

        /// <summary>
        /// Максимальное значение диапазона тона картинки
        /// </summary>
        public int HistogramMax
        {
            get;
            set;
        }

        public int Exposure
        {
            get;
            set;
        }

        public bool Enabled
        {
            get;
            set;
        }

        // Не удалять!!! Это имя канала, под которым он сохранился в дизайнере-эксперимента и анализа, 
        // это имя может быть использовано для поиска холостого снимка этого канала.
        public String ChannelName
        {
            get;
            set;
        }

        public bool IsTl
        {
            get;
            set;
        }

        // если будет использоваться колор, то R, G и B - не актуальны
        private String color;
        /// <summary>
        /// Null clears the color and sets R, G and B to 0. A leading '#' is stripped, and the rest
        /// must be exactly 6 characters or an ArgumentException is thrown. The string is stored
        /// without the '#', and each pair of characters is parsed as hex, so "#FF8000" gives R=255,
        /// G=128, B=0. The field is stored before parsing, so a non-hex pair makes Convert.ToByte
        /// throw a FormatException after color has already changed, while R, G and B keep their old
        /// values.
        /// </summary>
        public String Color
        {
            get
            {
                return color;
            }
            set
            {
                if (value == null)
                {
                    color = null;

                    R = 0;
                    G = 0;
                    B = 0;
                    return;
                }

                if (value.StartsWith("#"))
                    value = value.Substring(1);
                if (value.Length != 6)
                    throw new ArgumentException("color");

                color = value;

                if (value.Length == 6)
                {
                    R = Convert.ToByte(value.Substring(0, 2), 16);
                    G = Convert.ToByte(value.Substring(2, 2), 16);
                    B = Convert.ToByte(value.Substring(4, 2), 16);
                }
            }
        }

        public byte R;
        public byte G;
        public byte B;
    }    
}
