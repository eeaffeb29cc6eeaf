/*
 * Tracks which product keys activated which entitlements. It returns the resulting sources after
 * lookups, additions and removals.
 */
using System.Collections.Generic;

namespace GALRARIX.Licensing.Hasp.ActivationHistory
{
	public interface IKeyHistory
	{
		IEnumerable<IHaspEntitlementSource> GetActivatedKeys(IEnumerable<IEntitlement> allServerNonRemoteEntitlements);
		IEnumerable<IHaspEntitlementSource> AddNewKey(string productKey, IEnumerable<IEntitlement> newEntitlements);
		IEnumerable<IHaspEntitlementSource> RemoveEntitlements(IEnumerable<IEntitlement> entitlements);
	}
}
