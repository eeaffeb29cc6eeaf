/*
 * Forwards workflow audit calls to whichever audit object was last assigned and tolerates none
 * being set.
 */
using SoftMaxPro.Services.WorkflowAudit;

namespace SoftMaxPro.ViewController.Services
{
    class WorkflowAuditService : IWorkflowAuditService
    {
        private IWorkflowAudit _workflowAudit;

        public void SetWorkflowAuditObject(IWorkflowAudit workflowAudit)
        {
            // Passing null detaches the audit object, so the calls below fall back to their no-op
            // or false behaviour.
            _workflowAudit = workflowAudit;
        }

        public void LogAllWorkflowActivities()
        {
            _workflowAudit?.LogAllWorkflowActivities();
        }

        /// <summary>
        /// Explicit implementation, so it is reachable only through an IWorkflowAuditService
        /// reference.
        /// </summary>
        void IWorkflowAuditService.StopWorkflow()
        {
            _workflowAudit?.StopWorkflow();
        }

        bool IWorkflowAuditService.WorkflowIsRunning()
        {
            return _workflowAudit != null ? _workflowAudit.WorkflowIsRunning() : false;
        }
    }
}
