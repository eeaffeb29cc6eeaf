/*
 * Hosts the settings pane: a navigation tree whose entries each name a page type in their Tag, and
 * a group box showing one page at a time, built with Activator.CreateInstance from that type and
 * the pane view model. Pages found in error are kept alive in mErrorControlList so their state
 * survives navigating away, and an entry in error gets IsVisible set so the tree can flag it. Tree
 * selection flows through OnNavigationSelected to the view model, while view model property and
 * error events flow back to update the flags, the summary tree and the cache. The view owns the
 * view model and disposes it in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.Utilities;

using SoftMaxPro.DynamicHelp;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReaderInterface;
using IDisposable = System.IDisposable;
using Logger = GALRARIX.CommonComponents.Logging.LoggerFactory;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
    public partial class StandardSettingsView: UserControl, ISettingsUserControl, IDisposable, IUserInterfaceErrorSupport
    {
        #region Member Variables

        /// <summary>
        /// Entry whose page is shown; null before the first selection and after the tree's items
        /// change, which keeps OnNavigationSelected from skipping the next selection as the same
        /// page.
        /// </summary>
        private NavigationObject mSelectedNavigationObject;
        private ParadigmSettingsPaneViewModel mPaneViewModel;
        /// <summary>
        /// Page currently shown in mGroupBoxProperties; it may also be a value in
        /// mErrorControlList, in which case DisposeCurrentUserControl leaves it alive.
        /// </summary>
        private UserControl mUserControl;
        /// <summary>
        /// Settings snapshot taken when the data context is set and again whenever
        /// IsUserControlInErrorState finds no errors anywhere.
        /// </summary>
        private IParadigmSettings mEditReaderSettings;
        /// <summary>
        /// Makes repeated Dispose calls no-ops.
        /// </summary>
        private bool mDisposed;

        #endregion
        #region Public Properties

        /// <summary>
        /// Factory for the pane; a null view model is rejected because event wiring and cleanup
        /// dereference it.
        /// </summary>
        public static UserControl Generate(ParadigmSettingsPaneViewModel paneViewModel)
        {
            if (paneViewModel == null)
                throw new ArgumentNullException("paneViewModel");
            return new StandardSettingsView(paneViewModel);
        }

        #endregion
        #region Private and Protected Methods

        /// <summary>
        /// Cache of pages last found in error, keyed by navigation entry; lookups match entries by
        /// Tag, the page type, rather than by reference, and return the first match.
        /// </summary>
        private Dictionary<NavigationObject, UserControl> mErrorControlList = new Dictionary<NavigationObject, UserControl>();

        private StandardSettingsView(ParadigmSettingsPaneViewModel paneViewModel)
        {
            InitializeComponent();
            SetDataContext(paneViewModel);
        }

        /// <summary>
        /// Null is ignored. The settings snapshot and summary tree are set before handlers are
        /// attached, and the initial page is shown last, once the view is fully wired.
        /// </summary>
        internal void SetDataContext(ParadigmSettingsPaneViewModel paneViewModel)
        {
            if (paneViewModel == null)
                return;
            DataContext = mPaneViewModel = paneViewModel;
            mEditReaderSettings = mPaneViewModel.CurrentSettings;
            OnSettingsUpdated();
            mPaneViewModel.PropertyChanged += MSettingsPaneModelPropertyChanged;
            mPaneViewModel.ErrorStateChanged += mPaneViewModel_ErrorStateChanged;
            ((INotifyCollectionChanged)Settings.Items).CollectionChanged += ItemControl_CollectionChanged;
            OnNavigationSelected(mPaneViewModel.SelectedNavigation);
        }

        #region IDisposable Members

        /// <summary>
        /// This function is created to get rid data sources for the UI (e.g. windows, user controls, etc.).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This function is created to get rid data sources for the UI (e.g. windows, user controls, etc.).
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!mDisposed)
            {
                if (disposing)
                {
                    // Handlers are detached first so no view model event reaches the view while
                    // its pages are torn down.
                    UnsubscribeEvents();

                    DisposeUserControl(mUserControl);
                    // Cached error pages are disposed as well; otherwise they are released only
                    // when replaced or when the tree's items change.
                    DisposeUserControls(mErrorControlList.Values);
                    var navigationObjectList = mPaneViewModel?.NavigationObjectList;
                    if (navigationObjectList != null)
                    {
                        foreach (NavigationObject navigationObject in navigationObjectList)
                        {
                            // Clearing each entry's SelectedEvent drops the delegates the entries
                            // hold.
                            navigationObject.SelectedEvent = null;
                        }
                    }
                    if (mPaneViewModel != null)
                    {
                        // The view owns the view model: it detaches itself as SettingsUi and then
                        // disposes it.
                        mPaneViewModel.SettingsUi = null;
                        mPaneViewModel.Dispose();
                    }
                }
            }
            mDisposed = true;
        }

        #endregion
        #region UnsubscribeEvents

        private void UnsubscribeEvents()
        {
            mPaneViewModel.PropertyChanged -= MSettingsPaneModelPropertyChanged;
            mPaneViewModel.ErrorStateChanged -= mPaneViewModel_ErrorStateChanged;
            ((INotifyCollectionChanged)Settings.Items).CollectionChanged -= ItemControl_CollectionChanged;
        }

        #endregion

        /// <summary>
        /// The page is switched before the view model's SelectedNavigation is updated.
        /// </summary>
        private void OnSelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            NavigationObject newSelectedNaviationObject = Settings.SelectedItem as NavigationObject;
            OnNavigationSelected(newSelectedNaviationObject);
            mPaneViewModel.SelectedNavigation = newSelectedNaviationObject;
        }

        private void mPaneViewModel_ErrorStateChanged(object sender, ErrorStateChangedEventArgs e)
        {
            // The event names the entry by display name, which SetIsVisibleForNavigationObject
            // searches for.
            SetIsVisibleForNavigationObject(e.ErrorTabId, e.IsInError);
        }

        private void ItemControl_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // When the tree's items change, every page built for the old items is dropped: first
            // the shown page (unless cached), then all cached error pages.
            DisposeCurrentUserControl();
            mSelectedNavigationObject = null;

            DisposeUserControls(mErrorControlList.Values);
            mErrorControlList.Clear();

            // Rebuilds the error cache and tab flags by checking each top-level entry's page.
            CheckAnyUserControlIsInErrorState();

            // Marks the first entry selected, then shows whatever the view model reports as
            // selected.
            mPaneViewModel.NavigationObjectList[0].IsSelected = true;
            OnNavigationSelected(mPaneViewModel.SelectedNavigation);
        }

        /// <summary>
        /// Help information is cleared first because checking a page that has to be built calls
        /// SetHelpInformation for it. The parent watch log times each entry and the child one times
        /// the whole pass.
        /// </summary>
        private void CheckAnyUserControlIsInErrorState()
        {
            IWatchLog watchLogParent = WatchLogHelper.GetWatchLogDebug("CheckAnyUserControlIsInErrorState");
            IWatchLog watchLogChild = WatchLogHelper.GetWatchLogDebug("CheckAnyUserControlIsInErrorState Loading all");
            mPaneViewModel.ClearAllHelpInformation();
            foreach (NavigationObject navigationObject in mPaneViewModel.NavigationObjectList)
            {
                watchLogParent.Start("navigationObject type:" + navigationObject.Tag);
                string errorMessage;
                IsUserInterfaceInErrorState(navigationObject, out errorMessage);
                watchLogParent.StopReportAndReset("navigationObject type:" + navigationObject.Tag);
            }
            watchLogChild.StopReportAndReset("All contols loaded");
            watchLogChild.Done();
            watchLogParent.Done();
        }

        /// <summary>
        /// check user interface is in error state or not
        /// </summary>
        /// <param name="navigationObject">The current navigationObject</param>
        /// <param name="errorMessage">out parameter if the control is in error, the errorMessage is set</param>
        /// <returns>Whether or not the user interface is in the error state</returns>
        public bool IsUserInterfaceInErrorState(NavigationObject navigationObject, out string errorMessage)
        {
            errorMessage = string.Empty;
            Type navigationObjectType = navigationObject.Tag;
            if (navigationObjectType != null)
            {
                try
                {
                    // Order of preference: the cached error page, then the shown page if it has
                    // the entry's type, and only then a throwaway instance built just to ask it.
                    UserControl errorUserControl = GetErrorControlForNavigation(navigationObject);
                    if (errorUserControl != null)
                    {
                        return CheckUserControlForError(errorUserControl, out errorMessage);
                    }
                    else if ((mUserControl != null) && (mUserControl.GetType() == navigationObject.Tag))
                    {
                        return CheckUserControlForError(mUserControl, out errorMessage);
                    }
                    else
                    {
                        // A page built here is kept only if it reports an error, in which case it
                        // is cached and its entry flagged; otherwise it is disposed at once.
                        UserControl newUserControl = (UserControl)Activator.CreateInstance(navigationObjectType, mPaneViewModel);
                        mPaneViewModel.SetHelpInformation(navigationObject.DisplayName, mPaneViewModel.HelpParameterSuite);
                        if (CheckUserControlForError(newUserControl))
                        {
                            if (!IsUserControlInErrorControlList(navigationObject))
                            {
                                AddUserControlToErrorControlList(navigationObject, newUserControl);
                            }
                            SetErrorFlagForNavigationTab(navigationObject, newUserControl);
                            return true;
                        }
                        else
                        {
                            IDisposable disposableUserControl = newUserControl as IDisposable;
                            if (disposableUserControl != null)
                            {
                                disposableUserControl.Dispose();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure building or checking a page is logged and treated as not in
                    // error.
                    Logger.SmpLogger.Error(ex.ToString());
                }
                return false;
            }
            else
                return false;
        }

        private void OnNavigationSelected(NavigationObject selectedNavigationObject)
        {
            if (selectedNavigationObject == null)
                return;
            // If this is a subnav_to_subnav navigation where the navigationobject has tag as null
            if (mSelectedNavigationObject != null && mSelectedNavigationObject.Tag == selectedNavigationObject.Tag)
                return;
            if(mErrorControlList != null)
            {
                // A page cached for being in error is shown again instead of being rebuilt, so its
                // state is kept.
                if (IsUserControlInErrorControlList(selectedNavigationObject))
                {
                    if (mSelectedNavigationObject != null)
                        mSelectedNavigationObject.IsSelected = false;

                    // The outgoing page is filed under, or removed from, the outgoing entry before
                    // mSelectedNavigationObject changes; doing it later would attach it to the
                    // wrong entry. If it was filed, DisposeCurrentUserControl then leaves it
                    // alive.
                    AddOrRemoveUserControlFromErrorControlList();
                    DisposeCurrentUserControl();
                    mUserControl = GetErrorControlForNavigation(selectedNavigationObject);
                    mGroupBoxProperties.Content = mUserControl;
                    mPaneViewModel.PaneTitle = selectedNavigationObject.DisplayName;
                    DisplayHelpInformation(selectedNavigationObject);
                    mSelectedNavigationObject = selectedNavigationObject;
                    return;
                }
            }
            
            // Same order on the normal path: record the outgoing page's error state, then switch
            // the selection and build the new page.
            AddOrRemoveUserControlFromErrorControlList();
            mSelectedNavigationObject = selectedNavigationObject;
            DeSelectOtherNavigationObjects();
            AssignUserControlToPaneContent();
        }

        private void DeSelectOtherNavigationObjects()
        {
            foreach (NavigationObject naviObject in mPaneViewModel.NavigationObjectList)
            {
                // Entries are compared by DisplayName, so any entry sharing the selected entry's
                // name stays selected.
                if (naviObject.DisplayName != mSelectedNavigationObject.DisplayName)
                {
                    naviObject.IsSelected = false;
                }
            }
        }

        private void AssignUserControlToPaneContent()
        {
            Type currentUserControlType = mSelectedNavigationObject.Tag;
            // The page is rebuilt only when its type changes; an entry with a null Tag leaves the
            // current page on screen.
            if (currentUserControlType != null)
            {
                if ((mUserControl == null) || (mUserControl.GetType() != currentUserControlType))
                {
                    DisposeCurrentUserControl();
                    mUserControl = (UserControl)Activator.CreateInstance(currentUserControlType, this.mPaneViewModel);

                    mPaneViewModel.SetHelpInformation(mSelectedNavigationObject.DisplayName, mPaneViewModel.HelpParameterSuite);
                    mGroupBoxProperties.Content = mUserControl;
                    mPaneViewModel.PaneTitle = mSelectedNavigationObject.DisplayName;
                    try
                    {
                        DisplayHelpInformation(mSelectedNavigationObject);
                    }
                    catch
                    {
                        // we need to catch the exception because we want to see if the error is recovered or not
                    }
                }
            }
        }

        /// <summary>
        /// True when any cached key has the same Tag as the given entry, so entries are matched by
        /// type, not identity.
        /// </summary>
        private bool IsUserControlInErrorControlList(NavigationObject checkingNavigationObject)
        {
            bool found = false;
            if (mErrorControlList != null)
            {
                var listContains =
                    from navigationObject in mErrorControlList.Keys
                    where (navigationObject.Tag == checkingNavigationObject.Tag)
                    select navigationObject;

                if (listContains.FirstOrDefault<NavigationObject>() != null) found = true;
            }
            return found;
        }

        private void AddOrRemoveUserControlFromErrorControlList()
        {
            // A null page counts as not in error, so it takes the removal path.
            if (CheckUserControlForError(mUserControl))
            {
                AddUserControlToErrorControlList();
            }
            else
            {
                RemoveUserControlFromErrorControlList();
            }
        }

        private void RemoveUserControlFromErrorControlList()
        {
            if (mSelectedNavigationObject != null)
            {
                if (IsUserControlInErrorControlList(mSelectedNavigationObject))
                {
                    // The cached page is disposed only when it is a different instance from the
                    // one on screen, which stays in use.
                    if (GetErrorControlForNavigation(mSelectedNavigationObject) != mUserControl)
                        DisposeUserControl(GetErrorControlForNavigation(mSelectedNavigationObject));
                    RemoveUserControlOfThisNavigationObject(mSelectedNavigationObject);
                }
                // Clearing IsVisible removes the error flag even when nothing was cached.
                mSelectedNavigationObject.IsVisible = false;
            }
        }

        private void RemoveUserControlOfThisNavigationObject(NavigationObject navigationObject)
        {
            var removeNavigationObjectList =
                         from userControlNaviObj in mErrorControlList.Keys
                         where userControlNaviObj.Tag == navigationObject.Tag
                         select userControlNaviObj;
            // Only the first key with a matching Tag is removed.
            NavigationObject naviObject = removeNavigationObjectList.FirstOrDefault<NavigationObject>();

            if (naviObject != null)
            {
                mErrorControlList.Remove(naviObject);
            }
        }

        private void AddUserControlToErrorControlList()
        {
            if (mSelectedNavigationObject == null)
            {
                return;
            }

            // With no cached page of this type, the shown page is cached; if a different instance
            // is cached under this entry, that older one is disposed and replaced.
            if (IsUserControlInErrorControlList(mSelectedNavigationObject) == false)
            {
                AddUserControlToErrorControlList(mSelectedNavigationObject, mUserControl);
            }
            else
            {
                if (GetErrorControlForNavigation(mSelectedNavigationObject) != mUserControl)
                {
                    DisposeUserControl(GetErrorControlForNavigation(mSelectedNavigationObject));
                    mErrorControlList[mSelectedNavigationObject] = mUserControl;
                }
            }
            SetErrorFlagForNavigationTab(mSelectedNavigationObject, mUserControl);
        }

        /// <summary>
        /// A page implementing INavigationStepUserControl decides per entry whether the flag shows;
        /// any other page flags its entry unconditionally.
        /// </summary>
        private static void SetErrorFlagForNavigationTab(NavigationObject navigationObject, UserControl userControl)
        {
            INavigationStepUserControl navStepUserControl = userControl as INavigationStepUserControl;
            if (navStepUserControl != null)
            {
                navigationObject.IsVisible = navStepUserControl.IsNavigationObjectInError(navigationObject);
            }
            else
            {
                navigationObject.IsVisible = true;
            }
        }

        private void AddUserControlToErrorControlList(NavigationObject navigationObject, UserControl userControl)
        {
            // Check if the control is in the list already, if not add it
            if (!mErrorControlList.ContainsKey(navigationObject))
            {
                mErrorControlList.Add(navigationObject, userControl);
            }
        }

        private void DisposeCurrentUserControl()
        {
            // A page that is also cached for being in error is only released from the shown slot,
            // not disposed, because the cache still holds it.
            if ((mUserControl != null) && !mErrorControlList.ContainsValue(mUserControl))
            {
                DisposeUserControl(mUserControl);
            }
            mUserControl = null;
        }

        private static void DisposeUserControls(IEnumerable<UserControl> userControls)
        {
            foreach (UserControl userControl in userControls)
            {
                DisposeUserControl(userControl);
            }
        }

        private static void DisposeUserControl(UserControl userControl)
        {
            if (userControl != null)
            {
                IDisposable disposableUserControl = userControl as IDisposable;
                if (disposableUserControl != null) disposableUserControl.Dispose();
            }
        }

        private static bool CheckUserControlForError(UserControl userControl)
        {
            string errorMessage;
            return CheckUserControlForError(userControl, out errorMessage);
        }

        /// <summary>
        /// Only pages implementing ISettingsUserControl can report an error; null or other pages
        /// count as not in error and leave errorMessage empty.
        /// </summary>
        public static bool CheckUserControlForError(UserControl userControl, out string errorMessage)
        {
            errorMessage = string.Empty;
            if (userControl != null)
            {
                ISettingsUserControl settingsUserControl = userControl as ISettingsUserControl;
                if ((settingsUserControl != null) && settingsUserControl.IsUserControlInErrorState(out errorMessage))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the cached page whose runtime type equals the entry's Tag, or null; the match is
        /// by exact type, so a subclass instance does not match.
        /// </summary>
        private UserControl GetErrorControlForNavigation(NavigationObject navigationObject)
        {
            var retrieveUserControl =
                from userControl in mErrorControlList.Values
                where (userControl.GetType() == navigationObject.Tag)
                select userControl;

            return retrieveUserControl.FirstOrDefault<UserControl>();
        }

        /// <summary>
        /// Builds the help pane from the entry's help parameter suite, and does nothing if the
        /// entry or the suite is null.
        /// </summary>
        private void DisplayHelpInformation(NavigationObject navigationObject)
        {
            if (navigationObject == null)
            {
                return;
            }

            ParameterSuite paramSuite = mPaneViewModel.GetHelpInformation(navigationObject.DisplayName);

            if (paramSuite == null)
            {
                return;
            }

            FlowDocument document = new FlowDocument();
            foreach (IParameterBase param in paramSuite.Parameters)
            {
                // Only parameters whose exact type is ValueParameter are used, and each becomes
                // one paragraph of the document.
                if (param.GetType() == typeof(ValueParameter))
                {
                    var docParagraph = new Paragraph();
                    ValueParameter vp = (param as ValueParameter);

                    if (vp != null) docParagraph.Inlines.Add(vp.Value.ToString());
                    document.Blocks.Add(docParagraph);
                }
            }

            mRichTextBox.Document = document;

            // Each matching parameter overwrites HelpTopicId, so the last one wins: with value
            // parameters carrying topics 5 and then 9, the entry ends up with 9.
            foreach (IParameterBase param in paramSuite.Parameters)
            {
                if (param.GetType() == typeof(ValueParameter))
                {
                    ValueParameter vp = (param as ValueParameter);
                    if (vp != null) navigationObject.HelpTopicId = vp.HelpTopicId;
                }
            }
        }

        private void MSettingsPaneModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            // Dispatches on property-name strings, which must match the names the view model
            // raises or the update is missed.
            if (e.PropertyName == "IsError")
            {
                SetErrorIcon();
            }
            else if (e.PropertyName == "IsPmtOpticsInError")
            {
                SetIsVisibleForPMTOptics();
            }
            else if (e.PropertyName == "IsTimingInError")
            {
                SetIsVisibleForTiming();
            }
            else if (e.PropertyName == "SettingsSummary")
            {
                OnSettingsUpdated();
            }
        }

        private void OnSettingsUpdated()
        {
            // Refreshes the summary tree only when both the tree and the summary exist.
            if (SettingsSummaryTree != null && mPaneViewModel.SettingsSummary != null)
            {
                SettingsSummaryTree.RefreshTree(mPaneViewModel.SettingsSummary);
            }
        }

        private void SetErrorIcon()
        {
            if (mSelectedNavigationObject != null)
            {
                // The view model's error flag is applied only when it names the currently selected
                // entry.
                if (mPaneViewModel.ErrorNavigationObjectName == mSelectedNavigationObject.DisplayName)
                {
                    mSelectedNavigationObject.IsVisible = mPaneViewModel.IsError;
                }
            }
        }

        private void SetIsVisibleForTiming()
        {
            // The entry is found by its localized display name, so the resource string must match
            // the name shown in the tree.
            SetIsVisibleForNavigationObject(ReadersCommonResourceHelper.GetString("KineticSettings"), mPaneViewModel.IsTimingInError);
        }

        private void SetIsVisibleForPMTOptics()
        {
            SetIsVisibleForNavigationObject(ReadersCommonResourceHelper.GetString("SensitivitySetting"), mPaneViewModel.IsPmtOpticsInError);
        }

        /// <summary>
        /// Searches top-level entries and one level of sub-navigation by display name. A top-level
        /// match ends the search, but a sub-navigation match ends only that parent's scan, so later
        /// parents are still searched.
        /// </summary>
        private void SetIsVisibleForNavigationObject(string navigationObjectName, bool errorState)
        {
            foreach (NavigationObject naviObj in mPaneViewModel.NavigationObjectList)
            {
                if (naviObj.DisplayName == navigationObjectName)
                {
                    SetStepIsVisibleForNavigationObject(naviObj, errorState);
                    break;
                }
                else if (naviObj.SubNavigation != null)
                {
                    foreach (NavigationObject subItem in naviObj.SubNavigation)
                    {
                        if (subItem.DisplayName == navigationObjectName)
                        {
                            SetStepIsVisibleForNavigationObject(subItem, errorState);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Brings the error cache in line with the new error state before setting the entry's flag.
        /// </summary>
        private void SetStepIsVisibleForNavigationObject(NavigationObject navigationObject, bool errorState)
        {
            if (errorState)
            {
                Type navigationObjectType = navigationObject.Tag;
                if (navigationObjectType != null)
                {
                    // In error and on screen, the shown page itself is cached if it is not
                    // already. In error but not on screen, any cached page of that type is
                    // disposed and replaced with a freshly built one.
                    if (mUserControl != null && mUserControl.GetType() == navigationObject.Tag)
                    {
                        if (!IsUserControlInErrorControlList(navigationObject))
                        {
                            AddUserControlToErrorControlList(navigationObject, mUserControl);
                        }
                    }
                    else
                    {
                        if (IsUserControlInErrorControlList(navigationObject))
                        {
                            DisposeUserControl(GetErrorControlForNavigation(navigationObject));
                            RemoveUserControlOfThisNavigationObject(navigationObject);
                        }
                        UserControl newUserControl = (UserControl)Activator.CreateInstance(navigationObjectType, mPaneViewModel);
                        AddUserControlToErrorControlList(navigationObject, newUserControl);
                    }
                }
            }
            else
            {
                if (mUserControl != null && mUserControl.GetType() == navigationObject.Tag)
                {
                    if (!IsUserControlInErrorControlList(navigationObject))
                    {
                        RemoveUserControlOfThisNavigationObject(navigationObject);
                    }
                }
                else if (IsUserControlInErrorControlList(navigationObject))
                {
                    // No longer in error and not on screen: the cached page is disposed and
                    // dropped.
                    DisposeUserControl(GetErrorControlForNavigation(navigationObject));
                    RemoveUserControlOfThisNavigationObject(navigationObject);
                }
            }
            navigationObject.IsVisible = errorState;
        }

        #endregion  // Private Methods def

        #region Public Methods

        /// <summary>
        /// Opens the help topic that DisplayHelpInformation stored on the selected entry, so an
        /// entry must have been selected first.
        /// </summary>
        private void MoreInformation_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Trace.WriteLine(string.Format("TopicID: {0}", mSelectedNavigationObject.HelpTopicId));
            DynamicHelp.DynamicHelp.ShowHelpTopic(null, mSelectedNavigationObject.HelpTopicId);
        }

        #endregion // Public Methods def

        #region Internal Properties

        internal SoftMaxPro.ReaderInterface.ReaderSettingsBase ReaderSettings { get { return mEditReaderSettings; } }

        #endregion // Internal Members def

        #region ISettingsUserControl Members

        /// <summary>
        /// Error check for the whole view, in which having no shown page counts as an error. When
        /// the shown page passes, its cache entry and flag are cleared. False is returned, after
        /// taking the current settings snapshot, only when no cached error pages remain and the
        /// view model reports no settings in error. errorString is always left empty.
        /// </summary>
        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;

            if (mUserControl == null) return true;

            if (!CheckUserControlForError(mUserControl))
            {
                RemoveUserControlFromErrorControlList();
                if (mErrorControlList.Count == 0 && !mPaneViewModel.IsAnySettingsInError)
                {
                    mEditReaderSettings = mPaneViewModel.CurrentSettings;
                    return false;
                }  
            }
            else
            {
                // A failing page is cached and its entry flagged, and the view reports an error.
                AddUserControlToErrorControlList();
            }

            return true;
        }

        #endregion
    }
}
