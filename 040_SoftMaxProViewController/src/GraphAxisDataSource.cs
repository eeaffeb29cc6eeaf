/*
 * Identifies a graph axis data source by a group column and its group section, with value equality
 * over both so that equal pairs match in dictionaries and comparisons.
 */
using GALRARIX.PlateMapModel;

namespace SoftMaxPro.ViewController
{
    public class GraphAxisDataSource
    {
        public GroupColumn Column { get; set; }
        public GroupSection GroupSection { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // An exact type match is required, so an instance of a derived class never equals a
            // plain instance.
            if (obj.GetType() != typeof (GraphAxisDataSource))
                return false;
            return Equals((GraphAxisDataSource) obj);
        }

        public bool Equals(GraphAxisDataSource other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // The static object.Equals treats two null members as equal and a null against a
            // non-null member as unequal.
            return Equals(other.Column, Column) && Equals(other.GroupSection, GroupSection);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the two member hashes; for example, hashes 2 and 5 give (2*397)^5 =
                // 794^5 = 799, and a null member counts as 0.
                return ((Column != null ? Column.GetHashCode() : 0)*397) ^ (GroupSection != null ? GroupSection.GetHashCode() : 0);
            }
        }
        
        public override string ToString()
        {
            // Only the column's text is shown; the group section is not included.
            return Column.ToString();
        }
    }
}
