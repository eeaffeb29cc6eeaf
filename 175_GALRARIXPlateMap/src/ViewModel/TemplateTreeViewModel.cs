/*
 * Builds the group tree shown beside a template plate by wrapping each GroupType in a
 * GroupTypeViewModel, and keeps that tree, the assignment panel and the plate view model in step.
 * Tree clicks arrive through SetSelectedGroup, which shows the panel and hands the chosen group to
 * the assignment panel. Plate clicks arrive through OnWellSelectionChanged, which either hides the
 * panel for a blank well or selects the group of the well's sample. IsWellSelectionHandling is
 * true only during a plate-driven update, and SetSelectedGroup checks it. UpdateView re-raises the
 * command-availability properties whenever group selection changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using GALRARIX.PlateMapModel;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.PlateMap.Properties;
using System.Collections.Specialized;

namespace GALRARIX.PlateMap.ViewModel
{
    /// <summary>
    /// View Model containing all Group Type.
    /// </summary>
    public class TemplateTreeViewModel : NodeModel
    {
        #region Fields

        private AssignmentPanelViewModel mAssignmentPanelViewModel;

        private readonly TemplateType mTemplateType;

        private ObservableCollection<GroupTypeViewModel> mGroupTypesViewModel = new ObservableCollection<GroupTypeViewModel>();

        private bool mIsPanelHidden = true;

        private bool mIsGroupSelected;

        private TemplatePlateViewModel mTemplatePlateViewModel;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateTreeViewModel" /> class.
        /// </summary>
        /// <param name="groupTypes">Group Type collection.</param>
        /// <param name="assignmentPanelViewModel">Assignment Pannel View Model.</param>
        /// <param name="templatePlateViewModel">Template Plate View Model.</param>
        public TemplateTreeViewModel(Collection<GroupType> groupTypes, AssignmentPanelViewModel assignmentPanelViewModel, TemplatePlateViewModel templatePlateViewModel)
        {
            // A null collection leaves the tree with no group types rather than failing.
            if (groupTypes != null)
            {
                foreach (GroupType groupType in groupTypes)
                {
                    this.mGroupTypesViewModel.Add(new GroupTypeViewModel(groupType));
                }
            }

            this.mTemplateType = templatePlateViewModel.TemplateType;
            this.mAssignmentPanelViewModel = assignmentPanelViewModel;
            this.mTemplatePlateViewModel = templatePlateViewModel;
            // The plate view model calls OnWellSelectionChanged each time a well selection
            // completes.
            this.mTemplatePlateViewModel.SubscribeWellSelectionChangedEvent(this.OnWellSelectionChanged);

            // This runs the setter below, so assignmentPanelViewModel must be non-null before it.
            IsPanelHidden = true;
            UpdateView();
        }

        #endregion

        #region Properties

        public TemplateType TemplateType
        {
            get { return mTemplateType; }
        }

        public override string Name
        {
            get { return Resources.TemplateTreeViewModel; }
            // The setter ignores its value, so the name always comes from the resources.
            set { }
        }

        public ObservableCollection<GroupTypeViewModel> GroupTypes
        {
            get { return this.mGroupTypesViewModel; }
        }

        public bool IsPanelHidden
        {
            get { return mIsPanelHidden; }
            set
            {
                mIsPanelHidden = value;

                // Hiding clears every selection in the tree and hides the assignment panel.
                // Setting false only stores the value and notifies; it does not reopen the panel.
                if (mIsPanelHidden)
                {
                    this.UnselectAll();
                    mAssignmentPanelViewModel.IsPanelHidden = true;
                }

                OnPropertyChanged("IsPanelHidden");
            }
        }

        public bool IsGroupSelected
        {
            get { return mIsGroupSelected; }
            set
            {
                mIsGroupSelected = value;
                // IsDeleteGroupPossible and IsEditGroupPossible derive from this flag, so the view
                // must be told to re-read them.
                UpdateView();
            }
        }

        public bool IsAddGroupPossible
        {
            get { return mAssignmentPanelViewModel.IsAddDeleteGroupPossible; }
        }

        public bool IsDeleteGroupPossible
        {
            // Both conditions must hold. If the panel allows add/delete but only a group type node
            // is selected, delete stays disabled.
            get { return mAssignmentPanelViewModel.IsAddDeleteGroupPossible && IsGroupSelected; }
        }

       
        public bool IsEditGroupPossible
        {
            get { return mAssignmentPanelViewModel.IsEditGroupPossible && IsGroupSelected; }
        }

        #endregion

        #region PublicMethods

        public void Select(Group group)
        {
            foreach (GroupTypeViewModel viewModel in this.mGroupTypesViewModel)
            {
                // The search stops at the first group type that reports it found and selected the
                // group.
                if (viewModel.Select(group))
                    break;
            }
        }

        public void SetSelectedGroup(GroupTreeItemViewModel selectedItemInGroupTree)
        {
            if (selectedItemInGroupTree == null)
            {
                // Panel visibility is left as it was; only the group commands are disabled.
                IsGroupSelected = false;
                return;
            }

            // The exact type is compared, so a subclass of either view model matches neither
            // branch and changes nothing.
            if (selectedItemInGroupTree.GetType() == typeof(GroupViewModel))
            {
                GroupViewModel selectedGroupViewModel = selectedItemInGroupTree as GroupViewModel;
                IsPanelHidden = false;
                IsGroupSelected = true;
                mAssignmentPanelViewModel.SelectedGroupViewModel = selectedGroupViewModel;
                // When the selection came from a plate well, the plate's current name/description
                // view is kept instead of forcing sample names back on.
                if(!IsWellSelectionHandling)
                    mTemplatePlateViewModel.IsSampleNameSelected = true;
            }
            else if (selectedItemInGroupTree.GetType() == typeof(GroupTypeViewModel))
            {
                // A group type node shows the panel but leaves delete and edit disabled.
                IsPanelHidden = false;
                IsGroupSelected = false;
            }
        }

        public void MoveGroupNode(GroupViewModel groupViewModel, string oldGroupTypeName, string newGroupTypeName)
        {
            GroupTypeViewModel oldGroupTypeViewModel = null;
            GroupTypeViewModel newGroupTypeViewModel = null;
            foreach (GroupTypeViewModel groupTypeViewModel in this.mGroupTypesViewModel)
            {
                if (groupTypeViewModel.Name == oldGroupTypeName)
                {
                    oldGroupTypeViewModel = groupTypeViewModel;
                }

                if (groupTypeViewModel.Name == newGroupTypeName)
                {
                    newGroupTypeViewModel = groupTypeViewModel;
                }
            }

            // If either name is not found, nothing is moved.
            if (oldGroupTypeViewModel != null && newGroupTypeViewModel != null)
            {
                oldGroupTypeViewModel.MoveGroupViewModelTo(groupViewModel, newGroupTypeViewModel);
            }
        }

        #endregion

        #region PublicMethod

        #region IDisposable methods
        public override void SubscribeToItemsCollectionChanged()
        {
            this.mGroupTypesViewModel.CollectionChanged += new NotifyCollectionChangedEventHandler(ItemsCollectionChanged);
        }

        public override void UnsubscribeToItemsCollectionChanged()
        {
            // A fresh delegate still removes the earlier one, because delegates compare equal by
            // target and method.
            this.mGroupTypesViewModel.CollectionChanged -= new NotifyCollectionChangedEventHandler(ItemsCollectionChanged);

        }
        #endregion

        #endregion

        #region PrivateMethods
            
        
        internal void UnselectAll()
        {
            foreach (GroupTypeViewModel viewModel in this.mGroupTypesViewModel)
            {
                viewModel.UnselectAll();
                viewModel.IsSelected = false;
            }
            // The root node's own selection is cleared as well as its children's.
            this.IsSelected = false;
        }

        private void OnWellSelectionChanged(object sender, SelectedWellEventArgs e)
        {
            IsWellSelectionHandling = true;
           
            // A blank well hides the panel. A sample well selects its group. A well with no
            // assignment leaves the tree as it is, but SetSample still runs in every case.
            if (e.IsSelectedWellBlank)
            {
                IsPanelHidden = true;
                IsGroupSelected = false;
            }
            else if (e.SelectedWellSample != null)
            {
                // select the corresponding group tree
                Select(e.SelectedWellSample.Group);
            }
            mAssignmentPanelViewModel.SetSample();
            IsWellSelectionHandling = false;
        }

        public bool IsWellSelectionHandling { get; private set; }

        #endregion

        #region Methods
        public GroupViewModel GetGroupViewModel(Group group)
        {
            foreach (GroupTypeViewModel viewModel in this.mGroupTypesViewModel)
            {
                // Groups are matched by name only. The first group type holding that name wins,
                // and group must not be null.
                GroupViewModel viewModelToReturn = viewModel.GetGroupViewModelByGroupName(group.Name);
                if (viewModelToReturn != null)
                {
                    return viewModelToReturn;
                }
            }
            return null;
        }

        public void UpdateView()
        {
            // These notifications are raised even when the values have not changed.
            OnPropertyChanged("IsGroupSelected");
            OnPropertyChanged("IsAddGroupPossible");
            OnPropertyChanged("IsDeleteGroupPossible");
            OnPropertyChanged("IsEditGroupPossible");
        }

        #endregion

       
    }
}
