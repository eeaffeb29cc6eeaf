/*
 * Settings for the Spectrum read type. Its summary is built once, and it offers no editor control.
 */
using System.Windows.Controls;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadType
{
    internal class SpectrumStepSettings : BaseMaxlineStepSettings
    {
        private readonly SpectrumStepSummary _spectrumStepSummary;

        public SpectrumStepSettings()
        {
            _spectrumStepSummary = new SpectrumStepSummary();
        }

        public override BaseMaxlineStepSummary MaxlineSummary => _spectrumStepSummary;

        /// <summary>
        /// Null means the spectrum step has no editor of its own.
        /// </summary>
        public override Control GetSettingsControl()
        {
            return null;
        }
    }
}
