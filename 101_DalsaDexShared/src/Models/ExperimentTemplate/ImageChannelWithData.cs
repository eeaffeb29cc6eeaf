/*
 * Image channel that also carries its raw pixel bytes in Data; ImageChannel's copy constructor
 * leaves these bytes behind.
 */
using System;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;
using LibraryData = DalsaDex.Shared.Models.Library;

namespace DalsaDex.Shared.Models.ExperimentTemplate
{
    [Serializable]
    public class ImageChannelWithData : ImageChannel
    {
        #region Properties
        public byte[] Data { get; set; }
        #endregion
    }
}
