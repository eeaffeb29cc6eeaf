/*
 * Holds a named list of groups and controls their membership. Groups can be added, removed (which
 * first deletes their samples), moved to another GroupType, looked up by Id and deep-cloned
 * through a shared GroupHierarchyCloneManager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GALRARIX.PlateMapModel
{
    public class GroupType : IDisposable
    {
        private Collection<Group> mGroups = new Collection<Group>();
        public GroupType(string typeName)
        {
            TypeName = typeName;
        }
        public string TypeName { get; set; }
        public Collection<Group> Groups
        {
            // Returns a new collection on each call, so adding to or removing from it does not
            // change mGroups; AddGroup and RemoveGroup change the real list.
            get { return new Collection<Group>(mGroups.ToArray()); }
        }

        public void AddGroup(Group group)
        {
            mGroups.Add(group);
        }

        /// <summary>
        /// Does nothing for a group that is not in this type. Otherwise the group's samples are
        /// deleted before it leaves the list.
        /// </summary>
        public void RemoveGroup(Group group)
        {
            if (mGroups.Contains(group))
            {
                group.DeleteAllSamples();
                mGroups.Remove(group);
            }
        }

        /// <summary>
        /// Only moves a group that this type holds, and the group is appended to the end of the
        /// target type's list.
        /// </summary>
        public void MoveGroupTo(Group group, GroupType newGroupType)
        {
            if (mGroups.Contains(group))
            {
                mGroups.Remove(group);
                newGroupType.AddGroup(group);
            }
        }
        /// <summary>
        /// Searches linearly in insertion order and returns null when no group has the Id.
        /// </summary>
        public Group GetGroup(Guid guid)
        {
            foreach (var group in mGroups)
            {
                if (group.Id == guid)
                {
                    return group;
                }
            }
            return null;
        }
        public object Clone(GroupHierarchyCloneManager cloneManager)
        {
            var cloneGroupType = new GroupType(TypeName);
            if (mGroups.Count > 0)
            {
                foreach (var group in mGroups)
                {
                    cloneGroupType.AddGroup(group.Clone(cloneManager) as Group);
                }
            }
            return cloneGroupType;
        }

        /// <summary>
        /// Only empties the list; the groups themselves are not disposed.
        /// </summary>
        public void Dispose()
        {
            mGroups.Clear();
        }
    }
}
