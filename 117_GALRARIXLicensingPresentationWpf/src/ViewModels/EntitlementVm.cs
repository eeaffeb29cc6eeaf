/*
 * Wraps one IEntitlement for display. Most properties call the entitlement on every get, so they
 * show its current state. IsUsable is captured once at construction and afterwards changes only
 * through its setter. The IsLoggedIn and IsUsable setters also raise change notifications for the
 * properties derived from them.
 */
using GALRARIX.Licensing.Presentation.Wpf.Properties;

namespace GALRARIX.Licensing.Presentation.Wpf.ViewModels
{

    /// <summary>
    /// Single entitlement vm.
    /// </summary>
    internal class EntitlementVm : VmBase
    {
        private bool _isUsable;
        private bool _isLoggedIn;

        public EntitlementVm(IEntitlement feature)
        {
            FeatureModel = feature;
            IsUsable = feature.IsUsable();
        }

        /// <summary>
        /// Gets the feature's id.
        /// </summary>
        public int Id
        {
            get
            {
                return FeatureModel.GetIdentification().Id;
            }
        }

        public int ProductId
        {
            get { return FeatureModel.GetProductId(); }
        }

        public string Name
        {
            get
            {
                return FeatureModel.GetIdentification().Name;
            }
        }

        /// <summary>
        /// Gets the feature's status.
        /// </summary>
        public string Status
        {
            get
            {
                return FeatureModel.GetStatus();
            }
        }

        public bool IsRemote
        {
            get { return FeatureModel.IsRemote(); }
        }

        public bool HasWarning
        {
            get { return FeatureModel.IsInWarningState(); }
        }

        public string WarningMessage
        {
            get { return FeatureModel.GetWarningMessage(); }
        }

        public string RemoteDetails { get { return FeatureModel.GetRemoteLocation(); } }
        public IEntitlement FeatureModel { get; private set; }

        public bool IsLoggedIn
        {
            get
            {
                return _isLoggedIn;
            }
            set
            {
                if (value.Equals(_isLoggedIn)) return;
                _isLoggedIn = value;
                OnPropertyChanged("IsLoggedIn");
                OnPropertyChanged("StatusToolTip");
            }
        }

        /// <summary>
        /// Also notifies StatusToolTip and HasError, since both are computed from this value.
        /// </summary>
        public bool IsUsable
        {
            get { return _isUsable; }
            set
            {
                if (value.Equals(_isUsable)) return;
                _isUsable = value;
                OnPropertyChanged("IsUsable");
                OnPropertyChanged("StatusToolTip");
                OnPropertyChanged("HasError");
            }
        }

        public bool HasError
        {
            get { return !IsUsable; }
        }

        public string ToolTip { get { return FeatureModel.ToString(); } }

        /// <summary>
        /// Checks run in this order: not usable, then warning, then logged in versus not used.
        /// Example: a usable entitlement that is logged in and in warning state gets the HasWarning
        /// text.
        /// </summary>
        public string StatusToolTip
        {
            get
            {
                if (!IsUsable)
                    return Resources.EntitlementStatusToolTip_NotUsable;
                if (HasWarning)
                    return Resources.EntitlementStatusToolTip_HasWarning;
                return IsLoggedIn ? Resources.EntitlementStatusToolTip_LogedIn : Resources.EntitlementStatusToolTip_NotUsed;
            }
        }
    }
}
