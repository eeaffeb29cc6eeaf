/*
 * Wraps one thumbnail of an IDataset at a PlaneLocation, together with a selection flag, an
 * optional display name and a tooltip, and raises PropertyChanged for its bindable properties. On
 * construction, and again on UpdateThumbnail, it gets the thumbnail from the dataset and requests
 * its pixels, with _HandleDataReady as the callback. The callback stores the delivered Pixels
 * through ThumbnailPixels, whose setter holds the new object and releases the previous one.
 * Dispose releases whichever object is still held.
 */
using System;
using BelleRo.ErrorHandling;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using System.ComponentModel;


namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Wraps thumbs with index coordinate, selected bool, and visible bool
    /// </summary>
    public class ThumbnailContainer : IThumbnailContainer, INotifyPropertyChanged, IDisposable
    {
        #region [rgn] Fields (4)

        private const string _resourceFacilityName = "Thumbnail Container";
 
        /// <summary>
        /// Shared by all instances; load failures from any container are reported through it under
        /// this facility name.
        /// </summary>
        private static readonly NotificationHelper
        s_notification = new NotificationHelper(_resourceFacilityName);

        private Pixels _thumbnailPixels;
        private string _displayName;
        private string _toolTipText;

        #endregion [rgn]

        #region [rgn] Constructors (1)

        public ThumbnailContainer(PlaneLocation location, IDataset source, object hint)
            : this(location, string.Empty, source, hint, null)
        {
        }

        /// <summary>
        /// source is used right away to get the thumbnail, so it must not be null. The short
        /// constructor passes null for displayName, which makes HasDisplayName false.
        /// </summary>
        public ThumbnailContainer(PlaneLocation location, string toolTipText, IDataset source, object hint, string displayName)
        {
            Dataset = source;
            Location = location;
            ToolTipText = toolTipText;
            Thumbnail = source.GetThumbnail(location);
            Thumbnail.RequestData(_HandleDataReady, hint);
            DisplayName = displayName;
            IsSelected = ValueParameter<bool>.Create(null, "IsSelected", string.Empty, string.Empty, false);
        }

        #endregion [rgn]

        #region [rgn] Properties (10)

        public ValueParameter<bool> IsSelected { get; private set; }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
                // HasDisplayName is derived from DisplayName, so both events are raised on every
                // set, even when the value does not change.
                _RaisePropertyChangedEvent("HasDisplayName");
                _RaisePropertyChangedEvent("DisplayName");
            }
        }

        public bool HasDisplayName
        {
            get
            {
                // Only null means "no name"; an empty string still reports true.
                return DisplayName != null;
            }
        }

        public string ToolTipText
        {
            get
            {
                return _toolTipText;
            }
            private set
            {
                _toolTipText = value;
                _RaisePropertyChangedEvent("ToolTipText");
            }
        }

        public PlaneLocation Location
        {
            get;
            private set;
        }

        /// <summary>
        /// Ensures the thumbnail matches the current state of the dataset
        /// </summary>
        public void UpdateThumbnail(object hint)
        {
            // The thumbnail is fetched again instead of reusing the old one, because the dataset
            // may return a different object for this location.
            Thumbnail = Dataset.GetThumbnail(Location);
            // Only the concrete ExperimentManager thumbnail type offers InvalidateData. Other
            // IThumbnail implementations are requested again without being invalidated.
            var thumbnail = Thumbnail as BelleRo.ExperimentManager.Thumbnail;
            if (thumbnail != null)
            {
                thumbnail.InvalidateData();
            }

            // The new result arrives through _HandleDataReady, as it does at construction. The old
            // pixels stay in ThumbnailPixels until the callback replaces or clears them.
            Thumbnail.RequestData(_HandleDataReady, hint);
        }

        public IThumbnail Thumbnail { get; private set; }

        /// <summary>
        /// Gets the dataset.  IDataset instead of PlanarDataset so that LineScan can use the Thumbnail preview mechanism
        /// </summary>
        /// <value>The dataset.</value>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public IDataset Dataset
        {
            get;
            private set;
        }

        public Pixels ThumbnailPixels
        {
            get
            {
                return _thumbnailPixels;
            }
            private set
            {
                // Assigning the object already held does nothing, so it is not held twice and no
                // event fires.
                if (_thumbnailPixels != value)
                {
                    if (_thumbnailPixels != null)
                    {
                        // Releasing the old object and holding the new one keeps one hold on
                        // whichever Pixels the container points at. Setting null just gives up the
                        // current hold.
                        _thumbnailPixels.Release();
                    }

                    _thumbnailPixels = value;
                    if (_thumbnailPixels != null)
                    {
                        _thumbnailPixels.Hold();
                    }

                    _RaisePropertyChangedEvent("ThumbnailPixels");
                }
            }
        }

        #endregion [rgn]

        #region [rgn] Events (1)

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion [rgn]

        #region [rgn] Methods (5)

        // [rgn] Private Methods (3)

        /// <summary>
        /// Called when the thumbnail pixels are ready to be displayed.
        /// </summary>
        /// <param name="originalObject">Object origininally passed in as a dispatching hint.</param>
        /// <param name="pixels">The pixels.</param>
        /// <param name="exception">The exception.</param>
        private void _HandleDataReady(object originalObject, Pixels pixels, Exception exception)
        {
            // An InvalidOperationException clears the image and releases the held pixels. Any
            // other exception is reported as repeating error 1503 and leaves the previous pixels
            // in place.
            if (exception != null && (exception is InvalidOperationException))
            {
                ThumbnailPixels = null;
                return;
            }

            if (exception != null)
            {
                s_notification.RepeatingError(
                    1503,
                    exception.Message);
                return;
            }

            ThumbnailPixels = pixels;
        }

        private void _RaisePropertyChangedEvent(string name)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a NullReferenceException.
            var copy = PropertyChanged;
            if (copy != null)
            {
                copy(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Releases the thumbnail pixels held by this container.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _alreadyDisposed = false;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        protected virtual void Dispose(bool isDisposing)
        {
            // The lock and the _alreadyDisposed flag together ensure that repeated or concurrent
            // Dispose calls release the pixels only once.
            lock (this)
            {
                if (_alreadyDisposed)
                {
                    return;
                }

                if (isDisposing)
                {
                    if (_thumbnailPixels != null)
                    {
                        _thumbnailPixels.Release();
                    }

                    // The field is cleared directly rather than through ThumbnailPixels, so no
                    // PropertyChanged event is raised during disposal.
                    _thumbnailPixels = null;
                }

                _alreadyDisposed = true;
            }
        }

        #endregion [rgn]
    }
}
