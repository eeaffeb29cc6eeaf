/*
 * User settings serialized to JSON. The text settings are left out of the output when null, and
 * Language carries PossibleValues("Languages"). The copy constructor is shallow, so the nested
 * sharing, image format and size objects are shared with the source. Changing one instance's
 * nested object therefore changes the other.
 */
namespace DalsaDex.Shared.Models.User
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using Validations;
    using Newtonsoft.Json;
    
    [Serializable]
    public class SettingsModel
    {
        /// <summary>
        /// These names are set explicitly; Language and HeatmapTheme have none, so the serializer's
        /// naming rule decides their keys.
        /// </summary>
        [DataType(DataType.Text)]
        [JsonProperty("preferred_device", NullValueHandling = NullValueHandling.Ignore)]
        public string PreferredDevice { get; set; }

        [DataType(DataType.Text)]
        [JsonProperty("preferred_service", NullValueHandling = NullValueHandling.Ignore)]
        public string PreferredService { get; set; }

        [DataType(DataType.Text)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        [PossibleValues("Languages")]
        public string Language { get; set; }

        [DataType(DataType.Text)]
        [JsonProperty("ui_theme", NullValueHandling = NullValueHandling.Ignore)]
        public string UITheme { get; set; }

        [DataType(DataType.Text)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string HeatmapTheme { get; set; }

        /// <summary>
        /// The properties from here on have no JsonProperty, so Json.NET writes their nulls unless
        /// the serializer settings say otherwise.
        /// </summary>
        public SharingModel ProtocolSharing { get; set; }

        public SharingModel ExperimentSharing { get; set; }

        public ImageQualityModel DeepZoomUsualZoomImageFormat { get; set; }

        public ImageQualityModel DeepZoomMaxZoomImageFormat { get; set; }

        public ImageQualityModel SnapImageFormat { get; set; }

        public Size SnapImageSize { get; set; }

        /// <summary>
        /// Nullable so that an unset value differs from zero.
        /// </summary>
        public int? SessionTimeoutMin { get; set; }

        public int? AutoHistogramThresholdLeft { get; set; }

        public int? AutoHistogramThresholdRight { get; set; }

        public SettingsModel()
        {
        }

        /// <summary>
        /// Copies all fourteen properties by hand, so a new property must also be added here or
        /// copies will lose it. A null store throws NullReferenceException.
        /// </summary>
        public SettingsModel(SettingsModel store)
        {
            PreferredDevice = store.PreferredDevice;
            PreferredService = store.PreferredService;
            Language = store.Language;
            UITheme = store.UITheme;
            HeatmapTheme = store.HeatmapTheme;
            ProtocolSharing = store.ProtocolSharing;
            ExperimentSharing = store.ExperimentSharing;
            DeepZoomUsualZoomImageFormat = store.DeepZoomUsualZoomImageFormat;
            DeepZoomMaxZoomImageFormat = store.DeepZoomMaxZoomImageFormat;
            SnapImageFormat = store.SnapImageFormat;
            SnapImageSize = store.SnapImageSize;
            SessionTimeoutMin = store.SessionTimeoutMin;
            AutoHistogramThresholdLeft = store.AutoHistogramThresholdLeft;
            AutoHistogramThresholdRight = store.AutoHistogramThresholdRight;
        }
    }
}
