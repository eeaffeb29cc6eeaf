/*
 * A snapshot of one entitlement source for display, built once in the constructor: its name,
 * activation date text, entitlement view models and tooltip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRARIX.Licensing.Presentation.Wpf.Properties;

namespace GALRARIX.Licensing.Presentation.Wpf.ViewModels
{
    /// <summary>
    /// View model for a key.
    /// </summary>
    internal class KeyVm : VmBase
    {
        public KeyVm(IEntitlementSource key, bool displayUnusableEntitlement)
        {
            // Usable entitlements are always listed. Unusable ones are listed only when
            // displayUnusableEntitlement is true.
            Features = key.GetEntitlements().Where(entitlement => entitlement.IsUsable() || displayUnusableEntitlement != false).Select(feature => new EntitlementVm(feature)).ToList();
            Value = key.GetSourceName();
            var when = key.GetActivatedDate();
            if (when.HasValue)
            {
                Activated = string.Format(Resources.WhenActivated, when.Value.ToShortDateString());
            }
            // With no activation date, Activated stays null and ActivateDate falls back to
            // DateTime.MinValue.
            ActivateDate = key.GetActivatedDate() ?? DateTime.MinValue;
            // All returns true for an empty list, so a key with no listed features gets the remote
            // tooltip.
            ToolTip = Features.All(vm => vm.IsRemote)
                          ? Resources.EntitlementSourceIsRemoteToolTip
                          : ToolTip = Resources.EntitlementSourceToolTip;
        }

        public IEnumerable<EntitlementVm> Features { get; private set; }
        public string Value { get; private set; }
        public string Activated { get; private set; }
        public DateTime ActivateDate { get; private set; }

        public string ToolTip { get; private set; }
    }
}
