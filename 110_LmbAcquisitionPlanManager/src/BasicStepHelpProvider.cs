/*
 * Holds a fixed step help text and an optional help topic id. External help can open only when an
 * id was given, and then DynamicHelp shows that topic with no owner window.
 */
using System.Windows.Forms;
using SoftMaxPro.DynamicHelp;

namespace LmbAcquisitionPlanManager
{
    internal class BasicStepHelpProvider : IStepHelpProvider
    {
        private readonly string _stepHelp;
        private readonly string _helpId;

        public BasicStepHelpProvider(string stepHelp, string helpId = null)
        {
            _stepHelp = stepHelp;
            _helpId = helpId;
        }

        public string GetStepHelp()
        {
            return _stepHelp;
        }

        public void OpenExternalHelp()
        {
            if (CanOpenExternalHelp())
            {
                DynamicHelp.ShowHelpTopic(null, _helpId);
            }
        }

        public bool CanOpenExternalHelp()
        {
            return _helpId != null;
        }
    }
}
