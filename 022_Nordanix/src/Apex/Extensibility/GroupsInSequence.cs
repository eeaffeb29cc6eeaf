/*
 * Splits a caller's List<T> into consecutive, non-overlapping groups of positions and keeps those
 * groups aligned with the list. It starts with one group spanning the whole list. SplitAt cuts
 * groups, Merge joins them, and InsertNewGroup gives default names by position. When given an
 * INotifiesOnChanges<T>, it listens for added and deleted items and grows, shrinks, shifts or
 * removes groups to match. The list is held by reference, so each method reads its Count as it is
 * at that moment.
 */
namespace Apex.Extensibility
{
    using System;
    using static Nordanix.ResourceReader.Resources;
    using System.Collections.Generic;

    /// <summary>
    /// Stores several non-overlapping adjoining items in a List as Group in one List.
    /// </summary>
    /// <typeparam name="T">Type of items in the List</typeparam>
    public class GroupsInSequence<T> : IEnumerable<GroupInSequence>
    {
        private List<T> sequence;
        private List<GroupInSequence> groups = new List<GroupInSequence>();

        public GroupsInSequence(List<T> someSequence)
        {
            sequence = someSequence;
            CreateInitialGroup();
        }

        private void CreateInitialGroup()
        {
            // An empty list gets no groups, so Count is 0 and the indexer returns null until an
            // item is added.
            if (sequence.Count == 0)
                return;
            groups.Add(new GroupInSequence(0, sequence.Count - 1));
            groups[0].Name = "Group1";
        }

        public GroupsInSequence(List<T> someSequence, INotifiesOnChanges<T> sequenceNotifier)
        {
            sequence = someSequence;
            // The handler is attached before the initial group is built and is never detached, so
            // the notifier keeps this object reachable.
            sequenceNotifier.Changed += new SequenceChangedEventHandler<T>(sequence_Changed);
            CreateInitialGroup();
        }

        private void sequence_Changed(SequenceChangedEventArgs<T> args)
        {
            SequenceChangedReason reason = args.Reason;
            switch (reason)
            {
                case SequenceChangedReason.ItemAdded:
                    if (groups.Count == 0) // sequence is empty
                    {
                        CreateInitialGroup();
                        break;
                    }
                    bool grown = false;
                    for (int i = 0; i < groups.Count; i++)
                    {
                        if (!grown)
                        {
                            // Contains is tested against the ranges as they were before the
                            // insert, and the last group takes any index past every end. With
                            // groups 0..2 and 3..5, adding two items at index 1 grows the first
                            // group to 0..4 and moves the second up to 5..7. Adding two items at
                            // index 6 instead grows the last group to 3..7.
                            if ((groups[i].Contains(args.ItemNewIndex)) || i == groups.Count - 1)
                            {
                                groups[i].Grow(args.ChangedItemsCount);
                                grown = true;
                            }
                        }
                        else
                        {
                            groups[i].MoveUp(args.ChangedItemsCount);
                        }
                    }
                    break;
                case SequenceChangedReason.ItemDeleted:
                    // The list is read after the deletion, so a list that is now empty clears
                    // every group instead of shrinking one.
                    if (sequence.Count == 0)
                    {
                        groups.Clear();
                        break;
                    }
                    bool shrunk = false;
                    GroupInSequence toRemove = null;
                    for (int i = 0; i < groups.Count; i++)
                    {
                        if (!shrunk)
                        {
                            if (groups[i].Contains(args.ItemNewIndex))
                            {
                                if (groups[i].Count > 1)
                                {
                                    groups[i].Shrink(args.ChangedItemsCount);
                                }
                                else if (groups[i].Count == 1)
                                {
                                    // A one-item group is only noted here and removed after the
                                    // loop. Removing it inside the loop would shift the next group
                                    // into the index just visited, and that group would then miss
                                    // its MoveDown.
                                    toRemove = groups[i];
                                }
                                shrunk = true;
                            }
                        }
                        else
                        {
                            // Each later group shifts down by the deleted count. For example,
                            // deleting index 3 from 0..2, 3..3, 4..6 drops the middle group and
                            // leaves 0..2, 3..5.
                            groups[i].MoveDown(args.ChangedItemsCount);
                        }
                    }
                    if (toRemove != null)
                    {
                        groups.Remove(toRemove);
                    }
                    break;
                case SequenceChangedReason.SequenceDeleted:
                    groups.Clear();
                    break;
            }
        }

        public int Count
        {
            get { return groups.Count; }
        }

        /// <summary>
        /// Returns the group's position in the group list, not the group itself, or -1 when no
        /// group covers seqIndex.
        /// </summary>
        public int GetGroupForMethodIndex(int seqIndex)
        {
            int i = 0;
            foreach (GroupInSequence grp in this)
            {
                if (grp.Contains(seqIndex))
                    return i;
                i++;
            }
            return -1;
        }

        public void SplitAt(int indexInSequence)
        {
            CheckIfSequnceIndexLegal(indexInSequence);
            GroupInSequence groupToBeSplitted = null;
            foreach (GroupInSequence grp in groups)
            {
                // Because the lower bound is strict, splitting at a group's first index finds no
                // group and returns without change.
                if ((indexInSequence > grp.StartIndex) && (indexInSequence <= grp.EndIndex))
                {
                    if ((grp.EndIndex - grp.StartIndex) < 1)    // no splitting neccessary
                        return;
                    groupToBeSplitted = grp;
                    break;
                }
            }
            if (groupToBeSplitted == null)
                return;

            // For example, group 0..5 split at 3 becomes 0..2 and 3..5. Both halves are inserted
            // at the old group's position, so list order is kept.
            GroupInSequence lowerGroup = new GroupInSequence(groupToBeSplitted.StartIndex, indexInSequence - 1);
            lowerGroup.Name = groupToBeSplitted.Name;
            GroupInSequence upperGroup = new GroupInSequence(indexInSequence, groupToBeSplitted.EndIndex);
            upperGroup.Name = string.Empty;
            int indexOfGroupToBeSplitted = groups.IndexOf(groupToBeSplitted);
            groups.Remove(groupToBeSplitted);
            InsertNewGroup(indexOfGroupToBeSplitted, lowerGroup);
            InsertNewGroup(indexOfGroupToBeSplitted + 1, upperGroup);
        }

        public void SplitAt(int indexInSequence, int numberOfMethods)
        {
            CheckIfSequnceIndexLegal(indexInSequence);
            GroupInSequence groupToBeSplitted = null;
            foreach (GroupInSequence grp in groups)
            {
                // The whole span from index to index+numberOfMethods-1 must fit inside one group
                // and must not start at that group's first index.
                if ((indexInSequence > grp.StartIndex) && ((indexInSequence + numberOfMethods - 1) <= grp.EndIndex))
                {
                    groupToBeSplitted = grp;
                    break;
                }
            }
            if (groupToBeSplitted == null)
                return;

            GroupInSequence lowerGroup = new GroupInSequence(groupToBeSplitted.StartIndex, indexInSequence - 1);
            // For example, group 0..9 with SplitAt(3, 4) becomes 0..2 and 3..6, plus 7..9 added
            // below. None of the pieces keeps the original name.
            GroupInSequence middleGroup = new GroupInSequence(lowerGroup.EndIndex + 1, indexInSequence + numberOfMethods - 1);
            int indexOfGroupToBeSplitted = groups.IndexOf(groupToBeSplitted);
            groups.Remove(groupToBeSplitted);
            InsertNewGroup(indexOfGroupToBeSplitted, lowerGroup);
            InsertNewGroup(indexOfGroupToBeSplitted + 1, middleGroup);

            if (groupToBeSplitted.EndIndex > indexInSequence + numberOfMethods - 1)  // it wasn't the last group
            {
                GroupInSequence upperGroup = new GroupInSequence(middleGroup.EndIndex + 1, groupToBeSplitted.EndIndex);
                InsertNewGroup(indexOfGroupToBeSplitted + 2, upperGroup);
            }
        }

        private void InsertNewGroup(int index, GroupInSequence grp)
        {
            groups.Insert(index, grp);
            // Only the inserted group is renamed, and it takes its zero-based position. So the
            // initial "Group1" at position 0 becomes "Group0" once it is split or merged. Names
            // that do not start with "Group" survive, and other groups are not renumbered.
            if ((grp.Name == null) || (grp.Name == string.Empty) || (grp.Name.StartsWith("Group")))
                grp.Name = string.Format("Group{0}", index);
        }

        /// <summary>
        /// The two indices may come in either order. For example, merging 2 and 0 over 0..2, 3..5,
        /// 6..8 gives one group 0..8 named Group0, and any custom names of the merged groups are
        /// lost.
        /// </summary>
        public void Merge(int firstToMerge, int lastToMerge)
        {
            CheckIfGroupIndexLegal(firstToMerge);
            CheckIfGroupIndexLegal(lastToMerge);
            if (firstToMerge == lastToMerge)
                return;
            int _min = Math.Min(firstToMerge, lastToMerge);
            int _max = Math.Max(firstToMerge, lastToMerge);

            GroupInSequence newGroup = new GroupInSequence(groups[_min].StartIndex, groups[_max].EndIndex);
            groups.RemoveRange(_min, _max - _min + 1);
            InsertNewGroup(_min, newGroup);
        }

        public void MergeAll()
        {
            // With no groups, the check on index 0 throws ArgumentException. With one group, the
            // call returns without change.
            Merge(0, Count - 1);
        }

        public GroupInSequence this[int index]
        {
            get
            {
                // An index at or past Count gives null, but a negative index reaches List<T> and
                // throws ArgumentOutOfRangeException.
                if (index >= groups.Count)
                    return null;
                else
                    return groups[index];
            }
        }

        private void CheckIfGroupIndexLegal(int index)
        {
            if ((index < 0) || (index >= groups.Count))
                throw new ArgumentException(Text.GetText("GroupsInSequence_There_is_no_group_in_the_sequence_with_that_index"));
        }

        private void CheckIfSequnceIndexLegal(int index)
        {
            if ((index < 0) || (index >= sequence.Count))
                throw new ArgumentException(Text.GetText("GroupsInSequence_There_is_no_Method_in_the_sequence_with_that_index"));
        }

        #region IEnumerable<GroupInSequence> Members

        /// <summary>
        /// This hands out the live list's enumerator, so splitting or merging during a foreach over
        /// this object throws InvalidOperationException.
        /// </summary>
        public IEnumerator<GroupInSequence> GetEnumerator()
        {
            return groups.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return groups.GetEnumerator();
        }

        #endregion
    }
}
