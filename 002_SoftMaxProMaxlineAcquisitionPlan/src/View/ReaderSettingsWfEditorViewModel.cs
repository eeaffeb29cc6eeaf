/*
 * Backs the workflow settings editor. It builds a MaxlineRootActivity from the manager's current
 * settings, hosts it in a WorkflowHost, and prepares the toolbox entries. When the designer's
 * ServiceManager is assigned, it publishes the validation notifier and the manager, then watches
 * the ModelService. Each relevant model change revalidates the root and writes the activities'
 * settings back through the manager. Validation notifications set IsSettingsPlanValid, which the
 * OK button checks.
 */
using System;
using System.Activities;
using System.Activities.Presentation;
using System.Activities.Presentation.Services;
using System.Activities.Presentation.Validation;
using System.Linq;
using GALRARIX.Workflow;
using GALRARIX.Workflow.Presentation;
using GALRARIX.Workflow.Presentation.ViewModels;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Activities;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Calibrate;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Read;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Root;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Shake;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Properties;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.View
{
	class ReaderSettingsWfEditorViewModel : ViewModelBase
	{
		private WorkflowHost _runner;
		private ServiceManager _serviceManager;
		private readonly XamlWorkflowSerialization _serialization;
		private bool _isSettingsPlanValid;
		private readonly ReadModeElementFactory _readModeElementFactory = new ReadModeElementFactory();
		private readonly GALRARIX.Workflow.Presentation.Activities.RootActivity.IWorkflowValidationService _validationNotifier;

		/// <summary>
		/// Manager must be set before the root is built, because building reads its pane view
		/// model. The notifier must exist before a ServiceManager is assigned, or nothing is
		/// published.
		/// </summary>
		public ReaderSettingsWfEditorViewModel(IMaxlineAcquisitionPlanManager apManager)
		{
			_serialization = new XamlWorkflowSerialization();
			Manager = apManager;
			var maxlineRootActivity = BuildActivitySequenceFromMaxlineSettings(Manager.GetPaneViewModel().Settings);
			Runner = new WorkflowHost(maxlineRootActivity);
			DesignerMetadatas = GetToolboxItems();

			_validationNotifier = new GALRARIX.Workflow.Presentation.Activities.RootActivity.ValidationStateNotificationService();
			_validationNotifier.ValidationChanged += ValidationNotifier_ValidationChanged;
		}

		private void ValidationNotifier_ValidationChanged(object sender, ValidationState e)
		{
			// The backing field starts false, so the plan counts as invalid until the notifier
			// first reports Valid.
			IsSettingsPlanValid = e == ValidationState.Valid;
		}

		public bool IsSettingsPlanValid
		{
			get
			{
				return _isSettingsPlanValid;
			}
			set
			{
				// The change notification is raised even when the value has not changed.
				_isSettingsPlanValid = value;
				OnPropertyChanged(nameof(IsSettingsPlanValid));
			}
		}

		/// <summary>
		/// Rebuilds the root from the current settings and replaces the hosted workflow with its
		/// serialized XAML.
		/// </summary>
		private void ManagerOnPlanHasChanged(object sender, EventArgs eventArgs)
		{
			var root = BuildActivitySequenceFromMaxlineSettings(Manager.GetPaneViewModel().Settings);
			var xmlString = _serialization.ConvertBack(root);
			Runner.WorkflowXml = xmlString;
		}

		/// <summary>
		/// Shake comes before Calibrate ahead of the loop, and Shake comes before Read inside it.
		/// For example, kinetic automix with both shake options selected and calibration on gives
		/// Shake and Calibrate before the loop, and Shake then Read inside it.
		/// </summary>
		private MaxlineRootActivity BuildActivitySequenceFromMaxlineSettings(IMaxlineSettings settings)
		{
			var root = new MaxlineRootActivity();
			if (settings.AutomixSettings.BeforeFirstReadSelected)
			{
				Activity shakeActivity = new ShakeActivity();
				root.ActivitiesBeforeReadLoop.Add(shakeActivity);
			}
			if (settings.CalibrateInterval != CalibrationIntervalType.Off)
			{
				var calibrateActivity = new CalibrateActivity();
				root.ActivitiesBeforeReadLoop.Add(calibrateActivity);
			}
			var readModeActivity = _readModeElementFactory.CreateReadActivity(settings.ReadMode, settings.ReadType);
			if (settings.AutomixSettings is KineticAutomixSettings kAutoMxSettings && kAutoMxSettings.BetweenReadsSelected)
			{
				root.ActivitiesInReadLoop.Add(new ShakeActivity());
			}
			root.ActivitiesInReadLoop.Add(readModeActivity);
			return root;
		}

		public WorkflowHost Runner
		{
			get { return _runner; }
			set
			{
				// Assigning the same host again raises no notification.
				if (_runner == value)
				{
					return;
				}
				_runner = value;
				OnPropertyChanged(nameof(Runner));
			}
		}

		public IMaxlineAcquisitionPlanManager Manager { get; private set; }

		public System.Collections.Generic.IEnumerable<IActivityDesignerMetadata> DesignerMetadatas { get; private set; }

		public ServiceManager ServiceManager
		{
			get
			{
				return _serviceManager;
			}
			// Assigning null skips the subscription but still attempts publishing, which then does
			// nothing because ServiceManager is null.
			set
			{
				_serviceManager = value;
				_serviceManager?.Subscribe<ModelService>(GetModelService);
				SetAcquisitionPlanManager();
			}
		}

		private ModelService _modelService;
		/// <summary>
		/// The passed instance is not used; the service is read from ServiceManager again. The old
		/// handler is detached first, so a repeated callback never attaches ModelChanged twice.
		/// </summary>
		private void GetModelService(ModelService serviceinstance)
		{
			if (_modelService != null)
			{
				_modelService.ModelChanged -= ModelServiceOnModelChanged;
			}
			_modelService = ServiceManager.GetService<ModelService>();
			var manager = ServiceManager.GetService<IMaxlineAcquisitionPlanManager>();

			var maxlineRootActivity = (_modelService.Root?.GetCurrentValue() as MaxlineRootActivity);
			if (maxlineRootActivity != null)
			{
				ApplyMaxlineSettingsActivites(maxlineRootActivity, manager);
			}
			if (_modelService != null)
			{
				_modelService.ModelChanged += ModelServiceOnModelChanged;
			}
		}

		/// <summary>
		/// For a removed item, the removed activity first undoes its settings, and then the
		/// remaining tree is reapplied. For a property change, only ReadTypeArg on a read activity
		/// triggers a reapply. Every other change type always reapplies.
		/// </summary>
		private void ModelServiceOnModelChanged(object sender, ModelChangedEventArgs modelChangedEventArgs)
		{
			var manager = ServiceManager.GetService<IMaxlineAcquisitionPlanManager>();
			var maxlineRootActivity = _modelService.Root?.GetCurrentValue() as MaxlineRootActivity;
			if (maxlineRootActivity == null)
			{
				return;
			}
			if (modelChangedEventArgs.ModelChangeInfo.ModelChangeType == ModelChangeType.CollectionItemRemoved)
			{
				(modelChangedEventArgs.ModelChangeInfo.Value?.GetCurrentValue() as IMaxlineSettingsActivity)?.ApplyRemoveActiity(manager);
				ApplyMaxlineSettingsActivites(maxlineRootActivity, manager);
			}
			else if (modelChangedEventArgs.ModelChangeInfo.ModelChangeType == ModelChangeType.PropertyChanged)
			{
				var readActivity = modelChangedEventArgs.ModelChangeInfo.Subject?.GetCurrentValue() as BaseReadActivity;
				var readTypeArgChanged = modelChangedEventArgs.ModelChangeInfo.PropertyName.Equals("ReadTypeArg");
				if ((readActivity != null) && readTypeArgChanged)
				{
					ApplyMaxlineSettingsActivites(maxlineRootActivity, manager);
				}
			}
			else
			{
				ApplyMaxlineSettingsActivites(maxlineRootActivity, manager);
			}
		}

		/// <summary>
		/// Settings are applied when the whole root is valid, or when the read activities alone
		/// pass basic validation, so read settings still reach the manager while other activities
		/// have errors.
		/// </summary>
		private void ApplyMaxlineSettingsActivites(MaxlineRootActivity maxlineRootActivity, IMaxlineAcquisitionPlanManager manager)
		{
			if (maxlineRootActivity == null)
			{
				return;
			}
			var validationResult = maxlineRootActivity.ValidateActivity(maxlineRootActivity);
			if ((validationResult == ValidationResult.ValidResult) || maxlineRootActivity.ReadActivitiesPassedBasicValidation())
			{
				maxlineRootActivity.ApplyInsertSettingsActivity(maxlineRootActivity, manager);
			}
		}

		private void SetAcquisitionPlanManager()
		{
			if (ServiceManager != null && Manager != null && _validationNotifier != null)
			{
				ServiceManager.Publish(_validationNotifier);
				ServiceManager.Publish(Manager);
			}
		}

		public System.Collections.Generic.IEnumerable<IActivityDesignerMetadata> GetSupportedReadActivities()
		{
			// Each read mode offered by the pane gets one read-activity entry, all under the same
			// acquisition display name.
			return Manager.GetPaneViewModel().ReadModes.Select(readMode => new BaseReadActivityDesignerMetadata(_readModeElementFactory.CreateReadModeElement(readMode.ReadMode), Resources.DisplayNameAcquisition));
		}

		private System.Collections.Generic.IEnumerable<IActivityDesignerMetadata> GetToolboxItems()
		{
			// The toolbox order is the root entry, then the read activities, then Shake, then
			// Calibrate.
			var toolboxMetadata = new System.Collections.Generic.List<IActivityDesignerMetadata>() { new MaxlineRootDesignerMetadata() };
			toolboxMetadata.AddRange(GetSupportedReadActivities());
			toolboxMetadata.Add(new ShakeDesignerMetadata());
			toolboxMetadata.Add(new CalibrateDesignerMetadata());
			return toolboxMetadata;
		}
	}
}
