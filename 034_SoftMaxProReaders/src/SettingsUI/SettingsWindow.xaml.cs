/*
 * A modal editor for reader settings. It casts the settings to MaxlineSettings, takes their pane
 * view model as DataContext, and shows one editor UserControl at a time for the entry selected in
 * the navigation tree. Each editor is created by reflection from the entry's Tag type, with the
 * view model as its only constructor argument. Editors that report an error are kept in
 * mErrorControlList, keyed by display name, so reselecting that entry reuses the same instance,
 * and the entry's IsVisible flag drives its error icon. View model property changes refresh the
 * summary tree, the error icons and the tree selection, while a change in the tree's items
 * disposes the editors and rebuilds them to re-check errors. OK closes with a true DialogResult
 * only when no editor reports an error, and both buttons dispose the window before closing it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using SoftMaxPro.Readers.SettingsModel;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReaderInterface;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
// using GALRARIX.SoftMaxPro.CommonWpfLibrary.Helpers; (nothing of it is used, and no part holds such a namespace)
// using SoftMaxPro.Readers.SettingsViewController.Helpers; (nothing of it is used, and no part holds such a namespace)

namespace SoftMaxPro.Readers.SettingsUI
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : CustomizableWindow, ISettingsEditor
    {
//--------------------------------------------------------------------------------
//
//  Private Fields
//
//--------------------------------------------------------------------------------
        readonly ISMPReaderSettings                         mEditReaderSettings;
        /// <summary>
        /// Comes from the edited MaxlineSettings, and every editor built below gets it as its
        /// constructor argument, so all panes share this one model.
        /// </summary>
        readonly MaxlineSettingsPaneViewModel               mViewModel;

        /// <summary>
        /// Editors that failed their error check, keyed by the navigation entry's DisplayName.
        /// Entries here outlive navigation and are reused instead of recreated, and
        /// DisposeCurrentUserControl never disposes a control found here.
        /// </summary>
        Dictionary<string, UserControl>                     mErrorControlList = new Dictionary<string, UserControl>();
        /// <summary>
        /// The editor now shown in mGroupBoxProperties. It may also be a value in
        /// mErrorControlList, so each path that disposes cached entries first compares them against
        /// it.
        /// </summary>
        UserControl                                         mUserControl;
        /// <summary>
        /// Probe editors built by CheckAnyUserControlIsInErrorState only to test for errors. They
        /// are never shown, and they are disposed on the next rebuild or in Dispose.
        /// </summary>
        Dictionary<NavigationObject, UserControl>           mUserControls;
        /// <summary>
        /// The entry whose editor is shown. It is null before the first selection and right after
        /// the tree items change, and OnNavigationSelected compares its Tag to ignore reselection.
        /// </summary>
        NavigationObject                                    mSelectedNavigationObject;
        bool                                                disposed;
        /// <summary>
        /// Static, so one command instance is shared by every SettingsWindow.
        /// </summary>
        public static RoutedCommand                         SettingsHelp = new RoutedCommand();

//--------------------------------------------------------------------------------
//
//  Constructors
//
//--------------------------------------------------------------------------------
        public SettingsWindow()
            : base(new IntPtr(0))
        {
            InitializeComponent();
            Title                                               = ReadersCommon.Properties.Resources.Settings;
            ModifyWindow(SystemMenuMode.CloseButtonOnly);
            // Owner is set only when a WPF Application exists, so the window can also be created
            // without one.
            if(Application.Current != null)
                Owner = Application.Current.MainWindow;
            WindowStartupLocation                               = WindowStartupLocation.CenterOwner;
            // Created here so the settings constructor, which chains to this one, can fill it.
            mUserControls                                       = new Dictionary<NavigationObject, UserControl>();
        }

        public SettingsWindow(ISMPReaderSettings settings)
            : this()
        {
            mEditReaderSettings                                 = settings;
            // Hard cast: any ISMPReaderSettings that is not a MaxlineSettings throws
            // InvalidCastException here.
            var maxlineEditReader                               = (MaxlineSettings)mEditReaderSettings;
            mViewModel                                          = maxlineEditReader.GetSettingsViewModel();
            DataContext                                         = mViewModel;
            // Draws the summary once before change notifications are wired.
            OnSettingsUpdated();
            // Subscribed before the first selection below, so property changes raised while that
            // first editor is built are already handled.
            mViewModel.PropertyChanged                          += mSettingsModel_PropertyChanged;
            ((INotifyCollectionChanged)Settings.Items).CollectionChanged += ItemControl_CollectionChanged;
            // Shows the editor for the entry the view model already has selected; a null selection
            // shows nothing.
            OnNavigationSelected(mViewModel.SelectedNavigation);
        }

        /// <summary>
        /// Shows the new editor first, then writes the choice back to the view model. If that write
        /// raises SelectedNavigation, the handler only reselects the same tree item, and
        /// OnNavigationSelected ignores an entry whose Tag matches the shown one.
        /// </summary>
        void OnSelectionChanged(object sender, RoutedPropertyChangedEventArgs<Object> e)
        {
            // The as-cast gives null for an item that is not a NavigationObject, and
            // OnNavigationSelected ignores null.
            var selectedNavigationObject                          = Settings.SelectedItem as NavigationObject;

            OnNavigationSelected(selectedNavigationObject);
            mViewModel.SelectedNavigation                       = selectedNavigationObject;
        }

        void mSettingsModel_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Dispatches on the property name and ignores names not listed. Each of the three
            // InError names maps one flag to one entry, matched by its resource display name.
            switch(e.PropertyName)
            {
                case "IsError":
                {
                    SetErrorIcon();
                    break;
                }
                case "IsPmtOpticsInError":
                {
                    SetIsVisibleForPMTOptics();
                    break;
                }
                case "IsTimingInError":
                {
                    SetIsVisibleForTiming();
                    break;
                }
                case "IsPlateTypeInError":
                {
                    SetIsVisibleForPlateType();
                    break;
                }
                case "SettingsSummary":
                {
                    OnSettingsUpdated();
                    break;
                }
                case "SelectedNavigation":
                {
                    // ContainerFromItem returns null when the tree has not yet generated a
                    // container for the item, and then nothing is selected.
                    var itemFromModel = Settings.ItemContainerGenerator.ContainerFromItem(mViewModel.SelectedNavigation) as TreeViewItem;
                    if (itemFromModel != null)
                    {
                        itemFromModel.IsSelected = true;
                    }
                    break;
                }
            }
        }

        void OnSettingsUpdated()
        {
            // Skips the refresh while the view model has no summary, which matters because the
            // constructor also calls this.
            if(SettingsSummaryTree != null && mViewModel.SettingsSummary != null)
                SettingsSummaryTree.RefreshTree(mViewModel.SettingsSummary);
        }

        void SetErrorIcon()
        {
            // Every entry whose DisplayName equals ErrorNavigationObjectName gets IsError as its
            // icon visibility; all other entries are left alone.
            foreach(var item in mViewModel.NavigationObjectList)
            {
                if(item.DisplayName == mViewModel.ErrorNavigationObjectName)
                    item.IsVisible = mViewModel.IsError;
            }
        }

        void DisplayHelpInformation(NavigationObject navigationObject)
        {
            // Fills the rich text box with one paragraph per ValueParameter in this entry's help
            // suite, using each value's ToString, and then stores a help topic id on the entry. A
            // null entry or a null suite leaves the box as it was.
            if (navigationObject == null)
            {
                return;
            }
            var mmParameterSuite                              = mViewModel.GetHelpInformation(navigationObject.DisplayName);
            if (mmParameterSuite == null)
            {
                return;
            }
            var flowDoc                                         = new FlowDocument();

            foreach (var iParam in mmParameterSuite.Parameters)
            {
                var valueParamter                             = iParam as ValueParameter;
                if (valueParamter != null)
                {
                    var paragraph                               = new Paragraph();
                    paragraph.Inlines.Add((valueParamter.Value).ToString());
                    flowDoc.Blocks.Add(paragraph);
                }
            }

            mRichTextBox.Document                               = flowDoc;

            foreach (var parameterBase in mmParameterSuite.Parameters)
            {
                // This is an exact type test, unlike the as-cast above: subclasses of
                // ValueParameter are shown but never supply the topic id. When several parameters
                // match, the last one wins.
                if (parameterBase.GetType() == typeof(ValueParameter))
                {
                    navigationObject.HelpTopicId                  = (parameterBase as ValueParameter).HelpTopicId;
                }
            }
        }

        void Button_ClickCancel(object sender, RoutedEventArgs e)
        {
            // Leaves DialogResult unset and releases the editors and event handlers before
            // closing.
            Dispose();
            Close();
        }

        void Button_ClickOK(object sender, RoutedEventArgs e)
        {
            // A failed check keeps the window open, and it has already updated the error list and
            // icon for the shown editor.
            if(!CheckCanOkExecute())
                return;
            // Set before Dispose and Close; the caller can then fetch the result with
            // GetEditedSettings.
            DialogResult    = true;
            Dispose();
            Close();
        }

        public ReaderSettingsBase GetEditedSettings()
        {
            // Returns the same reference passed to the constructor; nothing is copied here.
            return mEditReaderSettings;
        }

        void ItemControl_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Drops every editor reference: the shown editor unless it is cached, then all cached
            // error editors. Clearing mSelectedNavigationObject keeps the Tag guard in
            // OnNavigationSelected from skipping the new selection.
            DisposeCurrentUserControl();
            mSelectedNavigationObject                             = null;
            DisposeUserControls(mErrorControlList.Values);
            mErrorControlList.Clear();
            // Rebuilds probe editors for every entry, so errors are detected again against the new
            // items.
            CheckAnyUserControlIsInErrorState();
            // Needs NavigationObjectList to hold at least one entry; an empty list throws here.
            mViewModel.NavigationObjectList[0].IsSelected       = true;
            OnNavigationSelected(mViewModel.SelectedNavigation);
        }

        void AssignUserControlToPaneContent()
        {
            // Tag must be a UserControl type with a public constructor taking the pane view model,
            // or Activator throws. A null Tag leaves the previous editor in place.
            System.Type navigationTag                             = mSelectedNavigationObject.Tag;
            if (navigationTag != null)
            {
                // Releases the previous editor first. If it is cached as an error editor it
                // survives, and only this reference is dropped.
                DisposeCurrentUserControl();

                mUserControl                      = (UserControl)Activator.CreateInstance(navigationTag, new object[] { mViewModel });

                // Stores the view model's current HelpParameterSuite under this entry's
                // DisplayName, the same key DisplayHelpInformation later passes to
                // GetHelpInformation.
                mViewModel.SetHelpInformation(mSelectedNavigationObject.DisplayName, mViewModel.HelpParameterSuite);
                mGroupBoxProperties.Content                     = mUserControl;
                mViewModel.PaneTitle                            = mSelectedNavigationObject.DisplayName;
                // Any exception from the help display is swallowed here, so a help problem does
                // not stop the editor from showing.
                try
                {
                    DisplayHelpInformation(mSelectedNavigationObject);
                }
                catch
                {
                } // nothing can be done
            }
        }

        void DeSelectOtherNavigationObjects()
        {
            foreach (var navigationObject in mViewModel.NavigationObjectList)
            {
                // Matches entries by DisplayName, so any entry sharing the selected name keeps its
                // IsSelected state.
                if (navigationObject.DisplayName != mSelectedNavigationObject.DisplayName)
                {
                    navigationObject.IsSelected                 = false;
                }
            }
        }

        void AddOrRemoveUserControlFromErrorControlList()
        {
            // Files the shown editor by its current error state under mSelectedNavigationObject's
            // name. Callers run this before switching away, so the outgoing pane is either kept or
            // dropped.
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
        /// Disposes the cached editor unless it is the one now on screen, which stays open.
        /// </summary>
        void RemoveUserControlFromErrorControlList()
        {
            // With no selected entry this does nothing. Otherwise it removes the entry's cached
            // editor, if there is one, and always hides that entry's error icon.
            if (mSelectedNavigationObject != null)
            {
                if (CheckUserControlInErrorControlList(mSelectedNavigationObject.DisplayName))
                {
                    if (mErrorControlList[mSelectedNavigationObject.DisplayName] != mUserControl)
                        DisposeUserControl(mErrorControlList[mSelectedNavigationObject.DisplayName]);
                mErrorControlList.Remove(mSelectedNavigationObject.DisplayName);
            }
            mSelectedNavigationObject.IsVisible                 = false;
        }
        }

        void AddUserControlToErrorControlList()
        {
            // Needs a non-null mSelectedNavigationObject. Caches the shown editor under its name,
            // disposes and replaces an older, different instance already cached there, and shows
            // the error icon.
            if (!CheckUserControlInErrorControlList(mSelectedNavigationObject.DisplayName))
            {
                mErrorControlList.Add(mSelectedNavigationObject.DisplayName, mUserControl);
            }
            else
            {
                if (mErrorControlList[mSelectedNavigationObject.DisplayName] != mUserControl)
                {
                    DisposeUserControl(mErrorControlList[mSelectedNavigationObject.DisplayName]);
                    mErrorControlList[mSelectedNavigationObject.DisplayName] = mUserControl;
                }
            }
            mSelectedNavigationObject.IsVisible                 = true;
        }

        bool CheckUserControlInErrorControlList(string key)
        {
            // Scans the keys with ==, which gives the same result as ContainsKey under the
            // dictionary's default ordinal string comparer. It returns false when the dictionary
            // is null.
            bool result                                         = false;
            if (mErrorControlList != null)
            {
                var keyList = mErrorControlList.Keys.GetEnumerator();
                while (keyList.MoveNext())
                {
                    if (keyList.Current.ToString() == key)
                    {
                        result                                      = true;
                        break;
                    }
                }
            }
            return result;
    }

        /// <summary>
        /// Static, so the parameter, not the same-named field, is read. Only a control that
        /// implements ISettingsUserControl and reports an error counts as in error; null and other
        /// controls count as clean, and the message is dropped.
        /// </summary>
        static bool CheckUserControlForError(UserControl mUserControl)
        {
            string errorString                                  = String.Empty;

            if (mUserControl != null)
            {
                var userCtrl                                    = mUserControl as ISettingsUserControl;
                if (userCtrl != null)
                {
                    if (userCtrl.IsUserControlInErrorState(out errorString))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        bool CheckCanOkExecute()
        {
            // With no editor shown this returns false. Example: the shown editor is clean but one
            // other entry is still cached as in error, so Count is 1 and OK stays blocked until
            // that pane is fixed.
            if (mUserControl != null)
            {
                if (!CheckUserControlForError(mUserControl))
                {
                    RemoveUserControlFromErrorControlList();
                    if (mErrorControlList.Count == 0 && !mViewModel.IsError)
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

        void OnNavigationSelected(NavigationObject selectedNavigationObject)
        {
            // Entries are compared by Tag, not by identity, so an entry whose Tag equals the shown
            // one's counts as already shown.
            if (selectedNavigationObject == null ||
                (mSelectedNavigationObject != null && mSelectedNavigationObject.Tag == selectedNavigationObject.Tag))
                    return;

            // The target has a cached error editor. The outgoing editor is filed first, then the
            // cached instance is shown instead of building a new one.
            if (mErrorControlList != null && CheckUserControlInErrorControlList(selectedNavigationObject.DisplayName))
            {
                if (mSelectedNavigationObject != null)
                    mSelectedNavigationObject.IsSelected = false;
                AddOrRemoveUserControlFromErrorControlList();
                // Runs after filing, so an outgoing editor that was just added to the cache is not
                // disposed here.
                DisposeCurrentUserControl();
                mUserControl                      = mErrorControlList[selectedNavigationObject.DisplayName];
                mGroupBoxProperties.Content                     = mUserControl;
                mViewModel.PaneTitle                            = selectedNavigationObject.DisplayName;
                DisplayHelpInformation(selectedNavigationObject);
                // Set last, because the filing calls above still key on the outgoing entry.
                mSelectedNavigationObject = selectedNavigationObject;
            }
            else
            {
                // Filing must come before mSelectedNavigationObject changes, since it keys on the
                // outgoing entry.
                AddOrRemoveUserControlFromErrorControlList();
                mSelectedNavigationObject = selectedNavigationObject;
                DeSelectOtherNavigationObjects();
                AssignUserControlToPaneContent();
            }
        }

        void CheckAnyUserControlIsInErrorState()
        {
            // Clears the help suites and disposes the previous probes, then builds a probe for
            // each entry that has a Tag and stores help per entry. A probe reporting an error is
            // cached with its icon shown; an entry already cached keeps its existing editor.
            mViewModel.ClearAllHelpInformation();
            DisposeUserControls(mUserControls.Values);
            mUserControls.Clear();
            foreach (var navigationObject in mViewModel.NavigationObjectList)
            {
                Type tag                                        = navigationObject.Tag;
                if (tag != null)
                {
                    UserControl userControl                     = (UserControl)Activator.CreateInstance(tag, new object[] { mViewModel });

                // Dictionary.Add throws if the same NavigationObject appears twice in the list.
                mUserControls.Add(navigationObject, userControl);

                mViewModel.SetHelpInformation(navigationObject.DisplayName, mViewModel.HelpParameterSuite);
                    if (CheckUserControlForError(userControl) && !mErrorControlList.ContainsKey(navigationObject.DisplayName))
                    {
                        mErrorControlList.Add(navigationObject.DisplayName, userControl);
                        navigationObject.IsVisible              = true;
                    }
                }
            }
        }

        void DisposeCurrentUserControl()
        {
            // The reference is cleared whether or not the editor was disposed.
            if (mUserControl != null && !mErrorControlList.ContainsValue(mUserControl))
            {
                DisposeUserControl(mUserControl);
            }
            mUserControl = null;
        }
        static void DisposeUserControls(IEnumerable<UserControl> userControls)
        {
            foreach (var cntrl in userControls)
            {
                DisposeUserControl(cntrl);
            }
        }
        static void DisposeUserControl(UserControl userControl)
        {
            // Null controls and controls without IDisposable are skipped.
            if (userControl != null)
            {
                var disposableControl                           = userControl as IDisposable;
                if (disposableControl != null)
                {
                    disposableControl.Dispose();
                }
            }
        }
        void SetIsVisibleForPMTOptics()
        {
            SetIsVisibleForNavigationObject(ReadersCommon.Properties.Resources.SensitivitySetting, mViewModel.IsPmtOpticsInError);
        }
        void SetIsVisibleForTiming()
        {
            SetIsVisibleForNavigationObject(ReadersCommon.Properties.Resources.KineticSettings, mViewModel.IsTimingInError);
        }
        void SetIsVisibleForPlateType()
        {
            SetIsVisibleForNavigationObject(ReadersCommon.Properties.Resources.PlateType, mViewModel.IsPlateTypeInError);
        }
        void SetIsVisibleForNavigationObject(string navigationObjectName, bool errorState)
        {
            // Acts only on the first entry with this name. On error, it disposes any cached editor
            // unless that editor is on screen, then caches a fresh instance. Otherwise it just
            // drops the cached editor. In both cases IsVisible is set to the error state.
            foreach (var navigationObject in mViewModel.NavigationObjectList)
            {
                if (navigationObject.DisplayName == navigationObjectName)
                {
                    if (errorState)
                    {
                        Type tag                                    = navigationObject.Tag;
                        if (tag != null)
                        {
                            if (mErrorControlList.ContainsKey(navigationObject.DisplayName))
                            {
                                if (mErrorControlList[navigationObject.DisplayName] != mUserControl)
                                    DisposeUserControl(mErrorControlList[navigationObject.DisplayName]);
                                mErrorControlList.Remove(navigationObject.DisplayName);
                            }

                            UserControl userControl                 = (UserControl)Activator.CreateInstance(tag, new object[] { mViewModel });
                            mErrorControlList.Add(navigationObject.DisplayName, userControl);
                        }
                    }
                    else
                    {
                        if (mErrorControlList.ContainsKey(navigationObject.DisplayName))
                        {
                            if (mErrorControlList[navigationObject.DisplayName] != mUserControl)
                                DisposeUserControl(mErrorControlList[navigationObject.DisplayName]);
                            mErrorControlList.Remove(navigationObject.DisplayName);
                        }
                    }
                    navigationObject.IsVisible                      = errorState;
                    break;
                }
            }
        }

        void CustomizableWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Help opens from the window's key handler whenever F1 is down during the key event.
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
        }

        /// <summary>
        ///     <para>Loads the help.</para>
        /// </summary>
        void NavigateToTopicIdInHelpFile()
        {
            var topicId                                         = GetTopicIdForSelectedReadMode();

            DynamicHelp.DynamicHelp.ShowHelpTopic(null, topicId);
        }

        /// <summary>
        ///     <para>Gets the topic id for the selected read mode.</para>
        /// </summary>
        /// <returns>
        ///     <para>The topic id for the selected read mode.</para>
        /// </returns>
        string GetTopicIdForSelectedReadMode()
        {
            // Falls back to the table-of-contents key when the settings give no prefix. Either
            // way, the topic id is looked up from that key.
            var prefix                                          = mViewModel.GetResourceHelper.GetResourceKeyPrefixForInstrumentSettings(mEditReaderSettings);

            if (string.IsNullOrEmpty(prefix))
            {
                prefix                                          = mViewModel.GetResourceHelper.ContextSensitiveTopicHelperGetString("TopicIdOfTableOfContents");
            }

            return mViewModel.GetResourceHelper.ContextSensitiveTopicHelperGetString(prefix);
        }

        /// <summary>
        ///     <para>Indicates if F1 key is down.  Note that this is now achieved with a keyboard listener (CustomizableWindow_KeyDown).
        ///         F1 may also be used for an explicit help link (see the help link), so this method only indicates if F1 happens to 
        ///         be depressed/pushed at this point in time.</para>
        /// </summary>
        /// <param name="keyboardDevice"></param>
        /// <returns>
        ///     <para>True if F1 is down</para>
        /// </returns>
        static bool IsF1KeyDown(System.Windows.Input.KeyboardDevice keyboardDevice)
        {
            return (keyboardDevice.IsKeyDown(System.Windows.Input.Key.F1));
        }

        void MoreInformation_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Uses the HelpTopicId stored by DisplayHelpInformation and reads
            // mSelectedNavigationObject directly, so an entry must be selected.
            DynamicHelp.DynamicHelp.ShowHelpTopic(null, mSelectedNavigationObject.HelpTopicId);    
        }

        void SettingsHelpExecute(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        public override void Dispose()
        {
            // Releases this window's editors and handlers before the base window's resources.
            Dispose(true);
            base.Dispose();
            GC.SuppressFinalize(this);
        }

        void Dispose(bool disposing)
        {
            // Runs its cleanup once. It disposes the shown editor, all probe editors and all
            // cached editors, and clears each entry's SelectedEvent.
            if (!disposed)
            {
                if (disposing)
                {
                    UnsubscribeEvents();
                    DisposeUserControl(mUserControl);
                    DisposeUserControls(mUserControls.Values);
                    DisposeUserControls(mErrorControlList.Values);
                    foreach (var obj in mViewModel.NavigationObjectList)
                    {
                        obj.SelectedEvent                       = null;
                    }
                }
            }
            disposed                                            = true;
        }

        //! Cleanup events
        void UnsubscribeEvents()
        {
            // Removes the two handlers the settings constructor added, so the view model and the
            // tree items no longer call into this window.
            mViewModel.PropertyChanged                          -= mSettingsModel_PropertyChanged;
            ((INotifyCollectionChanged)Settings.Items).CollectionChanged -= ItemControl_CollectionChanged;
        }
    }
}
