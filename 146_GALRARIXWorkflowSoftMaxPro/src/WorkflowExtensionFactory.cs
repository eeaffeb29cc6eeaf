/*
 * Registers the workflow feature with the host application and builds one workflow extension per
 * document. SetServices adds the workflow root menu, the automation commands, the print section
 * and the audit object. It then stores the service provider and builds the activity designer
 * metadata. Build throws until SetServices has stored the provider. Every extension it creates
 * shares the stored provider and metadata array but gets its own bookmark observers.
 * OnWorkflowBecameVisible is handed to each extension as a callback that switches the current
 * menu.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.Workflow.Annotations;
using GALRARIX.Workflow.Presentation;
using GALRARIX.Workflow.Presentation.Activities.RootActivity;
using GALRARIX.Workflow.SoftMaxPro.Activities.CycleLoop;
using GALRARIX.Workflow.SoftMaxPro.Activities.Delay;
using GALRARIX.Workflow.SoftMaxPro.Activities.OpenDrawer;
using GALRARIX.Workflow.SoftMaxPro.Activities.ReadPlate;
using GALRARIX.Workflow.SoftMaxPro.Activities.SetTemperature;
using GALRARIX.Workflow.SoftMaxPro.Activities.Shake;
using GALRARIX.Workflow.SoftMaxPro.AutomationCommands;
using GALRARIX.Workflow.SoftMaxPro.Menu;
using GALRARIX.Workflow.SoftMaxPro.PrintSection;
using GALRARIX.Workflow.SoftMaxPro.WorkflowCommands;
using SoftMaxPro;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Services;

namespace GALRARIX.Workflow.SoftMaxPro
{
	/// <summary>
	/// This factory is discovered by SoftMaxPro and builds the workflow extension for each document.
	/// </summary>
	[Plugin]
	public class WorkflowExtensionFactory : IDocumentExtensionFactory, IExtension
	{
		private const string WorkflowExtensionId = "DocWorkflow";
		private IApplicationServiceProvider _applicationServiceProvider;
		private IActivityDesignerMetadata[] _documentScopeDesignerMetadatas;
		private WorkflowRootMenu _workflowRootMenu;

		/// <summary>
		/// Runs once, before the type is first used, and loads Xceed.Wpf.Toolkit.dll from the
		/// folder that holds this assembly.
		/// </summary>
		static WorkflowExtensionFactory()
		{
			Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Xceed.Wpf.Toolkit.dll"));
		}	
		
		[PluginFactory(Metadata = "DocExtensions")]
		public WorkflowExtensionFactory()
		{
			ExtensionId = WorkflowExtensionId; // Needed this to be set for the proper GxP functionality
		}

		/// <summary>
		/// Set to the fixed id in the constructor and copied into the Id of every extension built.
		/// </summary>
		public string ExtensionId { get; private set; }

		/// <summary>
		/// Throws ArgumentNullException for null services, and InvalidOperationException while
		/// SetServices has not yet stored a provider.
		/// </summary>
		public IDocumentExtension Build([NotNull] IDocumentServices documentServices)
		{
			if (documentServices == null)
			{
				throw new ArgumentNullException("documentServices");
			}
			
			if (_applicationServiceProvider == null)
			{
				throw new InvalidOperationException("Can't build until Application services object is set.");
			}
			_applicationServiceProvider.Log?.Debug($"[{nameof(WorkflowExtensionFactory)}] building an extension for document.");
			// The bookmark observers are created anew for this extension, whereas
			// DesignerMetadatas is the same array instance for every extension.
			return new WorkflowExtension
			{
				Id = ExtensionId,
				DocumentServices = documentServices,
				DesignerMetadatas = _documentScopeDesignerMetadatas,
				ApplicationServiceProviderProvider = _applicationServiceProvider,
				BookmarkObservers = GenerateBookmarkObservers(_applicationServiceProvider.Instrument),
				OnWorkflowBecameVisible = OnWorkflowBecameVisible
			};
		}

		/// <summary>
		/// Note that his method will have SetServices called once per for each application process. Not once per extension that is built from this factory. 
		/// </summary>
		/// <param name="appServiceProvider"></param>
		public void SetServices([NotNull] IApplicationServiceProvider appServiceProvider)
		{
			if (appServiceProvider == null)
			{
				throw new ArgumentNullException("appServiceProvider");
			}
			appServiceProvider.Log?.Debug($"[{nameof(WorkflowExtensionFactory)}] Registered.");
			_workflowRootMenu = new WorkflowRootMenu(appServiceProvider);
			appServiceProvider.Menu.AddRootMenu(_workflowRootMenu);
			// The four automation commands are registered only when the provider has a command
			// service. The print section and audit object are likewise skipped when their services
			// are null.
			if (appServiceProvider.Command != null)
			{
				appServiceProvider.Command.AddAutomationCommand(new WorkflowAutomationCommand("Workflow.Start", new StartWorkflowCommand(appServiceProvider)));
				appServiceProvider.Command.AddAutomationCommand(new WorkflowAutomationCommand("Workflow.Pause", new PauseWorkflowCommand(appServiceProvider)));
				appServiceProvider.Command.AddAutomationCommand(new WorkflowAutomationCommand("Workflow.Resume", new ResumeWorkflowCommand(appServiceProvider)));
				appServiceProvider.Command.AddAutomationCommand(new WorkflowAutomationCommand("Workflow.Cancel", new CancelWorkflowCommand(appServiceProvider)));
			}
			
			appServiceProvider.PrintSection?.AddPrintSection(new WorkflowPrintSection(appServiceProvider));
			
			appServiceProvider.WorkflowAudit?.SetWorkflowAuditObject(new WorkflowAudit(appServiceProvider));

			// The provider must be stored before GenerateActivityDesignerMetadata runs, because
			// that method reads plugins through _applicationServiceProvider; swapping these two
			// lines would dereference a null field.
			_applicationServiceProvider = appServiceProvider;
			_documentScopeDesignerMetadatas = GenerateActivityDesignerMetadata(); // change this if we add constructor arguments that are not singletons
		}


		/// <summary>
		/// Makes the workflow root menu current only if the selected document's current view has
		/// the id "WorkflowView"; a null provider makes the comparison false, and nothing happens.
		/// </summary>
		private void OnWorkflowBecameVisible()
		{
			if (_applicationServiceProvider?.GetDocumentServices(_applicationServiceProvider?.Navigation?.SelectedDocument).Views.CurrentView.Id == "WorkflowView")
			{
				// Only set the MakeCurrentMenu if the Current View shown is the WorkFlow view.
				_applicationServiceProvider?.Menu?.MakeCurrentMenu(_workflowRootMenu);
			}
		}

		/// <summary>
		/// Built-in designers come first, with the root designer at index 0. Plugin designers
		/// follow in the order GetPlugins returns their factories, and a null plugin list adds
		/// nothing. Each plugin factory is invoked once here, so its instance is shared by every
		/// document.
		/// </summary>
		private IActivityDesignerMetadata[] GenerateActivityDesignerMetadata()
		{
			var designerMetadatas = new List<IActivityDesignerMetadata>
			{
				// Default Activity Designer Metadata, not loaded by reflection as there is no plugin in the workflow presentation project
				new RootDesignerMetadata(),
				// Add all SoftMaxPro activity designers...
				new ReadPlateDesignerMetadata(),
				new DelayActivityDesignerMetadata(),
				new CycleLoopDesignerMetadata(),
				new OpenDrawerDesignerMetadata(),
				new SetTemperatureDesignerMetadata(),
				new ShakeDesignerMetadata()
			};
			var additionalMetadatas = _applicationServiceProvider.Plugins.GetPlugins<IActivityDesignerMetadata>() ?? new List<Func<IActivityDesignerMetadata>>();
			designerMetadatas.AddRange(additionalMetadatas.Select(func => func.Invoke()));

			return designerMetadatas.ToArray();
		}

		/// <summary>
		/// Starts with the drawer-closed observer bound to the given instrument service, then
		/// appends one new instance from each plugin observer factory. Because Build calls this
		/// each time, every document gets its own observers.
		/// </summary>
		private IBookmarkObserver[] GenerateBookmarkObservers(IInstrumentService instrumentService)
		{
			var bookmarkObservers = new List<IBookmarkObserver>
			{
				new WaitForDrawerToBeClosedObserver(instrumentService)
			};
			var pluginBookmarkObservers = _applicationServiceProvider.Plugins.GetPlugins<IBookmarkObserver>() ?? new List<Func<IBookmarkObserver>>();
			bookmarkObservers.AddRange(pluginBookmarkObservers.Select(func => func.Invoke()));
			return bookmarkObservers.ToArray();
		}
	}
}
