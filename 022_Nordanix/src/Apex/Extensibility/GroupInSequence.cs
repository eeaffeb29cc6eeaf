/*
 * Represents one contiguous run of list positions as an inclusive start index, an end index and a
 * name. Its methods shift or resize that run when the list around it changes. Each of them rejects
 * a negative amount with a localized ArgumentException and applies no other bounds.
 */
namespace Apex.Extensibility
{
    using System;
    using static Nordanix.ResourceReader.Resources;

    /// <summary>
    /// It groups adjoining items in a List.
    /// </summary>
    public class GroupInSequence
    {
        private string name;
        private int start;
        private int end;

        public GroupInSequence(int startIndex, int endIndex)
        {
            start = startIndex;
            end = endIndex;
        }

        public int StartIndex
        {
            get { return start; }
        }

        public int EndIndex
        {
            get { return end; }
        }

        /// <summary>
        /// Both ends are inclusive, so a group spanning 2..4 has Count 3, and a group of one item
        /// has start equal to end.
        /// </summary>
        public int Count
        {
            get
            {
                return end - start + 1;
            }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public bool Contains(int index)
        {
            if ((index >= start) && (index <= end))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Moving up raises both indices, toward the end of the list: 2..4 moved up by 3 becomes
        /// 5..7.
        /// </summary>
        public void MoveUp(int positions)
        {
            if (positions < 0)
                throw new ArgumentException(Text.GetText("GroupInSequence_Parameter_for_MoveUp_can_not_be_negative"));
            start += positions;
            end += positions;
        }

        public void MoveDown(int positions)
        {
            if (positions < 0)
                throw new ArgumentException(Text.GetText("GroupInSequence_Parameter_for_MoveDown_can_not_be_negative"));
            start -= positions;
            end -= positions;
        }

        /// <summary>
        /// Only the end index moves. Grow(2) turns 2..4 into 2..6, and Shrink(2) turns it back.
        /// </summary>
        public void Grow(int positions)
        {
            if (positions < 0)
                throw new ArgumentException(Text.GetText("GroupInSequence_Parameter_for_Grow_can_not_be_negative"));
            end += positions;
        }

        public void Shrink(int positions)
        {
            if (positions < 0)
                throw new ArgumentException(Text.GetText("GroupInSequence_Parameter_for_Shrink_can_not_be_negative"));
            end -= positions;
        }
    }
}
