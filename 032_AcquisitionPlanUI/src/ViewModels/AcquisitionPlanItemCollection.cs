/*
 * Keeps a list of plan item view models in a consistent display state after each change. Every
 * collection change first clears the first-sibling and last-sibling flags and sets them again. It
 * then hooks PropertyChanged on items added by an Add and unhooks old items on a Remove or
 * Replace. Next it renumbers the items and recomputes which ones lie inside an iteration, and only
 * then notifies listeners through the base class. When EnforceOneSelection is on, selecting one
 * item deselects every other item in the list. Child collections turn it off, so a parent's
 * selection reaches all of its children.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace AcquisitionPlanUI.ViewModels
{
    internal class AcquisitionPlanItemCollection : ObservableCollection<AcquisitionPlanItemViewModel>
    {
        public AcquisitionPlanItemCollection()
        {
            EnforceOneSelection = true;
        }

        public bool EnforceOneSelection { get; set; }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            ResetStates();

            if (args.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (AcquisitionPlanItemViewModel item in args.NewItems)
                {
                    item.PropertyChanged += OnItemClicked;
                }
            }

            if (args.Action == NotifyCollectionChangedAction.Remove ||
                args.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (AcquisitionPlanItemViewModel item in args.OldItems)
                {
                    item.PropertyChanged -= OnItemClicked;
                }
            }
            ProcessIterations();
            // Flags and numbers are set before the base call, so CollectionChanged handlers
            // already see the updated ItemNumber and sibling flags.
            base.OnCollectionChanged(args);
        }

        private void ResetStates()
        {
        foreach (AcquisitionPlanItemViewModel item in Items)
            {
                item.BehaviorVm.IsFirstSiblingInList = false;
                item.BehaviorVm.IsLastSiblingInList = false;
            }
            if (Count > 0)
            {
                Items[0].BehaviorVm.IsFirstSiblingInList = true;
                Items[Count - 1].BehaviorVm.IsLastSiblingInList = true;
            }
        }

        private void ProcessIterations()
        {        
            int iterationCount = 0;
            int itemNumber = 1;

            foreach (AcquisitionPlanItemViewModel item in Items)
            {
                item.ItemNumber = itemNumber++;
                if (item.BehaviorVm.IsIterationStart)
                {
                    iterationCount++;
                }
                // The counter works as a nesting depth. For A, Start, B, End, C, the Start and End
                // sit at depth 1 and are decoration, B is body, and A and C are outside. A nested
                // Start or End reaches depth 2, so it counts as body of the outer iteration.
                bool isDecoration = (item.BehaviorVm.IsIterationStart || item.BehaviorVm.IsIterationEnd) && iterationCount == 1;
                item.BehaviorVm.IsIterationBody = !isDecoration && iterationCount > 0;

                if (item.BehaviorVm.IsIterationEnd)
                {
                    iterationCount--;
                }
            }
        }

        protected override void ClearItems()
        {
            foreach (var item in Items)
            {
                item.PropertyChanged -= OnItemClicked;
            }
            base.ClearItems();
        }

        private void OnItemClicked(object sender, PropertyChangedEventArgs eventArgs)
        {
            AcquisitionPlanItemViewModel item = (AcquisitionPlanItemViewModel)sender;
            if (eventArgs.PropertyName == "IsSelected" && item.IsSelected && EnforceOneSelection)
            {
                foreach (var plItem in Items)
                {
                    if (!plItem.Equals(sender))
                    {
                        plItem.IsSelected = false;
                    }
                }
            }
        }
    }
}
