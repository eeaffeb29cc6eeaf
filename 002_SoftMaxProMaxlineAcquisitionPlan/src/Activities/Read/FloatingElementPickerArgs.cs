/*
 * Supplies a floating picker with a fixed list of plan steps and a title, both stored as the
 * constructor received them. The entry text and major icon come from each step's ButtonElement.
 * Both minor icon methods return null for every step.
 */
using System.Collections.Generic;
using System.Windows.Media;
using AcquisitionPlanLib;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Read
{
    /// <summary>
    /// A titled one-level list for the floating picker: each entry shows its own element's name and
    /// icon, with no minor icons.
    /// </summary>
    public class FloatingElementPickerArgs : IFloatingElementPickerArgs
    {
        private readonly IEnumerable<IAcquisitionPlanStep> _elements;
        private readonly string _selectionTitle;

        /// <summary>
        /// The sequence reference is stored, not enumerated, so items added to it later still show
        /// up in GetElements.
        /// </summary>
        public FloatingElementPickerArgs(IEnumerable<IAcquisitionPlanStep> elements, string selectionTitle)
        {
            _elements = elements;
            _selectionTitle = selectionTitle;
        }

        public IEnumerable<IAcquisitionPlanStep> GetElements()
        {
            return _elements;
        }

        public string SelectionTitle()
        {
            return _selectionTitle;
        }

        public string ForegroundText(IAcquisitionPlanStep element)
        {
            // The name is read on each call, so a renamed element shows its current name.
            return element.ButtonElement.Name;
        }

        public ImageSource GetMajorIcon(IAcquisitionPlanStep element)
        {
            return element.ButtonElement.Icon;
        }

        public ImageSource GetMinorIconForeground(IAcquisitionPlanStep element)
        {
            return null;
        }

        public ImageSource GetMinorIconBackground(IAcquisitionPlanStep element)
        {
            return null;
        }
    }
}
