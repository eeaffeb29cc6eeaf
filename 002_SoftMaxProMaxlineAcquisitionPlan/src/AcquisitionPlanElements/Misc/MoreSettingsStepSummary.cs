using System.Linq;
using GALRARIX.Utilities;
using SoftMaxPro.ReadersCommon.Properties;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc
{
    /// <summary>
    /// Represents the header summary of the <see cref="MoreSettingsStep"/>. And
    /// Implements <see cref="BaseMaxlineStepSummary"/>
    /// </summary>
    internal class MoreSettingsStepSummary : BaseMaxlineStepSummary
    {
        private string _shortSummary;
        private readonly IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;

        /// <summary>
        /// Initializes an instance of SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc.MoreSettingsStepSummary
        /// </summary>
        /// <param name="maxlineSettingsPaneViewModel"></param>
        public MoreSettingsStepSummary(IMaxlineSettingsEditorViewModel maxlineSettingsPaneViewModel)
        {
            _maxlineSettingsPaneViewModel = maxlineSettingsPaneViewModel;
            UpdateSummary();
        }

        /// <summary>
        /// Get the dynamic more settings string
        /// </summary>
        public sealed override void UpdateSummary()
        {
            _shortSummary = GetMoreSettingsSummaryString();
        }

        /// <summary>
        /// Gets the Short Summary
        /// </summary>
        /// <returns></returns>
        public override string ShortSummary()
        {
            UpdateSummary();
            return _shortSummary;
        }

        /// <summary>
        /// Gets the More Settings string.
        /// </summary>
        /// <returns></returns>
        private string GetMoreSettingsSummaryString()
        {
            var parameterBase = _maxlineSettingsPaneViewModel.Settings.MoreSettings.ParameterSummary;
            // Calibrate and read order are dropped from the summary, since calibration has its own
            // step.
            if (parameterBase is ParameterSuite parameterSuite)
            {
                // The filtering goes into a copy so the shared summary object is not changed.
                var parameterSuiteCopy = new ParameterSuite(Resources.MoreSettingsParameterID);

                var parameters = parameterSuite.Parameters
                    .Where(parameter =>
                        !parameter.ID.Equals(Resources.CalibrateID) &&
                        !parameter.ID.Equals(Resources.ReadOrderID));

                foreach (var parameter in parameters)
                {
                    parameterSuiteCopy.AddParameter(parameter);
                }

                return Utilities.AppendParameters(parameterSuiteCopy);
            }

            // Any summary that is not a suite is shown as it is, with nothing filtered out.
            return Utilities.AppendParameters(parameterBase);
        }

        /// <summary>
        /// Gets the More Settings
        /// </summary>
        /// <returns></returns>
        public override string Header => "More Settings";
    }
}
