/*
 * Wraps a GroupType model as a tree node whose children are GroupViewModel wrappers, one for each
 * model group, built in the constructor in the model's order. Adding and deleting change the model
 * and the wrapper list together, so the two lists stay index-aligned, which Select relies on.
 * HasChild is recomputed after each change, and a group that is added or moved is selected as if
 * its header bar had been clicked.
 */
namespace GALRARIX.PlateMap.ViewModel
{
    using System;
    using System.Collections.ObjectModel;

    using GALRARIX.PlateMapModel;
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

    public class GroupTypeViewModel : GroupTreeItemViewModel
    {
        private GroupType mGroupType;

        /// <summary>
        /// Child wrappers; index i here matches the model's Groups[i] as long as changes go through
        /// AddGroup and DeleteGroup, since both sides append or remove the same item.
        /// </summary>
        private ObservableCollection<GroupViewModel> mGroupViewModels = new ObservableCollection<GroupViewModel>();

        public GroupTypeViewModel(GroupType groupType)
        {
            this.mGroupType = groupType;
            foreach (Group group in groupType.Groups)
            {
                this.mGroupViewModels.Add(new GroupViewModel(group));
            }

            // HasChild is not set here, so it keeps its default until a group is added, deleted or
            // moved, even when the model already holds groups.
            this.IsGroupType = true;
        }

        /// <summary>
        /// Reads and writes the model's TypeName directly and raises no change notice.
        /// </summary>
        public override string Name
        {
            get
            {
                return this.mGroupType.TypeName;
            }
            set
            {
                this.mGroupType.TypeName = value;
            }
        }

        /// <summary>
        /// A live count of the wrappers; no change notice is raised when it changes.
        /// </summary>
        public int GroupNumber
        {
            get
            {
                return this.mGroupViewModels.Count;
            }
        }

        public ObservableCollection<GroupViewModel> Groups
        {
            get
            {
                return this.mGroupViewModels;
            }
        }

        /// <summary>
        /// The model is updated first and the wrapper second, so both lists grow at the same index;
        /// the new group is then selected with no modifier key.
        /// </summary>
        public void AddGroup(GroupViewModel groupViewModel)
        {
            this.mGroupType.AddGroup(groupViewModel.Group);
            this.mGroupViewModels.Add(groupViewModel);
            this.HasChild = true;
            groupViewModel.SelectSection(ClickedOn.HeaderBar, 
                                         KeyboardKeyPressed.None, 
                                         0);
        }

        public void DeleteGroup(GroupViewModel groupViewModel)
        {
            this.mGroupType.RemoveGroup(groupViewModel.Group);
            this.mGroupViewModels.Remove(groupViewModel);
            // Recomputed rather than set to false, because other groups may remain.
            this.HasChild = this.Groups.Count > 0;
        }

        // This function should update the group to a new group type
        public void MoveGroupViewModelTo(GroupViewModel groupViewModel, GroupTypeViewModel newGroupTypeViewModel)
        {
            // Takes the wrapper out of this list and appends it to the target's list, recomputing
            // HasChild on both sides, then selects the moved group.
            this.mGroupViewModels.Remove(groupViewModel);
            this.HasChild = this.Groups.Count > 0;
            newGroupTypeViewModel.mGroupViewModels.Add(groupViewModel);
            newGroupTypeViewModel.HasChild = newGroupTypeViewModel.Groups.Count > 0;
            groupViewModel.SelectSection(ClickedOn.HeaderBar, 
                                         KeyboardKeyPressed.None, 
                                         0);
        }

        /// <summary>
        /// Matching ignores case under the invariant culture; the first match wins, and null is
        /// returned when none matches.
        /// </summary>
        public GroupViewModel GetGroupViewModelByGroupName(string name)
        {
            foreach (GroupViewModel groupViewModel in this.mGroupViewModels)
            {
                if (groupViewModel.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return groupViewModel;
                }
            }

            return null;
        }

        /// <summary>
        /// Picks a neighbour: with [A, B, C], passing A gives B and passing C gives B; with one
        /// group or none it gives null. The group passed in must be in this list.
        /// </summary>
        public GroupViewModel GetNextGroupToBeSelected(GroupViewModel groupViewModel)
        {
            if (this.mGroupViewModels.Count > 1)
            {
                var index = this.mGroupViewModels.IndexOf(groupViewModel);
                if (index == 0)
                {
                    index++;
                }
                else
                {
                    index--;
                }

                return this.mGroupViewModels[index];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The index must be in range, or the collection indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public GroupViewModel GetGroupViewModel(int index)
        {
            return this.mGroupViewModels[index];
        }

        /// <summary>
        /// Finds the position in the model's list and uses it on the wrapper list, which depends on
        /// the two lists being in the same order; returns false when the group isn't in this type.
        /// </summary>
        public bool Select(Group group)
        {
            int index = this.mGroupType.Groups.IndexOf(group);
            if (index != -1)
            {
                this.mGroupViewModels[index].SelectSection(ClickedOn.HeaderBar, 
                                                           KeyboardKeyPressed.None, 
                                                           0);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only clears IsSelected on each wrapper; nothing else is reset.
        /// </summary>
        public void UnselectAll()
        {
            foreach (var groupViewModel in this.mGroupViewModels)
            {
                groupViewModel.IsSelected = false;                
            }
        }

        /// <summary>
        /// Pair with UnsubscribeToItemsCollectionChanged; subscribing twice attaches the handler
        /// twice.
        /// </summary>
        public override void SubscribeToItemsCollectionChanged()
        {
            this.mGroupViewModels.CollectionChanged += this.ItemsCollectionChanged;
        }

        public override void UnsubscribeToItemsCollectionChanged()
        {
            this.mGroupViewModels.CollectionChanged -= this.ItemsCollectionChanged;
        }
    }
}
