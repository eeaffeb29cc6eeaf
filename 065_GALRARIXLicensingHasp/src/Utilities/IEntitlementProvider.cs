/*
 * Reads entitlements from HASP sessions or from all keys. It also stores the day threshold for
 * time-based licenses.
 */
using System.Collections.Generic;

namespace GALRARIX.Licensing.Hasp.Utilities
{
	internal interface IEntitlementProvider
	{
		Entitlement GetEntitlementFromLoggedInSession(IHaspInstanceWrapper hasp, Entitlement entitlement = null);
		IEnumerable<Entitlement> GetAllEntitlement(IStaticHaspWrapper staticHaspWrapper, bool filterOnScope);

		void SetTimeBasedDaysRemaining(double days);
		double GetTimeBasedDaysRemaining();
	}
}
