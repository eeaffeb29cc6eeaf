using System;
using System.IO;
using SoftMaxPro.DocumentExtensions;
using GALRARIX.Workflow.Args;
using System.Xml;

namespace GALRARIX.Workflow.SoftMaxPro
{
    /// <summary>
    /// Saves the workflow design plus running instance state; registered after the design-only
    /// entry and always reports instance data.
    /// </summary>
    internal sealed class WorkflowDocumentPersistence : IPersistable
    {
        #region constructor, destructor, Private Members
        private readonly IWorkflowHost _workflowHost;
        private IWorkflowPersistence _workflowPersistence;

        public WorkflowDocumentPersistence(IWorkflowHost workflowHost, WorkflowPersistence workflowPersistence)
        {
            if (workflowHost == null)
            {
                throw new ArgumentNullException(nameof(workflowHost));
            }

            _workflowPersistence = workflowPersistence;
            _workflowHost = workflowHost;
            _workflowHost.Changed += WorkflowHostChanged;
            // Running state changes also mark the document dirty, so a started or stopped run is
            // saved with the instance.
            _workflowHost.RunningStateChanged += WorkflowHostChanged;
            HasInstanceData = true;  // this should be called only when actually running a plate!  Otherwise you create new empty instances when you click on a new plate but haven't run the workflow!
        }
        #endregion

        #region IPersistable Members
        public string Id => "DocumentWorkflow";

        // the Get Data Function is where the workflow has any chance of changing if it is currently running
        public string GetData()
        {
            var workflowXml = _workflowHost.WorkflowXml;

            var doc = new XmlDocument();
            doc.LoadXml("<Workflow/>");

            var structureElement = doc.CreateElement("Structure");
            structureElement.InnerText = workflowXml;

            // Unlike the design-only saver, the root element is not null-checked here.
            doc.DocumentElement.AppendChild(structureElement);

            HasInstanceData = true;  // this should be called only when actually running a plate!  Otherwise you create new empty instances when you click on a new plate but haven't run the workflow!

            // The Instance element is written only when a run has produced an instance, so a
            // design that never ran saves structure only.
            if (_workflowPersistence.HasInstance)
            {
                var instanceElement = doc.CreateElement("Instance");
                instanceElement.SetAttribute("Id", _workflowPersistence.InstanceId.ToString());
                // InnerXml must parse as an XML fragment or this assignment throws.
                instanceElement.InnerXml = _workflowPersistence.GetInstanceData();
                doc.DocumentElement.AppendChild(instanceElement);
            }

            IsDirty = false;
            HasInstanceData = true;  // this should be called only when actually running a plate!  Otherwise you create new empty instances when you click on a new plate but haven't run the workflow!
            return doc.InnerXml;
        }

        public void SetData(string data)
        {
            using (var textReader = new StringReader(data))
            {
                using (var xmlReader = XmlReader.Create(textReader))
                {
                    var doc = new XmlDocument();
                    doc.Load(xmlReader);

                    // Workflow Xaml
                    var structureNode = doc.SelectSingleNode("descendant::Structure");
                    if (structureNode != null)
                    {
                        _workflowPersistence.SetWorkflowDefinition(structureNode.InnerText);
                    }

                    // WorkflowInstance
                    var instanceElement = doc.SelectSingleNode("descendant::Instance") as XmlElement;
                    if (instanceElement != null)
                    {
                        HasInstanceData = true;              // this should be called only when actually running a plate!  Otherwise you create new empty instances when you click on a new plate but haven't run the workflow!
                        var idString = instanceElement.GetAttribute("Id");
                        // Guid.Parse throws when the Id attribute is missing or not a GUID,
                        // aborting the load before persistence is attached to the host.
                        _workflowPersistence.SetInstanceData(instanceElement.InnerXml, Guid.Parse(idString));
                    }
                }
            }

            HasInstanceData = true;  // this should be called only when actually running a plate!  Otherwise you create new empty instances when you click on a new plate but haven't run the workflow!
            // Attached after loading so the host picks up the restored definition and instance.
            _workflowHost.SetPersistence(_workflowPersistence);
            IsDirty = false;
            OnOnDataSet();
        }

        public bool IsDirty { get; set; }

        bool IPersistable.HasInstanceData()
        {
            return HasInstanceData;
        }

        // HasInstanceData is not really visible to the instantiator of the class, which happens in WorkflowExtension Register Function
        private bool HasInstanceData { get; set; }


        public event EventHandler OnDataSet;
        private void OnOnDataSet()
        {
            OnDataSet?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region private Members
        private void WorkflowHostChanged(object sender, EventArgs eventArgs)
        {
            IsDirty = true;
        }
        #endregion
    }
}
