/*
 * Wraps a fixed set of entitlements as a source that is always flagged unidentified and has no
 * activation date. Its name comes from the RemoteEntitlementTitle resource, and it returns the
 * same sequence reference passed to its constructor.
 */
using System;
using System.Collections.Generic;

namespace GALRARIX.Licensing.Hasp.ActivationHistory
{
    internal class RemoteEntitlementSource : IHaspEntitlementSource
    {
        private readonly IEnumerable<IEntitlement> _entitlements;

        public RemoteEntitlementSource(IEnumerable<IEntitlement> entitlements)
        {
            _entitlements = entitlements;
        }

        public string GetSourceName()
        {
            return Properties.Resources.RemoteEntitlementTitle;
        }

        public DateTime? GetActivatedDate()
        {
            return null;
        }

        public IEnumerable<IEntitlement> GetEntitlements()
        {
            return _entitlements;
        }

        public bool IsUnidentifiedSource
        {
            get { 
                return true;
            }
        }
    }
}
