/*
 * Keeps the workflow definition and one instance's serialized data and id in fields, so all of it
 * is lost with this object.
 */
using System;

namespace GALRARIX.Workflow
{
    internal class InMemoryPersistence : IWorkflowPersistence
    {
        /// <summary>
        /// Held apart from Data, so replacing instance data leaves the definition untouched.
        /// </summary>
        private string _workflowXml;

        public void SetInstanceData(string data, Guid id)
        {
            Data = data;
            InstanceId = id;
        }

        public void SetWorkflowDefinition(string definition)
        {
            _workflowXml = definition;
        }

        public string GetWorkflowDefinition()
        {
            return _workflowXml;
        }

        public string GetInstanceData()
        {
            return Data;
        }

        public string Data { get; private set; }
        public Guid InstanceId { get; private set; }

        public bool HasInstance
        {
            // Null or empty data counts as no saved instance, so SetInstanceData(null, Guid.Empty)
            // clears it.
            get { return !string.IsNullOrEmpty(Data); }
        }

        public bool HasPersistedWorkflow
        {
            get { return !string.IsNullOrEmpty(_workflowXml); }
        }
    }
}
