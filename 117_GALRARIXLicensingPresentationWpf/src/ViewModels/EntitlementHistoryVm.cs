/*
 * Builds a per-key history list of entitlements from the licensing object, marks which features
 * are currently logged on, and can also list entitlement names that no usable feature covers.
 * RefreshKeys moves the work onto the WPF dispatcher thread when it is called from another thread,
 * and RefreshKeysInternal then clears and rebuilds Keys, applies the current logon tokens and
 * fills Available. Logon and logoff events set IsLoggedIn on the matching feature view models in
 * Keys, so they only reach features loaded by the last refresh. A LicensingException is turned
 * into ErrorMessage rather than propagated.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;

namespace GALRARIX.Licensing.Presentation.Wpf.ViewModels
{
    internal class EntitlementHistoryVm : EntitlementVmBase
    {
        public EntitlementHistoryVm()
        {
            Keys = new ObservableCollection<KeyVm>();
            // Each change to Available raises a notification for "ShowAvailable", so bindings on
            // that name are re-evaluated as items are added or cleared.
            Available.CollectionChanged += (sender, args) => OnPropertyChanged("ShowAvailable");
        }

        public ObservableCollection<KeyVm> Keys { get; private set; }

        protected override void RefreshKeys()
        {
            // Without a current Application the refresh runs directly on the calling thread.
            if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
            {
                // BeginInvoke is asynchronous, so the caller returns before Keys has been rebuilt.
                Application.Current.Dispatcher.BeginInvoke(new Action(RefreshKeys));
                return;
            }

            RefreshKeysInternal();
        }

        void RefreshKeysInternal()
        {
            // Keys is emptied before the null check, so a null Licensing leaves an empty list and
            // keeps the old ErrorMessage.
            Keys.Clear();
            if (Licensing == null)
                return;
            ErrorMessage = string.Empty;
            try
            {
                var availableKeys = Licensing.GetAvailableEntitlements();

                // Keys with null or empty entitlements are skipped, KeyVms with no features are
                // dropped, and the rest are sorted by ascending ActivateDate before any is added.
                foreach (var keyVm in availableKeys.Where(key => key.GetEntitlements() != null && key.GetEntitlements().Any())
                                                   .Select(key => new KeyVm(key, DisplayUnusableEntitlement))
                                                   .Where(keyVm => keyVm.Features.Any())
                                                   .OrderBy(vm => vm.ActivateDate)
                                                   .ToList())
                {
                    Keys.Add(keyVm);
                }

                // This runs after Keys is rebuilt because OnFeatureLoggedOn can only mark features
                // already in Keys.
                foreach (var logonToken in Licensing.GetLoggedOnTokens().ToList())
                {
                    OnFeatureLoggedOn(logonToken.GetEntitlement());
                }

                Available.Clear();
                // Example: if GetAllEntitlements yields A, B and C and only A is a usable feature,
                // the names of B and C are added; names are not deduplicated.
                if (IsNotActivatedEntitlementDisplayed)
                {
                    var allActiveFeatures =
                        Keys.SelectMany(key => key.Features).Where(entitlement => entitlement.IsUsable).ToList();
                    var allEntitlements =
                        Licensing.GetAllEntitlements()
                                 .Where(t => allActiveFeatures.All(vm => vm.Id != t.Id))
                                 .Select(entitlement => entitlement.Name)
                                 .ToList();
                    foreach (var entitlement in allEntitlements)
                    {
                        Available.Add(entitlement);
                    }
                }
            }
            catch (LicensingException ex)
            {
                // The text is the exception message and a line break, followed by "--" and the
                // inner message when there is one; Keys keeps whatever was added before the throw.
                var sb = new StringBuilder(ex.Message);
                sb.AppendLine();
                if (ex.InnerException != null)
                {
                    sb.Append("--").Append(ex.InnerException.Message);
                }
                ErrorMessage = sb.ToString();
            }
        }

        protected override void EntitlementLoggedOff(object sender, EntitlementStatusEventArgs featureEventArgs)
        {
            var features = Keys.SelectMany(vm => vm.Features)
                               .Where(vm => Equals(vm.FeatureModel, featureEventArgs.Entitlement));
            foreach (var entitlementVm in features)
            {
                entitlementVm.IsLoggedIn = false;
            }
        }

        protected override void EntitlementLoggedOn(object sender, EntitlementStatusEventArgs featureEventArgs)
        {
            OnFeatureLoggedOn(featureEventArgs.Entitlement);
        }

        /// <summary>
        /// Every feature whose FeatureModel equals the entitlement is marked, so the same
        /// entitlement under several keys is marked in each of them.
        /// </summary>
        protected void OnFeatureLoggedOn(IEntitlement loggedOnFeature)
        {
            var features = Keys.SelectMany(vm => vm.Features)
                               .Where(vm => Equals(vm.FeatureModel, loggedOnFeature));
            foreach (var entitlementVm in features)
            {
                entitlementVm.IsLoggedIn = true;
            }
        }
    }
}
