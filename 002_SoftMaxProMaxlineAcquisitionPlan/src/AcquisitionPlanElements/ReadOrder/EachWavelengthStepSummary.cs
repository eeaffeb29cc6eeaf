/*
 * Builds the "For Each Wavelength" summary. It consists of the wavelength parameters without the
 * integration and delay entries, followed on a new line by whether wavelength read order is on.
 * The text is rebuilt on construction and on every ShortSummary call.
 */
using System.Linq;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReadersCommon.Properties;
namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadOrder
{
    using ReadOrder = SoftMaxPro.Readers.SettingsModel.ReadOrder;

    internal class EachWavelengthStepSummary : BaseMaxlineStepSummary
    {
        private readonly IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;
        private string _shortSummary;

        public EachWavelengthStepSummary(IMaxlineSettingsEditorViewModel maxlineSettingsPaneViewModel)
        {
            _maxlineSettingsPaneViewModel = maxlineSettingsPaneViewModel;
            UpdateSummary();
        }

        public sealed override void UpdateSummary()
        {
            _shortSummary = GetWavelengthLoopStepString();
        }

        private string GetWavelengthLoopStepString()
        {
            // If ParameterSummary is not a ParameterSuite, the parameter part stays empty and the
            // result starts with a newline before the priority line.
            var wavelengthSettings = _maxlineSettingsPaneViewModel.Settings.WavelengthSettings.ParameterSummary as ParameterSuite;
            var strParameters = string.Empty;
            if (wavelengthSettings != null)
            {
                // A new suite is filled so the editor's own parameter list is left unchanged.
                var parameterSuite = new ParameterSuite(Resources.MoreSettingsParameterID);
                // IDs are matched exactly, trailing colon included; an ID that differs in case or
                // spacing is kept.
                foreach (var parameter in wavelengthSettings.Parameters.Where(parameter => !parameter.ID.Equals("Integration:") && !parameter.ID.Equals("Delay:")))
                {
                    parameterSuite.AddParameter(parameter);
                }
                strParameters = Utilities.AppendParameters(parameterSuite);
            }
            // For example, with ReadOrder set to Wavelength the line reads "Wavelength Priority:
            // On"; any other order, Column included, gives "Off".
            var strReadOrderPreference = string.Format("Wavelength Priority: {0}", _maxlineSettingsPaneViewModel.Settings.MoreSettings.ReadOrder == ReadOrder.Wavelength ? "On" : "Off");
            return strParameters + "\n" + strReadOrderPreference;
        }
        public override string ShortSummary()
        {
            UpdateSummary();
            return _shortSummary;
        }

        public override string Header
        {
            get { return "For Each Wavelength"; }
        }
    }
}
