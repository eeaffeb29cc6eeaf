/*
 * Produces the "Plate Type" summary by formatting the editor's plate parameter summary with
 * Utilities.AppendParameters. The text is computed in the constructor and again on each
 * ShortSummary call, so it follows later plate changes.
 */
using GALRARIX.Utilities;
using System.Windows;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadOrder
{
    internal class PlateTypeStepSummary : BaseMaxlineStepSummary
    {
        private string _shortSummary;
        private readonly IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;

        public PlateTypeStepSummary(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            _maxlineSettingsPaneViewModel = settingsPaneViewModel;
            UpdateSummary();
        }

        /// <summary>
        /// Sealed because the constructor calls it, keeping any subclass override from running
        /// before that subclass is set up.
        /// </summary>
        public sealed override void UpdateSummary()
        {
            _shortSummary = GetPlateSettingsString();

        }

        private string GetPlateSettingsString()
        {
          return  Utilities.AppendParameters(_maxlineSettingsPaneViewModel.Settings.Plate.ParameterSummary);
        }

        public override string ShortSummary()
        {
            UpdateSummary();
            return _shortSummary;
        }

        public override string Header
        {
            get { return "Plate Type"; }
        }
    }
}
