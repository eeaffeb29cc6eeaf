/*
 * Builds an image display layer from one channel's render settings. The layer takes its name,
 * shown state and color function from those settings, and a fixed description from the user
 * strings.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.Core.DisplayOperations;

namespace Pellalin.NX.ViewModels
{
    [SuppressMessage("Microsoft.Design", "CA1052:StaticHolderTypesShouldBeSealed")]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ChannelDisplayLayer : DisplayLayerBase
    {
        /// <summary>
        /// This factory is the only way to build one, since the constructor is private. It rejects
        /// null settings before the constructor dereferences them.
        /// </summary>
        internal static ChannelDisplayLayer Create(IChannelRenderSettings channelRenderSettings)
        {
            if (channelRenderSettings == null)
            {
                throw new ArgumentNullException("channelRenderSettings");
            }
            return new ChannelDisplayLayer(channelRenderSettings);
        }

        private ChannelDisplayLayer(IChannelRenderSettings channelRenderSettings)
            : base(channelRenderSettings.ChannelName.GetValue(), UserStrings.ChannelRenderSettingsDescription,
                channelRenderSettings.IsDisplayed.GetValue(), channelRenderSettings.ColorFunction)
        { }
    }
}
