/*
 * Supplies the display name and the parameter summary for shake settings.
 */
using System.Globalization;
using GALRARIX.Utilities;
using SoftMaxPro.ParadigmPlugIn.Properties;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    public class DisplayableSettings : IDisplayableSetting
    {

        private IShakeSettings mSettings;
        internal void SetSettings(IShakeSettings settings)
        {
            mSettings = settings;
        }

        public override string DisplayName
        {
            get
            {
                return Resources.DisplayNameShake;
            }
        }

        /// <summary>
        /// Reads the settings given to SetSettings, so SetSettings must be called first. When
        /// shaking is selected, the summary has three parameters: duration (in invariant culture),
        /// intensity and mode. Otherwise it has a single "Shake" parameter reading "Off", which
        /// reuses the ShakeID1 identifier.
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                var output = new ParameterSuite("Shake") { DisplayName = "Shake" };
                if (mSettings.IsSelected)
                {
                    output.AddParameter(new ValueParameter(null, "ShakeID1", "Duration",mSettings.Duration.ToString(CultureInfo.InvariantCulture), ""));
                    output.AddParameter(new ValueParameter(null, "ShakeID2", "Intensity", mSettings.SelectedIntensity, ""));
                    output.AddParameter(new ValueParameter(null, "ShakeID3", "Mode", mSettings.SelectedMode, ""));
                }
                else
                    output.AddParameter(new ValueParameter(null, "ShakeID1", "Shake", "Off", ""));
                return output;
            }
        }
    }
}
