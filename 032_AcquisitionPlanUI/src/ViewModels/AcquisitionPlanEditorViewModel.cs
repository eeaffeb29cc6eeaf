/*
 * Stores the acquisition plan manager passed to its constructor and exposes it as a settable
 * property, with no further logic.
 */
using AcquisitionPlanLib;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace AcquisitionPlanUI.ViewModels
{
    internal sealed class AcquisitionPlanEditorViewModel : NotifyPropertyChanged
    {
        internal AcquisitionPlanEditorViewModel(IAcquisitionPlanManager apManager)
        {
            Manager = apManager;
        }

        public IAcquisitionPlanManager Manager { get; set; }
    }
}
