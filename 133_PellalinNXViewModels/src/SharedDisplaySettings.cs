using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core.DisplayOperations;
using BelleRo.Utilities.Parameters;

namespace Pellalin.NX.ViewModels
{
    /// <summary>
    /// Serves as a shared storage for some of the display settings.
    /// <remarks>
    /// Storage is dynamic, it accumulates settings added at run-time so it actually supports
    /// configuration that might be different on each run.
    /// Must be explicitly reset if this is not desired.
    /// </remarks>
    /// </summary>
    public static class SharedDisplaySettings
    {
        /// <summary>
        /// Parameter suite used only as the container that is serialized; both collections are
        /// marked persistent so that the export includes them.
        /// </summary>
        private class DisplaySettingsServiceData : ParameterSuite
        {
            #region Private fields

            private const string _ChannelRenderSettingsId = "ChannelRenderSettingsId";
            private const string _ZoomPanScrollSettingsId = "ZoomPanScrollSettingsId";
            private readonly CollectionParameter<ChannelRenderSettings> _channelRenderSettings;
            private readonly CollectionParameter<ZoomPanScrollData> _zoomPanScrollSettings;

            #endregion

            #region Properties

            public CollectionParameter<ChannelRenderSettings> ChannelRenderSettings { get { return _channelRenderSettings; } }
            public CollectionParameter<ZoomPanScrollData> ZoomPanScrollSettings { get { return _zoomPanScrollSettings; } }

            #endregion

            #region Constructor

            public DisplaySettingsServiceData()
            {
                // create a collection parameter
                _channelRenderSettings = CollectionParameter<ChannelRenderSettings>.Create(
                    this, _ChannelRenderSettingsId, string.Empty, string.Empty);
                _channelRenderSettings.SetIsPersistent(true);

                _zoomPanScrollSettings = CollectionParameter<ZoomPanScrollData>.Create(
                    this, _ZoomPanScrollSettingsId, string.Empty, string.Empty);
                _zoomPanScrollSettings.SetIsPersistent(true);
            }

            #endregion
        }

        /// <summary>
        /// The per-channel settings live here, keyed by channel name; s_data's channel collection
        /// is filled only for the length of a Serialize or a Deserialize call.
        /// </summary>
        private static readonly Dictionary<string, ChannelRenderSettings> s_channelData =
            new Dictionary<string, ChannelRenderSettings>();
        private static DisplaySettingsServiceData s_data = new DisplaySettingsServiceData();

        /// <summary>
        /// Resets (destroys) all accumulated render settings.
        /// </summary>
        public static void ClearSharedStorage()
        {
            s_channelData.Clear();
            // A new suite is created rather than the old one cleared, which also drops the zoom
            // data.
            s_data = new DisplaySettingsServiceData();
        }

        /// <summary>
        /// Updates given list of collections of render settings for each channel with values from accumulated storage, if such exist.
        /// </summary>
        /// <param name="channelSettings">Render settings to be updated.</param>
        public static void ReadValuesFromSharedStorage(IEnumerable<ChannelRenderSettings> channelSettings)
        {
            if (channelSettings == null)
            {
                return;
            }
            foreach (var settings in channelSettings)
            {
                var channelName = settings.ChannelName.GetValue();
                ChannelRenderSettings myChannelSettings;
                // Channels with no stored entry keep their current values.
                if (s_channelData.TryGetValue(channelName, out myChannelSettings))
                {
                    settings.CopyValuesFrom(myChannelSettings);
                }
            }
        }

        /// <summary>
        /// Updates accumulated render settings with ones from given list of collections of settings.
        /// </summary>
        /// <param name="channelSettings">Render settings for each channel to be accumulated.</param>
        public static void WriteValuesToSharedStorage(IEnumerable<ChannelRenderSettings> channelSettings)
        {
            if (channelSettings == null)
            {
                return;
            }
            foreach (var settings in channelSettings)
            {
                var channelName = settings.ChannelName.GetValue();
                ChannelRenderSettings myChannelSettings;
                // Values are copied into an entry this class owns, so later changes by the caller
                // do not reach storage.
                if (!s_channelData.TryGetValue(channelName, out myChannelSettings))
                {
                    myChannelSettings = new ChannelRenderSettings();
                    s_channelData[channelName] = myChannelSettings;
                }
                myChannelSettings.CopyValuesFrom(settings);
            }
        }

        /// <summary>
        /// Updates given list of zoom+pan+scroll data for each channel with values from accumulated storage, if such exist.
        /// </summary>
        /// <param name="zoomPanScrollData">Zoom+pan+scroll data to be updated.</param>
        public static void ReadValuesFromSharedStorage(IList<ZoomPanScrollData> zoomPanScrollData)
        {
            if (zoomPanScrollData == null)
            {
                return;
            }
            var serviceData = s_data.ZoomPanScrollSettings;
            // Zoom data is matched by position, not by channel name; extra items on either side
            // are left untouched.
            var count = Math.Min(serviceData.Count, zoomPanScrollData.Count);
            for (int i = 0; i < count; i++)
            {
                zoomPanScrollData[i].CopyValuesFrom(serviceData[i]);
            }
        }

        /// <summary>
        /// Updates accumulated zoom+pan+scroll data with given list of collections of zoom+pan+scroll data.
        /// </summary>
        /// <param name="zoomPanScrollData">Zoom+pan+scroll data for each channel to be accumulated.</param>
        public static void WriteValuesToSharedStorage(IList<ZoomPanScrollData> zoomPanScrollData)
        {
            if (zoomPanScrollData == null)
            {
                return;
            }
            var serviceData = s_data.ZoomPanScrollSettings;
            // The store only grows and never shrinks, so a shorter list keeps the older entries
            // after its last item.
            if (zoomPanScrollData.Count > serviceData.Count)
            {
                serviceData.Resize(zoomPanScrollData.Count);
            }
            for (int i = 0; i < zoomPanScrollData.Count; i++)
            {
                serviceData[i].CopyValuesFrom(zoomPanScrollData[i]);
            }
        }

        /// <summary>
        /// Serializes accumulated data.
        /// </summary>
        /// <returns><see cref="System.String"/> containing serialized data.</returns>
        public static string Serialize()
        {
            var channelRenderSettings = s_data.ChannelRenderSettings;
            // The collection is rebuilt from the dictionary each time, so every channel appears
            // once.
            channelRenderSettings.Clear();
            foreach (var settings in s_channelData.Values)
            {
                channelRenderSettings.Add(settings);
            }

            var xmlParameters = ParameterSerialization.ExportParameterToStream(s_data);
            return xmlParameters.ToString();
        }

        /// <summary>
        /// Deserializes serialized data thus restoring the rest of previously accumulated data.
        /// </summary>
        /// <param name="serializedData">Serialized data.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification="Failure can happen for many reasons and is not final.")]
        public static void Deserialize(string serializedData)
        {
            if (string.IsNullOrWhiteSpace(serializedData))
            {
                return;
            }

            XElement xmlElement;
            try
            {
                // A parse or import failure is reported and the storage is otherwise left as it
                // is. An import that fails partway can still leave partly changed zoom data.
                xmlElement = XElement.Parse(serializedData);
                ParameterSerialization.ImportParameterFromStream(s_data, xmlElement);
            }
            catch (Exception exc)
            {
                ExceptionReporter.Reporter.HandleException(exc, ExceptionStatus.Failure);
                return;
            }

            foreach (var newSettings in s_data.ChannelRenderSettings)
            {
                var channelName = newSettings.ChannelName.GetValue();
                // Loaded channels replace entries of the same name and keep those that are not in
                // the data; a repeated name keeps the last one.
                s_channelData[channelName] = newSettings;
            }
            // don't leave objects in the service structure (to discourage direct use)
            s_data.ChannelRenderSettings.Clear();
        }
    }
}
