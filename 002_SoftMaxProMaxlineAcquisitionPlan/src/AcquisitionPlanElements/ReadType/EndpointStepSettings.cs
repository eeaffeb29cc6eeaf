/*
 * Settings for the Endpoint read type. Its summary is built once, and it offers no editor control.
 */
using System.Windows.Controls;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadType
{
    internal class EndpointStepSettings : BaseMaxlineStepSettings
    {
        private readonly EndpointStepSummary _endpointStepSummary;

        public EndpointStepSettings()
        {
            _endpointStepSummary = new EndpointStepSummary();
        }

        public override BaseMaxlineStepSummary MaxlineSummary => _endpointStepSummary;

        /// <summary>
        /// Null means the endpoint step has no editor of its own.
        /// </summary>
        public override Control GetSettingsControl()
        {
            return null;
        }
    }
}
