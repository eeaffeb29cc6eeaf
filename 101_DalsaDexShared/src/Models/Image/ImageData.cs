/*
 * Adds the pixel bytes, the image size and the bit depth to the channel settings inherited from
 * ImageSettings. The constructors copy from another ImageData, from plain settings or from an
 * ImageChannel.
 */
using System;
using System.Drawing;
using DalsaDex.Shared.Models.ExperimentTemplate;

namespace DalsaDex.Shared.Models.Image
{
    [Serializable]
    public class ImageData : ImageSettings
    {
        public ImageData()
        {
        }

        /// <summary>
        /// Copies the Data reference, not the bytes, so both objects share one pixel array.
        /// </summary>
        public ImageData(ImageData imageData)
            :base(imageData)
        {
            Data = imageData.Data;
            BitsPerPixel = imageData.BitsPerPixel;
            ImageSize = imageData.ImageSize;
        }

        /// <summary>
        /// Only the settings are copied; Data stays null, ImageSize stays empty and BitsPerPixel
        /// stays 0.
        /// </summary>
        public ImageData(ImageSettings channel)
            : base(channel)
        {
        }

        public ImageData(ImageChannel channel)
            : base(channel)
        {
            BitsPerPixel = channel.BitsPerPixel;
        }

        /// <summary>
        /// Массив данных картинки
        /// </summary>
        public Byte[] Data
        {
            get;
            set;
        }

        /// <summary>
        /// Размер картинки
        /// </summary>
        public Size ImageSize
        {
            get;
            set;
        }

        public int BitsPerPixel
        {
            get;
            set;
        }
    }    
}
