namespace BelleRo.Acquisition
{
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// Display parameter suite for the AE setting of a channel
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public class ChannelAutoExposeSettingDisplaySuite : ParameterSuite
    {
        // Parameters in the suite
        #region ChannelAutoExposeSettingDisplaySuite Interface

        /// <summary>
        /// Constuctor for ChannelAutoExposeSettingDisplaySuite that only takes in a Channel Setting to create the suite.
        /// </summary>
        /// <param name="channelSetting">Channel Setting to create the ParameterSuite.</param>
        internal ChannelAutoExposeSettingDisplaySuite(ChannelSettings channelSetting)
            : base("ChannelAutoExposeSetting")
        {
            // A null channel setting gives an empty suite rather than an error, so callers get a
            // suite they can show either way.
            if (channelSetting != null)
            {
                // Parameters are added in this order, frequency and rate first and then the three
                // values of the channel's auto-expose setting, and the display follows that order.
                AddParameter(channelSetting.AutoExposeFrequency);
                AddParameter(channelSetting.AutoExposeRate);
                AddParameter(channelSetting.AutoExposeSetting.TargetIntensity);
                AddParameter(channelSetting.AutoExposeSetting.InitialExposure);
                AddParameter(channelSetting.AutoExposeSetting.MaximumExposure);
            }
        }

        /// <summary>
        /// This method is called to remove all parameter from the suite so that the 
        /// parameter do not need to be disposed in PML any more.
        /// </summary>
        internal void Close()
        {
            // Only removes the parameters from the suite; the parameter objects themselves still
            // belong to the channel setting.
            Clear();
        }

        #endregion ChannelAutoExposeSettingDisplaySuite Interface
    }
}
