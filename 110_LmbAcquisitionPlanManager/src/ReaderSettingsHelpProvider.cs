/*
 * Supplies help text and an external help topic for one reader settings tab. Both come from the
 * help parameter suite found through the tab's resource key and the given settings. Each is
 * computed on its first request and cached, so later changes to the settings are not reflected.
 */
using System.Linq;
using System.Text;
using GALRARIX.Utilities;
using SoftMaxPro.LMBPlugIn;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;

namespace LmbAcquisitionPlanManager
{
    internal class ReaderSettingsHelpProvider : IStepHelpProvider
    {
        private readonly ReaderSettingsTabType _settingsTabType;
        private readonly ISMPReaderSettings _settings;

        private string _stepHelp;
        private string _helpId;
        private readonly SoftMaxPro.LMBPlugIn.ResourceHelper _resourceHelper;
        private bool _helpIdInvestigated;


        /// <summary>
        /// A non-null stepHelpOverride is returned unchanged by GetStepHelp, and no lookup happens.
        /// </summary>
        public ReaderSettingsHelpProvider(ReaderSettingsTabType settingsTabType, ISMPReaderSettings settings, string stepHelpOverride = null)
        {
            _settingsTabType = settingsTabType;
            _settings = settings;
            _resourceHelper = new SoftMaxPro.LMBPlugIn.ResourceHelper();
            _stepHelp = stepHelpOverride;
        }

        public string GetStepHelp()
        {
            if (_stepHelp == null)
            {
                // Puts each value parameter's value on its own line. An empty suite gives "",
                // which is cached because the check is only for null.
                var parameterSuite = _resourceHelper.GetHelpParameterSuiteForSettingsTab(SoftMaxPro.Readers.ResourceHelper.SettingsTabTypeResourceKeyMap[_settingsTabType], _settings);
                var sb = new StringBuilder();
                foreach (var valueParam in parameterSuite.Parameters.OfType<ValueParameter>())
                {
                    sb.AppendLine(valueParam.Value.ToString());
                }

                _stepHelp = sb.ToString();
            }            

            return _stepHelp;
        }

        public void OpenExternalHelp()
        {
            if (CanOpenExternalHelp())
            {
                SoftMaxPro.DynamicHelp.DynamicHelp.ShowHelpTopic(null, _helpId);
            }
        }

        /// <summary>
        /// Keeps the help topic of the last value parameter in the suite, and returns true only if
        /// that topic is not blank. The flag ensures the lookup runs once, even when no id is
        /// found.
        /// </summary>
        public bool CanOpenExternalHelp()
        {
            if (!_helpIdInvestigated)
            {
                var parameterSuite = _resourceHelper.GetHelpParameterSuiteForSettingsTab(SoftMaxPro.Readers.ResourceHelper.SettingsTabTypeResourceKeyMap[_settingsTabType], _settings);
                foreach (var valueParam in parameterSuite.Parameters.OfType<ValueParameter>())
                {
                    _helpId = valueParam.HelpTopicId;
                }

                _helpIdInvestigated = true;
            }

            return !string.IsNullOrWhiteSpace(_helpId);
        }
    }
}
