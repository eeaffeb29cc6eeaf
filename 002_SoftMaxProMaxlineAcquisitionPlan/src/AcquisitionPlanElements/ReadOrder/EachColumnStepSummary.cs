/*
 * Summary whose header is "For Each Column" and whose short text is always empty; UpdateSummary
 * here is the base no-op.
 */
namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadOrder
{
    internal class EachColumnStepSummary : BaseMaxlineStepSummary
    {
        private readonly string _shortSummary = string.Empty;

        public override string ShortSummary()
        {
            UpdateSummary();
            return _shortSummary;
        }

        public override string Header => "For Each Column";
    }
}
