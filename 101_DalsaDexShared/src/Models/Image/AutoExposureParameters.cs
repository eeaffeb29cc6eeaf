using System;

namespace DalsaDex.Shared.Models.Image
{
    /// <summary>
    /// Auto exposure channel name
    /// </summary>
    [Serializable]
    public class AutoExposureParameters
    {
        /// <summary>
        /// Имя Dyetype, который используется для определения области интереса(может отсутствовать?).
        /// </summary>
        public string autoExposureChannelName { get; set; }
    }
}
