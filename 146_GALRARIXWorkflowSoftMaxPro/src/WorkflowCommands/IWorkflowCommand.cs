/*
 * Command contract: CanExecute returns an ICommandResult, and Execute receives the sender.
 */
namespace GALRARIX.Workflow.SoftMaxPro.WorkflowCommands
{
    using global::SoftMaxPro.Services;

    internal interface IWorkflowCommand
    {
        void Execute(object sender);

        ICommandResult CanExecute();
    }
}
