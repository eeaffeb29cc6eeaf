/*
 * Declares storage for a workflow definition string and for instance data, which is set together
 * with its instance Guid.
 */
using System;

namespace GALRARIX.Workflow
{
  public interface IWorkflowPersistence
  {
    Guid InstanceId { get; }

    void SetInstanceData(string instanceData, Guid instanceId);

    void SetWorkflowDefinition(string definition);

    string GetWorkflowDefinition();

    string GetInstanceData();

    bool HasInstance { get; }

    bool HasPersistedWorkflow { get; }
  }
}
