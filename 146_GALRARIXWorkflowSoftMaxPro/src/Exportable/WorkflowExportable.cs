/*
 * Supplies the workflow of the currently selected document for export, either as readable text or
 * as an XML element. Each request walks the same chain: the selected document, then its document
 * services, then its workflow extension, and gives up as soon as a link is null. A workflow is
 * exportable only when designer validation reports it valid, the extension has a host, and the
 * host's workflow XML is non-empty. Nothing is cached, so every property read and export call
 * resolves the selected document again at that moment.
 */
using System.Xml.Linq;
using SoftMaxPro;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Services;

namespace GALRARIX.Workflow.SoftMaxPro.Exportable
{
	internal class WorkflowExportable : IExportable
	{
		public IApplicationServiceProvider ApplicationServiceProvider { get; private set; }

		public WorkflowExportable(IApplicationServiceProvider applicationServiceProvider)
		{
			Name = Properties.Resources.WorkflowName;
			ApplicationServiceProvider = applicationServiceProvider;
		}

		private IDocumentServices GetCurrentDocumentServices()
		{
			var currentDocument = ApplicationServiceProvider.Navigation.SelectedDocument;
			if (currentDocument is null)
				return null;
			return ApplicationServiceProvider.GetDocumentServices(currentDocument);
		}

		private IWorkflowDocumentExtension GetCurrentWorkflowExtension()
		{
			var documentService = GetCurrentDocumentServices();
			if (documentService is null)
				return null;
			return documentService.GetExtension<IWorkflowDocumentExtension>();
		}

		/// <summary>
		/// Returns false with a null result when there is no workflow extension, when the designer
		/// marks the workflow invalid, when there is no host, or when its XML is null or empty.
		/// </summary>
		private bool GetWorkflowXmlString(out string workflowAsXmlString)
		{
			workflowAsXmlString = null;

			var workflowExtension = GetCurrentWorkflowExtension();
			if (workflowExtension is null)
				return false;
			if (workflowExtension.DesignerValidationService.IsWorkFlowValid == false)
				return false;
			if (workflowExtension.Host is null)
				return false;
			if (string.IsNullOrEmpty(workflowExtension.Host.WorkflowXml))
				return false;

			workflowAsXmlString = workflowExtension.Host.WorkflowXml;
			return true;
		}

		/// <summary>
		/// Succeeds only when the XML check passes and the converted activity text is non-empty, so
		/// a valid workflow whose conversion yields empty text still reports false.
		/// </summary>
		private bool GetWorkflowAsString(out string workflowAsString)
		{
			var hasWorkflowXml = GetWorkflowXmlString(out var workflowAsXmlString);

			if (hasWorkflowXml)
			{
				workflowAsString = WorkflowGxPAudit.ConvertWorkflowActivitiesToString(GetCurrentWorkflowExtension().Host.WorkflowXml);
				return !string.IsNullOrEmpty(workflowAsString);
			}
			else
			{
				workflowAsString = null;
			}

			return false;
		}

		public string Name { get; }

		public bool CanExportAsString
		{
			get
			{
				return GetWorkflowAsString(out _);
			}
		}

		public bool CanExportAsXElement
		{
			get
			{
				return GetWorkflowAsString(out _);
			}
		}

		/// <summary>
		/// Returns null whenever the check in GetWorkflowAsString fails.
		/// </summary>
		public string ExportAsString()
		{
			GetWorkflowAsString(out var workflowAsString);
			return workflowAsString;
		}

		public XElement ExportAsXElement()
		{
			if (GetWorkflowXmlString(out var workflowXmlString))
				return WorkflowGxPAudit.ConvertWorkflowActivitiesToXElement(workflowXmlString);
			return null;
		}
	}
}
