/*
 * Holds one fixed group of entitlements with its source name and optional activation date, and
 * returns them through the source interface's getters. The flag marks a source that could not be
 * identified and defaults to false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRARIX.Licensing.Hasp.ActivationHistory
{
    class EntitlementSource : IHaspEntitlementSource
    {
       
        readonly string _sourceName;
        readonly DateTime? _activated;
        readonly IEnumerable<IEntitlement> _entitlements ;

        public EntitlementSource( string sourceName,
                                  DateTime? activated,
                                  IEnumerable<IEntitlement> entitlements,
                                  bool isUnidentifiedSource = false )
        {
            IsUnidentifiedSource = isUnidentifiedSource;

            // Copying into a list fixes the contents here, so a lazy query passed in is evaluated
            // only once.
            _entitlements = entitlements.ToList();
            _activated = activated;
            _sourceName = sourceName;
        }
       
        public string GetSourceName()
        {
            return _sourceName;
        }

        public DateTime? GetActivatedDate()
        {
            return _activated;
        }

        public IEnumerable<IEntitlement> GetEntitlements()
        {
            return _entitlements;
        }

        public bool IsUnidentifiedSource { get; private set; }
    }
}    
