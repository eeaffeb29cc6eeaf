/*
 * Top-level container of GroupType lists plus the last color used. It gives a flat view of every
 * group, looks up a group by Id across all types, moves a group between types by type name, and
 * deep-clones the whole set through GroupHierarchyCloneManager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace GALRARIX.PlateMapModel
{
    public class GroupTypes
    {
        private Collection<GroupType> mGroupTypeCollection = new Collection<GroupType>();
        public GroupTypes()
        {

        }
        /// <summary>
        /// Keeps the passed collection itself rather than a copy, so later changes the caller makes
        /// to that collection show up here.
        /// </summary>
        public GroupTypes(Collection<GroupType> groupTypeCollection, Color lastColor)
        {
            mGroupTypeCollection = groupTypeCollection;
            ColorLastUsed = lastColor;
        }
       
        /// <summary>
        /// Builds a new list on every read by joining each type's group snapshot in collection
        /// order.
        /// </summary>
        public IEnumerable<Group> AllGroups
        {
            get
            {
                List<Group> groups = new List<Group>();
                foreach (GroupType groupType in GroupTypeCollection)
                {
                    groups.AddRange(groupType.Groups);
                }

                return groups;
            }
        }

        public Collection<GroupType> GroupTypeCollection
        {
            get { return mGroupTypeCollection; }
        }

        /// <summary>
        /// Returns the first match in collection order, or null if no type holds the Id.
        /// </summary>
        public Group GetGroup(Guid guid)
        {
            foreach (var groupType in GroupTypeCollection)
            {
                var group = groupType.GetGroup(guid);
                if (group != null)
                {
                    return group;
                }
            }
            return null;
        }

        /// <summary>
        /// Type names must match exactly, and if two types share a name the last one wins. Nothing
        /// happens when either name is not found or the group is not in the old type. When both
        /// names are the same, the group is removed and re-added to that type, ending up last in
        /// its list.
        /// </summary>
        public void MoveGroup(Group group, string oldGroupTypeName, string newGroupTypeName)
        {
            GroupType oldGroupType = null;
            GroupType newGroupType = null;

            foreach (var groupType in GroupTypeCollection)
            {
                if (groupType.TypeName == oldGroupTypeName)
                    oldGroupType = groupType;

                if (groupType.TypeName == newGroupTypeName)
                    newGroupType = groupType;
            }

            if (oldGroupType != null && newGroupType != null)
                oldGroupType.MoveGroupTo(group, newGroupType);
        }
        public Color ColorLastUsed { get; set; }

        /// <summary>
        /// Fills a new collection instead of using the two-argument constructor, so the clone never
        /// shares mGroupTypeCollection with this instance.
        /// </summary>
        public GroupTypes Clone(GroupHierarchyCloneManager cloneManager)
        {
            GroupTypes cloneGroupTypeCollection = new GroupTypes();
            
            foreach (GroupType group in mGroupTypeCollection)
            {
                cloneGroupTypeCollection.mGroupTypeCollection.Add(group.Clone(cloneManager) as GroupType);
            }
            cloneGroupTypeCollection.ColorLastUsed = ColorLastUsed;

            return cloneGroupTypeCollection;
        }
    }
}
