/*
 * Base summary for steps that offer no help content. Subclasses supply the header and the short
 * text. UpdateSummary is an empty hook that summaries caching their text override.
 */
using AcquisitionPlanLib;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements
{
    public abstract class BaseMaxlineStepSummary : IStepSummary
    {
        public abstract string ShortSummary();
        public abstract string Header { get; }

        public string GetStepHelp()
        {
            return string.Empty;
        }

        public void OpenExternalHelp()
        {
        }

        public bool CanOpenExternalHelp()
        {
            return false;
        }

        public virtual void UpdateSummary()
        {
        }
    }
}
