/*
 * Models one node of a navigation tree that a WPF view can bind to. A node holds a display name,
 * selection, expansion, visibility and error-tooltip state, a child collection and the selected
 * child. Selecting a node calls a handler supplied by the owner, so selection in the view can
 * drive navigation. Most setters raise PropertyChanged. SubNavigation, HelpTopicId and
 * SelectedEvent are plain storage and raise no notification.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Media.Imaging;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    public class NavigationObject:NotifyPropertyChanged
    {
        private bool mIsSelected;
        private Type mtag;
        private string mDisplayName;
        private ObservableCollection<NavigationObject> mSubNavigation= new ObservableCollection<NavigationObject>();
        private EventHandler selectedEvent;
        private bool mIsVisible;
        private bool mIsExpanded;
        private string mHelpTopicId;
        private NavigationObject mSelectedSubNavigationObject;

        /// <summary>
        /// The handler fires only on a change from false to true, with null event arguments.
        /// Deselecting, or setting true again, does not call it. PropertyChanged is raised on every
        /// set, even when the value is unchanged.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return mIsSelected;
            }
            set
            {
                if (mIsSelected != value)
                {
                    mIsSelected = value;
                    
                    if (mIsSelected && SelectedEvent!=null)
                    {
                        this.SelectedEvent(this,null);    
                    }    
                }
                base.OnPropertyChanged("IsSelected");
            } 
        }

        /// <summary>
        /// Holds a Type that callers can use to identify the node. This class does not read it.
        /// </summary>
        public Type Tag
        {
            get
            {
                return mtag;
            }
            set
            {
                mtag = value;
                OnPropertyChanged("Tag");
            }
        }

        public string DisplayName
        {
            get
            {
                return mDisplayName;
            }
            set
            {
                mDisplayName = value;
                OnPropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// Each read builds a new BitmapImage from a pack URI into this assembly's resources, so
        /// callers get separate instances.
        /// </summary>
        public static BitmapImage ErrorImage
        {
          get { return new BitmapImage(new Uri("/SoftMaxPro.Readers.CommonSettingsComponents;component/Resources/Icon_Error.png", UriKind.RelativeOrAbsolute));}
        }
        private string mErrorMessage;
        public string ErrorMessageToolTip
        {
            get
            {
                return mErrorMessage;
            }
            set
            {
                mErrorMessage = value;
                // Uses the expression-based overload, which takes the property name from the
                // lambda rather than from a string.
                OnPropertyChanged(() => ErrorMessageToolTip);
            }
        }

        public bool IsExpanded
        {
            get { return mIsExpanded; }
            set
            {
                mIsExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        public bool IsVisible
        {
            get { return mIsVisible; }
            set
            {
                mIsVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        public EventHandler SelectedEvent
        {
            get { return selectedEvent; }
            set { selectedEvent = value; }
        }

        public string HelpTopicId
        {
            get { return mHelpTopicId;}
            set { mHelpTopicId = value; }
        }

        /// <summary>
        /// Starts as an empty collection, so callers can add children without creating it.
        /// Replacing the collection raises no notification, so a bound view keeps the old one.
        /// </summary>
        public ObservableCollection<NavigationObject> SubNavigation
        {
            get { return mSubNavigation;}
            set { mSubNavigation = value; }
        }

        public NavigationObject SelectedSubNavigation
        { 
            get
            {
                return mSelectedSubNavigationObject;
            }
            // Notification is raised only when a different object is assigned; the comparison is
            // by reference.
            set
            {
                if (mSelectedSubNavigationObject != value)
                {
                    mSelectedSubNavigationObject = value;
                    OnPropertyChanged("SelectedSubNavigation");
                }
            }
            

        }
    }
}
