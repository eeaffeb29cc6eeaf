using System.Collections.Generic;

namespace SoftMaxPro.ViewController.ViewModel.Licensing
{
    /// <summary>
    /// Describes a licensing item shown in the dialog: its display name, icon path and entitlement
    /// ids.
    /// </summary>
    public class SmpLicensingMetadata
    {
        public SmpLicensingMetadata(string displayName, string iconFileLocation, IEnumerable<int> entitlementIds)
        {
            EntitlementIds = entitlementIds;
            IconFileLocation = iconFileLocation;
            DisplayName = displayName;
            // Visible by default; this is the only property callers can change later.
            IsVisible = true;
        }

        public string DisplayName { get; private set; }

        public string IconFileLocation { get; private set; }

        public IEnumerable<int> EntitlementIds { get; private set; }

        public bool IsVisible { get; set; }
    }
}
