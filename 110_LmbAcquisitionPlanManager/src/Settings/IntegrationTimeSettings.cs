/*
 * Exposes a fluidic setting's integration time as a displayable setting. The value lives only in
 * the wrapped fluidic settings. Each summary request builds a new one-row suite whose name carries
 * the injector number, like "IntegrationTimeSettings1".
 */
using System.Globalization;
using LmbAcquisitionPlanManager.Properties;
using GALRARIX.Utilities;
using SoftMaxPro.ParadigmPlugIn.Fluidics;
using SoftMaxPro.Readers.SettingsModel;

namespace LmbAcquisitionPlanManager.Settings
{
    public class IntegrationTimeSettings : IDisplayableSetting
    {
        private readonly IFluidicSettings mSetting;

        public IntegrationTimeSettings(IFluidicSettings setting)
        {
            mSetting = setting;
        }

        public double IntegrationTime
        {
            get { return mSetting.IntegrationTime; }
            set { mSetting.IntegrationTime = value; }
        }

        public string GetShortSummary()
        {
            // The "0" format rounds away any fraction, so 12.6 is summarised as "13" while the
            // stored value stays 12.6.
            return IntegrationTime.ToString("0", CultureInfo.InvariantCulture);
        }

        public string Name
        {
            get { return Resources.IntegrationTime; }
        }
        
        public override string DisplayName
        {
            get { return Resources.Header_IntegrationTime; }
        }
        
        public override IParameterBase ParameterSummary
        {
            get 
            {
                var parameterSuite = new ParameterSuite("IntegrationTimeSettings" + mSetting.InjectorNumber.ToString("0", CultureInfo.InvariantCulture)) { DisplayName = DisplayName };
                // The row's help text comes from the integration time tooltip resource rather than
                // a step help resource.
                parameterSuite.AddFirstParameter(new ValueParameter(null, Resources.IntegrationTime, Resources.IntegrationTime, GetShortSummary(), Resources.ToolTipIntegrationTime));
                return parameterSuite;
            }
        }
    }
}
