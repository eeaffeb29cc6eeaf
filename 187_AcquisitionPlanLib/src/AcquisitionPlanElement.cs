/*
 * Describes a toolbox or step button by its icon, tooltip, internal name and display name, with
 * equality defined by value. Every instance starts enabled, and only the constructor sets that
 * flag, while Icon stays publicly settable.
 */
using System.Windows.Media;

namespace AcquisitionPlanLib
{
    public sealed class AcquisitionPlanElement : IAcquisitionPlanElement
    {
        public AcquisitionPlanElement(ImageSource icon, string toolTip,string name, string displayName)
        {
            Icon = icon;
            Tooltip = toolTip;
            IsEnabled = true;
            Name = name;
            DisplayName = displayName;
        }

        public ImageSource Icon
        {
            get;
            set;
        }

        public string Tooltip
        {
            get; 
            private set;
        }

        public bool IsEnabled
        {
            get; 
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public string DisplayName
        {
            get; 
            private set;
        }

        /// <summary>
        /// Two elements are equal when Icon (compared with !=), Tooltip, IsEnabled and Name all
        /// agree. DisplayName is not compared, so elements that differ only in display text count
        /// as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            base.Equals(obj);
            var other = obj as AcquisitionPlanElement;
            if (other == null)
            {
                return false;
            }
            if (Icon != other.Icon)
            {
                return false;
            }
            if (Tooltip != other.Tooltip)
            {
                return false;
            }
            if (IsEnabled != other.IsEnabled)
            {
                return false;
            }
            if (Name != other.Name)
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            // Sums the parts so that equal elements give equal hashes. Enabled adds 1000 and a
            // null icon contributes 0.
            return (IsEnabled ? 1000 : 0) + 
                (Icon != null ? Icon.GetHashCode() : 0) + 
                Name.GetHashCode() +
                Tooltip.GetHashCode()  ;
        }
    }
}
