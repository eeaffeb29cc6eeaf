/*
 * Event data for a pick in the floating element picker. It carries the chosen step, its level (1
 * for primary, 2 for secondary), and a slot a handler can fill to request a second list.
 */
using System;
using AcquisitionPlanLib;

namespace AcquisitionPlanUI.ViewModels
{
    public class ElementPickedEventArgs : EventArgs
    {
        public ElementPickedEventArgs(IAcquisitionPlanStep selectedStep, int selectionLevel)
        {
            SelectedItem = selectedStep;
            SelectionLevel = selectionLevel;
        }

        public int SelectionLevel { get; private set; }
        public IAcquisitionPlanStep SelectedItem { get; private set; }
        public IFloatingElementPickerArgs SecondaryElementPickerArgs { get; set; }
    }
}
