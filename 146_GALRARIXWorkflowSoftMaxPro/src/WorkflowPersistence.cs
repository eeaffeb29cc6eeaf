/*
 * Holds a workflow definition and its running-instance data in memory as plain strings, with the
 * instance id set together with the data. The two checks differ. HasInstance is true for any
 * non-null data, even empty text. HasPersistedWorkflow needs a non-empty definition, so storing
 * empty definition text leaves it false.
 */
using System;
using SoftMaxPro.DocumentExtensions;

namespace GALRARIX.Workflow.SoftMaxPro
{
	/// <inheritdoc cref="IWorkflowPersistence"/>
	internal class WorkflowPersistence : IWorkflowPersistence
	{
		private string _instanceData;
		private string _workflowXml;

		#region IWorkflowPersistence

		/// <inheritdoc cref="IWorkflowPersistence.SetInstanceData"/>
		public void SetInstanceData(string data, Guid instanceId)
		{
			_instanceData = data;
			InstanceId = instanceId;
		}

		/// <inheritdoc cref="IWorkflowPersistence.SetWorkflowDefinition"/>
		public void SetWorkflowDefinition(string definition)
		{
			_workflowXml = definition;
		}

		/// <inheritdoc cref="IWorkflowPersistence.GetWorkflowDefinition"/>
		public string GetWorkflowDefinition()
		{
			return _workflowXml;
		}

		/// <inheritdoc cref="IWorkflowPersistence.GetInstanceData"/>
		public string GetInstanceData()
		{
			return _instanceData;
		}

		/// <inheritdoc cref="IWorkflowPersistence.InstanceId"/>
		public Guid InstanceId { get; private set; }

		/// <inheritdoc cref="IWorkflowPersistence.HasInstance"/>
		public bool HasInstance => _instanceData != null;

		/// <inheritdoc cref="IWorkflowPersistence.HasPersistedWorkflow"/>
		public bool HasPersistedWorkflow => !string.IsNullOrEmpty(_workflowXml);

		#endregion
	}
}
