/*
 * Describes one image: id, capture state and count, a Solo string, pixel size, coordinates and
 * channels. Coordinates and Channels are arrays left null by the constructor, CapturedCount is
 * null until a count is set, and ImageSize is a System.Drawing.Size.
 */
using Microsoft.Win32.SafeHandles;
using DalsaDex.Shared.Helpers;
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;
using LibraryData = DalsaDex.Shared.Models.Library;
using Data = DalsaDex.Shared.Models.ExperimentTemplate;
using LabwarData = DalsaDex.Shared.Models.Labware;

namespace DalsaDex.Shared.Models.ExperimentTemplate
{
    [Serializable]
    public class ImageModel
    {
        #region Public Methods
        public ImageModel()
        {
        }

        #endregion

        #region Properties
        public string Id { get; set; }
        public bool Capturing { get; set; }
        public int? CapturedCount { get; set; }
        public string Solo { get; set; }
        public Size ImageSize { get; set; }
        public ImageCoordinate[] Coordinates { get; set; }
        public ImageChannel[] Channels { get; set; }        
        #endregion
    }
}
