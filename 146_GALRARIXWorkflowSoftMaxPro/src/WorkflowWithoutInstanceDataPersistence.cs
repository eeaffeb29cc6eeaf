/*
 * Saves and loads the workflow XAML of a document under the id "DocumentWorkflowWithoutInstance",
 * and reports HasInstanceData as false after construction, GetData and SetData. GetData stores the
 * host's current WorkflowXml as text in a Structure element under a Workflow root. SetData reads
 * that text back, plus any Instance element, into the shared IWorkflowPersistence. It then passes
 * the persistence to the host and raises OnDataSet. Host Changed events mark the object dirty, and
 * both GetData and SetData clear the flag.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using SoftMaxPro.DocumentExtensions;

namespace GALRARIX.Workflow.SoftMaxPro
{
    internal sealed class WorkflowWithoutInstanceDataPersistence : IPersistable
    {
        private readonly IWorkflowHost _workflowHost;
        private readonly IWorkflowPersistence _workflowPersistence;

        /// <summary>
        /// A null workflowHost throws at once; workflowPersistence is not checked, so a null value
        /// only fails later in SetData.
        /// </summary>
        public WorkflowWithoutInstanceDataPersistence(IWorkflowHost workflowHost, WorkflowPersistence workflowPersistence)
        {
            if (workflowHost == null)
            {
                throw new ArgumentNullException(nameof(workflowHost));
            }

            _workflowPersistence = workflowPersistence;
            _workflowHost = workflowHost;
            // Only definition changes mark this persistable dirty; running-state changes of the
            // host are not subscribed.
            _workflowHost.Changed += WorkflowHostChanged;
            HasInstanceData = false;  
        }

        public event EventHandler OnDataSet;

        public string Id => "DocumentWorkflowWithoutInstance";

        public string GetData()
        {
            var workflowXml = _workflowHost.WorkflowXml;

            var doc = new XmlDocument();
            doc.LoadXml("<Workflow/>");

            var structureElement = doc.CreateElement("Structure");
            // InnerText stores the XAML escaped as character data, not as nested elements, and
            // SetData reverses this by reading InnerText.
            structureElement.InnerText = workflowXml;

            if (doc.DocumentElement != null)
            {
                doc.DocumentElement.AppendChild(structureElement);
            }

            IsDirty = false;
            HasInstanceData = false; 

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
                        // The descendant axis takes the first Structure element anywhere in the
                        // data; if none exists, the stored definition is left as it was.
                        _workflowPersistence.SetWorkflowDefinition(structureNode.InnerText);
                    }

                    // WorkflowInstance (not used in a plate background design, just the design)
                    var instanceElement = doc.SelectSingleNode("descendant::Instance") as XmlElement;
                    if (instanceElement != null)
                    {
                        var idString = instanceElement.GetAttribute("Id");
                        // An Id that is not a valid GUID makes Guid.Parse throw, so the host never
                        // receives the persistence and OnDataSet is not raised.
                        _workflowPersistence.SetInstanceData(instanceElement.InnerXml, Guid.Parse(idString));
                    }
                }
            }

            // This runs even when neither Structure nor Instance was found, so the host is always
            // re-given the shared persistence after a load.
            _workflowHost.SetPersistence(_workflowPersistence);
            IsDirty = false;
            HasInstanceData = false; 
            OnOnDataSet();
        }

        public bool IsDirty { get; set; }

        // Part of the IPersistable interface
        bool IPersistable.HasInstanceData()
        {
            return HasInstanceData;
        }

        // Has the Workflow Loaded from the .wlp plate acquisition file an instance of a running workflow.  
        // This will almost always be false for saved background designs loaded with a new .wlp file
        public bool HasInstanceData { get; set; }

        private void OnOnDataSet()
        {
            OnDataSet?.Invoke(this, EventArgs.Empty);
        }

        private void WorkflowHostChanged(object sender, EventArgs eventArgs)
        {
            // Any definition change marks unsaved data until the next GetData or SetData call.
            IsDirty = true;
        }
    }
}
