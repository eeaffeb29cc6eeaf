/*
 * Implements the SpectraMax L settings dialog. A navigation tree picks a page, and each page is a
 * UserControl built by reflection from the navigation object's Tag type, with the shared view
 * model passed as its constructor argument. Controls of pages that report an error are kept in a
 * name-keyed error list, so a page left in error keeps its state and its marker while the user
 * moves elsewhere. The view model's PropertyChanged events drive error markers, the summary tree,
 * selection sync and full rebuilds. OK is accepted only when the shown page, the error list and
 * the view model are all free of errors. Context help is built from the read mode, the read type
 * and the selected page's help topic.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.CommonReadersControls.Interface;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsUI;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using SoftMaxPro.ReadersSpecLSettings.UiComponents.Properties;
using SoftMaxPro.Readers.CommonSettingsComponents;
using SoftMaxPro.DynamicHelp;
using SoftMaxPro.ReadersSpecLResourceHelper;
using ResourceHelper = SoftMaxPro.ReadersSpecLResourceHelper.ResourceHelper;


namespace SoftMaxPro.ReadersSpecLSettings.UiComponents
{
    /// <summary>
    /// Interaktionslogik für SpectraMaxLSettingsWindow.xaml
    /// </summary>
    public partial class SpectraMaxLSettingsWindow : CustomizableWindow, ISettingsEditor
    {
        /// <summary>
        /// The settings object handed in by the caller; edits go into it and GetEditedSettings
        /// returns this same instance.
        /// </summary>
        private readonly SpectraMaxLSettings mEditReaderSettings;
        private readonly SpectraMaxLSettingsPaneViewModel mViewModel;
        /// <summary>
        /// The control currently shown in the properties group box; null before the first page is
        /// shown and after a rebuild.
        /// </summary>
        private UserControl mUserControl;
        /// <summary>
        /// Controls of pages in error, keyed by DisplayName. DisposeCurrentUserControl never
        /// disposes a control held here, so switching away from a page in error keeps its control
        /// and its entered values.
        /// </summary>
        private Dictionary<String, UserControl> mErrorControlList = new Dictionary<String, UserControl>();
        /// <summary>
        /// One control per navigation object, created only to probe each page for errors; disposed
        /// on every rebuild and on Dispose.
        /// </summary>
        private Dictionary<NavigationObject, UserControl> mUserControls;
        /// <summary>
        /// The navigation object whose page is displayed; null until the first selection and right
        /// after the navigation list changes, which stops OnNavigationSelected from treating the
        /// next pick as a repeat.
        /// </summary>
        NavigationObject mSelectedNavigationObject = null;
        /// <summary>
        /// Set on the first Dispose call; Dispose(bool) then skips its cleanup on later calls.
        /// </summary>
        private bool disposed;

        public SpectraMaxLSettingsWindow() : base(new IntPtr(0))
        {
            InitializeComponent();

            Title = SoftMaxPro.ReadersCommon.Properties.Resources.Settings;
            ModifyWindow(GALRARIX.SoftMaxPro.CommonWpfLibrary.SystemMenuMode.NoButtons);

            // The owner is set only when a WPF application exists, so the dialog can centre on the
            // main window when shown inside the application.
            if (Application.Current != null)
                Owner = Application.Current.MainWindow;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Created here because the settings constructor chains to this one and needs the
            // dictionary before CheckAnyUserControlIsInErrorState or Dispose can run.
            mUserControls = new Dictionary<NavigationObject, UserControl>();
        }

        public SpectraMaxLSettingsWindow(SpectraMaxLSettings settings, IReaderHardwareInfo hardwareInfo) : this()
        {
            mEditReaderSettings = settings;
            mViewModel = new SpectraMaxLSettingsPaneViewModel(settings, hardwareInfo);
            // DataContext is set before the summary refresh so the XAML bindings and the summary
            // tree read the same view model.
            DataContext = mViewModel;
            OnSettingsUpdated();
            // The handler is attached only after the first summary refresh, and the first page is
            // shown last. With no page selected yet, OnNavigationSelected finds nothing in error
            // to store and goes straight to building that page.
            mViewModel.PropertyChanged += mSettingsModel_PropertyChanged;
            OnNavigationSelected(mViewModel.SelectedNavigation);
            }

        /// <summary>
        /// Static routed command shared by all instances of this window; SettingsHelpExecute runs
        /// the same help lookup as F1.
        /// </summary>
        public static RoutedCommand SettingsHelp = new RoutedCommand();

        private void OnSelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var tItem = Settings.SelectedItem as NavigationObject;
            // The pane is switched before the view model is told. If the view model raises
            // SelectedNavigation, the handler re-selects the same tree item, and
            // OnNavigationSelected ignores a second pick of the current Tag.
            OnNavigationSelected(tItem);
            mViewModel.SelectedNavigation = tItem;
        }

        /// <summary>
        /// Dispatches view-model changes by property name. The names are plain strings, so renaming
        /// a view-model property without updating them silently stops that update.
        /// </summary>
        private void mSettingsModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsError")
                SetErrorIcon();
            else if (e.PropertyName == "IsPmtOpticsInError")
                SetIsVisibleForPMTOptics();
            else if (e.PropertyName == "IsTimingInError")
                SetIsVisibleForTiming();
            else if (e.PropertyName == "IsPlateTypeInError")
                SetIsVisibleForPlateType();
            else if (e.PropertyName == "SettingsSummary")
                OnSettingsUpdated();
            else if (e.PropertyName == "SelectedNavigation")
            {

                (Settings.ItemContainerGenerator.ContainerFromItem(mViewModel.SelectedNavigation) as TreeViewItem).IsSelected = true;
            }
            else if (e.PropertyName == "NavigationObjectList")
                NavigationObjectListChanged();
        }

        private void OnSettingsUpdated()
        {
            // The summary tree may not exist yet and the summary may be null; either case skips
            // the refresh.
            if (SettingsSummaryTree != null && mViewModel.SettingsSummary != null)
            {
                SettingsSummaryTree.RefreshTree(mViewModel.SettingsSummary);
            }
        }

        private void SetErrorIcon()
        {
            // Every navigation object whose DisplayName equals ErrorNavigationObjectName gets
            // IsVisible set to IsError, not only the first match.
            foreach (NavigationObject nO in mViewModel.NavigationObjectList)
                if (nO.DisplayName == mViewModel.ErrorNavigationObjectName)
                    nO.IsVisible = mViewModel.IsError;
        }

        private void DisplayHelpInformation(NavigationObject navigationObject)
        {
            if (navigationObject == null)
                return;

            // No help suite for the page leaves the existing help text in the rich text box.
            var parameterSuite = mViewModel.GetHelpInformation(navigationObject.DisplayName);
            if (parameterSuite == null)
                return;

            var document = new FlowDocument();
            // One paragraph per ValueParameter, holding its Value as text; parameters of other
            // types add nothing.
            foreach (var parameterBase in parameterSuite.Parameters)
            {
                var valueParameter = parameterBase as ValueParameter;
                if (valueParameter != null)
                {
                    var paragraph = new Paragraph();
                    paragraph.Inlines.Add(valueParameter.Value.ToString());
                    document.Blocks.Add(paragraph);
                }
            }
            mRichTextBox.Document = document;
            // Unlike the loop above, this one matches the exact ValueParameter type only, and each
            // match overwrites HelpTopicId, so the last exact match wins.
            foreach (var parameterBase in parameterSuite.Parameters)
            {
                if(parameterBase.GetType()== typeof(ValueParameter))
                {
                    navigationObject.HelpTopicId = (parameterBase as ValueParameter).HelpTopicId;
                }
            }
        }


        private void Button_ClickCancel(object sender, RoutedEventArgs e)
        {
            // Dispose runs before Close so the page controls and the view-model subscription are
            // released even though the dialog is being dismissed.
            Dispose();
            Close();
        }

        private void Button_ClickOK(object sender, RoutedEventArgs e)
        {
            // CheckCanOkExecute also updates the error list and markers for the shown page, so a
            // failed OK leaves that page marked.
            if (!CheckCanOkExecute())
            {
                MessageBox.Show(Properties.Resources.SettingsCannotBeSaved, Properties.Resources.SpectraMaxLSettings,MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // DialogResult is set before Close so ShowDialog returns true to the caller only on
            // this path.
            DialogResult = true;
            Dispose();
            Close();
        }

        public ReaderSettingsBase GetEditedSettings()
        {
            return mEditReaderSettings;
        }

        /// <summary>
        /// Rebuilds after the view model replaces its navigation list. The current control and
        /// selection are dropped first, old error controls are disposed, every page is re-probed,
        /// and the first item is selected. The list must hold at least one item.
        /// </summary>
        private void NavigationObjectListChanged()
        {
            DisposeCurrentUserControl();
            mSelectedNavigationObject = null;
            DisposeUserControls(mErrorControlList.Values);
            mErrorControlList.Clear();
            CheckAnyUserControlIsInErrorState();
            mViewModel.NavigationObjectList[0].IsSelected = true;
            // Since mSelectedNavigationObject is null here, the same-Tag check in
            // OnNavigationSelected cannot skip building the page.
            OnNavigationSelected(mViewModel.SelectedNavigation);
        }

        private void AssignUserControlToPaneContent()
        {
            // A navigation object with no Tag has no page, and the previously shown control stays
            // in place.
            Type type = mSelectedNavigationObject.Tag;
            if (type != null)
            {
                DisposeCurrentUserControl();
                // Page types must have a public constructor taking the view model, or
                // CreateInstance throws.
                mUserControl = (UserControl)Activator.CreateInstance(type, mViewModel);
                // Stores the view model's HelpParameterSuite under this page's name after the
                // control has been constructed.
                mViewModel.SetHelpInformation(mSelectedNavigationObject.DisplayName, mViewModel.HelpParameterSuite);
                mGroupBoxProperties.Content = mUserControl;
                mViewModel.PaneTitle = mSelectedNavigationObject.DisplayName;
               // Failures while building the help text are swallowed on this path so a help
               // problem cannot block showing the page.
               try
                {
                    DisplayHelpInformation(mSelectedNavigationObject);
                }
                catch
                { }
            }
        }

        private void DeSelectOtherNavigationObjects()
        {
            foreach (NavigationObject nO in mViewModel.NavigationObjectList)
            {
                // Matches by DisplayName, so every other item with the same name as the selection
                // also stays selected.
                if (nO.DisplayName != mSelectedNavigationObject.DisplayName)
                    nO.IsSelected = false;
            }
        }

        /// <summary>
        /// Records the error state of the page being left, keyed by the current selection, so it
        /// must run before mSelectedNavigationObject changes.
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

        private void RemoveUserControlFromErrorControlList()
        {
            if (mSelectedNavigationObject != null)
            {
                if (CheckUserControlInErrorControlList(mSelectedNavigationObject.DisplayName))
                {
                    // A stored control that is not the one on screen is disposed before its entry
                    // goes; the on-screen control is left for DisposeCurrentUserControl.
                    if (mErrorControlList[mSelectedNavigationObject.DisplayName] != mUserControl)
                        DisposeUserControl(mErrorControlList[mSelectedNavigationObject.DisplayName]);
                    mErrorControlList.Remove(mSelectedNavigationObject.DisplayName);
                }
                // Clears the page's marker even when it had no entry in the error list.
                mSelectedNavigationObject.IsVisible = false;
            }
        }


        private void AddUserControlToErrorControlList()
        {
            if (!CheckUserControlInErrorControlList(mSelectedNavigationObject.DisplayName))
            {
                mErrorControlList.Add(mSelectedNavigationObject.DisplayName, mUserControl);
            }
            else if (mErrorControlList[mSelectedNavigationObject.DisplayName] != mUserControl)
            {
                DisposeUserControl(mErrorControlList[mSelectedNavigationObject.DisplayName]);
                mErrorControlList[mSelectedNavigationObject.DisplayName] = mUserControl;
            }

            mSelectedNavigationObject.IsVisible= true;
        }

        private bool CheckUserControlInErrorControlList(String key)
        {
            var inErrorList = false;
            if (mErrorControlList != null)
            {
                // Linear scan of the keys with string equality; it gives the same answer as
                // ContainsKey and returns false if the dictionary is null.
                var errorControlListEn = mErrorControlList.Keys.GetEnumerator();
                while (errorControlListEn.MoveNext())
                {
                    if (errorControlListEn.Current.ToString() == key)
                    {
                        inErrorList = true;
                        break;
                    }
                }
            }
            return inErrorList;
        }

        /// <summary>
        /// True only for a control that implements ISettingsUserControl and reports an error; null
        /// or other controls count as valid. The tooltip text is not used.
        /// </summary>
        private static bool CheckUserControlForError(UserControl mUserControl)
        {
            var toolTip = string.Empty;
            if (mUserControl != null)
            {
                var settings =  mUserControl as ISettingsUserControl;
                if (settings != null)
                {
                    if (settings.IsUserControlInErrorState(out toolTip))
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Only the displayed control is re-checked. Example: shown page valid and error list empty
        /// returns the negation of IsError; shown page valid but another page still stored in error
        /// returns false; no control shown also returns false.
        /// </summary>
        private bool CheckCanOkExecute()
        {
            if (mUserControl != null)
            {
                if (!CheckUserControlForError(mUserControl))
                {
                    RemoveUserControlFromErrorControlList();
                    if (mErrorControlList.Count == 0)
                        return !mViewModel.IsError;
                }
                else
                {
                    AddUserControlToErrorControlList();
                };
            }

            return false;
        }

        private void OnNavigationSelected(NavigationObject selectedNavigationObject)
        {
            // Null, or a page with the same Tag as the current one, changes nothing. This also
            // absorbs the repeated selection from the view-model sync.
            if (selectedNavigationObject == null || (mSelectedNavigationObject != null && mSelectedNavigationObject.Tag == selectedNavigationObject.Tag))
                return;

            // The target page has a stored error control, so that instance is shown again instead
            // of a new one, keeping the user's invalid input visible for correction.
            if (mErrorControlList != null && CheckUserControlInErrorControlList(selectedNavigationObject.DisplayName))
            {
                if(mSelectedNavigationObject!=null)
                    mSelectedNavigationObject.IsSelected = false;
                // The page being left is filed or cleared first; if it is filed,
                // DisposeCurrentUserControl then only drops the reference and does not dispose it.
                AddOrRemoveUserControlFromErrorControlList();
                DisposeCurrentUserControl();
                mUserControl = mErrorControlList[selectedNavigationObject.DisplayName];
                mGroupBoxProperties.Content = mUserControl;
                mViewModel.PaneTitle = selectedNavigationObject.DisplayName;
                // Here help-text failures are not caught, unlike in
                // AssignUserControlToPaneContent.
                DisplayHelpInformation(selectedNavigationObject);
                mSelectedNavigationObject = selectedNavigationObject;
                return;
            }

            // Normal path: file the old page's error state, switch selection, clear other tree
            // selections, then build a new control for the target page.
            AddOrRemoveUserControlFromErrorControlList();
            mSelectedNavigationObject = selectedNavigationObject;
            DeSelectOtherNavigationObjects();
            AssignUserControlToPaneContent();
        }

        private void CheckAnyUserControlIsInErrorState()
        {
            // Help entries are rebuilt from scratch, one per page that has a Tag, as each control
            // is created.
            mViewModel.ClearAllHelpInformation();
            DisposeUserControls(mUserControls.Values);
            mUserControls.Clear();

            foreach (var navigationObject in mViewModel.NavigationObjectList)
            {
                var type = navigationObject.Tag;
                if (type != null)
                {
                    var userControl = (UserControl) Activator.CreateInstance(type, mViewModel);
                    mUserControls.Add(navigationObject, userControl);
                    mViewModel.SetHelpInformation(navigationObject.DisplayName,mViewModel.HelpParameterSuite);

                    // A page already in the error list keeps its stored control; the newly probed
                    // one is only kept in mUserControls.
                    if (CheckUserControlForError(userControl) && !mErrorControlList.ContainsKey(navigationObject.DisplayName))
                    {
                        mErrorControlList.Add(navigationObject.DisplayName, userControl);
                        navigationObject.IsVisible = true;
                    }
                }
            }
        }

        private void DisposeCurrentUserControl()
        {
            // The displayed control is disposed only if the error list does not hold it; either
            // way the reference is cleared.
            if (mUserControl != null && !mErrorControlList.ContainsValue(mUserControl))
                DisposeUserControl(mUserControl);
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
                // Controls that do not implement IDisposable are only dropped.
                var disposable = userControl as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
        }

        private void SetIsVisibleForPMTOptics()
        {
            SetIsVisibleForNavigationObject(SensitivitySettingsUI.NavigationName,mViewModel.IsPmtOpticsInError);
        }

        private void SetIsVisibleForTiming()
        {
            SetIsVisibleForNavigationObject(KineticSettingsUI.NavigationName,mViewModel.IsTimingInError);
        }

        private void SetIsVisibleForPlateType()
        {
            SetIsVisibleForNavigationObject(PlateDescriptorUI.NavigationName,mViewModel.IsPlateTypeInError);
        }

        /// <summary>
        /// For the first navigation object with the given name: on error, any stored control is
        /// replaced by a freshly built one (the old one disposed unless it is on screen); when the
        /// error clears, the entry is removed. The marker then follows errorState.
        /// </summary>
        private void SetIsVisibleForNavigationObject(string navigationObjectName,bool errorState)
        {
            foreach (NavigationObject nO in mViewModel.NavigationObjectList)
            {
                if (nO.DisplayName == navigationObjectName)
                {
                    if (errorState)
                    {
                        Type type = nO.Tag;
                        if (type != null)
                        {
                            if (mErrorControlList.ContainsKey(nO.DisplayName))
                            {
                                if (mErrorControlList[nO.DisplayName] != mUserControl)
                                    DisposeUserControl(mErrorControlList[nO.DisplayName]);
                                mErrorControlList.Remove(nO.DisplayName);
                            }
                            UserControl userControl = (UserControl)Activator.CreateInstance(type, mViewModel);
                            mErrorControlList.Add(nO.DisplayName,userControl);
                        }
                    }
                    else
                    {
                        if (mErrorControlList.ContainsKey(nO.DisplayName))
                        {
                            if (mErrorControlList[nO.DisplayName] != mUserControl)
                                DisposeUserControl(mErrorControlList[nO.DisplayName]);
                            mErrorControlList.Remove(nO.DisplayName);
                        }
                    }
                    nO.IsVisible = errorState;
                    break;
                }
            }
        }
        private void CustomizableWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (IsF1KeyDown(e.KeyboardDevice))
                NavigateToTopicIdInHelpFile();
        }
        private void SettingsHelpExecute(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }
        private void NavigateToTopicIdInHelpFile()
        {
            string helpTopicId = GetTopicIdForSelectedReadMode();
            SoftMaxPro.DynamicHelp.DynamicHelp.ShowHelpTopic(null, helpTopicId);

        }
        private string GetTopicIdForSelectedReadMode()
        {
            return ResourceHelper.GetHelpTopicId("HelpTopicId_Settings_" + GetReadModeReadTypeString());
        }
        private string GetReadModeReadTypeString()
        {
            // Builds the read-mode part of help keys. Example: Luminescence with Kinetic gives
            // "LumiKinetic", so the topic key is "HelpTopicId_Settings_LumiKinetic". Any other
            // read mode gives "Lumi2W", and any read type besides the three named gives
            // "FastKinetic".
            string readModeString = mEditReaderSettings.ReadModeSpecL == ReadModeSpecL.Luminescence ? "Lumi" : "Lumi2W";
            switch (mEditReaderSettings.ReadTypeSpecL)
            {
                case ReadTypeSpecL.Endpoint:
                    readModeString += "Endpoint";
                    break;
                case ReadTypeSpecL.DualRead:
                    readModeString += "DualRead";
                    break;
                case ReadTypeSpecL.Kinetic:
                    readModeString += "Kinetic";
                    break;
                default:
                    readModeString += "FastKinetic";
                    break;
            }
            return readModeString;
        }

        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }

        private void MoreInformation_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Adds the selected page's HelpTopicId, set by DisplayHelpInformation, to the
            // read-mode key, so the topic is specific to the page. This needs a selected page.
            string helpTopicId = ResourceHelper.GetHelpTopicId("HelpTopicId_Settings_" + GetReadModeReadTypeString()+mSelectedNavigationObject.HelpTopicId);
            SoftMaxPro.DynamicHelp.DynamicHelp.ShowHelpTopic(null, helpTopicId);
            }

        public override void Dispose()
        {
            // Cleans up this window's own resources before the base window disposes, then
            // suppresses finalization.
            Dispose(true);
            base.Dispose();
            GC.SuppressFinalize(this);
        }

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
                    // SelectedEvent is cleared on each navigation object so the view model's items
                    // no longer refer back into page handlers after the window goes.
                    foreach (var navigationObject in mViewModel.NavigationObjectList)
                    {
                        navigationObject.SelectedEvent = null;
                    }

                }
            }
            // Set outside the check, so a second Dispose call only sets the flag again.
            disposed = true;
        }

        private void UnsubscribeEvents()
        {
            // Detaches from the view model, which may outlive this window, so later property
            // changes no longer reach a closed dialog.
            mViewModel.PropertyChanged -= mSettingsModel_PropertyChanged;
        }
    }
}
