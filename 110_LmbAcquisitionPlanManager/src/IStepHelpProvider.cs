/*
 * Supplies a step's help text, reports whether external help can be opened, and opens it.
 */
namespace LmbAcquisitionPlanManager
{
    internal interface IStepHelpProvider
    {
        string GetStepHelp();

        void OpenExternalHelp();

        bool CanOpenExternalHelp();
    }
}
