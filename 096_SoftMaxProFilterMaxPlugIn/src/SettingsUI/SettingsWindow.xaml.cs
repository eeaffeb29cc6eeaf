/*
 * Runs a modal settings dialog in which a navigation tree picks which settings pane is shown, and
 * each pane is a UserControl created by reflection from the navigation entry's Tag type. Pane
 * controls reporting an error through ISettingsUserControl are cached by display name in
 * mErrorControlList and reused when their entry is selected again, so the user returns to the same
 * instance. Other pane controls are disposed when the selection moves away. The window listens to
 * the pane view model's PropertyChanged to update error markers, the summary tree and the
 * selection, and to the tree's item collection to rebuild all panes. OK closes only once no cached
 * error controls remain, and both buttons dispose the window before closing it.
 */
namespace SoftMaxPro.FilterMaxPlugIn.SettingsUI
{
    using GALRARIX.SoftMaxPro.CommonWpfLibrary;
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
    using SoftMaxPro.FilterMaxPlugIn.SettingsViewController;
    using SoftMaxPro.FilterMaxPlugIn.Utilities;
    using SoftMaxPro.ReaderInterface;
    using ResourceHelper = SoftMaxPro.FilterMaxPlugIn.Utilities.ResourceHelper;
    using SoftMaxPro.Readers;
    using SoftMaxPro.Readers.SettingsViewController;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using WindowsControl = System.Windows.Forms.Control;
    using GALRARIX.Utilities;
    using SoftMaxPro.Readers.SettingsUI;

    /// <summary>
    ///     Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : CustomizableWindow,ISettingsEditor
    {
        public static RoutedCommand SettingsHelp = new RoutedCommand();
        /// <summary>
        /// Error-state pane controls keyed by navigation DisplayName, so entries sharing a display
        /// name share one slot. DisposeCurrentUserControl skips any control held here, which keeps
        /// it alive while another pane is shown.
        /// </summary>
        private Dictionary<string, UserControl> mErrorControlList = new Dictionary<string, UserControl>();
        private readonly FilterMaxSettings mEditReaderSettings;
        private readonly FilterMaxSettingsPaneViewModel mPaneViewModel;
        /// <summary>
        /// Control currently placed in mGroupBoxProperties. It may also be a value in
        /// mErrorControlList, so disposal checks that list first.
        /// </summary>
        private UserControl mUserControl;
        /// <summary>
        /// Controls built by CheckAnyUserControlIsInErrorState, one per navigation entry with a
        /// non-null Tag. They are disposed and rebuilt on each rescan.
        /// </summary>
        private Dictionary<NavigationObject, UserControl> mUserControls = new Dictionary<NavigationObject, UserControl>();
        /// <summary>
        /// Navigation entry that owns mUserControl. The error-list helpers use its DisplayName as
        /// the key, so it must still name the old entry when they run during a switch.
        /// </summary>
        private NavigationObject mSelectedNavigationObject;
        private bool disposed = false;

        /// <summary>initializing the class</summary>
        public SettingsWindow()
            : base(IntPtr.Zero)
        {
            InitializeComponent();
        }

        /// <summary>Initializes a new instance of the SettingWindow class.</summary>
        /// <param name="settings">User entered settings for the current Microplate read.</param>
        /// <param name="readerModel">ReaderModel for the plugin.</param>
        public SettingsWindow(FilterMaxSettings settings, FilterMaxReaderModel readerModel)
            : this()
        {
            // The window title comes from the shared reader resources, and the system menu buttons
            // are removed.
            Title = ReadersCommonResourceHelper.GetString("Settings");
            ModifyWindow(SystemMenuMode.NoButtons);
            // Application.Current is null outside a WPF application, so the window is only owned
            // and centered over the main window when one exists.
            if (Application.Current != null)
            {
                Owner = Application.Current.MainWindow;
            }
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            mUserControls = new Dictionary<NavigationObject, UserControl>();
            mEditReaderSettings = settings;
            mPaneViewModel = new FilterMaxSettingsPaneViewModel(settings, readerModel);
            DataContext = mPaneViewModel;
            // Fills the summary tree before any handler is attached. SettingsSummaryTree already
            // exists because this() ran InitializeComponent.
            OnSettingsUpdated();

            mPaneViewModel.PropertyChanged += MSettingsPaneModelPropertyChanged;
            ((INotifyCollectionChanged)Settings.Items).CollectionChanged += ItemControl_CollectionChanged;
            // Shows the pane for the view model's initial selection. mSelectedNavigationObject is
            // still null here, so the same-Tag early return in OnNavigationSelected cannot skip
            // it.
            OnNavigationSelected(mPaneViewModel.SelectedNavigation);
        }


        /// <summary>
        /// Handles tree selection changes. It switches the pane first and then pushes the selection
        /// into the view model. If that raises a SelectedNavigation change, the second
        /// OnNavigationSelected call returns early because the Tag already matches.
        /// </summary>
        private void OnSelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            NavigationObject navigationObject = Settings.SelectedItem as NavigationObject;
            OnNavigationSelected(navigationObject);
            mPaneViewModel.SelectedNavigation = navigationObject;
        }

        #region ISettingsEditor Members
        /// <summary>
        /// Returns the settings object given to the constructor, which this class does not copy.
        /// </summary>
        public ReaderSettingsBase GetEditedSettings()
        {
            return this.mEditReaderSettings;
        }
        #endregion

        private void ItemControl_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            DisposeCurrentUserControl();
            mSelectedNavigationObject = null;
            DisposeUserControls(mErrorControlList.Values);
            mErrorControlList.Clear();
            CheckAnyUserControlIsInErrorState();
            mPaneViewModel.NavigationObjectList[0].IsSelected = true;
            OnNavigationSelected(mPaneViewModel.SelectedNavigation);
        }

        /// <summary>
        /// Switches the pane to selectedNavigation. A null selection, or one whose Tag equals the
        /// current one, does nothing. A cached error control for that name is shown as is.
        /// Otherwise a fresh control is created from the Tag.
        /// </summary>
        private void OnNavigationSelected(NavigationObject selectedNavigation)
        {
            if (selectedNavigation == null
                || (mSelectedNavigationObject != null
                && mSelectedNavigationObject.Tag == selectedNavigation.Tag))
            {
                return;
            }
            if (mErrorControlList != null)
            {
                // Cached-error branch. The outgoing control's error state is recorded before
                // disposal, so an outgoing control in error lands in mErrorControlList and
                // DisposeCurrentUserControl then leaves it alive.
                if (CheckUserControlInErrorControlList(selectedNavigation.DisplayName))
                {
                    if (mSelectedNavigationObject != null)
                    {
                        mSelectedNavigationObject.IsSelected = false;
                    }
                    AddOrRemoveUserControlFromErrorControlList();
                    DisposeCurrentUserControl();
                    mUserControl = mErrorControlList[selectedNavigation.DisplayName];
                    mGroupBoxProperties.Content = mUserControl;
                    mPaneViewModel.PaneTitle = selectedNavigation.DisplayName;
                    // Any exception while building the help text is swallowed, so the selection
                    // below is still recorded and the pane switch completes.
                    try
                    {
                        DisplayHelpInformation(selectedNavigation);
                    }
                    catch
                    {
                    }
                    mSelectedNavigationObject = selectedNavigation;
                    return;
                }
            }
            // Must run while mSelectedNavigationObject still names the outgoing entry, so the
            // outgoing control is filed or unfiled under its own name.
            AddOrRemoveUserControlFromErrorControlList();
            mSelectedNavigationObject = selectedNavigation;
            DeSelectOtherNavigationObjects();
            AssignUserControlToPaneContent();
        }

        /// <summary>
        /// Creates the pane for mSelectedNavigationObject. Its Tag type must have a public
        /// constructor accepting the pane view model, or Activator.CreateInstance throws. A null
        /// Tag leaves the previous control on screen.
        /// </summary>
        private void AssignUserControlToPaneContent()
        {
            Type classType = mSelectedNavigationObject.Tag;
            if (classType != null)
            {
                DisposeCurrentUserControl();
                mUserControl = (UserControl)Activator.CreateInstance(classType, new object[] { this.mPaneViewModel });

                // Help information for the pane is registered before DisplayHelpInformation reads
                // it back by the same DisplayName.
                mPaneViewModel.SetHelpInformation(mSelectedNavigationObject.DisplayName, mPaneViewModel.HelpParameterSuite);
                mGroupBoxProperties.Content = mUserControl;
                mPaneViewModel.PaneTitle = mSelectedNavigationObject.DisplayName;
                try
                {
                    DisplayHelpInformation(mSelectedNavigationObject);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Clears IsSelected on every entry whose DisplayName differs from the current one. Entries
        /// sharing the current name keep their state.
        /// </summary>
        private void DeSelectOtherNavigationObjects()
        {
            foreach (NavigationObject navigation in mPaneViewModel.NavigationObjectList)
            {
                if (navigation.DisplayName != mSelectedNavigationObject.DisplayName)
                {
                    navigation.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Files the outgoing control under mSelectedNavigationObject when it reports an error, and
        /// removes it otherwise.
        /// </summary>
        private void AddOrRemoveUserControlFromErrorControlList()
        {
            if (CheckUserControlForError(mUserControl))
            {
                AddUserControlToErrorControlList();
            }
            else
            {
                RemoveUserControlFromErrorControlList();
            }
        }

        /// <summary>
        /// Scans the keys for an exact, case-sensitive match. It gives the same result as
        /// ContainsKey for these string keys and returns false when the dictionary is null.
        /// </summary>
        private bool CheckUserControlInErrorControlList(string key)
        {
            bool isVisible = false;
            if (mErrorControlList != null)
            {
                IEnumerator e = mErrorControlList.Keys.GetEnumerator();
                while (e.MoveNext())
                {
                    if (e.Current.ToString() == key)
                    {
                        isVisible = true;
                        break;
                    }
                }
            }
            return isVisible;
        }

        /// <summary>
        /// Creates a control for every navigation entry with a Tag, so each pane's error state can
        /// be checked without showing it. The first erroring control per display name is cached,
        /// and its entry is marked visible. The previous scan's controls and all help information
        /// are discarded first.
        /// </summary>
        private void CheckAnyUserControlIsInErrorState()
        {
            mPaneViewModel.ClearAllHelpInformation();
            DisposeUserControls(mUserControls.Values);
            mUserControls.Clear();
            foreach (NavigationObject navigation in mPaneViewModel.NavigationObjectList)
            {
                Type classType = navigation.Tag;
                if (classType != null)
                {
                    UserControl uc = (UserControl)Activator.CreateInstance(classType, new object[] { mPaneViewModel });
                    mUserControls.Add(navigation, uc);
                    mPaneViewModel.SetHelpInformation(navigation.DisplayName, mPaneViewModel.HelpParameterSuite);
                    if (CheckUserControlForError(uc) && !mErrorControlList.ContainsKey(navigation.DisplayName))
                    {
                        mErrorControlList.Add(navigation.DisplayName, uc);
                        navigation.IsVisible = true;
                    }
                }
            }            
        }

        /// <summary>
        /// Disposes the current control unless it is cached as an error control, then always clears
        /// the reference.
        /// </summary>
        private void DisposeCurrentUserControl()
        {
            if (mUserControl != null && !mErrorControlList.ContainsValue(mUserControl))
            {
                DisposeUserControl(mUserControl);
            }
            mUserControl = null;
        }

        private static void DisposeUserControls(IEnumerable<UserControl> userControls)
        {
            foreach (var userControl in userControls)
            {
                DisposeUserControl(userControl);
            }
        }

        /// <summary>
        /// Only controls implementing IDisposable are disposed. Others, and null, are ignored.
        /// </summary>
        private static void DisposeUserControl(UserControl userControl)
        {
            if (userControl != null)
            {
                IDisposable disposableUserControl = userControl as IDisposable;
                if (disposableUserControl != null)
                {
                    disposableUserControl.Dispose();
                }
            }
        }

        /// <summary>
        /// A control is in error only if it implements ISettingsUserControl and
        /// IsUserControlInErrorState returns true. The message it outputs is discarded.
        /// </summary>
        private static bool CheckUserControlForError(UserControl mUserControl)
        {
            string errorMessage = string.Empty;
            if (mUserControl != null)
            {
                ISettingsUserControl settingsUserControl = mUserControl as ISettingsUserControl;
                if (settingsUserControl != null && settingsUserControl.IsUserControlInErrorState(out errorMessage))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// F1 opens the help topic for the current read mode rather than for the selected pane.
        /// </summary>
        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
        }

        private void NavigateToTopicIdInHelpFile()
        {
            var topicId = GetTopicIdForSelectedReadMode();
            SoftMaxPro.DynamicHelp.DynamicHelp.ShowHelpTopic(null, topicId);
        }

        /// <summary>
        /// Looks up a topic id from the resource prefix for the edited settings. When no prefix is
        /// found, the table-of-contents key is used instead.
        /// </summary>
        private string GetTopicIdForSelectedReadMode()
        {
            var resourcePrefix = ResourceHelper.GetResourceKeyPrefixForInstrumentSettings(mEditReaderSettings);
            if (string.IsNullOrEmpty(resourcePrefix))
            {
                resourcePrefix = ResourceHelper.ContextSensitiveTopicHelper.GetString("TopicIdOfTableOfContents");
            }
            Trace.WriteLine(string.Format("Topic: {0}, ID:{1}", resourcePrefix, ResourceHelper.ContextSensitiveTopicHelper.GetString(resourcePrefix)));
            var topicId = ResourceHelper.ContextSensitiveTopicHelper.GetString(resourcePrefix);
            return topicId;
        }

        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }

        /// <summary>
        /// Opens the topic that DisplayHelpInformation last stored on the selected entry. This
        /// assumes an entry is selected.
        /// </summary>
        private void MoreInformation_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Trace.WriteLine(string.Format("TopicID: {0}", mSelectedNavigationObject.HelpTopicId));
            SoftMaxPro.DynamicHelp.DynamicHelp.ShowHelpTopic(null, mSelectedNavigationObject.HelpTopicId);
        }

        private void SettingsHelpExecute(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeated calls do nothing. Handlers are detached first so no
        /// event reaches half-disposed controls, and SelectedEvent is cleared on each navigation
        /// entry.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    UnsubscribeEvents();
                    DisposeUserControl(mUserControl);
                    DisposeUserControls(mUserControls.Values);
                    DisposeUserControls(mErrorControlList.Values);
                    foreach (var navigationObject in mPaneViewModel.NavigationObjectList)
                    {
                        navigationObject.SelectedEvent = null;
                    }
                }
            }
            disposed = true;
        }

        private void UnsubscribeEvents()
        {
            mPaneViewModel.PropertyChanged -= MSettingsPaneModelPropertyChanged;
            ((INotifyCollectionChanged)Settings.Items).CollectionChanged -= ItemControl_CollectionChanged;
        }

        private void OnSettingsUpdated()
        {
            if (this.SettingsSummaryTree != null && mPaneViewModel.SettingsSummary != null)
            {
                this.SettingsSummaryTree.RefreshTree(this.mPaneViewModel.SettingsSummary);
            }
        }

        /// <summary>
        /// Dispatches on the view model's property name strings, which must match the names the
        /// view model raises.
        /// </summary>
        private void MSettingsPaneModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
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
            else if (e.PropertyName == "SelectedNavigation")
            {
                OnNavigationSelected(mPaneViewModel.SelectedNavigation);
            }
        }

        /// <summary>
        /// Updates the error marker only when the reported error belongs to the currently selected
        /// entry.
        /// </summary>
        private void SetErrorIcon()
        {
            if (mSelectedNavigationObject != null)
            {
                if (mPaneViewModel.ErrorNavigationObjectName == mSelectedNavigationObject.DisplayName)
                {
                    mSelectedNavigationObject.IsVisible = mPaneViewModel.IsError;
                }
            }
        }

        /// <summary>
        /// Builds the help pane from the entry's parameters. Only parameters whose exact runtime
        /// type is ValueParameter are used, since derived types fail the GetType() test. Each value
        /// gets one paragraph, cut to 200 characters; a 350-character value shows its first 200. A
        /// null entry or missing suite leaves the previous document in place.
        /// </summary>
        private void DisplayHelpInformation(NavigationObject navigationObject)
        {
            if (navigationObject == null)
            {
                return;
            }
            ParameterSuite parameterSuite = mPaneViewModel.GetHelpInformation(navigationObject.DisplayName);
            if (parameterSuite == null)
            {
                return;
            }
            FlowDocument flowDocument = new FlowDocument();
            foreach (IParameterBase parameter in parameterSuite.Parameters)
            {
                if (parameter.GetType() == typeof(ValueParameter))
                {
                    Paragraph paragraph = new Paragraph();
                    if (((ValueParameter)parameter).Value.ToString().Length > 200)
                    {
                        paragraph.Inlines.Add(((ValueParameter)parameter).Value.ToString().Substring(0, 200));
                    }
                    else
                    {
                        paragraph.Inlines.Add(((ValueParameter)parameter).Value.ToString());
                    }
                    flowDocument.Blocks.Add(paragraph);
                }
            }
            this.mRichTextBox.Document = flowDocument;
            // When several ValueParameters exist, the last one's HelpTopicId wins. With none,
            // HelpTopicId keeps its old value.
            foreach (IParameterBase parameter in parameterSuite.Parameters)
            {
                if (parameter.GetType() == typeof(ValueParameter))
                {
                    navigationObject.HelpTopicId = ((ValueParameter)parameter).HelpTopicId;
                }
            }
        }

        private void SetIsVisibleForPMTOptics()
        {
            // The localized SensitivitySetting string must equal the entry's DisplayName for the
            // match below to succeed.
            SetIsVisibleForNavigationObject(ReadersCommonResourceHelper.GetString("SensitivitySetting"), mPaneViewModel.IsPmtOpticsInError);
        }

        /// <summary>
        /// Acts on the first entry named navigationObjectName. In error state, any cached control
        /// is replaced by a fresh instance; when the error clears, the cached one is dropped. The
        /// on-screen control is never disposed here. With no matching entry, nothing changes.
        /// </summary>
        private void SetIsVisibleForNavigationObject(string navigationObjectName, bool errorState)
        {
            foreach (NavigationObject navigation in mPaneViewModel.NavigationObjectList)
            {
                if (navigation.DisplayName == navigationObjectName)
                {
                    #region SetIsVisibleList
                    if (errorState)
                    {
                        var type = navigation.Tag;
                        if (type != null)
                        {
                            if (mErrorControlList.ContainsKey(navigation.DisplayName))
                            {
                                if (!ReferenceEquals(mErrorControlList[navigation.DisplayName], mUserControl))
                                {
                                    DisposeUserControl(mErrorControlList[navigation.DisplayName]);
                                }
                                mErrorControlList.Remove(navigation.DisplayName);
                            }
                            // A fresh control is created from the Tag, so the cache holds a
                            // control built against the view model's current state.
                            var uc = (UserControl)Activator.CreateInstance(type, new object[] { mPaneViewModel });
                            mErrorControlList.Add(navigation.DisplayName, uc);
                        }
                    }
                    else
                    {
                        if (mErrorControlList.ContainsKey(navigation.DisplayName))
                        {
                            if (!ReferenceEquals(mErrorControlList[navigation.DisplayName], mUserControl))
                            {
                                DisposeUserControl(mErrorControlList[navigation.DisplayName]);
                            }
                            mErrorControlList.Remove(navigation.DisplayName);
                        }
                    }
                    #endregion
                    // Set even when the Tag is null, so the marker can show with no cached control
                    // behind it.
                    navigation.IsVisible = errorState;
                    break;
                }
            }
        }

        private void SetIsVisibleForTiming()
        {
            // Kinetic timing errors are routed to the entry whose DisplayName matches the
            // localized KineticSettings string.
            SetIsVisibleForNavigationObject(ReadersCommonResourceHelper.GetString("KineticSettings"), mPaneViewModel.IsTimingInError);
        }

        private void Button_ClickCancel(object sender, RoutedEventArgs e)
        {
            Dispose();
            Close();
        }

        private void Button_ClickOK(object sender, RoutedEventArgs e)
        {
            if (!CheckCanOkExecute())
            {
                return;
            }
            DialogResult = true;
            Dispose();            
            Close();
        }

        /// <summary>
        /// True only when a current control exists, reports no error, and the error list is empty
        /// once that control is removed. An erroring current control is cached and blocks OK.
        /// Errors cached for other panes also block it.
        /// </summary>
        private bool CheckCanOkExecute()
        {
            if (mUserControl != null)
            {
                if (!CheckUserControlForError(mUserControl))
                {
                    RemoveUserControlFromErrorControlList();
                    if (mErrorControlList.Count == 0)
                    {
                        return true;
                    }
                }
                else
                {
                    AddUserControlToErrorControlList();
                }
            }
            return false;
        }

        /// <summary>
        /// Drops the cached control for the selected entry, disposing it unless it is the one on
        /// screen, and clears its marker even when nothing was cached.
        /// </summary>
        private void RemoveUserControlFromErrorControlList()
        {
            //Remove Current User control from the ErrorControlList..
            if (mSelectedNavigationObject != null)
            {
                if (CheckUserControlInErrorControlList(mSelectedNavigationObject.DisplayName))
                {
                    if (!ReferenceEquals(mErrorControlList[mSelectedNavigationObject.DisplayName], mUserControl))
                    {
                        DisposeUserControl(mErrorControlList[mSelectedNavigationObject.DisplayName]);
                    }
                    mErrorControlList.Remove(mSelectedNavigationObject.DisplayName);
                }
                mSelectedNavigationObject.IsVisible = false;
            }
        }

        /// <summary>
        /// Caches mUserControl under the selected entry's name. A different instance already cached
        /// there is disposed and replaced, and an identical one is left alone.
        /// </summary>
        private void AddUserControlToErrorControlList()
        {
            if (mSelectedNavigationObject == null)
            {
                return;
            }
            if (!CheckUserControlInErrorControlList(mSelectedNavigationObject.DisplayName))
            {
                mErrorControlList.Add(mSelectedNavigationObject.DisplayName, mUserControl);
            }
            else
            {
                if (!ReferenceEquals(mErrorControlList[mSelectedNavigationObject.DisplayName], mUserControl))
                {
                    DisposeUserControl(mErrorControlList[mSelectedNavigationObject.DisplayName]);
                    mErrorControlList[mSelectedNavigationObject.DisplayName] = mUserControl;
                }
            }
            mSelectedNavigationObject.IsVisible = true;
        }
    }
}
