using GALRARIX.PluginManager;
using GALRARIX.SoftMaxProGxPInterface;
using System.Globalization;
using SerializedProperties = SoftMaxPro.DataPersistence;

namespace SoftMaxPro.ViewController.SerializationModel
{
    /// <summary>
    /// Collection of serialization-acceptable properties and methods of a legend's data.
    /// </summary>
    public static class SerializableReadInfo
    {
        /// <summary>
        /// Copies model properties to serializable properties of the data being exported.
        /// </summary>
        /// <param name="legendData">Legend data instance which is the source of the serializable data and from the model.</param>
        /// <param name="includeData">Determines whether the serializable data will be copied or not.</param>
        /// <param name="data">Serialized data that will be exported.</param>
        internal static void CopyToSerializableProperties(LegendData legendData, bool includeData,
            SerializedProperties.SerializableReadInfoData data)
        {
            // When includeData is false, data is left as it came in and no read details are
            // exported.
            if (includeData)
            {
                data.ChecksumResults = legendData.ChecksumResults;
                data.DeviceInfo = legendData.DeviceInfo;
                data.ReadDetails = legendData.ReadDetails;
                data.TemperatureInfo = legendData.TemperatureInfo;
                data.UserDetails = legendData.UserDetails;
                data.ReadInfo = legendData.ReadInfo;
            }
        }

        /// <summary>
        /// Copies the serialized properties of the data being imported to the legend's data instance.
        /// </summary>
        /// <param name="data">Deserialized data to be used for copying.</param>
        /// <param name="legendData">Legend data instance which will have the copied data.</param>
        internal static void CopyFromSerializableProperties(SerializedProperties.SerializableReadInfoData data,
            LegendData legendData)
        {
            // A file without read info leaves the legend unchanged.
            if (data != null)
            {
                legendData.ChecksumResults = data.ChecksumResults;
                legendData.DeviceInfo = data.DeviceInfo;
                legendData.ReadDetails = data.ReadDetails;
                legendData.TemperatureInfo = data.TemperatureInfo;
                legendData.UserDetails = data.UserDetails;
                ISoftMaxProGxP gxpPlugin =
                    PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin);
                // The GxP plugin must be loaded, or the call fails; the logged-in user decides how
                // user details are shown.
                User user = gxpPlugin.GetLoggedInUser(gxpPlugin.GetSessionId());
                if (user == User.NOT_LOGGED_IN)
                {
                    // With no user logged in, the user line is always cleared, even when the file
                    // had one.
                    legendData.UserDetails = string.Empty;
                }
                else
                {
                    if (string.IsNullOrEmpty(legendData.UserDetails))
                    {
                        // Both read details and device info mean a real read, so the legend says
                        // it was read by an unknown user.
                        if ((!string.IsNullOrEmpty(legendData.ReadDetails)) &&
                            (!string.IsNullOrEmpty(legendData.DeviceInfo)))
                        {
                            legendData.UserDetails =
                                string.Format(CultureInfo.CurrentCulture, ResourceHelper.GetString("ReadByLegend"),
                                    ResourceHelper.GetString("UnknownUserName"));
                        }
                        else if ((!string.IsNullOrEmpty(legendData.ReadDetails)) ||
                                 (!string.IsNullOrEmpty(legendData.DeviceInfo)))
                        {
                            // Pasted data legend exists. But, temperature line can be empty.
                            if (string.IsNullOrEmpty(legendData.TemperatureInfo))
                            {
                                // Only one of them means pasted data; the pasted line is added
                                // only when there is no temperature line either.
                                legendData.UserDetails =
                                    string.Format(CultureInfo.CurrentCulture, ResourceHelper.GetString("PastedByLegend"),
                                        ResourceHelper.GetString("UnknownUserName"));
                            }
                        }
                    }
                }
                // ReadInfo is copied last and does not depend on the user rules above.
                legendData.ReadInfo = data.ReadInfo;
            }
        }
    }
}
