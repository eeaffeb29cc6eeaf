namespace GALRARIX.PlateMap
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using GALRARIX.PlateControl.WellControls.ViewModel;
    using GALRARIX.Printing;
    using GALRARIX.PlateMap.ViewModel;
    using GALRARIX.SoftMaxPro.CommonWpfLibrary;
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
    using ViewModel;

    /// <summary>
    /// Interaction logic for TemplateEditor.xaml
    /// </summary>
    public partial class TemplateEditor : CustomizableWindow, ITemplateEditorUI, IPrintElementFeeder
    {
        public static RoutedCommand TemplateEditorHelp = new RoutedCommand();
        private ITemplateEditorViewModel mTemplateEditorViewModel;
        private CustomizableHeaderAndFooterViewModel mCustomizableHeaderAndFooterViewModel;
        private bool mIsDocumentDirty;

        /// <summary>
        ///   Gets or sets the Currently selected group TreeItem's viewmodel.
        /// </summary>
        /// <value>The Currently selected group TreeItem's viewmodel.</value>
        private GroupTreeItemViewModel CurrentlySelectedGroupTreeItemViewModel
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the TemplateEditor class.
        /// </summary>
        /// <param name="templateEditorViewModel">Template Editor ViewModel</param>
        public TemplateEditor(ITemplateEditorViewModel templateEditorViewModel)
            : base(new IntPtr(0))
        {
            mTemplateEditorViewModel = templateEditorViewModel;
            // Starts every session as not accepted, so closing by the title bar or Cancel reports
            // IsOk false; only the OK button sets it to true.
            mTemplateEditorViewModel.IsOk = false;
            // Set before the window is built so the view model can call back into this window
            // through ITemplateEditorUI, for example to show the group editor or ask for delete
            // confirmation.
            mTemplateEditorViewModel.TemplateEditorUI = this;

            // InitializeComponent must run before any named element such as mAssignmentPane or
            // mPlateControl is touched below, or those fields are still null.
            InitializeComponent();
            DataContext = mTemplateEditorViewModel;

            mAssignmentPane.LoadAssignmentPane(templateEditorViewModel);
            mPlateControl.DataContext = mTemplateEditorViewModel.TemplatePlateViewModel.PlateControlViewModel;
            // Runs before the tree receives its root node so group types that already hold groups
            // are marked as having children. It only ever sets HasChild to true and never clears
            // it.
            CheckIfGroupTypeHasChildGroups(mTemplateEditorViewModel.TemplateTreeViewModel);
            mTemplateGroups.RootNodeModel = mTemplateEditorViewModel.TemplateTreeViewModel;
            GroupBlankButton.DataContext = mTemplateEditorViewModel.AssignmentPanelViewModel;
            ClearButton.DataContext = mTemplateEditorViewModel.AssignmentPanelViewModel;
            // Appends one menu item per existing group after the fixed items and the trailing
            // separator, so group entries always sit at the bottom of the plate context menu.
            LoadPlateControlContextMenu();
            InitializeWindowProperties();
            mTemplateEditorViewModel.TemplateTreeViewModel.UpdateView();
            // This menu item has no binding, so its enabled state is read once here from
            // IsAddGroupPossible and is not refreshed by this window afterwards.
            mAddGroupButton.IsEnabled = mTemplateEditorViewModel.TemplateTreeViewModel.IsAddGroupPossible;
        }

        /// <summary>
        /// Initializes a new instance of the TemplateEditor class.
        /// </summary>
        /// <param name="templateEditorViewModel">Template Editor ViewModel</param>
        /// <param name="customizableHeaderAndFooterViewModel">Header And Footer of Customizable Print</param>
        /// <param name="isDocumentDirty">Information about document state</param>
        public TemplateEditor(ITemplateEditorViewModel templateEditorViewModel, CustomizableHeaderAndFooterViewModel customizableHeaderAndFooterViewModel, bool isDocumentDirty)
            : this(templateEditorViewModel)
        {
            // These run after the chained constructor has finished, so during that constructor the
            // dirty flag is still false and the header and footer view model is still null. A
            // window built with the one-argument constructor keeps those defaults.
            mIsDocumentDirty = isDocumentDirty;
            mCustomizableHeaderAndFooterViewModel = customizableHeaderAndFooterViewModel;
        }

        /// <summary>
        /// Initilises the Window Properties
        /// </summary>
        private void InitializeWindowProperties()
        {
            ModifyWindow(SystemMenuMode.CloseButtonOnly);
            // Guards against a missing application object and against making the window its own
            // owner, which WPF rejects with an exception.
            if (Application.Current != null && this != Application.Current.MainWindow)
            {
                Owner = Application.Current.MainWindow;
            }

            // CenterOwner centres on the main window when an owner was set above.
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        #region Event Handlers

        /// <summary>
        ///   Raised when the New button is clicked.
        /// </summary>
        /// <param name="sender">The object that raised this event.</param>
        /// <param name="e">An object containing additional event arguments.</param>
        private void NewButton_Click(object sender, RoutedEventArgs e)
        {
            GroupSettingsViewModel groupSettingsViewModel = mTemplateEditorViewModel.AddNewGroup();
            // The new group is only selected and added to the context menu when the dialog was
            // accepted and actually produced a group.
            if (groupSettingsViewModel.IsOk && groupSettingsViewModel.EditedGroupViewModel != null)
            {
                groupSettingsViewModel.EditedGroupViewModel.IsSelected = true;
                AddItemInPlateControlContextMenu(groupSettingsViewModel.EditedGroupViewModel);
            }
        }

        /// <summary>
        ///   Raised when the Edit button is clicked.
        /// </summary>
        /// <param name="sender">The object that raised this event.</param>
        /// <param name="e">An object containing additional event arguments.</param>
        private void mEditButton_Click(object sender, RoutedEventArgs e)
        {
            EditGroup();
        }

        /// <summary>
        ///   Raised when the Edit Group button is clicked.
        /// </summary>
        private void EditGroup()
        {
            mAssignmentPane.ClearDescriptorData();
            // Compares the exact runtime type, so group type nodes and any type derived from
            // GroupViewModel are ignored here.
            if (CurrentlySelectedGroupTreeItemViewModel.GetType() == typeof(GroupViewModel))
            {
                GroupViewModel currentGroupViewModel = CurrentlySelectedGroupTreeItemViewModel as GroupViewModel;
                currentGroupViewModel.IsSelected = true;
                mTemplateEditorViewModel.EditGroup(currentGroupViewModel);
            }
        }

        /// <summary>
        ///   Raised when the Delete button is clicked.
        /// </summary>
        /// <param name="sender">The object that raised this event.</param>
        /// <param name="e">An object containing additional event arguments.</param>
        private void mDelete_Click(object sender, RoutedEventArgs e)
        {
            // Same exact type rule as editing: only a plain GroupViewModel is deleted and its
            // context menu entry removed.
            if (CurrentlySelectedGroupTreeItemViewModel.GetType() == typeof(GroupViewModel))
            {
                GroupViewModel groupViewModel = CurrentlySelectedGroupTreeItemViewModel as GroupViewModel;
                mTemplateEditorViewModel.DeleteGroup(groupViewModel);
                RemoveItemFromPlateControlContextMenu(groupViewModel);
            }

            // Descriptor data is cleared even when nothing was deleted.
            mAssignmentPane.ClearDescriptorData();
        }

        /// <summary>
        ///   Raised when the Ok button is clicked.
        /// </summary>
        /// <param name="sender">The object that raised this event.</param>
        /// <param name="e">An object containing additional event arguments.</param>
        private void mOkButton_Click(object sender, RoutedEventArgs e)
        {
            // With errors in the assignment pane the window stays open and the result stays not
            // accepted.
            if (!mTemplateEditorViewModel.AssignmentPanelViewModel.HasErrorInAssignmentPane)
            {
                mTemplateEditorViewModel.IsOk = true;
                ClearClipboardAndClose();
            }
            else
            {
                mTemplateEditorViewModel.IsOk = false;
            }
        }

        /// <summary>
        ///   Raised when the Cancel button is clicked.
        /// </summary>
        /// <param name="sender">The object that raised this event.</param>
        /// <param name="e">An object containing additional event arguments.</param>
        private void mCancelButton_Click(object sender, RoutedEventArgs e)
        {
            mTemplateEditorViewModel.IsOk = false;
            ClearClipboardAndClose();
        }

        /// <summary>
        /// Copy Wells To Clipboard command event
        /// </summary>
        /// <param name="sender">The object that raised the event</param>
        /// <param name="e">Additional information about the executed event</param>
        private void CommandBinding_CopyWellsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            mTemplateEditorViewModel.CopyWellsToClipboard();
        }

        /// <summary>
        /// Copy wells to clipboard <see cref="ApplicationCommands.Copy"/> event using command binding
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">Additional information about the executed event</param>
        private void CommandBinding_CopyWellsCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (mTemplateEditorViewModel != null)
            {
                e.CanExecute = mTemplateEditorViewModel.IsCopyEnabled();
            }
        }

        /// <summary>
        /// Paste wells from clipboard command event
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">Additional information about the executed event</param> 
        private void CommandBinding_PasteWellsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            mTemplateEditorViewModel.PasteSelectedWells();
        }
        /// <summary>
        /// Paste Follow Plate Map Group Layout special Wells In Clipboard Command Event
        /// </summary>
        /// <param name="sender">The object that raises this event</param>
        /// <param name="e">Additional information about the executed event</param>
        private void CommandBinding_PasteSpecialWellsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            mTemplateEditorViewModel.PasteSpecial();
        }

        /// <summary>
        /// Paste wells from clipboard <see cref="ApplicationCommands.Paste"/> event using command binding
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">Additional information about the executed event</param>
        private void CommandBinding_PasteCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (mTemplateEditorViewModel != null)
            {
                e.CanExecute = mTemplateEditorViewModel.IsPasteEnabled();
            }
        }

        /// <summary>
        /// Clearing clipboard and then closing
        /// </summary>
        private void ClearClipboardAndClose()
        {
            // The shared well clipboard is emptied before closing. Closing also empties it, so
            // every way of closing the window leaves it empty.
            SelectedWellsClipboard.ClearClipboardSelectedWells();
            this.Close();
        }

        /// <summary>
        /// Customizable Window KeyDown event
        /// </summary>
        /// <param name="sender">The object that raised the event</param>
        /// <param name="e">Additional information about the executed event</param>
        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // F1 opens the same help topic as the TemplateEditorHelp command.
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
            else if (IsCtrlKeyDown(e.KeyboardDevice) && IsShiftKeyDown(e.KeyboardDevice))
            {
                // Holding Ctrl and Shift together switches the plate to its alternate view; KeyUp
                // switches it back.
                mTemplateEditorViewModel.TemplatePlateViewModel.SwitchCtrlShiftView(true);
            }
            else if (IsCtrlKeyDown(e.KeyboardDevice) && e.Key == Key.OemPlus)
            { 
                // Ctrl with the plus or equals key acts like the New button.
                NewButton_Click(sender, e);
            }
            else
            {
                // Keys not handled here are left for other handlers.
                e.Handled = false;
            }
        }

        /// <summary>
        /// Customizable Window KeyUp event
        /// </summary>
        /// <param name="sender">The object that raised the event</param>
        /// <param name="e">Additional information about the executed event</param>
        private void CustomizableWindow_KeyUp(object sender, KeyEventArgs e)
        {
            // Reverts the view when exactly one of Ctrl and Shift is still down after a key is
            // released. For example, releasing Shift while holding Ctrl gives Ctrl down and Shift
            // up, so the view reverts. If neither key is still down, the view is not reverted
            // here.
            if ((IsCtrlKeyDown(e.KeyboardDevice) && !IsShiftKeyDown(e.KeyboardDevice)) || 
                (!IsCtrlKeyDown(e.KeyboardDevice) && IsShiftKeyDown(e.KeyboardDevice)))
            {
                mTemplateEditorViewModel.TemplatePlateViewModel.SwitchCtrlShiftView(false);
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Determine whether CTRL -KEY is down or not
        /// </summary>
        /// <param name="keyboardDevice">Current Keyboard Device</param>
        /// <returns>True , if CTRL-KEY is down, False otherwise</returns>
        public static bool IsCtrlKeyDown(KeyboardDevice keyboardDevice)
        {
            // Either the left or the right key counts.
            return keyboardDevice.IsKeyDown(Key.LeftCtrl) || keyboardDevice.IsKeyDown(Key.RightCtrl);
        }

        /// <summary>
        /// Determine Whether SHIFT-KEY is down or not
        /// </summary>
        /// <param name="keyboardDevice">Current Keyboard Device</param>
        /// <returns>True,if Shift KEY is down,False Otherwise</returns>
        public static bool IsShiftKeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.LeftShift) || keyboardDevice.IsKeyDown(Key.RightShift);
        }

        private void TemplateEditorHelpExecute(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        private static void NavigateToTopicIdInHelpFile()
        {
            string topicId = Properties.Resources.TemplateEditorHelpTopicId;
            // Looks up the help topic by the identifier kept in the resources, with no owning
            // window passed.
            global::SoftMaxPro.DynamicHelp.DynamicHelp.ShowHelpTopic(null, topicId);
        }

        /// <summary>
        /// Determine Whether F1-KEY is down or not
        /// </summary>
        /// <param name="keyboardDevice">Current Keyboard Device</param>
        /// <returns>True,if F1 KEY is down,False Otherwise</returns>
        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }

        /// <summary>
        ///   Raised when the Group button is clicked.
        /// </summary>
        /// <param name="groupSettingsViewModel">The group settings view model.</param>
        public void ShowGroupEditor(GroupSettingsViewModel groupSettingsViewModel)
        {
            // Only the exact GroupSettingsViewModel type opens the dialog; derived types skip it
            // but are still applied below.
            if (groupSettingsViewModel.GetType() == typeof(GroupSettingsViewModel))
            {
                GroupSettings group = new GroupSettings(groupSettingsViewModel);
                group.ShowDialog();
                // The dialog is disposed as soon as it closes because GroupSettings is disposable.
                group.Dispose();
            }

            // Applied whether or not the dialog was shown, so the view model decides what to do
            // from the state the dialog left.
            mTemplateEditorViewModel.ApplyEditedGroup(groupSettingsViewModel);
        }

        /// <summary>
        ///   Show delete group confirmation
        /// </summary>
        /// <returns>True if user chooses ok for the confirmation else False</returns>
        public bool ConfirmDeleteGroup()
        {
            // Any result other than OK, including closing the box, counts as declining.
            if (MessageBox.Show(Properties.Resources.DeleteMessage, Properties.Resources.DeleteButtonTitle, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///   Add New Menu Item in the PlateControl's context menu
        /// </summary>
        /// <param name="groupViewModel">The object of type GroupViewModel which is passed to the command parameter when the menu item is clicked.</param>
        private void AddItemInPlateControlContextMenu(GroupViewModel groupViewModel)
        {
            // Inserting at the current count appends the item at the end.
            int itemCount = mPlateControl.ContextMenu.Items.Count;
            MenuItem contextMenu = new MenuItem();
            contextMenu.Header = groupViewModel.Name;
            contextMenu.Command = TemplateCommands.GroupMenuItem;
            // The group itself is the command parameter, so the group command receives it as
            // e.Parameter and removal can find the item by it.
            contextMenu.CommandParameter = groupViewModel;
            mPlateControl.ContextMenu.Items.Insert(itemCount, contextMenu);
        }

        /// <summary>
        ///   Remove a Menu Item in the PlateControl's context menu using the item's index.
        /// </summary>
        /// <param name="groupViewModel">Index number of the item in the PlateControl's context menu.</param>
        private void RemoveItemFromPlateControlContextMenu(GroupViewModel groupViewModel)
        {
            int itemIndex = -1;
            foreach (object item in mPlateControl.ContextMenu.Items)
            {
                MenuItem menuItem = item as MenuItem;
                // Compares by reference with object equality, so the item is matched to the same
                // group instance, not to a group with the same name. Only the first match is
                // removed.
                if (menuItem != null && menuItem.CommandParameter == groupViewModel)
                {
                    itemIndex = mPlateControl.ContextMenu.Items.IndexOf(menuItem);
                    break;
                }
            }

            if (itemIndex != -1)
            {
                mPlateControl.ContextMenu.Items.RemoveAt(itemIndex);
            }
        }

        /// <summary>
        /// Print button click event
        /// </summary>
        /// <param name="sender">The object that rasied the button click event</param>
        /// <param name="e">Event Arguments</param>
        private void mPrintButton_Click(object sender, RoutedEventArgs e)
        {
            // When the GxP menu is present and the document has unsaved changes, printing is
            // refused and the user is asked to save first.
            if (mTemplateEditorViewModel.Permissions.HasGxPMenu && mIsDocumentDirty)
            {
                MessageBox.Show(Properties.Resources.SaveDataFileBeforePrintMessage,Properties.Resources.SoftMaxPro , MessageBoxButton.OK);
            }
            else
            {
                // The header and footer view model is null when the one-argument constructor was
                // used.
                PrintUtility printUtility = new PrintUtility() { CustomizableHeaderAndFooterViewModel = mCustomizableHeaderAndFooterViewModel };
                // Printing calls back into CreatePrintElements on this window through
                // IPrintElementFeeder.
                printUtility.Print(this);
            }
        }

        /// <summary>
        /// Blank Command Event
        /// </summary>
        /// <param name="sender">The object that raised the event</param>
        /// <param name="e">Additional information about the executed event</param>
        private void CommandBinding_PlateBlankCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs at least one selected well and a layout that may be edited.
            e.CanExecute = mTemplateEditorViewModel.TemplatePlateViewModel.PlateControlViewModel.SelectedWells.Count() > 0
                           && mTemplateEditorViewModel.AssignmentPanelViewModel.IsEditLayoutPossible;
        }

        /// <summary>
        /// Plate Blank Command Event
        /// </summary>
        /// <param name="sender">The object that raised the event</param>
        /// <param name="e">Additional information about the executed event</param>
        private void CommandBinding_PlateBlankExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Descriptor data is cleared before the blank is assigned, so the blank assignment
            // starts with no leftover descriptor input.
            mAssignmentPane.ClearDescriptorData();
            mTemplateEditorViewModel.AssignmentPanelViewModel.AssignPlateBlank();
        }

        /// <summary>
        /// Clear Command Event
        /// </summary>
        /// <param name="sender">The object that raised the event</param>
        /// <param name="e">Additional information about the executed event</param>
        private void CommandBinding_ClearCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Clear is offered only when at least one selected well already has an assignment.
            e.CanExecute = mTemplateEditorViewModel.TemplatePlateViewModel.IsAnyAssignedWellsSelected
                           && mTemplateEditorViewModel.AssignmentPanelViewModel.IsEditLayoutPossible;
        }

        /// <summary>
        /// Clear Command Executed Event
        /// </summary>
        /// <param name="sender">The object that raised the event</param>
        /// <param name="e">Additional information about the executed event</param>
        private void CommandBinding_ClearExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            mTemplateEditorViewModel.AssignmentPanelViewModel.ClearAssignment();
        }

        /// <summary>
        /// Group Command Event
        /// </summary>
        /// <param name="sender">The object that raised the event</param>
        /// <param name="e">Additional information about the executed event</param>
        private void CommandBinding_GroupCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = mTemplateEditorViewModel.TemplatePlateViewModel.IsAnyWellsSelected
                            && mTemplateEditorViewModel.AssignmentPanelViewModel.IsEditLayoutPossible;
        }

        /// <summary>
        /// Group Executed Event
        /// </summary>
        /// <param name="sender">The object that raised the event</param>
        /// <param name="e">Additional information about the executed event</param>
        private void CommandBinding_GroupExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            mAssignmentPane.ClearDescriptorData();
            (e.Parameter as GroupViewModel).IsSelected = true;
            mTemplateEditorViewModel.TemplateTreeViewModel.SetSelectedGroup(e.Parameter as GroupViewModel);
            mTemplateEditorViewModel.AssignmentPanelViewModel.AssignFixedSample();
        }

        /// <summary>
        /// Edit Command Event
        /// </summary>
        /// <param name="sender">The object that raised the event</param>
        /// <param name="e">Additional information about the executed event</param>
        private void CommandBinding_EditCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit needs all selected wells to belong to one group and editing to be allowed in
            // the tree.
            e.CanExecute = mTemplateEditorViewModel.TemplatePlateViewModel.AreSelectedWellsAssignedToSameGroup()
                           && mTemplateEditorViewModel.TemplateTreeViewModel.IsEditGroupPossible;
        }

        /// <summary>
        /// Edit Command Event
        /// </summary>
        /// <param name="sender">The object that raised the event</param>
        /// <param name="e">Additional information about the executed event</param>
        private void CommandBinding_EditExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            EditGroup();
        }

        /// <summary>
        /// Add Menu Items in the PlateControl's context menu
        /// based on existing groups
        /// </summary>
        private void LoadPlateControlContextMenu()
        {
            // Walks every group of every group type, in tree order, so the menu order follows the
            // tree.
            foreach (GroupTypeViewModel groupTypes in mTemplateEditorViewModel.TemplateTreeViewModel.GroupTypes)
            {
                foreach (GroupViewModel groups in groupTypes.Groups)
                {
                    AddItemInPlateControlContextMenu(groups);
                }
            }
        }

        /// <summary>
        /// Check if GroupTypeViewModel has Child Groups.
        /// </summary>
        /// <param name="templateTreeViewModel">Template Tree ViewModel</param>
        private static void CheckIfGroupTypeHasChildGroups(TemplateTreeViewModel templateTreeViewModel)
        {
            foreach (GroupTypeViewModel groupTypeViewModel in templateTreeViewModel.GroupTypes)
            {
                if (groupTypeViewModel.Groups.Count > 0)
                {
                    groupTypeViewModel.HasChild = true;
                }
            }
        }

        /// <summary>
        /// On selection of group or group type.
        /// </summary>
        /// <param name="sender">Object who raised this event</param>
        /// <param name="e">Selected item changed event object</param>
        private void mTemplateGroups_SelectedItemChanged(object sender, RoutedTreeItemSelectedEventArgs<NodeModel> e)
        {
            // A group type node or any item that is not a GroupTreeItemViewModel gives null here,
            // which is stored as the current selection.
            mTemplateEditorViewModel.TemplateTreeViewModel.SetSelectedGroup(e.NewItem as GroupTreeItemViewModel);
            CurrentlySelectedGroupTreeItemViewModel = e.NewItem as GroupTreeItemViewModel;
            mTemplateEditorViewModel.TemplateTreeViewModel.UpdateView();
        }

        /// <summary>
        /// On double click of a group.
        /// </summary>
        /// <param name="sender">Object who raised this event</param>
        /// <param name="e">Routed TreeItem Node Model Event</param>
        private void mTemplateGroups_TreeNodeDoubleClick(object sender, RoutedTreeItemDoubleClickedEventArgs<NodeModel> e)
        {
            CurrentlySelectedGroupTreeItemViewModel = e.ClickedItem as GroupTreeItemViewModel;
            mTemplateEditorViewModel.TemplateTreeViewModel.UpdateView();
            // The double click checks the assignment panel's IsEditGroupPossible, while the Edit
            // button is bound to the tree view model's flag.
            if (mTemplateEditorViewModel.AssignmentPanelViewModel.IsEditGroupPossible)
            {
                EditGroup();
            }
        }

        /// <summary>
        /// Raised when selection of wells is completed in the plate control
        /// </summary>
        /// <param name="sender">Object whose value is being changed</param>
        /// <param name="e">Selection Completed event args object</param>
        private void mPlateControl_SelectionCompleted(object sender, EventArgs e)
        {
            // Descriptor data is kept only when the first selected well is a sample and the
            // assignment pane has no errors.
            if (!mTemplateEditorViewModel.TemplatePlateViewModel.IsFirstSelectedWellASample ||
                mTemplateEditorViewModel.AssignmentPanelViewModel.HasErrorInAssignmentPane)
            {
                mAssignmentPane.ClearDescriptorData();
            }

            // Well selection in the plate control does not make WPF re-query commands by itself,
            // so this refreshes the enabled state of Plate Blank, Clear, Edit and the group menu
            // items.
            CommandManager.InvalidateRequerySuggested();
            mTemplateEditorViewModel.TemplatePlateViewModel.PlateControlViewModel.RaiseSelectionCompletedEvent();
            mTemplateEditorViewModel.TemplateTreeViewModel.UpdateView();
        }

        /// <summary>
        /// On exit of Template Editor, clears the Clipboard of any well selection.
        /// </summary>
        /// <param name="sender">The object that raised this event.</param>
        /// <param name="e">Additional information about the executed event</param>
        private void TemplateEditor_Closing(object sender, CancelEventArgs e)
        {
            SelectedWellsClipboard.ClearClipboardSelectedWells();
        }

        #endregion Event Handlers  

        /// <summary>
        /// Clear Descriptor Data When Clicking Anywhere Other than ClearButton 
        /// </summary>
        /// <param name="sender">Object that raised this event</param>
        /// <param name="e">Additional information about the executed event</param>
        private void AssignmentPane_Click(object sender, RoutedEventArgs e)
        {
            // A WPF control's ToString includes its content, so clicks on buttons whose text
            // contains "Assign" keep the descriptor data and every other click inside the pane
            // clears it.
            if(!e.OriginalSource.ToString().Contains("Assign"))
            {
                mAssignmentPane.ClearDescriptorData();
            }
        }

        /// <summary>
        /// Opens the paste options drop down menu
        /// </summary>
        /// <param name="sender">The object that raised this event.</param>
        /// <param name="e">Additional information about the executed event</param>
        private void PasteMenuExecuted(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;

            // A left click opens the button's context menu as a drop-down positioned at the
            // button; the menu would otherwise only open on a right click.
            button.ContextMenu.PlacementTarget = button;
            button.ContextMenu.IsOpen = true;
        }

        #region IDisposable Implementation

        /// <summary>
        /// Indicates wether the object has already been disposed
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Disposes the memory by calling Dispose(true)
        /// </summary>
        public override void Dispose()
        {
            // This window's own parts are released first, then the base window's, and the
            // finalizer is suppressed last.
            Dispose(true);
            base.Dispose();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose aunmanaged memory
        /// </summary>
        /// <param name="disposing">Indicates that managed objects should be disposed</param>
        private void Dispose(bool disposing)
        {
            // A second call does nothing, because the flag below is set after the first call.
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Each named control and the view model is disposed here, so none of them may
                    // be used after this window is disposed.
                    mTemplateGroups.Dispose();
                    mAssignmentPane.Dispose();
                    UnsubscribeEvents();
                    mPlateControl.Dispose();
                    mSampleName.Dispose();
                    mDescriptor.Dispose();

                    // The view model is disposed only if it implements IDisposable.
                    IDisposable disposableObject = mTemplateEditorViewModel as IDisposable;
                    if (disposableObject != null)
                    {
                        disposableObject.Dispose();
                    }
                }
            }

            disposed = true;
        }

        /// <summary>
        /// Unsubscribe all the events in this object
        /// </summary>
        private static void UnsubscribeEvents()
        {
        }

        #endregion IDisposable Implementation

        #region IPrintElementFeeder Implementation

        /// <summary>
        /// Gets the view name of the print item
        /// </summary>
        public string PrintItemName
        {
            get
            {
                // Also used as the element name in the print created event.
                return "Template";
            }
        }

        /// <summary>
        /// Event raised when the print elements are to be created.
        /// </summary>
        public void CreatePrintElements()
        {
            if (PrintElementCreatedEvent != null)
            {
                PrintElementCreatedEvent(this, new PrintElementCreatedEventArgs() { ElementName = "Template" });
            }

            // Only the plate grid is printed. It holds the copy and paste buttons, the plate and
            // the display radio buttons, but not the group tree or the assignment pane.
            List<PrintElement> printElements = new List<PrintElement>()
                {
                    new PrintElement() {Source = gridPlateControl, InsertPageBreakBeforeSection = false }
                };

            // Handlers receive the whole list at once after the single element event.
            if (AllPrintElementsCreatedEvent != null)
            {
                AllPrintElementsCreatedEvent(this, new AllPrintElementsCreatedEventArgs() { PrintElements = printElements });
            }
        }

        /// <summary>
        /// Event raised when a single print element is created.
        /// </summary>
        public event PrintElementCreatedEventHandler PrintElementCreatedEvent;

        /// <summary>
        /// Event raised when all the print elements are created.
        /// </summary>
        public event EventHandler<AllPrintElementsCreatedEventArgs> AllPrintElementsCreatedEvent;

        #region IPrintElementFeeder Implementation

        /// <summary>
        /// Gets the User Details to print
        /// </summary>
        public string UserDetails
        {
            get
            {
                string user = mTemplateEditorViewModel.Permissions.CurrentUser;
                // With no current user the printout shows no "printed by" line at all rather than
                // one with a blank name.
                if (string.IsNullOrEmpty(user))
                {
                    return string.Empty;
                }

                // Formats the user name into the localized resource text using the current
                // culture.
                return string.Format(CultureInfo.CurrentCulture, Properties.Resources.PrintedBy, user);
            }
        }

        #endregion IPrintElementFeeder Implementation
        #endregion IPrintElementFeeder Implementation

    }
}
