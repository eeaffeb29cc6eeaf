/*
 * Turns a read mode's available read types into a floating picker. It forwards each pick of a
 * read-type element as a ReadTypeSelectedEvent. The picker is filled and shown during
 * construction, so the view model is usable as soon as it exists.
 */
using System;
using System.Windows;
using GALRARIX.Workflow.Presentation.ViewModels;
using AcquisitionPlanLib;
using AcquisitionPlanUI.ViewModels;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadType;
using SoftMaxPro.ReaderInterface;


namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Read
{
    public class ReadTypeSelectorViewModel : ViewModelBase
    {
        /// <summary>
        /// Initialised with an empty delegate, so Invoke works even when nobody has subscribed.
        /// </summary>
        public event EventHandler<ReadType> ReadTypeSelectedEvent = delegate { };
       private readonly IReadModeElement _readModeElement;

       public ReadTypeSelectorViewModel(IReadModeElement readModeElement)
       {
           _readModeElement = readModeElement;
           Initialize();
       }

       private void Initialize()
        {
           PickerVm = new FloatingElementPickerViewModel();

           var itemList = AcquisitionPlanElements.Utilities.GetReadTypeSelectionItems(_readModeElement);

           PickerVm.SetPrimaryElements(new FloatingElementPickerArgs(itemList,"Read Type"));
           // Shown at position 0,0 right away. The picker becomes a data context only after
           // construction finishes.
           PickerVm.Show(0,0);
           PickerVm.ElementPicked += PickerVmOnElementPicked;

        }

        private void PickerVmOnElementPicked(object sender, ElementPickedEventArgs elementPickedEventArgs)
        {
            // Picked items whose button element is not a read-type element are ignored and raise
            // no event.
            var readTypeElement = elementPickedEventArgs.SelectedItem.ButtonElement as IReadTypeElement;
            if (readTypeElement != null)
            {
                ReadTypeSelectedEvent.Invoke(this, readTypeElement.GetReadType());
            }
        }

        public FloatingElementPickerViewModel PickerVm { get; private set; }
    }
}
