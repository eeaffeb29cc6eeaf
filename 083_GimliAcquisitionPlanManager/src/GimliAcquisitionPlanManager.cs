/*
 * Specializes the shared acquisition plan manager for this reader. Generate takes the settings
 * pane view model from the settings and wraps it. It then hands the view model, the wrapper and
 * the XML data set name to the base constructor. The overrides report an injector only when
 * fluidics is supported, accept any hardware for a step, and name the injector "MONO".
 */
using AcquisitionPlanLib;

using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.Readers.SettingsModel;
using LmbAcquisitionPlanManager;

namespace GimliAcquisitionPlanManager
{
    class GimliAcquisitionPlanManager : LmbAcquisitionPlanManager.LmbAcquisitionPlanManager
    {
        #region Public Static Methods

        public static IAcquisitionPlanManager Generate(IParadigmSettings settings)
        {
            // The "as" cast gives null if the view model is another type, and that null goes on to
            // the wrapper and the base constructor without a check.
            ParadigmSettingsPaneViewModel paneViewModel = settings.GetSettingsViewModel() as ParadigmSettingsPaneViewModel;
            ISettingsPaneViewModelWrapper wrapper = GimliSettingsPaneViewModelWrapper.Generate(paneViewModel);
            return new GimliAcquisitionPlanManager(paneViewModel, "GimliAcquisitionPlanDataSet.xml", wrapper);
        }
        #endregion

        #region Constructors

        private GimliAcquisitionPlanManager(ParadigmSettingsPaneViewModel paneViewModel, string xmlName, ISettingsPaneViewModelWrapper wrapper)
            : base(paneViewModel, xmlName, wrapper)
        {

        }
        #endregion

        #region Protected

        protected override bool IsInjectorInstalled()
        {
            return PaneViewModelWrapper.Settings.Fluidics.IsSupported;
        }

        #endregion

        /// <summary>
        /// Returns true for every step and mode, so this check never rejects a step.
        /// </summary>
        protected override bool IsCorrectHardwareUsed(IAcquisitionPlanStep childStep, string mode)
        {
            return true;
        }

        protected override string GetInjectorHardwareName()
        {
            // We need 'MONO' in this string to distinguish from the dual injector
            return "MONO";
        }
    }
}
