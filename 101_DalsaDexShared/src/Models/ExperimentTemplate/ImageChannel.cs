/*
 * One image channel's display and capture settings: name, colour, enabled flag, manual and
 * automatic histogram limits, focus, exposure, bit depth, and cell or TL role. It can be built
 * empty, from a channel UI model, or from a channel that carries pixel data, in which case the
 * data is dropped.
 */
using System;
using Data = DalsaDex.Shared.Models.ExperimentTemplate;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;
using LibraryData = DalsaDex.Shared.Models.Library;

namespace DalsaDex.Shared.Models.ExperimentTemplate
{
    [Serializable]
    public class ImageChannel
    {
        private string _color;

        /// <summary>
        /// Starts with zero exposure and zero focus objects, so both are non-null on a fresh
        /// channel.
        /// </summary>
        public ImageChannel()
        {
            Exposure = new Channels.Exposure(0, false);
            Focus = new Channels.Focus(0);
            IsCellChannel = false;
        }

        /// <summary>
        /// Takes only the name, exposure, focus and TL flag; Color stays null, and histogram limits
        /// and bit depth stay zero.
        /// </summary>
        public ImageChannel(Channels.ChannelUiModel model)
        {
            this.Name = model.Name;
            this.Exposure = model.Exposure;
            this.Focus = model.Focus;
            this.IsTl = model.IsTl;
        }

        public ImageChannel(ImageChannelWithData src)
        {
            Name = src.Name;
            Color = src.Color;
            Enabled = src.Enabled;
            HistogramMin = src.HistogramMin;
            HistogramMax = src.HistogramMax;
            HistogramMinAuto = src.HistogramMinAuto;
            HistogramMaxAuto = src.HistogramMaxAuto;
            Focus = src.Focus;
            Exposure = src.Exposure;
            IsCellChannel = src.IsCellChannel;
            IsTl = src.IsTl;
            BitsPerPixel = src.BitsPerPixel;
        }

        #region Properties
        public string Name { get; set; }
        public string Color
        {
            get { return _color; }
            set
            {
                // Prefixes a missing '#': "FF0000" becomes "#FF0000", "#FF0000" is kept, and null
                // or empty is stored as given.
                if (!string.IsNullOrEmpty(value) && !value.StartsWith("#"))
                {
                    _color = "#" + value;
                }
                else
                {
                    _color = value;
                }
            }
        }
        public bool Enabled { get; set; }
        public int HistogramMin { get; set; }
        public int HistogramMax { get; set; }
        public int HistogramMinAuto { get; set; }
        public int HistogramMaxAuto { get; set; }
        public Channels.Focus Focus { get; set; }
        public Channels.Exposure Exposure { get; set; }
        public bool IsCellChannel { get; set; }
        public int BitsPerPixel { get; set; }
        public bool IsTl { get; set; }
        #endregion
    }
}
