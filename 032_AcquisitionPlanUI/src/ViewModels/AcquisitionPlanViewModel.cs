/*
 * Mirrors the manager's current acquisition plan as a list of item view models, inserts elements
 * by drag-and-drop or through a floating element picker, and reports whether the plan may be
 * accepted. Control flows through events: items raise delete, change and settings-closed events,
 * which become PlanChanged or ItemSettingsPopupDone events that this class handles itself by
 * calling the manager and rebuilding the items. Rebuilding goes through InitializeChildern, which
 * replaces every item, re-verifies through the manager and refreshes the error message and
 * CanAcceptPlan. A drop is first verified and inserted by the manager; if a choice is needed the
 * picker is shown, and the insert finishes in ElementPickerOnDone at the stored index.
 */
using AcquisitionPlanLib;
using AcquisitionPlanUI.DragDrop;
using AcquisitionPlanUI.Properties;
using AcquisitionPlanUI.Utilities;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace AcquisitionPlanUI.ViewModels
{
    /// <summary>
    /// Tells the PlanChanged handler whether to delete the listed steps through the manager or only
    /// re-verify the plate and refresh acceptance.
    /// </summary>
    internal enum PlanChangedReason
    {
        ItemChanged,
        ItemDeleted
    }

    /// <summary>
    /// ListToDelete holds the affected steps for either reason; for ItemChanged it holds the one
    /// changed step, which the handler does not read.
    /// </summary>
    internal class PlanChangedEventArgs : EventArgs
    {
        public PlanChangedEventArgs(PlanChangedReason reason, IList<IAcquisitionPlanStep> stepsToDelete)
        {
            Reason = reason;
            ListToDelete = stepsToDelete;
        }

        public PlanChangedReason Reason { get; private set; }
        public IList<IAcquisitionPlanStep> ListToDelete { get; private set; }
    }

    /// <summary>
    /// Carries the help topic id that the handler passes to the manager's ShowHelp.
    /// </summary>
    internal class HelpRequestedEventArgs : EventArgs
    {
        public HelpRequestedEventArgs(string helpId)
        {
            HelpId = helpId;
        }

        public string HelpId { get; private set; }
    }

    /// <summary>
    /// The constructor subscribes this instance to its own events, so raising PlanChanged,
    /// ElementDropAction, ElementDraggedAction, ItemSettingsPopupDone or ShowHelpRequested also
    /// runs the handlers below, besides any outside subscribers.
    /// </summary>
    internal sealed class AcquisitionPlanViewModel : NotifyPropertyChanged, IDropTargetViewModel, IAcquisitionPlanViewModel 
    {

        /// <summary>
        /// Created once in the constructor and then cleared and refilled in place by UpdateSteps,
        /// so bindings to AcquisitionPlanItems keep the same list instance.
        /// </summary>
        private IList<AcquisitionPlanItemViewModel> mListOfItems;
        private AcquisitionPlanItemViewModel mSelectedControl;

        /// <summary>
        /// Result of Manager.Verify from the last rebuild; it drives the sequence part of the error
        /// message.
        /// </summary>
        private bool mIsValidSequence;
        private readonly FloatingElementPickerViewModel mPickerViewModel;

        private string planErrorMessage;

        internal event EventHandler<CreateElementDragDropActionEventArgs> ElementDropAction;
        public event EventHandler SelectedControlChanged;
        public event EventHandler<PlanChangedEventArgs> PlanChanged;

        public event EventHandler ItemSettingsPopupDone;
        public event EventHandler<HelpRequestedEventArgs> ShowHelpRequested;

        /// <summary>
        /// Drag-over cache: the manager's verification reruns only when the drag args differ from
        /// the last ones in mOldE, otherwise this stored result is reused.
        /// </summary>
        private bool mAllowed;
        private CreateElementDragDropActionEventArgs mOldE = null;
        /// <summary>
        /// Index of the pending drop, kept so ElementPickerOnDone inserts at the same place after
        /// the picker closes.
        /// </summary>
        private int mInsertingIndex;


        /// <summary>
        /// planList may be null, which leaves ListOfDefinedAcquisitionPlans null; apManager is used
        /// at once for event subscriptions. The closing RefreshPlanUi makes the items reflect the
        /// manager's current plan.
        /// </summary>
        public AcquisitionPlanViewModel(IEnumerable<string> planList, IAcquisitionPlanManager apManager)
        {
            Manager = apManager;
            mListOfItems = new AcquisitionPlanItemCollection();

            this.mPickerViewModel = new FloatingElementPickerViewModel();

            if (planList != null)
            {
                ListOfDefinedAcquisitionPlans = planList.ToList();
            }
            
            HelpCommand = new RelayCommand(HelpExecute, CanHelpExecute);
            DeleteAllCommand = new RelayCommand(DeleteExecute, CanDeleteExecute);
            LoadPredefinedPlanCommand = new RelayCommand(LoadPredefinedPlanExecute, CanLoadPredefinedPlanExecute);
            // Invalidation and read-area changes rebuild all items, while a validation change only
            // re-raises CanAcceptPlan.
            Manager.PlanInvalidated += ManagerOnPlanInvalidated;
            Manager.PlanValidationChanged += ManagerOnPlanValidationChanged;
            Manager.ReadAreaPropertyChanged += ManagerOnReadAreaPropertyChanged;

            // These hooks make the public drag and drop entry points below reach this class's own
            // handlers through the events.
            ElementDraggedAction += AcquisitionPlanViewModelOnElementDraggedOverControl;
            ElementDropAction += AcquisitionPlanViewModelOnElementDroppedToControl;
            PlanChanged += AcquisitionPlanViewModelOnPlanChanged;

            ElementPicker.ElementPicked += ElementPickerOnDone;

            ItemSettingsPopupDone += AcquisitionPlanViewModelItemSettingsPopupDone;
            ShowHelpRequested += AcquisitionPlanViewModelShowHelpRequested;

            RefreshPlanUi();
        }

        private void ManagerOnReadAreaPropertyChanged(object sender, EventArgs eventArgs)
        {
            RefreshPlanUi();
        }

        private void ManagerOnPlanInvalidated(object sender, EventArgs eventArgs)
        {
            RefreshPlanUi();
        }

        private void ManagerOnPlanValidationChanged(object sender, EventArgs eventArgs)
        {
            RefreshPlanAcceptance();
        }

        private void AcquisitionPlanViewModelShowHelpRequested(object sender, HelpRequestedEventArgs e)
        {
            Manager.ShowHelp(e.HelpId);
        }

        /// <summary>
        /// After a settings popup closes, the manager's current steps are re-applied so the
        /// plan-changed notification fires, then the items are rebuilt with index 0, which selects
        /// nothing.
        /// </summary>
        private void AcquisitionPlanViewModelItemSettingsPopupDone(object sender, EventArgs e)
        {
            ApplyPlan(Manager.GetCurrent().GetSteps());
            InitializeChildern(0);
        }
        public void RefreshPlanUi()
        {
            InitializeChildern(0);
        }
        public IAcquisitionPlanManager Manager { get; set; }

        /// <summary>
        /// A null result from the manager leaves the plan and the items unchanged. Otherwise the
        /// new steps are re-applied to raise plan-changed, the items are rebuilt and the elapsed
        /// time is traced.
        /// </summary>
        internal void LoadDefinedPlan(string name)
        {
            var watcher = Stopwatch.StartNew();
            var newPlan = Manager.Apply(name);
            if (newPlan == null)
            {
                return;
            }
            ApplyPlan(newPlan.GetSteps());
            InitializeChildern(0);
            Trace.WriteLine(@"Creating predefined Plan tooks: " + watcher.Elapsed.Milliseconds.ToString("0 ms"));
            watcher.Stop();
        }
        /// <summary>
        /// Runs the "Delete" action on the settings of each step's children and then on the step's
        /// own settings, skipping any without settings, and only then removes the steps from the
        /// manager.
        /// </summary>
        private void ElementDeleted(IList<IAcquisitionPlanStep> steps)
        {
            foreach (IAcquisitionPlanStep step in steps)
            {
                if (step.ChildSteps != null)
                {
                    foreach (IAcquisitionPlanStep childStep in step.ChildSteps)
                    {
                        IStepSettings settings = childStep.GetSettings();
                        if (settings != null)
                        {
                            settings.PerformeAction("Delete", null);
                        }
                    }
                }
                if (step.GetSettings() != null)
                {
                    step.GetSettings().PerformeAction("Delete", null);
                }
            }
            // The drag cache is reset because the plan it was verified against no longer exists.
            mOldE = null;
            RemoveSteps(steps);
        }
        private void RemoveSteps(IList<IAcquisitionPlanStep> steps)
        {
            Manager.RemoveSteps(steps);
        }
        /// <summary>
        /// Only runs the "Delete" action on each current step's settings; it neither removes steps
        /// from the manager nor rebuilds the items.
        /// </summary>
        internal void ClearSteps()
        {
            foreach (var item in Manager.GetCurrent().GetSteps())
            {
                item.GetSettings().PerformeAction("Delete", null);
            }
        }
        /// <summary>
        /// Replaces the manager's plan with the given steps and then raises its plan-changed
        /// notification; callers rebuild the items afterwards.
        /// </summary>
        private void ApplyPlan(IEnumerable<IAcquisitionPlanStep> steps)
        {
            Manager.Apply(steps);
            Manager.RaisePlanHasChanged();
        }
        /// <summary>
        /// ItemDeleted removes the steps through the manager and rebuilds every item; ItemChanged
        /// only re-verifies the plate and refreshes CanAcceptPlan, leaving the items in place.
        /// </summary>
        private void AcquisitionPlanViewModelOnPlanChanged(object sender, PlanChangedEventArgs eventArgs)
        {
            if (eventArgs.Reason == PlanChangedReason.ItemDeleted)
            {
                ElementDeleted(eventArgs.ListToDelete);
                InitializeChildern(0);
                return;
            }
            if (eventArgs.Reason == PlanChangedReason.ItemChanged)
            {
                Manager.RaiseVerifyPlatePlanHasChanged();
                RefreshPlanAcceptance();
                return;
            }
        }
        /// <summary>
        /// Repeated drag-over events with equal args reuse mAllowed instead of calling
        /// VerifyInsertElement again. Marking the args handled is what lets DragOver and AutoDrop
        /// trust IsValid.
        /// </summary>
        private void AcquisitionPlanViewModelOnElementDraggedOverControl(object sender, CreateElementDragDropActionEventArgs e)
        {
            if ((mOldE == null) || (!mOldE.Equals(e)))
            {
                mAllowed = Manager.VerifyInsertElement(Manager.GetCurrent().GetSteps(), e.Element, e.Index);
                mOldE = e;
            }
            e.IsValid = mAllowed;
            e.Handled = true;
        }

        /// <summary>
        /// If the manager created nothing and needs no pick, the drop is ignored. If a pick is
        /// needed the picker opens at the drop position and the insert finishes later in
        /// ElementPickerOnDone; otherwise the result is applied and the items are rebuilt with the
        /// drop index selected.
        /// </summary>
        private void AcquisitionPlanViewModelOnElementDroppedToControl(object sender, CreateElementDragDropActionEventArgs e)
        {
            IAcquisitionPlanElement newElement = e.Element;
            int index = e.Index;
            if (newElement != null)
            {
                IItemInsertResult insertResult = Manager.InsertElement(Manager.GetCurrent().GetSteps(), newElement, index);
                if (!insertResult.IsAnyStepsCreated() && !insertResult.IsAnyElementsToBePicked())
                {
                    return;
                }
                // Saved before the picker branch so ElementPickerOnDone inserts at this drop
                // index.
                mInsertingIndex = index;
                if (insertResult.IsAnyElementsToBePicked())
                {
                    ShowPicker(e.DropPosition, insertResult.GetElementPickerArgs());
                    return;
                }
                ApplyPlan(insertResult.GetResultingSteps());
                InitializeChildern(mInsertingIndex);
            }
        }

        /// <summary>
        /// Finishes a drop that needed a pick by inserting the chosen step at mInsertingIndex; a
        /// null pick, null result or empty result changes nothing. If the insert needs yet another
        /// pick at selection level 0 or 1, the new choices are handed back through
        /// SecondaryElementPickerArgs for the picker to show; at level 2 or higher the resulting
        /// steps are applied as they are.
        /// </summary>
        private void ElementPickerOnDone(object sender, ElementPickedEventArgs eventArgs)
        {
            IAcquisitionPlanStep newElement = eventArgs.SelectedItem;
            int index = mInsertingIndex;
            if (newElement != null)
            {
                IItemInsertResult insertResult = Manager.InsertElement(Manager.GetCurrent().GetSteps(), newElement, index);
                if (insertResult == null || (!insertResult.IsAnyStepsCreated() && !insertResult.IsAnyElementsToBePicked()))
                {
                    return;
                }

                if (insertResult.IsAnyElementsToBePicked() && eventArgs.SelectionLevel < 2)
                {
                    eventArgs.SecondaryElementPickerArgs = insertResult.GetElementPickerArgs();
                    return;
                }
                ApplyPlan(insertResult.GetResultingSteps());
                InitializeChildern(index);
            }
        }

        /// <summary>
        /// Does nothing when the manager has no current plan. Otherwise it rebuilds the items from
        /// the current steps together with the manager's verification result, then refreshes
        /// CanAcceptPlan.
        /// </summary>
        private void InitializeChildern(int indexOfStepToSelect)
        {
            if (Manager.GetCurrent() == null)
            {
                return;
            }
            
            UpdateSteps(Manager.GetCurrent().GetSteps(), Manager.Verify(),indexOfStepToSelect);

            RefreshPlanAcceptance();
        }
        public void RefreshPlanAcceptance()
        {
            OnPropertyChanged("CanAcceptPlan");
        }
        /// <summary>
        /// The getter has side effects: each read raises the manager's plate re-verification, and
        /// when there is no plan error and the current plate type is both usable and supported, it
        /// finalizes the current plan before returning true. So every binding read after
        /// RefreshPlanAcceptance may finalize the plan again.
        /// </summary>
        public bool CanAcceptPlan
        {
            get
            {
                Manager.RaiseVerifyPlatePlanHasChanged();
                if (HasPlanError || !Manager.PlateTypeSettings.CurrentPlateType.CanBeUsed || !Manager.PlateTypeSettings.CurrentPlateType.IsSupported)
                    return false;
                else
                {
                    Manager.FinalizeCurrentPlan();
                    return true;
                }
                    
            }
        }

        public void MouseDownOutsideElementPickerControl()
        {
            mPickerViewModel.IsVisible = false;
        }

        public IList<string> ListOfDefinedAcquisitionPlans { get; private set; }

        /// <summary>
        /// Unhooks and clears the old items, then wraps each step in a new item view model and
        /// hooks its four events. Selection is set only when selectedStep is above 0, so passing 0
        /// leaves every new item unselected. The error state is recomputed last because it reads
        /// the new items' IsInError.
        /// </summary>
        public void UpdateSteps(IEnumerable<IAcquisitionPlanStep> listOfSteps, bool isValid, int selectedStep)
        {
            ClearOldList();

            foreach (IAcquisitionPlanStep step in listOfSteps)
            {
                AcquisitionPlanItemViewModel item = new AcquisitionPlanItemViewModel(step, 40, 40);
                item.ItemDeleted += OnItemDeleted;
                item.ItemClicked += OnItemClicked;
                item.ItemChanged += OnItemChanged;
                item.ItemSettingsClosed += OnItemSettingsClosed;
                mListOfItems.Add(item);
            }

            mIsValidSequence = isValid;

            OnPropertyChanged("AcquisitionPlanItems");
            if (selectedStep > 0)
            {
                SelectPlanStep(selectedStep);
            }
            UpdatePlanErrorState();
        }
        /// <summary>
        /// An empty message means no error, which HasPlanError relies on. The text is the base
        /// resource followed by the incomplete-sequence part, the invalid-settings part or both;
        /// for example, a complete sequence with one child item in error gives the base text plus
        /// only the settings text.
        /// </summary>
        private void UpdatePlanErrorState()
        {
            PlanErrorMessage = string.Empty;
            bool allSettingsValid = AreSettingsValid();
            if (!mIsValidSequence || !allSettingsValid)
            {
                var message = new StringBuilder(Resources.ThePlanIsNotValid);
                if (!mIsValidSequence)
                {
                    message.Append(Resources.SequenceIsNotComplete);
                }
                if (!allSettingsValid)
                {
                    message.Append(Resources.OneOrMoreSettingsIsInvalid);
                }
                PlanErrorMessage = message.ToString();
            }
        }
        /// <summary>
        /// An ObservableCollection is created only when the field is null; normally the collection
        /// made in the constructor is returned.
        /// </summary>
        public IList<AcquisitionPlanItemViewModel> AcquisitionPlanItems
        {
            get
            {
                if (mListOfItems == null)
                {
                    mListOfItems = new System.Collections.ObjectModel.ObservableCollection<AcquisitionPlanItemViewModel>();
                }
                return mListOfItems;
            }
            
        }

        /// <summary>
        /// Assigning the same instance does nothing. Otherwise IsSelected becomes true only on the
        /// new item and false on all others before it is stored and notifications are raised;
        /// assigning null deselects every item.
        /// </summary>
        public AcquisitionPlanItemViewModel SelectedAcquisitionPlanItem
        {
            get
            {
                return mSelectedControl;
            }
            set
            {
                if (mSelectedControl == value)
                {
                    return;
                }
                foreach (AcquisitionPlanItemViewModel item in AcquisitionPlanItems)
                {
                    item.IsSelected = (item == value);
                }

                mSelectedControl = value;
                OnPropertyChanged(() => SelectedAcquisitionPlanItem);
                OnSelectedControlChanged();
            }
        }

        public IAcquisitionPlanStep GetSelectedStep()
        {
            if (mSelectedControl == null)
                return null;

            return mSelectedControl.AcquisitionPlanStep;
        }

        /// <summary>
        /// PlanChanged is raised first, and this class's own handler deletes or re-verifies, so the
        /// error message is recomputed from the items as they stand afterwards.
        /// </summary>
        private void OnPlanChanged(PlanChangedReason reason, IList<IAcquisitionPlanStep> listOfSteps)
        {
            PlanChanged?.Invoke(this, new PlanChangedEventArgs(reason, listOfSteps));
            UpdatePlanErrorState();
            
        }

        private void ClearOldList()
        {
            foreach (AcquisitionPlanItemViewModel item in AcquisitionPlanItems)
            {
                UnhookEvents(item);
            }
            AcquisitionPlanItems.Clear();
        }

        /// <summary>
        /// Detaches the four handlers hooked in UpdateSteps so discarded items no longer call back
        /// into this view model.
        /// </summary>
        private void UnhookEvents(AcquisitionPlanItemViewModel item)
        {
            item.ItemDeleted -= OnItemDeleted;
            item.ItemClicked -= OnItemClicked;
            item.ItemChanged -= OnItemChanged;
            item.ItemSettingsClosed -= OnItemSettingsClosed;
        }

        /// <summary>
        /// A sender that is not an item view model is ignored.
        /// </summary>
        private void OnItemChanged(object sender, EventArgs args)
        {
            var item = sender as AcquisitionPlanItemViewModel;
            if (item == null)
            {
                return;
            }

            OnPropertyChanged("AcquisitionPlanItems");
            //Raise the OnItemChanged event to provide the settings check after change method
            OnPlanChanged(PlanChangedReason.ItemChanged, new List<IAcquisitionPlanStep> { item.AcquisitionPlanStep });
        }

        private void OnItemClicked(object sender, EventArgs eventArgs)
        {
            CloseAllEditingExecute(sender);
        }

        private void OnItemSettingsClosed(object sender, EventArgs eventArgs)
        {
            ItemSettingsPopupDone?.Invoke(sender, new EventArgs());
        }
        /// <summary>
        /// The item leaves the local list first; the PlanChanged handler then deletes its step
        /// through the manager and rebuilds the whole list.
        /// </summary>
        private void OnItemDeleted(object sender, EventArgs eventArgs)
        {
            var item = sender as AcquisitionPlanItemViewModel;
            if (item == null)
            {
                return;
            }
            UnhookEvents(item);
            AcquisitionPlanItems.Remove(item);
            OnPlanChanged(PlanChangedReason.ItemDeleted, new List<IAcquisitionPlanStep> { item.AcquisitionPlanStep });
            OnPropertyChanged("AcquisitionPlanItems");
        }

        private void OnSelectedControlChanged()
        {
            SelectedControlChanged?.Invoke(this, new EventArgs());
        }

        internal event EventHandler<CreateElementDragDropActionEventArgs> ElementDraggedAction;

        /// <summary>
        /// Clears every insertion marker, then marks the gap: index 0 shows on the left of the
        /// first item and any other index shows on the right of the item before it, so InsertIndex
        /// 2 marks the right side of item 1. Returns true only when the drag-over handler handled
        /// the args and found the insert valid; unknown data or no handler gives false.
        /// </summary>
        public bool DragOver(IDropInfo dropInfo)
        {
            foreach (AcquisitionPlanItemViewModel item in AcquisitionPlanItems)
            {
                item.BehaviorVm.DragingOnLeft = false;
                item.BehaviorVm.DragingOnRight = false;
            }
            if (AcquisitionPlanItems.Count > 0)
            {
                if (dropInfo.InsertIndex == 0)
                {
                    AcquisitionPlanItems[0].BehaviorVm.DragingOnLeft = true;
                }
                else
                {
                    AcquisitionPlanItems[dropInfo.InsertIndex - 1].BehaviorVm.DragingOnRight = true;
                }
            }

            IAcquisitionPlanElement droppedElement = ExtractElement(dropInfo);
            
            var draggedAction = ElementDraggedAction;
            if (draggedAction == null || droppedElement == null)
            {
                return false;
            }

            var actionEventArgs = new CreateElementDragDropActionEventArgs(droppedElement, dropInfo.InsertIndex, dropInfo.DropPosition);
            draggedAction.Invoke(this, actionEventArgs);

            return (actionEventArgs.Handled && actionEventArgs.IsValid);
        }

        /// <summary>
        /// Raises the drop action, then selects the item at the insert index, falling back to the
        /// first item when the index is not below the item count.
        /// </summary>
        public void Drop(IDropInfo dropInfo)
        {
            if (ElementDropAction == null || ExtractElement(dropInfo) == null)
            {
                return;
            }

            ElementDropAction(this, new CreateElementDragDropActionEventArgs(ExtractElement(dropInfo), dropInfo.InsertIndex,
                                                                             dropInfo.DropPosition));
            SelectPlanStep(dropInfo.InsertIndex);
        }

        public void EndDrop()
        {
            foreach (AcquisitionPlanItemViewModel item in AcquisitionPlanItems)
            {
                item.BehaviorVm.DragingOnLeft = false;
                item.BehaviorVm.DragingOnRight = false;
            }
        }

        /// <summary>
        /// Inserts without dragging: it tries positions from Count + 1 down to 0 and drops at the
        /// first one the drag-over check accepts, so the position nearest the end wins. With 3
        /// items it tries 4, 3, 2, 1 and 0 in that order. The drop uses a fixed point, which is
        /// where the picker appears if a pick is needed.
        /// </summary>
        public void AutoDrop(object dropObject)
        {
            using (new WaitCursor())
            {
                IAcquisitionPlanElement element = dropObject as IAcquisitionPlanElement;
                if (element == null)
                {
                    return;
                }
                var draggedAction = ElementDraggedAction;
                if (draggedAction == null)
                {
                    return;
                }
                var droppedAction = ElementDropAction;
                if (droppedAction == null)
                {
                    return;
                }

                for (int index = AcquisitionPlanItems.Count + 1; index >= 0; index--)
                {
                    var eventArgsForDragged = new CreateElementDragDropActionEventArgs(element, index, new Point());
                    draggedAction.Invoke(this, eventArgsForDragged);
                    if (eventArgsForDragged.Handled && eventArgsForDragged.IsValid)
                    {
                        droppedAction.Invoke(this, new CreateElementDragDropActionEventArgs(element, index, new Point(200, 200)));
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Sets IsSelected on the item at index, or on the first item when index is not below the
        /// count, and does nothing on an empty list; other items keep their selection state.
        /// </summary>
        private void SelectPlanStep(int index)
        {
            if (mListOfItems.Count > index)
            {
                mListOfItems[index].IsSelected = true;
            }
            else
            {
                if (mListOfItems.Count > 0)
                {
                    mListOfItems[0].IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Accepts either an element directly or an existing plan item, whose step's ButtonElement
        /// is used; any other data gives null.
        /// </summary>
        private static IAcquisitionPlanElement ExtractElement(IDropInfo dropInfo)
        {
            IAcquisitionPlanElement res = dropInfo.Data as IAcquisitionPlanElement;
            if (res == null)
            {
                AcquisitionPlanItemViewModel dropStepItem = dropInfo.Data as AcquisitionPlanItemViewModel;
                if (dropStepItem != null)
                {
                    res = dropStepItem.AcquisitionPlanStep.ButtonElement;
                }
            }
            return res;
        }

		public bool HasPlanError { get { return !string.IsNullOrEmpty(PlanErrorMessage); } }

		public string PlanErrorMessage
		{
			get { return planErrorMessage; }
			private set
			{
                if (planErrorMessage == value)
                    return;
				planErrorMessage = value;
				OnPropertyChanged(()=>PlanErrorMessage);
			}
		}

        public FloatingElementPickerViewModel ElementPicker => mPickerViewModel;

        /// <summary>
        /// Closes editing on every item, then opens editing on the item at index; an index at or
        /// past the count is ignored.
        /// </summary>
        public void EditItem(int index)
        {
            if (mListOfItems.Count > index)
            {
                CloseAllEditingExecute(null);
                mListOfItems[index].IsEditing = true;
            }
        }

        /// <summary>
        /// False as soon as any item or any of its child items reports IsInError; true for an empty
        /// list.
        /// </summary>
        private bool AreSettingsValid()
        {
            foreach (var item in mListOfItems)
            {
                if (item.IsInError)
                    return false;

                if (item.ChildItems.Any(child => child.IsInError))
                    return false;
            }
            return true;
        }

        #region commands

        public ICommand HelpCommand { get; private set; }

        private bool CanDeleteExecute(object param)
        {
            return true;
        }

        /// <summary>
        /// A snapshot of the steps behind the current items, taken before the list is cleared.
        /// </summary>
        private IList<IAcquisitionPlanStep> GetAllSteps()
        {
            List<IAcquisitionPlanStep> resultList = new List<IAcquisitionPlanStep>();

            foreach (var item in mListOfItems)
            {
                resultList.Add(item.AcquisitionPlanStep);
            }
            return resultList;
        }

        private bool CanHelpExecute(object param)
        {
            return true;
        }

        private void HelpExecute(object param)
        {
            Trace.WriteLine(@"Help clicked");
            
            ShowHelpRequested?.Invoke(this, new HelpRequestedEventArgs("0"));
        }

        public ICommand DeleteAllCommand { get; private set; }

        /// <summary>
        /// The steps are collected before the items are cleared, since clearing would lose them;
        /// the PlanChanged handler then deletes them through the manager and rebuilds from what
        /// remains.
        /// </summary>
        private void DeleteExecute(object param)
        {
            var listToDelete = GetAllSteps();
            mListOfItems.Clear();
            OnPlanChanged(PlanChangedReason.ItemDeleted, listToDelete);
            OnPropertyChanged("AcquisitionPlanItems");
        }

        /// <summary>
        /// Every item except leaveOpen gets CloseAllEditing with leaveOpen passed on; passing null
        /// closes editing on all items.
        /// </summary>
        private void CloseAllEditingExecute(object leaveOpen)
        {
            foreach (var item in mListOfItems)
            {
                if (!item.Equals(leaveOpen))
                    item.CloseAllEditing(leaveOpen);
            }
        }

        public ICommand LoadPredefinedPlanCommand { get; private set; }

        /// <summary>
        /// A null parameter is ignored; otherwise its string form is used as the plan name.
        /// </summary>
        private void LoadPredefinedPlanExecute(object param)
        {
            if (param == null)
            {
                return;
            }
            LoadDefinedPlan(param.ToString());
        }

        private bool CanLoadPredefinedPlanExecute(object param)
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Closes any open item editor, clears the picker's secondary level, loads the primary
        /// choices and shows the picker at the given position.
        /// </summary>
        internal void ShowPicker(Point positionOffset, IFloatingElementPickerArgs elementPickerArgs)
        {
            CloseAllEditingExecute(null);

            mPickerViewModel.SetSecondaryElements(null);
            mPickerViewModel.SetPrimaryElements(elementPickerArgs);
            mPickerViewModel.Show(positionOffset.X, positionOffset.Y);
            OnPropertyChanged("AcquisitionPlanItems");
        }

    }
}
