using System.Collections.Generic;
using System.Linq;

namespace AcquisitionPlanUI.ViewModels
{
    internal static class ToggleButtonViewModelExtensions
    {
        /// <summary>
        /// True when any of the read-order toggle buttons is visible.
        /// </summary>
        internal static bool IsAtLeastOneVisible(this IEnumerable<ReadAreaViewModel.ToggleButtonViewModel> toggleButtons)
        {
            return toggleButtons.Any(toggleButton => toggleButton.IsVisible);
        }
    }
}
