namespace SoftMaxPro.AutomationClient
{
    /// <summary>
    /// Message texts of the client and of the worksheet workflow.
    /// </summary>
    internal static class Resources
    {
        internal static string CommandWhileDisposing
        {
            get { return "A command cannot be sent while the connection is being closed."; }
        }

        internal static string DisposeInProgress
        {
            get { return "The connection is already being closed."; }
        }

        /// <summary>
        /// {0} is the name of the statement whose arguments are wrong.
        /// </summary>
        internal static string ExcelWorkflowInvalidArguments
        {
            get { return "Invalid arguments for {0}."; }
        }

        internal static string ExcelWorkflowCompleted
        {
            get { return "Workflow completed."; }
        }

        internal static string SelectSectionNotSupported
        {
            get { return "SelectSection is not supported in a workflow; use SelectSectionByName or SelectSectionByNumber."; }
        }
    }
}
