using Newtonsoft.Json;
using System;

namespace DalsaDex.Shared.Models.ExperimentTemplate
{
    /// <summary>
	/// Device data.
	/// DeviceData helps applications determine if they can open a certain experiments based on specific device privileges.
    /// This data is helpful to check if the current microscope configuration is suitable to handle the acquisition settings and protocol configuration.
    /// </summary>
	[Serializable]
    public sealed class DeviceData
    {
        /// <summary>
        /// Gets or sets the device identifier.
        /// </summary>
        [JsonProperty("id")]
		public string DeviceId { get; set; }
    }
}
