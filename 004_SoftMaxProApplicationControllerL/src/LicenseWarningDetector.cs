/*
 * Decides whether any licensed feature group is in a warning state. On each call it flattens the
 * entitlements from every activation source into one list and checks each metadata group against
 * that list. The result is true as soon as one group warns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRARIX.Licensing;
using SoftMaxPro.ViewController.ViewModel.Licensing;

namespace SoftMaxPro.ApplicationController.Licensing
{
    internal sealed class LicenseWarningDetector
    {
        private readonly ILicensing _license;
        private readonly IEnumerable<SmpLicensingMetadata> _metadata;

        public LicenseWarningDetector(ILicensing license, IEnumerable<SmpLicensingMetadata> metadata)
        {
            _license = license;
            // The sequence is held by reference, so entries added later to the passed list are
            // included in later checks.
            _metadata = metadata;
        }

        /// <summary>
        /// Determines if there are any licenses that are in the warning state.
        /// </summary>
        /// <returns>true if any license found with warning, otw false</returns>
        public bool AnyLicenseWithWarnings()
        {
            var activationEntitlementSources = _license.GetAvailableEntitlements();

            var allEntitlements =
                activationEntitlementSources.SelectMany(source => source.GetEntitlements()).ToList();

            var hasAny = _metadata.Select(metadata => MetadataHasWarning(allEntitlements, metadata)).Any(g=>g);

            return hasAny;
        }

        private static bool MetadataHasWarning(IEnumerable<IEntitlement> allEntitlements,
            SmpLicensingMetadata metadata)
        {
            var filteredEntitlements =
                allEntitlements.Where(
                    entitlement => metadata.EntitlementIds.Contains(entitlement.GetIdentification().Id))
                    .Where(entitlement => entitlement.IsUsable()).ToList();


            // A group with no usable matching entitlement never counts as warning.
            if (!filteredEntitlements.Any())
            {
                return false;
            }

            // A group warns only if all its usable entitlements warn: with one warning and one
            // healthy entitlement the result is false.
            var hasAll = filteredEntitlements.All(entitlement => entitlement.IsInWarningState());

            return hasAll;
        }
    }
}
