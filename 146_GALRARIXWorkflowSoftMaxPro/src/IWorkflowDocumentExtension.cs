/*
 * Document extension that exposes a workflow host, a designer validation service and a workflow
 * log service. It also offers a DocumentClosing event and a parameterless Reset.
 */
namespace GALRARIX.Workflow.SoftMaxPro
{
    using GALRARIX.Workflow.Presentation.Activities.RootActivity;
    using GALRARIX.Workflow.SoftMaxPro.RunningLog;
    using global::SoftMaxPro.DocumentExtensions;
    using System;

    internal interface IWorkflowDocumentExtension : IDocumentExtension
    {
        event EventHandler DocumentClosing;

        IWorkflowHost Host { get; }

        IWorkflowValidationService DesignerValidationService { get; }

        IWorkflowLogService WorkflowLogService { get; }

        void Reset();
    }
}
