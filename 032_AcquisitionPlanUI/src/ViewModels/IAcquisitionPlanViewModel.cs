namespace AcquisitionPlanUI.ViewModels
{
    /// <summary>
    /// The plan editor's view model as hosts of the editor control see it.
    /// </summary>
    public interface IAcquisitionPlanViewModel
    {
        /// <summary>
        /// True when the edited plan is complete, its settings are valid and its plate type can
        /// be used.
        /// </summary>
        bool CanAcceptPlan { get; }
    }
}
