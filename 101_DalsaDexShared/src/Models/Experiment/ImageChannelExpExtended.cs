/*
 * Adds to the base channel settings a cell-channel flag, automatically computed histogram limits
 * and a stain color. The default constructor sets IsCellChannel to false. The copy constructor
 * lets the base copy the channel settings, then copies StainColor and both auto limits only when
 * the source is an extended channel.
 */
using System;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// Канал
    /// </summary>
    [Serializable]
    public class ImageChannelExpExtended : ImageChannelExp
    {
        public ImageChannelExpExtended()
        {
            IsCellChannel = false;
        }

        public ImageChannelExpExtended(ImageChannelExp ic)
            : base(ic)
        {
            // IsCellChannel is never copied here, so a copy always starts with IsCellChannel
            // false, even when the source has it set to true.
            var ex = ic as ImageChannelExpExtended;
            if (ex != null)
            {
                StainColor = ex.StainColor;
                HistogramMinAuto = ex.HistogramMinAuto;
                HistogramMaxAuto = ex.HistogramMaxAuto;
            }
        }

        public bool IsCellChannel { get; set; }

        /// <summary>
        /// Минимальное значение диапазона тона картинки рассчетное
        /// </summary>
        public int HistogramMinAuto { get; set; }


        /// <summary>
        /// Максимальное значение диапазона тона картинки рассчетное 
        /// </summary>
        public int HistogramMaxAuto { get; set; }

        public String StainColor { get; set; }
    }
}
