using AcquisitionPlanLib;
using AcquisitionPlanUI.Utilities;
using AcquisitionPlanUI.ViewModels;
using AcquisitionPlanUI.Views;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using System.Windows.Controls;

namespace AcquisitionPlanUI
{
    /// <summary>
    /// Builds the plan editor, as a window or as a control for a host's own settings window, for
    /// a reader's acquisition-plan manager.
    /// </summary>
    public static class AcquisitionPlanEditorFactory
    {
        public static CustomizableWindow CreateEditorWindow(IAcquisitionPlanManager manager)
        {
            DependencyManager.SetDependency<IInteractionService>(new InteractionService());
            return new AcquisitionPlanEditor { AcquisitionPlanManager = manager };
        }

        public static UserControl CreateEditorControl(IAcquisitionPlanManager manager, out IAcquisitionPlanViewModel viewModel)
        {
            DependencyManager.SetDependency<IInteractionService>(new InteractionService());
            var control = new AcquisitionPlanControl { AcquisitionPlanManager = manager };
            viewModel = control.ViewModel;
            return control;
        }
    }
}
