using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRARIX.Licensing.Presentation.Wpf
{
    /// <summary>
    /// Metadata about an entitlement that may represent multiple internal entitlements.
    /// Used by the UI to display entitlements in a useful way, independent of license model.
    /// </summary>
    public class EntitlementAggregateMetadata : ViewModels.VmBase
    {
        private readonly List<int> _ids;
        private string _description;
        private bool _isVisible;

        /// <summary>
        /// Fallback used when no metadata was supplied for an id. It uses the entitlement's own
        /// name, a single id and no icon.
        /// </summary>
        internal EntitlementAggregateMetadata(EntitlementIdentification id)
            : this(id.Name, id.Id, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntitlementAggregateMetadata"/> class.
        /// </summary>
        /// <param name="displayName">The name to display.</param>
        /// <param name="entitlementId">Source entitlement.</param>
        /// <param name="iconLocation">The icon location.</param>
        public EntitlementAggregateMetadata (string displayName, int entitlementId, string iconLocation = null )
            : this(displayName, new[] {entitlementId}, iconLocation)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="EntitlementAggregateMetadata"/> class.
        /// </summary>
        /// <param name="displayName">The name to display.</param>
        /// <param name="entitlementIds">The ids of entitlements the aggregate represents.</param>
        /// <param name="iconLocation">The icon location.</param>
        public EntitlementAggregateMetadata(string displayName, IEnumerable<int> entitlementIds,
                                            string iconLocation = null)
        {
            // New instances are always visible. Summary view models copy this value and then
            // follow changes to it.
            DisplayName = displayName;
            IconLocation = iconLocation ?? string.Empty;
            // The ids are copied into a new list, so later changes to the caller's sequence do not
            // affect this object. Duplicate ids are kept.
            _ids = new List<int>(entitlementIds);
            IsVisible = true;
        }

        internal bool RepresentsEntitlement(int id)
        {
            return _ids.Contains(id);
        }

        /// <summary>
        /// Gets the ids representing.
        /// </summary>
        public IEnumerable<int> GetIdsRepresenting()
        {
            // Returns the internal list itself, not a copy.
            return _ids;
        }
        /// <summary>
        /// Gets the name of the display.
        /// </summary>
        public string DisplayName { get; protected set; }
        /// <summary>
        /// Gets the icon location.
        /// </summary>
        public string IconLocation { get; protected set; }
        /// <summary>
        /// Description of the entitlement.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description == value) return;
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Determines whether or not the page is visible (appears in Entitlements view) or not. (hidden/visible)
        /// </summary>
        /// <value><c>True</c> if visible; otherwise, <c>False</c>.</value>
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible == value) return;
                _isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }
    }
}
