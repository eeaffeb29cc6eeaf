/*
 * Exposes a fluidic setting's delay time as a displayable setting. The value is read and written
 * directly on the wrapped fluidic settings. Each summary request builds a fresh one-row suite
 * whose name carries the injector number.
 */
using System.Globalization;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ParadigmPlugIn.Fluidics;
using LmbAcquisitionPlanManager.Properties;

namespace LmbAcquisitionPlanManager.Settings
{
    public class DelaySettings : IDisplayableSetting
    {
        private readonly IFluidicSettings mSetting;

        public DelaySettings(IFluidicSettings setting)
        {
            mSetting = setting;
        }

        public double Duration
        {
            get { return mSetting.DelayTime; }
            set { mSetting.DelayTime = value; }
        }

        public string GetShortSummary()
        {
            // "0.0##" keeps one to three decimals: 2.5 gives "2.5", 3 gives "3.0" and 1.23456
            // gives "1.235". Each is followed by a space and the seconds resource text.
            return string.Format(CultureInfo.InvariantCulture, "{0} {1}", Duration.ToString("0.0##", CultureInfo.InvariantCulture), Resources.secs); //needs to be 'real' string for COM api reasons
        }

        public string Name
        {
            get { return Resources.DelayTime; }
        }

        public override string DisplayName
        {
            get { return Resources.Header_Delay; }
        }

        public override IParameterBase ParameterSummary
        {
            get 
            {
                var parameterSuite = new ParameterSuite("DelaySettings" + mSetting.InjectorNumber.ToString("0", CultureInfo.InvariantCulture)) { DisplayName = DisplayName };
                parameterSuite.AddFirstParameter(new ValueParameter(null, Resources.DelayTime, Resources.DelayTime, GetShortSummary(), Resources.StepHelp_Delay));
                return parameterSuite;
            }
        }
    }
}
