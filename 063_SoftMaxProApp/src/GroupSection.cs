namespace SoftMaxProApp
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using GALRARIX.PlateMap;
    using GALRARIX.PlateMap.ViewModel;
    using GALRARIX.SoftMaxPro.CommonWpfLibrary;
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
    using SoftMaxPro.ViewController;

    /// <summary>
    /// The group section.
    /// </summary>
    public class GroupSection : SummaryContainerSectionUI, IGroupUI
    {
        /// <summary>
        /// mGroupSectionUserControl instace declaration
        /// </summary>
        private GroupSectionUserControl groupSectionUserControl;

        /// <summary>
        ///     add group table new column button instance declaration
        /// </summary>
        private Button mAddNewGroupTableColumnButton = null;

        /// <summary>
        ///     delete group table column button instance declaration
        /// </summary>
        private Button mDeleteNewGroupTableColumnButton = null;

        /// <summary>
        /// Indicates whether object is disposed.
        /// </summary>
        private bool disposed = false;

        #region IGroupUI Members

        /// <summary>
        /// IsDataGridLoadNeeded
        /// </summary>
        public bool IsDataGridLoadNeeded
        {
            get
            {
                // Before the user control exists this reports true so the grid is loaded once it
                // is created; setting the value before then is ignored.
                return this.groupSectionUserControl == null ? true : this.groupSectionUserControl.IsDataGridLoadNeeded;
            }

            set
            {
                if (this.groupSectionUserControl != null)
                {
                    this.groupSectionUserControl.IsDataGridLoadNeeded = value;
                }
            }
        }

        #endregion IGroupUI Members

        /// <summary>
        ///  Group Section
        /// </summary>
        public GroupSection()
            : base()
        {
            // The body must exist before the note section, since both are added to the body in
            // this order and printing reads body child 0 as the group control and child 1 as the
            // note editor.
            this.AddBody();

            this.InitializeNoteSection();

            this.DataContextChanged += this.GroupSection_DataContextChanged;
        }

        /// <summary>
        /// Handles the DataContextChanged event of the <see cref="SoftMaxProApp.GroupSection"/> instance.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void GroupSection_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldGroupVM = e.OldValue as SoftMaxPro.ViewController.GroupSection;
            var newGroupVM = e.NewValue as SoftMaxPro.ViewController.GroupSection;
            if (oldGroupVM != null)
            {
                // The previous view model drops its link to this UI so it no longer calls into a
                // section that has been replaced.
                oldGroupVM.GroupUI = null;
            }

            if (newGroupVM != null)
            {
                newGroupVM.GroupUI = this;
                // Bindings are rebuilt for each new view model so FormulaButtonEnabled follows the
                // current notes editor.
                this.SetBindings();
            }
        }

        /// <summary>
        /// Called when [buttons enable changed handler].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnButtonsEnabledChangedHandler(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // This callback is registered only on GroupSection, so the cast always succeeds here.
            GroupSection mSender = sender as GroupSection;
            if ((bool)e.NewValue == true)
            {
                mSender.EnableHeaderBarButtons(true);
            }
            else
            {
                mSender.EnableHeaderBarButtons(false);
            }
        }

        /// <summary>
        /// Enable Header bar buttons when enable
        /// </summary>
        /// <param name="doEnable">Whether the header bar buttons are enabled.</param>
        public void EnableHeaderBarButtons(bool doEnable)
        {
            // The four buttons must already exist, so this must not run before
            // AddHeaderBarButtons.
            this.mAddNewFormulaButton.IsEnabled = doEnable;
            this.mAddNewGroupTableColumnButton.IsEnabled = doEnable;
            this.mShowHideFormulas.IsEnabled = doEnable;
            this.mDeleteNewGroupTableColumnButton.IsEnabled = doEnable;
        }

        /// <summary>
        /// Dependency property for the enabled state of the header bar buttons
        /// </summary>
        public static readonly DependencyProperty FormulaButtonEnabledProperty =
            DependencyProperty.Register("FormulaButtonEnabled", typeof(bool),
            typeof(GroupSection),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnButtonsEnabledChangedHandler));

        /// <summary>
        /// Adds Header Bar Buttons
        /// </summary>
        protected override void AddHeaderBarButtons()
        {
            // The order of these calls fixes the order of the buttons in the header bar, with a 10
            // unit gap before the show-formula button.
            this.AddNewGroupTableColumnButton();

            this.DeleteGroupTableColumnButton();

            this.AddNewFormulaButton();

            this.AddSpaceAfterLastHeaderBarItem(10);

            this.AddShowFormulaButton();
        }

        /// <summary>
        /// Property that is the summary container controller
        /// cast to a Group Section.
        /// When the summary container controller is null,
        /// this property will be null.
        /// </summary>
        /// <value>The container controller.</value>
        private SoftMaxPro.ViewController.GroupSection GroupSectionController
        {
            get
            {
                if (this.mControllerSummaryContainer != null)
                {
                    return this.mControllerSummaryContainer as SoftMaxPro.ViewController.GroupSection;
                }
                else
                {
                    return null;
                }
            }
        }

        #region Protected and Private Methods

        /// <summary>
        /// Adds the body.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.Windows.Controls.TabControl.set_Header(System.Object)", Justification = "Header text is not localizable.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Approved.")]
        private void AddBody()
        {
            this.groupSectionUserControl = new GroupSectionUserControl();
            this.groupSectionUserControl.Background = XamlResourceHelper.GetBrushColor("PlateBackgroundColor");

            this.AddToBody(this.groupSectionUserControl);
        }

        /// <summary>
        /// Initialize Notes section
        /// </summary>
        private void InitializeNoteSection()
        {
            this.mNoteEditor = new NoteEditor();
            this.mNoteEditor.MinHeight = 50;
            this.mNoteEditor.AddSectionImageContextMenuEventHandler = new AddSectionImageContextMenuEvent(this.AddSectionImageContextMenu);
            this.mNoteEditor.AddPasteSummaryContextMenuEventHandler = new AddPasteSummaryContextMenuEvent(this.AddPasteSummaryContextMenu);
            this.mNoteEditor.DeleteSelectedControlsEvent += this.mNoteEditor_DeleteSelected;
            this.mNoteEditor.ContentModifiedEvent += this.mNoteEditor_ContentModified;
            this.mNoteEditor.EditFormulaEventHandler += this.NoteEditor_EditFormula;
            this.mNoteEditor.Background = Brushes.White;
            this.AddToBody(this.mNoteEditor);
            // Header buttons are created after the note editor, because the formula buttons rely
            // on members that exist only once the editor is set up.
            this.AddHeaderBarButtons();
            this.SubscribeNoteEditorEvents(true);
        }

        /// <summary>
        /// Sets the bindings
        /// </summary>
        private void SetBindings()
        {
            // With no controller yet there is no notes view model to bind to; the binding is set
            // later when the DataContext arrives.
            if (this.mControllerSummaryContainer == null)
            {
                return;
            }

            //// MouseUp
            Binding clickBinding = new Binding("NoteSectionClicked");
            clickBinding.Source = this.mControllerSummaryContainer.NotesEditorViewModel;
            clickBinding.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
            // Binds this element's own property, and its change callback enables or disables the
            // header buttons.
            this.SetBinding(GroupSection.FormulaButtonEnabledProperty, clickBinding); 
        }

        /// <summary>
        /// Called during the initialization of the object.
        /// </summary>
        public override void SetUIOnViewController()
        {
            // Also links the view model back to this UI during initialization, in case the
            // DataContext handler has not run.
            base.SetUIOnViewController();
            if (this.mControllerSummaryContainer != null)
            {
                (this.mControllerSummaryContainer as SoftMaxPro.ViewController.GroupSection).GroupUI = this;
            }
        }

        /// <summary>
        /// GetFrameworkElementForPrintingGroupBlank based on radio button status
        /// </summary>
        /// <returns> group blank Framework element</returns>
        public FrameworkElement GetFrameworkElementForPrintingGroupBlank()
        {
            // Reads the controller without a null check, so this must only be called once a group
            // controller is attached.
            if (this.GroupSectionController.GroupBlankVisibility == Visibility.Visible)
            {
                // Assumes body child 0 is the group user control, as AddBody puts it there first.
                return ((GroupSectionUserControl)base.mBody.Children[0]).mGroupBlankStackPanel;               
            }

            return null;
        }

        public override FrameworkElement GetFrameworkElementForPrinting()
        {
           return ((GroupSectionUserControl)base.mBody.Children[0]).mGroupTable;           
        }

        public FrameworkElement GetFrameworkElementForPrintingSummary()
        {
            // Body child 1 is the note editor added by InitializeNoteSection after the group
            // control.
            return (FrameworkElement)base.mBody.Children[1];
        }

        public override void Print()
        {
        }

        public override void PrintPreview()
        {
        }

        public override void Settings()
        {
        }

        public override void TemplateEditor()
        {
        }

        public override void AcquiredDataDisplay()
        {
        }

        public override void GraphSettings()
        {
        }

        /// <summary>
        /// Releases all resource used by the <see cref="SoftMaxProApp.GroupSection" /> object.
        /// </summary>
        /// <remarks>Call <see cref="Dispose" /> when you are finished using the
        /// <see cref="SoftMaxProApp.GroupSection" />. The <see cref="Dispose" /> method leaves the
        /// <see cref="SoftMaxProApp.GroupSection" /> in an unusable state. After
        /// calling <see cref="Dispose" />, you must release all references to the
        /// <see cref="SoftMaxProApp.GroupSection" /> so the garbage collector can reclaim the memory
        /// that the <see cref="SoftMaxProApp.GroupSection" /> was occupying.</remarks>
        public override void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Function to dispose the object
        /// </summary>
        /// <param name="disposing">A boolean indicating whether to dispose managed resources or not.</param>
        private void Dispose(bool disposing)
        {
            if (this.disposed == false)
            {
                if (disposing)
                {
                    // Call base class Dispose() implementation.
                    base.Dispose();

                    // Detaches the note editor handlers while the editor still exists; the editor
                    // is disposed last.
                    this.UnsubscribeEvents();

                    this.SubscribeNoteEditorEvents(false);

                    if (this.groupSectionUserControl != null)
                    {
                        this.groupSectionUserControl.Dispose();
                        this.groupSectionUserControl = null;
                    }

                    this.mNoteEditor.Dispose();
                }
            }

            this.disposed = true;
        }

        private void UnsubscribeEvents()
        {
            this.mNoteEditor.AddSectionImageContextMenuEventHandler -= this.AddSectionImageContextMenu;
            this.mNoteEditor.DeleteSelectedControlsEvent -= this.mNoteEditor_DeleteSelected;
            this.mNoteEditor.ContentModifiedEvent -= this.mNoteEditor_ContentModified;
            this.mNoteEditor.EditFormulaEventHandler -= this.NoteEditor_EditFormula;
            this.mNoteEditor.LayoutUpdated -= this.Editor_LayoutUpdated;
            this.DataContextChanged -= this.GroupSection_DataContextChanged;
        }

        #endregion

        #region ICommand Handlers

        /// <summary>
        /// Edit selected group.
        /// </summary>
        public void EditGroupSection()
        {
            if (this.GroupSectionController == null)
            {
                return;
            }

            // A locked section cannot be edited, so the dialog is not opened at all.
            if (this.GroupSectionController.IsSelectedSectionLocked)
            {
                return;
            }

            GroupSettingsViewModel viewModel = this.GroupSectionController.EditGroup();
            GroupSettings dialog = new GroupSettings(viewModel) { Owner = Application.Current.MainWindow };
            // The dialog result is ignored: the edited group is committed whether the user
            // confirms or cancels.
            dialog.ShowDialog();
            dialog.Dispose();

            this.GroupSectionController.CommitEditedGroup(viewModel);
        }
        #endregion

        #region Private and Protected Generated Methods

        /// <summary>
        /// Deselects all DataGrid columns
        /// </summary>
        public void DeselectAllDataGridColumns()
        {
            if (this.groupSectionUserControl != null)
            {
                this.groupSectionUserControl.DeselectAllDataGridColumns();
            }
        }

        /// <summary>
        /// Create the New Group Table Column Button
        /// </summary>
        private void AddNewGroupTableColumnButton()
        {
            BitmapImage newCommandImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Resources/Group/new_column.png"));
            this.mAddNewGroupTableColumnButton = this.AddCompositeHeaderButton(newCommandImageSource);
            this.mAddNewGroupTableColumnButton.ToolTip = SoftMaxProApp.Properties.Resources.NewColumnButtonToolCaption;
            this.mAddNewGroupTableColumnButton.SetBinding(FrameworkElement.VisibilityProperty, this.GetHeaderButtonVisibilityBinding());
            // The button runs a shared command instead of a click handler, so its enabled state
            // can also come from that command's CanExecute.
            this.mAddNewGroupTableColumnButton.Command = SMPCommands.AddNewColumns;
        }

        /// <summary>
        /// Adds the delete column.
        /// </summary>
        private void DeleteGroupTableColumnButton()
        {
            BitmapImage newCommandImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Resources/Group/delete_column.png"));
            this.mDeleteNewGroupTableColumnButton = this.AddCompositeHeaderButton(newCommandImageSource);
            this.mDeleteNewGroupTableColumnButton.ToolTip = SoftMaxProApp.Properties.Resources.DeleteColumn;
            this.mDeleteNewGroupTableColumnButton.SetBinding(FrameworkElement.VisibilityProperty, this.GetHeaderButtonVisibilityBinding());
            this.mDeleteNewGroupTableColumnButton.Command = SMPCommands.DeleteColumn;
        }

        #endregion
    }
}
