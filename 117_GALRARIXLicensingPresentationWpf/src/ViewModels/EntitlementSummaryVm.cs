/*
 * Builds the display state for one entitlement row from an EntitlementAggregateMetadata and, once
 * activated, an IEntitlement. The metadata-only constructor gives a not-activated row. The
 * two-argument constructor chains to it, then overwrites the status fields from the entitlement.
 * Name, icon and initial visibility come from the metadata. A PropertyChanged subscription keeps
 * IsVisible following later metadata changes. Logon state is supplied afterwards through
 * HasLogonFailure and LogonErrorMessage.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Windows.Media.Imaging;
using GALRARIX.Licensing.Presentation.Wpf.Properties;

namespace GALRARIX.Licensing.Presentation.Wpf.ViewModels
{
    /// <summary>
    /// Summarized view of an entitlement.
    /// </summary>
    [DebuggerDisplay("EntitlementSummaryVM Name={Name}")]
    internal class EntitlementSummaryVm : VmBase
    {
        /// <summary>
        /// Kept so IsVisible can be re-read on change. The subscription means the metadata holds a
        /// reference to this row.
        /// </summary>
        private readonly EntitlementAggregateMetadata _aggregateMetadata;
        private readonly bool _hasWarning;
        private string _toolTip;
        private bool _hasLogonFailure;
        private string _logonErrorMessage;

        /// <summary>
        /// Initializes an instance of the <see cref="EntitlementSummaryVm"/> class.
        /// </summary>
        /// <param name="aggregateMetadata">The aggregate metadata which the entitlement represents.</param>
        public EntitlementSummaryVm(EntitlementAggregateMetadata aggregateMetadata)
        {
            IsRemote = false;
            _hasWarning = false;
            HasError = false;
            Status = Resources.EntitlementStatus_NotActivated;
            EntitlementSource = string.Empty;
            IsActivated = false;
            _aggregateMetadata = aggregateMetadata;
            _aggregateMetadata.PropertyChanged += MetadataOnPropertyChanged;
            Name = aggregateMetadata.DisplayName;
            SetIcon(aggregateMetadata);
            IsVisible = aggregateMetadata.IsVisible;
        }

        /// <summary>
        /// Initializes an instance of the <see cref="EntitlementSummaryVm"/> class.
        /// </summary>
        /// <param name="entitlement">The IEntitlement to represent.</param>
        /// <param name="source">The source (activation key) which the IEntitlement belongs to.</param>
        /// <param name="aggregateMetadata">The aggregate metadata which the entitlement represents.</param>
        public EntitlementSummaryVm(IEntitlement entitlement, string source, EntitlementAggregateMetadata aggregateMetadata)
            : this(aggregateMetadata)
        {
            Entitlement = entitlement;
            EntitlementSource = source;
            HasError = !entitlement.IsUsable();
            _hasWarning = entitlement.IsInWarningState();
            IsRemote = entitlement.IsRemote();
            IsActivated = true;
            ToolTip = aggregateMetadata.Description;

            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine(entitlement.GetStatus());

            // At this point HasError and _hasWarning are set and HasLogonFailure is still false.
            // So the warning line appears only for an entitlement that is usable and in a warning
            // state.
            if (HasWarning)
            {
                stringBuilder.AppendLine(entitlement.GetWarningMessage());
            }

            if (IsRemote)
            {
                stringBuilder.AppendLine(string.Format(Resources.Entitlement_RemoteStatusPrefix, entitlement.GetRemoteLocation()));
            }

            // Example: a usable remote entitlement with no warning gives two lines, its status and
            // then the remote prefix text. TrimEnd drops the line break left by the last
            // AppendLine.
            Status = stringBuilder.ToString().TrimEnd();
        }

        /// <summary>
        /// The icon load is skipped only when the location is empty. A relative or malformed string
        /// throws UriFormatException. That exception and a missing file both leave Icon null, so
        /// HasIcon is false. Other exceptions from BitmapImage propagate.
        /// </summary>
        private void SetIcon(EntitlementAggregateMetadata aggregateMetadata)
        {
            if (!string.IsNullOrEmpty(aggregateMetadata.IconLocation))
            {
                try
                {
                    var bitmapUri = new Uri(aggregateMetadata.IconLocation);
                    Icon = new BitmapImage(bitmapUri);
                }
                catch (UriFormatException)
                {
                    //The URI is invalid. Ignore - we'll just not show the icon.
                }
                catch (System.IO.FileNotFoundException)
                {
                    //The file for the image was not found. Ignore.
                }
            }
        }

        public IEntitlement Entitlement { get; set; }

        public string EntitlementSource { get; private set; }
        public System.Windows.Media.ImageSource Icon { get; private set; }
        public bool HasIcon { get { return Icon != null; } }

        public string Name { get; private set; }
        public bool HasLogonFailure
        {
            get { return _hasLogonFailure; }
            set
            {
                if(_hasLogonFailure == value) return;
                _hasLogonFailure = value;
                OnPropertyChanged("HasLogonFailure");
            }
        }

        public string LogonErrorMessage
        {
            get { return _logonErrorMessage; }
            set
            {
                if (LogonErrorMessage == value) return;
                _logonErrorMessage = value;
                OnPropertyChanged("LogonErrorMessage");
            }
        }

        public string Status { get; private set; }
        public bool HasError { get; private set; }
        /// <summary>
        /// Precedence: an error hides any warning. A logon failure counts as a warning only for an
        /// activated entitlement. Otherwise the value is the entitlement's warning state captured
        /// at construction.
        /// </summary>
        public bool HasWarning
        {
            get
            {
                if(HasError) return false;
                if(HasLogonFailure && IsActivated) return true;
                return _hasWarning;
            }
        }
        public bool IsRemote { get; private set; }
        public bool IsActivated { get; private set; }
        public string ToolTip
        {
            get
            {
                return _toolTip;
            }
            private set
            {
                _toolTip = value;
            }
        }


        /// <summary>
        /// Used by the view to determine if this vm should be styled as even or odd in a list style view.
        /// </summary>
        public bool IsEven { get; set; }

        public bool IsVisible { get; private set; }

        /// <summary>
        /// Only IsVisible is forwarded. ToolTip keeps the Description copied at construction.
        /// </summary>
        private void MetadataOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if(propertyChangedEventArgs.PropertyName == "IsVisible")
            {
                IsVisible = _aggregateMetadata.IsVisible;
                OnPropertyChanged("IsVisible");
            }
        }
    }
}
