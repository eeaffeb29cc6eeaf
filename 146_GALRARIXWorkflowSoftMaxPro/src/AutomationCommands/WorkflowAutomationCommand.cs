/*
 * Adapts a workflow command to the automation interface under a given name.
 */
using SoftMaxPro.Services.AutomationCommand;
using GALRARIX.Workflow.SoftMaxPro.WorkflowCommands;

namespace GALRARIX.Workflow.SoftMaxPro.AutomationCommands
{
    internal class WorkflowAutomationCommand : IAutomationCommand
    {
        private IWorkflowCommand mCommand;
        public WorkflowAutomationCommand(string name, IWorkflowCommand command)
        {
            Name = name;
            mCommand = command;
        }
        public string Name { get; private set; }

        /// <summary>
        /// Runs the command only when CanExecute succeeds, passing the adapter itself as sender,
        /// and returns that check's result, so callers learn whether the precondition held, not how
        /// execution went.
        /// </summary>
        public global::SoftMaxPro.Services.ICommandResult Execute()
        {
            var result = mCommand.CanExecute();
            if (result.IsSuccessful)
            {
                mCommand.Execute(this);
            }
            return result;
        }
    }
}
