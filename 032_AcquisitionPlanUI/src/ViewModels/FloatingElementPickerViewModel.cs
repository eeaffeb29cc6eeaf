/*
 * Drives the floating picker shown after a drag and drop to choose which step to add.
 * SetPrimaryElements fills the first list and its title, Show positions the picker and makes it
 * visible, and choosing an entry raises ElementPicked with level 1. If a handler supplies
 * secondary picker args with at least one element, the primary list is cleared, the secondary list
 * is shown, and the picker stays open. Otherwise the picker hides after the pick. Width follows
 * the number of entries in the list currently shown, and the margin set in Show follows Width.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using AcquisitionPlanLib;
using AcquisitionPlanUI.Properties;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace AcquisitionPlanUI.ViewModels
{
    /// <summary>
    /// The Floating Elemeent Picker showed at the pointer position after a drag&drop
    /// Element is added only if something is choosen
    /// </summary>
    public class FloatingElementPickerViewModel : NotifyPropertyChanged
    {
        private bool mIsVisible;
        private IEnumerable<ElementPickerListItemViewModel> mPrimaryElements;
        private IEnumerable<ElementPickerListItemViewModel> mSecondaryElements;
        private ElementPickerListItemViewModel mSelectedPrimaryElement;
        private ElementPickerListItemViewModel mSelectedSecondaryElement;
        private string mSelectionTitle;

        /// <summary>
        /// Shows or hides the Floating Element Picker
        /// </summary>
        public bool IsVisible
        {
            get { return mIsVisible; }
            set
            {
                mIsVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// Show the UI at a specific location and make it visible
        /// </summary>
        /// <param name="leftOffset">left offset from window left corner</param>
        /// <param name="topOffset">top offset from the bottom of the window</param>
        public void Show(double leftOffset, double topOffset)
        {
            // make him appear right under the pointer about the right center
            Margin = new Thickness(leftOffset - Width/2 + 36, topOffset - 110, 0, 0);
            // Margin has a private auto setter that raises nothing, so its change is announced
            // here. For example, a Width of 283 and a leftOffset of 500 give a left margin of
            // 394.5, and a topOffset of 300 gives a top margin of 190.
            OnPropertyChanged("Margin");
            IsVisible = true;
        }

        /// <summary>
        /// The offset from the border of the available event
        /// </summary>
        public Thickness Margin { get; private set; }

        /// <summary>
        /// Contains a collection to selection view model
        /// </summary>
        public IEnumerable<ElementPickerListItemViewModel> PrimaryElements
        {
            get { return mPrimaryElements; }
            private set
            {
                mPrimaryElements = value;
                OnPropertyChanged("PrimaryElements");
                // Width depends on the entry count, so it is re-announced whenever a list changes.
                OnPropertyChanged("Width");
            }
        }

        public void SetPrimaryElements(IFloatingElementPickerArgs elementSetterArgs)
        {
            if (elementSetterArgs != null)
            {
                SelectionTitle = elementSetterArgs.SelectionTitle();
                PrimaryElements = GetElementPickerElementsViewModels(elementSetterArgs);
            }
            else
            {
                // SelectionTitle passes the text through the resource format string, so this
                // branch still yields a formatted title rather than an empty one.
                SelectionTitle = string.Empty;
                PrimaryElements = null;
            }
        }

        private static List<ElementPickerListItemViewModel> GetElementPickerElementsViewModels(IFloatingElementPickerArgs elementSetterArgs)
        {
            // Returns null when the args give no elements. ToList materializes the entries, so
            // later counts in NumberOfElements read a fixed list.
            return elementSetterArgs.GetElements() == null
                ? null
                : elementSetterArgs.GetElements().Select(element =>
                    new ElementPickerListItemViewModel(element, 
                        elementSetterArgs.ForegroundText(element),
                        elementSetterArgs.GetMajorIcon(element),
                        elementSetterArgs.GetMinorIconForeground(element),
                        elementSetterArgs.GetMinorIconBackground(element))).ToList();
        }

        public IEnumerable<ElementPickerListItemViewModel> SecondaryElements
        {
            get { return mSecondaryElements; }
            private set
            {
                mSecondaryElements = value;
                OnPropertyChanged("SecondaryElements");
                OnPropertyChanged("Width");
            }
        }

        public void SetSecondaryElements(IFloatingElementPickerArgs elementSetterArgs)
        {
            if (elementSetterArgs != null)
            {
                // Overwrites the title that was set for the primary list.
                SelectionTitle = elementSetterArgs.SelectionTitle();
                SecondaryElements = GetElementPickerElementsViewModels(elementSetterArgs);
            }
            else
            {
                SelectionTitle = string.Empty;
                SecondaryElements = null;
            }
        }


        public ElementPickerListItemViewModel SelectedElement
        {
            get { return mSelectedPrimaryElement; }
            set
            {
                mSelectedPrimaryElement = value;
                if (value != null)
                {
                    // The picker stays visible only when OnElementPicked returns false, which
                    // happens when a second list was opened. A pick with no handlers returns true
                    // and hides the picker.
                    IsVisible = !OnElementPicked(mSelectedPrimaryElement.Step, 1);
                }
            }
        }

        public ElementPickerListItemViewModel SelectedSecondaryElement
        {
            get { return mSelectedSecondaryElement; }
            set
            {
                mSelectedSecondaryElement = value;
                if (value != null)
                {
                    // A secondary pick uses level 2, and it can open a further secondary list in
                    // the same way.
                    IsVisible = !OnElementPicked(mSelectedSecondaryElement.Step, 2);
                }
            }
        }

        public string SelectionTitle
        {
            get { return mSelectionTitle; }
            private set
            {
                mSelectionTitle = String.Format(CultureInfo.InvariantCulture,Resources.ElementPickerTitelFormat, value);
                OnPropertyChanged("SelectionTitle");
            }
        }

        public double Width
        {
            get
            {
                // Each entry takes 85 plus 28 overall, so 3 entries give 283, and an empty picker
                // falls back to 200.
                return NumberOfElements == 0 ? 200 : 85*NumberOfElements + 28;
            }
        }

        public event EventHandler<ElementPickedEventArgs> ElementPicked;

        protected bool OnElementPicked(IAcquisitionPlanStep selectedItem, int selectionLevel)
        {
            // With no subscribers, the pick simply closes the picker.
            if (ElementPicked == null) return true;

            ElementPickedEventArgs elementPickedEventArgs = new ElementPickedEventArgs(selectedItem, selectionLevel);
            // Handlers run synchronously, so any SecondaryElementPickerArgs they set is read right
            // after this call.
            ElementPicked.Invoke(this, elementPickedEventArgs);
            // A null result from GetElements is treated as no elements, as in GetElementPickerElementsViewModels.
            if (elementPickedEventArgs.SecondaryElementPickerArgs != null && elementPickedEventArgs.SecondaryElementPickerArgs.GetElements() != null && elementPickedEventArgs.SecondaryElementPickerArgs.GetElements().Any())
            {
                // Clearing the primary list leaves only the secondary list to display.
                PrimaryElements = null;
                SetSecondaryElements(elementPickedEventArgs.SecondaryElementPickerArgs);
                return false;
            }
            return true; //close the picker
        }

        private int NumberOfElements
        {
            get
            {
                // The secondary list takes precedence whenever it has entries. A null or empty
                // secondary list falls back to the primary count.
                if (SecondaryElements == null || !SecondaryElements.Any())
                {
                    return PrimaryElements == null ? 0 : PrimaryElements.Count();
                }
                else
                {
                    return SecondaryElements.Count();
                }
            }
        }
    }
}
