/*
 * Automatically computed histogram limits for one channel, keyed by channel number; ImageSize
 * holds a list of these.
 */
using System;
using DalsaDex.Shared.Models.ExperimentTemplate;

namespace DalsaDex.Shared.Models.Image
{
    /// <summary>
    /// Информация о каналах картинки
    /// </summary>
    [Serializable]
    public class ChannelInfo
    {
        public Int32 ChannelNumber { get; set; }
        public Int32 HistogramMinAuto { get; set; }
        public Int32 HistogramMaxAuto { get; set; }
    }
}
