/*
 * Base for plan elements shown as buttons: it holds an icon, tooltip, internal name and display
 * name, and defines equality over the icon, tooltip, enabled flag and name. Read type elements
 * derive from it and pass one shared static icon per class, so instances of the same class compare
 * equal.
 */
using System.Windows.Media;
using AcquisitionPlanLib;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Properties;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements
{
    public class BaseMaxlineElement : IAcquisitionPlanElement
    {
        /// <summary>
        /// IsEnabled starts true and has a private setter, so no shown code ever makes an element
        /// disabled.
        /// </summary>
        internal BaseMaxlineElement(ImageSource icon, string toolTip, string name, string displayName)
        {
            Icon = icon;
            Tooltip = toolTip;
            IsEnabled = true;
            Name = name;
            DisplayName = displayName;
        }

        public ImageSource Icon { get; set; }
        public string Tooltip { get; private set; }
        public bool IsEnabled { get; private set; }
        public string Name { get; private set; }
        /// <summary>
        /// DisplayName is settable but is left out of both Equals and GetHashCode, so two elements
        /// that differ only in DisplayName count as equal.
        /// </summary>
        public string DisplayName { get; set; }

        #region Equality Members

        public override bool Equals(object obj)
        {
            base.Equals(obj);

            var other = obj as BaseMaxlineElement;
            if (other == null)
                return false;

            // Each concrete element class passes a single static ImageSource to this base, so two
            // instances of the same class share one Icon object and pass this check.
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

        /// <summary>
        /// Hashes the same four values that Equals compares, so equal elements get equal hashes;
        /// for example, an enabled element with a null Icon hashes to 1000 plus the hashes of Name
        /// and Tooltip.
        /// </summary>
        public override int GetHashCode()
        {
            return (IsEnabled ? 1000 : 0) +
                   (Icon != null ? Icon.GetHashCode() : 0) +
                   Name.GetHashCode() +
                   Tooltip.GetHashCode();
        }

        #endregion
    }
}
