/*
 * Describes one entry in a settings navigation tree: its label, type tag, selection, expansion,
 * visibility, error tooltip and help topic, plus child entries and which child is selected. Most
 * setters raise change notification so bound views update. Selecting an entry also invokes its
 * SelectedEvent handler, letting the owner react to navigation. HelpTopicId and SubNavigation are
 * plain stored values with no notification.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using System;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;

namespace SoftMaxPro.Readers.SettingsViewController
{
    /// <summary>
    /// common Model contains navigation object attributes
    /// </summary>
    public class NavigationObject : NotifyPropertyChanged
    {
        #region Field
        private bool mIsSelected;
        private Type mtag;
        private string mDisplayName;
        /// <summary>
        /// A single handler invoked when the entry becomes selected. It is assigned rather than
        /// combined, so setting SelectedEvent replaces any earlier handler.
        /// </summary>
        private EventHandler selectedEvent;
        private bool mIsVisible;
        private bool mIsExpanded;
        private string mHelpTopicId;
        /// <summary>
        /// A backing store for the SubNavigation property. It is the property that contains the list of sub objects for this navigation object
        /// </summary>
        private ObservableCollection<NavigationObject> mSubNavigation = new ObservableCollection<NavigationObject>();
        /// <summary>
        /// A backing store for the SelectedSubNavigation.  It is the one item out of the SubNavigation objects which is shown "selected" in the UI
        /// </summary>
        private NavigationObject mSelectedSubNavigationObject;
        #endregion
        #region Public Property

        /// <summary>
        /// Indicates whether this NavigationObject is selected
        /// </summary>
        public bool IsSelected
        {
            get { return mIsSelected; }
            set
            {
                // The handler fires only on a change from false to true, with null event
                // arguments; setting true again, or setting false, does not call it.
                if (mIsSelected != value)
                {
                    mIsSelected = value;
                    if (mIsSelected && SelectedEvent != null)
                    {
                        SelectedEvent(this, null);
                    }
                }

                // Notification is raised on every set, even when the value did not change.
                OnPropertyChanged("IsSelected");
            }
        }


        public Type Tag
        {
            get { return mtag; }
            set
            {
                mtag = value;
                OnPropertyChanged("Tag");
            }
        }

        public string DisplayName
        {
            get { return mDisplayName; }
            set
            {
                mDisplayName = value;
                OnPropertyChanged("DisplayName");
            }
        }

        public static BitmapImage ErrorImage
        {
            get
            {
                // Each read builds a new BitmapImage from the error icon resource in the
                // SoftMaxPro.ReadersCommon assembly; because the property is static, every entry
                // gets the same icon.
                return new BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_Error.png", System.UriKind.RelativeOrAbsolute));
            }
        }

        private string mErrorMessage;
        public string ErrorMessageToolTip
        {
            get { return mErrorMessage; }
            set
            {
                mErrorMessage = value;
                OnPropertyChanged(() => this.ErrorMessageToolTip);
            }
        }

        public bool IsExpanded
        {
            get
            {
                return mIsExpanded;
            }

            set
            {
                mIsExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        public bool IsVisible
        {
            get
            {
                return mIsVisible;
            }

            set
            {
                mIsVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        public EventHandler SelectedEvent
        {
            get
            {
                return selectedEvent;
            }

            set
            {
                selectedEvent = value;
            }
        }

        public string HelpTopicId
        {
            get
            {
                return mHelpTopicId;
            }

            set
            {
                mHelpTopicId = value;
            }
        }

        /// <summary>
        /// Starts as an empty collection. Replacing it through the setter raises no notification,
        /// so bound views keep showing the old collection unless they re-read the property.
        /// </summary>
        public ObservableCollection<NavigationObject> SubNavigation
        {
            get
            {
                return mSubNavigation;
            }

            set
            {
                mSubNavigation = value;
            }
        }

        public NavigationObject SelectedSubNavigation
        {
            get
            {
                return this.mSelectedSubNavigationObject;
            }

            set
            {
                // Unlike IsSelected, this notifies only when a different child is assigned, and it
                // does not change that child's IsSelected.
                if (this.mSelectedSubNavigationObject != value)
                {
                    this.mSelectedSubNavigationObject = value;
                    OnPropertyChanged("SelectedSubNavigation");
                }
            }
        }
        #endregion
    }
}
