/*
 * Up to ten per-channel strings in fixed slots Ch1 to Ch10. A channel beyond the tenth has no
 * slot, and a slot that is not set stays null.
 */
using System;

namespace DalsaDex.Shared.Models.Image
{
    /// <summary>
    /// Информация о каналах
    /// </summary>
    [Serializable]
    public class ImageChannels
    {        
        public string Ch1 { get; set; }

        public string Ch2 { get; set; }

        public string Ch3 { get; set; }

        public string Ch4 { get; set; }

        public string Ch5 { get; set; }

        public string Ch6 { get; set; }

        public string Ch7 { get; set; }

        public string Ch8 { get; set; }

        public string Ch9 { get; set; }

        public string Ch10 { get; set; }       
    }
}
