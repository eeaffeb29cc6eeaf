/*
 * Adapts the settings pane view model for this reader on top of the shared wrapper. It allows top
 * reads for every measurement technique and names the injector "MONO". It also looks up resource
 * properties by name in this assembly's resources.
 */
using System.Reflection;
using Apex.Extensibility.Interfaces;

using LmbAcquisitionPlanManager;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;

namespace GimliAcquisitionPlanManager
{
    class GimliSettingsPaneViewModelWrapper : LmbSettingsPaneViewModelWrapper
    {
        #region Conductors

        public static ISettingsPaneViewModelWrapper Generate(ParadigmSettingsPaneViewModel wrappedModel)
        {
            LmbSettingsPaneViewModelWrapper.Generate(wrappedModel);
            return new GimliSettingsPaneViewModelWrapper(wrappedModel);
        }

        private GimliSettingsPaneViewModelWrapper(ParadigmSettingsPaneViewModel targetPaneViewModel):base(targetPaneViewModel)
        {
        }
        #endregion

        #region Public Methods

        public override bool CanReadFromTop(MeasureTech readMode)
        {
            return true;
        }

        protected override string GetInjectorName()
        {
            return "MONO";
        }

        public override PropertyInfo GetPropertyInfo(string key, BindingFlags flags)
        {
            try
            {
                // GetProperty returns null when no property matches. Any exception from the
                // lookup, such as an ambiguous match, is also turned into null, so callers must
                // handle null.
                return typeof(global::GimliAcquisitionPlanManager.Properties.Resources).GetProperty(key, flags);
            }
            catch
            {
                return null;
            }
        }
        #endregion
    }
}
