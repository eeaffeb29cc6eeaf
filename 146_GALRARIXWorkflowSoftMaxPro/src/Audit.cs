using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using SoftMaxPro;
using SoftMaxPro.AuditTrail;
using SoftMaxPro.Services;
using SoftMaxPro.Services.WorkflowAudit;
using System.Xml;
using System.Xml.Linq;

namespace GALRARIX.Workflow.SoftMaxPro
{
    // This service is used by SoftMax Pro to write out events such as MenuCommand clicks and Plate Close to the audit trail.
    // It will call the static GxPLogAllWorkflowActivities function to write out the workflow activity list to the audit trail as well.

    // It implements the SoftMaxPro.Services.WorkflowAudit.IWorkflowAudit interface
    internal class WorkflowAudit : IWorkflowAudit
    {
        /// <summary>
        /// Created once per service; the class keeps the last logged summary, so repeated calls are
        /// only audited when the summary text changes.
        /// </summary>
        private readonly WorkflowGxPAudit _workflowGxPAudit;
        public WorkflowAudit(IApplicationServiceProvider applicationServiceProvider)
        {
            _workflowGxPAudit = new WorkflowGxPAudit(applicationServiceProvider);
        }

        // write out the workflow activities of the current document to the audit trail
        void IWorkflowAudit.LogAllWorkflowActivities()
        {
            _workflowGxPAudit?.GxPLogAllWorkflowActivities();
        }

        // This function will stop workflow execution of the current document
        void IWorkflowAudit.StopWorkflow()
        {
            _workflowGxPAudit?.StopWorkflow();
        }

        // Indicates if the workflow of the current document is running
        bool IWorkflowAudit.WorkflowIsRunning()
        {
            // Compared with true so that a null helper or null result reads as not running.
            return _workflowGxPAudit?.WorkflowIsRunning() == true;
        }
    }

    /// <summary>
    /// Each public call looks up the currently selected document again, so results follow whichever
    /// document is selected at call time, not the one this object was created for.
    /// </summary>
    internal class WorkflowGxPAudit
    {
        /// <summary>
        /// Holds the last summary written to the audit trail, starting null so the first call
        /// always writes an entry.
        /// </summary>
        private string _lastActivitiesSummary;
        private IApplicationServiceProvider _applicationServiceProvider { get; }

        public WorkflowGxPAudit(IApplicationServiceProvider applicationServiceProvider)
        {
            _applicationServiceProvider = applicationServiceProvider;
        }

        // Returns the IDocumentServices for the currently selected document
        protected IDocumentServices GetCurrentDocumentServices()
        {
            // With no selected document the caller gets null and must treat that as nothing to act
            // on.
            var document = _applicationServiceProvider.Navigation.SelectedDocument;

            if (document == null)
            {
                return null;
            }

            return _applicationServiceProvider.GetDocumentServices(document);
        }

        // Changes the Workflow XML input to a user friendly summary of the workflow activities, one per line.
        // This summary format is then used by the GxP audit trail method to check for the stop workflow mechanism that this library supports
        public static string ConvertWorkflowActivitiesToString(string xmlWorkflow)
        {
            var result = "";

            try
            {
                // A null xmlWorkflow throws from the StringReader constructor, which is not an
                // XmlException and is not caught here.
                using (var reader = XmlReader.Create(new StringReader(xmlWorkflow)))
                {
                    reader.MoveToContent();

                    // Read to the root activity name (e.g. System.Activities.Statements.Sequence, ...Despite marketing, not actually a sequence
                    // Right now we are only dealing with workflows that are saved to soft max pro with a .wlp extension
                    // This means plain old sequence
                    if (reader.ReadToFollowing("RootActivity.Activities"))
                    {
                        // Only the first descendant of RootActivity.Activities is taken; its
                        // siblings are reached through ElementsAfterSelf inside the recursive
                        // conversion. An empty Activities element leaves the result empty.
                        var firstActivity = ((XElement)XNode.ReadFrom(reader)).Descendants().FirstOrDefault();
                        if (firstActivity != null)
                        {
                            result = ConvertXMLToAuditLogString(firstActivity, "-");
                        }
                    }
                }
            }
            catch (XmlException)
            {
                // Fail silently, return an empty result.    
                result = string.Empty;
            }

            // Empty when the XML has no RootActivity.Activities element or is malformed.
            return result;
        }

        // This function needs to be called within the document context of SoftMax Pro
        // E.g. finish choosing which menu item you clicked on before it is shown in the audit trail.   
        public void GxPLogAllWorkflowActivities()
        {
            var currentDocument = GetCurrentDocumentServices();

            if (currentDocument == null)
            {
                return;
            }

            // The extension is assumed present; only a host that is not a WorkflowHost yields null
            // XML.
            var rootActivity =
                currentDocument.GetExtension<IWorkflowDocumentExtension>().Host as WorkflowHost;

            string xmlWorkflow = rootActivity?.WorkflowXml;
            GxPLogAllWorkflowActivities(xmlWorkflow);
        }

        public void GxPLogAllWorkflowActivities(string xmlWorkflow)
        {
            var summaryText = ConvertWorkflowActivitiesToString(xmlWorkflow);

            // An empty summary is replaced by the resource text, so "no activities" is itself
            // audited once and then deduplicated like any other summary.
            if (summaryText.Length == 0)
            {
                summaryText = Properties.Resources.WorkflowGxPAudit_NoWorkflowActivities;
            }

            // Identical summaries are skipped, so re-opening a menu or closing a plate without
            // changing the workflow does not add duplicate audit entries.
            if (!summaryText.Equals(_lastActivitiesSummary))
            {
                var auditMessage = Properties.Resources.WorkflowGxPAudit_WorkflowSummary + Environment.NewLine + summaryText;
                // The document is looked up again here; with no selected document this
                // dereferences null.
                _applicationServiceProvider.Audit.Audit(new AuditMessage(GetCurrentDocumentServices().Document, "WorkflowActivity", auditMessage));
                _lastActivitiesSummary = summaryText;
            }
        }

        // Exit early with a flag so as to not include xml specific data into the user readable audit log messages
        private  static bool isAllowedForConversion(XElement element)
        {
            return !element.Name.LocalName.Contains("WorkflowViewState");
        }

        // Exit early with a flag so as to not include xml specific attributes into the user readable audit log messages
        private static bool isAllowedForConversion(XAttribute attribute)
        {
            // Matched on the full name string, so any attribute whose namespace or name contains
            // xmlns or WorkflowViewState is dropped.
            return !attribute.Name.ToString().Contains("WorkflowViewState") && !attribute.Name.ToString().Contains("xmlns");
        }

        // Utility function that takes a parent element, and converts it and all its sub elements to a string that the audit log will save
        //
        // Note: The Xaml code in the Workflow editor saves some not so useful and to be quite frank scary looking things.  :)
        // This function exports only the information that an end user would understand, left over from the Xaml build of the original elements
        private static string convertElementAttributesToString(XElement element, string prependLogString)
        {
            var result = "";

            if (isAllowedForConversion(element))
            {
                var name = element.Name.LocalName;
                var attributeString = "";
                foreach (var attribute in element.Attributes())
                {
                    // Exit early with a flag so as to not include xml specific attributes into the user readable log messages
                    if (!isAllowedForConversion(attribute))
                    {
                        continue;
                    }

                    if (attribute.Name.ToString().Equals("DisplayName"))
                    {
                        // DisplayName replaces the element name; for example an element Delay with
                        // DisplayName="Wait" and Duration="5" gives "-Wait: Duration="5" ".
                        name = attribute.Value.ToString(); // Found the DisplayName attribute, barf it out as the main name of this element.
                    }
                    else
                    {
                        // Each kept attribute ends with a space, so the line keeps a trailing
                        // space before the newline.
                        attributeString += attribute.Name.ToString() + "=\"" + attribute.Value.ToString() + "\" ";
                    }

                }
                result = result + prependLogString;
                result = result + name + ": ";
                result = result + attributeString;
                result = result + Environment.NewLine;
            }

            return result;
        }

        // Utility function that recursively converts an element and all its sub elements to a string
        private static string ConvertXMLToAuditLogString(XElement parentElement, string prependLogString)
        {          
            var result = "";

            if (parentElement.HasAttributes)
            {
                result += convertElementAttributesToString(parentElement, prependLogString);
            }

            // If there are sub elements, recurse into them first
            if (parentElement.HasElements)
            {
                // Children are indented one more dash only when this element printed a line;
                // attribute-less wrapper elements pass their depth through unchanged.
                var newPrependLogString = prependLogString + "-";
                if (!parentElement.HasAttributes)
                {
                    newPrependLogString = prependLogString;
                }

                // Recurses into the first descendant only; the remaining children are covered by
                // that call's ElementsAfterSelf loop.
                result += ConvertXMLToAuditLogString(parentElement.Descendants().First(), newPrependLogString);
            }

            // All the sub elements have been processed (or did not exist) move back out to the rest of he parent's sub elements
            foreach (var element in parentElement.ElementsAfterSelf())
            {
                result += convertElementAttributesToString(element, prependLogString);

                // If there are sub elements, recurse into the list of sub elements
                if (element.HasElements)
                {
                    // Siblings always indent their children by one dash, whether or not they
                    // printed a line.
                    result += ConvertXMLToAuditLogString(element.Descendants().First(), prependLogString + "-");
                }
            }
            return result;
        }

        // Utility function that takes a parent element
        // and converts all its attributes to specific formats that the audit log will save, as well as remove unimportant User Interface specific data
        //
        // Returns a converted shallow copy of the XElement that is passed in.  It does not contain any sub element data
        // 
        // Note: The Xaml code in the Workflow editor saves some not so useful and to be quite frank scary looking things.  :)
        // This function exports only the information that an end user would understand, left over from the Xaml build of the original elements
        private static XElement convertElementAttributesToXElement(XElement element)
        {
            XElement convertedElement = null;

            if (isAllowedForConversion(element))
            {
                // Only the local name is kept, so the namespace of the original element is
                // discarded.
                convertedElement = new XElement(element.Name.LocalName);
                foreach (var attribute in element.Attributes())
                {
                    // Exit early with a flag so as to not include xml specific attributes into the user readable log messages
                    if (!isAllowedForConversion(attribute))
                    {
                        continue;
                    }
                  
                    // Found the DisplayName attribute, barf it out as the main name of this element.
                    // Else copy the attribute over
                    if (attribute.Name.ToString().Equals("DisplayName"))
                    {
                        // The DisplayName value becomes an XML name, so characters invalid in names
                        // such as spaces are encoded first.
                        convertedElement.Name = XmlConvert.EncodeLocalName(attribute.Value.ToString()); 
                    }
                    else
                    {
                        // Adding an attribute that already has a parent copies it, leaving the
                        // source element unchanged.
                        convertedElement.Add(attribute);
                    }

                }
            }

            return convertedElement;
        }


        // Utility function that copies an XElement and adds it to a converted parent XElement
        private static void ConvertXElement(XElement thisElement, XElement convertedParentElement)
        {
            var convertedElement = convertElementAttributesToXElement(thisElement);

            if (convertedElement != null)
            {
                convertedParentElement.Add(convertedElement);
            }

            // Children of a filtered-out element are not visited, so an excluded WorkflowViewState
            // subtree is dropped whole.
            if (convertedElement != null && thisElement.HasElements)
            {
                ConvertXMLToAuditLogXElement(thisElement, convertedElement);
            }
        }

        // Utility function that takes an XElement and converts it (and all its sub elements to attributes specific to the audit log system, as well as removes the unimportant User Interface specific data
        //
        // Returns a converted shallow copy of the parent XElement that is passed in.  I.e. It does not contain any sub converted element data.
        //
        private static void ConvertXMLToAuditLogXElement(XElement thisParentElement, XElement convertedParentElement)
        {
            foreach (var element in thisParentElement.Elements())
            {
                ConvertXElement(element, convertedParentElement);
            }
        }

        // Changes the Workflow XML input to an audit log friendly summary of the workflow activities, one per line.
        // This summary format is then used by the GxP audit trail method to check for the stop workflow mechanism that this library supports
        public static XElement ConvertWorkflowActivitiesToXElement(string xmlWorkflow)
        {
            // Returns null when the XML is malformed or has no RootActivity.Activities element, so
            // callers must check for null.
            XElement auditLogElement = null;

            try
            {           
                using (var reader = XmlReader.Create(new StringReader(xmlWorkflow)))
                {
                    reader.MoveToContent();

                    // Read to the root activity name (e.g. System.Activities.Statements.Sequence, ...Despite marketing, not actually a sequence
                    // Right now we are only dealing with workflows that are saved to soft max pro with a .wlp extension
                    // This means plain old sequence
                    if (reader.ReadToFollowing("RootActivity.Activities"))
                    {
                        var workflowActivitiesElement = (XElement)XNode.ReadFrom(reader);
                        
                        // Header tag for the audit log stuff
                        auditLogElement = new XElement("Workflow.Activities");
                          
                        ConvertXMLToAuditLogXElement(workflowActivitiesElement, auditLogElement);
                    }
                }
            }
            catch (XmlException)
            {
                // Fail silently, return a null result.    
                auditLogElement = null;
            }

            return auditLogElement;
        }

        // This function stops the workflow from running by calling the workflow host stop function
        public void StopWorkflow()
        {
            var workflowExtension = GetCurrentDocumentServices()?.GetExtension<IWorkflowDocumentExtension>();
            if (workflowExtension == null)
            {
                return;
            }

            // Stop is only issued to a running host, so calling this when idle does nothing.
            if (workflowExtension.Host.IsRunning)
            {
                workflowExtension.Host.Stop();
            }
        }

        public bool WorkflowIsRunning()
        {
            var workflowExtension = GetCurrentDocumentServices()?.GetExtension<IWorkflowDocumentExtension>();

            return workflowExtension?.Host.IsRunning == true;
        }
    }
}
