/*
 * Base for views that list entitlement keys. It holds the ILicensing and listens to its logon,
 * logoff and available-entitlement events. It calls the subclass RefreshKeys when the licensing
 * object is replaced, when its entitlements change, or when either display filter toggles.
 * Subclasses fill Available; ShowAvailable and HasError are derived values.
 */
using System;
using System.Collections.ObjectModel;

namespace GALRARIX.Licensing.Presentation.Wpf.ViewModels
{
    internal abstract class EntitlementVmBase : VmBase
    {
        private ILicensing _licensing;
        private bool _isNotActivatedEntitlementDisplayed;
        private bool _displayUnusableEntitlement;
        private string _errorMessage;
        
        protected abstract void EntitlementLoggedOff(object sender, EntitlementStatusEventArgs e);
        protected abstract void EntitlementLoggedOn(object sender, EntitlementStatusEventArgs e);
        protected abstract void RefreshKeys();

        public EntitlementVmBase()
        {
            Available = new ObservableCollection<string>();
        }

        public ILicensing Licensing
        {
            get { return _licensing; }
            set
            {
                SetLicensing(value);
            }
        }

        public bool ShowAvailable
        {
            // True only when there is at least one available entry and not-activated entitlements
            // are being displayed.
            get { return Available.Count > 0 && IsNotActivatedEntitlementDisplayed; }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            protected set
            {
                if (_errorMessage == value) return;
                _errorMessage = value;
                OnPropertyChanged("ErrorMessage");
                OnPropertyChanged("HasError");
            }
        }
        public ObservableCollection<string> Available { get; private set; }

        public bool HasError
        {
            get { return !string.IsNullOrEmpty(ErrorMessage); }
        }

        public bool IsNotActivatedEntitlementDisplayed
        {
            get { return _isNotActivatedEntitlementDisplayed; }
            set
            {
                if (_isNotActivatedEntitlementDisplayed == value) return;
                _isNotActivatedEntitlementDisplayed = value;
                // The refresh runs before the notifications, so bound views see the rebuilt list
                // when they react.
                RefreshKeys();
                OnPropertyChanged("IsNotActivatedEntitlementDisplayed");
                OnPropertyChanged("ShowAvailable");
            }
        }
        
        public bool DisplayUnusableEntitlement
        {
            get { return _displayUnusableEntitlement; }
            set
            {
                if (_displayUnusableEntitlement == value) return;
                _displayUnusableEntitlement = value;
                RefreshKeys();
                OnPropertyChanged("DisplayUnusableEntitlement");
            }
        }

        /// <summary>
        /// Assigning the same instance returns without refreshing. Handlers are removed from the
        /// old object before being added to the new one, so a replaced object no longer calls in.
        /// Assigning null detaches and still calls RefreshKeys, so RefreshKeys can run with no
        /// licensing object.
        /// </summary>
        protected virtual void SetLicensing(ILicensing value)
        {
            if (_licensing == value)
            {
                return;
            }
            if (_licensing != null)
            {
                _licensing.LoggedOn -= EntitlementLoggedOn;
                _licensing.LoggedOff -= EntitlementLoggedOff;
                _licensing.AvailableEntitlementsChanged -= LicensingOnActivatedKeysChanged;
            }
            _licensing = value;
            if (_licensing != null)
            {
                _licensing.LoggedOn += EntitlementLoggedOn;
                _licensing.LoggedOff += EntitlementLoggedOff;
                _licensing.AvailableEntitlementsChanged += LicensingOnActivatedKeysChanged;
            }

            OnPropertyChanged("Licensing");
            RefreshKeys();
        }

        private void LicensingOnActivatedKeysChanged(object sender, EventArgs eventArgs)
        {
            RefreshKeys();
        }
    }
}
