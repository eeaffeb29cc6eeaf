/*
 * Result carrying the settings model together with a list of device names and a list of color
 * models.
 */
using DalsaDex.Shared.Models.Library;
using DalsaDex.Shared.Models.User;
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public class GetSettingsResult
    {
        public SettingsModel Settings { get; set; }
        public IList<String> Devices { get; set; }
        public IList<ColorModel> Colors { get; set; }
    }
}
