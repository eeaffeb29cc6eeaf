/*
 * Summary with header "Endpoint" and short text that is always empty.
 */
namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadType
{
    internal class EndpointStepSummary : BaseMaxlineStepSummary
    {
        public override string ShortSummary()
        {
            UpdateSummary();
            return string.Empty;
        }

        public override string Header => "Endpoint";
    }
}
