/*
 * Builds one summary row per entitlement for a license overview from the licensing entitlements,
 * the sources that supply them, and optional aggregate metadata that folds several ids into one
 * row. Metadata changes, logon, logoff and logon failures all lead to RefreshKeys, which runs on
 * the dispatcher thread and clears Entitlements before rebuilding it. The rebuild adds the best
 * row for each metadata group, then one row for each id that no metadata claims, then alternates
 * IsEven over the visible rows, and finally flags rows that have logon failures. When several
 * entitlements match an id, a usable local one is preferred, then a usable remote one, then any
 * match.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace GALRARIX.Licensing.Presentation.Wpf.ViewModels
{
    internal class LicenseSummaryVm : EntitlementVmBase
    {
        /// <summary>
        /// This collection is not null after construction; SetEntitlementMetaDataSource replaces
        /// it.
        /// </summary>
        private ObservableCollection<EntitlementAggregateMetadata> _metadata;

        public LicenseSummaryVm()
        {
            Entitlements = new ObservableCollection<EntitlementSummaryVm>();
            _metadata = new ObservableCollection<EntitlementAggregateMetadata>();
        }

        public ObservableCollection<EntitlementSummaryVm> Entitlements { get; private set; }

        public void SetEntitlementMetaDataSource(IEnumerable<EntitlementAggregateMetadata> source)
        {
            // Detaching from the old collection stops its later changes from triggering refreshes.
            if (_metadata != null)
            {
                _metadata.CollectionChanged -= asObservable_CollectionChanged;
            }

            if (source == null)
            {
                _metadata = new ObservableCollection<EntitlementAggregateMetadata>();
            }
            else
            {
                // An ObservableCollection is used as given, so its later adds and removes trigger
                // refreshes; any other sequence is copied once, and later changes to it are not
                // seen.
                _metadata = source as ObservableCollection<EntitlementAggregateMetadata> ??
                            new ObservableCollection<EntitlementAggregateMetadata>(source);
            }

            _metadata.CollectionChanged += asObservable_CollectionChanged;
            RefreshKeys();
        }

        void asObservable_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RefreshKeys();
        }

        protected override void EntitlementLoggedOff(object sender, EntitlementStatusEventArgs e)
        {
            RefreshKeys();
        }

        protected override void EntitlementLoggedOn(object sender, EntitlementStatusEventArgs e)
        {
            RefreshKeys();
        }

        /// <summary>
        /// The LogonFailed handler moves from the old licensing object to the new one; value must
        /// not be null.
        /// </summary>
        protected override void SetLicensing(ILicensing value)
        {
            if (Licensing != null)
            {
                Licensing.LogonFailed -= LicensingOnLogonFailed;
            }

            value.LogonFailed += LicensingOnLogonFailed;
            base.SetLicensing(value);
        }

        void LicensingOnLogonFailed(object sender, LogonFailedEventArgs logonFailedEventArgs)
        {
            RefreshKeys();
        }

        protected override void RefreshKeys()
        {
            if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(RefreshKeys));
                return;
            }

            if (Licensing == null)
                return;

            RefreshKeysInternal();
        }

        /// <summary>
        /// The order matters: IsEven is assigned only after every row exists, and logon-failure
        /// flags are set on the final rows because Clear discards the earlier ones.
        /// </summary>
        void RefreshKeysInternal()
        {
            Entitlements.Clear();

            BuildEntitlementSummaries();

            BuildEntitlementSummariesWithOutMetadata();

            EvenfySummaries();

            ProcessLogonFailures();
        }

        void ProcessLogonFailures()
        {
            // ReSharper disable ReplaceWithSingleCallToFirstOrDefault
            var entitlementSummaries = Entitlements
                .Where(summaryVm => summaryVm.Entitlement != null)
                .ToList();

            // A failure is matched by identification equality, and only the first matching row is
            // flagged; rows without an Entitlement were filtered out above.
            foreach (var logonFailure in Licensing.GetLogonFailures())
            {
                var summary = entitlementSummaries
                    .Where(summaryVm => summaryVm.Entitlement.GetIdentification() == logonFailure.Identification)
                    .FirstOrDefault();
                if (summary!=null)
                {
                    summary.HasLogonFailure = true;
                    summary.LogonErrorMessage = logonFailure.LogonFailureMessage;
                }
            }
            // ReSharper restore ReplaceWithSingleCallToFirstOrDefault
        }

        void BuildEntitlementSummaries()
        {
            // The query is lazy, so GetAllEntitlements is called again for each metadata item
            // while the loop enumerates.
            var allEntitlementMetaData = _metadata
                .Select(
                    metadata =>
                    new
                        {
                            Metadata = metadata,
                            Entitlements = Licensing.GetAllEntitlements().Where(identification => metadata.RepresentsEntitlement(identification.Id))
                        });

            foreach (var metadata in allEntitlementMetaData)
            {
                // Ranking puts activated rows first, then rows without error and rows without
                // warning (false sorts before true), and then remote before local. For example, of
                // two activated candidates, the one with no warning wins.
                var summaries = metadata
                    .Entitlements.Select(
                        identification =>
                        GenerateEntitlementSummaryVm(identification, Licensing.GetAvailableEntitlements(), metadata.Metadata))
                    .OrderByDescending(vm => vm.IsActivated)
                    .ThenBy(vm => vm.HasError)
                    .ThenBy(vm => vm.HasWarning)
                    .ThenByDescending(vm => vm.IsRemote);

                // Each group adds at most one row, however many ids it matches, and no row when
                // none match.
                var entitlementSummaryVm = summaries.FirstOrDefault();
                if (entitlementSummaryVm != null)
                {
                    Entitlements.Add(entitlementSummaryVm);
                }
            }
        }

        void BuildEntitlementSummariesWithOutMetadata()
        {
            // Ids claimed by any metadata are excluded here so that they do not get a second row.
            var idsWithMetadata = _metadata.SelectMany(metadata => metadata.GetIdsRepresenting()).ToList();
            var entitlementSources = Licensing.GetAvailableEntitlements().ToList();

            foreach (var entitleId in Licensing.GetAllEntitlements().Where(identification => !idsWithMetadata.Contains(identification.Id)))
            {
                // When no metadata represents the id, a new EntitlementAggregateMetadata is built
                // from that id.
                var entitlementSummaryVm = GenerateEntitlementSummaryVm(entitleId, entitlementSources, _metadata.FirstOrDefault(entitlementMetadata => entitlementMetadata.RepresentsEntitlement(entitleId.Id)) ?? new EntitlementAggregateMetadata(entitleId));
                // The result is null when no source supplies the id and not-activated entitlements
                // are not displayed.
                if (entitlementSummaryVm != null)
                {
                    Entitlements.Add(entitlementSummaryVm);
                }
            }
        }

        void EvenfySummaries()
        {
            // The first visible row gets false, the second true, and so on; hidden rows keep their
            // old value and do not shift the pattern.
            var flip = false;
            foreach (var entitlement in Entitlements)
            {
                if (entitlement.IsVisible)
                {
                    entitlement.IsEven = flip;
                    flip = !flip;
                }
            }
        }

        EntitlementSummaryVm GenerateEntitlementSummaryVm(EntitlementIdentification entitleId, IEnumerable<IEntitlementSource> entitlementSources, EntitlementAggregateMetadata aggregateMetadata)
        {
            // Every source is flattened into triples of source name, entitlement and activation
            // date; a missing date becomes DateTime.MinValue so it sorts last in the descending
            // order below.
            var entitlements = entitlementSources.Select(
                source => new {source, sourceName = source.GetSourceName()}).Select(
                    source => new {source, actDate = source.source.GetActivatedDate() ?? DateTime.MinValue}).
                SelectMany(
                    d => d.source.source.GetEntitlements(),
                    (d, entitlement) => new {d.source.sourceName, entitlement, d.actDate})
                .ToList();

            EntitlementSummaryVm voToDisplay = null;
            // Matches sort by the entitlement's own ordering, descending, with the newer
            // activation date breaking ties.
            var entitlementsList = entitlements.Where(arg => arg.entitlement.GetIdentification() == entitleId).OrderByDescending(arg => arg.entitlement).ThenByDescending(arg => arg.actDate).ToList();
            var entitleToShow =
                entitlementsList.FirstOrDefault(arg => arg.entitlement.IsUsable() && !arg.entitlement.IsRemote()) ??
                entitlementsList.FirstOrDefault(arg => arg.entitlement.IsUsable() && arg.entitlement.IsRemote()) ??
                entitlementsList.FirstOrDefault();
            if (entitleToShow != null)
            {
                // The source name is taken from the first sorted entry whose entitlement equals
                // the chosen one.
                var name = entitlementsList.First(arg => arg.entitlement.Equals(entitleToShow.entitlement)).sourceName;
                voToDisplay = new EntitlementSummaryVm(entitleToShow.entitlement, name, aggregateMetadata);
            }
            else if (IsNotActivatedEntitlementDisplayed)
            {
                // This row carries only metadata and no Entitlement, which is why
                // ProcessLogonFailures skips rows with a null Entitlement.
                voToDisplay = new EntitlementSummaryVm(aggregateMetadata);
            }
            return voToDisplay;
        }
    }
}
