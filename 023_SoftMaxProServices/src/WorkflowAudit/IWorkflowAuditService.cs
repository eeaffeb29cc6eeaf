/*
 * Holds one workflow audit object and exposes the same log, stop and running operations.
 */
namespace SoftMaxPro.Services.WorkflowAudit
{
    public interface IWorkflowAuditService
    {
        void SetWorkflowAuditObject(IWorkflowAudit workflowAudit);
        void LogAllWorkflowActivities();
        void StopWorkflow();
        bool WorkflowIsRunning();
    }
}
