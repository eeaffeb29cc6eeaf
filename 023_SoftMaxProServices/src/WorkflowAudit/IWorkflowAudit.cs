/*
 * Control over a workflow: log its activities, stop it, or ask whether it is running.
 */
namespace SoftMaxPro.Services.WorkflowAudit
{
    public interface IWorkflowAudit
    {
        void LogAllWorkflowActivities();
        void StopWorkflow();
        bool WorkflowIsRunning();
    }
}
