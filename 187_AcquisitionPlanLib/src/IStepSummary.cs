namespace AcquisitionPlanLib
{
    public interface IStepSummary
    {
        string Header { get; }

        /// <summary>
        /// One-line text shown in place of the full settings view.
        /// </summary>
        string ShortSummary();

        /// <summary>
        /// Opens a native plateLayout Help
        /// </summary>
        string GetStepHelp();

        /// <summary>
        /// Opens a extern (CHM) Help file
        /// </summary>
        void OpenExternalHelp();

        /// <summary>
        /// Call before OpenExternalHelp to know whether an external help file exists.
        /// </summary>
        bool CanOpenExternalHelp();
    }
}
