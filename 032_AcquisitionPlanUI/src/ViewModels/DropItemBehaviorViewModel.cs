/*
 * Holds the per-item layout flags used while arranging and dragging plan items. IsIterationStart
 * and IsIterationEnd are copied from the step once, at construction. AcquisitionPlanItemCollection
 * sets the sibling and iteration-body flags after each list change. The two drag flags have public
 * setters and are set outside this code. Each settable flag raises a change notification only when
 * its value actually changes.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using AcquisitionPlanLib;

namespace AcquisitionPlanUI.ViewModels
{
    internal class DropItemBehaviorViewModel : NotifyPropertyChanged
    {
        private bool _isFirstSiblingInList;
        private bool _isLastSiblingInList;
        private bool _dragingOnLeft;
        private bool _dragingOnRight;
        private bool _isIterationBody;

        public DropItemBehaviorViewModel(IAcquisitionPlanStep acqPlanElement)
        {
            IsIterationStart = acqPlanElement.IsIterationStart;
            IsIterationEnd = acqPlanElement.IsIterationEnd;
        }

        public bool IsFirstSiblingInList
        {
            get { return _isFirstSiblingInList; }
            internal set
            {
                // Skipping equal values matters because the collection clears and resets these
                // flags for every item on each change. Without this check, every item would notify
                // even when its position did not change.
                if (_isFirstSiblingInList == value) return;
                _isFirstSiblingInList = value;
                OnPropertyChanged(() => IsFirstSiblingInList);
            }
        }

        public bool IsLastSiblingInList
        {
            get { return _isLastSiblingInList; }
            internal set
            {
                if (_isLastSiblingInList == value) return;
                _isLastSiblingInList = value;
                OnPropertyChanged(() => IsLastSiblingInList);
            }
        }

        public bool DragingOnLeft
        {
            get { return _dragingOnLeft; }
            set
            {
                if (_dragingOnLeft == value) return;
                _dragingOnLeft = value;
                OnPropertyChanged(() => DragingOnLeft);
            }
        }

        public bool DragingOnRight
        {
            get { return _dragingOnRight; }
            set
            {
                if (_dragingOnRight == value) return;
                _dragingOnRight = value;
                OnPropertyChanged(() => DragingOnRight);
            }
        }

        public bool IsIterationStart { get; private set; }


        public bool IsIterationEnd { get; private set; }


        public bool IsIterationBody
        {
            get { return _isIterationBody; }
            set
            {
                if (_isIterationBody == value) return;
                _isIterationBody = value;
                OnPropertyChanged(() => IsIterationBody);
            }
        }
    }
}
