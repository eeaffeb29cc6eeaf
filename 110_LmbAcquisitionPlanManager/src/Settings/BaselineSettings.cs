/*
 * Exposes a fluidic setting's baseline read count as a displayable setting. The count is read and
 * written straight through to the wrapped fluidic settings object. Each summary request builds a
 * new one-row parameter suite.
 */
using System.Globalization;
using LmbAcquisitionPlanManager.Properties;
using GALRARIX.Utilities;
using SoftMaxPro.ParadigmPlugIn.Fluidics;
using SoftMaxPro.Readers.SettingsModel;

namespace LmbAcquisitionPlanManager.Settings
{
    public class BaselineSettings : IDisplayableSetting
    {
        private readonly IFluidicSettings mSetting;

        public BaselineSettings(IFluidicSettings setting)
        {
            mSetting = setting;
        }
        
        public int NumberOfReads
        {
            get { return mSetting.NumberOfBaselineReads; }
            set { mSetting.NumberOfBaselineReads = value; }
        }

        public string GetShortSummary()
        {
            // Invariant culture with no decimals, so 5 reads gives "5".
            return NumberOfReads.ToString("0", CultureInfo.InvariantCulture);
        }

        public string Name
        {
            get { return Resources.ItemBaseline; }
        }
        
        public override string DisplayName
        {
            get { return Resources.Header_Baseline; }
        }
        
        public override IParameterBase ParameterSummary
        {
            get
            {
                // The suite name ends with the injector number, for example "BaselineSettings2"
                // for injector 2, which keeps suites for different injectors distinct.
                var parameterSuite = new ParameterSuite("BaselineSettings" + mSetting.InjectorNumber.ToString("0", CultureInfo.InvariantCulture)) { DisplayName = DisplayName };
                parameterSuite.AddFirstParameter(new ValueParameter(null, Resources.ItemBaseline, Resources.ItemBaseline, GetShortSummary(), Resources.StepHelp_Baseline));
                return parameterSuite;
            }
        }
    }
}
