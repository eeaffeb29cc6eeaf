/*
 * Exposes the channel list built from MiniMax settings by SettingsHelper for analysis. With the
 * parameterless constructor or null settings, Channels stays null.
 */
using System.Collections.Generic;
using Pellalin.Analysis.Logic;
using GALRARIX.ImagingDeviceInterface;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
	class AnalysisInputParameters : IAnalysisInputParameters
	{
		internal AnalysisInputParameters ()
		{
		}

		internal AnalysisInputParameters (IMiniMaxSettings settings)
		{
			_settings = settings;
			if (_settings != null)
				Channels = SettingsHelper.GetChannels(_settings);
		}

		public IList<ChannelInfo> Channels { get; private set; }

		private readonly IMiniMaxSettings _settings;
	}
}
